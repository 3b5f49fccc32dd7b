/*
 * Models one league knockout room of up to MaxMemberCount players. From its fields and the server
 * clock it works out the local player's round, deadlines and opponent, and whether the room is
 * over. Sign-ups live in pids and match results live in turns, whose rows 0-3, 4-5 and 6 are
 * rounds one, two and three. Most queries build on PidList, Quota, the turn property and
 * GetTurnIndex, and turn is recomputed on every read. OpenTimer and CloseTimer share the timers
 * list.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

public class LeagueRoom
{
	
	public LeagueRoom()
	{
	}
	
	/// <summary>
	/// Starts a room sponsored by the local player in state Create; pids and turns stay null until
	/// filled.
	/// </summary>
	public LeagueRoom(int id, string title, int reward, int pay, int startTm, string pasw)
	{
		this.id = id;
		this.title = title;
		this.reward = reward;
		this.pay = pay;
		this.start = startTm;
		this.pasw = pasw;
		this.pid = PlayerData.Pid;
		this.name = PlayerData.Name;
		this.state = (int)State.Create;
	}
	
	public static int MaxMemberCount = 8;
	
	/// <summary>
	/// Phase lengths are in the units of start and ServerTime: sign-up ends DrawTime before start,
	/// and the room ends RoundTime * RoundCount after it.
	/// </summary>
	public static int DrawTime = 600;
	public static int ReadyTime = 300;
	public static int RoundTime = 1200;
	public static int RoundCount =3;
	
	public int id { get; set; }
	
	public int[] pids { get; set; }
	public int[] ready { get; set; }
	
	
	public int[][] turns { get; set; }
	
	public int win { get; set; }
	
	public int state { get; set; }
	
	public int start { get; set; }
	
	/// <summary>
	/// The round count is log2 of MaxMemberCount, which is 3 for 8. For t = 1 to 3 it checks the
	/// local player's row for round t and stops at a missing row (returns t), a negative column 3
	/// (returns t - 1), or a positive column 0 with a positive column 3 (returns t); otherwise it
	/// returns 3. Sign-up index 5 checks rows 2, 5 and 6.
	/// </summary>
	public int turn { 
		get
			{
				int pid = PlayerData.Pid;
				int index = PidList.IndexOf( pid );
				int totalTurns = Mathf.FloorToInt(Mathf.Log(LeagueRoom.MaxMemberCount, 2));
				
				if (turns == null || turns.GetLength(0) == 0) // 第一轮
				{
					return 0;
				}
				
				for( int t = 1; t <= totalTurns; ++t )
				{	
					int idx = GetTurnIndex( index, t );
					if (turns.GetLength(0) <= idx)
						return t;
					
					if( turns[idx][3] < 0 )
						return t - 1;
					
					if( turns[idx][0] > 0 && turns[idx][3] > 0 ) // 本方 败
						return t;
				}
				return totalTurns;
			}
	}
	
	public int reward { get; set; }
	
	public int pay { get; set; }
	
	public string pasw { get; set; }
	
	public string title { get; set; }
	
	// 国家标志位编码
	public int country { get; set; }
	
	public int pid { get; set; }
	
	public string name { get; set; }
	
	/// <summary>
	/// Reports Over once sign-up has closed with no positive pid left; otherwise it returns the
	/// stored state.
	/// </summary>
	public int GetState()
	{
		if (!CanSignin() && Quota() == LeagueRoom.MaxMemberCount)
		{
			return (int)State.Over;
		}
		return this.state;
	}
	
	/// <summary>
	/// Returns a fresh copy, so any edits must be written back to pids, as Signin and CancelSignin
	/// do.
	/// </summary>
	public List<int> PidList
	{
		get
		{
			if (pids == null)
			{
				return new List<int>();
			}
			return new List<int>(pids);
		}
	}
	

	public int SigninDeadline
	{
		get
		{
			return this.start - LeagueRoom.DrawTime;
		}
	}
	
	public int ReadyDeadline
	{
		get
		{
			return this.start + this.turn * LeagueRoom.RoundTime;
		}
	}
	
	public bool IsValid()
	{
		return this.GetState() != (int)State.Invalid;
	}
	
	/// <summary>
	/// Besides Invalid and Over, a room ends when all seven rows exist and the last has column 3
	/// equal to 0, or once server time passes start + 1200 * 3.
	/// </summary>
	public bool IsOver()
	{
		if( !IsValid() )
			return true;
		
		if( this.GetState() == (int)State.Over )
			return true;
	
		if( turns != null ) 
		{
			int lastIndex = turns.GetLength(0);
			if( lastIndex ==7 && turns[lastIndex - 1][3] == 0)	// 总决赛PID.Self败, 服务器尚未停止计时
				return true;
		}
	
		int servertime = GApplication.ServerTime;
		int endtime = start + RoundTime * RoundCount;
		return (servertime > endtime);
	}
	
	public bool CanSignin()
	{
		int servertime = GApplication.ServerTime;
		return (servertime < this.SigninDeadline);
	}
	
	
	
	public bool IsSignInByPid(int pid)
	{
		return this.PidList.Contains(pid);
	}
	
	public void Signin(int pid)
	{
		List<int> list = this.PidList;
		if (!list.Contains(pid))
		{
			list.Add(pid);
			this.pids = list.ToArray();
		}
	}
	
	public void CancelSignin(int pid)
	{
		List<int> list = this.PidList;
		if (list.Contains(pid))
		{
			list.Remove(pid);
			this.pids = list.ToArray();
		}
	}

	public bool IsSponsor(int pid)
	{
		return (this.pid == pid);
	}
	
	/// <summary>
	/// Null pids means every place is free, and only positive entries take a place.
	/// </summary>
	public int Quota()
	{
		if (pids == null)
			return LeagueRoom.MaxMemberCount;

		int have = 0;
		foreach (int pid in pids)
		{
			if (pid > 0)
				have++;
		}
		return LeagueRoom.MaxMemberCount - have;
	}
	
	/// <summary>
	/// Skips the rows of earlier rounds with 8 * (1 - 2/2^turn), then adds floor(index/2^turn):
	/// index 5 at turn 2 gives 4 + 1 = 5.
	/// </summary>
	public int GetTurnIndex(int index, int turn)
	{
		float factor = 1f/Mathf.Pow(2, turn);
		
		return (int)(LeagueRoom.MaxMemberCount*(1f-2f*factor)) + Mathf.FloorToInt(index*factor);
	}
	
	// 返回PID在哪一组, 例如8+4+2的paires, PID在第一轮0-3组, 第二轮4-5组, 第三轮6组
	public int GetTurnIndex(int pid)
	{
		int turnIdx = -1;
		int index = -1;
		// Uses the local player's round from turn, not pid's own round, and returns -1 when pid
		// isn't found or turn is 3.
		if (turn == 0)
		{
			List<int> pidList = this.PidList;
			index = pidList.IndexOf(pid);
			if (index >= 0)
				turnIdx = index / 2;
		}
		else if (turn == 1)
		{
			// 寻找对应的场次(4tempIndex ~ 4+tempIndex)
			for (int i = 0; i < 4; i++)
			{
				int thisPid = turns[i][4];
				if (thisPid == pid)
				{
					index = i;
					break;
				}
			}
			// 计算该场次索引
			if (index >= 0)
				turnIdx = index / 2 + 4;
		}
		else if (turn == 2)
		{
			// 寻找对应的场次(4tempIndex ~ 4+tempIndex)
			for (int i = 4; i < 6; i++)
			{
				int thisPid = turns[i][4];
				if (thisPid == pid)
				{
					index = i;
					break;
				}
			}
			// 计算该场次索引
			if (index >= 0)
				turnIdx = 6;
		}

		return turnIdx;
	}
	
	/// <summary>
	/// Even slots face the next slot and odd slots the previous one, so 5 faces 4. Slots are in
	/// sign-up order in round 0, and are column 4 of rows 0-3 or 4-5 in later rounds. Returns 0
	/// when there is no partner.
	/// </summary>
	public int GetOpponent(int pid)
	{
		int opponent = 0;
		int index = -1;
		int juniorIdx = -1;
		int turn = this.turn;
		
		if (turn == 0)
		{
			List<int> pidList = this.PidList;
			index = pidList.IndexOf(pid);
			if (index >= 0)
			{
				juniorIdx = index+1;
				if (index % 2 > 0)
					juniorIdx = index-1;
				if (juniorIdx < pidList.Count)
					opponent = pidList[juniorIdx];
			}
		}
		else if (turn == 1)
		{
			// 寻找对应的场次(4turnIdx ~ 4+turnIdx)
			for (int i = 0; i < 4; i++)
			{
				int thisPid = turns[i][4];
				if (thisPid == pid)
				{
					index = i;
					break;
				}
			}
			// 计算对方的场次(4turnIdx ~ 4+turnIdx)
			if (index >= 0)
			{
				juniorIdx = index + 1;
				if (index % 2 > 0)
					juniorIdx = index - 1;
				if (juniorIdx < 4)
					opponent = turns[juniorIdx][4];
			}
		}
		else if (turn == 2)
		{
			// 寻找对应的场次(4turnIdx ~ 4+turnIdx)
			for (int i = 4; i < 6; i++)
			{
				int thisPid = turns[i][4];
				if (thisPid == pid)
				{
					index = i;
					break;
				}
			}
			// 计算对方的场次(4turnIdx ~ 4+turnIdx)
			if (index >= 0)
			{
				juniorIdx = index + 1;
				if (index % 2 > 0)
					juniorIdx = index - 1;
				if (juniorIdx < 6)
					opponent = turns[juniorIdx][4];
			}
		}
		return opponent;
	}
	
	/// <summary>
	/// False only if some row names pid in column 1 or 2, has column 3 at 0, and holds another pid
	/// in column 4.
	/// </summary>
	public bool AlwaysWin(int pid)
	{
		if (turns != null)
		{
			int rowCount = turns.GetLength(0);
			
			for (int i = 0; i < rowCount; i++)
			{
				int wins_0 = turns[i][1];
				int wins_1 = turns[i][2];
				int winTurn = turns[i][3];
				int presentPid = turns[i][4];
				
				if (wins_0 == pid || wins_1 == pid)
				{
					if ((winTurn == 0) && (presentPid != pid))
					{
						return false;
					}
				}
			}
			return true;
		}
		else
		{
			return true;
		}
	}
	
	
	private List<Timer> timers = new List<Timer>();
	/// <summary>
	/// 开启进房间前的通知 模式中加判断 淘汰的直接不执行
	/// </summary>
	public void OpenTimer()
	{
		var pid = PlayerData.Pid;
		if(IsOver())
		{
			return;
		}
		
		if(!IsSignInByPid(pid))
		{
			return;
		}
		
		
		if(!AlwaysWin(pid))
		{
			return;
		}
		
		var tm = TimerMgr.Instance;
		var t  = GalaxyUtility.SysUtility.TimeStampToDateTime(ReadyDeadline);
		var dt = t - GApplication.ServerDateTime;
		
		// Delay is the seconds left until ReadyDeadline minus the lead. With 400 left, the
		// 5-minute text fires at 100 s and the 1-minute text at 340 s; delays that are not
		// positive are skipped.
		int time5 = (int)(dt.TotalSeconds - 300);
		if(time5 > 0)
		{
			timers.Add(tm.AddTimer(time5, 0, new EventDelegate(()=>{
				HintContainer.Create(GameConfig.Prop.GetText(11726, 5));
			})));
		}
		int time1 = (int)(dt.TotalSeconds - 60);
		if(time1 > 0)
		{
			timers.Add(tm.AddTimer(time1, 0, new EventDelegate(()=>{
				HintContainer.Create(GameConfig.Prop.GetText(11726, 1));
			})));
		}
	}
	
	/// <summary>
	/// Cancels each timer OpenTimer added; the manager calls this on a room before replacing it.
	/// </summary>
	public void CloseTimer()
	{
		var tm = TimerMgr.Instance;
		foreach(var time in timers)
		{
			tm.RemTimer(time);
		}
	}
	
	public bool CheckCountry(int setCountry)
	{
		return CheckCountry(country, setCountry);
	}
	
	/// <summary>
	/// Reads country as decimal digit flags, with digit setCountry counted from 1 at the units
	/// place: 1010 gives true for 2 (10 &gt;= 10) and false for 1 (0 &gt;= 1).
	/// </summary>
	public static bool CheckCountry(int country, int setCountry)
	{
		return (country % (int)System.Math.Pow(10, setCountry)) >= (int)System.Math.Pow(10, setCountry-1);
	}
	
	public enum State
    {
        Invalid = -1,   // 房间无效(系统结算后清除)
        Create = 0,     // 报名结束前
        Draw = 1,       // 抽签后到打斗开始
        Process = 2,    // 战斗中(对战暂时锁定)
        Over = 3,       // 战斗结束后
    }
}
