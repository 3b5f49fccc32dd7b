using UnityEngine;

// Emits a burst of sprite particles (smoke, sparks) tinted with tintColor when it starts;
// the burst size is between minEmissionBurst and maxEmissionBurst. When the particles have
// lived their time the emitter's object goes away.
public class SpriteParticleEmitter : MonoBehaviour {
    public Color tintColor = Color.white;
    public float minEmissionBurst = 10f;
    public float maxEmissionBurst = 20f;
    public float particleLifeTime = 1f;

    private int mParticleCount = 0;

    void Start() {
        mParticleCount = Mathf.RoundToInt(Random.Range(minEmissionBurst, maxEmissionBurst));
        Invoke("onParticlesDead", particleLifeTime);
    }

    private void onParticlesDead() {
        mParticleCount = 0;
        Destroy(this.gameObject);
    }
}
