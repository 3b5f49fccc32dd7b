/*
 * Holds one mining site's server fields, with times stored as timestamps. From these, the server
 * clock and the mineral config for its Mode, it derives remaining time, finish cost, income and
 * lock state.
 */
using System;
using UnityEngine;
using GalaxyUtility;

public class CountryMine
{
	public int Sn { get; set; }
	public int Pid { get; set; }
	public int Country { get; set; }
	public int Mode { get; set; }
	public int Xcard { get; set; }						//采矿卡
	public int Speed { get; set; }						//采矿速度
	public double SpeedRate { get; set; }				//加速比例
	public int TmStart { get; set; }					//开始时间
	public int TmEnd { get; set; }						//结束时间
	public int TmProtect { get; set; }					//保护时间
	public int TmLock { get; set; }						//矿场锁定结束时间
	public int TmLockBy { get; set; }					//矿场锁定者
	public int TmReap { get; set; }						//最后一次收获时间
	public int AttackCount { get; set; }				//进攻计数
	public int Query { get;set;}						//查阅
	public int CardSet { get; set; }					//编队ID
	private bool isTimeUpToUpdate;
	public bool IsTimeUpToUpdate {
		get {
			return this.isTimeUpToUpdate;
		}
		set {
			this.isTimeUpToUpdate = value;
		}
	}
	
	public TimeSpan GetExtractOverplusTime()
	{
		return TmEnd.TimeStampToDateTime()-GApplication.ServerDateTime;
	}
	
	/// <summary>
	/// Charges one unit per remaining whole minute plus one for leftover seconds, ignoring days: 1
	/// h 20 min 5 s left gives 81.
	/// </summary>
	public int FinshPay()
	{
		var passTime = GetExtractOverplusTime();
		var finshPay = 0;
		finshPay = passTime.Hours*60 + passTime.Minutes;
		if (passTime.Seconds > 0)
		{
			finshPay++;
		}
		return finshPay;
	}
	
	//是否已加速
	public bool IsSpeedUp()
	{
		return SpeedRate > 1.0;
	}
	
	//检测开采时间
	public int CheckTime()
	{
		var time = GApplication.ServerTime;
		return GameConfig.PropCron.CheckTime(time, TmStart, TmEnd);
	}
	
	//加速付款
	public int GetSpeedUpPay(int way)
	{
		var mineData = GameConfig.Prop.propMineral.Get(Mode);
		if (way == 0)
		{
			return mineData.SpeedUpByCoin;
		}
		else if (way == 1)
		{
			return mineData.SpeedUpByIngot;
		}
		return 0;
	}
	
	//是否已查看
	public bool HaveCheck()
	{
		return Query == PlayerData.Pid;
	}
	
	//未施放前的收益值
	public int Income()
	{
		var mineData = GameConfig.Prop.propMineral.Get(Mode);
		// Each attack takes 0.8 off the configured hours: Speed 10, SpeedRate 1.2, Hour 8 and two
		// attacks give 10 * 1.2 * 6.4 = 76.8, truncated to 76.
		return (int)(Speed * SpeedRate * (mineData.Hour - AttackCount * 0.8f));
	}
	
	//返回矿场锁定过期的时间
	public TimeSpan GetLockTimePass()
	{
		return TmLock.TimeStampToDateTime() - GApplication.ServerDateTime;
	}
	
	public bool CheckCanAttack()
	{
		// Only the minutes and seconds of the remaining lock count, so hours and days are ignored;
		// the result is true while that part is positive.
		var pass = TmLock.TimeStampToDateTime() - GApplication.ServerDateTime;
		var time = pass.Minutes*60 + pass.Seconds;
		return time > 0;
	}
}
