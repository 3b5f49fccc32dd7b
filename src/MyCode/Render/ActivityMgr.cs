/*
 * Lazily built singleton mapping each configured activity id to an Activity, or to the subclass
 * named by ClassName and created by reflection.
 */
using System;
using System.Collections.Generic;

public class ActivityMgr
{
	private static ActivityMgr instance = null;
    private Dictionary<int, Activity> data;

    private ActivityMgr() {
        data = new Dictionary<int, Activity>();
		GameConfig.PropActivity cfg = GameConfig.Prop.propActivity;
        foreach (System.Collections.DictionaryEntry tmp in cfg){
			GameConfig.ActivityData ad = (GameConfig.ActivityData)tmp.Value;
			if (string.IsNullOrEmpty(ad.ClassName)) {
                // Dictionary.Add throws if two config entries share an id.
                data.Add(ad.Id, new Activity(ad.Id));
            }
            else
            {
                Type t = Type.GetType(ad.ClassName);
				object obj = Activator.CreateInstance(t, new object[1]{ad.Id});
				data.Add(ad.Id, (Activity)obj);
            }
        }
    }

    public static ActivityMgr Instance {
        get {
            if (instance == null) {
                instance = new ActivityMgr();
            }
            return instance;
        }
    }

    public Dictionary<int, Activity> Data {
        get { return data; }
    }

    public Activity GetItemById(int id) {
		Activity item = null;
		// Returns null when the id is not configured.
		data.TryGetValue(id, out item);
		return item;
    }

	/// <summary>
	/// Stops at the first activity reporting a reward, so later activities are not queried.
	/// </summary>
	public bool HasReward() {
		foreach (Activity activity in data.Values) {
			if (activity.HasReward()) return true;
		}
		return false;
	}
}
