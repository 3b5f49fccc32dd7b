using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Shakes its object: a number of jolts, spread over the time, each a random offset within the
// range scaled by the curve. Afterwards the object is put back where it was (when asked) and
// the finish delegate runs.
public class Shake : MonoBehaviour {
    public enum Space {
        LOCAL,
        WORLD
    }

    // Used by StartShake().
    public float shakeTime = 0.3f;
    public Vector3 shakeRange = new Vector3(0.1f, 0.1f, 0.1f);
    public int shakeTimes = 10;

    [HideInInspector]
    public List<EventDelegate> onShakeFinished = new List<EventDelegate>();

    private bool mShaking = false;
    private Space mSpace = Space.LOCAL;
    private Vector3 mOrigin;

    public void StartShake() {
        Play(shakeRange, shakeTimes, shakeTime, GCurve.GetCurve(GCurve.CurveType.SCREENSHAKE), true, Space.LOCAL, null);
    }

    public void Play(Vector3 range, int times, float time, AnimationCurve curve, bool restore, Space space, EventDelegate ed) {
        if (mShaking) {
            // a shake in progress is cut short: start again from its rest position
            StopAllCoroutines();
            setPosition(mOrigin);
        }

        onShakeFinished.Clear();
        if (ed != null) {
            onShakeFinished.Add(ed);
        }

        mSpace = space;
        mOrigin = getPosition();
        StartCoroutine(shake(range, times, time, curve, restore));
    }

    private IEnumerator shake(Vector3 range, int times, float time, AnimationCurve curve, bool restore) {
        mShaking = true;
        float interval = times > 0 ? time / times : time;
        float t = 0;

        while (t < time) {
            float strength = curve.Evaluate(t / time);
            Vector3 offset = new Vector3(Random.Range(-range.x, range.x),
                                         Random.Range(-range.y, range.y),
                                         Random.Range(-range.z, range.z));
            setPosition(mOrigin + offset * strength);
            yield return new WaitForSeconds(interval);
            t += interval;
        }

        if (restore) {
            setPosition(mOrigin);
        }
        mShaking = false;

        EventDelegate.Execute(onShakeFinished);
    }

    private Vector3 getPosition() {
        return mSpace == Space.LOCAL ? transform.localPosition : transform.position;
    }

    private void setPosition(Vector3 pos) {
        if (mSpace == Space.LOCAL) {
            transform.localPosition = pos;
        } else {
            transform.position = pos;
        }
    }
}
