/*
 * Runs the tutorial guide steps of the training level. Each BootcampStep reads its configuration
 * row by id. Init decides whether the step starts active and which finish actions it waits for. On
 * scene load, CheckCondition gates Execute. Execute finds a tagged UI object, focuses a cover or
 * hints on it, and swaps that object's click or press listeners for the step's own handlers,
 * saving the old ones in BootcampStepMgr's backup dictionaries. Once every tracked action is done,
 * Finish and OnFinish restore those listeners and record progress. The subclasses adapt the flow
 * to battle: bubble hints on heroes and card details, and waiting for earlier card-placing steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Sockets;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.XPath;
using ICSharpCode.SharpZipLib.Zip;

// 训练关流程
public class BootcampStep
{
    /// <summary>
    /// Key into GameConfig.Prop.propBootcampStep; Config looks the row up again on every access
    /// instead of caching it.
    /// </summary>
    protected int mId;
    /// <summary>
    /// Handle returned by ArrowHint.Create. HideHint looks the hint up by this id, so it must be
    /// stored before HideHint can hide the arrow.
    /// </summary>
    protected int mArrowHintId;
    /// <summary>
    /// Handle returned by FingerPoint.Create. ShowHint sets it only when the step waits for a
    /// click.
    /// </summary>
    protected int mFingerPointId;
    /// <summary>
    /// Handle returned by FingerSlide.Create. ShowHint sets it only for an Up or Down slide.
    /// </summary>
    protected int mFingerSlideId;
    protected bool mIsActive = false;
    /// <summary>
    /// Set only by Execute when it froze the camera. Skip and Finish re-enable movement only when
    /// this is true, so they never re-enable a camera this step did not freeze.
    /// </summary>
    protected bool mDisableMovement = false;
    protected bool mExecuted = false;
    protected UIWidget mTarget = null;
    /// <summary>
    /// One flag per configured finish action ("OnClick", "OnDrag", "OnPress", "Scene"). CheckFinish
    /// needs every flag true, so an empty table counts as finished at once.
    /// </summary>
    protected Dictionary<string, bool> finishCheckTable = new Dictionary<string, bool>();
    /// <summary>
    /// RealTime.time when the target was pressed down; OnPressTarget compares the release time
    /// against it to measure the hold.
    /// </summary>
    protected float mPressTm = 0f;

    /// <summary>
    /// The object Execute hooked. Skip restores listeners on it, and BootcampStepBubbleCardDetail
    /// reassigns it to the card display.
    /// </summary>
    public GameObject FoundTarget;

    public BootcampStep(int id)
    {
        mId = id;
    }

    public int Id
    {
        get { return mId; }
    }

    /// <summary>
    /// True for one-off unlock steps. These are kept out of the normal stage flow: Init leaves them
    /// inactive, and CheckCondition and OnFinish treat them differently.
    /// </summary>
    public bool IsAchievement
    {
        get { return Config.IsOnce; }
    }

    public bool IsActive
    {
        get { return mIsActive; }
        set { mIsActive = value; }
    }

    public bool Executed
    {
        get { return mExecuted; }
        set { mExecuted = value; }
    }

    public GameConfig.BootcampStepData Config
    {
        get { return GameConfig.Prop.propBootcampStep.Get(mId); }
    }

    /// <summary>
    /// When true, OnSceneLoaded passes its condition check but does not call Execute for this step.
    /// </summary>
    public virtual bool WaitScript
    {
        get { return Config.Cond.WaitScript > 0; }
    }

    public bool Pause
    {
        get { return Config.Pause > 0; }
    }

    public bool Omit
    {
        get { return Config.Omit > 0; }
    }

    /// <summary>
    /// A Repeat value above zero keeps the step active after Finish or Skip, so it can run again.
    /// </summary>
    public bool IsRepeat
    {
        get { return Config.Finish.Repeat > 0; }
    }

    public bool NoCover
    {
        get { return Config.Execute.NoCover > 0; }
    }

    public bool NoSkip
    {
        get { return Config.Execute.NoSkip > 0; }
    }

    // 注意：进入训练关时初始化
    public virtual void Init()
    {
        // Init starts from active and not executed, and each following rule can only switch the
        // step off.
        GameConfig.BootcampStepDataCond stepCond = Config.Cond;
        mIsActive = true;
        mExecuted = false;

        // 通关关卡后开启对应的训练关步骤
        int stage = PlayerData.Stage;
        // Stage ids above 1000 are compared with elite progress instead of normal progress. For
        // example, a condition of 1003 reads PlayerData.EliteStage.
        if (stepCond.Stage > 1000)
        {
            stage = PlayerData.EliteStage;
        }

        // A step whose stage the player has already passed starts inactive. For example, condition
        // stage 5 with PlayerData.Stage 7 gives 5 < 7, so the step is off.
        if (stepCond.Stage < stage)
        {
            mIsActive = false;
        }

        // 通关上一训练关步骤后开启
        if (stepCond.LastStep > 0)
        {
            // Any step chained after another step starts inactive; Init never switches it back on.
            mIsActive = false;
        }

        // 功能解锁任务单独计算，不受通关流程影响
        if (IsAchievement)
        {
            mIsActive = false;
        }

        // 标记结束条件（只限于点击，拖拽，按压）
        GameConfig.BootcampStepDataFinish stepFinish = Config.Finish;
        // Each configured finish action gets a false flag. Calling Init again re-arms the step
        // because it resets these flags.
        if (stepFinish.OnClick > 0)
        {
            finishCheckTable["OnClick"] = false;
        }

        if (stepFinish.OnDrag > 0)
        {
            finishCheckTable["OnDrag"] = false;
        }

        if (stepFinish.OnPress > 0)
        {
            finishCheckTable["OnPress"] = false;
        }

        if (!string.IsNullOrEmpty(stepFinish.LoadedScene))
        {
            finishCheckTable["Scene"] = false;
        }

        if (mIsActive)
        {
            GLog.Log(string.Format("BootcampStep {0} Active", Config.Id));
        }
    }

    // 注意：执行下一个训练关步骤前检验条件（仅对执行时有效）
    public virtual bool CheckCondition()
    {
        // Checks run in order, and the first unmet one returns false.
        GameConfig.BootcampStepDataCond condition = Config.Cond;

        // 没到指定场景
        if (!string.IsNullOrEmpty(condition.Scene) && condition.Scene != Application.loadedLevelName)
        {
            return false;
        }

        // 未通过指定关卡
        if (condition.Stage > 0)
        {
            int stage = PlayerData.Stage;
            if (condition.Stage > 1000)
            {
                stage = PlayerData.EliteStage;
            }

            // Example with condition stage 5: an unlock step passes at progress 5, 6 or higher,
            // while a normal step passes only at exactly 5.
            if (IsAchievement)
            {
                // 功能解锁任务单独计算，不受通关流程影响
                if (stage < condition.Stage)
                {
                    return false;
                }
            }
            else
            {
                if (stage != condition.Stage)
                {
                    return false;
                }
            }
        }

        // 不在指定PVE关卡
        int fieldId = Battle.Instance.FieldId;
        if (condition.PVE > 0)
        {
            if (!Battle.Instance.IsPVE ||
                fieldId != condition.PVE)
            {
                return false;
            }
        }

        // 不在指定PVP关卡
        if (condition.PVP != null)
        {
            if (Battle.Instance.ModeId != (int)BattleMode.Pvp)
            {
                return false;
            }

            List<int> pvpFields = new List<int>(condition.PVP);

            if (!pvpFields.Contains(fieldId))
            {
                return false;
            }
        }

        // 角色未达到指定等级
        if (condition.Level > 0)
        {
            if (PlayerData.Level < condition.Level)
            {
                return false;
            }
        }

        // Only unlock steps also wait for the previous step's achievement. If that step has no
        // achievement configured (0), this check passes.
        if (IsAchievement)
        {
            BootcampStepMgr bootcampMgr = BootcampStepMgr.Instance;
            AchievementMgr achievementMgr = AchievementMgr.Instance;

            int lastStepId;

            // 完成上一个通用关卡任务
            lastStepId = condition.LastStep;
            if (lastStepId > 0)
            {
                int achievementId = bootcampMgr.GetItemById(lastStepId).Config.Finish.Achievement;
                if (achievementId > 0 && !achievementMgr.HasFinishedById(achievementId))
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Candidates come from the configured tag. The first nonzero filter wins, in the order CardId,
    /// ItemId, GeniusId, GoodsId. With no filter set, the first candidate that has a 3D or 2D
    /// collider is taken. If nothing matches, the result is null.
    /// </summary>
    public virtual GameObject FindTarget()
    {
        GameConfig.BootcampStepDataExecute stepExec = Config.Execute;
        List<GameObject> goList = NGUIHelper.GetGameObjectsByTag(stepExec.Target);

        if (goList.Count == 0)
            return null;

        // For a card id, normal card shortcuts are searched first, then equipment-making
        // selections. Either search returns the first match in tag-list order.
        if (stepExec.CardId > 0)
        {
            foreach (GameObject go in goList)
            {
                UIShortcutCard shortcut = go.GetComponentInChildren<UIShortcutCard>();
                if (shortcut != null && shortcut.BaseId == stepExec.CardId)
                {
                    return go;
                }
            }

            foreach (GameObject go in goList)
            {
                UIShortcutMakeEquipSelect shortcut = go.GetComponentInChildren<UIShortcutMakeEquipSelect>();
                if (shortcut != null && shortcut.CardId == stepExec.CardId)
                {
                    return go;
                }
            }
            return null;
        }
        else if (stepExec.ItemId > 0)
        {
            foreach (GameObject go in goList)
            {
                UIShortcutItem shortcut = go.GetComponentInChildren<UIShortcutItem>();
                if (shortcut != null && shortcut.ItemId == stepExec.ItemId)
                {
                    return go;
                }
            }
            return null;
        }
        else if (stepExec.GeniusId > 0)
        {
            foreach (GameObject go in goList)
            {
                LeaderCardGenius shortcut = go.GetComponent<LeaderCardGenius>();
                if (shortcut != null && shortcut.UpgradeId == stepExec.GeniusId)
                {
                    return go;
                }
            }
            return null;
        }
        else if (stepExec.GoodsId > 0)
        {
            foreach (GameObject go in goList)
            {
                GoodsBase shortcut = go.GetComponent<GoodsBase>();
                if (shortcut != null && shortcut.GoodsId == stepExec.GoodsId)
                {
                    return go;
                }
            }
            return null;
        }
        else
        {
            foreach (GameObject go in goList)
            {
                // Objects without any collider cannot receive NGUI input, so they are passed over.
                if (go.collider == null && go.collider2D == null)
                {
                    continue;
                }
                return go;
            }
        }

        return null;
    }

    // 注意：调用前判断条件 CheckCondition()
    public virtual void Skip()
    {
        // Skip abandons a running step. Listeners are restored only on FoundTarget, drag is
        // re-enabled on every backed-up object, and then both backup dictionaries are emptied.
        mExecuted = false;

        // 需要重复执行，包含强制指引和点击弹出
        if (Config.Finish.Repeat == 0)
        {
            mIsActive = false;
        }

        BootcampStepMgr mgr = BootcampStepMgr.Instance;

        GameObject foundGo = FoundTarget;
        if (foundGo != null)
        {
            if (mgr.OnClickBackUp.ContainsKey(foundGo))
            {
                UIEventListener.Get(foundGo).onClick = mgr.OnClickBackUp[foundGo];
            }

            if (mgr.OnPressBackUp.ContainsKey(foundGo))
            {
                UIEventListener.Get(foundGo).onPress = mgr.OnPressBackUp[foundGo];
            }
        }

        // Execute disabled UIDragDropItem on the hooked objects, so drag is turned back on for
        // each one still alive.
        foreach (GameObject go in mgr.OnClickBackUp.Keys)
        {
            if (go != null)
            {
                UIDragDropItem comp = go.GetComponent<UIDragDropItem>();
                if (comp != null)
                {
                    comp.enabled = true;
                }
            }
        }

        foreach (GameObject go in mgr.OnPressBackUp.Keys)
        {
            if (go != null)
            {
                UIDragDropItem comp = go.GetComponent<UIDragDropItem>();
                if (comp != null)
                {
                    comp.enabled = true;
                }
            }
        }

        // The backups are cleared here so a later Execute can Add the same objects again;
        // Dictionary.Add throws on a duplicate key.
        mgr.OnClickBackUp.Clear();
        mgr.OnPressBackUp.Clear();

        // Without a cover, only the hints are hidden. With a cover, reversing it starts HideHint
        // through the onStartPlayReverse callback that Execute set.
        if (NoCover)
        {
            HideHint();
        }
        else
        {
            UIFocusCoverContainer container = Object.FindObjectOfType<UIFocusCoverContainer>();
            if (container != null)
            {
                container.Play(false);
            }
        }

        NaviCameraController camera = Object.FindObjectOfType<NaviCameraController>();
        if (camera != null && mDisableMovement)
        {
            mDisableMovement = false;
            camera.EnableMovement(true);
        }
    }

    public virtual void Execute()
    {
        // With no target found, Execute returns early and mExecuted stays false, so the next
        // OnSceneLoaded tries again.
        GameObject go = FindTarget();
        if (go == null)
        {
            return;
        }

        GLog.Log(string.Format("<color=orange>BootcampStep {0} Executed, Target.Name={1} </color>", Id, go.name));
        // The first UIWidget under the target is what the cover focuses on and what the hints
        // anchor to.
        mTarget = go.GetComponentInChildren<UIWidget>();

        NaviCameraController camera = Object.FindObjectOfType<NaviCameraController>();
        if (camera != null)
        {
            mDisableMovement = true;
            camera.EnableMovement(false);
        }

        RolledCards card = Object.FindObjectOfType<RolledCards>();
        if (card != null)
        {
            card.EnableRoll(false);
        }

        if (NoCover)
        {
            ShowHint();
        }
        else
        {
            // Cover sequence: playing forward ends in ShowHint, starting the reverse hides the
            // hints, and finishing the reverse hides the container.
            UIFocusCoverContainer container = UIFocusCoverContainer.Instance;
            container.onFinishPlayForward = ShowHint;
            container.onStartPlayReverse = HideHint;
            container.onFinishPlayReverse = container.Hide;

            container.SetSkipVisible(!NoSkip);

            // oneShot removes the Skip callback after its first call, so repeated Executes do not
            // stack Skip handlers on the skip button.
            EventDelegate callback = new EventDelegate(Skip);
            callback.oneShot = true;
            EventDelegate.Add(container.onClickButtonSkip, callback);

            container.FocusOn(mTarget);
            container.SetToSource();
            container.Play(true);
        }

        mExecuted = true;
        // If both press and click are configured, press wins. On each Collider2D under the target,
        // the existing onClick is cloned into the backups and removed, so a press cannot trigger
        // the normal click action. OnPressTarget is then appended and dragging is disabled.
        if (finishCheckTable.ContainsKey("OnPress"))
        {
            Collider2D[] colliderList = go.GetComponentsInChildren<Collider2D>();
            foreach (Collider2D col in colliderList)
            {
                UIEventListener listener = col.GetComponent<UIEventListener>();
                if (listener != null)
                {
                    if (listener.onClick != null)
                    {
                        BootcampStepMgr.Instance.OnClickBackUp.Add(col.gameObject, (UIEventListener.VoidDelegate)listener.onClick.Clone());
                        listener.onClick = null;
                    }
                }
                UIEventListener.Get(col.gameObject).onPress += OnPressTarget;
                UIDragDropItem dragDropItem = col.GetComponent<UIDragDropItem>();
                if (dragDropItem != null)
                {
                    dragDropItem.enabled = false;
                }
            }
        }
        else if (finishCheckTable.ContainsKey("OnClick"))
        {
            // Mirror of the press branch: the existing onPress is backed up and removed, and
            // OnClickTarget is appended.
            Collider2D[] colliderList = go.GetComponentsInChildren<Collider2D>();
            foreach (Collider2D col in colliderList)
            {
                UIEventListener listener = col.GetComponent<UIEventListener>();
                if (listener != null)
                {
                    if (listener.onPress != null)
                    {
                        BootcampStepMgr.Instance.OnPressBackUp.Add(col.gameObject, (UIEventListener.BoolDelegate)listener.onPress.Clone());
                        listener.onPress = null;
                    }
                }
                UIEventListener.Get(col.gameObject).onClick += OnClickTarget;
                UIDragDropItem dragDropItem = col.GetComponent<UIDragDropItem>();
                if (dragDropItem != null)
                {
                    dragDropItem.enabled = false;
                }
            }
        }

        FoundTarget = go;
        // Finish treats the step FindChild returns as the next step; it is reset to inactive and
        // not executed here.
        BootcampStep step = BootcampStepMgr.Instance.FindChild(mId);
        if (step != null)
        {
            step.IsActive = false;
            step.Executed = false;
        }
    }

    public virtual void ShowHint()
    {
        // An arrow appears only when hint text is configured, and a finger point only for click
        // steps. Slide values other than Up or Down show no slide.
        if (!string.IsNullOrEmpty(Config.Execute.Hint))
        {
            mArrowHintId = ArrowHint.Create(mTarget, Config.Execute.Hint);
        }

        if (finishCheckTable.ContainsKey("OnClick"))
        {
            mFingerPointId = FingerPoint.Create(mTarget);
        }

        switch ((GameConfig.BootcampStepSlide)Config.Execute.Slide)
        {
            case GameConfig.BootcampStepSlide.Up:
                mFingerSlideId = FingerSlide.Create(mTarget, UIWidget.Pivot.Top);
                break;
            case GameConfig.BootcampStepSlide.Down:
                mFingerSlideId = FingerSlide.Create(mTarget, UIWidget.Pivot.Bottom);
                break;
            default:
                break;
        }
    }

    public void HideHint()
    {
        // Each helper is looked up by its stored id and hidden only if the lookup finds it.
        UIFocusCoverContainer container = Object.FindObjectOfType<UIFocusCoverContainer>();
        if (container != null)
        {
            container.HideSrcTarget();
        }

        ArrowHint arrowHint = ArrowHint.GetItemById(mArrowHintId);
        if (arrowHint != null)
        {
            arrowHint.Hide();
        }

        FingerPoint fingerPoint = FingerPoint.GetItemById(mFingerPointId);
        if (fingerPoint != null)
        {
            fingerPoint.Hide();
        }

        FingerSlide fingerSlide = FingerSlide.GetItemById(mFingerSlideId);
        if (fingerSlide != null)
        {
            fingerSlide.Hide();
        }
    }

    //------------------------------------------------------------------
    // Execute、Finish
    //------------------------------------------------------------------

    public virtual void OnSceneLoaded()
    {
        // Before execution, a scene load is a chance to start the step. After execution, it may
        // satisfy the "Scene" finish action.
        if (!mExecuted)
        {
            // 检验条件
            if (CheckCondition())
            {
                if (!WaitScript)
                {
                    Execute();
                }
            }
        }
        else
        {
            // 检验场景结束条件
            GameConfig.BootcampStepDataFinish stepFinish = Config.Finish;
            // Only a load of exactly the configured scene counts; other scene loads leave the step
            // waiting.
            if (string.IsNullOrEmpty(stepFinish.LoadedScene) ||
                stepFinish.LoadedScene != Application.loadedLevelName)
            {
                return;
            }
            finishCheckTable["Scene"] = true;
            if (CheckFinish())
            {
                Finish();
            }
        }
    }

    public virtual void OnClickTarget(GameObject go)
    {
        // Clicks arriving while the step is inactive are ignored, and the handler stays attached.
        if (!mIsActive)
        {
            return;
        }
        finishCheckTable["OnClick"] = true;
        BootcampStepMgr mgr = BootcampStepMgr.Instance;
        // Only this object's onPress backup is restored here; the onClick backups wait for Finish
        // or Skip.
        if (mgr.OnPressBackUp.ContainsKey(go))
        {
            UIEventListener.Get(go).onPress = mgr.OnPressBackUp[go];
        }
        UIEventListener.Get(go).onClick -= OnClickTarget;

        UIFocusCoverContainer container = Object.FindObjectOfType<UIFocusCoverContainer>();
        if (container != null)
        {
            container.Play(false);
        }

        UIDragDropItem comp = go.GetComponent<UIDragDropItem>();
        if (comp != null)
        {
            comp.enabled = true;
        }

        if (CheckFinish())
        {
            Finish();
        }
    }

    public void OnPressTarget(GameObject go, bool isPress)
    {
        if (!mIsActive)
        {
            return;
        }

        // A release counts only if the hold lasted longer than Config.Finish.OnPress seconds. For
        // example, with a limit of 2, pressing at 10.0 and releasing at 12.5 gives 2.5 > 2, so the
        // step advances. Releasing at 11.5 is ignored, and the handler stays attached for the next
        // try.
        if (!isPress)
        {
            if (RealTime.time - mPressTm > Config.Finish.OnPress)
            {
                finishCheckTable["OnPress"] = true;
                BootcampStepMgr mgr = BootcampStepMgr.Instance;
                if (mgr.OnClickBackUp.ContainsKey(go))
                {
                    UIEventListener.Get(go).onClick = mgr.OnClickBackUp[go];
                }
                UIEventListener.Get(go).onPress -= OnPressTarget;

                UIFocusCoverContainer container = Object.FindObjectOfType<UIFocusCoverContainer>();
                if (container != null)
                {
                    container.Play(false);
                }

                UIDragDropItem comp = go.GetComponent<UIDragDropItem>();
                if (comp != null)
                {
                    comp.enabled = true;
                }

                if (CheckFinish())
                {
                    Finish();
                }
            }
        }
        else
        {
            mPressTm = RealTime.time;
        }
    }

    /// <summary>
    /// Drag starts are accepted only while the step is active and has a target widget.
    /// </summary>
    public void OnDragStart(GameObject go)
    {
        if (!mIsActive)
        {
            return;
        }

        if (mTarget == null)
        {
            return;
        }

        // Only a drag whose object's transform equals mTarget's, or that NGUITools.IsChild relates
        // to it, counts.
        if (!NGUITools.IsChild(go.transform, mTarget.transform) && !go.transform.Equals(mTarget.transform))
        {
            return;
        }

        finishCheckTable["OnDrag"] = true;
        UIFocusCoverContainer container = Object.FindObjectOfType<UIFocusCoverContainer>();
        if (container != null)
        {
            container.Play(false);
        }

        if (CheckFinish())
        {
            Finish();
        }
    }

    /// <summary>
    /// Every recorded finish action must be true; an empty table returns true.
    /// </summary>
    private bool CheckFinish()
    {
        foreach (KeyValuePair<string, bool> i in finishCheckTable)
        {
            if (!i.Value)
            {
                return false;
            }
        }
        return true;
    }

    public virtual void Finish()
    {
        GLog.Log(string.Format("<color=orange>BootcampStep Finish {0}</color>", mId));

        // Finish restores every saved listener, not just those on FoundTarget, and skips objects
        // that have been destroyed.
        mExecuted = false;

        // 需要重复执行，包含强制指引和点击弹出
        if (Config.Finish.Repeat == 0)
        {
            mIsActive = false;
        }

        BootcampStepMgr mgr = BootcampStepMgr.Instance;
        foreach (KeyValuePair<GameObject, UIEventListener.VoidDelegate> p in mgr.OnClickBackUp)
        {
            GameObject go = p.Key;
            if (go != null)
            {
                UIEventListener.VoidDelegate d = p.Value;
                UIEventListener.Get(go).onClick = d;
            }
        }
        mgr.OnClickBackUp.Clear();

        foreach (KeyValuePair<GameObject, UIEventListener.BoolDelegate> p in mgr.OnPressBackUp)
        {
            GameObject go = p.Key;
            if (go != null)
            {
                UIEventListener.BoolDelegate d = p.Value;
                UIEventListener.Get(go).onPress = d;
            }
        }
        mgr.OnPressBackUp.Clear();

        NaviCameraController camera = Object.FindObjectOfType<NaviCameraController>();
        if (camera != null && mDisableMovement)
        {
            mDisableMovement = false;
            camera.EnableMovement(true);
        }

        RolledCards card = Object.FindObjectOfType<RolledCards>();
        if (card != null)
        {
            card.EnableRoll(true);
        }

        BootcampStep nextStep = mgr.FindChild(mId);
        UIFocusCoverContainer cover = Object.FindObjectOfType<UIFocusCoverContainer>();

        // If the next step points at the same target, the cover is reversed and OnFinish waits for
        // the reverse to end. This replaces the container.Hide callback that Execute installed.
        // Otherwise OnFinish runs immediately.
        if (cover != null && nextStep != null &&
            nextStep.Config.Execute.Target == Config.Execute.Target &&
            nextStep.Config.Execute.CardId == Config.Execute.CardId &&
            nextStep.Config.Execute.ItemId == Config.Execute.ItemId &&
            nextStep.Config.Execute.GeniusId == Config.Execute.GeniusId &&
            nextStep.Config.Execute.GoodsId == Config.Execute.GoodsId)
        {
            cover.onFinishPlayReverse = OnFinish;
            cover.Play(false);
        }
        else
        {
            OnFinish();
        }
    }

    public virtual void OnFinish()
    {
        if (NoCover)
        {
            HideHint();
        }
        else
        {
            UIFocusCoverContainer container = Object.FindObjectOfType<UIFocusCoverContainer>();
            if (container != null)
            {
                container.Hide();
            }
        }

        BootcampStepMgr mgr = BootcampStepMgr.Instance;
        // The manager is told about the finish before progress is saved, and the achievement is
        // finished if one is configured.
        mgr.FinishById(mId);

        if (Config.Finish.Achievement > 0)
        {
            AchievementMgr.Instance.FinishById(Config.Finish.Achievement);
        }

        // 完成训练关步骤到本地和服务器
        if (Config.Finish.Repeat == 0 && !IsAchievement)
        {
            if (mgr.FindChild(mId) != null ||
                Config.Cond.PVE == 0)
            {
                // PVP过后，过滤关卡重复的部分
                PlayerData.BootcampStep = mId;
            }
        }

        // The step is sent to the server when it pauses the flow, or when it is the last one in
        // its chain outside PVE and is not an unlock step.
        if (Pause || (mgr.FindChild(mId) == null && !IsAchievement && Config.Cond.PVE == 0))
        {
            Server.Send(NetProtocol.Server.setBootcampStep(mId));
        }
    }
}

// 反生物辅助引导
public class BootcampStepAntiBiont : BootcampStep
{
    /// <summary>
    /// Phase flag. True means the first pass, which bubbles the hero picked by step.isActive; false
    /// means the second pass, which uses the opposite side. OnExecute and OnClickTarget both flip
    /// it.
    /// </summary>
    private bool mAttack = true;

    public BootcampStepAntiBiont(int id) : base(id)
    {

    }

    public override void ShowHint()
    {

    }

    /// <summary>
    /// Progress already past this id means the guide was done before, so it is not repeated.
    /// </summary>
    public override bool CheckCondition()
    {
        // 不需要重复执行
        if (PlayerData.BootcampStep > mId)
        {
            return false;
        }

        Battle battle = Battle.Instance;
        BattleStep step = battle.GetCurrentStep();
        return step != null && step.step == BattleStep.Step.ANTIBIONT;
    }

    public override void Execute()
    {
        // 不需要重复执行
        if (PlayerData.BootcampStep > mId)
        {
            return;
        }

        Battle battle = Battle.Instance;
        BattleStep step = battle.GetCurrentStep();
        if (step == null || step.step != BattleStep.Step.ANTIBIONT)
        {
            return;
        }

        BattleMain battle2D = Battle.Instance.battle2D;
        UIIntroducePanel introduce = battle2D.GetComponent<UIIntroducePanel>();
        introduce.Show(7.5f);

        base.Execute();

        // 隐藏目标遮罩上的卡牌
        mTarget.gameObject.SetActive(false);
        battle2D.StartCoroutine(OnExecute());
    }

    /// <summary>
    /// Waits frame by frame until the hero exists, then half a second, then bubbles its army node.
    /// After the attack pass it flips mAttack and restarts itself for the other side.
    /// </summary>
    private IEnumerator OnExecute()
    {
        Battle battle = Battle.Instance;
        BattleStep step = battle.GetCurrentStep();

        // 确认本次出战武将节点
        bool isActive = step.isActive;
        if (!mAttack)
        {
            isActive = !isActive;
        }

        BattleField field = battle.battleField;
        BattleHero hero = null;
        do
        {
            yield return null;
            hero = field.GetHero(isActive);
        } while (hero == null);
        yield return new WaitForSeconds(0.5f);

        string path = "RootObject/Mesh/Army";
        UIWidget.Pivot pivot = UIWidget.Pivot.BottomRight;
        int msgId = 0;
        UIShortcutCardBattle shortcut = null;

        // Message and slot-2 shortcut depend on the phase and the side. Slot 2's card supplies the
        // army mode name used in the text.
        if (mAttack)
        {
            if (isActive)
            {
                msgId = 12111;
                shortcut = Battle.Instance.battle2D.ownSlotPanel.GetShortcutBySlot(2);
            }
            else
            {
                msgId = 12109;
                shortcut = Battle.Instance.battle2D.oppSlotPanel.GetShortcutBySlot(2);
            }
        }
        else
        {
            if (!isActive)
            {
                msgId = 12112;
                shortcut = Battle.Instance.battle2D.oppSlotPanel.GetShortcutBySlot(2);
            }
            else
            {
                msgId = 12110;
                shortcut = Battle.Instance.battle2D.ownSlotPanel.GetShortcutBySlot(2);
            }
        }

        Transform target = hero.transform.FindChild(path);
        if (target != null)
        {
            BubbleHint bubble = BubbleHint.Create(target, GameConfig.Prop.GetText(msgId, GameConfig.Prop.stringTable.ArmyModeName[shortcut.Config.Args.Mode]), pivot);
            UIWidget widget = NGUITools.AddMissingComponent<UIWidget>(bubble.Main.gameObject);
            NGUITools.AddMissingComponent<PopupScale>(widget.gameObject);
            yield return new WaitForSeconds(0.5f);
        }

        if (mAttack)
        {
            mAttack = !mAttack;
            field.StartCoroutine(OnExecute());
        }
        else
        {
            mTarget.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// mAttack is also flipped by OnExecute after its first pass, so whether a click re-executes or
    /// finishes depends on whether that coroutine got there first.
    /// </summary>
    public override void OnClickTarget(GameObject go)
    {
        if (mAttack)
        {
            mAttack = !mAttack;
            BubbleHint.Clear();
            Execute();
        }
        else
        {
            base.OnClickTarget(go);
        }
    }
}

// 卡牌上阵第一回合弹出卡牌信息引导
public class BootcampStepBattleHeroInfo : BootcampStepNoSkip
{
    public BootcampStepBattleHeroInfo(int id) : base(id)
    {

    }

    public override void ShowHint()
    {

    }

    /// <summary>
    /// Besides the base checks, the card in own slot 2 must have the id given in Config.Value.
    /// </summary>
    public override bool CheckCondition()
    {
        if (base.CheckCondition())
        {
            Battle battle = Battle.Instance;
            UIShortcutCardBattle shortcut = battle.battle2D.ownSlotPanel.GetShortcutBySlot(2);
            if (shortcut == null)
            {
                return false;
            }
            if (shortcut.CardId != Config.Value)
            {
                return false;
            }
            return true;
        }
        return false;
    }

    public override void Execute()
    {
        UIIntroducePanel introduce = Object.FindObjectOfType<UIIntroducePanel>();
        introduce.Show(9f);

        base.Execute();

        // 隐藏目标遮罩上的卡牌
        mTarget.gameObject.SetActive(false);

        Battle battle = Battle.Instance;
        BattleField field = battle.battleField;
        field.StartCoroutine(OnExecute());
    }

    /// <summary>
    /// Bubbles each visible stat node of the own hero in turn, half a second apart, then shows the
    /// covered card again.
    /// </summary>
    private IEnumerator OnExecute()
    {
        Battle battle = Battle.Instance;
        BattleField field = battle.battleField;

        BattleHero hero = null;
        do
        {
            yield return null;
            hero = field.GetHero(true);
        } while (hero == null);
        yield return new WaitForSeconds(0.5f);

        string[] list = new string[] { "RootObject/Hp", "RootObject/Attack", "RootObject/Defense" };
        UIWidget.Pivot[] pivots = new UIWidget.Pivot[] { UIWidget.Pivot.BottomLeft, UIWidget.Pivot.BottomRight, UIWidget.Pivot.TopRight };
        int[] msgs = new int[] { 12115, 12117, 12118 };

        int count = 0;
        for (int i = 0; i < list.Length; i++)
        {
            string path = list[i];
            Transform target = hero.transform.FindChild(path);
            if (target.gameObject.activeInHierarchy)
            {
                count++;
            }
        }

        // When fewer than three stat nodes are visible, the first two message ids are replaced.
        // For example, with defense hidden, count is 2, so Hp shows 12116, Attack shows 12120, and
        // defense gets no bubble.
        if (count < msgs.Length)
        {
            msgs[0] = 12116;
            msgs[1] = 12120;
        }

        for (int i = 0; i < list.Length; i++)
        {
            string path = list[i];
            UIWidget.Pivot pivot = pivots[i];
            Transform target = hero.transform.FindChild(path);
            if (target.gameObject.activeInHierarchy)
            {
                BubbleHint bubble = BubbleHint.Create(target, GameConfig.Prop.GetText(msgs[i]), pivot);
                UIWidget widget = NGUITools.AddMissingComponent<UIWidget>(bubble.Main.gameObject);
                NGUITools.AddMissingComponent<PopupScale>(widget.gameObject);
                yield return new WaitForSeconds(0.5f);
            }
        }

        mTarget.gameObject.SetActive(true);
    }
}

// 放置第一回合的对象
public class BootcampStepBeginRound : BootcampStep
{
    public BootcampStepBeginRound(int id) : base(id)
    {

    }

    /// <summary>
    /// Skip runs only if some earlier active card-placing step is still unmet. When all of them are
    /// met, the step stays executed and waits for its own finish action.
    /// </summary>
    public override void Skip()
    {
        BattleCardSlotPanel ownSlotPanel = Battle.Instance.battle2D.ownSlotPanel;
        bool isAllExecuted = true;

        foreach (BootcampStep step in BootcampStepMgr.Instance.Data)
        {
            // 检查该战斗场景下有可能的强制放卡行动是否完成
            if (step is BootcampStepPutCard ||
                step is BootcampStepPutLeaderCard)
            {
                // Unlike Execute, this check does not call CheckCondition on the earlier steps.
                if (step.IsActive && step.Id < Id)
                {
                    if (step is BootcampStepPutCard)
                    {
                        UIShortcutCardBattle shortcut = ownSlotPanel.GetShortcutByCardId(step.Config.Execute.CardId, true);
                        if (shortcut == null)
                        {
                            isAllExecuted = false;
                        }
                    }

                    if (step is BootcampStepPutLeaderCard)
                    {
                        UIShortcutCardBattle shortcut = ownSlotPanel.GetShortcutBySlot(2);
                        if (shortcut == null || !shortcut.IsLeaderCard)
                        {
                            isAllExecuted = false;
                        }
                    }
                }
            }
        }

        if (!isAllExecuted)
        {
            base.Skip();
        }
    }

    /// <summary>
    /// Execute runs only once own slot 2 has a card. Each earlier active card-placing step whose
    /// conditions pass must also be done: its card must be on the panel, or for the leader step,
    /// slot 2 must hold a leader card. Otherwise Execute returns without acting.
    /// </summary>
    public override void Execute()
    {
        int slotIndex = 2;

        BattleCardSlotPanel ownSlotPanel = Battle.Instance.battle2D.ownSlotPanel;
        if (!ownSlotPanel.HasShortcut(slotIndex))
        {
            return;
        }

        foreach (BootcampStep step in BootcampStepMgr.Instance.Data)
        {
            // 检查该战斗场景下有可能的强制放卡行动是否完成
            if (step is BootcampStepPutCard ||
                step is BootcampStepPutLeaderCard)
            {
                if (step.IsActive && step.Id < Id && step.CheckCondition())
                {
                    if (step is BootcampStepPutCard)
                    {
                        UIShortcutCardBattle shortcut = ownSlotPanel.GetShortcutByCardId(step.Config.Execute.CardId, true);
                        if (shortcut == null)
                        {
                            return;
                        }
                    }

                    if (step is BootcampStepPutLeaderCard)
                    {
                        UIShortcutCardBattle shortcut = ownSlotPanel.GetShortcutBySlot(2);
                        if (shortcut == null || !shortcut.IsLeaderCard)
                        {
                            return;
                        }
                    }
                }
            }
        }

        base.Execute();
    }
}

// 卡牌详细信息
public class BootcampStepBubbleCardDetail : BootcampStep
{
    public BootcampStepBubbleCardDetail(int id) : base(id)
    {

    }

    public override bool CheckCondition()
    {
        // Besides the base checks, the target must currently be findable, so the step waits until
        // the card exists.
        if (base.CheckCondition())
        {
            GameObject targetGo = FindTarget();
            if (targetGo == null)
            {
                return false;
            }

            return true;
        }
        return false;
    }

    public override void OnFinish()
    {
        base.OnFinish();

        GameObject go = FoundTarget;
        // The card id is read from the original target before FoundTarget is moved to the card
        // display's main container, which then becomes the new focus.
        UIShortcutCardBattle shortcut = go.GetComponent<UIShortcutCardBattle>();

        CardDisplay cardDisplay = CardDisplay.Instance;
        FoundTarget = cardDisplay.transform.Find("MainContainer").gameObject;
        mTarget = FoundTarget.GetComponentInChildren<UIWidget>();

        cardDisplay.SetPopupScale(true);
        cardDisplay.SetPopupScaleAniTime(0.2f);
        cardDisplay.InitData(shortcut.CardId);
        cardDisplay.EnableClickBackground(false);

        cardDisplay.StartCoroutine(BubbleCardInfo(cardDisplay));
    }

    private IEnumerator BubbleCardInfo(CardDisplay cardDisplay)
    {
        GameObject go = FoundTarget;
        // The card display's collider is off while the bubbles appear, which blocks taps during
        // the sequence. It is turned back on before the manager runs ExecuteAll.
        go.collider2D.enabled = false;

        yield return new WaitForSeconds(0.5f);

        CardDetail cardDetail = cardDisplay.CardDetail;
        BubbleHint bubble = BubbleHint.Create(cardDetail.HpBg, GameConfig.Prop.GetText(12114), UIWidget.Pivot.BottomRight);
        UIWidget widget = NGUITools.AddMissingComponent<UIWidget>(bubble.Main.gameObject);
        NGUITools.AddMissingComponent<PopupScale>(widget.gameObject);

        yield return new WaitForSeconds(0.5f);

        bubble = BubbleHint.Create(cardDetail.ModeBg, GameConfig.Prop.GetText(12113), UIWidget.Pivot.BottomLeft);
        widget = NGUITools.AddMissingComponent<UIWidget>(bubble.Main.gameObject);
        NGUITools.AddMissingComponent<PopupScale>(widget.gameObject);

        yield return new WaitForSeconds(0.5f);

        go.collider2D.enabled = true;
        BootcampStepMgr.Instance.ExecuteAll();
    }
}
