/*
 * Holds the signed-in player's state in one lazily created instance, which static properties read
 * and write, so callers never handle the object directly. Several JSON strings (recharges, photos,
 * made cards, shown cards) are parsed into lists on first read and cached; assigning the string
 * clears the cache so the next read parses again. Helpers derive daily counters by comparing
 * stored timestamps with server time. An hourly timer restores elite points and mine power. Config
 * overrides sent by the server are applied to the Config tables through reflection. The Quest
 * class at the end wraps one task record and reads its limits from the task config.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Config = GameConfig;
using LitJson;
using System;
using GalaxyUtility;
using System.Reflection;

[SLua.CustomLuaClass]
public class PlayerData
{
	/// <summary>
	/// Created on the first read of Instance and then reused, so every static property below reads
	/// and writes the same object.
	/// </summary>
	static PlayerData instance = null;
	static public PlayerData Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new PlayerData();
			}
			return instance;
		}
	}

	/// <summary>
	/// Static fields like this one live outside the instance; ClearChachedValue resets them to 0.
	/// </summary>
	public static int newStage;
	public static int newStageGroup;

	/// <summary>
	/// Set to false by Load before it parses and to true once parsing returns, so it stays false if
	/// the JSON fails to parse.
	/// </summary>
	bool isLoaded = false;
	static public bool IsLoaded { get { return Instance.isLoaded; } set { Instance.isLoaded = value; } }
	
	public static bool enterFirstBattle = false;
	public static bool inElite = false;

	int createTime;
	public static int CreateTime { get { return Instance.createTime; } set { Instance.createTime = value; } }

	int pid;
	public static int Pid { get { return Instance.pid; } set { Instance.pid = value; } }

	int famousCount;
	public static int FamousCount { get { return Instance.famousCount; } set { Instance.famousCount = value; } }
	
	int famousPointTotal;
	public static int FamousPointTotal { get { return Instance.famousPointTotal; } set { Instance.famousPointTotal = value; } }
	
	int famousPointWeek;
	public static int FamousPointWeek { get { return Instance.famousPointWeek; } set { Instance.famousPointWeek = value; } }

	int atype;
	public static int Atype { get { return Instance.atype; } set { Instance.atype = value; } }

	int soul;
	public static int Soul { get { return Instance.soul; } set { Instance.soul = value; } }

	int exp;
	public static int Exp { get { return Instance.exp; } set { Instance.exp = value; } }

	/// <summary>
	/// Set back to -1 by ClearChachedValue.
	/// </summary>
	public static int BeforeBattleLevel = -1;
	public static int BeforeBattleExp = -1;
	public static int BeforeBattleContestLevel;
	public static int BeforeBattleContestPoint;
	public static int BeforeBattleCoin;
	public static int BeforeBattleBlackDiamond;

	int level;
	public static int Level { get { return Instance.level; } set { Instance.level = value; } }

	int genius;
	public static int Genius { get { return Instance.genius; } set { Instance.genius = value; } }
	/// <summary>
	/// Fixed at 20 and not read from the instance or any config.
	/// </summary>
	public static int TotalGenius { get { return 20; } }

	int skillPoint;
	public static int SkillPoint { get { return Instance.skillPoint; } set { Instance.skillPoint = value; } }

	int blackDiamond;
	public static int BlackDiamond { get { return Instance.blackDiamond; } set { Instance.blackDiamond = value; } }

	int ingot;
	public static int Ingot { get { return Instance.ingot; } set { Instance.ingot = value; } }

	int coin;
	public static int Coin { get { return Instance.coin; } set { Instance.coin = value; } }

	int stone;
	public static int Stone { get { return Instance.stone; } set { Instance.stone = value; } }

	int cardSet;
	public static int CardSet { get { return Instance.cardSet; } set { Instance.cardSet = value; } }

	int xcard;
	public static int Xcard { get { return Instance.xcard; } set { Instance.xcard = value; } }

	int mineXCard;
	public static int MineXcard { get { return Instance.mineXCard; } set { Instance.mineXCard = value; } }

	int resetXcardCount;
	public static int ResetXcardCount { get { return Instance.resetXcardCount; } set { Instance.resetXcardCount = value; } }

	string name = "0";
	public static string Name { get { return Instance.name; } set { Instance.name = value; } }

	int photo;
	public static int Photo { get { return Instance.photo; } set { Instance.photo = value; } }

	/// <summary>
	/// Holds a JSON int array; the setter below also clears singleRechargeList so the next read
	/// parses the new value.
	/// </summary>
	string singleRecharge;
	public static string SingleRecharge { get { return Instance.singleRecharge; } set { Instance.singleRecharge = value; Instance.singleRechargeList = null; } }
    
    List<int> singleRechargeList = null;
	/// <summary>
	/// Parses singleRecharge once and caches the list; a null or empty string gives an empty list,
	/// which is also cached.
	/// </summary>
	public static List<int> SingleRechargeList 
    {
        get
		{
            var ret = Instance.singleRechargeList;
            if(null == ret)
            {
                var json = Instance.singleRecharge;
                if(!string.IsNullOrEmpty(json))
                {
                    var jsonDatas = JsonMapper.ToObject<int[]>(json);
				    ret = new List<int>(jsonDatas);
                }
                else
                {
                    ret = new List<int>();
                }
                Instance.singleRechargeList = ret;
            }
			return ret;
		} 
    }

	string photos = "[]";
	/// <summary>
	/// Setting the owned-photo JSON clears canUsePhotoList, so the filtered list is rebuilt on the
	/// next read.
	/// </summary>
	public static string Photos { get { return Instance.photos; } set { Instance.photos = value; Instance.canUsePhotoList = null; } }

    List<int> canUsePhotoList = null;
	/// <summary>
	/// Keeps the Art id of each photo config entry that also appears in the owned photos JSON.
	/// Entries follow the config table's enumeration order, not the order of the JSON, and owned
	/// ids with no config entry are left out.
	/// </summary>
	public static List<int> CanUsePhotoList
    {
        get
		{
            var ret = Instance.canUsePhotoList;
            if(null == ret)
            {
                ret = new List<int>();
                var photoItems = new List<int>(JsonMapper.ToObject<int[]>(Instance.photos));
                Config.PropPhoto propPhoto = Config.Prop.propPhoto;
                foreach(System.Collections.DictionaryEntry pair in propPhoto)
                {
                    var photoConfig = pair.Value as Config.PhotoData;
                    if(photoItems.Contains(photoConfig.Art)) ret.Add(photoConfig.Art);
                }
    			Instance.canUsePhotoList = ret;
            }
			return ret;
		} 
    }

	/// <summary>
	/// A JSON array of BattleStageCountData; only SetBattleStageCount and GetBattleStageCount parse
	/// it, and both treat the exact text "[]" as empty.
	/// </summary>
	string battleStageCountJson = "[]";
	public static string BattleStageCountJson { get { return Instance.battleStageCountJson; } set { Instance.battleStageCountJson = value; } }
	
	int vipLevel;
	public static int VipLevel { get { return Instance.vipLevel; } set { Instance.vipLevel = value; } }

	int vipPoint;
	public static int VipPoint { get { return Instance.vipPoint;} set { Instance.vipPoint = value; } }

	int contestLevel;
	public static int ContestLevel { get {return Instance.contestLevel;} set { Instance.contestLevel = value; } }

	int contestPoint;
	public static int ContestPoint { get {return Instance.contestPoint;} set { Instance.contestPoint = value; } }
    
	int contestLevelLock;
	public static int ContestLevelLock { get {return Instance.contestLevelLock;} set { Instance.contestLevelLock = value; } }
    
	int BuycontestLockNum;
	public static int BuyContestLockNum { get {return Instance.BuycontestLockNum;} set { Instance.BuycontestLockNum = value; } }

	int contestGiftTm;
	public static int ContestGiftTm { get { return Instance.contestGiftTm;} set{ Instance.contestGiftTm = value; } }
	
	int contestWin;
	public static int ContestWin { get { return Instance.contestWin;} set{ Instance.contestWin = value; } }
	
	int contestCount;
	public static int ContestCount { get { return Instance.contestCount;} set{ Instance.contestCount = value; } }
	
	int contestCountWin;
	public static int ContestCountWin { get { return Instance.contestCountWin;} set{ Instance.contestCountWin = value; } }
	
	int onlineGiftNum;
	public static int OnlineGiftNum{get{return Instance.onlineGiftNum;} set{ Instance.onlineGiftNum = value; } }
	
	int onlineGiftTm;
	public static int OnlineGiftTm{get{return Instance.onlineGiftTm;} set{ Instance.onlineGiftTm = value; } }

	int onlineGiftDura;
	public static int OnlineGiftDura{get{return Instance.onlineGiftDura;} set{ Instance.onlineGiftDura = value; } }

	int vipGiftLevel;
	public static int VipGiftLevel{get{return Instance.vipGiftLevel;} set{ Instance.vipGiftLevel = value; } }
	
	int vipGiftTm;
	public static int VipGiftTm{get{return Instance.vipGiftTm;} set{ Instance.vipGiftTm = value; } }

	int buyCoinNum;
	public static int BuyCoinNum{get{return Instance.buyCoinNum;} set{ Instance.buyCoinNum = value; } }
	
	int buyCoinTm;
	public static int BuyCoinTm{get{return Instance.buyCoinTm;} set{ Instance.buyCoinTm = value; } }

	int taskNum = 0;//已做任务次数
	public static int TaskNum{get{return Instance.taskNum;} set{ Instance.taskNum = value; } }

	int taskTime;
	public static int TaskTime{get{return Instance.taskTime;} set{ Instance.taskTime = value; } }

	int stage = 0;
	public static int Stage{get{return Instance.stage;}set{ Instance.stage = value; } }

	int stageReward = 0;
	public static int StageReward{get{return Instance.stageReward;}set{ Instance.stageReward = value; } }

	int eliteStage = 0;
	public static int EliteStage{get{return Instance.eliteStage;}set{ Instance.eliteStage = value; } }

	int eliteStageReward = 0;
	public static int EliteStageReward{get{return Instance.eliteStageReward;}set{ Instance.eliteStageReward = value; } }

	int elitePoint = 0;
	public static int ElitePoint{get{return Instance.elitePoint;}set{ Instance.elitePoint = value; } }

	int elitePointBuy = 0;
	public static int ElitePointBuy{get{return Instance.elitePointBuy;}set{ Instance.elitePointBuy = value; } }

	/// <summary>
	/// Maps a stage (EliteData.Stage) to its EliteData, so each stage has at most one entry.
	/// </summary>
	Hashtable eliteData = new Hashtable();

	int fragment = 0;
	public static int Fragment{get{return Instance.fragment;}set{ Instance.fragment = value; } }

	int signinNum;
	public static int SignInNum{get{return Instance.signinNum;}set{ Instance.signinNum = value; } }
	
	int signinTm;
	public static int SignInTm{get{return Instance.signinTm;}set{ Instance.signinTm = value; } }

	int monthCardEnd;
	public static int MonthCardEnd{get{return Instance.monthCardEnd;}set{ Instance.monthCardEnd = value; } }
	
	int monthCardTm;
	public static int MonthCardTm{get{return Instance.monthCardTm;}set{ Instance.monthCardTm = value; } }

	string opponent = string.Empty;
	public static string Opponent{get{return Instance.opponent;}set{ Instance.opponent = value; } }
	
	string token = string.Empty;
	public static string Token{get{return Instance.token;}set{ Instance.token = value; } }

	int bootcampStep;
	public static int BootcampStep{get{return Instance.bootcampStep;}set{ Instance.bootcampStep = value; } }

	int showCardNum = 1;
	public static int ShowCardNum { get { return Instance.showCardNum; } set { Instance.showCardNum = value; } }

	string showCard = "[]";
	/// <summary>
	/// Write-only; the setter also drops the cached mShowCardList so ShowCardList parses the new
	/// JSON.
	/// </summary>
	public static string ShowCard { set { Instance.showCard = value; Instance.mShowCardList = null; } }
	
	int trainBuy;
	public static int TrainBuy { get { return Instance.trainBuy; } set { Instance.trainBuy = value; } }

	int trainLv = 0;
	public static int TrainLv { get { return Instance.trainLv; } set { Instance.trainLv = value; } }
	
	int trainNum = 0;
	public static int TrainNum { get { return Instance.trainNum; } set { Instance.trainNum = value; } }

	int refreshBuyGoods = 0;
	public static int RefreshBuyGoods { get { return Instance.refreshBuyGoods; } set { Instance.refreshBuyGoods = value; } }
	
	int lottery = 0;
	public static int Lottery { get { return Instance.lottery; } set { Instance.lottery = value; } }

	string makeCard = "[]";
	/// <summary>
	/// Write-only; clearing makeCardList makes MakeCardList parse the new JSON on its next read.
	/// </summary>
	public static string MakeCard { set { Instance.makeCard = value; Instance.makeCardList = null;} }
	
    List<int> makeCardList = null;
	/// <summary>
	/// Parsed once from makeCard and cached until MakeCard is assigned again.
	/// </summary>
	public static List<int> MakeCardList
    {
        get
		{
            if(null == Instance.makeCardList)
            {
                Instance.makeCardList = JsonMapper.ToObject<List<int>>(Instance.makeCard);
            }
			return Instance.makeCardList;
		} 
    }

	int recruiter = 0;
	public static int Recruiter { get { return Instance.recruiter; } set { Instance.recruiter = value; } }

	string makeCardChip = "[]";
	/// <summary>
	/// Same caching as MakeCard; this list is indexed in parallel with MakeCardList.
	/// </summary>
	public static string MakeCardChip { set { Instance.makeCardChip = value; Instance.makeCardChipList = null; } }
	
    List<int> makeCardChipList = null;
	public static List<int> MakeCardChipList
    {
        get
		{
            if(null == Instance.makeCardChipList)
            {
                Instance.makeCardChipList = JsonMapper.ToObject<List<int>>(Instance.makeCardChip);
            }
			return Instance.makeCardChipList;
		} 
    }
    
    int makeCardPoint = 0;
	public static int MakeCardPoint { get { return Instance.makeCardPoint; } set { Instance.makeCardPoint = value; } }

	int makeCardBuy = 0;
	public static int MakeCardBuy{ get{return Instance.makeCardBuy;}set{ Instance.makeCardBuy = value; } }

	/// <summary>
	/// Finds the card's position in MakeCardList and returns the value at that position in
	/// MakeCardChipList, so both lists must line up. For MakeCardList [7,9] and MakeCardChipList
	/// [3,5], id 9 gives 5. An id not in the list makes IndexOf return -1 and the indexer throws.
	/// </summary>
	public static int GetMakeCardPieceById( int makeCardId )
	{
		var plist = MakeCardList;
		var cindex = plist.IndexOf( makeCardId );
		var chiplist = MakeCardChipList;
		return chiplist[ cindex ];
	}

	/// <summary>
	/// The cost cap comes from the stage config of the player's current Stage, not from the level
	/// config.
	/// </summary>
	public static int CardSetMaxCardCost
	{
		get
		{
			var stage = Stage;
			return Config.Prop.propStage.Get( stage ).CostLimit;
		}
	}

	int skillEquip;
	public static int SkillEquip{get{return Instance.skillEquip;} set{ Instance.skillEquip = value; } }
	
	int skillTips;
	public static int SkillTips{get{return Instance.skillTips;} set{ Instance.skillTips = value; } }

	int minePower = 0;
	public static int MinePower { get { return Instance.minePower; } set { Instance.minePower = value; } }

	int minePowerBuy = 0;
	public static int MinePowerBuy { get { return Instance.minePowerBuy; } set { Instance.minePowerBuy = value; } }

	int iron = 0;
	public static int Iron { get { return Instance.iron; } set { Instance.iron = value; } }

	int mineQuery = 0;
	public static int MineQuery { get { return Instance.mineQuery; } set { Instance.mineQuery = value; } }

	int mineQueryNum = 0;
	public static int MineQueryNum { get { return Instance.mineQueryNum; } set { Instance.mineQueryNum = value; } }

	int reviewCount = 0;
	public static int ReviewCount { get { return Instance.reviewCount; } set { Instance.reviewCount = value; } }


	/// <summary>
	/// Scans level configs from the current level up to the level count and returns the first level
	/// whose Cost is above the current level's. With level 5 at cost 10 and levels 6 to 7 also at
	/// 10, a level 8 at cost 12 gives 8. It returns 0 when no later level costs more.
	/// </summary>
	public static int NextCardSetCostLevel
	{
		get
		{
			var propLevel = Config.Prop.propLevel;
			var level = Level;
			var maxCount = propLevel.Count;
			var minCost = propLevel.Get( level ).Cost;
			for(var i = level;i <= maxCount;i ++ )
			{
				var curCost = propLevel.Get(i).Cost;
				if(curCost > minCost ) return i;
			}
			return 0;
		}
	}
	
    List<int> mShowCardList = null;
	/// <summary>
	/// Parsed from showCard once and cached until ShowCard is assigned again.
	/// </summary>
	public static List<int> ShowCardList
    {
        get
		{
            if(null == Instance.mShowCardList)
            {
                Instance.mShowCardList = new List<int>(JsonMapper.ToObject<int[]>(Instance.showCard));
            }
			return Instance.mShowCardList;
		} 
    }

	/// <summary>
	/// Both paths look up the portrait config by the player's Photo id; ArtPath returns its Art
	/// field and PhotoPath its Photo field.
	/// </summary>
	public static string ArtPath
	{
		get
		{
			var propPortrait = Config.Prop.propPortrait;
			var photo = Photo;
			return propPortrait.Get( photo ).Art;
		}
	}
	public static string PhotoPath
	{
		get
		{
			var propPortrait = Config.Prop.propPortrait;
			var photo = Photo;
			return propPortrait.Get( photo ).Photo;
		}
	}

	public static string ContestTitle
	{
		get
		{
            return Config.Prop.propContest.Get( ContestLevel ).Title;
		}
	}
	
	/// <summary>
	/// Returns 0 when no contests have been played, which avoids dividing by zero; 3 wins out of 4
	/// gives 0.75.
	/// </summary>
	public static float ContestWinRate
	{
		get
		{
            return ContestCount == 0 ? 0 : ((float)ContestCountWin) / ((float)ContestCount);
		}
	}

    public static bool IsInBattle
	{
		get
		{
			// True only while the loaded scene is named "Battle".
			return Application.loadedLevelName.Equals( "Battle" ) ;
		}
	}

    public static bool IsBattleWorld  
	{
		get
		{
			// True only in the "Home" scene while the window manager reports PVP.
			return Application.loadedLevelName.Equals( "Home" ) && UIWindowManager.IsInPVP();
		}
	}

    /// <summary>
    /// Which of the two stage progress values is used depends on the static inElite flag.
    /// </summary>
    public static int FightStage
    {
        get
        {
            return inElite ? Instance.eliteStage : Instance.stage;
        }
    }
    public static int FightStageReward
	{
		get
		{
            return inElite ? Instance.eliteStageReward : Instance.stageReward;
		}
	}

    /// <summary>
    /// For normal stages this is just the next id. For elite it steps forward until it reaches a
    /// stage config with a nonzero Boss, or an id with no config. From 3, with stage 4 at Boss 0
    /// and stage 5 at Boss 1, it returns 5; past the end of the table it returns the first id that
    /// has no config.
    /// </summary>
    public static int NextStage(int stage,bool elite)
    {
        if(elite)
        {
            Config.StageData nextStageData = null;
            do
            {
                stage++;
                nextStageData = Config.Prop.propStage.Get(stage);
            }
            while(nextStageData != null && nextStageData.Boss == 0);
            return stage;
        }
        else
        {
            return stage + 1;
        }
    }

	/// <summary>
	/// Returns null when no entry exists for the id, so callers must check the result.
	/// </summary>
	public static EliteData getElite( int id )
	{
		if( !Instance.eliteData.ContainsKey( id ) )
			return null;
		return (EliteData)Instance.eliteData[ id ];
	}

	/// <summary>
	/// Keyed by data.Stage, so adding a second entry for the same stage replaces the first.
	/// </summary>
	public static void addElite( EliteData data )
	{
		Instance.eliteData[ data.Stage ] = data;
	}

	/// <summary>
	/// Zeroes Num and Reset on every stored entry in place and keeps the entries themselves.
	/// </summary>
	public static void refreshElite()
	{
		foreach ( DictionaryEntry de in Instance.eliteData )
		{
			EliteData item = (EliteData)de.Value;
			item.Num = 0;
			item.Reset = 0;
		}
	}

	/// <summary>
	/// Replaces the whole table; if the list has duplicate stages, the later entry wins through
	/// addElite.
	/// </summary>
	public static void loadElite( EliteData[] list )
	{
		Instance.eliteData.Clear();
		for( int k = 0;k < list.Length;k++ )
		{
			EliteData item = list[ k ];
			addElite( item );
		}

	}
	
	/// <summary>
	/// A BuyCoinTm of 0 means no purchase is recorded, so the count is 0 whatever BuyCoinNum holds.
	/// </summary>
	public static int TodayBuyCoinCount(){
		if( BuyCoinTm == 0 ) return 0;
		return BuyCoinNum;
	}
	
	/// <summary>
	/// The price of the next purchase: 50 plus 20 for each purchase already made today, capped at
	/// 150. After 2 buys it costs 90, and from the 5th buy on it costs 150.
	/// </summary>
	public static int BuyCoinCost(){
		return Mathf.Min(150, 50 + TodayBuyCoinCount() * 20);
	}
	
	/// <summary>
	/// Adds the single-buy price for each of the next count purchases, starting from today's count.
	/// With 1 buy made, count 3 gives 70 + 90 + 110 = 270; a count of 0 or less gives 0.
	/// </summary>
	public static int BuyCoinCost( int count )
	{
		int c = TodayBuyCoinCount();
		int ret = 0;
		for( int i = c; i < c+count; i++ )
		{
			ret += Mathf.Min(150, 50 + i * 20);
		}
		return ret;
	}

	public static int GetLeaderCardMaterial()
	{
		return Config.Prop.GetLeaderCardMaterial(Level);
	}
	
	/// <summary>
	/// IsLoaded is false while JsonMapper builds a PlayerData from the JSON and becomes true only
	/// after the call returns.
	/// </summary>
	public static void Load(string jsonPlayerData)
	{
		IsLoaded = false;
		
		PlayerData newInstance = JsonMapper.ToObject<PlayerData>( jsonPlayerData );
		
		IsLoaded = true;
	}

    //同一包里需要传递的static变量
    public static bool firstLogin = true;
	/// <summary>
	/// Kept so AddHourRecoverTimer can remove the previous timer before adding a new one, which
	/// leaves at most one hourly timer registered from here.
	/// </summary>
	private static Timer hourRecoverTimer = null;
	private static EventDelegate.Callback ng;

	/// <summary>
	/// Resets only the static, per-session flags; the instance fields such as Level or Coin keep
	/// their values.
	/// </summary>
	public static void ClearChachedValue()
	{
		newStage = 0;
		newStageGroup = 0;
		
		enterFirstBattle = false;
		inElite = false;

		BeforeBattleLevel = -1;
		BeforeBattleExp = -1;

		firstLogin = true;
	}

	/// <summary>
	/// Parses the stored array, replaces the entry that has the same StageID or else appends the
	/// new one, and writes the array back as JSON. Storing stage 4 into [{StageID:3},{StageID:4}]
	/// replaces the second element, while stage 5 would be added as a third.
	/// </summary>
	public static void SetBattleStageCount(BattleStageCountData _data)
	{
		List<BattleStageCountData> _newData;
		if(BattleStageCountJson != "[]")
		{
			BattleStageCountData[] rawData = JsonMapper.ToObject<BattleStageCountData[]>( BattleStageCountJson );
			_newData = new List<BattleStageCountData>(rawData);
			if(_newData.Count > 0)
			{
				bool _needAdd = false;
				for(int index=0; index<_newData.Count; index++)
				{
					if(_newData[index].StageID == _data.StageID)
					{
						_newData[index] = _data;
						_needAdd = true;
						break;
					}
				}

				if(!_needAdd)
				{
					_newData.Add(_data);
				}
            }
            else
            {
                _newData.Add(_data);
            }
		}
		else
		{
			_newData = new List<BattleStageCountData>();
			_newData.Add(_data);
		}

		// The stored string is the only record; nothing outside the JSON keeps the list.
		BattleStageCountJson = JsonMapper.ToJson(_newData.ToArray());
	}

	/// <summary>
	/// Parses the JSON on each call and returns the first entry with the matching StageID, or null.
	/// The result is newly deserialized, so changing it has no effect until it is passed to
	/// SetBattleStageCount.
	/// </summary>
	public static BattleStageCountData GetBattleStageCount(int _stageID)
	{
		if(BattleStageCountJson == "[]")
		{
			return null;
		}

		List<BattleStageCountData> _data = new List<BattleStageCountData>( JsonMapper.ToObject<BattleStageCountData[]>( BattleStageCountJson ) );
		foreach(BattleStageCountData _d in _data)
		{
			if(_d.StageID == _stageID)
			{
				return _d;
			}
		}

		return null;
	}


	/// <summary>
	/// Removing the old timer first means repeated calls do not stack several hourly recoveries.
	/// </summary>
	public static void AddHourRecoverTimer()
	{
		if (hourRecoverTimer != null) 
		{
			TimerMgr.Instance.RemTimer(hourRecoverTimer);
		}
		TimeSpan time = new TimeSpan(GApplication.ServerDateTime.Ticks);

		// Seconds left until the next full hour of server time: at 10:45:20 this is (60-45)*60-20
		// = 880, and exactly on the hour it is 3600.
		int totalSeconds = (60 - time.Minutes) * 60 - time.Seconds;

		hourRecoverTimer = TimerMgr.Instance.AddTimer(totalSeconds, 3600, new EventDelegate(() =>	//每小时恢复
		                                           {
			recoverElitePoint();
			recoverMinePower();
		}));
	}

	/// <summary>
	/// Adds one elite point up to a cap of 30, then refreshes the PVE screen if one is in the
	/// scene.
	/// </summary>
	private static void recoverElitePoint()
	{
		ElitePoint++;
		if (ElitePoint > 30) {
			ElitePoint = 30;
		}

		var pmain = UnityEngine.Object.FindObjectOfType<PVEMain>();
		if( null != pmain ) pmain.UpdateEliteQucikInfo(0);
	}

	/// <summary>
	/// Adds 3 power, then clamps it to 30, so 28 becomes 30 and not 31; the mine view is refreshed
	/// only if it exists.
	/// </summary>
	private static void recoverMinePower()
	{
		MinePower += 3;
		if (MinePower > 30) {
			MinePower = 30;
		}

		var mineC = UnityEngine.Object.FindObjectOfType<MineContainer>();
		if (null != mineC) mineC.UpdateMinePower();
	}

	/// <summary>
	/// Counts the hours between account creation and the time RankContestMgr last loaded; 168 hours
	/// (7 days) or fewer counts as novice.
	/// </summary>
	public static bool CheckNovice()
	{
		//若为新手
		DateTime dt = SysUtility.TimeStampToDateTime(CreateTime);
		DateTime dt2 = SysUtility.TimeStampToDateTime(RankContestMgr.Instance.LoadedTmNew);
		
		TimeSpan t = new TimeSpan(dt.Ticks);
		TimeSpan t2 = new TimeSpan(dt2.Ticks);
		TimeSpan ts = t2 - t;
		int hours = ts.Hours + ts.Days * 24;
		if (hours <= 7 * 24)
		{
				return true;
		}
		else
		{
				return false;
        }
	}

	static int lastLoadExtraTabTm = 0;
	/// <summary>
	/// Sends at most one request per 300 seconds of server time; the send time is recorded only
	/// when a request is actually sent.
	/// </summary>
	public static void LoadExtraTab()
	{
		
		if(GApplication.ServerTime - lastLoadExtraTabTm > 60 * 5)  //五分钟
		{
			Server.Send(NetProtocol.Server.loadExtraTab());
			lastLoadExtraTabTm = GApplication.ServerTime;
		}
	}
	
	/// <summary>
	/// With the last time at 0, the next LoadExtraTab call sends a request as long as server time
	/// is above 300.
	/// </summary>
	public static void InitLoadExtraTabTm()
	{
		lastLoadExtraTabTm = 0;
	}

	/// <summary>
	/// Each ExtraTabData names a public static field of Config.Prop in tab. The field's object is
	/// fetched, its Get method is called with id, and the returned record is changed through
	/// reflection. An empty or null array returns early, before MainContainer is told anything.
	/// </summary>
	public static void ChangeExtraTab(string jsonExtraTab)
	{
		
		ExtraTabData[] extraTabs = JsonMapper.ToObject<ExtraTabData[]>(jsonExtraTab);
		
		if(extraTabs == null || extraTabs.Length == 0)
		{
			return;
		}
		
		Type GameConfigProp = typeof(Config.Prop);
		
		foreach(ExtraTabData etd in extraTabs)
		{
			FieldInfo fieldInfo = GameConfigProp.GetField(etd.tab);
			
			object objectProp = fieldInfo.GetValue(null);
			
			MethodInfo methodInfo = objectProp.GetType().GetMethod("Get");
			
			object change = methodInfo.Invoke(objectProp, new object[1]{etd.id});
			
			foreach(ExtraTabChgs chgs in etd.chgs)
			{
				// Keys are matched by substring in this order and only the first match is applied.
				// Reward and finish are parsed from valt as JSON, the two times come from vali,
				// and the three text fields come from vals.
				if(chgs.key.Contains("reward"))
				{
					PropertyInfo prop = change.GetType().GetProperty("Reward");
					
					Config.StageDataReward reward = JsonMapper.ToObject<Config.StageDataReward>(chgs.valt);
					
					prop.SetValue(change, reward, null);
				}
				else if(chgs.key.Contains("startTm"))
				{
					PropertyInfo prop = change.GetType().GetProperty("StartTm");
					
					prop.SetValue(change, chgs.vali, null);
				}
				else if(chgs.key.Contains("stopTm"))
				{
					PropertyInfo prop = change.GetType().GetProperty("StopTm");
					
					prop.SetValue(change, chgs.vali, null);
				}
				else if(chgs.key.Contains("finish"))
				{
					PropertyInfo prop = change.GetType().GetProperty("Finish");
					
					Config.AchievementDataFinish finish = JsonMapper.ToObject<Config.AchievementDataFinish>(chgs.valt);
					
					prop.SetValue(change, finish, null);
				}
				else if(chgs.key.Contains("title"))
				{
					PropertyInfo prop = change.GetType().GetProperty("Title");
					
					prop.SetValue(change, chgs.vals, null);
				}
				else if(chgs.key.Contains("comment"))
				{
					PropertyInfo prop = change.GetType().GetProperty("Comment");
					
					prop.SetValue(change, chgs.vals, null);
				}
				else if(chgs.key.Contains("ruleDesc"))
				{
					PropertyInfo prop = change.GetType().GetProperty("RuleDesc");
					
					prop.SetValue(change, chgs.vals, null);
				}
				
			}
		}

		// The activity view is refreshed only if a MainContainer is in the scene, but the loaded
		// flag is set either way.
		MainContainer mainContainer = UnityEngine.Object.FindObjectOfType<MainContainer>();

		if(mainContainer != null )
		{
		    mainContainer.UpdateNewActivity();
		}

		MainContainer.setExtraTabLoaded();
	}

	public static bool IsTodaySigned()
	{
		int timeStamp = SignInTm;
		// A zero timestamp means never signed, and the config check is skipped.
		if ( timeStamp == 0 ) return false;
		return GameConfig.Prop.IsTimeStampSingnedX(timeStamp);
	}

	/// <summary>
	/// Returns the day of the sign-in cycle to show, from 1 to the number of login configs. Both
	/// times are moved back by the cron hour so a new day starts at that hour, not at midnight.
	/// </summary>
	public static int TodaySigninCount()
	{
		int maxDay = GameConfig.Prop.propLogin.Count;
		int signedCount = SignInNum;
		int timeStamp = SignInTm;
		GameConfig.CronData cronData = GameConfig.Prop.propCron.Get(16);//根据每天签到刷新时间为bubble点而选择16号刷新时间
		int cronHour = int.Parse(cronData.Hour);

        // With no sign-in recorded, the cycle starts at day 1.
        if (timeStamp == 0) return 1;

		DateTime bt = SysUtility.TimeStampToDateTime(timeStamp);
		DateTime now = GApplication.ServerDateTime;
		
		DateTime bt12 = bt.AddHours(-cronHour);
		DateTime now12 = now.AddHours(-cronHour);
		int diffDays = SysUtility.GetNaturalDaysCount(bt12, now12);
		
		// Same day: show the day already signed (with 7 days, a count of 7 gives 7). More than one
		// day apart: the run restarts at 1. Otherwise the next day, so a count of 7 gives 1 and a
		// count of 3 gives 4.
		if (diffDays == 0) {
            return ((signedCount - 1) % maxDay) + 1;//兼容老版的每日签到未记数count
		} else if (diffDays > 1) {
			return 1;
		} else {
            return ((signedCount) % maxDay) + 1;//兼容老版的每日签到未记数count
		}
    }

	public static bool IsTodayVipSigned () {
		return GameConfig.Prop.IsTimeStampSingnedX(VipGiftTm);
	}

	public static bool IsTodayMonthCardSigned()
	{
		return GameConfig.Prop.IsTimeStampSingnedX(MonthCardTm);
	}

	public static bool IsTodayRankContestRewarded()
	{
		return true;
	}
	
	/// <summary>
	/// The yyyyMMdd strings sort in date order, so a stored day earlier than today's server date
	/// means no tasks done today. A same or later date returns TaskNum.
	/// </summary>
	public static int GetTodayQuestCount()
	{
		int tick = TaskTime;
		var dt1 = SysUtility.TimeStampToDateTime( tick ).ToString("yyyyMMdd");//这种比较日期的方法是由于服务器提供的时间格式形如 DateTime.Now 2013-09-09 19:47:22 -> Timestamp : 1378727268 So，是可以和当前时间【系统时间不一定100%同步网络，无法直接使用】直接相减，算出当前是第几天的
		var dt2 = GApplication.ServerDateTime.ToString("yyyyMMdd");
		if(dt1.CompareTo(dt2) < 0) return 0;
		return TaskNum;
	}

	/// <summary>
	/// QuestCreateCost is indexed by how many quests were done today. With costs [0,0,10], a count
	/// of 1 is free, a count of 2 costs 10, and 3 or more is never free.
	/// </summary>
	public static bool HasFreeQuestToday()
	{
		int todayQuestCount = GetTodayQuestCount();
		int[] costs = GameConfig.DefineValue.QuestCreateCost;
		if(todayQuestCount < costs.Length) return costs[todayQuestCount] == 0;
		return false;
	}

	/// <summary>
	/// Natural days from now until the card ends; HasMonthCardReward treats anything above 0 as an
	/// active card.
	/// </summary>
	public static int MonthCardDaysLeft()
	{
		var endDateTime = SysUtility.TimeStampToDateTime( MonthCardEnd);
        var nowDateTime = GApplication.ServerDateTime;
		var countDays = SysUtility.GetNaturalDaysCount( nowDateTime, endDateTime );
		return countDays;
	}

	public static bool HasMonthCardReward()
	{
		int daysLeft = MonthCardDaysLeft();
		return daysLeft > 0;
	}

	/// <summary>
	/// Shows a hint instead of sending when the pid or the name is the player's own.
	/// </summary>
	public static void SendMakeFriendRequest(int pid,string name = null)
	{
		if(pid == PlayerData.Pid || name == PlayerData.Name)
		{
			HintContainer.Create(GameConfig.Prop.GetText(14122));
		}else
		{
			Server.Send(NetProtocol.Server.inviteFriend(pid,name));
		}
	}

	/// <summary>
	/// Starts a solo battle on the stage after Stage, using the first leader card, so the leader
	/// card list must not be empty.
	/// </summary>
	public static void EnterFirstBattle()
	{
        int cid = LeaderCardMgr.Instance.GetList()[0].Id;
		Server.Send(NetProtocol.Server.solo(-1, PlayerData.Stage + 1, cid));
	}

	#region Checks

	/// <summary>
	/// When Ingot is below cost, shows a confirm box with text msgId (13301 by default) formatted
	/// with cost and returns false. Accepting destroys go, if given, and loads the Recharge scene.
	/// Returns true when there are enough ingots, and nothing is shown.
	/// </summary>
	public static bool CheckIngot(int cost, GameObject go = null, int msgId = 0)
	{
		if(PlayerData.Ingot < cost)
		{
			if(0 == msgId) msgId = 13301;
			ConfirmBox.Create(GameConfig.Prop.GetText(msgId,cost), 
			                  ()=>{ 
									if(go != null) NGUITools.Destroy(go);
									UIWindowManager.LoadScene( "Recharge" );
								}, null);
			
			return false;
		}
		
		return true;
	}

	#endregion Checks
}

#region QuestData
/// <summary>
/// One task entry; its limits come from the task config chosen by Tid, and Count counts down to 0.
/// </summary>
public class Quest
{
    public Quest() { }

    public int Sn { get; set; }
    public int Pid { get; set; }

    /// <summary>
    /// GetConfig : TaskData
    /// </summary>
    public int Tid { get; set; }

    /// <summary>
    /// 还剩多少次
    /// </summary>
    public int Count { get; set; }

    /// <summary>
    /// 开始计算的时间，在战斗里会进行计算完成情况是否增加count
    /// </summary>
    public int Tick { get; set; }

    /// <summary>
    /// 只为了和服务器同步
    /// </summary>
    bool mIsUpdated = false;
    public bool IsUpdated { get { return mIsUpdated; } set { mIsUpdated = value; } }

    /// <summary>
    /// Looked up in the task config on every read, not stored.
    /// </summary>
    public GameConfig.TaskData Config { get { return GameConfig.Prop.propTask.Get(Tid); } }

    public bool IsFinished()
    {
        // Finished means no count is left.
        return 0 == Count;
    }

    /// <summary>
    /// Shows progress as done over total: with Conds.Times 5 and Count 2 it gives "3/5".
    /// </summary>
    public string GetProcessText()
    {
		var cfg = Config;
		return string.Format("{0}/{1}",cfg.Conds.Times - Count, cfg.Conds.Times);
    }
}

#endregion QuestData
