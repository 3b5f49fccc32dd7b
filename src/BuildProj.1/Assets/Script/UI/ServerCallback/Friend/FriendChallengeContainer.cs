/*
 * Shows a popup for challenging one friend: it fills in the friend's portrait, name and contest
 * title, lets the player pick a card set and a leader card, and sends a friend match request.
 * Instance reuses an open popup or builds one from a prefab under the top NGUI root. Init must run
 * with a pid before Play can pass its friend check. When the card set or leader card manager is
 * not loaded, its list is requested from the server, and a pick button clicked in that state stays
 * disabled until its Open...SelectContainer method re-enables it. StartMatch closes the popup and
 * starts the battle loading flow.
 */
using UnityEngine;
//using Config;
using System;
using NetProtocol;

public class FriendChallengeContainer : MonoBehaviour
{
    private UISprite spritePortrait;
    private UILabel labelName;
    private UILabel labelContestLevel;

    private UIShortcutCardSetSelect selectedCardSet;
	private UIShortcutLeaderCardSelect selectedLeaderCard;

    private UIButton btnPlay;

    /// <summary>
    /// Pid of the challenged friend. Only an Init call that finds the friend sets it, so it stays
    /// zero until then.
    /// </summary>
    private int mPid;
    /// <summary>
    /// Current picks. UpdateView seeds them from PlayerData once the lists are loaded, and the
    /// select popups overwrite them through OnSelectCardSet and OnSelectLeaderCard.
    /// </summary>
    private int mSelectedCardSet;
    private int mSelectedLeaderCard;

    public static FriendChallengeContainer Instance
    {
        get
        {
            // FindObjectOfType returns an active instance if there is one, so repeated access
            // reuses the open popup instead of stacking new ones.
            FriendChallengeContainer instance = GameObject.FindObjectOfType<FriendChallengeContainer>();
            if (instance == null)
            {
                instance = Create();
            }
            return instance;
        }
    }

    private static FriendChallengeContainer Create()
    {
        UIRoot topRoot = NGUIHelper.GetTopRoot();
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Friend/Friend_Challenge_Container");
        GameObject me = NGUITools.AddChild(topRoot.gameObject, prefab);
        return me.GetComponent<FriendChallengeContainer>();
    }

    public bool IsSelectedCardSetClicked
    {
        // True while the card set button is disabled, which in this file happens only after a
        // click that found the list not loaded and sent a request for it.
        get { return !selectedCardSet.GetComponent<UIButton>().isEnabled; }
    }

    public bool IsSelectedLeaderCardClicked
    {
        get { return !selectedLeaderCard.GetComponent<UIButton>().isEnabled; }
    }

    public int Pid
    {
        get { return mPid; }
    }

    void Awake()
    {
        Transform container = transform.Find("MainContainer");

        spritePortrait = container.Find("PlayerInfo/Portrait").GetComponent<UISprite>();
        labelName = container.Find("PlayerInfo/Name").GetComponent<UILabel>();
        labelContestLevel = container.Find("PlayerInfo/ContestLevel").GetComponent<UILabel>();

        selectedCardSet = container.Find("ButtonCardSet").GetComponent<UIShortcutCardSetSelect>();
        UIEventListener.Get(selectedCardSet.gameObject).onClick = OnClickButtonSelectedCardSet;

        selectedLeaderCard = container.Find("ButtonLeaderCard").GetComponent<UIShortcutLeaderCardSelect>();
        UIEventListener.Get(selectedLeaderCard.gameObject).onClick = OnClickButtonSelectedLeaderCard;

        btnPlay = container.Find("ButtonPlay").GetComponent<UIButton>();
        UIEventListener.Get(btnPlay.gameObject).onClick = OnClickButtonPlay;

        // Requests any missing list up front so it may arrive before the player clicks a pick
        // button.
        if (!CardSetMgr.Instance.IsLoaded)
        {
            Server.Send(NetProtocol.Server.getAllCardSetList());
        }

        if (!LeaderCardMgr.Instance.IsLoaded)
        {
            Server.Send(NetProtocol.Server.getXcards());
        }
    }

    void Start()
    {
        // Start runs after Awake, so picks are filled here only if the lists were already loaded.
        // Otherwise the pick buttons keep their prefab state until UpdateView runs again.
        UpdateView();
    }

    public void Init(int pid)
    {
        FriendInfo friendInfo = FriendInfoMgr.Instance.GetItemByPid(pid);
        // On an unknown pid the error is logged and the labels and mPid are left as they were.
        if (friendInfo == null)
        {
            //error
            GLog.Error(string.Format("no friend of pid : {0}", pid));
            return;
        }

        spritePortrait.spriteName = friendInfo.PhotoPath;
        labelName.text = friendInfo.Name;
        labelContestLevel.text = friendInfo.ContestTitle;

        mPid = pid;
    }

    public void UpdateView()
    {
        if (CardSetMgr.Instance.IsLoaded)
        {
            OnSelectCardSet(PlayerData.CardSet);
        }

        if (LeaderCardMgr.Instance.IsLoaded)
        {
            OnSelectLeaderCard(PlayerData.Xcard);
        }
    }

    public void ForceHide()
    {
        Transform container = transform.Find("MainContainer");
        PopupScale.ScaleDownAndDestory(container.gameObject, gameObject);
    }

    public void Hide()
    {
        HintContainer.Create(GameConfig.Prop.GetText(14134));
        Transform container = transform.Find("MainContainer");
        PopupScale.ScaleDownAndDestory(container.gameObject, gameObject);
        // In this file btnPlay is disabled only by OnClickButtonPlay after it sends friendMatch.
        // So the cancel message goes out only when this popup has not sent a match request.
        if (btnPlay.isEnabled)
        {
            Server.Send(NetProtocol.Server.cancelFriendMatch());
        }
    }

    void OnClickButtonSelectedCardSet(GameObject go)
    {
        if (!CardSetMgr.Instance.IsLoaded)
        {
            Server.Send(NetProtocol.Server.getAllCardSetList());
            // Disabling the button blocks repeat requests and marks the click as pending for
            // IsSelectedCardSetClicked.
            go.GetComponent<UIButton>().isEnabled = false;
        }
        else
        {
            OpenCardSetSelectContainer();
        }
    }

    void OnClickButtonSelectedLeaderCard(GameObject go)
    {
        if (!LeaderCardMgr.Instance.IsLoaded)
        {
            Server.Send(NetProtocol.Server.getXcards());
            go.GetComponent<UIButton>().isEnabled = false;
        }
        else
        {
            OpenLeaderCardSelectContainer();
        }
    }

    public void OpenCardSetSelectContainer()
    {
        // Re-enables the pick button that a pending click disabled.
        selectedCardSet.GetComponent<UIButton>().isEnabled = true;

        int count = CardSetMgr.Instance.GetValidCount();
        // With no valid card set, shows the same hint Play uses for a missing card set instead of
        // opening the picker.
        if (count == 0)
        {
            HintContainer.Create(GameConfig.Prop.GetText(11102));
        }
        else
        {
            CardSetSelectContainer container = CardSetSelectContainer.Instance;
            container.onSelect = OnSelectCardSet;
            container.UpdateView(mSelectedCardSet, 0);
        }
    }

    public void OpenLeaderCardSelectContainer()
    {
        selectedLeaderCard.GetComponent<UIButton>().isEnabled = true;

        LeaderCardSelectContainer container = LeaderCardSelectContainer.Instance;
        container.onSelect = OnSelectLeaderCard;
        container.UpdateView(mSelectedLeaderCard);
    }

    private void OnSelectCardSet(int sn)
    {
        mSelectedCardSet = sn;

        selectedCardSet.Init(mSelectedCardSet);
        selectedCardSet.UpdateView();
    }

    private void OnSelectLeaderCard(int id)
    {
        mSelectedLeaderCard = id;

        selectedLeaderCard.Init(mSelectedLeaderCard);
        selectedLeaderCard.UpdateView();
    }

    void OnClickButtonPlay(GameObject go)
    {
        // A leader card id of zero or less means none is picked. Play then does nothing and shows
        // no hint.
        if (mSelectedLeaderCard <= 0)
        {
            return;
        }

        CardSet cardSet = CardSetMgr.Instance.GetItemBySn(mSelectedCardSet);
        if (cardSet == null)                                                                // No select CardSet
        {
            HintContainer.Create(GameConfig.Prop.GetText(11102));
            return;
        }

        if (!cardSet.IsValid())
        {
            HintContainer.Create(GameConfig.Prop.GetText(11101));
            return;
        }

        LeaderCard leaderCard = LeaderCardMgr.Instance.GetCardById(mSelectedLeaderCard);
        if (leaderCard == null)
        {
            return;
        }

        FriendInfo friendInfo = FriendInfoMgr.Instance.GetItemByPid(mPid);
        if (friendInfo == null)
        {
            GLog.Error(string.Format("dpid : {0} is not friend", mPid));
            return;
        }

        // Disabled before sending so a second tap cannot send a duplicate request. Hide reads this
        // state to decide whether to cancel.
        btnPlay.isEnabled = false;
        Server.Send(NetProtocol.Server.friendMatch(mPid, mSelectedCardSet, mSelectedLeaderCard));
    }

    public void StartMatch()
    {
        HintContainer.Create(GameConfig.Prop.GetText(14132));

        Transform container = transform.Find("MainContainer");
        PopupScale.ScaleDownAndDestory(container.gameObject, gameObject);

        // The static flags on MainContainer and the wait start time are set before the Home level
        // load starts.
        MainContainer.pvpMatchingTrigger = true;
        MainContainer.pvpMatchingMode = 2;
        MainContainer.playOpenDoorAnim = true;
        MatchWaitContainer.waitStartTime = DateTime.Now;

		BattleDoorPanel.StartLoadingLevel("Home", 0f);
        Battle.Instance.SelectCardSet(mSelectedCardSet);

        // When a MainContainer is present, its OnEnable runs again once the battle door finishes
        // closing.
        MainContainer main = GameObject.FindObjectOfType<MainContainer>();
        if(main != null)
        {
            BattleDoorPanel bdp = GameObject.FindObjectOfType<BattleDoorPanel>();
            bdp.onCloseDoorFinished = main.OnEnable;
        }
    }
}
