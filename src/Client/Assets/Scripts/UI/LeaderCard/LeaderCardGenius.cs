using UnityEngine;
using System.Collections.Generic;

// One genius node of a leader card's genius tree: its icon and level, learned or not, and what
// learning it next means (UpgradeId), whether that is allowed now (CanUpgrade) or barred by a
// learned genius it excludes (ForbidId).
public class LeaderCardGenius : MonoBehaviour{
	private int mLeaderCardId;
	private int mCurrentId;
	private int mUpgradeId;
	private int mForbidId;
	private bool mCanUpgrade;

	private UISprite spriteIcon;
	private UILabel labelLevel;

	public int LeaderCardId{
		get{
			return mLeaderCardId;
		}
	}

	// the genius this node shows (learned, or the first level not learned yet)
	public int CurrentId{
		get{
			return mCurrentId;
		}
	}

	// the genius learned by a click: the next level of a learned genius (0 at the top), or the genius itself
	public int UpgradeId{
		get{
			return mUpgradeId;
		}
	}

	// a learned genius that excludes this one, 0 if none
	public int ForbidId{
		get{
			return mForbidId;
		}
	}

	public bool CanUpgrade{
		get{
			return mCanUpgrade;
		}
	}

	void Awake(){
		spriteIcon = transform.Find("Icon").GetComponent<UISprite>();
		labelLevel = transform.Find("Level").GetComponent<UILabel>();
	}

	public void UpdateView(int cardId, int geniusId, bool showLevel){
		mLeaderCardId = cardId;
		mCurrentId = geniusId;

		GameConfig.PropGenius pg = GameConfig.Prop.propGenius;
		GameConfig.GeniusData data = pg.Get(geniusId);
		LeaderCard card = LeaderCardMgr.Instance.GetCardById(cardId);
		List<int> learned = card != null ? card.GeniusData : new List<int>();

		bool isLearned = learned.Contains(geniusId);
		mUpgradeId = isLearned ? (data != null ? data.NextLevel : 0) : geniusId;
		mForbidId = FindForbid(pg, data, learned);

		GameConfig.GeniusData upgrade = mUpgradeId > 0 ? pg.Get(mUpgradeId) : null;
		mCanUpgrade = upgrade != null && FindForbid(pg, upgrade, learned) == 0 && ConditionMet(upgrade, learned);

		if(data != null){
			spriteIcon.spriteName = data.Art;
			labelLevel.text = data.Level.ToString();
		}
		labelLevel.gameObject.SetActive(showLevel && isLearned);
		NGUIHelper.SetAlpha(spriteIcon.gameObject, isLearned ? 1f : 0.5f);
	}

	// the first learned genius that the given genius excludes (by id or by its group)
	static int FindForbid(GameConfig.PropGenius pg, GameConfig.GeniusData data, List<int> learned){
		if(data == null || data.Mutex == null) return 0;
		foreach(int mutexId in data.Mutex){
			GameConfig.GeniusData mutex = pg.Get(mutexId);
			foreach(int id in learned){
				if(id == mutexId){
					return id;
				}
				GameConfig.GeniusData learnedData = pg.Get(id);
				if(mutex != null && learnedData != null && learnedData.GroupId == mutex.GroupId){
					return id;
				}
			}
		}
		return 0;
	}

	// one of the genius's prerequisites (CondOfGenius1) is learned, or it has none
	static bool ConditionMet(GameConfig.GeniusData data, List<int> learned){
		int[] cond1 = data.CondOfGenius1;
		if(cond1 == null || cond1.Length == 0) return true;
		foreach(int id in cond1){
			if(learned.Contains(id)) return true;
		}
		return false;
	}
}
