/*
 * Holds the player's ExtendBag items, keyed by id, in one shared instance that is created on first
 * use. LoadAll must run first. It builds the dictionary from a JSON array, and GetItemById,
 * ChangeItemNum and GetNewNum read that dictionary, which Init leaves null.
 */
using System.Collections.Generic;
using LitJson;

public class ExtendBagMgr {
	private static ExtendBagMgr instance;
	private Dictionary<int, ExtendBag> data;//key:id value:ExtendBag
	private bool loaded;
	private ExtendBagMgr() {
		Init();
	}
	public static ExtendBagMgr Instance {
		get {
			if (instance == null) {
				instance = new ExtendBagMgr();
			}
			return instance;
		}
	}
	public Dictionary<int, ExtendBag> Data {
		get { return data; }
	}
	public bool IsLoaded {
		get { return loaded; }
	}
	public void Init() {
		data = null;
		loaded = false;
	}
	public ExtendBag GetItemById(int id) {
		ExtendBag item = null;
		// Returns null when the id is absent; TryGetValue leaves item at its default.
		data.TryGetValue(id, out item);
		return item;
	}
	public int GetItemNumById(int id) {
		ExtendBag item = GetItemById(id);
		if (item == null) return 0;
		return item.Num;
	}
	public void ChangeItemNum(int id, int num) {
		ExtendBag item = GetItemById(id);
		// Any num of zero or less removes the entry. For an existing entry, a rise adds the
		// difference to NewCount: Num 3 set to 5 adds 2. A fall clears IsNew instead: Num 3 set to
		// 1.
		if (num > 0) {
			if (item == null) {
				item = new ExtendBag(id, num);
				data.Add(id, item);

                item.NewCount += num;
			} else {
				int d = num - item.Num;
				if (d > 0) {
					item.NewCount += d;
				} else if (d < 0) {
					item.IsNew = false;
				}
				item.Num = num;
			}
		} else {
			data.Remove(id);
		}
	}
	public void LoadAll(string jsonItems) {
		ExtendBag[] itemList = JsonMapper.ToObject<ExtendBag[]>(jsonItems);
		data = new Dictionary<int, ExtendBag>(itemList.Length);
		// An item with no Config is logged by Tid and dropped. The kept items are keyed by Tid.
		foreach (ExtendBag item in itemList) {
			if (item.Config == null) {
				GLog.Error(string.Format("no prop for item {0}", item.Tid));
				continue;
			}
			data.Add(item.Tid, item);
		}
		loaded = true;
	}

	public int GetNewNum() {
		int num = 0;
		// Sums Num across every entry, not NewCount.
		foreach (KeyValuePair<int, ExtendBag> kv in data) {
			ExtendBag info = (ExtendBag)kv.Value;
			num += info.Num;
        }
		
        return num;
	}
}
