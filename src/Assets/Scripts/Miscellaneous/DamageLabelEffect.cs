using UnityEngine;
using System.Collections;

// The number that floats up over a hero when it loses or gains hp, then fades and goes away.
public class DamageLabelEffect : MonoBehaviour {
    public float time = 1f;
    public float floatHeight = 50f;

    public void SetDamageNum(int num, bool addHp) {
        UILabel label = GetComponentInChildren<UILabel>();
        label.text = addHp ? "+" + num : num.ToString();

        StopAllCoroutines();
        StartCoroutine(play());
    }

    private IEnumerator play() {
        Vector3 start = transform.localPosition;
        float t = 0;

        while (t < time) {
            float factor = t / time;
            transform.localPosition = start + new Vector3(0f, floatHeight * factor, 0f);
            // fades out over the second half
            NGUIHelper.SetAlpha(this.gameObject, factor < 0.5f ? 1f : 2f * (1f - factor));
            t += Time.deltaTime;
            yield return null;
        }

        Destroy(this.gameObject);
    }
}
