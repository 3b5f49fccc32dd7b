/*
 * Caches the local player's mines by serial number, one mine of another player being looked at,
 * and the attack log, each filled from server JSON. Load and LoadMineLog send the requests, and
 * the replies arrive through LoadSelf, LoadOne, LoadOther and LoadAllLog. Per-country lookups scan
 * the cache, and the state and cost helpers build on each mine's CheckTime, GetSpeedUpPay and
 * FinshPay. CheckNew combines mine power, unclaimed logs and per-country mine state into one flag.
 */
using System.Collections.Generic;
using System.Timers;
using UnityEngine;
using LitJson;

/// <summary>
/// 所有矿的数据
/// </summary>
public class CountryMineMgr
{
	/// <summary>
	/// Entries can be null after RemoveOne, so scans over Values check for null.
	/// </summary>
	private Dictionary<int, CountryMine> data;
	
	private CountryMine otherData;
	
	private Dictionary<int, CountryMineLogData> logData;
	
	private CountryMineMgr()
	{
		Init();
		InitLog();
		this.otherData = null;
	}
	
	
	private static CountryMineMgr instance = null;
	public static CountryMineMgr Instance 
	{
		get
		{
			if (instance == null)
			{
				instance = new CountryMineMgr();
			}
			return instance;
		}
	}
	
	/// <summary>
	/// Server time of the last log request, shared by Load and LoadMineLog for throttling.
	/// </summary>
	private static int lastLoadMineLog;
	public static void Load()
	{
		Server.Send(NetProtocol.Server.mineLoadSelf());
		Server.Send(NetProtocol.Server.mineLog());
		lastLoadMineLog = GApplication.ServerTime;
	}
	
	public Dictionary<int, CountryMine> Data
	{
		get{ return this.data; }
	}
	
	public CountryMine OtherData
	{
		get{ return otherData; }
	}
	
	public Dictionary<int, CountryMineLogData> LogData
	{
		get{ return logData; }
	}
	
	public void Init()
	{
		this.data = new Dictionary<int, CountryMine>();
	}
	
	public void InitLog()
	{
		logData = new Dictionary<int, CountryMineLogData>();
	}
	
	public void LoadSelf(string jsonMineList)
	{				
		var countryMineArray = JsonMapper.ToObject<CountryMine[]>(jsonMineList);
		// The cache is replaced rather than merged, and stays empty if the reply parses to null.
		this.Init();
		
		if (countryMineArray == null)
			return;
		
		foreach(var countryMine in countryMineArray)
		{
			this.data[countryMine.Sn] = countryMine;
		}
	}

	public CountryMine LoadOne(string jsonMine)
	{
		var countryMine = JsonMapper.ToObject<CountryMine>(jsonMine);
		this.data[countryMine.Sn] = countryMine;
		return countryMine;
	}

	public void LoadOther(string jsonMine)
	{
		var countryMineArray = JsonMapper.ToObject<CountryMine[]>(jsonMine);
		// An empty reply shows a hint and keeps whatever otherData already held, whereas
		// LoadOtherOld clears it; only the first mine is kept.
		if(countryMineArray.Length <= 0)
		{
			HintContainer.Create(GameConfig.Prop.GetText(11952));
			return;
		}
		
		HintContainer.Create(GameConfig.Prop.GetText(11951));
		this.otherData = countryMineArray[0];
	}
	
	public void LoadOtherOld(string jsonMine)
	{
		var countryMineArray = JsonMapper.ToObject<CountryMine[]>(jsonMine);
		if(countryMineArray.Length <= 0)
		{
			this.otherData = null;
			return;
		}
		this.otherData = countryMineArray[0];
	}
	
	public CountryMine GetMineByCountry(int country)
	{
		foreach(var countryMine in this.data.Values)
		{
			if (countryMine != null && countryMine.Country == country)
				return countryMine;
		}
		
		return null;
	}
	
	//根据国家ID获取状态:无-0, 开采中-1, 开采完成-2
	public int CheckStateByCountry(int country)
	{
		// Unlike GetMineByCountry, this keeps the last matching mine. CheckTime 0 maps to 1, 1
		// maps to 2, and anything else to 0.
		CountryMine countryMine = null;
		foreach(var cMineGet in this.data.Values)
		{
			if (cMineGet != null && cMineGet.Country == country)
				countryMine = cMineGet;
		}
		
		if (countryMine != null)
		{
			var state = countryMine.CheckTime();
			if (state == 0)
					return 1;
			else if (state == 1)
					return 2;
		}
		
		return 0;
	}
	
	//根据国家ID获取卡牌ID
	public int GetLeaderCardByCountry(int country)
	{
		CountryMine countryMine = null;
	
		foreach(var cMineGet in this.data.Values)
		{
			if (cMineGet != null && cMineGet.Country == country)
				countryMine = cMineGet;
		}
		
		if (countryMine != null)
			return countryMine.Xcard;
		
		return 0;
	}
	
	//根据国家ID获取编队ID
	public int GetCardSetByCountry(int country)
	{
		CountryMine countryMine = null;
		
		foreach(var cMineGet in this.data.Values)
		{
			if (cMineGet != null && cMineGet.Country == country)
				countryMine = cMineGet;
		}
		
		if (countryMine != null)
			return countryMine.CardSet;
		
		return 0;
	}
	
	public void MineChangeCard(int minesn, int xcardsn, int cardsetsn, int speed)
	{
		// The indexer throws for an sn not in the cache; the null check only covers entries
		// cleared by RemoveOne.
		if(this.data[minesn] != null)
		{
			this.data[minesn].Xcard = xcardsn;
			this.data[minesn].CardSet = cardsetsn;
			this.data[minesn].Speed = speed;
		}
	}
	
	/// <summary>
	/// 矿场加速
	/// </summary>
	/// <param name='minesn'>
	/// Minesn.
	/// </param>
	/// <param name='mode'>
	/// Mode.
	/// </param>
	public void MineSpeedUp(int minesn, double mode)
	{
		if(this.data[minesn] != null)
		{
			var mineData= GameConfig.Prop.propMineral.Get(this.data[minesn].Mode);
			var payCount = 0;
			var payName = string.Empty;
			// A rate of exactly 1.2 uses the coin price and money name 0, and any other rate uses
			// the ingot price and name 1. The hint is shown before SpeedRate is updated.
			if (mode == 1.2)
			{
				payCount = mineData.SpeedUpByCoin;
				payName = GameConfig.Prop.GetMoneyNam(0);
			}
			else
			{
				payCount  = mineData.SpeedUpByIngot;
				payName = GameConfig.Prop.GetMoneyNam(1);
			}
			HintContainer.Create(GameConfig.Prop.GetText(11936, GameConfig.Prop.GetCountryName(this.data[minesn].Country), mode, payCount, payName));
			this.data[minesn].SpeedRate = mode;
		}
	}
	
	//统计未加速矿的数量
	public int[] AllMineSpeedUpCount(int mode = 1, int param = 0)
	{
		// The result has mode slots: mode 1 gives [count] and mode 2 gives [count, total pay with
		// way = param]. For example, two running, unsped mines priced 5 each give [2, 10].
		int[] iReturn = new int[mode];
		int iCount = 0;
		int iPay = 0;
		foreach (var countryMine in this.data.Values)
		{
			if (countryMine != null && countryMine.CheckTime() == 0 && !countryMine.IsSpeedUp())
			{
				if (mode == 1)
				{
					iCount++;
				}
				else if (mode == 2)
				{
					iCount++;
					iPay += countryMine.GetSpeedUpPay(param);
				}
			}
		}
		
		if (mode == 1)
		{
			iReturn[0] = iCount;
		}
		else if (mode == 2)
		{
			iReturn[0] = iCount;
			iReturn[1] = iPay;
		}
		
		return iReturn;
	}
	
	public List<int> AllMineFinishCount(out int pay)
	{
		var list = new List<int>();
		pay = 0;
		foreach (var countryMine in this.data.Values)
		{
			// Collects running mines (CheckTime 0) and sums their FinshPay into the out pay.
			if (countryMine != null && countryMine.CheckTime() == 0)
			{
				list.Add(countryMine.Sn);
				pay += countryMine.FinshPay();
			}
		}
		return list;
	}
	
	//标记正在查阅
	public void MarkCheckOther()
	{
		otherData.Query = PlayerData.Pid;
	}
	
	
	//提取后后面的矿的开采时间会顺延
	public void RemoveOne(int sn)
	{
		// The key is kept with a null value rather than removed.
		data[sn] = null;
	}
	
	//获取矿场的国家ID
	public int GetCountryBySn(int sn)
	{
		return data[sn].Country;
	}
	
	public CountryMine FinishMine(int sn)
	{
		if (data[sn] != null)
		{
			var e = GameConfig.Prop.GetText(11937, data[sn].FinshPay(), GameConfig.Prop.GetCountryName(data[sn].Country));
			HintContainer.Create(e);
			// Setting TmEnd to the current server time ends extraction on the client; the hint
			// quotes the FinshPay cost computed before that change.
			data[sn].TmEnd = GApplication.ServerTime;
		}
		return data[sn];
	}

	public bool CheckNew()
	{
		if (this.CheckGrabNew())
		{
			return true;
		}
		if (this.CheckLogNew())
		{
			return true;
		}
		// Each of countries 1 to 4 counts as new when it has no mine and its bootcamp is not
		// blocked, or when its mine's CheckTime is above 0.
		for (var country = 1; country <= 4; country++)
		{
			var data = this.GetMineByCountry(country);
			if (data == null) // 无矿
			{
				var id = MineContainer.GetBootcampIdByCountry(country);
				if (!BootcampMgr.Instance.CheckBlockById(id, false))
				{
					return true;
				}
			}
			else
			{
				var state = data.CheckTime();
				if (state > 0) // 收获
				{
					return true;
				}
			}
		}
		return false;
	}
	
	public bool CheckGrabNew()
	{
		if (PlayerData.MinePower >= 30)
		{
			return true;
		}
		return false;
	}
	
	public bool LoadMineLog()
	{
		// Requests the log at most once per 300 server-time units since the last request. Before
		// sending, it disables the defensive log button on any open MineContainer and starts the
		// loading screen.
		if (GApplication.ServerTime - lastLoadMineLog > 300) // 5min
		{
			var container = Object.FindObjectOfType<MineContainer>();
			if (container != null)
			{
				container.EnableDefensiveLogClick(false);
			}
			Loading.Begin(0.4f, null);
			Server.Send(NetProtocol.Server.mineLog());
			lastLoadMineLog = GApplication.ServerTime;
			return true;
		}
		return false;
	}
	
	public void LoadAllLog(string jsonLogList)
	{
		var countryMineLog = JsonMapper.ToObject<CountryMineLogData[]>(jsonLogList);
		// The log is replaced on every reply.
		this.InitLog();
		
		if (countryMineLog == null)
			return;
		
		foreach(var mineLog in countryMineLog)
		{
			logData[mineLog.Sn] = mineLog;
		}
	}
	
	public CountryMineLogData GetLogBySn(int sn)
	{
		return logData[sn];
	}
	
	//检测log是否可显示
	public bool CheckLogShow()
	{
		// Returns true as soon as one entry is unclaimed; a null or empty log gives false.
		if(null == logData)
			return false;
		if(logData.Count <= 0)
			return false;
		var showState = false;
		foreach (var mineLogData in logData.Values)
		{
			if(mineLogData.IsGetReward == false)
			{
				return true;
			}
		}
		return showState;
	}
	
	//清除掠夺相关
	public void ClearOtherData()
	{
		otherData = null;
	}
	
	public bool CheckLogNew()
	{
		foreach (var log in LogData.Values)
		{
			if (log != null && !log.IsGetReward)
			{
				return true;
			}
		}
		return false;
	}
}
