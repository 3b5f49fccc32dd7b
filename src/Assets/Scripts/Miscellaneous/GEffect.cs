using UnityEngine;

// A battle special effect (particles, sound) on its prefab. After triggerNextTime it tells its
// listeners (TRIGGER_NEXT) that what follows it may start; after lifeTime it goes away.
// Its owner is the object it was spawned on.
public class GEffect : MonoBehaviour {
    public enum EffectEventType {
        TRIGGER_NEXT
    }

    public delegate void EffectEventHandler(GEffect effect, EffectEventType eventType);
    public event EffectEventHandler EffectEvent;

    // Placement of the effect for the own side and for the opponent's side.
    [System.Serializable]
    public class EffectAdjustor {
        public Vector3 position = Vector3.zero;
        public Vector3 rotation = Vector3.zero;
        public Vector3 scale = Vector3.one;
    }

    public EffectAdjustor ownAdjustor;
    public EffectAdjustor oppAdjustor;

    public float triggerNextTime = 0.5f;
    // Seconds before the effect is removed; 0 or less: it stays until Stop().
    public float lifeTime = 2f;
    // false: the effect stays where it was spawned while its owner moves.
    public bool followParent = true;

    public AudioClip[] audioClips;

    private GameObject mOwner;
    public GameObject owner {
        get { return mOwner; }
    }

    private Vector3 mSpawnPosition;

    public void SetOwner(GameObject owner) {
        mOwner = owner;
    }

    void Start() {
        mSpawnPosition = transform.position;
        Invoke("triggerNext", triggerNextTime);
        if (lifeTime > 0f) {
            Invoke("Stop", lifeTime);
        }
    }

    void LateUpdate() {
        if (!followParent) {
            transform.position = mSpawnPosition;
        }
    }

    private void triggerNext() {
        if (EffectEvent != null) {
            EffectEvent(this, EffectEventType.TRIGGER_NEXT);
        }
    }

    public void ApplyAdjustor(EffectAdjustor adjustor) {
        if (adjustor == null) return;

        transform.localPosition += adjustor.position;
        transform.localRotation = transform.localRotation * Quaternion.Euler(adjustor.rotation);
        Vector3 s = transform.localScale;
        transform.localScale = new Vector3(s.x * adjustor.scale.x, s.y * adjustor.scale.y, s.z * adjustor.scale.z);
    }

    public void ApplyHeroAdjustor(bool isActive) {
        ApplyAdjustor(isActive ? ownAdjustor : oppAdjustor);
    }

    public void PlayAudio(string name) {
        if (audioClips == null) return;

        foreach (AudioClip clip in audioClips) {
            if (clip != null && clip.name == name) {
                NGUITools.PlaySound(clip);
                return;
            }
        }
    }

    public void Stop() {
        CancelInvoke();
        Destroy(this.gameObject);
    }
}
