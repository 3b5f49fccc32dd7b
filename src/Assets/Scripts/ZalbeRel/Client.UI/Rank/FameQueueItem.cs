/*
 * One row of a fame's challenger queue, showing portrait, name and position, with a distinct
 * background for the local player's own entry.
 */
using UnityEngine;

public class FameQueueItem : MonoBehaviour {
	
	private UISprite spriteBG;
	private UISprite spritePortrait;
	private UILabel labelRank;
	private UILabel labelName;

	private int iFamePid;
	private int iQueueId;

	public int FamePid {
		get {
			return iFamePid;
		}
	}

	public int QueueId {
		get {
			return iQueueId;
		}
	}

	void Awake() {
		spriteBG = transform.Find("Background").GetComponent<UISprite>();
		spritePortrait = transform.Find("Portrait").GetComponent<UISprite>();
		labelRank = transform.Find("Rank").GetComponent<UILabel>();
		labelName = transform.Find("Name").GetComponent<UILabel>();
	}

	public void UpdateView(int famePid, int queueId) {
		iFamePid = famePid;
		iQueueId = queueId;

		// If there is no entry for this pair, the row keeps whatever it showed before.
		FameQueue queue = FameMgr.Instance.GetOneFameQueue(iFamePid, iQueueId);
		
		if ( queue != null ) {
			
			if ( queue.pid == PlayerData.Pid ) {
				spriteBG.spriteName = "item_frame8";
			}
			else {
				spriteBG.spriteName = "item_frame7";
			}
			
			spritePortrait.spriteName = queue.PhotoPath;
			// queueId is 0-based, so index 0 shows rank 1.
			labelRank.text = (iQueueId + 1).ToString();
			labelName.text = queue.name;
		}
	}
}
