/*
 * Fills and orders the grid of routine task entries. UpdateView reuses existing child nodes in
 * index order, creates the missing ones from the Routine_Item prefab, and deletes the surplus.
 * Both UpdateView and the grid's custom sort order entries by ascending Sn. Clicking an entry
 * either claims its reward or closes the routine panel and heads to the scene named in the task's
 * config, recording that scene for IsWillJumpThisScenes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIShortcutContainerRoutine : UIShortcutContainer {
	private string willJumpScene = string.Empty;
	private GameObject prefab;

	private void OnReposition(){
		mGrid.animateSmoothly = true;
	}

	protected override void Init() {
		mGrid.onReposition = OnReposition;
		prefab = Resources.Load<GameObject>("Prefabs/UI/Routine/Routine_Item");
	}

	void Start () {
	}

	void Update () {
	}

	/// <summary>
	/// An entry whose sn is no longer in RoutineMgr is ignored.
	/// </summary>
	public override void OnClickShortcut(UIShortcut shortcut) {
		var routine = shortcut as UIShortcutRoutine;
		var item = RoutineMgr.Instance.GetItemBySn(routine.Sn);
		if(item == null){
			return;
		}
		if(item.CanGetReward()){
			Server.Send(NetProtocol.Server.getTaskReward(item.Sn));
		}
		else{
			JumpToThisScenes(item.Tid);
		}
	}
	
	/// <summary>
	/// Only the first matching scene keyword is used, in the order Match, Contest, Drill, League,
	/// Mine, SoloElite. Mine sends load requests instead of starting a level load. The routine
	/// panel is hidden even when no keyword matches.
	/// </summary>
	private void JumpToThisScenes(int taskId){
		var taskData = GameConfig.Prop.propTask.Get (taskId);
		if(taskData == null) return;

		RoutineContainer.Instance.Hide();

		if (taskData.Scenes.Contains ("Match")) {
			willJumpScene = "Match";
			BattleDoorPanel.StartLoadingLevel("PVP", 0.0f);
		} else if (taskData.Scenes.Contains ("Contest")) {
			willJumpScene = "Contest";
			BattleDoorPanel.StartLoadingLevel("Contest", 0.0f);
		} else if (taskData.Scenes.Contains ("Drill")) {
			willJumpScene = "Drill";
			BattleDoorPanel.StartLoadingLevel("Drill", 0.0f);
		} else if (taskData.Scenes.Contains ("League")) {
			willJumpScene = "League";
			BattleDoorPanel.StartLoadingLevel("League", 0.0f);
		} else if (taskData.Scenes.Contains ("Mine")) {
			willJumpScene = "Mine";
			Server.Send(NetProtocol.Server.mineLoadSelf());
			if (null == CountryMineMgr.Instance.OtherData) {
				Server.Send(NetProtocol.Server.mineLoad(PlayerData.MineQuery));
			} 
		} else if(taskData.Scenes.Contains("SoloElite")){
			willJumpScene = "SoloElite";
			PlayerData.inElite = true;
			BattleDoorPanel.StartLoadingLevel("PVE", 0.0f);
		}
	}

	/// <summary>
	/// This is a substring test, and the stored scene starts empty. Before any jump, an empty name
	/// returns true and any other name returns false.
	/// </summary>
	public bool IsWillJumpThisScenes(string name){
		return willJumpScene.Contains (name);
	}

	/// <summary>
	/// The new node goes in the next free grid cell. For example, with maxPerLine 3 and 4 existing
	/// children, it lands in row 1, column 1, at (cellWidth, -cellHeight).
	/// </summary>
	public Transform InstanceNode(){
		var shortcutNum = mGrid.transform.childCount;
		var height = (mGrid as UIGrid).cellHeight;
		var width = (mGrid as UIGrid).cellWidth;
		var lineNum = shortcutNum/(mGrid as UIGrid).maxPerLine;
		var columnNum = shortcutNum%(mGrid as UIGrid).maxPerLine;
		
		var item = NGUITools.AddChild(mGrid.gameObject, prefab);
		item.transform.localPosition = new Vector3(width * columnNum, -height * lineNum, 0);
		var shortcut = item.GetComponent<UIShortcutRoutine>();
		return item.transform;
	}

	public override void OnSortingChild(System.Collections.Generic.List<Transform> list) {
		list.Sort(OnSortingTransform);
	}

	private int OnSortingTransform(Transform trans0, Transform trans1){
		var sc0 = GetShortcutByTransform(trans0) as UIShortcutRoutine;
		var sc1 = GetShortcutByTransform(trans1) as UIShortcutRoutine;
		return OnSortingShortcut(sc0, sc1);
	}

	private int OnSortingShortcut(UIShortcutRoutine a, UIShortcutRoutine b){
		var itemA = RoutineMgr.Instance.GetItemBySn(a.Sn);
		var itemB = RoutineMgr.Instance.GetItemBySn(b.Sn);
		return OnSortingRoutine(itemA, itemB);
	}

	/// <summary>
	/// Sorting is switched off during the rebuild so the grid does not reorder nodes being reused
	/// by index. It is switched back to Custom at the end and repositioned once.
	/// </summary>
	public IEnumerator UpdateView() {
		var oldCount = mGrid.transform.childCount;
		var newCount = 0;
		var isNew = false;
		
		var manager = RoutineMgr.Instance;
		List<Routine> list = new List<Routine> ();
		foreach (var item in manager.Data.Values) {
			list.Add(item);
		}
		list.Sort (OnSortingRoutine);

		mGrid.sorting = UIGrid.Sorting.None;
		var childList = mGrid.GetChildList ();
		List<int> snList = new List<int>();
		foreach(var routine in list)
		{
			snList.Add(routine.Sn);
		}
		// The sn values are looked up again, so a routine removed from the manager after the list
		// was built is skipped.
		foreach(var sn in snList)
		{
			var routine = manager.GetItemBySn(sn);
			if(routine == null)
			{
				continue;
			}

			Transform child = null;
			isNew = false;
			if(newCount < oldCount){
				child = childList[newCount];
			}
			if(child == null){
				child = InstanceNode();
				isNew = true;
			}
			
			var shortcut = child.GetComponent<UIShortcutRoutine>();
			shortcut.Init(routine.Sn);
			AddShortcut(shortcut);
			newCount ++;
			if(isNew){
				// Yielding pauses the coroutine until the next frame, so at most one new node is
				// created per frame. Reused nodes do not pause.
				yield return child.gameObject;
			}
		}
		
		// Surplus nodes are removed from the end. For example, with 5 old nodes and 3 routines,
		// nodes 4 and 3 are destroyed.
		for(var i = oldCount; i > newCount; --i){
			// 删除原有多余的部分
			var child = childList[i-1];
			NGUITools.Destroy(child.gameObject);
		}
		
		mGrid.sorting = UIGrid.Sorting.Custom;
		mGrid.repositionNow = true;
	}
	
	/// <summary>
	/// Orders routines by ascending Sn. For example, Sn 3 against Sn 7 gives -1, and equal Sn
	/// values give 0.
	/// </summary>
	private int OnSortingRoutine(Routine item0, Routine item1){
		int numA = 0;
		int numB = 0;
		const int weak = 1;
		
		if(item0.Sn < item1.Sn) {
    		numB += weak;
    	}else if(item0.Sn > item1.Sn){
			numA += weak;
    	}
		
		return numA - numB;
	}
}
