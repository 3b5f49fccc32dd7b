using UnityEngine;
using System.Collections;

// Flies its object to a target transform in the given time, its progress following the curve
// (the target may move meanwhile; the object ends on it).
public class TransformToWithCurve : MonoBehaviour {
    public AnimationCurve curve;

    public void TransformToTarget(Transform target, float time) {
        StopAllCoroutines();
        StartCoroutine(play(target, time));
    }

    private IEnumerator play(Transform target, float time) {
        Vector3 from = transform.position;
        float t = 0;

        while (t < time && target != null) {
            transform.position = from + (target.position - from) * curve.Evaluate(t / time);
            t += Time.deltaTime;
            yield return null;
        }

        if (target != null) {
            transform.position = target.position;
        }
    }
}
