using System.Collections.Generic;
using UnityEngine;

// Keeps the objects that live across scenes (the application root) and drops them on log-out,
// with the player's cached values (the next log-in inits the managers again), so that the Loader
// scene starts afresh.
public static class Initializer
{
    private static List<GameObject> initialized = new List<GameObject>();

    public static void Keep(GameObject go)
    {
        Object.DontDestroyOnLoad(go);
        initialized.Add(go);
    }

    public static void DestroyIntializedGameObject()
    {
        foreach (GameObject go in initialized)
        {
            if (go != null)
            {
                Object.Destroy(go);
            }
        }
        initialized.Clear();
        PlayerData.ClearChachedValue();
    }
}
