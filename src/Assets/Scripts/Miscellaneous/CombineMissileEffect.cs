using UnityEngine;
using System.Collections.Generic;

// A cast effect at the source that, after _delayTime, sends its missile to the target.
// The hit handlers added before the launch are given to the missile.
public class CombineMissileEffect : MonoBehaviour {
    public GameObject missilePrefab;
    public float _delayTime = 0f;

    private GameObject mSrc;
    private GameObject mTarget;
    private List<Missile.MissileEventHandler> mHitHandlers = new List<Missile.MissileEventHandler>();

    public void Init(GameObject src, GameObject target) {
        mSrc = src;
        mTarget = target;
    }

    public void AddMissileHitEventHandler(Missile.MissileEventHandler handler) {
        mHitHandlers.Add(handler);
    }

    void Start() {
        Invoke("launch", _delayTime);
    }

    private void launch() {
        Missile missile = GEffectGenerator.InstantiateMissile(mSrc, missilePrefab, mTarget);
        foreach (Missile.MissileEventHandler handler in mHitHandlers) {
            missile.MissileEvent += handler;
        }
        Destroy(this.gameObject);
    }
}
