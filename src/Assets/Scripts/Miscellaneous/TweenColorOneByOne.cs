using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Tweens the color of its children one after another (each starts interval seconds after the
// one before), then runs the finish delegate once the last one is done.
public class TweenColorOneByOne : MonoBehaviour {
    public Color from = new Color(1f, 1f, 1f, 0f);
    public Color to = Color.white;
    public float time = 0.3f;
    public float interval = 0.1f;

    [HideInInspector]
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    public void Play(EventDelegate ed = null, AnimationCurve curve = null) {
        onFinished.Clear();
        if (ed != null) {
            onFinished.Add(ed);
        }
        if (curve == null) {
            curve = GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR);
        }
        this.StopAllCoroutines();
        this.StartCoroutine(play(curve));
    }

    private IEnumerator play(AnimationCurve curve) {
        List<GameObject> children = new List<GameObject>();
        foreach (Transform child in transform) {
            children.Add(child.gameObject);
        }

        for (int i = 0; i < children.Count; i++) {
            if (i > 0) {
                yield return new WaitForSeconds(interval);
            }
            NGUITools.AddMissingComponent<TweenColorAnim>(children[i]).Play(from, to, time, curve);
        }

        yield return new WaitForSeconds(time);

        EventDelegate.Execute(onFinished);
    }
}
