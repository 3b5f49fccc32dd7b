/*
 * Keeps the player's owned cards in memory and declares plain records for the player profile,
 * stage win counts, elite stages and extra table changes. OpenedCard stores only a card id, a
 * count and a pending "new" counter, and reads every other attribute from the GameConfig card
 * table on each access. OpenedCardMgr is a singleton dictionary keyed by card id: LoadAll fills it
 * from a JSON array, AddCardById and RemoveCardById change counts, and the query methods sum Num
 * or NewCount over its entries. Removing a card tells CardSetMgr once that manager is loaded, and
 * clearing a card's new state refreshes the shortcut bar item and the card book panel when they
 * exist.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class OpenedCard
{
    /// <summary>
    /// Grows by the added amount in AddCardById and is zeroed only through the NewCount setter or
    /// ClearNewCount.
    /// </summary>
    int mNewCount;
    
    /// <summary>
    ///  打开的卡 －－空构造 只是为了使他可以序列化
    /// </summary>
    public OpenedCard()
    {
        Cid = 0;
        Num = 0;
    }

    //玩家拥有的卡
    //用于序列化的构造
    public OpenedCard(int cid, int num)
    {
        Cid = cid;
        Num = num;
    }

    //卡牌id/素材level
    public int Cid
    {
        get;
        set;
    }
    //数量
    public int Num
    {
        get;
        set;
    }

    //增加一张卡可以+mNewCount
    public int NewCount
    {
        get { return mNewCount; }
        set { mNewCount = value; }
    }

    /// <summary>
    /// Reads true while NewCount is positive. The setter acts only on false, and only if the card
    /// was new, so repeated clears do not refresh the UI again.
    /// </summary>
    public bool IsNew
    {
        get { return mNewCount > 0; }
        set
        {
            if (value == false)
            {
                bool old = mNewCount > 0;
                if (old != value)
                {
                    ClearNewCount();
                }
            }
            //不允许设value为true
        }
    }

    /// <summary>
    /// Looked up again on every access. LoadAll treats a null result as a card missing from the
    /// table, and the properties below that dereference Config would then throw.
    /// </summary>
    public GameConfig.CardData Config
    {
        get { return GameConfig.Prop.propCard.Get(Cid); }
    }
    public int Country
    {
        get { return Config.Args.Country; }
    }

    /// <summary>
    /// 同名卡持有数上限
    /// </summary>
    public int Count
    {
        get { return Config.Count; }
    }
    public int Ctype
    {
        get { return Config.Args.Ctype; }
    }

    public string Name
    {
        get { return Config.Name; }
    }

    public int Cost
    {
        get { return Config.Args.Cost; }
    }

    public int Mode
    {
        get { return Config.Args.Mode; }
    }

    public int Support
    {
        get { return Config.Args.Support; }
    }

    public int Color
    {
        get { return Config.Args.Color; }
    }

    /// <summary>
    /// Derived from Cid by a static helper, not from the Config row.
    /// </summary>
    public int Material
    {
        get { return GameConfig.CardData.GetCardMaterial(Cid); }
    }

    public bool belongColor(int color)
    {
        return Config.belongColor(color); ;
    }

    //清除新的
    void ClearNewCount()
    {
        // Zeroed before the refreshes so the views below already see this card as not new.
        mNewCount = 0;

        //如果卡片栏上有这张卡 那么就刷新下显示
        UIShortcutOpenedCard oc = UIShortcutOpenedCard.GetItemById(Cid);
        if (oc != null)
        {
            oc.UpdateView();
        }

        //如果同国家的新卡都没了 那么屏蔽掉卡牌布面板上的国家名上的NEW
        CardBookPanel book = UnityEngine.Object.FindObjectOfType<CardBookPanel>();
        if (book != null)
        {
            book.UpdateNewCountByCountry(Country);
        }
    }
}


public class OpenedCardMgr
{
    static OpenedCardMgr instance;

    /// <summary>
    /// Keyed by card id. LoadAll and AddCardById both use oc.Cid as the key, so each key equals its
    /// entry's Cid.
    /// </summary>
    Dictionary<int, OpenedCard> data;

    /// <summary>
    /// Set only by a LoadAll call with finish &gt; 0, and reset by Init.
    /// </summary>
    bool loaded;

    private OpenedCardMgr()
    {
        Init();
    }

    public static OpenedCardMgr Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new OpenedCardMgr();
            }
            return instance;
        }
    }

    public Dictionary<int, OpenedCard> Data
    {
        get { return data; }
    }

    public bool IsLoaded
    {
        get { return loaded; }
    }

    /// <summary>
    /// Swaps in a new dictionary, so a dictionary obtained earlier through Data keeps the old
    /// entries.
    /// </summary>
    public void Init()
    {
        data = new Dictionary<int, OpenedCard>();
        loaded = false;
    }

    public OpenedCard GetCardById(int id)
    {
        OpenedCard oc = null;

        data.TryGetValue(id, out oc);

        return oc;
    }

    /// <summary>
    /// Checks baseId+20000, then baseId+10000, then baseId, and returns the level of the first one
    /// owned. For example, baseId 1001 with only 11001 owned gives 1. Owning just the base card
    /// gives 0, the same as owning nothing.
    /// </summary>
    public int GetTopMaterialById(int baseId)
    {
        //lv2开始倒序检查卡库 找到了素材id的话则返回该素材等级 都没有的话 则返回0
        for (int level = 2; level >= 0; level--)
        {
            if (GetCardNumById(baseId + level * 10000, false) > 0)
            {
                return level;
            }
        }
        return 0;
    }

    /// <summary>
    /// 通过ID列表获取卡牌携带数量
    /// </summary>
    public void GetCardIdListById(Dictionary<int, int> ids, int cid, bool allMaterial = false)
    {
        //找出对应的数量
        if (allMaterial)
        {
            // Expands to the base id and its two variants at +10000 and +20000, then fills ids for
            // each of them.
            int base_id = GameConfig.CardData.GetCardBaseId(cid);

            for (int i = 0; i < 3; i++)
            {
                GetCardIdListById(ids, base_id + (i * 10000), false);
            }
        }
        else
        {
            // Adds an entry only when the card is owned. ids.Add throws if the caller's dictionary
            // already holds that id.
            foreach (KeyValuePair<int, OpenedCard> kvp in data)
            {
                OpenedCard oc = kvp.Value;

                if (oc.Cid == cid)
                {
                    ids.Add(cid, oc.Num);
                }
            }
        }
    }

    //获取卡牌携带数量
    public int GetCardNumById(int cid, bool allMaterial = false)
    {
        int num = 0;
        //找出对应的数量
        if (allMaterial)
        {
            // Sums the counts of the base id, base+10000 and base+20000. For example, counts 2, 1
            // and 0 return 3.
            int base_id = GameConfig.CardData.GetCardBaseId(cid);

            for (int i = 0; i < 3; i++)
            {
                num += GetCardNumById(base_id + (i * 10000), false);
            }
        }
        else
        {
            OpenedCard oc = GetCardById(cid);
            if (oc != null)
            {
                num += oc.Num;
            }
        }

        return num;
    }

    /// <summary>
    /// 得到此国家中的卡数量
    /// </summary>
    public int GetCardNumByCountry(int country)
    {
        int num = 0;
        foreach (KeyValuePair<int, OpenedCard> kvp in data)
        {
            OpenedCard oc = kvp.Value;
            if (country == oc.Country)
            {
                num += oc.Num;
            }
        }
        return num;
    }

    /// <summary>
    /// 得到此类型的卡数量
    /// </summary>
    /// <param name="cType">Ctype</param>
    public int GetCardNumByCType(int cType)
    {
        int num = 0;
        foreach (KeyValuePair<int, OpenedCard> kvp in data)
        {
            OpenedCard oc = kvp.Value;
            if (cType == oc.Ctype)
            {
                num += oc.Num;
            }
        }
        return num;
    }

    /// <summary>
    /// 得到此类型的卡数量
    /// </summary>
    /// <param name="types"> ctype列表</param>
    public int GetCardNumByCTypes(int[] types)
    {
        int num = 0;
        foreach (KeyValuePair<int, OpenedCard> kvp in data)
        {
            OpenedCard oc = kvp.Value;
            int ctype = oc.Ctype;
            // The break counts each card once, even when the same ctype appears twice in types.
            foreach (int y in types)
            {
                if (y == ctype)
                {
                    num += oc.Num;
                    break;
                }
            }
        }
        return num;
    }

    /// <summary>
    /// Sums pending additions, not cards: one card added three times contributes 3.
    /// </summary>
    public int GetNewNum()
    {
        int num = 0;
        foreach (KeyValuePair<int, OpenedCard> kvp in data)
        {
            OpenedCard oc = kvp.Value;
            num += oc.NewCount;
        }
        return num;
    }

    public int GetNewNumByCountry(int country)
    {
        int num = 0;
        foreach (KeyValuePair<int, OpenedCard> kvp in data)
        {
            OpenedCard oc = kvp.Value;
            if (oc.Country == country)
            {
                num += oc.NewCount;
            }
        }
        return num;
    }

    public int GetEquipCardNum()
    {
        return GetCardNumByCType(3);
    }

    public int GetMagicCardNum()
    {
        return GetCardNumByCType(2);
    }



    //设置拥有卡牌数据
    public void LoadAll(string jsonOpenedCardList, int finish)
    {
        // Parsed before any reset, so if parsing throws, the existing data stays as it was.
        OpenedCard[] ocs = JsonMapper.ToObject<OpenedCard[]>(jsonOpenedCardList);

        //以下处理可能会发生在玩家身份认证改变之后
        if (loaded)
        {
            data = new Dictionary<int, OpenedCard>();
            loaded = false;
        }

        if (finish > 0)
        {
            loaded = true;
        }

        //防止rest中残留不存在数据 数据表更新问题
        foreach (OpenedCard oc in ocs)
        {
            // Entries whose id has no card table row are logged and dropped rather than stored.
            if (oc.Config == null)
            {
                GLog.Error(string.Format("no prop for card {0}", oc.Cid));
                continue;
            }

            // Assigned with the indexer, so a duplicate Cid in the JSON keeps the last entry.
            data[oc.Cid] = oc;
        }
    }

    //添加卡牌数据
    public void AddCardById(int cid, int num = 1)
    {
        OpenedCard oc = null;
        // A card not owned yet starts at Num 0, so both Num and NewCount end equal to num. No UI
        // refresh happens here.
        if (!data.TryGetValue(cid, out oc))
        {
            oc = new OpenedCard(cid, 0);
            data.Add(cid, oc);
        }
        oc.Num += num;
        oc.NewCount += num;
    }

    //删除卡牌数据
    public bool RemoveCardById(int id, out bool cardSetChanged)
    {
        bool ret = false;

        cardSetChanged = false;
        // The remaining count passed to CardSetMgr. It stays 0 when the entry is removed or the
        // card was never owned.
        int n = 0;
        OpenedCard oc = null;
        if (data.TryGetValue(id, out oc))
        {
            ret = true;
            // With Num 3 the card drops to Num 2 and n becomes 2. With Num 1 the entry is removed
            // and n stays 0.
            if (oc.Num < 2)
            {
                data.Remove(id);
            }
            else
            {
                oc.Num--;
                // Going through IsNew rather than NewCount runs ClearNewCount, which refreshes the
                // shortcut bar and the card book.
                oc.IsNew = false;   //必须是IsNew变
                n = oc.Num;
            }
        }

        // Reached even when the id was not owned (ret false), in which case CardSetMgr is called
        // with 0.
        CardSetMgr csMgr = CardSetMgr.Instance;
        if (csMgr.IsLoaded)
        {
            cardSetChanged = csMgr.RemoveCardById(id, n);
        }

        return ret;
    }
}


/// <summary>
/// Plain record with a key and three typed value slots, filled by property setters.
/// </summary>
public class ExtraTabChgs
{

    public ExtraTabChgs()
    {
    }

    public string key
    { get; set; }

    //可兼任所有类型
    public string vals
    { get; set; }
    public string valt
    { get; set; }
    public int vali
    { get; set; }
}

/// <summary>
/// Plain record grouping a list of ExtraTabChgs with an id and a tab name.
/// </summary>
public class ExtraTabData
{

    public ExtraTabData()
    {
    }

    public ExtraTabChgs[] chgs
    { get; set; }

    public int id
    { get; set; }

    public string tab
    { get; set; }
}

/// <summary>
/// Plain per-stage victory and defeat counters.
/// </summary>
public class BattleStageCountData
{

    public BattleStageCountData()
    {
    }

    public int StageID
    { get; set; }

    public int VictoryCount
    { get; set; }

    public int DefeatCount
    { get; set; }
}

public class CharacterInformation
{

    public CharacterInformation()
    {
    }

    /// <summary>
    /// 拥有色
    /// </summary>
    public int[] Colors
    { get; set; }

    /// <summary>
    /// 展示卡   [cards-1]
    /// </summary>
    public int[] ShowCard
    { get; set; }

    /// <summary>
    /// 展示卡总数
    /// </summary>
    public int ShowCardNum
    { get; set; }
}

public class PlayerInfo
{
    string mPhotoPath;

    /// <summary>
    /// Name and CardSetName stay null until they are set.
    /// </summary>
    public PlayerInfo()
    {
        Pid = 0;
        CardSetSn = 0;
        Xcard = 0;
        mPhotoPath = string.Empty;
    }

    //用户ID
    public int Pid
    {
        get;
        set;
    }

    //用户名
    public string Name
    {
        get;
        set;
    }

    //用户头像名
    public int Photo
    {
        get;
        set;
    }

    //用户等级
    public int Level
    {
        get;
        set;
    }

    //使用的卡组名
    public string CardSetName
    {
        get;
        set;
    }

    //卡组国家
    public int CardSetCountry
    {
        get;
        set;
    }

    //卡组cost
    public int CardSetCost
    {
        get;
        set;
    }

    //卡组titleID
    public int CardSetSn
    {
        get;
        set;
    }

    //玩家的X卡ID
    public int Xcard
    {
        get;
        set;
    }

    public int ContestLevel
    {
        get;
        set;
    }

    public int ContestCount
    {
        get;
        set;
    }

    public int ContestCountWin
    {
        get;
        set;
    }

    public int ContestPoint
    {
        get;
        set;
    }



    public string ArtPath
    {
        // Unlike PhotoPath there is no null check, so a Photo id missing from the portrait table
        // throws here.
        get { return GameConfig.Prop.propPortrait.Get(Photo).Art; }
    }

    public string ContestTitle
    {
        get { return GameConfig.Prop.propContest.Get(ContestLevel).Title; }
    }

    //获取头像名称
    public string PhotoPath
    {
        get
        {
            // A value stored through the setter is replaced whenever the table has a row for
            // Photo. If the result is still empty, portrait 1's photo is used instead.
            GameConfig.PortraitData pd = GameConfig.Prop.propPortrait.Get(Photo);
            if (pd != null)
            {
                mPhotoPath = pd.Photo;
            }
            if (string.IsNullOrEmpty(mPhotoPath))
            {
                mPhotoPath = GameConfig.Prop.propPortrait.Get(1).Photo;
            }
            return mPhotoPath;
        }
        set { mPhotoPath = value; }
    }

    public float ContestWinRate
    {
        // Guarded against division by zero. For example, 7 wins out of 10 gives 0.7, and 0
        // contests gives 0.
        get { return ContestCount == 0 ? 0 : ((float)ContestCountWin / ContestCount); }
    }

}

/// <summary>
/// Plain per-stage record of stars, remaining attempts and resets.
/// </summary>
public class EliteData
{
    public EliteData()
    {
    }

    public int Stage
    {
        get;
        set;
    }
    public int Star
    {
        get;
        set;
    }
    public int Num   //-1 不限制次数
    {
        get;
        set;
    }

    public int Reset
    {
        get;
        set;
    }
}
