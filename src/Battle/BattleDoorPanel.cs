/*
 * Drives the door overlay used between scenes. StartLoadingLevel reuses or creates the panel,
 * remembers the scene name and lead time in static fields, and plays the close animation.
 * LoadLevel then waits the close clip's length minus that lead time and loads the scene. OpenDoor
 * and CloseDoor play the matching clip and store a callback, which OnDoorOpened and OnDoorClosed
 * invoke; opening also removes any door dust spawned by AddDoorDustParticles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public enum BattleDoorState
{
    Closed,
    Opened
}

public class BattleDoorPanel : MonoBehaviour
{
    public delegate void OnCloseDoorFinished();

    public delegate void OnOpenDoorFinished();

    public OnOpenDoorFinished onOpenDoorFinished = null;
    public OnCloseDoorFinished onCloseDoorFinished = null;

    public AudioClip audioOpen;
    public AudioClip audioClose;

    /// <summary>
    /// Static so the values survive for whichever panel instance runs LoadLevel. They are cleared
    /// after each load, so a later LoadLevel without StartLoadingLevel loads nothing.
    /// </summary>
    private static string levelToLoad = string.Empty;
    private static float levelLoadAheadTime = 0f;

    public void LoadLevel()
    {
        float deltaTime = animation.GetClip("BattleDoorClose").length;
        // Example: a 1.2 s close clip with a 0.3 s lead time loads the scene 0.9 s after this
        // call.
        StartCoroutine(loadLevelDelay(deltaTime - BattleDoorPanel.levelLoadAheadTime));
    }

    private IEnumerator loadLevelDelay(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        if (!string.IsNullOrEmpty(BattleDoorPanel.levelToLoad))
        {
            UIWindowManager.LoadScene(BattleDoorPanel.levelToLoad, null);
        }
        BattleDoorPanel.levelToLoad = string.Empty;
    }

    public void OnDoorOpened()
    {
        if (onOpenDoorFinished != null) onOpenDoorFinished();

        // Instances of the DoorDust prefab carry the "(Clone)" suffix. They are collected first
        // and destroyed afterwards, so the child list isn't changed while it is being enumerated.
        List<Transform> children = new List<Transform>();
        foreach (Transform child in transform)
        {
            if (child.name.Equals("DoorDust(Clone)")) children.Add(child);
        }
        foreach (Transform child in children)
        {
            NGUITools.Destroy(child.gameObject);
        }
    }

    public void AddDoorDustParticles()
    {
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Particles/DoorDust");
        NGUITools.AddChild(gameObject, prefab);
    }

    public static void StartLoadingLevel(string levelName, float timeAhead = 0)
    {
        BattleDoorPanel panel = FindObjectOfType<BattleDoorPanel>();
        if (panel == null) panel = Create();

        BattleDoorPanel.levelToLoad = levelName;
        BattleDoorPanel.levelLoadAheadTime = timeAhead;
        panel.gameObject.animation.Play("BattleDoorClose");

        UIWindowManager.ClearBootcampStep();
    }

    public void OnDoorClosed()
    {
        if (onCloseDoorFinished != null) onCloseDoorFinished();
    }

    public static void OpenDoor(OnOpenDoorFinished finishFunc = null)
    {
        BattleDoorPanel panel = Create();
        panel.gameObject.animation.Play("BattleDoorOpen");
        // Assigning the callback after Play works because it is only read when OnDoorOpened runs;
        // each call replaces any earlier callback.
        panel.onOpenDoorFinished = finishFunc;
    }

    public static void CloseDoor(OnCloseDoorFinished finishFunc = null)
    {
        BattleDoorPanel panel = Create();
        panel.gameObject.animation.Play("BattleDoorClose");
        panel.onCloseDoorFinished = finishFunc;
    }

    /// <summary>
    /// Returns the existing panel if there is one, so only one door overlay is created through this
    /// path.
    /// </summary>
    public static BattleDoorPanel Create()
    {
        BattleDoorPanel panel = FindObjectOfType<BattleDoorPanel>();
        if (panel == null)
        {
            UIRoot topRoot = NGUIHelper.GetTopRoot();
            GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Battle/BattleDoorPanel");
            GameObject go = NGUITools.AddChild(topRoot.gameObject, prefab);
            panel = go.GetComponent<BattleDoorPanel>();
        }
        return panel;
    }

    private void playOpenAudio()
    {
        if (audioOpen != null)
        {
            NGUITools.PlaySound(audioOpen);
        }
    }

    private void playCloseAudio()
    {
        if (audioClose != null)
        {
            NGUITools.PlaySound(audioClose);
        }
    }
}
