/*
 * Single toast for achievement progress. It pops in with a scale animation, waits one second, then
 * fades out through its TweenAlpha. Hide removes it and asks the panel's grid to close up the gap.
 */
using UnityEngine;

public class AchievementProcessNotice : MonoBehaviour
{
    void Start()
    {
        setScaleAnimArgsToPopup();
    }


    void setScaleAnimArgsToPopup()
    {
        // Scale goes 0 → 1.4 → 1 over 0.3 s, and the widget starts at alpha 0.
        float startScale = 0;
        float peakScale = 1.4f;
        float time = 0.3f;
        ScaleAnim anim = NGUITools.AddMissingComponent<ScaleAnim>(gameObject);
        anim.minScale = startScale;
        anim.maxScale = peakScale;
        anim.destScale = 1;
        anim.time = time;
        anim.sclaeCurveType = GCurve.CurveType.POPUP_PANEL;
        anim.alphaCurveType = GCurve.CurveType.CONSTANT_ONE;
        anim.playOnStart = true;
        anim.playOnEnable = true;
        anim.onAnimFinished = onPopupFinish;

        NGUIHelper.SetAlpha(gameObject, 0.0f);
        NGUIHelper.SetDirty(gameObject);
    }

    void onPopupFinish()
    {
        Invoke("FadeOut", 1.0f);
    }

    void FadeOut()
    {
        GetComponent<TweenAlpha>().enabled = true;
    }

    public void UpdateView(Achievement achievement)
    {
        string name = achievement.Config.Title;
        int num = achievement.Num;
        int max = achievement.Config.Finish.Num;
        // The achievement is marked as noticed as soon as its toast is built.
        achievement.IsNoticed = true;

        // An unreached goal shows only the title with its sound off; a reached one shows, for
        // example, "Title:10/10" and keeps its sound.
        if (num < max)
        {
            transform.Find("Name").GetComponent<UILabel>().text = name;
            GetComponent<UIPlaySound>().enabled = false;
        }
        else
        {
            transform.Find("Name").GetComponent<UILabel>().text = string.Format("{0}:{1}/{2}", name, num, max);
        }
    }

    public void Hide()
    {
        NGUITools.Destroy(gameObject);
        AchievementProcessPanel panel = FindObjectOfType<AchievementProcessPanel>();
        if (panel != null)
        {
            panel.Grid.repositionNow = true;
        }
    }
}
