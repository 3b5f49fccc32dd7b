/*
 * Popup that lists race log entries for the rooms returned by RaceRoomMgr.GetShowListFromOther.
 * Instance either finds an existing panel in the scene or instantiates the prefab under the top
 * NGUI root. Awake caches the grid and the entry prefab, so UpdateView only works after the panel
 * exists. Hide animates the panel away and clears the static reference.
 */
using UnityEngine;
using System.Collections.Generic;

public class RaceLogShowAllPanel : MonoBehaviour 
{	
	public AudioClip openSound;
	public AudioClip closeSound;
	
	private static RaceLogShowAllPanel instance = null;
	/// <summary>
	/// Returns the cached panel without creating one. It returns null when the panel is inactive in
	/// the hierarchy, so callers can test whether the panel is showing.
	/// </summary>
	public static RaceLogShowAllPanel GetInstance 
	{
		get
		{
			if(instance != null && !instance.gameObject.activeInHierarchy)
			{
				return null;
			}
			return instance; 
		}
	}
	public static RaceLogShowAllPanel Instance 
	{ 
		get 
		{ 
			// Searches the scene on every access, so it finds a panel again even after Hide has
			// cleared the cache.
			instance = FindObjectOfType(typeof(RaceLogShowAllPanel)) as RaceLogShowAllPanel;
			if (instance == null)
			{
				instance = Create();
			}	
			return instance; 
		} 
	}

	private static RaceLogShowAllPanel Create()
	{
		UIRoot uiroot = NGUIHelper.GetTopRoot();
		GameObject prefab = Resources.Load("Prefabs/UI/Race/Race_Log_ShowAll_Panel") as GameObject;
		GameObject go = NGUITools.AddChild(uiroot.gameObject, prefab);
		return NGUITools.AddMissingComponent<RaceLogShowAllPanel>(go);
	}
	
	public void Hide()
	{
		Transform mainContainer = transform.FindChild("MainContainer");
		PopupScale.ScaleDownAndDestory(mainContainer.gameObject, gameObject);
		NGUITools.PlaySound(closeSound);
		instance = null;
	}
		
	private GameObject logPrefab;
	private UIGrid mGrid;
	
	private void Start()
	{
		NGUITools.PlaySound(openSound);
	}
	
	private void Awake()
	{
		mGrid = transform.Find("MainContainer/ScrollView/Grid").GetComponent<UIGrid>();
		logPrefab = (GameObject)Resources.Load("Prefabs/UI/Race/Race_Log");
	}
	
	public void UpdateView()
	{
		List<RaceRoom> showList = RaceRoomMgr.Instance.GetShowListFromOther(30);
		if(showList != null && showList.Count > 0)
		{
			for(int i = 0; i < showList.Count; i++)
			{
				// Each entry is named "OtherLog_" plus the room id and initialised with 1 as its
				// second argument; the own-log panel passes 0.
				RaceLog lo = NGUITools.AddChild(mGrid.gameObject, logPrefab).GetComponent<RaceLog>();
				if(lo != null)
				{
					lo.gameObject.name = "OtherLog_" + showList[i].id;
					lo.Init(showList[i].id, 1);
				}
			}
			// The grid is only asked to lay out its children when at least one entry was added.
			mGrid.repositionNow = true;
		}
	}
}
