using UnityEngine;

// The usual panel animations in one place: popping a panel open, scaling it shut,
// and pounding something in (from big down to its size).
public static class StaticAnimation {
    public static void AddOpenPanelAnimation(GameObject target) {
        ScaleAnim anim = NGUITools.AddMissingComponent<ScaleAnim>(target);
        anim.minScale = 0f;
        anim.maxScale = 1.1f;
        anim.destScale = 1f;
        anim.time = 0.3f;
        anim.sclaeCurveType = GCurve.CurveType.POPUP_PANEL;
        anim.alphaCurveType = GCurve.CurveType.CONSTANT_ONE;
        anim.onAnimFinished = null;
        anim.Play();
    }

    public static void AddClosePanelAnimation(GameObject target, ScaleAnim.OnAnimFinished callBack) {
        ScaleAnim anim = NGUITools.AddMissingComponent<ScaleAnim>(target);
        anim.minScale = 0f;
        anim.maxScale = 1.1f;
        anim.destScale = 0.01f;
        anim.time = 0.3f;
        anim.sclaeCurveType = GCurve.CurveType.SCALE_DOWN_PANEL;
        anim.alphaCurveType = GCurve.CurveType.SCALE_DOWN_ALPHA;
        anim.onAnimFinished = callBack;
        anim.Play();
    }

    // Comes down from startScale times its size to its size in time, fading in.
    public static void AddPoundPanelAnimation(GameObject target, float startScale, float time, EventDelegate ed) {
        NGUIHelper.SetAlpha(target, 0f);
        NGUITools.AddMissingComponent<TweenScaleAnim>(target).Play(startScale * Vector3.one, Vector3.one, time,
            GCurve.GetCurve(GCurve.CurveType.SPEED_UP), ed);
        NGUITools.AddMissingComponent<TweenColorAnim>(target).PlayAlphaOnly(0f, 1f, time,
            GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
    }
}
