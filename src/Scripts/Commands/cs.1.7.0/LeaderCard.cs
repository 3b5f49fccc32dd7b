/*
 * A leader card parsed from JSON. Its skills and talent ids arrive as JSON strings and are parsed
 * on first access. Learned sums the Cost of each chosen talent from the talent table, and Point is
 * the player's total talent points minus that. InitConfigTree maps each talent group to its chosen
 * talent or else to a table entry with no CondOfGenius2. GetSkillText builds the skill description
 * line by line and fills keywords on its first call.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class LeaderCard {
  
  /// <summary>
  /// Cache for SkillsData. It is set on first read and not reset when Skills changes.
  /// </summary>
  private GameConfig.CardDataSkills mSkillsData;
  
  private List<int> mGeniusData;
  
  /// <summary>
  /// Filled only on the GetSkillText call that finds it null. Later calls pass null to GetSkillWord
  /// and leave it as it is.
  /// </summary>
  public HashSet<int> keywords;
  
  public LeaderCard() {
    Id = 0;
  }
  
  public LeaderCard(int id) {
    Id = id;
  }
  
  public int Id { get; set; }
  
  public int Cid { get; set; }
  
  public int Hp { get; set; }
  
  public int Sex { get; set; }
  
  public int Mode { get; set; }
  
  public string Skills { get; set; }
  
  public string Name { get; set; }
  
  public string Genius { get; set; }
  
  public int Learned {
    get {
      int cost = 0;
      GameConfig.PropGenius table = GameConfig.Prop.propGenius;
      List<int> list = GeniusData;
      // Example: chosen talents costing 2 and 3 give a Learned of 5, so with TotalGenius 10, Point
      // is 5.
      foreach (int item in list) {
        GameConfig.GeniusData row = table.Get(item);
        cost += row.Cost;
      }
      return cost;
    }
  }
  
  public int Point {
    get {
      return TotalPoint - Learned;
    }
  }
  
  public int TotalPoint {
    get {
      return PlayerData.TotalGenius;
    }
  }
  
  public int Icon { get; set; }
  
  public GameConfig.CardDataSkills SkillsData {
    get {
      if (mSkillsData == null) {
        mSkillsData = JsonMapper.ToObject<GameConfig.CardDataSkills> (Skills);
      }
      return mSkillsData;
    }
  }
  
  public List<int> GeniusData {
    get {
      if (mGeniusData == null) {
        // Genius must hold a JSON int array; the list is cached after the first parse.
        int[] arr = JsonMapper.ToObject<int[]> (Genius);
        mGeniusData = new List<int> (arr);
      }
      return mGeniusData;
    }
  }
  
  // prop
  public GameConfig.CardData Config {
    get {
      return GameConfig.Prop.propCard.Get(Cid);
    }
  }
  
  public int Material {
    get {
       return PlayerData.GetLeaderCardMaterial();
    }
  }

  public Dictionary<int, int> InitConfigTree(){
    GameConfig.PropGenius gt = GameConfig.Prop.propGenius; 

    Dictionary<int, int> roots = new Dictionary<int, int>();
    // Group ids come from LeaderCardMgr.InitConfigTree, which rewrites each talent's GroupId to
    // the first entry of its level chain. If two chosen talents share a group, the later one in
    // GeniusData wins.
    foreach( int geniusId in GeniusData){
      GameConfig.GeniusData gd = gt.Get(geniusId);
      roots[gd.GroupId] = geniusId;
    }
    
    foreach( DictionaryEntry de in gt){
        GameConfig.GeniusData gd = de.Value as GameConfig.GeniusData;
        int[] prereq2 = gd.CondOfGenius2;
        // A group with no chosen talent gets the first entry, in table order, that has no
        // CondOfGenius2.
        if( prereq2 == null && roots.ContainsKey (gd.GroupId) == false ){
            roots[ gd.GroupId ] = gd.Id;
        }
    }   
    return roots; 
  }
  
  public string GetSkillText() {
    bool newline = true;
    string skillStr = string.Empty;
    GameConfig.CardDataSkills skills = SkillsData;
    GameConfig.CardData cardData = Config;
    GameConfig.StringTable strings = GameConfig.Prop.stringTable;

    bool needGetKeyword = false;
    if (keywords == null) {
      keywords = new HashSet<int>();
      needGetKeyword = true;
    }

    if (skills != null) {
      string delimiter = GameConfig.Prop.stringTable.ChineseSymbol[1];

      // Stages are appended in the order Ready (0), Fight (2), PreFight (1), Win (3) and Dead (4).
      // newline stays true until some stage writes text. Ready and Fight share the first line with
      // no stage label. PreFight, Win and Dead each start a new line after earlier text, prefixed
      // with the stage name and delimiter.
      if (skills.Ready != null) {
        string tmp = string.Empty;
        if (needGetKeyword) {
          tmp = cardData.GetSkillWord(0, skills.Ready, keywords);
        } else {
          tmp = cardData.GetSkillWord(0, skills.Ready, null);
        }
        if (tmp.Length > 0)
        {
          skillStr = string.Format("{0}{1} ", skillStr, tmp);
          newline = false;
        }
      }
      if (skills.Fight != null) {
        string tmp = string.Empty;
        if (needGetKeyword) {
          tmp = cardData.GetSkillWord(2, skills.Fight, keywords);
        } else {
          tmp = cardData.GetSkillWord(2, skills.Fight, null);
        }
        if (tmp.Length > 0)
        {
          // Fight text is joined straight after Ready's trailing space.
          skillStr = string.Format("{0}{1}", skillStr, tmp);
          newline = false;
        }
      }
      if (skills.PreFight != null) {
        string tmp = string.Empty;
        if (needGetKeyword) {
          tmp = cardData.GetSkillWord(1, skills.PreFight, keywords);
        } else {
          tmp = cardData.GetSkillWord(1, skills.PreFight, null);
        }
        if (tmp.Length > 0)
        {
          if (!newline) skillStr += "\n";
          skillStr = string.Format("{0}{1}{2}{3}", skillStr, strings.CardSkillStageName[1], delimiter, tmp);
          newline = false;
        }
      }
      if (skills.Win != null) {
        string tmp = string.Empty;
        if (needGetKeyword) {
          tmp = cardData.GetSkillWord(3, skills.Win, keywords);
        } else {
          tmp = cardData.GetSkillWord(3, skills.Win, null);
        }
        if (tmp.Length > 0)
        {
          if (!newline) skillStr += "\n";
          skillStr = string.Format("{0}{1}{2}{3}", skillStr, strings.CardSkillStageName[3], delimiter, tmp);
          newline = false;
        }
      }
      if (skills.Dead != null) {
        string tmp = string.Empty;
        if (needGetKeyword) {
          tmp = cardData.GetSkillWord(4, skills.Dead, keywords);
        } else {
          tmp = cardData.GetSkillWord(4, skills.Dead, null);
        }
        if (tmp.Length > 0)
        {
          if (!newline) skillStr += "\n";
          skillStr = string.Format("{0}{1}{2}{3}", skillStr, strings.CardSkillStageName[4], delimiter, tmp);
          newline = false;
        }
      }

			// Appended whenever skills parsed to non-null, even if no stage produced text.
			skillStr += "[-]";
    }
    return skillStr;
  }
}
