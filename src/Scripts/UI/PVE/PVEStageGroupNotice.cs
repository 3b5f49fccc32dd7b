/*
 * Pops up a banner when a stage group starts or finishes. CreateNotice instantiates the prefab
 * under the top UI root and calls UpdateView, which sets the start or finish sprite and the
 * group's name. On Start a ScaleAnim pops the banner in from alpha 0. When that ends, FadeOut runs
 * one second later and enables the TweenAlpha on the same object. If the group id isn't found,
 * UpdateView destroys the banner.
 */
using UnityEngine;
using GameConfig;

public class PVEStageGroupNotice : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
    {
        setScaleAnimArgsToPopup();
    }

    private void setScaleAnimArgsToPopup()
    {
        //Setting up Scale Arguments
        float minScale = 0;
        float maxScale = 1.4f;
        float scaleAnimTime = 0.3f;

        // Scales from 0 up to an overshoot of 1.4 and settles at 1 over 0.3 seconds, with the
        // alpha curve held at one.
        ScaleAnim anim = NGUITools.AddMissingComponent<ScaleAnim>(gameObject);
        anim.minScale = minScale;
        anim.maxScale = maxScale;
        anim.destScale = 1;
        anim.time = scaleAnimTime;
        anim.sclaeCurveType = GCurve.CurveType.POPUP_PANEL;
        anim.alphaCurveType = GCurve.CurveType.CONSTANT_ONE;
        anim.playOnStart = true;
        anim.playOnEnable = true;

        anim.onAnimFinished = onPopupFinish;

        NGUIHelper.SetAlpha(gameObject, 0);
        NGUIHelper.SetDirty(gameObject);
    }

    private void onPopupFinish()
    {
        Invoke("FadeOut", 1);
    }

    private void FadeOut()
    {
        GetComponent<TweenAlpha>().enabled = true;
    }

    /// <summary>
    /// If start is true, it's beginning a new group of stage
    /// otherwise it's finishing one.
    /// </summary>
    public void UpdateView(bool start, int groupId)
    {
        if (start)
        {
            transform.Find("Notice").GetComponent<UISprite>().spriteName = "stage_group_start";
        }else
        {
            transform.Find("Notice").GetComponent<UISprite>().spriteName = "stage_group_finish";
        }

        StageRewardGroup srg = Prop.propStageReward.GetGroupById(groupId);

        if(srg != null)
        {
            transform.Find("Name").GetComponent<UILabel>().text = Prop.propStageReward.Get(srg.BeginStageRewardId).Name;
        }else
        {
            Destroy(gameObject);
        }
    }

    public static void CreateNotice(bool start, int groupId)
    {
        UIRoot root = NGUIHelper.GetTopRoot();
        // Nothing is shown if the prefab fails to load.
        GameObject obj = Resources.Load<GameObject>("Prefabs/UI/PVE/PVEStage_Group_Notice");
        if (obj != null)
        {
            GameObject srObj = NGUITools.AddChild(root.gameObject, obj);
            srObj.transform.localScale = Vector3.one;

            PVEStageGroupNotice srNode = srObj.GetComponentInChildren<PVEStageGroupNotice>();
            srNode.UpdateView(start, groupId);
        }
    }

}
