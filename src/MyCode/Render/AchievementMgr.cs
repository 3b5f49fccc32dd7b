/*
 * Builds one Achievement per configured achievement entry, then serves lookups, progress updates
 * and filtered lists to the UI. The singleton is created on first use of Instance. Its constructor
 * picks either a plain Achievement or, by reflection, the class named in the config. Init resets
 * every item to zero progress, and LoadAll applies server progress, then adjusts bootcamp step
 * activity before marking the data loaded. The two update methods send each progress notice to the
 * battle list, to the bag list or to the on-screen process panel, depending on where the player
 * is, and then refresh the main container's badges.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class AchievementMgr {

	private static AchievementMgr instance = null;
    /// <summary>
    /// One entry per configured achievement, in config enumeration order; every lookup below is a
    /// linear scan of this list.
    /// </summary>
    private List<Achievement> data;
	/// <summary>
	/// False after construction and after Init; set to true only at the end of LoadAll.
	/// </summary>
	private bool loaded;
    private AchievementMgr() {
        data = new List<Achievement>();
		GameConfig.PropAchievement cfg = GameConfig.Prop.propAchievement;
        foreach (DictionaryEntry tmp in cfg){
			GameConfig.AchievementData ad = (GameConfig.AchievementData)tmp.Value;
			// With no ClassName the base type is used; otherwise the named type must exist and
			// take a single int id, or Type.GetType returns null and CreateInstance throws; the
			// cast throws if the type does not derive from Achievement.
			if (string.IsNullOrEmpty(ad.ClassName)) {
                data.Add(new Achievement(ad.Id));
            }
            else {
                Type t = Type.GetType(ad.ClassName);
				object obj = Activator.CreateInstance(t, new object[1]{ad.Id});
				data.Add((Achievement)obj);
            }
        }
    }

    public static AchievementMgr Instance {
        get {
            if (instance == null) {
                instance = new AchievementMgr();
            }
            return instance;
        }
    }

    public List<Achievement> Data {
        get { return data; }
    }

	public bool IsLoaded {
		get { return loaded; }
	}

    /// <summary>
    /// Zeroes progress and flag on each item and clears loaded, so LoadAll must follow before
    /// IsLoaded reports true again.
    /// </summary>
    public void Init() {
		foreach (Achievement item in data) {
            item.Init(0, 0);
        }
		loaded = false;    
	}

    /// <summary>
    /// Server entries whose Aid has no local achievement are skipped without error.
    /// </summary>
    public void LoadAll(AchievementNum[] list) {
		foreach (AchievementNum item in list) {
            Achievement d = GetItemById(item.Aid);
			if (d == null) continue;
			d.Init(item.Num, item.Flag);
        }

		// 处理引导链
		foreach(Achievement d in data) {
			// A step linked to an achievement stays active only while that achievement is
			// unfinished; walking down FindChild, descendants whose Finish.Achievement is 0 are
			// deactivated and the others keep their current state. For example, with the linked
			// step active, a child with 0 becomes inactive and a child with 7 is left as is.
			BootcampStepMgr bsm = BootcampStepMgr.Instance;
			BootcampStep s1 = bsm.GetItemById(d.Config.BootcampStep);
			if (s1 == null) continue;
			s1.IsActive = !d.IsFinished;
			s1 = bsm.FindChild(s1.Id);
			while (s1 != null) {
				if (s1.Config.Finish.Achievement == 0) {
					s1.IsActive = false;
				}
				s1 = bsm.FindChild(s1.Id);
			}
		}

		// Set only after both the progress pass and the bootcamp pass have run.
		loaded = true;
    }

    /// <summary>
    /// Returns the first match, or null when no achievement has this id.
    /// </summary>
    public Achievement GetItemById(int id) {
        foreach (Achievement item in data) {
            if (item.Id == id)
            {
                return item;
            }
        }
        return null;
    }

    public void FinishById(int achievementId)
    {
        // Precondition: the id must be loaded; on a miss GetItemById returns null and the next
        // line throws.
        Achievement item = GetItemById(achievementId);
        item.Finish();
    }

    public bool HasFinishedById(int achievementId)
    {
        // Same precondition as FinishById: an unknown id makes this dereference null.
        Achievement item = GetItemById(achievementId);
        return item.IsFinished;
    }

    public List<Achievement>  GetAchievementByRoot(int rootId)
    {
        // Result holds the root itself plus every achievement whose Config.Root equals rootId, in
        // data order.
        List<Achievement> ret = new List<Achievement>();
        foreach (Achievement d in data)
        {
            if (d.Id == rootId || d.Config.Root == rootId)
            {
                ret.Add(d);
            }
        }
        return ret;
    }
    #region 更新了成就
    public void UpdateSpecialAchievement()
    {
        // Only achievements that have a ClassName and report NeedNotice are routed; each id is
        // added to a list at most once, so repeated calls do not duplicate entries.
        List<int> dataFinishedList = Battle.Instance.FinishAchievementList;
        bool inBattle = PlayerData.IsInBattle;

        BagMain bag = GameObject.FindObjectOfType<BagMain>();
        // Stays null when no BagMain exists; the bag branch tests bag != null first, so it is only
        // read once assigned.
        List<int> dataBagFinishedList = null;
        if (bag != null)
        {
            dataBagFinishedList = bag.FinishAchievementList;
        }
        foreach (Achievement d in data)
        {
            if (!String.IsNullOrEmpty(d.Config.ClassName) && d.NeedNotice() == true)
            {
                //极限战斗中
                if (inBattle == true)
                {
                    if (!dataFinishedList.Contains(d.Id))
                    {
                        dataFinishedList.Add(d.Id);
                    }
                }
                //背包中
                else
                    //当前成就所在的背包界面没显示
                    if (bag != null && bag.state != BagMain.State.Default)
                    {
                        //也不会加入广播队列
                        //该list用于玩家打开背包时显示成就进度广播
                        if (!dataBagFinishedList.Contains(d.Id))
                        {
                            dataBagFinishedList.Add(d.Id);
                        }
                    }
                    //最明显的地方，其他地方
                    else
                    {
                        //显示成就进度
                        AchievementProcessPanel tmp = AchievementProcessPanel.Instance;
                        tmp.ShowNotice(d);
                    }
                // The shortcut view is refreshed for each noticed achievement, whichever of the
                // three routes it took.
                UIShortcutAchievement shortcut = UIShortcutAchievement.GetItemById(d.Id);
                if (shortcut != null)
                {
                    shortcut.UpdateView();
                }
            }
        }
        // Badges are refreshed after the loop even when no achievement needed a notice.
        MainContainer main = GameObject.FindObjectOfType<MainContainer>();
        if (main != null)
        {
            main.UpdateNewAchievement();
            main.UpdateNewRecruit();
            main.UpdateNewActivity();
        }
    }
    public void UpdateAchievementById(int achievementId, int num, int flag)
    {
        Achievement item = GetItemById(achievementId);
        // An unknown id is logged and returns early, so neither the card book nor the main
        // container gets refreshed.
        if (item == null)
        {
            GLog.Error(string.Format("No Achievement Node for aid={0}", achievementId));
            return;
        }
        item.UpdateView(num, flag);
        // Notices cover the item and everything rooted at it. The routing is the same as in
        // UpdateSpecialAchievement, but with no ClassName filter and no shortcut refresh.
        if (item.ShowOnList)
        {
            List<int> dataFinishedList = Battle.Instance.FinishAchievementList;
            bool inBattle = PlayerData.IsInBattle;

            BagMain bag = GameObject.FindObjectOfType<BagMain>();
            List<int> dataBagFinishedList = null;
            if (bag != null)
            {
                dataBagFinishedList = bag.FinishAchievementList;
            }

            List<Achievement> ret = AchievementMgr.Instance.GetAchievementByRoot(item.Id);
            foreach (Achievement d in ret)
            {
                if (d.NeedNotice() == true) {
					//极限战斗中
					if (inBattle == true) {
						if (!dataFinishedList.Contains(d.Id)) {
							dataFinishedList.Add(d.Id);
						}
                    }
                    //背包中
                    else if (bag != null && bag.state != BagMain.State.Default)
                    {
						//也不会加入广播队列
						//该list用于玩家打开背包时显示成就进度广播
						if (!dataBagFinishedList.Contains(d.Id))
						{
                            dataBagFinishedList.Add(d.Id);
						}
                    }
                    //最明显的地方，其他地方
                    else {
						//显示成就进度
						AchievementProcessPanel tmp = AchievementProcessPanel.Instance;
						tmp.ShowNotice(d);
					}
				}
            }
        }

        // This runs whether or not the item is ShowOnList; the reward bag is requested only when
        // the panel exists and has its flag set.
        CardBookPanel cbp = GameObject.FindObjectOfType<CardBookPanel>();
        if(cbp != null && cbp.QueryRewardExtendBag) {
            cbp.GetRewardBag();     
        }

		MainContainer main = GameObject.FindObjectOfType<MainContainer>();
		if (main != null) {
			main.UpdateNewAchievement();
			main.UpdateNewRecruit();
			main.UpdateNewActivity();
		}
	}
    #endregion
    #region 获得成就类型（id）
    //回报问题类型
    public List<int> GetAchievementTypeList()
    {
        // Collects distinct Config.Type values of visible achievements, meaning ShowOnList is true
        // and CheckHideAndNotDone is false. For example, types 3, 1, 3 give [1, 3] after the
        // ascending sort.
        List<int> ret = new List<int>();
        foreach (Achievement d in data)
        {
            if (d.ShowOnList && !d.CheckHideAndNotDone() && !ret.Contains(d.Config.Type))
            {
                ret.Add(d.Config.Type);
            }
        }
        ret.Sort((x, y) => { return x - y; });
        return ret;
    }
    //比如回传类型1，那个该类型的任务个数
    //还有最大数量
    public int GetOneTypeNum(int tp, out int finshed)
    {
        // The return value counts visible achievements of type tp. finshed counts those whose
        // positive target Num has reached, whether or not IsFinished is set. For example, targets
        // 5 and 0, both with Num 5, return 2 with finshed 1.
        finshed = 0;
        int ret = 0;
        foreach (Achievement d in data)
        {
            if (d.ShowOnList && d.Config.Type == tp && !d.CheckHideAndNotDone())
            {
                ret++;
                if (d.Config.Finish.Num > 0 && d.Num >= d.Config.Finish.Num)
                    finshed++;
            }
        }
        return ret;

    }
    //有没有奖励·可领取
    public bool CheckOneTypeNew(int tp)
    {
        // True at the first visible achievement of this type that has reached a positive target
        // while IsFinished is still false.
        foreach (Achievement d in data)
        {
            if (d.ShowOnList && d.Config.Type == tp && !d.CheckHideAndNotDone()
                    && d.Config.Finish.Num > 0 && d.Num >= d.Config.Finish.Num && !d.IsFinished)
            {
                return true;
            }
        }
        return false;
    }
    #endregion
    #region 根据对应类型，获得对应的子类型（子任务）
    public List<int> GetOneTypeItemList(int tp)
    {
        // Keeps only visible entries of type tp that have a Subtypetitle, orders them by
        // Config.Index, and returns their Config.Id values.
        List<Achievement> ret = new List<Achievement>();
        List<int> retIds = new List<int>();
        foreach (Achievement d in data)
        {
            if (d.ShowOnList && d.Config.Type == tp && d.CheckHideAndNotDone() == false
                && !String.IsNullOrEmpty(d.Config.Subtypetitle))
            {
                ret.Add(d);
            }
        }
        ret.Sort((x, y) => { return x.Config.Index - y.Config.Index; });
        foreach (Achievement d in ret)
        {
            retIds.Add(d.Config.Id);
        }
        ret.Clear();
        ret = null;
        return retIds;
    }

    #endregion
    #region 招募任务（前3个）
    //招募有关
    public List<int> GetRecruitItemList()
    {
        // Same shape as GetOneTypeItemList, but filtered only by IsFriendRecruit and Subtypetitle;
        // ShowOnList and the hide check are not applied.
        List<Achievement> ret = new List<Achievement>();
        List<int> retIds = new List<int>();
        foreach (Achievement d in data)
        {
            if (d.IsFriendRecruit && !String.IsNullOrEmpty(d.Config.Subtypetitle))
            {
                ret.Add(d);
            }
        }
        ret.Sort((x, y) => { return x.Config.Index - y.Config.Index; });
        foreach (Achievement d in ret)
        {
            retIds.Add(d.Config.Id);
        }
        ret.Clear();
        ret = null;
        return retIds;
    }
    #endregion
    #region 获取某一类任务下的所有小任务
    public List<Achievement> GetOneRecruitItemAchievementList(int itemId)
    {
        // Recruit achievements whose Parent is itemId, ordered by ascending Finish.Num target.
        List<Achievement> ret = new List<Achievement>();
        foreach (Achievement d in data)
        {
            if (d.IsFriendRecruit && d.Parent == itemId)
            {
                ret.Add(d);
            }
        }
        ret.Sort((x, y) => { return x.Config.Finish.Num - y.Config.Finish.Num; });
        return ret;
    }
    public List<Achievement> GetOneItemAchievementList(int itemId)
    {
        List<Achievement> ret = new List<Achievement>();
        foreach (Achievement d in data)
        {
            if (d.ShowOnList && d.Parent == itemId)
            {
                ret.Add(d);
            }
        }
        // IsSingleOne is only ever set to true here and never reset, so an item keeps the flag
        // even if its child count later grows.
        if (ret.Count == 1)
            ret[0].IsSingleOne = true;

        ret.Sort((x, y) => { return x.Config.Finish.Num - y.Config.Finish.Num; });
        return ret;
    }
    #endregion
    #region 招募有没有可收获的
    public bool CheckCruitNew()
    {
        foreach (Achievement d in data)
        {
            // Unlike CheckOneTypeNew there is no Finish.Num > 0 test, so an unfinished recruit
            // achievement with a target of 0 counts as soon as Num is 0.
            if (d.IsFriendRecruit && !d.IsFinished && d.Num >= d.Config.Finish.Num)
            {
                return true;
            }
        }
        return false;
    }
    #endregion
}
