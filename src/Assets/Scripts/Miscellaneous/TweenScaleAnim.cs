/*
 * Animates the object's local scale from one vector to another along a curve over a set time, then
 * runs the finish callbacks. Both Play overloads replace the callback list with at most one
 * delegate and restart the coroutine by name, so a second call cuts off a running tween without
 * firing its callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TweenScaleAnim : MonoBehaviour {
    public AnimationCurve curve;

    [HideInInspector]
    public List<EventDelegate> onAnimFinished = new List<EventDelegate>();
    public Vector3 from = Vector3.zero;
    public Vector3 to = Vector3.zero;
    public float time = 1f;

    /// <summary>
    /// t is divided by time to give 0 to 1 for the curve. Because the loop exits once t passes
    /// time, the last step forces the curve's value at 1; with time 0 or less, the loop is skipped
    /// and only the end scale is set.
    /// </summary>
    private IEnumerator play() {
        float t = 0;

        while (t < this.time) {
            this.transform.localScale = GMath.Lerp(from, to, curve.Evaluate(t / this.time));
            t += Time.deltaTime;
            yield return null;
        }

        this.transform.localScale = GMath.Lerp(from, to, curve.Evaluate(1f));

        EventDelegate.Execute(onAnimFinished);
    }

    public void Play(EventDelegate ed = null) {
        onAnimFinished.Clear();
        if (ed != null) {
            onAnimFinished.Add(ed);
        }
        this.StopCoroutine("play");
        this.StartCoroutine("play");
    }

    public void Play(Vector3 from, Vector3 to, float time, AnimationCurve curve, EventDelegate ed = null) {
        this.from = from;
        this.to = to;
        this.time = time;
        this.curve = curve;
        onAnimFinished.Clear();
        if (ed != null) {
            onAnimFinished.Add(ed);
        }
        this.StopCoroutine("play");
        this.StartCoroutine("play");
    }
}
