using System.Collections.Generic;
using LitJson;
using UnityEngine;

// The fight model: turns the server's fight pushes (NetProtocol.Client forwards them here)
// into BattleSteps played one after the other, keeps the state the battle panels read
// and sends the player's moves. The scene side of a fight is BattleField (3D field),
// BattleMain (2D cards) and BattleAniMain (card animations and player panels).
public class Battle
{
    // A flag skill left on a hero's side (fight status on recovery).
    public class FightHeroFlag
    {
        public int Round { get; set; }
        public int Skill { get; set; }
    }

    // One side of the fight as the server reports it on recovery (ackFightStatus).
    // Desk holds the card id per slot: support, hero, equipment, magic.
    public class FightSideStatus
    {
        public int Pid { get; set; }
        public int[] Hand { get; set; }
        public int[] Desk { get; set; }
        public int Remain { get; set; }
        public int Hp { get; set; }
        public int ExtraAtk { get; set; }
        public int ExtraDef { get; set; }
        public FightHeroFlag[] Flags { get; set; }
    }

    // The fight a player is in when he comes back to it (ackFightStatus).
    public class FightStatus
    {
        public int Mode { get; set; }
        public int Field { get; set; }
        public int Round { get; set; }
        public PlayerInfo OwnInfo { get; set; }
        public PlayerInfo OppInfo { get; set; }
        public FightSideStatus Own { get; set; }
        public FightSideStatus Opp { get; set; }
    }

    static Battle instance;
    public static Battle Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new Battle();
            }
            return instance;
        }
    }

    // set when the fight comes while Home shows the match waiting; MainContainer then enters it
    public static bool requireEnterBattle { get; set; }
    // the drill (trial) level chosen for the next drill fight
    public static int battleDrillId { get; set; }

    List<BattleStep> mSteps = new List<BattleStep>();
    List<int> mFinishAchievementList = new List<int>();

    BattleMain mBattle2D;
    BattleAniMain mBattle3D;
    BattleField mBattleField;

    FightStatus mFightStatus;
    int mSelectedCardSet;
    bool mRoundStarted;
    bool mOppPutFinished;
    bool mEnterFieldQueued;
    bool mPreFightQueued;
    // own cards dealt before the swap (the swap panel's OK waits till they are all in it)
    int mOwnDealt;

    Battle()
    {
        ownInfo = new PlayerInfo();
        oppInfo = new PlayerInfo();
        ownAccompleteReasonData = new AccompleteReasonData();
        oppAccompleteReasonData = new AccompleteReasonData();
        strSwapCard = string.Empty;
    }

    #region State
    public PlayerInfo ownInfo { get; private set; }
    public PlayerInfo oppInfo { get; private set; }

    // 0 PVE, 1 PVP, 2 Climb, 3 Contest, 4 League, 5 Drill, 6 Mine, 7 Race, 8 Fame
    public int ModeId { get; private set; }
    // stage (PVE), match field (PVP...), drill level or room sn
    public int FieldId { get; private set; }
    public int Round { get; set; }

    public bool IsPVE { get { return ModeId == GameConfig.DefineValue.BattleModePVE; } }
    public bool IsLeague { get { return ModeId == GameConfig.DefineValue.BattleModeLeague; } }
    public bool IsDrill { get { return ModeId == GameConfig.DefineValue.BattleModeDrill; } }
    public bool IsMine { get { return ModeId == GameConfig.DefineValue.BattleModeMine; } }
    public bool IsRace { get { return ModeId == GameConfig.DefineValue.BattleModeRace; } }
    public bool IsFame { get { return ModeId == GameConfig.DefineValue.BattleModeFame; } }

    // watching a recorded or running fight of others (BattleLog)
    public bool watchMode { get; private set; }
    // coming back into a fight after a disconnection
    public bool inFightRecover { get; private set; }
    public bool sceneLoaded { get; private set; }
    public bool Pause { get; set; }

    public bool waitPut { get; private set; }
    public bool waitCancelPut { get; set; }
    public bool waitDrop { get; set; }
    public bool showCard { get; set; }
    public bool swappedCard { get; private set; }
    public string strSwapCard { get; set; }

    // own outcome: 1 won, -1 lost
    public int result { get; private set; }
    // why a drawn fight was judged (1..6), 0 when it was not
    public int reason { get; private set; }
    public AccompleteReasonData ownAccompleteReasonData { get; private set; }
    public AccompleteReasonData oppAccompleteReasonData { get; private set; }
    public int eliteStar { get; private set; }
    public int gemCountsBeforeBattle { get; private set; }

    public List<int> FinishAchievementList
    {
        get { return mFinishAchievementList; }
    }

    public BattleMain battle2D
    {
        get
        {
            if (mBattle2D == null)
            {
                mBattle2D = Object.FindObjectOfType<BattleMain>();
            }
            return mBattle2D;
        }
    }

    public BattleAniMain battle3D
    {
        get
        {
            if (mBattle3D == null)
            {
                mBattle3D = Object.FindObjectOfType<BattleAniMain>();
            }
            return mBattle3D;
        }
    }

    public BattleField battleField
    {
        get
        {
            if (mBattleField == null)
            {
                mBattleField = Object.FindObjectOfType<BattleField>();
            }
            return mBattleField;
        }
    }

    bool IsOwn(int pid)
    {
        return pid == ownInfo.Pid;
    }
    #endregion

    #region Steps
    void AddStep(BattleStep step)
    {
        mSteps.Add(step);
    }

    public BattleStep GetCurrentStep()
    {
        if (mSteps.Count > 0)
        {
            return mSteps[0];
        }
        return null;
    }

    public BattleStep GetNextStep(BattleStep step)
    {
        int index = mSteps.IndexOf(step);
        if (index >= 0 && index + 1 < mSteps.Count)
        {
            return mSteps[index + 1];
        }
        return null;
    }

    // the field reports that an animation a step waits for is over
    public void FinishStep(BattleStep.Step step, bool isActive)
    {
        BattleStep current = GetCurrentStep();
        if (current != null && current.step == step && current.isActive == isActive && current.Running)
        {
            current.Finish = true;
        }
    }

    // an own card dealt before the swap still flies to the swap panel (an own deal's step is over
    // before its card lands)
    bool DealtCardsFlying()
    {
        BattleSwapCardPanel panel = Object.FindObjectOfType<BattleSwapCardPanel>();
        return panel != null && panel.GetComponentsInChildren<UIShortcutCardBattleDrop>().Length < mOwnDealt;
    }

    // called each frame by the field once the scene is loaded: plays the steps in order
    public void Update()
    {
        if (Pause)
        {
            return;
        }

        while (mSteps.Count > 0)
        {
            BattleStep step = mSteps[0];
            if (step.Finish)
            {
                mSteps.RemoveAt(0);
                continue;
            }
            if (step.Running)
            {
                step.Run();
                if (step.Finish)
                {
                    continue;
                }
                break;
            }
            if (!step.Check() || (step.step == BattleStep.Step.SWAPCARD && DealtCardsFlying()))
            {
                break;
            }
            step.Execute();
            if (!step.Running)
            {
                // nothing to wait for
                step.Finish = true;
            }
            if (!step.Finish)
            {
                break;
            }
        }
    }
    #endregion

    #region Enter and leave
    public void SelectCardSet(int cardSetSn)
    {
        mSelectedCardSet = cardSetSn;
    }

    public void OnEnterBattle(int oppId, int mode, int field)
    {
        mSteps.Clear();
        mFightStatus = null;
        mOwnDealt = 0;
        inFightRecover = false;
        watchMode = BattleLog.Instance.Active;
        ModeId = mode;
        FieldId = field;
        Round = 0;
        result = 0;
        reason = 0;
        eliteStar = 0;
        ownAccompleteReasonData = new AccompleteReasonData();
        oppAccompleteReasonData = new AccompleteReasonData();
        ownInfo = new PlayerInfo();
        if (!watchMode)
        {
            ownInfo.Pid = PlayerData.Pid;
        }
        oppInfo = new PlayerInfo();
        oppInfo.Pid = oppId;
        swappedCard = false;
        strSwapCard = string.Empty;
        waitPut = false;
        waitCancelPut = false;
        waitDrop = false;
        showCard = false;
        mRoundStarted = false;
        mOppPutFinished = false;
        mEnterFieldQueued = false;
        mPreFightQueued = false;
        gemCountsBeforeBattle = PlayerData.Stone;
        // the result panels show a level-up banner when the fight raised this
        PlayerData.BeforeBattleLevel = PlayerData.Level;
        PlayerData.BeforeBattleExp = PlayerData.Exp;
        // and the contest's level box and reward, the contest level and points the fight started from
        PlayerData.BeforeBattleContestLevel = PlayerData.ContestLevel;
        PlayerData.BeforeBattleContestPoint = PlayerData.ContestPoint;

        if (MainContainer.pvpMatching)
        {
            // Home is showing the match; it enters the fight itself
            requireEnterBattle = true;
        }
        else
        {
            EnterBattle();
        }
    }

    public void EnterBattle()
    {
        sceneLoaded = false;
        UIWindowManager.LoadScene("Battle");
    }

    // the field has started and finds its panels anew
    public void ResetForNewBattle()
    {
        mBattle2D = null;
        mBattle3D = null;
        mBattleField = null;
        showCard = false;
        waitPut = false;
        waitCancelPut = false;
        waitDrop = false;
        Pause = false;
    }

    public void OnSceneLoadDone()
    {
        sceneLoaded = true;
        // a stage fought for the first time plays its dialogs and gives its first reward
        battle2D.isTargetLevel = IsPVE && FieldId > PlayerData.FightStage;
        if (inFightRecover && mFightStatus != null)
        {
            RecoverFightStatus(mFightStatus);
            mFightStatus = null;
            inFightRecover = false;
        }
        // a watched fight plays on from the log's first round (its enterBattle alone was played)
        if (watchMode)
        {
            BattleLog.Instance.NextRound();
        }
    }

    // the fight ended while the connection was lost
    public void EndBattleByDisconnect()
    {
        mSteps.Clear();
        waitPut = false;
        waitDrop = false;
        UIWindowManager.LoadScene("Home");
    }

    // fades away the black cover the fight was entered under
    public void TweenColorFadeOut()
    {
        BlackCoverPanel cover = Object.FindObjectOfType<BlackCoverPanel>();
        if (cover != null)
        {
            cover.FadeIn(0.5f, GCurve.CurveType.DEFAULT_LINEAR);
        }
    }
    #endregion

    #region Server pushes
    public void OnPlayerInfo(PlayerInfo info)
    {
        ownInfo = info;
    }

    public void OnEnemyInfo(PlayerInfo info)
    {
        oppInfo = info;
    }

    public void OnFightStart(int ownCardCount, int oppCardCount)
    {
        AddStep(new BattleStepFightStart(true, new int[] { ownCardCount, oppCardCount }));
    }

    public void OnGetCard(int pid, int cardId)
    {
        mOwnDealt += IsOwn(pid) && !swappedCard ? 1 : 0;
        AddStep(new BattleStepGetCard(IsOwn(pid), new int[] { cardId }));
    }

    // a watcher swaps nothing: the log's next round follows
    public void OnWaitSwap()
    {
        AddStep(watchMode ? (BattleStep)new BattleStepWaitRound(true, null) : new BattleStepSwapCard(true, null));
    }

    public void OnRoundStart(int round, int ownRemain, int oppRemain)
    {
        mRoundStarted = true;
        mOppPutFinished = false;
        mEnterFieldQueued = false;
        mPreFightQueued = false;
        AddStep(new BattleStepStartRound(true, new int[] { round, ownRemain, oppRemain }));
    }

    public void OnWaitPut(int startTm)
    {
        AddStep(new BattleStepWaitPut(true, new int[] { startTm }));
    }

    // the opponent has put his cards and waits for ours
    public void OnWaitPutOther()
    {
        mOppPutFinished = true;
        AddStep(new BattleStepWaitPutOther(false, null));
    }

    public void OnPutCard(int pid, int slot, int cardId)
    {
        bool isActive = IsOwn(pid);
        AddStep(new BattleStepPutCard(isActive, new int[] { slot, cardId }));
        if (!isActive && slot == GameConfig.DefineValue.BattleSlotJiang)
        {
            AddStep(new BattleStepGuideHeroDetail(isActive, null));
        }
    }

    // the cards of the round are on the desk: take back what the server did not accept
    void QueueEnterField()
    {
        if (mEnterFieldQueued || watchMode)
        {
            return;
        }
        mEnterFieldQueued = true;
        AddStep(new BattleStepEnterField(true, null));
    }

    public void OnAttack(int step, int aid, int bid)
    {
        QueueEnterField();
        bool isActive = IsOwn(aid);
        if (!mPreFightQueued)
        {
            mPreFightQueued = true;
            AddStep(new BattleStepGuidePreFight(isActive, null));
        }
        // hp and defence come with the setHp / setExtraDef pushes that follow (-1: unchanged)
        AddStep(new BattleStepAttack(isActive, new int[] { bid, -1, -1, -1, -1, 0 }));
    }

    public void OnFire(int pid, int bid, int step, int effect, int earg1, int earg2, int slot, int skill, int round)
    {
        QueueEnterField();
        bool isActive = IsOwn(pid);
        AddStep(new BattleStepExecuteSkill(isActive, new int[] { skill, effect, slot, round }));
        AddStep(new BattleStepFire(isActive, new int[] { bid, step, effect, earg1, earg2, slot, skill, round }));
        if (effect == GameConfig.DefineValue.Antibiont)
        {
            AddStep(new BattleStepAntiBiont(isActive, null));
        }
    }

    public void OnWaitDrop(int pid, int cond, int op, int type, int value, int force, string strCond)
    {
        WaitDropCondition condition = new WaitDropCondition();
        if (!string.IsNullOrEmpty(strCond))
        {
            condition = JsonMapper.ToObject<WaitDropCondition>(strCond);
        }
        AddStep(new BattleStepWaitDrop(IsOwn(pid), new int[] {
            cond, op, type, value, force,
            condition.aid, condition.cardid, condition.cardidx, condition.Defence
        }));
    }

    public void OnSetHp(int pid, int hp)
    {
        AddStep(new BattleStepSetHp(IsOwn(pid), new int[] { hp }));
    }

    public void OnDelCard(int pid, int slot)
    {
        bool isActive = IsOwn(pid);
        AddStep(new BattleStepDelCard(isActive, new int[] { slot }));
        AddStep(new BattleStepGuideDelCard(isActive, null));
        if (slot == GameConfig.DefineValue.BattleSlotJiang)
        {
            AddStep(new BattleStepGuideDead(isActive, null));
        }
    }

    public void OnDropCard(int pid, int cardId)
    {
        AddStep(new BattleStepDropCard(IsOwn(pid), new int[] { cardId }));
    }

    public void OnRecoverCard(int pid, int cardId)
    {
        AddStep(new BattleStepRecoverCard(IsOwn(pid), new int[] { cardId }));
    }

    public void OnFetchCard(int pid, int cardId)
    {
        AddStep(new BattleStepFetchCard(IsOwn(pid), new int[] { cardId }));
    }

    public void OnRevivalCard(int pid, int slot, int cardId)
    {
        AddStep(new BattleStepRevivalCard(IsOwn(pid), new int[] { slot, cardId }));
    }

    // type 1: extra defence, 2: extra defence from the army counter
    public void OnSetExtraDefense(int pid, int value, int type)
    {
        bool isActive = IsOwn(pid);
        AddStep(new BattleStepSetExtDef(isActive, new int[] { value, type }));
        if (type == 2)
        {
            AddStep(new BattleStepAntiBiont(isActive, null));
        }
        else
        {
            AddStep(new BattleStepGuideSetExtDef(isActive, null));
        }
    }

    public void OnSetExtraAttack(int pid, int value)
    {
        AddStep(new BattleStepSetExtAtk(IsOwn(pid), new int[] { value }));
    }

    // cmd 0: from hand, 1: from the card source, 2: from the dropped cards, 3: back to the source
    public void OnShowCard(int pid, int cmd, int cardId)
    {
        AddStep(new BattleStepShowCard(IsOwn(pid), new int[] { cmd, cardId }));
    }

    public void OnReverseCard(int pid, int cardId)
    {
        AddStep(new BattleStepReverseCard(IsOwn(pid), new int[] { cardId }));
    }

    public void OnReturnCard(int pid, int slot)
    {
        AddStep(new BattleStepReturnCard(IsOwn(pid), new int[] { slot }));
    }

    // the round's fight is pushed; it is played, then the server is told (FinishRoundPlay)
    public void OnWaitRound()
    {
        QueueEnterField();
        AddStep(new BattleStepWaitRound(true, null));
    }

    public void OnAccomplete(int aPid, int aStatus, int bPid, int bStatus, int star)
    {
        result = IsOwn(bPid) ? bStatus : aStatus;
        eliteStar = star;
        waitPut = false;
        AddStep(new BattleStepAccomplete(true, null));
    }

    // reasonArg: the judged values of both players, a JSON array of AccompleteReasonData
    public void GetAccompleteReasonData(int reason, string reasonArg)
    {
        this.reason = reason;
        ownAccompleteReasonData = new AccompleteReasonData();
        oppAccompleteReasonData = new AccompleteReasonData();
        if (string.IsNullOrEmpty(reasonArg))
        {
            return;
        }
        AccompleteReasonData[] datas = JsonMapper.ToObject<AccompleteReasonData[]>(reasonArg);
        foreach (AccompleteReasonData data in datas)
        {
            if (IsOwn(data.pid))
            {
                ownAccompleteReasonData = data;
            }
            else
            {
                oppAccompleteReasonData = data;
            }
        }
    }

    // someone gave the fight up: nothing is put any more, the result follows
    public void PlayerGiveUp()
    {
        if (waitPut)
        {
            waitPut = false;
            if (battle2D != null)
            {
                battle2D.FinishWaitPut();
            }
        }
        AddStep(new BattleStepGiveUp(true, null));
    }

    public void Talk(int dpid, int msgId)
    {
        battle3D.Talk(IsOwn(dpid), msgId, false);
    }

    public void AddFriendRequest(int dpid)
    {
        if (dpid != oppInfo.Pid)
        {
            return;
        }
        int[] words = GameConfig.DefineValue.AddFriendWords;
        battle3D.Talk(false, words[Random.Range(0, words.Length)], true);
    }

    public void OnAckFightStatus(string json)
    {
        FightStatus status = JsonMapper.ToObject<FightStatus>(json);
        mSteps.Clear();
        mFightStatus = status;
        inFightRecover = true;
        watchMode = false;
        ModeId = status.Mode;
        FieldId = status.Field;
        Round = status.Round;
        result = 0;
        reason = 0;
        if (status.OwnInfo != null)
        {
            ownInfo = status.OwnInfo;
        }
        if (status.OppInfo != null)
        {
            oppInfo = status.OppInfo;
        }
        swappedCard = true;
        strSwapCard = string.Empty;
        waitPut = false;
        waitDrop = false;
        showCard = false;
        mRoundStarted = true;
        mOppPutFinished = false;
        EnterBattle();
    }

    void RecoverFightStatus(FightStatus status)
    {
        BattleMain main = battle2D;
        BattleAniMain ani = battle3D;
        int ownRemain = status.Own != null ? status.Own.Remain : 0;
        int oppRemain = status.Opp != null ? status.Opp.Remain : 0;
        ani.UpdateTotalCount(ownRemain, oppRemain, oppRemain);
        main.FightStart();
        main.StartRound(status.Round);
        RecoverSide(true, status.Own);
        RecoverSide(false, status.Opp);
        TweenColorFadeOut();
    }

    void RecoverSide(bool isActive, FightSideStatus side)
    {
        if (side == null)
        {
            return;
        }
        BattleMain main = battle2D;
        if (side.Hand != null)
        {
            foreach (int cardId in side.Hand)
            {
                UIShortcutCardBattle card = CreateCard(isActive, cardId);
                if (isActive)
                {
                    main.AddOwnHandCard(card);
                }
                else
                {
                    main.AddOppHandCard(card);
                }
            }
        }
        int[] desk = side.Desk ?? new int[GameConfig.DefineValue.MaxBattleSlot];
        for (int slot = 1; slot <= desk.Length && slot <= GameConfig.DefineValue.MaxBattleSlot; ++slot)
        {
            int cardId = desk[slot - 1];
            if (cardId != 0)
            {
                main.PutCard(slot, CreateCard(isActive, cardId));
            }
        }
        battleField.UpdateFieldStatus(isActive, desk, side.Hp, side.ExtraAtk, side.ExtraDef, side.Flags ?? new FightHeroFlag[0]);
    }

    UIShortcutCardBattle CreateCard(bool isActive, int cardId)
    {
        BattleAniMain ani = battle3D;
        GameObject go = NGUITools.AddChild(ani.gameObject, ani.Prefab);
        UIShortcutCardBattle card = go.GetComponent<UIShortcutCardBattle>();
        card.Init(cardId, isActive);
        card.UpdateView();
        return card;
    }
    #endregion

    #region Steps call back
    public void GetCard(bool isActive, int cardId)
    {
        battle3D.GetCard(isActive, cardId);
    }

    public int GetWaitPutTime()
    {
        return GameConfig.DefineValue.WaitPutTimeLimit;
    }

    public int GetWaitDropTime()
    {
        return GameConfig.DefineValue.DropCardTimeLimit;
    }

    public int GetWaitSwapTime()
    {
        return GameConfig.DefineValue.SwapCardTimeLimit;
    }

    // our turn to put cards until the deadline (server time)
    public void WaitPut(int deadline)
    {
        waitPut = true;
        waitCancelPut = false;
        battle2D.WaitPut(deadline);
    }

    // a step of the round's fight is over
    public void FinishRoundPlay()
    {
        battleField.FinishRoundPlay();
        if (watchMode)
        {
            BattleLog.Instance.NextRound();
        }
        else
        {
            Server.Send(NetProtocol.Server.waitRound());
        }
    }

    public bool NeedWaitOppPutCard()
    {
        return !mOppPutFinished;
    }

    // the opponent has not swapped his first cards while no round has started
    public bool NeedWaitOppSwapCard()
    {
        return !mRoundStarted;
    }
    #endregion

    #region Player moves
    public bool PutCard(UIShortcutCardBattle shortcut)
    {
        return battle2D.PutOwnCard(shortcut);
    }

    public void PutCardById(int cardId)
    {
        if (!waitPut)
        {
            return;
        }
        BattleCardHandPanel handPanel = battle2D.ownCardHandPanel;
        UIShortcutCardBattle shortcut = handPanel.GetShortcutByCardId(cardId, false);
        if (shortcut == null)
        {
            return;
        }
        handPanel.RemoveHandCard(shortcut);
        if (!PutCard(shortcut))
        {
            battle2D.AddOwnHandCard(shortcut);
        }
    }

    public void PutCardBySlot(int slot, UIShortcutCardBattle shortcut)
    {
        battle2D.PutCard(slot, shortcut);
    }

    public void CancelPut(int slot, UIShortcutCardBattle shortcut)
    {
        battle2D.OwnCardBackToHand(slot, shortcut);
    }

    // the own hero was tapped while putting: the cards put so far may be taken back
    public void WaitCancelPut()
    {
        waitCancelPut = battle2D.WaitCancelPut();
    }

    // the round's cards are put: tell the server (slot 1 support, 2 hero, 3 equipment, 4 magic)
    public void FinishRound(int[] putPos)
    {
        waitPut = false;
        Server.Send(NetProtocol.Server.putCard(putPos[1], putPos[2], putPos[3], putPos[4]));
    }

    // the first cards are swapped: the ones kept go to the hand
    public void SwapCard(IEnumerable<UIShortcut> shortcuts)
    {
        swappedCard = true;
        BattleMain main = battle2D;
        foreach (UIShortcut item in shortcuts)
        {
            UIShortcutCardBattle card = ((UIShortcutCardBattleDrop)item).Card;
            if (card != null)
            {
                main.AddOwnHandCard(card);
            }
        }
    }

    public void DropCardById(int cardId)
    {
        Server.Send(NetProtocol.Server.dropCard(cardId));
    }

    public void ShowAndDropCard(UIShortcutCardBattle shortcut)
    {
        battle3D.ShowCard(shortcut, BattleAniMain.DROP_SHOW_CARD);
    }

    public void CancelDropCard(UIShortcutCardBattle shortcut)
    {
        battle2D.AddOwnHandCard(shortcut);
    }

    public void DropSlotCard(UIShortcutCardBattle shortcut)
    {
        battle3D.DropCard(shortcut);
    }

    public void LookAtBattleHero(bool isActive)
    {
        BattleCardSlotPanel panel = isActive ? (BattleCardSlotPanel)battle2D.ownSlotPanel : battle2D.oppSlotPanel;
        UIShortcutCardBattle card = panel.GetShortcutBySlot(GameConfig.DefineValue.BattleSlotJiang);
        if (card == null)
        {
            return;
        }
        CardDisplay cardDisplay = CardDisplay.Instance;
        cardDisplay.SetPopupScale(true);
        cardDisplay.SetPopupScaleAniTime(0.2f);
        cardDisplay.InitData(card.CardId);
    }

    // surrender (ConfirmBox 11327)
    public void QuitBattle()
    {
        int[] words = GameConfig.DefineValue.GiveUpWords;
        Server.Send(NetProtocol.Server.quitBattle(words[Random.Range(0, words.Length)]));
    }

    public void TalkToOpp(int msgId)
    {
        Server.Send(NetProtocol.Server.talk(oppInfo.Pid, msgId));
        battle3D.Talk(true, msgId, false);
    }

    public void MakeFriend()
    {
        PlayerData.SendMakeFriendRequest(oppInfo.Pid, oppInfo.Name);
    }

    // watch a fight of others (fight sn of a league, race, fame or friend's fight)
    public void QueryViewBattle(int fightSn)
    {
        BattleLog.Instance.Initialize(fightSn);
        Server.Send(NetProtocol.Server.loadLog(fightSn, 0));
        Server.Send(NetProtocol.Server.loadReview(fightSn, 0));
    }
    #endregion
}
