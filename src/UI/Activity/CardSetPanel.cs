/*
 * Runs the card-set panel as a state machine over list, create and detail sub-panels, reacting to
 * the top buttons that CardSetMain forwards. Leaving the detail state either commits the edited
 * set or discards it, and a discarded set that was newly created is deleted. Either way it returns
 * to the list and calls CardBookPanel.LeaveCardSet. The back button then hands off to
 * CardSetMain.BackToMain. Prompts go through ConfirmBox, whose two callbacks are the save path and
 * the discard path.
 */
using UnityEngine;

public class CardSetPanel : MonoBehaviour
{
    public enum CARD_SET_STATE
    {
        LIST_CARD_SET,
        CREATE_CARD_SET,
        DETAIL_CARD_SET,

        COUNT,
    }

	/// <summary>
	/// The order must match CARD_SET_STATE, because EnterState uses the enum value as the index.
	/// COUNT has no panel.
	/// </summary>
	private string[] subPanelName = new string[]
    {
        "Content/ListPanel",
        "Content/CreatePanel",
        "Content/DetailPanel"
    };

    private GameObject[] subPanels;
    private CARD_SET_STATE state;

    private CardBookPanel mBookPanel;
    private CardSetMain mMain;
    private UIShortcutContainerCardSet mCardSetListPanel;
    private CardSetCreatePanel mCardSetCreatePanel;
    private CardSetDetailPanel mCardSetDetailPanel;

    public CardSetCreatePanel CreatePanel
    {
        get { return mCardSetCreatePanel; }
    }

    public CardSetDetailPanel DetailPanel
    {
        get { return mCardSetDetailPanel; }
    }

	/// <summary>
	/// Set when the set being saved lacks cost. OnQuitCardSetDetailWithSave then plays the reverse
	/// tween itself after the shortcut list is rebuilt, and clears the flag.
	/// </summary>
	private bool mWaitingTweenReverse = false;

    #region Init

    private GameObject GetSubPanel(int i)
    {
        return subPanels[i];
    }

    private void Awake()
    {
        subPanels = new GameObject[subPanelName.Length];
		int i = 0;
		foreach (var name in subPanelName)
        {
            subPanels[i] = transform.FindChild(name).gameObject;
            i ++;
        }

        mBookPanel = FindObjectOfType<CardBookPanel>();
        mCardSetListPanel = transform.FindChild("Content/ListPanel").GetComponentInChildren<UIShortcutContainerCardSet>();
        mCardSetCreatePanel = transform.FindChild("Content/CreatePanel").GetComponent<CardSetCreatePanel>();
        mCardSetDetailPanel = transform.FindChild("Content/DetailPanel").GetComponent<CardSetDetailPanel>();
        mMain = FindObjectOfType<CardSetMain>();
    }

    /// <summary>
    /// Card sets that are already loaded are shown right away; otherwise the full list is requested
    /// from the server.
    /// </summary>
    private void Start()
    {
        if (CardSetMgr.Instance.IsLoaded)
        {
            mCardSetListPanel.UpdateAllShortcut();
        }
        else
        {
            Server.Send(NetProtocol.Server.getAllCardSetList());
        }
    }

    /// <summary>
    /// Every activation starts on the list sub-panel. OnEnable follows Awake, so subPanels is
    /// already filled.
    /// </summary>
    private void OnEnable()
    {
        EnterState(CARD_SET_STATE.LIST_CARD_SET);
    }

    #endregion

    /// <summary>
    /// Discard path: a newly created set is deleted before the detail panel is left.
    /// </summary>
    private void TweenQuitCardSetDetail()
    {
        if (mCardSetDetailPanel.IsNew)
        {
            int sn = mCardSetDetailPanel.Sn;
            CardSet cardSet = CardSetMgr.Instance.GetItemBySn(sn);
            cardSet.Delete();
        }

        mMain.PlayTween(false);
        QuitCardSetDetail();
    }

	private void TweenQuitCardSetDetailWithSave()
	{
		CardSet cardSet = mCardSetDetailPanel.GetCardSet();
		mWaitingTweenReverse = cardSet.IsCostLack();
        QuitCardSetDetailWithSave();

		if (!mWaitingTweenReverse)
		{
            mMain.PlayTween(false);
		}
	}

	private void QuitCardSetDetail()
    {
        mCardSetDetailPanel.Quit();
        EnterState(CARD_SET_STATE.LIST_CARD_SET);
        mBookPanel.LeaveCardSet();
    }

    public void QuitCardSetDetailWithSave()
    {
        OnQuitCardSetDetailWithSave();
    }

    private void OnQuitCardSetDetailWithSave()
    {
        // Commit comes before QuitCardSetDetail so the edits are stored before the detail panel
        // quits. The shortcuts are then rebuilt to show them.
        mCardSetDetailPanel.Commit();
        QuitCardSetDetail();
     
        mCardSetListPanel.UpdateAllShortcut();

		if (mWaitingTweenReverse)
		{
            mMain.PlayTween(false);
			mWaitingTweenReverse = false;
		}
    }

	/// <summary>
	/// Only the detail state reacts. During PvP matching the set is left without saving. When the
	/// set lacks cost and BootcampMgr.CheckBlockById(10045, true) returns true, the panel stays
	/// open and flashes the cost. Changed or new sets get a save-or-discard prompt, and untouched
	/// ones just close.
	/// </summary>
	public void OnClickTopRightButton(GameObject go)
	{
		if (state == CARD_SET_STATE.DETAIL_CARD_SET)
        {
			if (MainContainer.pvpMatching)
			{
                TweenQuitCardSetDetail();
				return;
			}

			CardSet cardSet = mCardSetDetailPanel.GetCardSet();
			if (cardSet.IsCostLack() && BootcampMgr.Instance.CheckBlockById(10045, true))
			{
				mCardSetDetailPanel.FlashCost();
				return;
			}
			else
			{
                if (mCardSetDetailPanel.HasChanged() || mCardSetDetailPanel.IsNew)
                {
					ConfirmBox.Create(
						GameConfig.Prop.GetText(10007, new object[] {GameConfig.Prop.GetText(10109)}),
						TweenQuitCardSetDetailWithSave,
						TweenQuitCardSetDetail,
						null,
						null);
				}
				else
				{
					TweenQuitCardSetDetail();
				}
			}
		}
	} 

    /// <summary>
    /// In the create state, input that CanCommit accepts is offered for creation; declining returns
    /// to the main menu. The detail state follows the same rules as the top-right button, but it
    /// ends in the main menu.
    /// </summary>
    public void OnClickTopLeftButton(GameObject button)
    {
        if (state == CARD_SET_STATE.CREATE_CARD_SET         //创建卡组情景下
            && mCardSetCreatePanel.CanCommit())
        {
            ConfirmBox.Create(
                GameConfig.Prop.GetText(10006, new object[] {GameConfig.Prop.GetText(10109)}),
                CreateCardSet,
                BackToMainMenu,
                null,
                null);
        }
        else if (state == CARD_SET_STATE.DETAIL_CARD_SET)
		{
			if (MainContainer.pvpMatching)
			{
                BackToMainMenu();
				return;
			}

			CardSet cardSet = mCardSetDetailPanel.GetCardSet();
			if (cardSet.IsCostLack() && BootcampMgr.Instance.CheckBlockById(10045, true))
			{
				mCardSetDetailPanel.FlashCost();
				return;
			}
			else
			{
				if (mCardSetDetailPanel.HasChanged() || mCardSetDetailPanel.IsNew)
				{
					ConfirmBox.Create(
						GameConfig.Prop.GetText(10007, new object[] {GameConfig.Prop.GetText(10109)}),
						TweenBackToMainMenuWithSave,
						BackToMainMenu,
						null,
						null);
				}
				else
				{
					BackToMainMenu();
				}
			}
        }
        else {
            BackToMainMenu();
        }
    }

    /// <summary>
    /// Only a successful commit moves to the detail state, opened on the serial number the create
    /// panel reports.
    /// </summary>
    public void CreateCardSet()
    {
        if (mCardSetCreatePanel.Commit())
        {
            int sn = mCardSetCreatePanel.Sn;
            EnterState(CARD_SET_STATE.DETAIL_CARD_SET);
            mCardSetDetailPanel.InitData(sn, true);
        }
    }

    /// <summary>
    /// The save path quits the detail state before BackToMainMenu runs. Its state check then sees
    /// the list state, so the set just saved is not deleted.
    /// </summary>
    private void OnBackToMainMenuWithSave()
    {
        OnQuitCardSetDetailWithSave();
        BackToMainMenu();
    }

    private void BackToMainMenuWithSave()
    {
        OnBackToMainMenuWithSave();
    }

	private void TweenBackToMainMenuWithSave()
    {
		CardSet cardSet = mCardSetDetailPanel.GetCardSet();
		mWaitingTweenReverse = cardSet.IsCostLack();
        BackToMainMenuWithSave();

		if (!mWaitingTweenReverse)
		{
			mMain.PlayTween(false);
		}
    }

    /// <summary>
    /// 取消创建/编辑/详细卡组
    /// </summary>
    private void BackToMainMenu()
    {
        if (state == CARD_SET_STATE.DETAIL_CARD_SET)
        {
            // A new set abandoned here is announced by name in a hint and then deleted.
            if (mCardSetDetailPanel.IsNew)
            {
                CardSet cardSet = CardSetMgr.Instance.GetItemBySn(mCardSetDetailPanel.Sn);
                HintContainer.Create(GameConfig.Prop.GetText(10221, new object[] { cardSet.Name }));
                cardSet.Delete();
            }

            QuitCardSetDetail();
        }
        mMain.BackToMain();
    }

    #region CommonKit
    /// <summary>
    /// Activates only the sub-panel whose index equals the state value. It turns off the top-right
    /// button's play tweens while the detail panel is shown and turns them back on otherwise.
    /// </summary>
    public void EnterState(CARD_SET_STATE _state)
    {
        int index = (int)_state;
        for (int i = 0; i < subPanels.Length; ++i)
        {
            GetSubPanel(i).SetActive(i == index);
        }

		// for new card book(开始)
		if (mMain != null)
		{
			if (_state == CARD_SET_STATE.DETAIL_CARD_SET)
			{
				mMain.EnablePlayerTween(false);
			}
			else
			{
				mMain.EnablePlayerTween(true);
			}
		}
		// for new card book(结束)


        state = _state;
    }
    #endregion
}
