/*
 * Models one achievement entry: the base class keeps a progress count and a finished flag, reads
 * its settings from the game config by id, and judges from player data whether the entry is shown,
 * completable or due a notice. Init stores values from the server. UpdateView calls Init, compares
 * the finished state before and after, and sends either a reward or a plain refresh to the views
 * the entry belongs to, chosen by the config's Ignore value, the single-one flag and the id.
 * Finish and GetReward send packets to the server, and the two subclasses derive Num from local
 * card or photo data instead of the stored count.
 */
using UnityEngine;

public class Achievement {
    /// <summary>
    /// Finished means the reward has been taken; the value arrives as a raw integer through Init
    /// and is cast with no range check.
    /// </summary>
    public enum State {
        Default = 0,
        Finished = 1
    }

    protected State mFlag;
    /// <summary>
    /// 成就ID
    /// </summary>
    protected int mId;
    /// <summary>
    /// Progress as last passed to Init; the subclasses overwrite it whenever Num is read.
    /// </summary>
    protected int mNum = 0;
    /// <summary>
    /// Once true, NeedNotice returns false whatever the progress.
    /// </summary>
    protected bool mIsNoticed = false;

    public Achievement(int id)
    {
        mId = id;
    }

    public State Flag {
        get {
            return mFlag;
        }
    }

    public int Id {
        get { return mId; }
    }

    /// <summary>
    /// When the config names a Root other than this id, the count comes from that root entry
    /// through AchievementMgr, so chained entries share one count; e.g. Root 500 on entry 501
    /// returns entry 500's Num and ignores the local mNum.
    /// </summary>
    public virtual int Num {
        get {
            var achieveData = Config;
            if(achieveData.Root > 0 && achieveData.Root != mId) {
                var mainAchieveNode = AchievementMgr.Instance.GetItemById(achieveData.Root);
                return mainAchieveNode.Num;
            }
            return mNum;
        }
    }

    public bool IsNoticed {
        get { return mIsNoticed; }
        set { mIsNoticed = value; }
    }

    /// <summary>
    /// 获得过奖励
    /// </summary>
    public bool IsFinished {
        get {
            return mFlag == State.Finished;
        }
    }

    /// <summary>
    /// An Ignore value of 0 puts the entry on the normal list; 2, 3 and 4 mark the friend-recruit,
    /// activity and drill entries below.
    /// </summary>
    public bool ShowOnList {
        get {
            return Config.Ignore == 0;
        }
    }

    public bool IsFriendRecruit {
        get {
            return Config.Ignore == 2;
        }
    }

    public bool IsActivity {
        get
        {
            return Config.Ignore == 3;
        }
    }
    public bool IsDrill
    {
        get
        {
            return Config.Ignore == 4;
        }
    }

    public bool IsFirstRecharge {
        get {
            return this.Id == 1100;
        }
    }

    /// <summary>
    /// True only when listed, completable, not yet noticed and at exactly the target count; a count
    /// past the target, e.g. 6 of 5, gives no notice.
    /// </summary>
    public virtual bool NeedNotice() {
        return ShowOnList && CheckFinish() && Config.Finish.Num == Num && !mIsNoticed;
    }

    public bool CheckHideAndNotDone() {
        if(Config.Cond.Hide == 1 && Num < Config.Finish.Num) return true; // isShowConditions, but not done
        return false; // not isShowConditions, or isShowConditions but has done
    }

    /// <summary>
    /// Overwrites both fields without comparing them; UpdateView reads IsFinished before and after
    /// this call to detect the change.
    /// </summary>
    public virtual void Init(int num = 0, int flag = 0) {
        mNum = num;
        mFlag = (State)flag;
    }

    /// <summary>
    /// 更新时，先判断原来是否完成
    /// 如果原来未完成，现在完成
    /// 领取奖励，在领取奖励的接口中自动完成列表刷新
    /// 否则的话，直接刷新列表
    /// </summary>
    public void UpdateView(int num, int flag) {
        // The old state must be read before Init overwrites mFlag, otherwise the move to finished
        // could not be seen.
        bool curFinish = IsFinished;
        Init(num, flag);
        bool isFinish = IsFinished;

        // Listed entries refresh either the main achievement panel, keyed by Parent for a
        // single-one entry, or their own shortcut item; a move from unfinished to finished takes
        // the reward path instead of the refresh.
        if(ShowOnList)
        {
            if(IsSingleOne)
            {
                int shortCutId = Parent;
                if(!curFinish && isFinish)
                {
                     AchievementMain.GetAchieveReward(Config.Type, shortCutId);
                }
                else
                {
                    AchievementMain.UpdateAchieve(Config.Type, shortCutId);
                }
            }
            else
            {
                var item = UIShortcutAchievement.GetItemById(this.mId);
                if(item != null) {
                    if(!curFinish && isFinish) {
                        item.GetReward();
                    } else {
                        item.UpdateView();
                    }
                }
            }
        } else if(!curFinish && isFinish) {
            if(Config.BootcampStep > 0)
                BootcampStepMgr.Instance.ExecuteAll();
        }

        // These checks run independently of the block above, so one update can reach more than one
        // view, e.g. a listed entry that is also the first-recharge id.
        if(IsFriendRecruit) {
            var item = UIShortcutAchievement.GetItemById(this.mId);
            if(item != null) {
                if(!curFinish && isFinish) {
                    item.GetReward();
                } else {
                    item.UpdateView();
                }
            }
        }

        // Each activity container instance is called only when it is not null.
        if (IsActivity)
        {
            if (!curFinish && isFinish)
            {
                GeneralActivityContainer.MyGetReward(Id);
                if (ActivityMakeEquipContainer.GetInstance != null)
                {
                    ActivityMakeEquipContainer.GetInstance.GetReward();
                }
                if (GiveElitePointActivityContainer.GetInstance != null)
                {
                	GiveElitePointActivityContainer.GetInstance.GetReward(Id);
                }
            }
            else
            {
                GeneralActivityContainer.MyUpdateView();
                if (ActivityMakeEquipContainer.GetInstance != null)
                {
                    ActivityMakeEquipContainer.GetInstance.UpdateViewPre();
                }
                if (GiveElitePointActivityContainer.GetInstance != null)
                {
                    GiveElitePointActivityContainer.GetInstance.UpdateButton();
                }
            }

        }

        if (IsFirstRecharge) {
            if (!curFinish && isFinish) {
                FirstRechargeActivityContainer.MyGetReward();
            } else {
                FirstRechargeActivityContainer.MyUpdateView();
            }
        }
    }

    /// <summary>
    /// Looked up by id on every access, with no caching, and most members here read it several
    /// times.
    /// </summary>
    public GameConfig.AchievementData Config {
        get {
            return GameConfig.Prop.propAchievement.Get(mId);
        }
    }

    /// <summary>
    /// Falls back to this id when Cond.Parent is 0; e.g. entry 42 with Parent 0 gives 42, with
    /// Parent 40 gives 40.
    /// </summary>
    public int Parent {
        get {
            GameConfig.AchievementData ach = this.Config;
            if(ach.Cond.Parent == 0) return this.mId;
            return ach.Cond.Parent;
        }
    }

    /// <summary>
    /// 检查显示条件
    /// </summary>
    public virtual bool CheckCondition() {
        var ach = this.Config;
        var cond = ach.Cond;
        if(cond.Level > 0 && PlayerData.Level < cond.Level) return false;
        if(cond.Stage > 0 && PlayerData.Stage < cond.Stage) return false;
        if(cond.VipLevel > 0 && PlayerData.VipLevel < cond.VipLevel) return false;
        if(cond.Hide > 0 && this.mFlag != State.Finished && this.CheckFinish() == false) return false;
        return true;
    }

    /// <summary>
    /// 检查完成条件
    /// </summary>
    public virtual bool CheckFinish() {
        if(mFlag == State.Finished) return false;
        var ach = this.Config;
        var finish = ach.Finish;
        if(finish.Coin > 0 && PlayerData.Coin < finish.Coin) return false;
        if(finish.Ingot > 0 && PlayerData.Ingot < finish.Ingot) return false;
        if(finish.Soul > 0 && PlayerData.Soul < finish.Soul) return false;
        if(finish.Stage > 0 && PlayerData.Stage < finish.Stage) return false;
        if(finish.Level > 0 && PlayerData.Level < finish.Level) return false;
        if(finish.VipLevel > 0 && PlayerData.VipLevel < finish.VipLevel) return false;
        if(finish.ContestLevel > 0 && PlayerData.ContestLevel < finish.ContestLevel) return false;
        if(finish.ContestWin > 0 && PlayerData.ContestWin < finish.ContestWin) return false;
        if(finish.Num > 0 && this.Num < finish.Num) return false;
        return true;
    }

    /// <summary>
    /// 更改完成标志
    /// </summary>
    public virtual bool Finish() {
        if(CheckFinish() == false) return false;
        Server.Send(NetProtocol.Server.updAche(mId, mNum, 1));
        return true;
    }

    /// <summary>
    /// Starts the loading indicator, then asks the server for this id's reward.
    /// </summary>
    public virtual void GetReward() {
        Loading.Begin(0.4f);
        var packet = NetProtocol.Server.getAcheByNum(mId);
        Server.Send(packet);
    }

    /// <summary>
    /// Chooses in UpdateView between the main panel keyed by Parent and the entry's own shortcut
    /// item; false unless set.
    /// </summary>
    public bool IsSingleOne
    {
        get 
        { 
            return isSingleOne; 
        }
        set 
        {
            isSingleOne = value;
        }
    }
    bool isSingleOne = false;
}

/// <summary>
/// 拥有X张卡牌成就
/// </summary>
public class AchievementHaveCard : Achievement {
    public AchievementHaveCard(int id) : base(id) {
    }

    /// <summary>
    /// Recounts on every read: mNum is reset to 0, then raised by one for each id in Finish.Args of
    /// which the player holds at least one card, and a repeated id counts each time. E.g. Args
    /// {3,7,9} with cards 3 and 9 owned gives 2. Until the card manager has loaded, the count stays
    /// 0.
    /// </summary>
    public override int Num {
        get {
            this.mNum = 0;
            var openedCardMgr = OpenedCardMgr.Instance;
            if(openedCardMgr.IsLoaded == false) return this.mNum;
            var achData = this.Config;
            var cardIdList = achData.Finish.Args;
            for(int i = 0; i < cardIdList.Length; ++i) {
                var cardId = cardIdList[i];
                var cardNum = openedCardMgr.GetCardNumById(cardId, false);
                if(cardNum <= 0) continue;
                this.mNum += 1;
            }
            return this.mNum;
        }
    }

    /// <summary>
    /// Ignores the server count and stores the count derived from owned cards instead.
    /// </summary>
    public override void Init(int num = 0, int flag = 0) {
        mNum = this.Num;
        mFlag = (State)flag;
    }

    /// <summary>
    /// mNum still holds the previous read, because reading Num below recomputes it; an entry
    /// already at or past the target before this call gets no notice, so only a count that reaches
    /// the target exactly on this read triggers one.
    /// </summary>
    public override bool NeedNotice() {
        var curNum = mNum;
        if(curNum >= Config.Finish.Num) return false;
        return ShowOnList && CheckFinish() && Config.Finish.Num == Num && !mIsNoticed;
    }
}


public class AchievementHavePhoto : Achievement {
    public AchievementHavePhoto(int id) : base(id) {
    }

    /// <summary>
    /// Stores the count in mNum on each read, so NeedNotice can compare it with the previous read.
    /// </summary>
    public override int Num {
        get {
            mNum = PlayerData.CanUsePhotoList.Count;
            return mNum;
        }
    }

    /// <summary>
    /// As in the card variant, a notice needs the previous count below the target and the fresh
    /// count equal to it.
    /// </summary>
    public override bool NeedNotice() {
        var curNum = mNum;
        if(curNum >= Config.Finish.Num) return false;
        return ShowOnList && CheckFinish() && Config.Finish.Num == Num && !mIsNoticed;
    }
}
