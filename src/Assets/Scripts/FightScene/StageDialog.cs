/**
 * 关卡剧情对话
 */
using UnityEngine;
using System.Collections.Generic;

public class StageDialog : MonoBehaviour
{

    /// <summary>
    /// 类型
    /// </summary>
    public enum DialogType
    {
        /// <summary>
        /// Each value except BATTLE_SKILL picks one id list from the stage's Dialog config.
        /// BATTLE_SKILL has no list here, so Play finishes at once.
        /// </summary>
        BEFORE_BATTLE = 0,
        BEFORE_WIN = 1,
        BEFORE_LOSE = 2,
        AFTER_WIN = 3,
        AFTER_LOSE = 4,
        BATTLE_SKILL = 5
    }
 
    public delegate void OnDialogFinished();
    /// <summary>
    /// This single shared callback is replaced by every Play call, so only the latest caller is
    /// notified when a dialog ends.
    /// </summary>
    public OnDialogFinished onDialogFinished;

    private static StageDialog instance;
    /// <summary>
    /// Finds a StageDialog already in the scene, or creates one on a new GameObject, and caches the
    /// result.
    /// </summary>
    public static StageDialog Instance
    {
        get
        {
            if (null == instance)
            {
                instance = GameObject.FindObjectOfType<StageDialog>();
            }
            if (null == instance)
            {
                GameObject go = new GameObject("StageDialog");
                instance = go.AddComponent<StageDialog>();
            }
            return instance;
        }
    }
    
	/// <summary>
	/// Plays one dialog id. With isTargetLevel false nothing is shown and the callback runs
	/// synchronously before Play returns. Otherwise DialogContainer plays the list and reports back
	/// through onScriptDialogFinished.
	/// </summary>
	public static void Play(int dialogId, bool isTargetLevel, OnDialogFinished finishFuc)
	{
		Instance.onDialogFinished = finishFuc;
        if (!isTargetLevel)
        {
            if (Instance.onDialogFinished != null)
            {
                Instance.onDialogFinished();
            }
            return;
        }
		List<int> dialogIds = new List<int>();
		dialogIds.Add (dialogId);
		DialogContainer container = DialogContainer.Instance;
		container.Init(dialogIds);
		container.onDialogFinished = Instance.onScriptDialogFinished;
	}

    /// <summary>
    /// Looks up the stage's Dialog config and picks the list for type. A missing stage or Dialog,
    /// isTargetLevel false, a null list or an empty list all call the callback immediately. For
    /// example, AFTER_WIN with WinAfter null sets noDialog.
    /// </summary>
    public static void Play(int stageId, bool isTargetLevel, DialogType type, OnDialogFinished finishFuc)
    {
        GameConfig.StageData config = GameConfig.Prop.propStage.Get(stageId);
        GameConfig.StageDataDialog configDialog = null;
        if (null != config)
        {
            configDialog = config.Dialog;
        }
        Instance.onDialogFinished = finishFuc;
        if (null == configDialog || !isTargetLevel)
        {
            if (Instance.onDialogFinished != null)
            {
                Instance.onDialogFinished();
            }
            return;
        }
        
        List<int> dialogIds = null;
        bool noDialog = false;
        switch (type)
        {
            case DialogType.BEFORE_BATTLE:
                if (null == configDialog.FightBefore)
                {
                    noDialog = true;
                    break;
                }
                // new List<int> copies the config array, so the config's own array isn't handed to
                // the container.
                dialogIds = new List<int>(configDialog.FightBefore);
                break;
            case DialogType.BEFORE_WIN:
                if (null == configDialog.WinBefore)
                {
                    noDialog = true;
                    break;
                }
                dialogIds = new List<int>(configDialog.WinBefore);
                break;
            case DialogType.BEFORE_LOSE:
                if (null == configDialog.LoseBefore)
                {
                    noDialog = true;
                    break;
                }
                dialogIds = new List<int>(configDialog.LoseBefore);
                break;
            case DialogType.AFTER_WIN:
                if (null == configDialog.WinAfter)
                {
                    noDialog = true;
                    break;
                }
                dialogIds = new List<int>(configDialog.WinAfter);
                break;
            case DialogType.AFTER_LOSE:
                if (null == configDialog.LoseAfter)
                {
                    noDialog = true;
                    break;
                }
                dialogIds = new List<int>(configDialog.LoseAfter);
                break;
            case DialogType.BATTLE_SKILL: break;
            default:break;
        }
        // Reaches the callback for BATTLE_SKILL and unknown types too, since dialogIds stays null
        // for them.
        if (null == dialogIds || dialogIds.Count == 0 || noDialog)
        {
            if (Instance.onDialogFinished != null)
            {
                Instance.onDialogFinished();
            }
        }
        else
        {
            List<int> dialogList = new List<int>(dialogIds);
            DialogContainer container = DialogContainer.Instance;
            container.Init(dialogList);
            container.onDialogFinished = Instance.onScriptDialogFinished;
        }
    }

	/// <summary>
	/// Reads onDialogFinished when the dialog ends rather than when Play ran, so a later Play call
	/// in between changes who is notified.
	/// </summary>
	private void onScriptDialogFinished()
	{        
        if (onDialogFinished != null)
		{
			onDialogFinished();
		}
	}
}
