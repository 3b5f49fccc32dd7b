/*
 * Shows a popup listing the rewards earned by quick-finishing an elite stage a number of times.
 * The Instance getter reuses a live popup found in the scene, or loads the prefab and adds it
 * under the top NGUI root. Callers then pass the stage id and finish count to Init, which fills in
 * the title and the reward grid. Closing is deferred: Hide and the confirm button only set a flag,
 * and the next Update starts the scale-down, plays the close sound and marks the popup destroyed,
 * so later Instance calls build a fresh one.
 */
using UnityEngine;

public class EliteQuickFinishReward : MonoBehaviour {
    public AudioClip openSound;
    public AudioClip closeSound;

    /// <summary>
    /// invalid means a close was requested; destroyed means the close animation has begun and this
    /// instance must not be handed out again.
    /// </summary>
    protected bool invalid = false;
    protected bool destroyed = false;

    private int eliteStage = 0;
    private int finishNum = 0;
    public static EliteQuickFinishReward Instance
    {
        get
        {
            EliteQuickFinishReward instance = FindObjectOfType<EliteQuickFinishReward>();
            // A popup that is already closing (destroyed set) is replaced with a new one rather
            // than reused.
            if (instance == null || instance.destroyed)
            {
                instance = Create();
            }
            else
            {
                // Reusing a live popup cancels any pending Hide so it stays open.
                instance.invalid = false;
            }
            return instance;
        }
    }

    private static EliteQuickFinishReward Create()
    {
        UIRoot topRoot = NGUIHelper.GetTopRoot();
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/PVE/Elite_QuickFinish_Reward");
        GameObject go = NGUITools.AddChild(topRoot.gameObject, prefab);
        return go.GetComponent<EliteQuickFinishReward>();
    }

    //--------------------------------------------------------------
    private void Awake()
    {
        {
            // Awake runs when the prefab is added, so the confirm button is wired before Init is
            // called.
            GameObject go = transform.Find("MainContainer/ButtonConfirm").gameObject;
            UIEventListener.Get(go).onClick = onButtonConfirmClick;
        }
    }

    public void Hide()
    {
        invalid = true;
    }

    public void Init(int stage, int num)
    {
        eliteStage = stage;
        finishNum = num;

        UpdateView();
    }

    private void Start()
    {
        NGUITools.PlaySound(openSound);
    }

    private void Update()
    {
        if (invalid && !destroyed)
        {
            // Setting destroyed right after this makes the close run once, even though invalid
            // stays true.
            PopupScale.ScaleDownAndDestory(transform.FindChild("MainContainer").gameObject, gameObject);
            NGUITools.PlaySound(closeSound);
            destroyed = true;
        }
    }

    private void onButtonConfirmClick(GameObject go)
    {
        Hide();
    }

    private void UpdateView()
    {
        GameConfig.StageData stageData = GameConfig.Prop.propStage.Get(eliteStage);
        // An unknown stage id leaves the title and grid as they are in the prefab.
        if (stageData == null) { return; }

        GameObject objTitle = transform.Find("MainContainer/Title").gameObject;
        // The localized title is used as a format string, with the stage name as {0} and the
        // finish count as {1}.
        objTitle.GetComponent<UILabel>().text = string.Format(Localization.Get(objTitle.GetComponent<UILocalize>().key), stageData.Name, finishNum);

        UIGrid rewardGrid = transform.Find("MainContainer/Reward").GetComponent<UIGrid>();

        GameObject prefabMoneyReward = Resources.Load<GameObject>("Prefabs/UI/Reward/Money_Reward");

        GameConfig.StageDataReward rewardInfo = stageData.Reward2;

        // Each positive per-finish amount adds one entry showing that amount times finishNum. For
        // example, Coin 50 with finishNum 3 shows 150. Zero or negative amounts add nothing.
        if (rewardInfo.Coin > 0)
        {
            MoneyReward go = NGUITools.AddChild(rewardGrid.gameObject, prefabMoneyReward).GetComponent<MoneyReward>();
            go.UpdateView((int)PowerType.COIN, rewardInfo.Coin * finishNum);
        }

        if (rewardInfo.Ingot > 0)
        {
            MoneyReward go = NGUITools.AddChild(rewardGrid.gameObject, prefabMoneyReward).GetComponent<MoneyReward>();
            go.UpdateView((int)PowerType.INGOT, rewardInfo.Ingot * finishNum);
        }

        if (rewardInfo.SkillPoint > 0)
        {
            MoneyReward go = NGUITools.AddChild(rewardGrid.gameObject, prefabMoneyReward).GetComponent<MoneyReward>();
            // Skill points go through the MoneyReward.Type overload rather than a PowerType cast.
            go.UpdateView(MoneyReward.Type.SkillPoint, rewardInfo.SkillPoint * finishNum);
        }

        if (rewardInfo.Fragment > 0)
        {
            MoneyReward go = NGUITools.AddChild(rewardGrid.gameObject, prefabMoneyReward).GetComponent<MoneyReward>();
            go.UpdateView((int)PowerType.FRAGMENT, rewardInfo.Fragment * finishNum);
        }

        if (rewardInfo.BlackDiamond > 0)
        {
            MoneyReward go = NGUITools.AddChild(rewardGrid.gameObject, prefabMoneyReward).GetComponent<MoneyReward>();
            go.UpdateView((int)PowerType.DIAMOND, rewardInfo.BlackDiamond * finishNum);
        }

        if (rewardInfo.Soul > 0)
        {
            MoneyReward go = NGUITools.AddChild(rewardGrid.gameObject, prefabMoneyReward).GetComponent<MoneyReward>();
            go.UpdateView((int)PowerType.SOUL, rewardInfo.Soul * finishNum);
        }

        // This asks the grid to lay out the newly added reward entries.
        rewardGrid.repositionNow = true;
    }
}
