/*
 * Drives the main leader card window. It keeps the selected card id, and on a flagged frame it
 * refreshes the info, mode, genius tree, points and description from that card. The tree refresh
 * maps genius config ids into per-depth column grids and indexes the nodes by group id in dict.
 * HighlightParentTail and LearnGenius later use that index. User actions open the mode, preview,
 * level-up, info and reset dialogs or send server requests. LearnGenius plays a short animation
 * that itself flags the next refresh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LeaderCardMain : MonoBehaviour{
	
	/// <summary>
	/// Id of the shown card. Every refresh and handler looks the card up by it. OnEnable resets it
	/// to 0.
	/// </summary>
	private int mSelectCardId = 0;

	private UIButton btnModeSelect;

	private UILabel labelHp;
	private UILabel labelSkill;
	
	private UIShortcutLeaderCard leaderCardIcon;
	private LeaderCardIconSelect leaderCardIconSelect;
	
	private UIButton btnPreview;
	
	private UILabel labelPointLearned;
	private UIButton btnReset;
	
	private UIScrollView mScrollView;
	private UIScrollBar mScrollBar;
	
	/// <summary>
	/// Tree nodes keyed by genius GroupId, rebuilt on every UpdateTree. A later node in the same
	/// group overwrites an earlier one.
	/// </summary>
	private Dictionary<int, LeaderCardGeniusUpgrade> dict = new Dictionary<int, LeaderCardGeniusUpgrade>();
	public List<UIGrid> treeGrid = new List<UIGrid>();
	public UIButton mButtonTopLeft;

	/// <summary>
	/// When true, the next Update runs one full refresh and clears it.
	/// </summary>
	public bool updateNow;
	
	public static int specialSelectCardId=0;
	public static LeaderCardMain Instance{
		get{
			LeaderCardMain container = GameObject.FindObjectOfType<LeaderCardMain>();
			if (container == null){
				container = Create();
			}
			
			return container;
		}
	}
	
	private static LeaderCardMain Create(){
		UIRoot uiTopRoot = NGUIHelper.GetTopRoot();
		GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/LeaderCard/Leader_Card_Main_Window");
		GameObject container = NGUITools.AddChild(uiTopRoot.gameObject, prefab);
		
		return container.GetComponent<LeaderCardMain>();
	}
	
	void OnClickButtonSelectMode(GameObject go){
		LeaderCard card = LeaderCardMgr.Instance.GetCardById(mSelectCardId);
		
		LeaderCardSelectMode container = LeaderCardSelectMode.Instance;
		container.UpdateView(card.Mode, card.Material, OnSelectLeaderCardMode);
	}
	
	/// <summary>
	/// Callback from the mode selector. A request is sent only when the mode actually changes.
	/// </summary>
	void OnSelectLeaderCardMode(int mode){
		LeaderCard card = LeaderCardMgr.Instance.GetCardById(mSelectCardId);
		if(card.Mode == mode) return;

		Loading.Begin(0.4f);
		Server.Send(NetProtocol.Server.updXcardMode(mSelectCardId, mode));
	}
	
	void OnClickButtonPreview(GameObject go){
		CardDisplay container = CardDisplay.Instance;
		container.EnableBackgroundClose(true);
		container.SetPopupScale(true);
		container.InitData(-mSelectCardId);
	}
	
	/// <summary>
	/// A node whose upgradeId is positive and differs from currentId opens the level-up popup;
	/// otherwise the plain genius container opens. For example, 101→102 opens the level-up popup,
	/// while upgradeId 0 or 101 opens the container.
	/// </summary>
	void OnClickGeniusNode(GameObject go){
		LeaderCardGenius genius = go.GetComponent<LeaderCardGenius>();
		int currentId = genius.CurrentId;
		int upgradeId = genius.UpgradeId;
		
		GameConfig.GeniusData currentData = GameConfig.Prop.propGenius.Get(currentId);
		if(currentData == null){
			GLog.Error("no data for genius " + currentId);
			return;
		}
		
		if( upgradeId > 0 && currentId != upgradeId ){
			LeaderCardGeniusLevelUp container = LeaderCardGeniusLevelUp.Instance;
			container.UpdateView(mSelectCardId, currentId, upgradeId);
		}else{
			LeaderCardGeniusContainer container = LeaderCardGeniusContainer.Instance;
			container.UpdateView(mSelectCardId, currentId, upgradeId);
		}
	}
	
	void OnClickTopLeftButton(GameObject button)
	{
		UIWindowManager.LoadScene("Home");
	}
	
	public int SelectCardId{
		get{
			return mSelectCardId;
		}
	}
	
	void Awake(){
		Transform tMainContainer = this.transform.Find("MainContainer");
		btnModeSelect = tMainContainer.Find("Info/Mode/Result").GetComponent<UIButton>();
		UIEventListener.Get(btnModeSelect.gameObject).onClick = OnClickButtonSelectMode;
		
		labelHp = tMainContainer.Find("Info/Description/Hp").GetComponent<UILabel>();
		labelSkill = tMainContainer.Find("Info/Description/Skill").GetComponent<UILabel>();
		
		leaderCardIcon = tMainContainer.Find("Info/Panel/Leader_Card").GetComponent<UIShortcutLeaderCard>();
		leaderCardIconSelect = tMainContainer.Find("Info/Select").GetComponent<LeaderCardIconSelect>();
		
		btnPreview = tMainContainer.Find("Info/ButtonPreview").GetComponent<UIButton>();
		UIEventListener.Get(btnPreview.gameObject).onClick = OnClickButtonPreview;
		
		labelPointLearned = tMainContainer.Find("Point/Learned").GetComponent<UILabel>();
		UIEventListener.Get(tMainContainer.Find("Point/BtnLearnedTip").gameObject).onClick = OnClickHelp;
		
		btnReset = tMainContainer.Find("Point/ButtonReset").GetComponent<UIButton>();
		UIEventListener.Get(btnReset.gameObject).onClick = OnClickButtonResetGenius;
		mScrollView = tMainContainer.Find("GeniusTree/ScrollView").GetComponent<UIScrollView>();
		// mButtonTopLeft is a public field set on the prefab, not looked up by path, so it must be
		// assigned.
		UIEventListener.Get(mButtonTopLeft.gameObject).onClick = OnClickTopLeftButton;
	}
	
	/// <summary>
	/// Enabling clears the selection and hides the icon selector, so UpdateView must be called
	/// again to show a card.
	/// </summary>
	void OnEnable(){
		GameObject.FindObjectOfType<BGMusic>().PlayMusic(BGMusic.MusicIndex.CardSet, true, false);

		BootcampStepMgr.Instance.OnSceneLoaded();
		BootcampMgr.Instance.OnSceneEnter();

		mSelectCardId = 0;
		leaderCardIconSelect.gameObject.SetActive(false);
		mScrollView.UpdatePosition();
		
		OwnSkillPoint ownSkillPoint = GameObject.FindObjectOfType<OwnSkillPoint>();
		ownSkillPoint.SetDirty();
	}
	
	void OnDisable(){
		BootcampMgr.Instance.OnSceneLeave();
	}
	
	void OnDesotry(){
		BootcampMgr.Instance.OnSceneLeave();
	}

	/// <summary>
	/// updateNow is first set to true and then overwritten by whether the card exists, so an
	/// unknown id hides MainContainer and cancels the refresh.
	/// </summary>
	public void UpdateView(int cardId){
		mSelectCardId = cardId;

		updateNow = true;

		leaderCardIcon.Init(cardId);

		LeaderCard card = LeaderCardMgr.Instance.GetCardById(cardId);
		Transform tContainer = this.transform.Find("MainContainer");
		tContainer.gameObject.SetActive(card != null);
		updateNow = card != null;
	}
	
	void Update(){
		if(updateNow){
			UpdateInfo();
			UpdateMode();
			UpdateTree();
			UpdatePoint();
			UpdateDescription();
			updateNow = false;
		}
	}
	
	public void UpdatePoint(){
		LeaderCard card = LeaderCardMgr.Instance.GetCardById(mSelectCardId);
		int learned = card.Learned;
		int total = card.TotalPoint;
		labelPointLearned.text = string.Format("{0}/{1}", learned, total);
		
		// Reads the active toggle of group 11 and updates its new-item count only if it carries a
		// LeaderCardToggle.
		UIToggle activeToggle = UIToggle.GetActiveToggle(11);
		if(activeToggle){
			LeaderCardToggle toggle = activeToggle.transform.GetComponent<LeaderCardToggle>();
			if(toggle){
				toggle.UpdateNewCount();
			}
		}
		
		// Reset is enabled only when some points are learned; OnClickButtonResetGenius checks
		// again.
		btnReset.isEnabled = learned > 0;
	}
	
	public void UpdateInfo(){
		leaderCardIcon.UpdateView();
		leaderCardIconSelect.gameObject.SetActive(false);
	}
	
	public void UpdateMode(){
		LeaderCard card = LeaderCardMgr.Instance.GetCardById(mSelectCardId);
		int mode = card.Mode;
		int material = card.Material;
		
		btnModeSelect.GetComponent<ModeNode>().UpdateView(material, mode);
		
		LeaderCardSelectMode container = GameObject.FindObjectOfType<LeaderCardSelectMode>();
		if(container != null){
			container.Hide();
		}
	}
	
	/// <summary>
	/// For each depth row j, it collects the config ids whose Depth equals j, sorts them, and
	/// assigns them in order to the children of treeGrid[j]. Row ids 203 and 101 therefore go to
	/// child 0 = 101 and child 1 = 203. Each grid needs at least as many children as ids at its
	/// depth, and ids deeper than the last grid are not shown.
	/// </summary>
	private void UpdateTree(){
		LeaderCard card = LeaderCardMgr.Instance.GetCardById(mSelectCardId);
		Dictionary<int, int> configTree = card.InitConfigTree();
		
		dict.Clear();
		
		GameConfig.PropGenius pg = GameConfig.Prop.propGenius;
		
		int rows = treeGrid.Count;
		for(int j=0; j<rows; j++){
			List<int> configIdList = new List<int>();
			foreach(KeyValuePair<int, int> kv in configTree){
				GameConfig.GeniusData data = pg.Get(kv.Value);
				if(data.Depth == j){
					configIdList.Add(kv.Value);
				}
			}

			configIdList.Sort();
			int k = 0;
			UIGrid columnGrid = treeGrid[j];
			foreach(int configId in configIdList){
				Transform tItem = columnGrid.GetChild(k);
				LeaderCardGeniusUpgrade geniusUpgrade = tItem.gameObject.GetComponent<LeaderCardGeniusUpgrade>();
				// UpdateView may call HighlightParentTail, which reads dict while it is still
				// being filled. A prerequisite's tail is therefore lit only if its node was
				// registered earlier, at a lower depth or earlier in this row.
				geniusUpgrade.UpdateView(mSelectCardId, configId);

				UIEventListener.Get(geniusUpgrade.Genius.gameObject).onClick = OnClickGeniusNode;
				
				GameConfig.GeniusData data = pg.Get(configId);
				dict[data.GroupId] = geniusUpgrade;
				k ++;
			}
		}

		BootcampStepMgr.Instance.ExecuteAll();
	}
	
	private void UpdateDescription(){
		LeaderCard card = LeaderCardMgr.Instance.GetCardById(mSelectCardId);
		
		labelHp.text = card.Hp.ToString();
		string content = card.GetSkillText();
		labelSkill.text = string.Format("[40280E]{0}[-]",content);
		// The skill text is shown only when the card has more than one genius id.
		labelSkill.gameObject.SetActive(card.GeniusData != null && card.GeniusData.Count > 1);
	}

	/// <summary>
	/// Lights the tail of the first prerequisite in CondOfGenius1 that the card has already learned
	/// and that has a node in dict, then stops.
	/// </summary>
	public void HighlightParentTail(int geniusId){
		LeaderCard card = LeaderCardMgr.Instance.GetCardById(mSelectCardId);
		List<int> idList = card.GeniusData;
		
		GameConfig.PropGenius pg = GameConfig.Prop.propGenius;
		GameConfig.GeniusData data = pg.Get(geniusId);
		int[] cond1 = data.CondOfGenius1;
		if(cond1 == null) return;

		LeaderCardGeniusUpgrade item = null;
		foreach(int condId in cond1){
			if(idList.Contains(condId)){
				GameConfig.GeniusData condData = pg.Get(condId);
				if(dict.TryGetValue(condData.GroupId, out item)){
					item.HighlightTail(true);
					break;
				}
			}
		}
	}
	
	void OnClickButtonResetGenius(GameObject go){
		// Bootcamp block 10040 can stop a reset before the confirmation box appears.
		if(BootcampMgr.Instance.CheckBlockById(10040, true)) return;
		
		LeaderCard card = LeaderCardMgr.Instance.GetCardById(mSelectCardId);
		if(card.Learned == 0){
			return;
		}
		
		ConfirmBox.Create(GameConfig.Prop.GetText(10322), OnResetLeaderCardGenius);
	}
	
	void OnResetLeaderCardGenius(){
		Loading.Begin(0.4f);
		Server.Send(NetProtocol.Server.resetXcard(mSelectCardId));
	}

	public void OpenInfoPanel(){
		LeaderCardInfoContainer container = LeaderCardInfoContainer.Instance;
		container.Init(mSelectCardId);
	}
	
	public void OnClickHelp(GameObject go){
		HintContainer.Create(GameConfig.Prop.GetText(10332));
	}
	
	/// <summary>
	/// Ignored when another card is on screen. The node is found by its UpgradeId matching the
	/// learned id, and the genius cost becomes the number of points shown flying to it.
	/// </summary>
	public void LearnGenius(int leaderCardId, int geniusId){
		if(mSelectCardId != leaderCardId){
			return;
		}
		
		LeaderCardGeniusUpgrade upgrade = null;
		foreach(LeaderCardGeniusUpgrade item in dict.Values){
			if(item.Genius.UpgradeId == geniusId){
				upgrade = item;
				break;
			}
		}
		
		if(upgrade == null){
			return;
		}
		
		GameConfig.GeniusData data = GameConfig.Prop.propGenius.Get(geniusId);
		int gain = data.Cost;
		StartCoroutine(OnLearnGenius(upgrade.Genius, gain));
	}
	
	/// <summary>
	/// Timeline: the input mask goes up, points fly for 0.8 s, and a level-up flash is added with
	/// SpinLight off. After 0.5 s the refresh is flagged and the light turns on. After another 0.5
	/// s the flash is destroyed and the mask removed.
	/// </summary>
	IEnumerator OnLearnGenius(LeaderCardGenius genius, int num){
		UIWindowManager mgr = GameObject.FindObjectOfType<UIWindowManager>();
		mgr.ShowMask();
		
		OwnSkillPoint skillPoint = GameObject.FindObjectOfType<OwnSkillPoint>();
		UISprite sourceSprite = skillPoint.GetIcon();
		
		GLog.Log("OnLearnGenius " + genius + " " + num);
		UIFlyTo.Begin(sourceSprite.gameObject, genius.gameObject,
		              "Prefabs/UI/Battle/BattleResultSkillPoint", num);
		
		yield return new WaitForSeconds(0.8f);
		
		GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Interface/Icon_Level_Up");
		GameObject flash = NGUITools.AddChild(genius.gameObject, prefab);
		Transform transFlash = flash.transform.Find("SpinLight");
		transFlash.gameObject.SetActive(false);
		
		yield return new WaitForSeconds(0.5f);
		updateNow = true;
		transFlash.gameObject.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		
		NGUITools.Destroy(flash.gameObject);
		mgr.HideMask();
	}
}
