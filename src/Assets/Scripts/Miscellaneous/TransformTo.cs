using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Moves, turns and scales its object from one transform state to another (world position and
// rotation, local scale) along a curve, then runs the finish delegate.
public class TransformTo : MonoBehaviour {
    [HideInInspector]
    public List<EventDelegate> onTransformFinished = new List<EventDelegate>();

    // From the given state to the destination.
    public void TransformToTarget(Vector3 fromPos, Quaternion fromRot, Vector3 fromScale,
                                  Vector3 toPos, Quaternion toRot, Vector3 toScale,
                                  float time, AnimationCurve curve) {
        start(fromPos, fromRot, fromScale, toPos, toRot, toScale, time, curve, null);
    }

    // From where the object is now to the destination.
    public void TransformToTarget(Vector3 toPos, Quaternion toRot, Vector3 toScale,
                                  float time, AnimationCurve curve, EventDelegate ed) {
        start(transform.position, transform.rotation, transform.localScale, toPos, toRot, toScale, time, curve, ed);
    }

    private void start(Vector3 fromPos, Quaternion fromRot, Vector3 fromScale,
                       Vector3 toPos, Quaternion toRot, Vector3 toScale,
                       float time, AnimationCurve curve, EventDelegate ed) {
        onTransformFinished.Clear();
        if (ed != null) {
            onTransformFinished.Add(ed);
        }
        StopAllCoroutines();
        StartCoroutine(play(fromPos, fromRot, fromScale, toPos, toRot, toScale, time, curve));
    }

    private IEnumerator play(Vector3 fromPos, Quaternion fromRot, Vector3 fromScale,
                             Vector3 toPos, Quaternion toRot, Vector3 toScale,
                             float time, AnimationCurve curve) {
        float t = 0;

        while (t < time) {
            apply(fromPos, fromRot, fromScale, toPos, toRot, toScale, curve.Evaluate(t / time));
            t += Time.deltaTime;
            yield return null;
        }

        apply(fromPos, fromRot, fromScale, toPos, toRot, toScale, curve.Evaluate(1f));

        EventDelegate.Execute(onTransformFinished);
    }

    private void apply(Vector3 fromPos, Quaternion fromRot, Vector3 fromScale,
                       Vector3 toPos, Quaternion toRot, Vector3 toScale, float factor) {
        transform.position = fromPos + (toPos - fromPos) * factor;
        transform.rotation = Quaternion.Slerp(fromRot, toRot, factor);
        transform.localScale = fromScale + (toScale - fromScale) * factor;
    }
}
