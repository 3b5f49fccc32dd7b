using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Moves its object from one position to another along a curve, in local or world space,
// then runs the finish delegate. PlayForward/PlayReverse replay the last (or prefab's) move.
public class TweenPosAnim : MonoBehaviour {
    public enum Space {
        LOCAL,
        WORLD
    }

    public Vector3 from = Vector3.zero;
    public Vector3 to = Vector3.zero;
    public float time = 0.3f;
    public AnimationCurve curve;
    public Space space = Space.LOCAL;

    [HideInInspector]
    public List<EventDelegate> onAnimFinished = new List<EventDelegate>();

    private Vector3 mOrigin = Vector3.zero;

    // relative: from and to are offsets from where the object is when the move starts.
    public void Play(Vector3 from, Vector3 to, float time, AnimationCurve curve, Space space, bool relative = false, EventDelegate ed = null) {
        this.from = from;
        this.to = to;
        this.time = time;
        this.curve = curve;
        this.space = space;
        mOrigin = relative ? getPosition() : Vector3.zero;
        start(this.from, this.to, ed);
    }

    public void PlayForward(EventDelegate ed) {
        start(from, to, ed);
    }

    public void PlayReverse(EventDelegate ed) {
        start(to, from, ed);
    }

    private void start(Vector3 start, Vector3 end, EventDelegate ed) {
        onAnimFinished.Clear();
        if (ed != null) {
            onAnimFinished.Add(ed);
        }
        this.StopAllCoroutines();
        this.StartCoroutine(play(start, end));
    }

    private IEnumerator play(Vector3 start, Vector3 end) {
        float t = 0;

        while (t < this.time) {
            setPosition(mOrigin + Vector3.Lerp(start, end, curve.Evaluate(t / this.time)));
            t += Time.deltaTime;
            yield return null;
        }

        setPosition(mOrigin + Vector3.Lerp(start, end, curve.Evaluate(1f)));

        EventDelegate.Execute(onAnimFinished);
    }

    private Vector3 getPosition() {
        return space == Space.LOCAL ? transform.localPosition : transform.position;
    }

    private void setPosition(Vector3 pos) {
        if (space == Space.LOCAL) {
            transform.localPosition = pos;
        } else {
            transform.position = pos;
        }
    }
}
