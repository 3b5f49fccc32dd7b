using System;
using UnityEngine;

// The game's log: everything goes to the Unity console through UnityEngine.Debug.
public static class GLog
{
    public static void Log(string message, UnityEngine.Object context = null)
    {
        Debug.Log(message);
    }

    public static void Warning(string message, UnityEngine.Object context = null)
    {
        Debug.Log("[Warning] " + message);
    }

    public static void Error(string message)
    {
        Debug.LogError(message);
    }

    public static void Exception(Exception e)
    {
        Debug.LogError(e.ToString());
    }
}
