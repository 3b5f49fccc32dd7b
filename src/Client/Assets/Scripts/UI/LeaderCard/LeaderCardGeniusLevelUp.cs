/*
 * Shows a popup that compares a leader card's current genius with the genius it would upgrade to,
 * and sends the learn request when the player commits. Instance reuses the open popup or builds a
 * new one from a prefab under the top NGUI root. Awake caches the child widgets by path,
 * UpdateView fills both sides from the genius config, and the commit click checks points and
 * prerequisites before Learn sends anything. Closing is deferred: Hide only sets invalid, and the
 * next Update scales the popup down and destroys it.
 */
using UnityEngine;
using GalaxyUtility;

public class LeaderCardGeniusLevelUp : MonoBehaviour {

	private UIButton btnCommit;
	private UILabel labelCost;
	
	private UILabel labelCurrentName;
	private UILabel labelCurrentDescription;
	private LeaderCardGenius currentLeaderCardGenius;
	
	private UILabel labelUpgradeName;
	private UILabel labelUpgradeDescription;
	private LeaderCardGenius upgradeLeaderCardGenius;
	
	protected bool invalid = false;
	protected bool destroyed = false;

	public AudioClip openSound;
	public AudioClip closeSound;

	public static LeaderCardGeniusLevelUp Instance {
		get {
			LeaderCardGeniusLevelUp container = GameObject.FindObjectOfType<LeaderCardGeniusLevelUp>();
			// A popup that is already scaling down (destroyed) is not reused, so a fresh one is
			// built; otherwise clearing invalid cancels a Hide that has not been processed yet.
			if (container == null || container.destroyed){
				container = Create();
			}else{
				container.invalid = false;
			}
			
			return container;
		}
	}
	
	private static LeaderCardGeniusLevelUp Create(){
		UIRoot uiTopRoot = NGUIHelper.GetTopRoot();
		GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/LeaderCard/Leader_Card_Genius_LevelUp");
		GameObject container = NGUITools.AddChild(uiTopRoot.gameObject, prefab);

		return container.GetComponent<LeaderCardGeniusLevelUp>();
	}

	void OnPopupScale(){
		BootcampStepMgr.Instance.ExecuteAll();
	}
	
	void Awake(){
		Transform tMainContainer = this.transform.Find("MainContainer");
		btnCommit = tMainContainer.Find("BtnCommit").GetComponent<UIButton>();
		UIEventListener.Get(btnCommit.gameObject).onClick = OnClickButtonCommit;
		
		labelCost = tMainContainer.Find("Cost").GetComponent<UILabel>();
		
		Transform tCurrent = tMainContainer.Find("Current");
		labelCurrentName = tCurrent.Find("Name").GetComponent<UILabel>();
		labelCurrentDescription = tCurrent.Find("Description").GetComponent<UILabel>();
		currentLeaderCardGenius = tCurrent.Find("Leader_Card_Genius").GetComponent<LeaderCardGenius>();
		
		Transform tUpgrade = tMainContainer.Find("Upgrade");
		labelUpgradeName = tUpgrade.Find("Name").GetComponent<UILabel>();
		labelUpgradeDescription = tUpgrade.Find("Description").GetComponent<UILabel>();
		upgradeLeaderCardGenius = tUpgrade.Find("Leader_Card_Genius").GetComponent<LeaderCardGenius>();
		
		PopupScale scale = tMainContainer.GetComponent<PopupScale>();
		scale.onPopup = new ScaleAnim.OnAnimFinished(OnPopupScale);
	}
	
	void Start(){
		NGUITools.PlaySound(openSound);
	}
	
	public void Hide(){
		this.invalid = true;
	}
	
	public void UpdateView(int cardId, int currentId, int upgradeId){
		
		
		GameConfig.PropGenius pg = GameConfig.Prop.propGenius;
		GameConfig.GeniusData data = pg.Get(currentId);
		labelCurrentName.text = data.Name;
		labelCurrentDescription.text = string.Format("{0}", ColorSkillComment(data.Comment));

		currentLeaderCardGenius.UpdateView(cardId, currentId, false);
		
		data = pg.Get(upgradeId);
		labelUpgradeName.text = data.Name;
		labelUpgradeDescription.text = string.Format("{0}", ColorSkillComment(data.Comment));
		
		upgradeLeaderCardGenius.UpdateView(cardId, upgradeId, false);

		// data now holds the upgrade genius, so the cost shown is the price of the upgrade, not of
		// the current level.
		labelCost.text = data.Cost.ToString();
	}

	/// <summary>
	/// Runs the comment through two colouring passes, one keyed on '$' with tag [9900CC] and then
	/// one keyed on '&lt;' with tag [0000FF]; the second pass works on the output of the first.
	/// </summary>
	private string ColorSkillComment(string comment){
		string result = StrUtility.ColorString(comment, '$', "[9900CC]");
		result = StrUtility.ColorString(result, '<', "[0000FF]");
		return result;
	}
	
	/// <summary>
	/// Reads the target from the upgrade-side genius widget, so UpdateView must have run first.
	/// </summary>
	void OnClickButtonCommit(GameObject go){
		int upgradeCardId = upgradeLeaderCardGenius.LeaderCardId;
		int upgradeGeniusId = upgradeLeaderCardGenius.CurrentId;
		int forbidId = upgradeLeaderCardGenius.ForbidId;
		
		LeaderCard card = LeaderCardMgr.Instance.GetCardById(upgradeCardId);
		GameConfig.GeniusData data = GameConfig.Prop.propGenius.Get(upgradeGeniusId);
		Transform tContainer = this.transform.Find("MainContainer");
		// With no config for the upgrade genius, the popup just closes.
		if(data == null){
			PopupScale.ScaleDownAndDestory(tContainer.gameObject, this.gameObject);
			return;
		}
		
		// When the current genius can be upgraded, the card must have data.Cost points. Any
		// shortfall in the player's skill points can be bought at 20 ingots each: cost 5 with 2
		// skill points gives needNum 3 and 60 ingots, confirmed through ExpendBox, which calls
		// Learn.
		if(currentLeaderCardGenius.CanUpgrade){
			if(card.Point < data.Cost){
				HintContainer.Create(GameConfig.Prop.GetText(10319));
			}else{
				int needNum = data.Cost - PlayerData.SkillPoint;
				if(needNum > 0){
					// While bootcamp block 10056 is active, buying points is refused with a hint.
					if(BootcampMgr.Instance.CheckBlockById(10056, false)){
						HintContainer.Create(GameConfig.Prop.GetText(10312));
					}else{
						int ingot = needNum * 20;
						ExpendBox.Create(GameConfig.Prop.GetText(10318, needNum, ingot), 1, ingot, Learn, null, null, null);
					}
				}else{
					Learn();
				}
			}
		}else if(card.Point < data.Cost){
			HintContainer.Create(GameConfig.Prop.GetText(10319));
		}else if(forbidId > 0){
			GameConfig.GeniusData forbidGenius = GameConfig.Prop.propGenius.Get(forbidId);
			HintContainer.Create(GameConfig.Prop.GetText(10313,forbidGenius.Name));
		}else{
			int[] cond1 = data.CondOfGenius1;
			if(cond1 != null){
				GameConfig.GeniusData geniusCond1 = GameConfig.Prop.propGenius.Get(cond1[0]);
				HintContainer.Create(GameConfig.Prop.GetText(10311, geniusCond1.Name));
			}
		}
	}
	
	/// <summary>
	/// Recomputes the shortfall at call time. If points must be bought, it checks ingots and stops
	/// early when CheckIngot fails. Otherwise the buySkillPoint request is sent before the learn
	/// request, so the purchase goes out first.
	/// </summary>
	void Learn(){
		int upgradeCardId = upgradeLeaderCardGenius.LeaderCardId;
		int upgradeGeniusId = upgradeLeaderCardGenius.CurrentId;
		GameConfig.GeniusData data = GameConfig.Prop.propGenius.Get(upgradeGeniusId);
		
		int needNum = data.Cost - PlayerData.SkillPoint;
		if(needNum > 0){
			int ingot = needNum * 20;
			if (!PlayerData.CheckIngot(ingot, this.gameObject)){
				return;
			}
			Server.Send(NetProtocol.Server.buySkillPoint(needNum));
		}
		
		Loading.Begin(0.4f);
		Transform tUpgrade = this.transform.FindChild("MainContainer");
		Server.Send(NetProtocol.Server.learn(upgradeCardId, upgradeGeniusId));
		PopupScale.ScaleDownAndDestory(tUpgrade.gameObject, this.gameObject);
	}

	void Update(){
		if (invalid && !destroyed){
			// destroyed makes this run once, and it also makes Instance build a new popup rather
			// than return this one.
			PopupScale.ScaleDownAndDestory(this.transform.FindChild("MainContainer").gameObject, this.gameObject);
			NGUITools.PlaySound(closeSound);
			destroyed = true;
		}		
	}
}
