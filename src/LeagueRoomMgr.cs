/*
 * Keeps the client's cache of league rooms keyed by room id, filled from server JSON, plus a
 * per-player set of bookmarked rooms. Every load path closes the old room's reminder timers before
 * storing the new object and opening its timers, so each cached room owns the live timers. The pid
 * lookups skip rooms that IsOver reports finished. Bookmarks map a room id to the server time they
 * were set and are persisted in PlayerPrefs; LoadMarks reads them back, drops stale ones and asks
 * the server for rooms not yet cached.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using GalaxyUtility;

public class LeagueRoomMgr
{
	private static LeagueRoomMgr instance;
	
	
	Dictionary<int, LeagueRoom> data;
	Dictionary<int, int> marks;
	bool loadedSelf;
	bool loadedOpen;
	private LeagueRoomMgr()
	{
		Init();
	}
	
	public static LeagueRoomMgr Instance {
		get {
			if (instance == null)
			{
				instance = new LeagueRoomMgr();
			}
			return instance;
		}
	}

	public Dictionary<int, LeagueRoom> Data { get { return this.data; } }
	public bool IsLoadedSelf { get { return this.loadedSelf; } }
	public bool IsLoadedOpen { get { return this.loadedOpen; } }
	
	/// <summary>
	/// Clears the rooms and both loaded flags but leaves the marks in place.
	/// </summary>
	public void Init()
	{
		this.data = new Dictionary<int, LeagueRoom>();
		this.loadedSelf = false;
		this.loadedOpen = false;
	}
	
	/// <summary>
	/// 服务器返回的消息
	/// </summary>
	/// <param name="finish">If set to <c>true</c> finish.</param>
	public void LoadSelf(string jsonRoomList, bool finish)
	{
		var roomList = JsonMapper.ToObject<LeagueRoom[]>(jsonRoomList);
		// The flag drops at the start of each batch and rises only with finish, so a paged load
		// reads as not loaded until its last page arrives.
		if (this.loadedSelf)
		{
			this.loadedSelf = false;
		}
		
		LeagueRoom room = null;
		foreach (var r in roomList)
		{
			if (this.data.TryGetValue(r.id, out room))
			{
				room.CloseTimer();
			}
			this.data[r.id] = r;
			r.OpenTimer();
		}
	
		if (finish)
		{
			this.loadedSelf = true;
		}
	}
	
	public void LoadOpen(string jsonRoomList, bool finish)
	{
		var roomList = JsonMapper.ToObject<LeagueRoom[]>(jsonRoomList);
		if (this.loadedOpen)
		{
			this.loadedOpen = false;
		}
		
		LeagueRoom room = null;
		foreach (var r in roomList)
		{
			if (this.data.TryGetValue(r.id, out room))
			{
				room.CloseTimer();
			}
			this.data[r.id] = r;
			r.OpenTimer();
		}
		
		if (finish)
		{
			this.loadedOpen = true;
		}
	}

	public LeagueRoom LoadOne(string jsonRoom)
	{
		var room = JsonMapper.ToObject<LeagueRoom>(jsonRoom);
		LeagueRoom oldRoom = null;
		if (this.data.TryGetValue(room.id, out oldRoom))
		{
			oldRoom.CloseTimer();
		}
		this.data[room.id] = room;
		room.OpenTimer();
		return room;
	}
	
	/// <summary>
	/// Scans the values rather than keying by sn, so it matches on each room's own id.
	/// </summary>
	public LeagueRoom GetRoomBySn(int sn)
	{
		foreach (var r in this.data.Values)
		{
			if (r.id == sn)
				return r;
		}
		return null;
	}

	public LeagueRoom GetRoomByPid(int pid)
	{
		foreach (var r in this.data.Values)
		{
			if (r.IsSignInByPid(pid) && !r.IsOver())
				return r;
		}
		return null;
	}
	
	public LeagueRoom CheckRoomTimeByPid(int pid, int time)
	{
		foreach (var r in this.data.Values)
		{
			if (r.IsSignInByPid(pid) && !r.IsOver() && r.start==time)
				return r;
		}
		return null;
	}
	
	/// <summary>
	/// Dictionary.Add throws on an id that is already cached, unlike the load methods, which
	/// overwrite.
	/// </summary>
	public bool AddRoom(LeagueRoom room)
	{
		this.data.Add(room.id, room);
		return true;
	}
	
	/// 1 有未结束的赛事
	public bool HasSponsored(int pid)
	{
		foreach (var room in this.data.Values)
		{
			if (room.IsSponsor(pid) && !room.IsOver())
			{
				return true;
			}
		}
		return false; 
	}
	
	public bool IsMarked(int sn)
	{
		if (this.marks == null)
			return false;
		return this.marks.ContainsKey(sn);
	}
	
	public bool UnmarkRoom(int sn)
	{
		if (!IsMarked(sn))
			return false;
		this.marks.Remove(sn);
		SaveMarks();
		return true;
	}
	
	/// <summary>
	/// Refuses rooms that are not cached, rooms the local player joined or sponsors, and rooms
	/// already marked; the value stored is the current server time.
	/// </summary>
	public bool MarkRoom(int sn)
	{
		var room = GetRoomBySn(sn);
		if (room == null)
			return false;
		
		var pid = PlayerData.Pid;	
		if (room.IsSignInByPid(pid) || room.IsSponsor(pid))
			return false;
		
		if (this.marks == null)
			this.marks = new Dictionary<int, int>();
		
		if (this.marks.ContainsKey(sn))
			return false;
		
		var dt = GApplication.ServerTime;
		this.marks.Add(sn, dt);
		SaveMarks();
		return true;
	}
	
	private void SaveMarks()
	{
		var pid = PlayerData.Pid;
		// Each mark is saved as a "sn,time" string in a JSON list under a key that includes the
		// player's pid, so accounts on one device keep separate marks.
		var key = string.Format("markRooms[{0}]", pid);
		var list = new List<string>();
		foreach (var kvp in this.marks)
		{
			var mark = string.Format("{0},{1}", kvp.Key, kvp.Value);
			list.Add(mark);
		}
		var markRooms = JsonMapper.ToJson(list);
		PlayerPrefs.SetString(key, markRooms);
	}
	
	public void LoadMarks()
	{
		var pid = PlayerData.Pid;
		var key = string.Format("markRooms[{0}]", pid);
		var markRooms = PlayerPrefs.GetString(key);
		if (!string.IsNullOrEmpty(markRooms))
		{
			var markList = JsonMapper.ToObject<List<string>>(markRooms);
			this.marks = new Dictionary<int, int>();
			foreach (var mark in markList)
			{
				var p = mark.Split(',');
				var key_0 = int.Parse(p[0]);
				var val_0 = int.Parse(p[1]);
				
				this.marks.Add(key_0, val_0);
			}
			
			var markDelete = new List<int>();
			foreach (var kvp in this.marks)
			{
				var end = kvp.Value.TimeStampToDateTime();
				var now = GApplication.ServerDateTime;
				var interval = end.GetNaturalDaysCount( now);
				// Marks more than three natural days old are collected first and removed after the
				// loop, since the dictionary cannot change while it is being enumerated.
				if (interval > 3)
				{
					markDelete.Add(kvp.Key);
				}
			}
			foreach (var md in markDelete)
			{
				this.marks.Remove(md);
			}
			
			foreach (var sn in this.marks.Keys)
			{
				if (this.GetRoomBySn(sn) == null)
				{
					Server.Send(NetProtocol.Server.roomLoadBySn(sn));
				}
			}
		}
	}
}
