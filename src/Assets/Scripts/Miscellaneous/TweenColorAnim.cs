using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Tweens the color (or only the alpha) of the widgets on its object along a curve,
// then runs the finish delegate.
public class TweenColorAnim : MonoBehaviour {
    public Color from = Color.white;
    public Color to = Color.white;
    public float time = 1f;
    public AnimationCurve curve;
    public bool alphaOnly = false;

    [HideInInspector]
    public List<EventDelegate> onAnimFinished = new List<EventDelegate>();

    public void Play(Color from, Color to, float time, AnimationCurve curve, EventDelegate ed = null) {
        this.alphaOnly = false;
        play(from, to, time, curve, ed);
    }

    public void PlayAlphaOnly(float from, float to, float time, AnimationCurve curve, EventDelegate ed = null) {
        this.alphaOnly = true;
        play(new Color(1f, 1f, 1f, from), new Color(1f, 1f, 1f, to), time, curve, ed);
    }

    private void play(Color from, Color to, float time, AnimationCurve curve, EventDelegate ed) {
        this.from = from;
        this.to = to;
        this.time = time;
        this.curve = curve;
        onAnimFinished.Clear();
        if (ed != null) {
            onAnimFinished.Add(ed);
        }
        this.StopCoroutine("tween");
        this.StartCoroutine("tween");
    }

    private IEnumerator tween() {
        float t = 0;

        while (t < this.time) {
            apply(curve.Evaluate(t / this.time));
            t += Time.deltaTime;
            yield return null;
        }

        apply(curve.Evaluate(1f));

        EventDelegate.Execute(onAnimFinished);
    }

    private void apply(float factor) {
        Color c = new Color(from.r + (to.r - from.r) * factor,
                            from.g + (to.g - from.g) * factor,
                            from.b + (to.b - from.b) * factor,
                            from.a + (to.a - from.a) * factor);
        if (alphaOnly) {
            NGUIHelper.SetAlpha(this.gameObject, c.a);
            return;
        }

        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null) {
            widget.color = c;
        } else {
            foreach (UIWidget w in GetComponentsInChildren<UIWidget>()) {
                w.color = c;
            }
        }
    }
}
