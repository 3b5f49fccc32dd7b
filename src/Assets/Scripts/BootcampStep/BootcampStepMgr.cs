/*
 * A lazily created singleton that builds one BootcampStep per entry of
 * GameConfig.Prop.propBootcampStep. It creates a named subclass by reflection when ClassName is
 * set, and keeps the steps sorted by Id. Steps form chains through Config.Cond.LastStep, the id of
 * the preceding step: FindParent walks back along these links and FindChild finds a step naming a
 * given parent. Init restores active flags from the saved PlayerData.BootcampStep, ExecuteAll
 * stops after the first step that gets marked executed, and FinishById activates the successors of
 * a finished step. It also holds per-GameObject backups of NGUI click and press delegates, exposed
 * for use elsewhere.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 新手引导管理
public class BootcampStepMgr
{
    /// <summary>
    /// Created on first access to Instance.
    /// </summary>
    private static BootcampStepMgr instance = null;
    /// <summary>
    /// Sorted ascending by Id after construction, so that order decides which step wins in every
    /// first-match search below.
    /// </summary>
    private List<BootcampStep> data = null;

    /// <summary>
    /// OnSceneLoaded clears only this click map, not the press map.
    /// </summary>
    private Dictionary<GameObject, UIEventListener.VoidDelegate> mOnClickBackUp = new Dictionary<GameObject, UIEventListener.VoidDelegate>();
    private Dictionary<GameObject, UIEventListener.BoolDelegate> mOnPressBackUp = new Dictionary<GameObject, UIEventListener.BoolDelegate>();

    private BootcampStepMgr()
    {
        data = new List<BootcampStep>();

        GameConfig.PropBootcampStep propBootcampStep = GameConfig.Prop.propBootcampStep;

        foreach (DictionaryEntry kvp in propBootcampStep)
        {
            GameConfig.BootcampStepData bootcampStepData = (GameConfig.BootcampStepData)kvp.Value;

            // An empty ClassName yields a plain BootcampStep with base behaviour.
            if (String.IsNullOrEmpty(bootcampStepData.ClassName))
            {
                data.Add(new BootcampStep(bootcampStepData.Id));
            }
            else
            {
                // Type.GetType with a name that is not assembly-qualified searches the calling
                // assembly and mscorlib, and the type needs a public constructor taking one int.
                // If the name is not found, type is null, CreateInstance throws, and construction
                // of the manager fails.
                Type type = Type.GetType(bootcampStepData.ClassName);
                object obj = Activator.CreateInstance(type, new object[] { bootcampStepData.Id });
                data.Add((BootcampStep)obj);
            }

        }

        // Sorting makes the list order independent of the order the config table enumerates in.
        data.Sort(OnSort);
    }

    public Dictionary<GameObject, UIEventListener.VoidDelegate> OnClickBackUp
    {
        get { return mOnClickBackUp; }
    }

    public Dictionary<GameObject, UIEventListener.BoolDelegate> OnPressBackUp
    {
        get { return mOnPressBackUp; }
    }

    public static BootcampStepMgr Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new BootcampStepMgr();
            }
            return instance;
        }
    }

    public List<BootcampStep> Data
    {
        get { return data; }
    }
    private int OnSort(BootcampStep a, BootcampStep b)
    {
        // Subtraction comparer: ids 3 and 7 give -4, so smaller ids come first.
        return a.Id - b.Id;
    }

    /// <summary>
    /// Returns the first step in Id order whose condition currently holds and whose config has a
    /// positive PVE value, or null if none does. IsActive is not checked.
    /// </summary>
    public BootcampStep GetPVEItem()
    {
        foreach (BootcampStep bootcampStep in data)
        {
            if (bootcampStep.CheckCondition() && bootcampStep.Config.Cond.PVE > 0)
            {
                return bootcampStep;
            }
        }
        return null;
    }

    public BootcampStep GetItemById(int id)
    {
        foreach (BootcampStep bootcampStep in data)
        {
            if (bootcampStep.Id == id)
            {
                return bootcampStep;
            }
        }
        return null;
    }

    /// <summary>
    /// With checkPause true, it stops at the first paused step met, starting with the given one.
    /// With false, it follows LastStep links up to the step whose LastStep is 0 or less, the chain
    /// head. Example: step 12 has LastStep 8, step 8 has LastStep 5, and 8 is paused. Then
    /// FindParent(12) returns 8, while FindParent(12, false) returns 5.
    /// </summary>
    public BootcampStep FindParent(BootcampStep bootcamp, bool checkPause = true)
    {
        if (checkPause && bootcamp.Pause)
        {
            return bootcamp;
        }

        while (bootcamp.Config.Cond.LastStep > 0)
        {
            // GetItemById returns null for an unknown id and the next loop test would then throw,
            // so every positive LastStep must name an existing step.
            bootcamp = GetItemById(bootcamp.Config.Cond.LastStep);
            if (checkPause && bootcamp.Pause)
            {
                break;
            }
        }
        return bootcamp;
    }

    /// <summary>
    /// Returns the first step in Id order whose LastStep equals parentStep; if several steps share
    /// a parent, only the lowest id is found.
    /// </summary>
    public BootcampStep FindChild(int parentStep)
    {
        foreach (BootcampStep bootcampStep in data)
        {
            if (bootcampStep.Config.Cond.LastStep == parentStep)
            {
                return bootcampStep;
            }
        }
        return null;
    }

    public void Init()
    {
        foreach (BootcampStep bootcampStep in data)
        {
            bootcampStep.Init();
        }

        // Zero or less means no saved progress, so only the per-step Init results stand.
        int bootcampStep1 = PlayerData.BootcampStep;

        if (bootcampStep1 > 0)
        {
            BootcampStep one = GetItemById(bootcampStep1);
            if (one == null)
            {
                // A saved id with no matching step leaves every step as its Init set it.
                return;
            }

            // The nearest paused step at or above the saved one, or the chain head if none on the
            // way is paused.
            BootcampStep parent = FindParent(one);
            BootcampStep child = FindChild(bootcampStep1);

            // With a child and a pause, resume at the first non-omitted child after the pause
            // point and deactivate the chain head. With a child but no pause, only the Id cutoff
            // below applies. With no child, the head is deactivated.
            if (child != null)
            {
                if (one.Pause || parent.Pause)
                {
                    // When the pause point is an ancestor, resume from that ancestor's child
                    // instead of the saved step's child.
                    if (parent.Pause && !parent.Equals(one))
                    {
                        child = FindChild(parent.Id);
                    }

                    // Omitted steps are passed over by following children until a non-omitted one
                    // is found or the chain ends.
                    while (child != null && child.Omit)
                    {
                        child = FindChild(child.Id);
                    }

                    if (child != null)
                    {
                        child.IsActive = true;
                    }

                    parent = FindParent(parent, false);
                    parent.IsActive = false;
                }
            }
            else
            {
                parent = FindParent(parent, false);
                parent.IsActive = false;
            }

            // In every branch parent is now the chain head, so every step with a lower id is
            // deactivated. For example, head 20 deactivates steps 1 to 19 and leaves later ids
            // alone.
            bootcampStep1 = parent.Id;

            foreach (BootcampStep bootcampStep in data)
            {
                if (bootcampStep.Id < bootcampStep1)
                {
                    bootcampStep.IsActive = false;
                }
            }
        }
    }

    public void OnSceneLoaded()
    {
        // Only the click backups are cleared; then each active step gets OnSceneLoaded in Id
        // order.
        mOnClickBackUp.Clear();

        foreach (BootcampStep bootcampStep in data)
        {
            if (!bootcampStep.IsActive)
            {
                continue;
            }
            bootcampStep.OnSceneLoaded();
        }
    }

    public bool ExecuteAll()
    {
        bool flag = false;
        foreach (BootcampStep bootcampStep in data)
        {
            // A step runs only if its condition holds, it is active and it has not run yet.
            if (!(bootcampStep.CheckCondition() && bootcampStep.IsActive && !bootcampStep.Executed))
            {
                continue;
            }

            bootcampStep.Execute();
            // Execute may return without marking the step executed, as several subclasses do when
            // the scene is not ready; the loop then tries the next step. The first step that is
            // marked stops the loop, and true is returned.
            flag |= bootcampStep.Executed;

            if (flag)
            {
                break;
            }
        }
        return flag;
    }

    //获取达成条件的第一个可显示的成就类新手引导
    public BootcampStep GetExecutedAchievement()
    {
        foreach (BootcampStep bootcampStep in data)
        {
            if (!bootcampStep.IsActive || !bootcampStep.Executed || !bootcampStep.IsAchievement)
            {
                continue;
            }
            return bootcampStep;
        }
        return null;
    }

    // 获取达成条件的第一个可显示的新手引导
    public BootcampStep GetExecutedItem()
    {
        foreach (BootcampStep bootcampStep in data)
        {
            if (!bootcampStep.IsActive || !bootcampStep.Executed)
            {
                continue;
            }
            return bootcampStep;
        }
        return null;
    }

    // 根据id完成引导的新手
    public void FinishById(int id)
    {
        // Every step whose LastStep is the finished id is activated, not just the first. Steps
        // waiting for a script stay idle; the others run at once if their condition holds.
        foreach (BootcampStep bootcampStep in data)
        {
            GameConfig.BootcampStepDataCond cond = bootcampStep.Config.Cond;

            if (cond.LastStep != id)
            {
                continue;
            }

            bootcampStep.IsActive = true;

            if (bootcampStep.WaitScript)
            {
                continue;
            }

            if (bootcampStep.CheckCondition())
            {
                bootcampStep.Execute();
            }
        }
    }

    public void OnDragStart(GameObject go)
    {
        // Forwards a drag start to every step that has executed, whether active or not.
        foreach (BootcampStep bootcampStep in data)
        {
            if (!bootcampStep.Executed)
            {
                continue;
            }

            bootcampStep.OnDragStart(go);
        }
    }

    /// <summary>
    /// Returns every match, possibly an empty list, never null. Leader-card steps match on active
    /// state and condition alone; put-card steps also need Config.Execute.CardId to equal cardId.
    /// </summary>
    public List<BootcampStep> GetBoocampStepPutCardById(bool isLeaderCard, int cardId)
    {
        List<BootcampStep> arr = new List<BootcampStep>();

        if (isLeaderCard)
        {
            foreach (BootcampStep bootcampStep in BootcampStepMgr.Instance.Data)
            {
                if (bootcampStep is BootcampStepPutLeaderCard && bootcampStep.IsActive && bootcampStep.CheckCondition())
                {
                    arr.Add(bootcampStep);
                }
            }
        }
        else
        {
            foreach (BootcampStep bootcampStep in BootcampStepMgr.Instance.Data)
            {
                if (bootcampStep is BootcampStepPutCard && bootcampStep.IsActive && bootcampStep.CheckCondition()
                    && bootcampStep.Config.Execute.CardId == cardId
                    )
                {
                    arr.Add(bootcampStep);
                }
            }
        }

        return arr;
    }
}
