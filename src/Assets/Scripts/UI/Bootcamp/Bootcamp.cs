/*
 * Gates a UI feature behind player progress, keyed by a bootcamp config id. CheckCondition
 * compares the config's stage, VIP, contest and level requirements with PlayerData, and mExecuted
 * caches the result. OnSceneEnter must run first: it gathers tagged objects into two lists, and
 * ModifyGameObject then enables and shows them when the condition holds, or disables, hides or
 * routes their clicks to OnClickBlock when it does not. CheckNotify detects the first time the
 * condition becomes true, Notify shows the configured message or dialogue and reapplies the object
 * state, and OnSceneLeave releases the lists.
 */
using UnityEngine;
using System.Collections.Generic;
using GameConfig;

public class Bootcamp
{
    private int mId;
    /// <summary>
    /// Cached result of the last condition check; ModifyGameObject and CheckNotify read it rather
    /// than re-checking.
    /// </summary>
    protected bool mExecuted = false;

    /// <summary>
    /// Objects with a UIButton tagged for enabling or disabling, kept so ModifyGameObject and
    /// OnSceneLeave can reach them without another scene search.
    /// </summary>
    private List<GameObject> mEnableList = new List<GameObject>();
    /// <summary>
    /// Objects tagged for showing or hiding, kept because FindGameObjectsWithTag skips inactive
    /// objects, so once hidden they could not be found again by tag.
    /// </summary>
    private List<GameObject> mVisibleList = new List<GameObject>();

    public Bootcamp(int id)
    {
        this.mId = id;
    }

    public int Id
    {
        get
        {
            return mId;
        }
    }

    /// <summary>
    /// Re-evaluates the condition on every read and overwrites the cache, so it can turn back to
    /// false; BootcampMgr.CheckBlockById relies on this live value.
    /// </summary>
    public virtual bool Executed
    {
        get
        {
            mExecuted = CheckCondition();
            return mExecuted;
        }
    }

    /// <summary>
    /// Looked up in propBootcamp on every access rather than stored.
    /// </summary>
    public BootcampData Config
    {
        get
        {
            return GameConfig.Prop.propBootcamp.Get(mId);
        }
    }

    public int Value
    {
        get
        {
            return this.Config.Value;
        }

    }

    /// <summary>
    /// Each requirement applies only when above zero, and all that apply must hold. A stage above
    /// 1000 is compared with EliteStage instead of Stage: with Stage 1005 and EliteStage 1003 the
    /// result is false.
    /// </summary>
    protected virtual bool CheckCondition()
    {
        BootcampDataCond cond = this.Config.Cond;
        if (cond.Stage > 0)
        {
            int stageValue = PlayerData.Stage;
            if (cond.Stage > 1000)
            {
                stageValue = PlayerData.EliteStage;
            }
            if (stageValue < cond.Stage)
            {
                return false;
            }
        }
        if (cond.VipLevel > 0 && PlayerData.VipLevel < cond.VipLevel)
        {
            return false;
        }
        if (cond.ContestLevel > 0 && PlayerData.ContestLevel < cond.ContestLevel)
        {
            return false;
        }
        if (cond.Level > 0 && PlayerData.Level < cond.Level)
        {
            return false;
        }
        return true;
    }

    private void ModifyGameObject()
    {
        string[] enableTags = null;
        string[] visibleTags = null;

        BootcampDataNotify notifyCond = this.Config.Notify;
        BootcampDataBlock disableCond = this.Config.Block;
        // A met condition takes the Notify lists and an unmet one takes the Block lists; a null
        // list leaves that kind of object alone.
        if (mExecuted)
        {
            if (notifyCond.Enable != null)
            {
                enableTags = notifyCond.Enable;
            }
            if (notifyCond.Visible != null)
            {
                visibleTags = notifyCond.Visible;
            }
        }
        else
        {
            if (disableCond.Disable != null)
            {
                enableTags = disableCond.Disable;
            }
            if (disableCond.Invisible != null)
            {
                visibleTags = disableCond.Invisible;
            }
        }

        if (enableTags != null)
        {
            foreach (string tag in enableTags)
            {
                // The lookup is given mEnableList, which OnSceneEnter fills only with objects
                // carrying a UIButton.
                GameObject[] gos = NGUIHelper.GetGameObjectsByTag(tag, mEnableList);
                foreach (GameObject go in gos)
                {
                    if (mExecuted)
                    {
                        // Unlocked: the button works again, toggles and tweens switched off by the
                        // block branch come back on, and the block click handler is removed.
                        go.GetComponent<UIButton>().isEnabled = mExecuted;
                        var comps = go.GetComponents<MonoBehaviour>();
                        foreach (var comp in comps)
                        {
                            if (comp is UIToggle || comp is UIPlayTween)
                            {
                                comp.enabled = true;
                            }
                        }
                        UIEventListener.Get(go).onClick -= OnClickBlock;
                    }
                    else
                    {
                        // With a block message the button keeps its look, but toggles and tweens
                        // are switched off and a click shows the message; without one the button
                        // is just disabled.
                        if (disableCond.Msg > 0)
                        {

                            var comps = go.GetComponents<MonoBehaviour>();
                            foreach (var comp in comps)
                            {
                                if (comp is UIToggle || comp is UIPlayTween)
                                {
                                    comp.enabled = false;
                                }
                            }
                            UIEventListener.Get(go).onClick += OnClickBlock;
                        }
                        else
                        {
                            go.GetComponent<UIButton>().isEnabled = mExecuted;
                        }
                    }
                }
            }
        }

        if (visibleTags != null)
        {
            foreach (string tag in visibleTags)
            {
                GameObject[] gos = NGUIHelper.GetGameObjectsByTag(tag, mVisibleList);
                foreach (GameObject go in gos)
                {
                    // Shown when the condition holds, hidden otherwise.
                    go.SetActive(mExecuted);
                }
            }
        }
    }

    /// <summary>
    /// Refreshes the cache only; no objects change.
    /// </summary>
    public void Init()
    {
        mExecuted = CheckCondition();
    }

    /// <summary>
    /// Removes the click handler from objects that still exist, then drops both lists so nothing
    /// from the old scene is kept.
    /// </summary>
    public virtual void OnSceneLeave()
    {
        foreach (GameObject go in mEnableList)
        {
            if (go != null)
            {
                UIEventListener.Get(go).onClick -= OnClickBlock;
            }
        }
        mEnableList.Clear();

        mVisibleList.Clear();
    }

    public virtual void OnSceneEnter()
    {
        Init();

        mEnableList.Clear();
        mVisibleList.Clear();
        mExecuted = CheckCondition();
        BootcampDataNotify notifyCond = this.Config.Notify;
        BootcampDataBlock disableCond = this.Config.Block;


        // Both the Notify and Block tags are gathered whatever the current state, so a later
        // Notify can act on objects the block had disabled or hidden; duplicates are skipped.
        if (notifyCond.Enable != null)
        {
            foreach (string tag in notifyCond.Enable)
            {
                GameObject[] gos = GameObject.FindGameObjectsWithTag(tag);
                foreach (GameObject go in gos)
                {
                    UIButton cmp = go.GetComponent<UIButton>();
                    if (cmp != null && !mEnableList.Contains(go))
                    {
                        mEnableList.Add(go);
                    }
                }
            }
        }
        if (disableCond.Disable != null)
        {
            foreach (string tag in disableCond.Disable)
            {
                GameObject[] gos = GameObject.FindGameObjectsWithTag(tag);
                foreach (GameObject go in gos)
                {
                    UIButton cmp = go.GetComponent<UIButton>();
                    if (cmp != null && !mEnableList.Contains(go))
                    {
                        mEnableList.Add(go);
                    }
                }
            }
        }

        if (notifyCond.Visible != null)
        {
            foreach (string tag in notifyCond.Visible)
            {
                GameObject[] gos = GameObject.FindGameObjectsWithTag(tag);
                foreach (GameObject go in gos)
                {
                    if (!mVisibleList.Contains(go))
                    {
                        mVisibleList.Add(go);
                    }
                }
            }
        }
        if (disableCond.Invisible != null)
        {
            foreach (string tag in disableCond.Invisible)
            {
                GameObject[] gos = GameObject.FindGameObjectsWithTag(tag);
                foreach (GameObject go in gos)
                {
                    if (!mVisibleList.Contains(go))
                    {
                        mVisibleList.Add(go);
                    }
                }
            }
        }

        ModifyGameObject();
    }

    /// <summary>
    /// True only on the call where the condition is first found to hold; afterwards it returns
    /// false without checking again.
    /// </summary>
    public bool CheckNotify()
    {
        if (mExecuted)
        {
            return false;
        }
        if (CheckCondition())
        {
            mExecuted = true;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the entries of list whose tag equals tag, in list order, or an empty list.
    /// </summary>
    private List<GameObject> GetGameObjectByTag(string tag, List<GameObject> list)
    {
        List<GameObject> goList = new List<GameObject>();
        foreach (GameObject go in list)
        {
            if (go.tag == tag)
            {
                goList.Add(go);
            }
        }
        return goList;
    }

    public void Notify()
    {
        BootcampDataNotify notifyCond = this.Config.Notify;
        if (notifyCond.Msg > 0)
        {
            MessageBox.Create(notifyCond.Msg);
        }
        if (notifyCond.Dialog != null)
        {
            // The configured ids are copied into a new list before being handed to the container.
            var ids = new List<int>(notifyCond.Dialog);
            var container = DialogContainer.Instance;
            container.Init(ids);
        }

        // Reapplies object state with the cached value, which CheckNotify may just have set to
        // true.
        ModifyGameObject();
    }
    /// <summary>
    /// Shows the block message once for each unmet requirement, with the stage name or the required
    /// VIP, player or contest level as its argument, so several unmet requirements give several
    /// boxes. go is not read, so callers may pass null.
    /// </summary>
    public virtual void OnClickBlock(GameObject go = null)
    {
        BootcampDataBlock blockCond = this.Config.Block;
        BootcampDataCond cond = this.Config.Cond;
        if (blockCond.Msg > 0)
        {
            if (cond.Stage > 0)
            {
                int stageValue = PlayerData.Stage;
                // Same elite-stage rule as CheckCondition.
                if (cond.Stage > 1000)
                {
                    stageValue = PlayerData.EliteStage;
                }
                if (cond.Stage > stageValue)
                {
                    MessageBox.Create(blockCond.Msg, GameConfig.Prop.propStage.Get(cond.Stage).Name);
                }
            }
            if (cond.VipLevel > 0 && cond.VipLevel > PlayerData.VipLevel)
            {
                MessageBox.Create(blockCond.Msg, cond.VipLevel);
            }
            if (cond.Level > 0 && cond.Level > PlayerData.Level)
            {
                MessageBox.Create(blockCond.Msg, cond.Level);
            }
            if (cond.ContestLevel > 0 && cond.ContestLevel > PlayerData.ContestLevel)
            {
                MessageBox.Create(blockCond.Msg, cond.ContestLevel);
            }
        }
    }
}
