/*
 * Marks one point on the campaign map and keeps its UI icon and arrow path in step with the
 * player's progress. Whenever the object starts or is re-enabled, it looks up its stage-reward
 * group: points without a group only control their ArrowPath, while stage points create or remove
 * their icon and derive their area index. They may also ask the scene's NaviCameraController to
 * fly to them. A static flag shared by all instances lets the arrow-path animation run the
 * tutorial steps once, in place of the camera-focus callback.
 */
using UnityEngine;
using System.Collections;

public class PVELevel : MonoBehaviour
{
    public int levelIndex;
    public int AreaIndex { get; set; }

    /// <summary>
    /// Start runs after the first OnEnable, so this flag keeps the icon from being set up twice on
    /// first activation while still refreshing it on later re-enables.
    /// </summary>
    bool mStarted;

    void Start()
    {
        InitLevelIcon(false);
        mStarted = true;
    }

    void OnEnable()
    {
        if (mStarted)
        {
            InitLevelIcon(false);
        }
    }

    public void InitLevelIcon(bool ani = false)
    {
        // Elite mode swaps in the elite progress values; the reward and target checks below read
        // whichever pair is chosen here.
        int stage = PlayerData.Stage;
        int stageRewardId = PlayerData.StageReward;
        if (PlayerData.inElite)
        {
            stage = PlayerData.EliteStage;
            stageRewardId = PlayerData.EliteStageReward;
        }

        GameConfig.StageRewardGroup srg = GameConfig.Prop.propStageReward.GetGroupByStageId(levelIndex);

        //路径点
        if (srg == null)
        {
            ArrowPath arrowPath = GetComponent<ArrowPath>();
            if (arrowPath == null)
            {
                return;
            }

            if (levelIndex > PlayerData.FightStage)
            {
                arrowPath.Show(false);
            }

            return;
        }

        //关卡点
        AreaIndex = srg.Id % 10 - 1;

        // An icon is shown only when the reward progress has reached this group's first reward id
        // and the group is not the newStageGroup.
        if ((srg.Id != PlayerData.newStageGroup) && (stageRewardId >= srg.BeginStageRewardId))
        {
            //精英副本里显示的不是Boos，不创建图标。
            if ((PlayerData.inElite) && (GameConfig.Prop.propStage.Get(levelIndex).Boss == 0))
            {
                removeLevelIcon();
            }
            else
            {
                createLevelIcon(ani);

                bool isStageRewardLevel = false;
                // The level counts as a reward level only when it has been reached and is the end
                // stage of the group that holds the current reward id.
                if (stage >= levelIndex)
                {
                    GameConfig.StageRewardGroup sg = GameConfig.Prop.propStageReward.GetGroupByRewardId(stageRewardId);
                    if (sg != null && levelIndex == sg.EndStageId)
                    {
                        isStageRewardLevel = true;
                    }
                }

                if (!ani)
                {
                    if (isTargetLevel() || isFinalLevel() || isStageRewardLevel)
                    {
                        // Animated setups never start a camera focus. Since each qualifying level
                        // starts its own, a later FocusOnLevel call cancels an earlier one through
                        // stopFocus.
                        if (PlayerData.newStageGroup == 0)
                        {
                            StartCoroutine(cameraFocusOnLevel());
                        }
                    }
                }
            }
        }
        else
        {
            removeLevelIcon();
        }

        updateArrowPath();
    }

    IEnumerator cameraFocusOnLevel()
    {
        NaviCameraController cameraController = GameObject.FindObjectOfType<NaviCameraController>();

        if (cameraController)
        {
            // The snap to the area center is instant, and the timed flight to the level starts
            // half a second later.
            cameraController.SetPositionToAreaCenter(AreaIndex);
            yield return new WaitForSeconds(0.5f);
            cameraController.FocusOnLevel(levelIndex, NGUIHelper.EventDelegate(OnFocusOnLevel));
        }
    }

    /// <summary>
    /// Static, so one level's arrow path can suppress the tutorial call made by whichever level's
    /// focus callback runs next.
    /// </summary>
    static bool blockBootcamp = false;

    void OnFocusOnLevel()
    {
        // The flag is cleared after each callback, so it suppresses ExecuteAll for one callback
        // only.
        if (!blockBootcamp)
        {
            BootcampStepMgr.Instance.ExecuteAll();
        }

        blockBootcamp = false;
    }

    void createLevelIcon(bool ani = false)
    {
        GameConfig.StageData sd = GameConfig.Prop.propStage.Get(levelIndex);

        GameObject go = GameObject.Find("LevelIconContainer");
        if (sd == null)
            return;
        string name = string.Format("LevelIcon {0}", levelIndex);
        Transform t = go.transform.FindChild(name); ;
        GameObject goIcon = null;
        // An icon is found by its child name under LevelIconContainer and reused. Only a missing
        // icon is created, from the prefab picked by the Boss value: 0 normal, 1 boss, 2 big boss,
        // anything else normal.
        if (t == null)
        {
            GameObject prefab;

            switch (sd.Boss)
            {
                case 0:
                    prefab = Resources.Load<GameObject>("Prefabs/UI/PVE/LevelIcon");
                    break;
                case 1:
                    prefab = Resources.Load<GameObject>("Prefabs/UI/PVE/LevelIconBoss");
                    break;
                case 2:
                    prefab = Resources.Load<GameObject>("Prefabs/UI/PVE/LevelIconBigBoss");
                    break;
                default:
                    prefab = Resources.Load<GameObject>("Prefabs/UI/PVE/LevelIcon");
                    break;
            }

            goIcon = NGUITools.AddChild(go, prefab);
            goIcon.name = name;
        }
        else
        {
            goIcon = t.gameObject;
        }

        PVELevelIcon pvelevelIcon = goIcon.GetComponent<PVELevelIcon>();
        pvelevelIcon.InitData(this.transform.position, levelIndex, ani);
    }

    public void removeLevelIcon()
    {
        GameObject go = GameObject.Find("LevelIconContainer");
        if (go != null)
        {
            string name = string.Format("LevelIcon {0}", levelIndex);
            Transform t = go.transform.FindChild(name);
            if (t != null)
            {
                NGUITools.Destroy(t.gameObject);
            }
        }
    }

    bool isTargetLevel()
    {
        int destLevel = PlayerData.NextStage(PlayerData.FightStage,PlayerData.inElite);

        return (levelIndex == destLevel);
    }

    bool isFinalLevel()
    {
        int nextLevelIndex = levelIndex + 1;
        // Final means the fight progress has reached this level and no stage config exists for the
        // next index.
        return (PlayerData.FightStage >= levelIndex)
            && (GameConfig.Prop.propStage.Get(nextLevelIndex) == null);
    }

    void updateArrowPath()
    {
        ArrowPath arrowPath = GetComponent<ArrowPath>();
        if (arrowPath == null)
        {
            return;
        }

        if (levelIndex > PlayerData.FightStage)
        {
            arrowPath.Show(false);
        }
        else if(levelIndex == PlayerData.newStage)
        {
            arrowPath.Show(false);
            blockBootcamp = true;
            Invoke("StartShowArrowPath", 1);
        }
        else
        {
            arrowPath.Show(true);
        }
    }


	private BootcampStep GetStageRewardBootcampStep ()
	{
		string rewardTag = "ChapterReward";

	    // Returns the first step that is active, executed, and has an execute target containing
	    // the reward tag, or null.
	    foreach (BootcampStep step in BootcampStepMgr.Instance.Data) {
	        if (step.IsActive == false || step.Executed == false)
	            continue;

	        string target =  step.Config.Execute.Target;
	        if (!string.IsNullOrEmpty(target) && target.Contains(rewardTag))
	            return step;
	    }

        return null;
	}

	void StartShowArrowPath()
    {
        ArrowPath arrowPath = GetComponent<ArrowPath>();
        // The arrow is not played while such a reward step exists. When it finishes, the map's
        // current level icon is refreshed.
        if (arrowPath != null && GetStageRewardBootcampStep() == null) {
            arrowPath.Play(0.15f, NGUIHelper.EventDelegate(GameObject.FindObjectOfType<PVEMain>().updateCurrentLevelIcon));
        }
    }
}
