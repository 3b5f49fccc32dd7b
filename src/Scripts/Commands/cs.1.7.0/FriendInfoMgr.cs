/*
 * Keeps the friend list and pending add-friend requests, both keyed by pid, in one shared instance
 * that is created on first use. LoadAll replaces the friend list but keeps the requests. AddItem
 * stores a friend and drops any matching request, returning whether one was dropped. AddRequest
 * refuses pids that are already friends or already requested.
 */
using System.Collections.Generic;
using LitJson;
public class FriendInfoMgr
{
	private static FriendInfoMgr instance;
	private Dictionary<int, FriendInfo> data;//key:pid value:FriendInfo 好友信息
	private Dictionary<int, string> request;//request for add friend key:pid value:name 请求添加的好友

	private FriendInfoMgr() {
		Init();
	}
	public static FriendInfoMgr Instance {
		get {
			if (instance == null) {
				instance = new FriendInfoMgr();
			}
			return instance;
		}
	}
	public Dictionary<int, FriendInfo> Data {
		get {return data;}
	}

    public void Init(){
		data = new Dictionary<int, FriendInfo>();
        request = new Dictionary<int, string>();
    }

	public FriendInfo GetItemByPid(int pid){
		FriendInfo value = null;
		if(data != null){
			data.TryGetValue(pid, out value);
		}
		return value;
	}
	
	public FriendInfo GetItemByName(string name){
		// A linear scan that returns the first exact name match in dictionary order.
		foreach (KeyValuePair<int, FriendInfo> kv in data) {
			FriendInfo info = (FriendInfo)kv.Value;
			if (info.Name == name) {
				return info;
			}
		}
		return null;
	}

	public bool AddItem(FriendInfo info){
		// Replaces any friend already stored under the same Pid.
		data[info.Pid] = info;
		return RemoveRequestById(info.Pid);
	}
	
	public bool RemoveItemByPid(int pid){
		if (data.ContainsKey(pid)) {
	  	data.Remove(pid);
			return true;
		}
		return false;
	}
	
	public bool CheckAddFriend (int pid, string name){
		// Shows a hint and refuses when the pid or the name is already in the list.
		if (data.ContainsKey(pid) || GetItemByName(name) != null){
			HintContainer.Create(GameConfig.Prop.GetText(14104, name));//TEXT({524201}您已拥有{1}这个好友了);
			return false;
		}
		// The list holds at most 100 friends.
		if (data.Count >= 100){
			HintContainer.Create(GameConfig.Prop.GetText(14102));//您的好友列表已满。
			return false;
		}
		return true;
	}
	
	public void LoadAll(string jsonFriendList) {
		FriendInfo[] friendList = JsonMapper.ToObject<FriendInfo[]>(jsonFriendList);
		data = new Dictionary<int, FriendInfo>();
		foreach (FriendInfo item in friendList) {
			// Pids in the JSON must be unique, because Add rejects a repeated key.
			data.Add(item.Pid, item);
		}
        // Pending requests survive a reload; the dictionary is created only if missing.
        if (request == null)
        {
            request = new Dictionary<int, string>();
        }

	}
	
	public Dictionary<int, string> Request {
		get {return request;}
	}
	
	public string GetRequestNameByPid(int pid){
		string name = null;
		request.TryGetValue(pid, out name);
		return name;
	}
	
	public bool AddRequest(int pid, string name) {
		if (data.ContainsKey(pid)) { // already a frend
	  	return false;
	  }
		if (request.ContainsKey(pid)) { // already in the request list
	    return false;
		}
    request.Add(pid, name);
    return true;
	}
	
	public bool RemoveRequestById(int pid) {
		if (request.ContainsKey(pid)) {
			request.Remove(pid);
			return true;
		}
		
		return false;
	}
}
