/*
 * Drives a popup that shows one leader card genius entry (cost, name, coloured description) with a
 * commit button that learns it. Instance reuses a live panel in the scene or instantiates the
 * prefab under the top UI root, and UpdateView then fills the labels and picks the button text. A
 * click re-reads the ids from the embedded LeaderCardGenius and checks card points, skill points
 * and blocks, possibly offering to buy missing skill points with ingots before Learn sends the
 * requests. Hide only sets a flag; Update does the single scale-down and close sound.
 */
using GalaxyUtility;
using UtilityMethod;

using UnityEngine;

using System.Collections.Generic;
using System;

public class LeaderCardGeniusContainer : MonoBehaviour {
    UIButton btnCommit;
    private UILabel labelBtn;
    UILabel labelCost;
    UILabel labelName;
    UILabel labelDescription;
    LeaderCardGenius leaderCardGenius;

    private UILabel labelTopTips;

    protected bool invalid = false;
    protected bool destroyed = false;
    public AudioClip openSound;
    public AudioClip closeSound;

    /// <summary>
    /// A panel flagged destroyed can still be found while its scale-down animation runs, so it is
    /// replaced by a new one; a found live panel has any pending Hide cancelled.
    /// </summary>
    public static LeaderCardGeniusContainer Instance {
        get {
            LeaderCardGeniusContainer container = FindObjectOfType(typeof(LeaderCardGeniusContainer)) as LeaderCardGeniusContainer;
            if (container == null || container.destroyed) {
                container = Create();
            } else {
                container.invalid = false;
            }
            return container;
        }
    }

    /// <summary>
    /// AddMissingComponent attaches this script only if the prefab root does not already carry it.
    /// </summary>
    static LeaderCardGeniusContainer Create() {
        UIRoot uiRoot = NGUIHelper.GetTopRoot();

        // Generic prefab
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/LeaderCard/Leader_Card_Genius_Container");

        // Instantiate the prefab
        GameObject go = NGUITools.AddChild(uiRoot.gameObject, prefab);

        // Set up the container
        LeaderCardGeniusContainer container = go.AddMissingComponent<LeaderCardGeniusContainer>();

        return container;
    }

    void OnPopupScale() {
        // 引导
        BootcampStepMgr.Instance.ExecuteAll();
    }

    /// <summary>
    /// Every lookup below assumes the prefab holds MainContainer and these named children; a
    /// missing child makes Find return null and the next call throw.
    /// </summary>
    void Awake() {
        Transform mainContainer = transform.Find("MainContainer");
        btnCommit = mainContainer.Find("BtnCommit").GetComponent<UIButton>();
        UIEventListener.Get(btnCommit.gameObject).onClick = OnClickButtonCommit;
        // Takes the first UILabel found under the button as its caption.
        labelBtn = btnCommit.GetComponentInChildren<UILabel>();
        labelCost = mainContainer.Find("Cost").GetComponent<UILabel>();
        labelName = mainContainer.Find("Name").GetComponent<UILabel>();
        labelDescription = mainContainer.Find("Description").GetComponent<UILabel>();
        leaderCardGenius = mainContainer.Find("Leader_Card_Genius").GetComponent<LeaderCardGenius>();
        
        labelTopTips = mainContainer.Find("TopTips").GetComponent<UILabel>();

        PopupScale ps = mainContainer.GetComponent<PopupScale>();
        ps.onPopup = OnPopupScale;
    }

	// Use this for initialization
	void Start () {
        NGUITools.PlaySound(openSound);
	}

    public void Hide() {
        // Closing is deferred to the next Update, so Instance called in the same frame gets this
        // panel back with the flag cleared.
        invalid = true;
    }

    public void UpdateView(int cardId, int currentId, int upgradeId) {

        // An upgradeId of 0 means no upgrade, so the current entry is shown: currentId 5,
        // upgradeId 0 gives genId 5.
        int genId = upgradeId;
        if (upgradeId == 0) {
            genId = currentId;
        }

        leaderCardGenius.UpdateView(cardId, genId, false);

        GameConfig.PropGenius propG = GameConfig.Prop.propGenius;

        LeaderCard card = LeaderCardMgr.Instance.GetCardById(cardId);
        GameConfig.GeniusData data = propG.Get(genId);

        labelCost.text = data.Cost.ToString();
        labelName.text = data.Name;
        labelDescription.text = string.Format("{0}", ColorSkillComment(data.Comment));

        List<int> ids = card.GeniusData;
        // If the upgrade is already owned or absent, the button gets text 10003, the cost is
        // hidden and the top tips shown; otherwise text 10315 or 10314 depends on whether the
        // current entry is owned.
        if (ids.Contains(upgradeId) || upgradeId == 0) {
            labelBtn.text = GameConfig.Prop.GetText(10003);
            labelCost.gameObject.SetActive(false);
            labelTopTips.gameObject.SetActive(true);

        } else {
            if (ids.Contains(currentId)) {
                labelBtn.text = GameConfig.Prop.GetText(10315);
            } else {
                labelBtn.text = GameConfig.Prop.GetText(10314);
            }

            labelCost.gameObject.SetActive(true);
            labelTopTips.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Runs the comment through StrUtility.ColorString twice, first with '$' and the NGUI colour
    /// tag [9900CC], then with '&lt;' and [0000FF].
    /// </summary>
    string ColorSkillComment(string comment) {
        string tempStr = StrUtility.ColorString(comment, '$', "[9900CC]");
        return StrUtility.ColorString(tempStr, '<', "[0000FF]");
    }

    void OnClickButtonCommit(GameObject go) {

        // The ids come from the embedded genius widget, not from the UpdateView arguments.
        int cardId = leaderCardGenius.LeaderCardId;
        int upgradeId = leaderCardGenius.UpgradeId;

        LeaderCard card = LeaderCardMgr.Instance.GetCardById(cardId);
        GameConfig.GeniusData data = GameConfig.Prop.propGenius.Get(upgradeId);

        Transform mainContainer = transform.Find("MainContainer");

        // With no config entry for the upgrade id, the panel just closes.
        if (data == null) {
            PopupScale.ScaleDownAndDestory(mainContainer.gameObject, gameObject);
            return;
        }

        if (leaderCardGenius.CanUpgrade == true) {
            if (card.Point < data.Cost) {
                HintContainer.Create(GameConfig.Prop.GetText(10319));
                return;
            }
            // Missing skill points cost 20 ingots each: Cost 5 with SkillPoint 2 gives 3 missing
            // and 60 ingots, and confirming the box calls Learn.
            int needMedalCount = data.Cost - PlayerData.SkillPoint;
            if (needMedalCount > 0)
            {
                // While bootcamp block 10056 applies, buying skill points is refused with a hint.
                if (BootcampMgr.Instance.CheckBlockById(10056, false))
                {
                    HintContainer.Create(GameConfig.Prop.GetText(10312));
                    return;
                }
                int ingot = needMedalCount * 20;
                if (PlayerData.CheckIngot(ingot))
                {
                    ExpendBox.Create(
                    GameConfig.Prop.GetText(10318, needMedalCount, ingot),
                    1,
                    ingot,
                    Learn
                    );
                }
            }
            else
            {
                Learn();
            }
        } else {
            if (card.Point < data.Cost) {
                HintContainer.Create(GameConfig.Prop.GetText(10319));
                return;
            }

            // When upgrading is not possible, a forbidding entry is reported before a
            // prerequisite; if neither applies, nothing is shown.
            if (leaderCardGenius.ForbidId > 0) {
                GameConfig.GeniusData ff = GameConfig.Prop.propGenius.Get(leaderCardGenius.ForbidId);
                HintContainer.Create(GameConfig.Prop.GetText(10313, ff.Name));
                return;
            }

            // Prerequisite not reached
            int[] requirement = data.CondOfGenius1;
            if (requirement != null) {
                // Only the first prerequisite id is named in the hint.
                GameConfig.GeniusData data2 = GameConfig.Prop.propGenius.Get(requirement[0]);
                HintContainer.Create(GameConfig.Prop.GetText(10311, data2.Name));
            }
        }
    }

    /// <summary>
    /// Recomputes the shortfall from current PlayerData and sends the buySkillPoint request before
    /// the learn request, then closes the panel.
    /// </summary>
    void Learn() {
        int cardId = leaderCardGenius.LeaderCardId;
        int upgradeId = leaderCardGenius.UpgradeId;

        GameConfig.GeniusData data = GameConfig.Prop.propGenius.Get(upgradeId);

        // 不足的技能点购买
        int needMedalCount = data.Cost - PlayerData.SkillPoint;
        if (needMedalCount > 0)
        {
            int ingot = needMedalCount * 20;
            if (!PlayerData.CheckIngot(ingot, gameObject))
                return;
            Server.Send(NetProtocol.Server.buySkillPoint(needMedalCount));
        }

        Loading.Begin(0.4f);

        Transform mainContainer = transform.FindChild("MainContainer");
        Server.Send(NetProtocol.Server.learn(cardId, upgradeId));
        PopupScale.ScaleDownAndDestory(mainContainer.gameObject, gameObject);
    }

    // Update is called once per frame
    void Update() {
        // The destroyed flag keeps the close and sound to one run and makes Instance build a new
        // panel afterwards.
        if (invalid == true && destroyed == false) {
            PopupScale.ScaleDownAndDestory(transform.FindChild("MainContainer").gameObject, gameObject);
            NGUITools.PlaySound(closeSound);
            destroyed = true;
        }
    }
}
