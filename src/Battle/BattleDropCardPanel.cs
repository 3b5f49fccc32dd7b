/*
 * Lets the player pick a card to discard during battle. Init stores the source cards, whether a
 * discard is forced, and the deadline; Start builds one drop shortcut per card and hooks the
 * container's events. After the grid repositions, the commit button appears (unless the drop is
 * forced) and a once-per-second countdown starts. A toggle or the button sends the choice through
 * Commit, and the timeout commits with no card. The panel closes through Finish: right away when
 * nothing is chosen and the drop isn't forced, otherwise once DropCard is called with the chosen
 * card's id.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleDropCardPanel : MonoBehaviour
{
    public static BattleDropCardPanel Instance
    {
        get
        {
            BattleDropCardPanel instance = FindObjectOfType<BattleDropCardPanel>();
            if (instance == null) instance = Create();
            return instance;
        }
    }

    private static BattleDropCardPanel Create()
    {
        UIRoot topRoot = NGUIHelper.GetTopRoot();
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Battle/Battle_Drop_Card_Container");
        GameObject go = NGUITools.AddChild(topRoot.gameObject, prefab);
        go.transform.localScale = Vector3.one;
        return go.GetComponent<BattleDropCardPanel>();
    }

    private bool mIsActive = false;
    private int deadline;
    private List<UIShortcutCardBattle> mList;
    private UIShortcutCardBattleDrop holdShortcut;
    private bool mForceDrop;
    private int mToggleGroup;

    private void Awake()
    {
        mShortcutContainer = GetComponent<UIShortcutContainerCardBattleDrop>();
        btnCommit = transform.FindChild("MainContainer/BtnCommit").GetComponent<UIButton>();
        UIEventListener.Get(btnCommit.gameObject).onClick += OnClickButtonCommit;
        labelCountDown = transform.FindChild("MainContainer/CountDown").GetComponent<UILabel>();
        GLog.Log("BattleDropCardPanel Awake");
    }

    private void Start()
    {
        btnCommit.gameObject.SetActive(false);
        UpdateView(mIsActive, mList);
        mShortcutContainer.Grid.onReposition = OnReposition;
        mShortcutContainer.onPressShortcut = OnPressShortcut;
        mShortcutContainer.onDragOverShortcut = OnDragOverShortcut;
        mShortcutContainer.onToggleChange = OnToggleChange;
    }

    /// <summary>
    /// Must run before Start, which builds the shortcuts from the stored list.
    /// </summary>
    public void Init(List<UIShortcutCardBattle> srcList, bool force, string condText)
    {
        mList = srcList;
        mForceDrop = force;
        // Any value above zero makes OnToggleChange keep only one toggle on.
        mToggleGroup = 4;

        // The deadline is in server time, so the countdown follows the server clock rather than
        // frame time.
        deadline = GApplication.ServerTime + Battle.Instance.GetWaitDropTime();
        mIsActive = true;

        if (!string.IsNullOrEmpty(condText))
        {
            transform.Find("MainContainer/Default").gameObject.SetActive(false);
            transform.Find("MainContainer/Label").GetComponent<UILabel>().text = condText;
        }
    }

    private void DropCountDown()
    {
        // Example: a deadline of 100 and a server time of 30 give 70 s, which is written to the
        // label but hidden, because only the last 60 seconds are shown. Once the time is past the
        // deadline, the timeout commits with no card.
        float t = deadline - GApplication.ServerTime;
        if (t < 0f)
        {
            Commit(null);
        }
        else
        {
            int tint = Mathf.RoundToInt(t);
            labelCountDown.text = tint.ToString();
            labelCountDown.gameObject.SetActive(tint <= 60);
        }
    }

    public void OnToggleChange(UIShortcutCardBattleDrop shortcut)
    {
        // Turning a toggle off does nothing; turning one on clears the others and commits at once.
        if (!shortcut.Toggle.value) return;

        if (mToggleGroup > 0)
        {
            foreach (UIShortcutCardBattleDrop btn in GetComponentsInChildren<UIShortcutCardBattleDrop>())
            {
                if (btn.Equals(shortcut)) continue;
                btn.Toggle.value = false;
            }
        }

        OnClickButtonCommit(btnCommit.gameObject);
    }

    private void OnClickButtonCommit(GameObject go)
    {
        UIShortcutCardBattleDrop shortcutSelected = null;
        // The first shortcut flagged NeedDrop is the choice; with a forced drop, pressing commit
        // without one does nothing.
        foreach (UIShortcut shortcut in mShortcutContainer.ShortcutList)
        {
            UIShortcutCardBattleDrop s = (UIShortcutCardBattleDrop)shortcut;
            if (s.NeedDrop)
            {
                shortcutSelected = s;
                break;
            }
        }
        if (mForceDrop && shortcutSelected == null)
        {
            return;
        }
        Commit(shortcutSelected);
    }

    public void Commit(UIShortcutCardBattleDrop shortcut)
    {
        // Id 0 is sent when no card was chosen.
        if (shortcut == null) Battle.Instance.DropCardById(0);
        else Battle.Instance.DropCardById(shortcut.CardId);

        CancelInvoke("DropCountDown");

        Battle.Instance.waitDrop = false;
        // Every button is disabled so the choice can't be sent twice.
        foreach (UIButton btn in GetComponentsInChildren<UIButton>())
        {
            btn.isEnabled = false;
        }

        // Without a card and without a forced drop, the panel closes now; otherwise it stays until
        // DropCard or Finish is called.
        if (shortcut == null && !mForceDrop) Finish();
    }

    public void DropCard(int cardId)
    {
        UIShortcutCardBattle card = null;
        foreach (UIShortcut shortcut in mShortcutContainer.ShortcutList)
        {
            UIShortcutCardBattleDrop s = (UIShortcutCardBattleDrop)shortcut;
            // A later shortcut with the same id replaces the match unless the current one is
            // flagged NeedDrop, so among duplicate ids the chosen card wins.
            if (s.CardId == cardId)
            {
                card = s.Card;
                if (s.NeedDrop) break;
            }
        }
        if (card != null)
        {
            Battle.Instance.ShowAndDropCard(card);
        }
        Finish();
    }

    public void Finish()
    {
        // Every card still held by a shortcut has its drop cancelled before the panel is destroyed
        // and the 2D battle view is told the drop ended.
        foreach (UIShortcut shortcut in mShortcutContainer.ShortcutList)
        {
            UIShortcutCardBattleDrop s = (UIShortcutCardBattleDrop)shortcut;
            UIShortcutCardBattle card = s.GetComponentInChildren<UIShortcutCardBattle>();
            if (card != null)
            {
                Battle.Instance.CancelDropCard(card);
            }
        }
        NGUITools.Destroy(gameObject);
        Battle.Instance.battle2D.FinishDropCard(mIsActive);
    }

    public void OnReposition()
    {
        // Runs when the grid finishes laying out; the buttons stay hidden until then.
        btnCommit.gameObject.SetActive(!mForceDrop);

        foreach (UIShortcutCardBattleDrop shortcut in GetComponentsInChildren<UIShortcutCardBattleDrop>())
        {
            shortcut.SetButtonVisible(true);
        }

        // Starts the countdown immediately and repeats it every second until Commit cancels it.
        InvokeRepeating("DropCountDown", 0f, 1f);
    }

    public void HoldShortcut(UIShortcutCardBattleDrop shortcut)
    {
        // Shows an enlarged preview of the held card with a 0.2 s popup.
        if (!shortcut.IsValid()) return;
        holdShortcut = shortcut;

        CardDisplay cardDisplay = CardDisplay.Instance;
        cardDisplay.SetPopupScale(true);
        cardDisplay.SetPopupScaleAniTime(0.2f);
        cardDisplay.InitData(holdShortcut.CardId);
    }

    public void OnPressShortcut(UIShortcut shortcut, bool isPress)
    {
        if (isPress)
        {
            HoldShortcut((UIShortcutCardBattleDrop)shortcut);
        }
        else
        {
            holdShortcut = null;
            CardDisplay.Clear();
        }
    }

    public void OnDragOverShortcut(UIShortcut shortcut, GameObject draggedObject)
    {
        // Dragging from a held card onto another shortcut switches the preview to that card, but
        // only while a preview is on screen.
        if (holdShortcut == null) return;

        CardDisplay cardDisplay = FindObjectOfType<CardDisplay>();
        if (cardDisplay == null) return;

        UIShortcutCardBattleDrop shortcutBattle = (UIShortcutCardBattleDrop)shortcut;
        if (shortcutBattle.Equals(holdShortcut)) return;

        HoldShortcut(shortcutBattle);
    }

    public void UpdateView(bool isActive, List<UIShortcutCardBattle> srcList)
    {
        // Rebuilds the list: old shortcuts are removed, and each source card gets a new drop
        // shortcut whose buttons stay hidden until OnReposition.
        mShortcutContainer.DestroyAllShortcut();
        foreach (UIShortcutCardBattle shortcut in srcList)
        {
            GameObject go = NGUITools.AddChild(mShortcutContainer.Grid.gameObject, mShortcutContainer.Prefab);

            UIShortcutCardBattleDrop shortcutBattle = NGUITools.AddMissingComponent<UIShortcutCardBattleDrop>(go);
            shortcutBattle.SetCard(shortcut);
            shortcutBattle.SetButtonVisible(false);
            mShortcutContainer.AddShortcut(shortcutBattle);
            mShortcutContainer.Grid.StartSmoothly = true;
        }
    }

    private UIShortcutContainerCardBattleDrop mShortcutContainer;
    private UIButton btnCommit;
    private UILabel labelCountDown;
}
