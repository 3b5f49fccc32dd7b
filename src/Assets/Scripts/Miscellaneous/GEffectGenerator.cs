using UnityEngine;

// Spawns effects from their prefabs: plain effects (GEffect), missiles, combined missile
// effects and two-step effects, each on (under) the object it belongs to.
public static class GEffectGenerator {
    public static GEffect Instantiate(GameObject src, GameObject prefab) {
        return Instantiate(src, prefab, true, -1f);
    }

    public static GEffect Instantiate(GameObject src, GameObject prefab, bool followParent) {
        return Instantiate(src, prefab, followParent, -1f);
    }

    // lifeTime: seconds the effect lives; 0 or less keeps the prefab's own life time.
    public static GEffect Instantiate(GameObject src, GameObject prefab, bool followParent, float lifeTime) {
        GEffect effect = Instantiate(src, Vector3.zero, Quaternion.identity, prefab, lifeTime);
        effect.followParent = followParent;
        return effect;
    }

    // With a parent, pos and rot are local to it; without one, they are world values.
    public static GEffect Instantiate(GameObject parent, Vector3 pos, Quaternion rot, GameObject prefab, float lifeTime = -1f) {
        GameObject go = spawn(parent, pos, rot, prefab);
        GEffect effect = NGUITools.AddMissingComponent<GEffect>(go);
        effect.SetOwner(parent);
        if (lifeTime > 0f) {
            effect.lifeTime = lifeTime;
        }
        return effect;
    }

    // A missile leaves from src (it is not attached to it) and flies to target.
    public static Missile InstantiateMissile(GameObject src, GameObject prefab, GameObject target) {
        GameObject go = spawn(null, src.transform.position, src.transform.rotation, prefab);
        Missile missile = NGUITools.AddMissingComponent<Missile>(go);
        missile.target = target;

        GEffect effect = NGUITools.AddMissingComponent<GEffect>(go);
        effect.SetOwner(src);
        effect.lifeTime = 0f;   // the missile removes itself when it hits
        return missile;
    }

    public static CombineMissileEffect InstantiateCombineMissileEffect(GameObject src, GameObject target, GameObject prefab) {
        GameObject go = spawn(src, Vector3.zero, Quaternion.identity, prefab);
        CombineMissileEffect effect = NGUITools.AddMissingComponent<CombineMissileEffect>(go);
        effect.Init(src, target);
        return effect;
    }

    public static TwoStepEffect InstantiateTwoStepEffect(GameObject src, GameObject prefab) {
        GameObject go = spawn(src, Vector3.zero, Quaternion.identity, prefab);
        TwoStepEffect effect = NGUITools.AddMissingComponent<TwoStepEffect>(go);
        effect.Src = src;
        return effect;
    }

    private static GameObject spawn(GameObject parent, Vector3 pos, Quaternion rot, GameObject prefab) {
        GameObject go = UnityEngine.Object.Instantiate(prefab, pos, rot) as GameObject;
        go.name = prefab.name;
        if (parent != null) {
            go.transform.parent = parent.transform;
            go.transform.localPosition = pos;
            go.transform.localRotation = rot;
        }
        return go;
    }
}
