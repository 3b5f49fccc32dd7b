/*
 * Runs the bag panel's one-click open button. A click adds up the counts of all extend bags. With
 * none it shows a hint, with exactly one it fakes a drag on that bag's shortcut, and with more it
 * asks for confirmation and sends a use-all request. OpenOneClickResult turns the returned cards
 * into per-color totals for BagOneClickContainer, which calls EnableOneClickButton when it closes.
 */
using UnityEngine;
using System.Collections.Generic;

//仓库面板
public class OwnBagPanel : MonoBehaviour
{
    private UIButton btnOneClick;
    private UIShortcutContainerExtendBag mShortcutContainer;
    /// <summary>
    /// Becomes true once a use-all request is confirmed; only Awake sets it back to false.
    /// </summary>
    public bool IsOneClickOpenBag;
    bool mIsInit = false;
    public bool IsInit { get { return mIsInit;} }

    void Awake()
    {
        mShortcutContainer = GetComponentInChildren<UIShortcutContainerExtendBag>();
        btnOneClick = transform.FindChild("BtnOneClick").GetComponent<UIButton>();
        UIEventListener.Get(btnOneClick.gameObject).onClick = OnClickOneClickButton;
        IsOneClickOpenBag = false;
    }

    void Start()
    {
        mShortcutContainer.UpdateView();
    }

    public void Init()
    {
        mShortcutContainer.EnableCollider(true);
        BootcampStepMgr.Instance.ExecuteAll();
        // IsInit reports true only after the shortcut colliders are on and bootcamp steps have
        // run.
        mIsInit = true;
    }

    private void OnClickOneClickButton(GameObject go)
    {
		if ( BootcampMgr.Instance.CheckBlockById( 10038))
		{
			return;
		}
        int tid = 0;
        int totalNum = 0;
        // tid keeps the last bag with a positive count in dictionary order; it is used only when
        // the total is 1, where that bag is the only one.
        foreach (KeyValuePair<int, ExtendBag> item in ExtendBagMgr.Instance.Data)
        {
            ExtendBag extendBag = item.Value;
            if (extendBag.Num > 0)
            {
                tid = extendBag.Tid;
            }
            totalNum += extendBag.Num;
        }
        
        if (totalNum <= 0)
        {
            HintContainer.Create(GameConfig.Prop.GetText(10215));
            return;
        }
        //如果只有一个超卡包，直接使用
        if (totalNum == 1)
        {
            int bagid = tid;
                // For this item the shortcut is looked up under id 1 and then re-initialised with
                // the real item id.
                if (tid == GameConfig.DefineValue.OtherCardBagItem_1)
                {
                    bagid = 1;
                }
            UIShortcutExtendBag shortcutBag = mShortcutContainer.GetshortcutByItemId(bagid);
            if (tid == GameConfig.DefineValue.OtherCardBagItem_1)
            {
                shortcutBag.Init(GameConfig.DefineValue.OtherCardBagItem_1);
            }
            // Simulates a drag of 100 units upward: currentTouch and hoveredObject are swapped in
            // for the drag messages and restored afterwards, so later NGUI input sees the real
            // touch.
            UICamera.MouseOrTouch originalTouch = UICamera.currentTouch;
            GameObject hoveredGameObject = UICamera.hoveredObject;
            Vector2 temp = new Vector2(0, 100);
            UICamera.currentTouch = new UICamera.MouseOrTouch() { totalDelta = temp };
            UICamera.hoveredObject = shortcutBag.gameObject;

            shortcutBag.SendMessage("OnDragStart");
            shortcutBag.SendMessage("OnDrag", temp);
            shortcutBag.SendMessage("OnDragEnd");
            UICamera.currentTouch = originalTouch;
            UICamera.hoveredObject = hoveredGameObject;
            return;
        }
        else
        {
            ConfirmBox.Create(GameConfig.Prop.GetText(10207), 
                () => 
                {
                    Server.Send(NetProtocol.Server.useItemAll());
                    BagMain bagMain = FindObjectOfType<BagMain>();
                    bagMain.EnableOneClickButton(false);
                    IsOneClickOpenBag = true;
                });
        }
      
    }

    public void OpenOneClickResult(OpenedCard[] cards)
    {
        //如果按钮可用就表示这个时候没有开包
        if (btnOneClick.isEnabled)
        {
            return;
        }

        // Counts are summed per color into 9 slots, so Color must be 0–8. E.g. cards (Color 2, Num
        // 3) and (Color 2, Num 1) give colors[2] = 4, which the container's first grid child
        // shows.
        int[] colors = new int[9];
        foreach(OpenedCard card in cards)
        {
            colors[card.Color] += card.Num;
        }

        BagOneClickContainer bagOneClickContainer = BagOneClickContainer.Instance;
        bagOneClickContainer.InitData(colors);
    }

    public void EnableOneClickButton(bool value)
    {
        btnOneClick.isEnabled = value;
    }
}
