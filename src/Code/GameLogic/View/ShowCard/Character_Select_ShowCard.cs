/*
 * A popup that lists the player's owned high-color cards so one can be chosen for a show-card
 * slot. UpdateView stores the slot, filters and sorts the owned cards and hands them to the page
 * container. A click there reaches SelectShowCard, which reports the slot and card through
 * onSelect. Closing is deferred: Hide only sets a flag, and Update runs the scale-down and destroy
 * once. Instance reuses a live container, or creates a new one if the current one is already
 * closing.
 */
using UnityEngine;
using System.Collections.Generic;
public class ShowCardSelectContainer : MonoBehaviour
{
    public delegate void OnSelect(int slot, int cardId);
    public OnSelect onSelect;

    protected bool invalid;
    protected bool destroyed;
    private int mSlot;
    private bool mLoaded;

    public AudioClip openSound;
    public AudioClip closeSound;

    private GameObject prefab;
    private UIShortcutContainerShowCardSelectPage mShortcutContainer;

    public void Hide()
    {
        invalid = true;
    }
    public static ShowCardSelectContainer Instance
    {
        get
        {
            var container = GameObject.FindObjectOfType<ShowCardSelectContainer>();
            // A container marked destroyed is still in the scene during its close animation, so a
            // fresh one is made. Otherwise, clearing invalid cancels a Hide that Update has not
            // acted on yet.
            if (null == container || container.destroyed)
            {
                container = Create();
            }
            else
            {
                container.invalid = false;
            }
            return container;
        }
    }
    private static ShowCardSelectContainer Create()
    {
        var topRoot = NGUIHelper.GetTopRoot();
        var prefab = Resources.Load<GameObject>("Prefabs/UI/Character/Show_Card_Select_Container");
        var newObj = NGUITools.AddChild(topRoot.gameObject, prefab);

        return newObj.GetComponent<ShowCardSelectContainer>();
    }

    void OnPopupScale()
    {
        mShortcutContainer.Grid.repositionNow = true;
    }
    /// <summary>
    /// Called by the shortcut container when its loading finishes. The open sound and pop animation
    /// play then, and the grid is repositioned once the animation ends.
    /// </summary>
    void OnLoadDone()
    {
        mLoaded = true;
        NGUITools.PlaySound(openSound);
        
        ScaleAnim scaleAnim = transform.FindChild("MainContainer").GetComponent<ScaleAnim>();
        if (scaleAnim != null)
        {
            scaleAnim.Play();
            scaleAnim.onAnimFinished = OnPopupScale;
        }
    }
    void Awake()
    {
        mShortcutContainer = GetComponent<UIShortcutContainerShowCardSelectPage>();
        mShortcutContainer.onLoadDone = OnLoadDone;
    }
    void Start()
    {
        // If loading already finished before Start, the PopupScale on MainContainer is set to play
        // on start and to reposition the grid afterwards.
        if (mLoaded)
        {
            PopupScale popupScale = transform.FindChild("MainContainer").GetComponent<PopupScale>();
            popupScale.playOnStart = true;
            popupScale.onPopup = OnPopupScale;
        }
        
    }
    // Update is called once per frame
    void Update()
    {
        // The destroyed flag makes the close run only once, even though invalid stays set.
        if (invalid && !destroyed)
        {
            PopupScale.ScaleDownAndDestory(transform.FindChild("MainContainer").gameObject, gameObject);
            NGUITools.PlaySound(closeSound);
            destroyed = true;
        }
    }

    public void UpdateView(int slot)
    {
        mSlot = slot;
        // 筛选出展示可用卡牌
        List<int> cardList = new List<int>();
        Dictionary<int, OpenedCard> data = OpenedCardMgr.Instance.Data;
        foreach (var pair in data)
        {
            int cardId = pair.Key;
            OpenedCard card = pair.Value;
            // Only cards the player holds at least one of, with Color 4 or higher, are offered.
            if(card.Num > 0 && card.Color >= 4)
            {
                cardList.Add(cardId);
            }
        }
        //Sort
        cardList.Sort(SortCardTable);

        // The list always opens at page 0, and the player's current show-card list is passed along
        // with it.
        mShortcutContainer.UpdateView(cardList, 0, PlayerData.ShowCardList);
    }
    /// <summary>
    /// A weighted comparison. Each field where the cards differ adds a weight to the side that
    /// should sort later, and the result is flag0 - flag1. The weights are: raw card id 1, Cid 2,
    /// base card id 2, Color 4 (reversed, so higher color sorts earlier), Cost 8, card style 16.
    /// Example: card0 has higher cost (+8 to flag0) and a higher raw id (+1), while card1 has
    /// higher style (+16 to flag1). The result is 9 - 16 = -7, so card0 sorts first.
    /// </summary>
    private int SortCardTable(int cardId0, int cardId1)
    {
        int ownCardId0 = GameConfig.CardData.GetCardBaseId(cardId0);
        int ownCardId1 = GameConfig.CardData.GetCardBaseId(cardId1);

        GameConfig.CardData cardTable0 = GameConfig.Prop.propCard.Get(ownCardId0);
        GameConfig.CardData cardTable1 = GameConfig.Prop.propCard.Get(ownCardId1);

        int flag0 = 0;
        int flag1 = 0;
        int flagIncr = 1;
        
        //角色br
        if (cardId0 > cardId1)
        {
            flag0 += flagIncr;
        }
        else if (cardId0 < cardId1)
        {
            flag1 += flagIncr;
        }

        flagIncr *= 2;
        //卡牌cid
        int cid0 = cardTable0.Args.Cid;
        int cid1 = cardTable1.Args.Cid;

        if (cid0 > cid1)
        {
            flag0 += flagIncr;
        }
        else if (cid0 < cid1)
        {
            flag1 += flagIncr;
        }

        // The base card id comparison reuses the Cid weight, because flagIncr is not doubled in
        // between.
        if (ownCardId0 > ownCardId1)
        {
            flag0 += flagIncr;
        }
        else if (ownCardId0 < ownCardId1)
        {
            flag1 += flagIncr;
        }

        flagIncr *= 2;
        //颜色色值color
        if (cardTable0.Args.Color > cardTable1.Args.Color)
        {
            flag1 += flagIncr;
        }
        else if (cardTable0.Args.Color < cardTable1.Args.Color)
        {
            flag0 += flagIncr;
        }
        flagIncr *= 2;
        //卡牌费用cost
        if (cardTable0.Args.Cost > cardTable1.Args.Cost)
        {
            flag0 += flagIncr;
        }
        else if (cardTable0.Args.Cost < cardTable1.Args.Cost)
        {
            flag1 += flagIncr;
        }

        flagIncr *= 2;
        //稀有度style
        if (cardTable0.GetCardStyle() > cardTable1.GetCardStyle())
        {
            flag0 += flagIncr;
        }
        else if (cardTable0.GetCardStyle() < cardTable1.GetCardStyle())
        {
            flag1 += flagIncr;
        }

        return flag0 - flag1;
    }
    public void SelectShowCard(int cardId)
    {
       // Ids the player does not own are ignored.
       OpenedCard card = OpenedCardMgr.Instance.GetCardById(cardId);
        if (card == null)
        {
            return;
        }

        if (onSelect != null)
        {
            onSelect.Invoke(mSlot, cardId);
        }
        UIBluredBackground _UIBluredBackground = GetComponent<UIBluredBackground>();
        if (_UIBluredBackground != null && _UIBluredBackground.bluredBg != null)
        {
            // Sends OnClick to the blurred background object. DontRequireReceiver keeps this
            // silent when nothing there handles it.
            _UIBluredBackground.bluredBg.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }
    }
}
