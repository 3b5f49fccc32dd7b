/*
 * Shows the race defeat screen. The single instance is found or instantiated under the top UI
 * root. ShowRaceDefeatPanel does not animate by itself: it waits for the blurred background to be
 * ready, then a coroutine plays the plate's show clip. The plate then moves up and shrinks while
 * the label fades in. Two seconds later the text changes and the click-to-continue prompt appears.
 * onClickBackground must be set before that point to be added as the background's click action.
 */
using UnityEngine;
using System.Collections;

public class RaceDefeatPanel : MonoBehaviour
{
    public static RaceDefeatPanel Create()
    {
        // Reuses a defeat panel already in the scene rather than creating a second one.
        RaceDefeatPanel panel = FindObjectOfType<RaceDefeatPanel>();
        if (panel == null)
        {
            UIRoot root = NGUIHelper.GetTopRoot();
            GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Battle/Race_Defeat_Panel");
            GameObject go = NGUITools.AddChild(root.gameObject, prefab);
            go.transform.localScale = Vector3.one;
            panel = go.GetComponent<RaceDefeatPanel>();
        }
        return panel;
    }
    [HideInInspector]
    public EventDelegate.Callback onClickBackground = null;
    public void ShowRaceDefeatPanel()
    {
        UIBluredBackground bluredBg = GetComponent<UIBluredBackground>();
        // The animation starts only when the blurred background reports it has been fetched.
        bluredBg.onBluredBgFetched = showDefeatPanel;
    }
    private void showDefeatPanel()
    {
        StartCoroutine(playDefeatAnim());
    }
    private IEnumerator playDefeatAnim()
    {
        GameObject plate = transform.FindChild("DefeatPlate").gameObject;
        GameObject label = transform.FindChild("DefeatLabel").gameObject;
        //播放出现动画 等动画播完再直接运动和缩小
        plate.animation.Play("DefeatPlateShow");
        // Timeline with show clip length L: move and shrink start at L, the label shows at L + 0.6
        // and the continue prompt at L + 2.6 seconds.
        yield return new WaitForSeconds(plate.animation.GetClip("DefeatPlateShow").length);
        float moveupTime = 0.3f;
        // Over 0.3 s the plate moves up 200 local units and scales to 0.8 in parallel.
        NGUITools.AddMissingComponent<TweenPosAnim>(plate)
            .Play(Vector3.zero, new Vector3(0, 200, 0), moveupTime, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR), TweenPosAnim.Space.LOCAL, true, null);
        NGUITools.AddMissingComponent<TweenScaleAnim>(plate)
            .Play(Vector3.one, 0.8f * Vector3.one, moveupTime, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR), null);
        //运动和缩小的同时显示label
        yield return new WaitForSeconds(moveupTime + 0.3f);
        NGUIHelper.SetAlpha(label, 1f);
        label.GetComponent<TweenColorOneByOne>().Play(null, null);
        //显示“点击屏幕继续”按钮等
        yield return new WaitForSeconds(2f);
        transform.Find("Desc").GetComponent<UILabel>().text = GameConfig.Prop.GetText(11755);
        addClickBackgroundFunc();
    }
    /// <summary>
    /// 添加拉伸触发和背景点击事件
    /// </summary>
    private void addClickBackgroundFunc()
    {
        // The callback is read only at this moment; if it is still null, no click action is added,
        // though the prompt still appears.
        if (onClickBackground != null)
        {
            EventDelegate ed = new EventDelegate(onClickBackground);
            // oneShot removes the delegate after its first call, so repeated taps run the callback
            // once.
            ed.oneShot = true;
            gameObject.GetComponent<UIBluredBackground>().click.Add(ed);
        }
        GameObject clickContinue = transform.FindChild("ClickToContinue").gameObject;
        clickContinue.AddComponent<TweenColorAnim>().PlayAlphaOnly(0, 1f, 0.5f,
            GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR), null);
        clickContinue.GetComponent<TweenScale>().PlayForward();
    }
}
