/*
 * Wraps a battle card in a shortcut for the swap and drop card panels, adding a toggle that marks
 * whether the card should be dropped. Awake finds the drop button, drop sprite and child card;
 * Init or SetCard line the wrapper up with a source card's world position, and ProcBindContainer
 * chooses which toggle to use from the panel the shortcut sits in. Toggle changes are passed on to
 * the owning UIShortcutContainerCardBattleDrop.
 */
using UnityEngine;

public class UIShortcutCardBattleDrop : UIShortcut
{
    private UIButton btnDrop;
    private UISprite spriteDrop;
    private UIShortcutCardBattle card;
    private UIToggle toggle;

    public int CardId
    {
        get { return card.CardId; }
    }

    public bool IsLeaderCard
    {
        get { return card.IsLeaderCard; }
    }

    public float AwakeTm
    {
        get { return card.AwakeTm; }
    }

    public bool NeedDrop
    {
        get { return toggle.value; }
    }

    public UIToggle Toggle
    {
        get { return toggle; }
    }

    public UIShortcutCardBattle Card
    {
        get { return card; }
    }

    /// <summary>
    /// Moves this wrapper by the gap between the source card and the child card so the child lands
    /// where the source is, then copies the id, face flag and awake time into the child; the source
    /// card stays where it was.
    /// </summary>
    public virtual void Init(UIShortcutCardBattle shortcut)
    {
        Vector3 offset = shortcut.transform.position - card.transform.position;
        transform.position += offset;
        card.Init(shortcut.CardId, shortcut.IsActive, shortcut.AwakeTm);
    }

    public override void ProcUpdateView()
    {
        card.ProcUpdateView();
    }

    /// <summary>
    /// In a swap panel the whole item is the toggle and shows the drop sprite when on; in a drop
    /// panel the button's toggle is used with no active sprite. Outside both panels toggle is never
    /// assigned, so the last two lines need one of them as an ancestor; each bind resets the toggle
    /// to off.
    /// </summary>
    public override void ProcBindContainer()
    {
        if (NGUITools.FindInParents<BattleSwapCardPanel>(transform) != null) {
            toggle = gameObject.GetComponent<UIToggle>();
            toggle.activeSprite = spriteDrop;
            spriteDrop.gameObject.SetActive(true);
        } else if (NGUITools.FindInParents<BattleDropCardPanel>(transform) != null) {
            toggle = btnDrop.GetComponent<UIToggle>();
            toggle.activeSprite = null;
            spriteDrop.gameObject.SetActive(false);
        }

        toggle.enabled = true;
        toggle.value = false;
    }

    /// <summary>
    /// The cast requires the container to be a UIShortcutContainerCardBattleDrop.
    /// </summary>
    public virtual void OnToggleChange()
    {
        if (mContainer != null) {
            ((UIShortcutContainerCardBattleDrop)mContainer).OnToggleChange(this);
        }
    }

    void Awake()
    {
        btnDrop = transform.FindChild("BtnDrop").GetComponent<UIButton>();
        spriteDrop = transform.FindChild("Drop").GetComponent<UISprite>();
        card = transform.FindChild("Card_Battle").GetComponent<UIShortcutCardBattle>();

        UIEventListener.Get(btnDrop.gameObject).onClick = OnClickButton;
    }

    /// <summary>
    /// Turns the toggle on, then sends OnClick to this object's components so pressing the button
    /// acts like clicking the item.
    /// </summary>
    void OnClickButton(GameObject go)
    {
        toggle.value = true;
        SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }

    public void SetButtonVisible(bool visible)
    {
        btnDrop.gameObject.SetActive(visible);
    }

    /// <summary>
    /// Unlike Init, this moves the given card itself under the wrapper, destroying the wrapper's
    /// own child card and turning off the moved card's 2D collider; a null argument leaves the old
    /// child object in place but clears the reference to it.
    /// </summary>
    public void SetCard(UIShortcutCardBattle shortcut)
    {
        if (shortcut != null) {
            Vector3 offset = shortcut.transform.position - card.transform.position;
            transform.position += offset;

            NGUITools.Destroy(card.gameObject);
            shortcut.transform.parent = transform;
            shortcut.transform.localScale = Vector3.one;
            shortcut.transform.collider2D.enabled = false;
            NGUITools.MarkParentAsChanged(shortcut.gameObject);
        }

        card = shortcut;
    }

    /// <summary>
    /// Does nothing until ProcBindContainer has chosen a toggle.
    /// </summary>
    public void SetToggleValue(bool value)
    {
        if (toggle == null)
            return;
        
        toggle.value = value;
    }
}
