/*
 * Holds the player's leader cards keyed by Id in one shared instance that is created on first use,
 * and prepares the talent table. Init clears the cards, resets the card table and runs
 * InitConfigTree. InitConfigTree follows each talent's prerequisite chains to set Depth, Level,
 * GroupId, PrevLevel, NextLevel and the parents' HasChild. LeaderCard.InitConfigTree reads the
 * GroupId values set here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class LeaderCardMgr {
	
	private static LeaderCardMgr instance;
	
	private Dictionary<int, LeaderCard> data;//key:id value:LeaderCard
	
	private bool loaded;
  
  private LeaderCardMgr() {
    Init ();
  }

  public static LeaderCardMgr Instance {
    get {
      if (instance == null) {
        instance = new LeaderCardMgr ();
      }
      return instance;
    }
  }
  
  public Dictionary<int, LeaderCard> Data {
		get { return data; }
	}
  
  public bool IsLoaded {
    get { return loaded; }
  }
  
  public void Init() {
    data = new Dictionary<int, LeaderCard> ();
    loaded = false;
	
	GameConfig.PropCard card = GameConfig.Prop.propCard;
	card.Reset();
	InitConfigTree();
  }
  
  public List<LeaderCard> GetList() {
      List<LeaderCard> list = new List<LeaderCard>();
      foreach (LeaderCard card in data.Values) {
          list.Add(card);
      }
      // Orders the cards by ascending Id so that index lookups are stable.
      list.Sort(delegate(LeaderCard x, LeaderCard y) {
        return x.Id - y.Id;
      });
      return list;
  }
  
  public LeaderCard GetCardById(int id) {
    LeaderCard card = null;
    data.TryGetValue(id, out card);
    return card;
  }
  
  /// <summary>
  /// The sorted list is rebuilt on every call. An index outside it returns null.
  /// </summary>
  public LeaderCard GetCardByIndex(int index) {
    LeaderCard card = null;
    if (data != null) {
      List<LeaderCard> list = GetList();
	    if (index >= 0 && index < list.Count) {
        card = list[index];
      }
    }
    return card;
  }

  public void LoadAll(string jsonLeaderCardList) {
    LeaderCard[] leaderCardList = JsonMapper.ToObject<LeaderCard[]> (jsonLeaderCardList);
    data = new Dictionary<int, LeaderCard> (leaderCardList.Length);
    foreach (LeaderCard leaderCard in leaderCardList) {
      // A card with no config is logged by Cid and dropped.
      if (leaderCard.Config == null) {
        GLog.Error (string.Format ("no prop for item {0}", leaderCard.Cid));
        continue;
      }
      data.Add (leaderCard.Id, leaderCard);
    }
    loaded = true;
  }
  
  public void UpdateOne(LeaderCard leaderCard) {
    // Inserts or replaces by Id without the config check that LoadAll makes.
    data[leaderCard.Id] = leaderCard;
  }
  
  public void InitConfigTree(){
  	GameConfig.PropGenius gt = GameConfig.Prop.propGenius; 
  	GameConfig.GeniusData gd = null;
   	int maxDepth = 0;
    foreach( DictionaryEntry de in gt){
     	GameConfig.GeniusData cur = de.Value as GameConfig.GeniusData;
		int depth = 0;
		int[] prereq1 = cur.CondOfGenius1;
		// Follows the first CondOfGenius1 prerequisite back until an entry has none, counting the
		// steps as Depth. At each step it marks the entry found under the parent's GroupId as
		// having a child. Example: A needs B and B needs nothing, so A's Depth is 1.
		if( prereq1 != null) {
			do {
				gd = gt.Get(prereq1[0]);//父级节点
      			prereq1 = gd.CondOfGenius1;
				gd = gt.Get(gd.GroupId);
				if( gd != null ) gd.HasChild = true;
				depth++;
			}while(prereq1 != null);
		}
		
		cur.Depth = depth;
		if( depth > maxDepth ) maxDepth = depth;
  
		gd = cur;
 		int level = 1;
  		int[] prereq2 = cur.CondOfGenius2; 
  		// Walks CondOfGenius2 back to the first level and sets each predecessor's NextLevel along
  		// the way. Example: C needs B and B needs A, so C.PrevLevel is B, B.NextLevel is C,
  		// A.NextLevel is B, C.GroupId is A's Id and C.Level is 3. With no CondOfGenius2, GroupId
  		// is the entry's own Id and Level is 1.
  		if(prereq2 != null){
  			
			int prevId = prereq2[0];
			cur.PrevLevel = prevId;
			int tgroupId = cur.Id;
  			do{

	            gd = gt.Get(prereq2[0]);	// PrevLevel 
	 			gd.NextLevel = tgroupId;
  				prereq2= gd.CondOfGenius2;
				tgroupId = gd.Id;
  				level ++;
  			}while( prereq2 != null);
  		}
  		cur.GroupId = gd.Id;
  		cur.Level = level;
    }

	//Refresh Depth
	foreach( DictionaryEntry de in gt){
		GameConfig.GeniusData ggd = de.Value as GameConfig.GeniusData;
		GameConfig.GeniusData rrd= gt.Get(ggd.GroupId);
		if( !rrd.HasChild ){ // only the last one no child
			if( ggd.Depth < maxDepth )
				ggd.Depth = maxDepth;
		}
	}
  }
}
