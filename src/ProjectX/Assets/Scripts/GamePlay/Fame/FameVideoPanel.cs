/*
 * Fills a grid with one FameVideoItem per recorded video of a fame entry. Existing rows are
 * reused, rows are added from a prefab when there are too few, and the surplus is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;


public class FameVideoPanel : MonoBehaviour
{
	private UIGrid gridVideoItem;
	private GameObject prefabVideoItem;
	private UIScrollView scrollView;
	
	private int iFamePid = 0;
	
	public int FamePid { get { return iFamePid; } }
	
	void Awake()
	{
		gridVideoItem = transform.Find("MainContainer/ScrollView/Grid").GetComponent<UIGrid>();
		scrollView = transform.Find("MainContainer/ScrollView").GetComponent<UIScrollView>();
		prefabVideoItem = Resources.Load<GameObject>("Prefabs/UI/Fame/FameVideoItem");
	}
	
	public void UpdateView(int famePid)
	{
		iFamePid = famePid;
		
		List<Transform> childtransList = gridVideoItem.GetChildList();
		int childCount = childtransList.Count;
		int channel = 0;
		int videosize = FameMgr.Instance.GetOneFameVideoCount(iFamePid);
		// Video ids are the indices 0 to count-1, and channel counts the rows used; rows are
		// reused in grid order.
		for (int i = 0; i < videosize; i++) {
			Transform childTrans = null;
			if (channel < childCount) {
				childTrans = childtransList[channel];
			}
			if (childTrans == null) {
				childTrans = NGUITools.AddChild(gridVideoItem.gameObject, prefabVideoItem).transform;
			}
			FameVideoItem item = childTrans.GetComponent<FameVideoItem>();
			item.UpdateView(iFamePid, i);
			
			channel += 1;
		}
		// Removes leftover rows from the end; for example, 5 rows and 3 videos destroys the rows
		// at index 4 and 3.
		for (int n = childCount; n > channel; n--) {
			Transform childTrans = childtransList[n - 1];
			NGUITools.Destroy(childTrans.gameObject);
		}
		
		scrollView.ResetPosition();
		gridVideoItem.repositionNow = true;
	}
}
