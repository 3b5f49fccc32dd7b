/*
 * Pops up a short quest or routine progress notice, holds it briefly, and then fades it out. Start
 * sets up a ScaleAnim that grows the notice from 0 to 1.4 and settles at 1 over 0.3 s. When that
 * ends, FadeOut runs one second later and turns on the TweenAlpha already on the object. The
 * UpdateView overloads fill in the sprite and text, and Hide destroys the notice and repositions
 * the panel grid.
 */
using UnityEngine;

public class QuestProcessNotice : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        setScaleAnimArgsToPopup();
    }

    private void setScaleAnimArgsToPopup()
    {
        float initial_scale = 0.0f;
        float peek_scale = 1.4f;
        float time = 0.3f;

        ScaleAnim scale_anim = NGUITools.AddMissingComponent<ScaleAnim>(gameObject);
        scale_anim.minScale = initial_scale;
        scale_anim.maxScale = peek_scale;
        scale_anim.destScale = 1.0f;
        scale_anim.time = time;
        scale_anim.sclaeCurveType = GCurve.CurveType.POPUP_PANEL;
        scale_anim.alphaCurveType = GCurve.CurveType.CONSTANT_ONE;
        scale_anim.playOnStart = true;
        scale_anim.playOnEnable = true;
        scale_anim.onAnimFinished = onPopupFinish;

        // Alpha starts at 0 and the widget is marked dirty so the notice does not show at full
        // size before the animation's first frame.
        NGUIHelper.SetAlpha(gameObject, 0);
        NGUIHelper.SetDirty(gameObject);
    }

    private void onPopupFinish()
    {
        // Invoke finds the method by its name, so this string must match FadeOut.
        Invoke("FadeOut", 1.0f);
    }

    private void FadeOut()
    {
        GetComponent<TweenAlpha>().enabled = true;
    }

    /// <summary>
    /// A finished quest shows the finish title with just its name. Otherwise it shows the progress
    /// title and "name:progress", and the sound component is turned off so only finished quests
    /// play it.
    /// </summary>
    public void UpdateView(Quest quest)
    {
        string title = quest.Config.Name;
        bool is_finish = quest.IsFinished();
        if (is_finish)
        {
            transform.Find("Notice").GetComponent<UISprite>().spriteName = "title_finish_quest";
            transform.Find("Name").GetComponent<UILabel>().text = title;
        }
        else
        {
            transform.Find("Notice").GetComponent<UISprite>().spriteName = "title_process_quest";
            transform.Find("Name").GetComponent<UILabel>().text = string.Format("{0}:{1}", title, quest.GetProcessText());

            GetComponent<UIPlaySound>().enabled = false;
        }
    }

    /// <summary>
    /// Same layout as the quest overload, with CanGetReward deciding whether the routine counts as
    /// finished.
    /// </summary>
    public void UpdateView(Routine routine)
    {
        string title = routine.Title;
        bool is_finish = routine.CanGetReward();
        if (is_finish)
        {
            transform.Find("Notice").GetComponent<UISprite>().spriteName = "title_finish_quest";
            transform.Find("Name").GetComponent<UILabel>().text = title;
        }
        else
        {
            transform.Find("Notice").GetComponent<UISprite>().spriteName = "title_process_quest";
            transform.Find("Name").GetComponent<UILabel>().text = string.Format("{0}:{1}", title, routine.GetProcessText());

            GetComponent<UIPlaySound>().enabled = false;
        }
    }

    public void Hide()
    {
        NGUITools.Destroy(gameObject);

        QuestProcessPanel panel = GameObject.FindObjectOfType<QuestProcessPanel>();
        if (panel != null)
        {
            panel.Grid.repositionNow = true;
        }
    }
}
