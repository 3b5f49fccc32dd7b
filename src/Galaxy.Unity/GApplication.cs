using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GalaxyUtility;
using LitJson;

// Application-wide state: the server clock, the server's timed events, scene loading.
public static class GApplication
{
    // A timed event pushed by the server (syncEvent / syncEvents), e.g. a pass-level card offer.
    // Status: 0 on offer, 1 bought and waiting to be collected. RemainDura: seconds left when it came.
    public class SyncEvent
    {
        public int EventId { get; set; }
        public int Status { get; set; }
        public int RemainDura { get; set; }
    }

    static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    // Server clock minus this machine's clock, in seconds (set by the getTime reply).
    static int mServerTimeOffset = 0;
    public static int serverTimeOffset { get { return mServerTimeOffset; } }

    static int LocalTime
    {
        get { return (int)(DateTime.UtcNow - epoch).TotalSeconds; }
    }

    public static void SyncTimeFromServer(int serverSeconds)
    {
        mServerTimeOffset = serverSeconds - LocalTime;
    }

    // Now on the server clock, in Unix seconds.
    public static int ServerTime
    {
        get { return LocalTime + mServerTimeOffset; }
    }

    // Now on the server clock, as a local DateTime.
    public static DateTime ServerDateTime
    {
        get { return SysUtility.TimeStampToDateTime(ServerTime); }
    }

    // The online-time gifts (refreshOnlineGiftProp); null while not known.
    public static GameConfig.OnlineGiftData[] onlineGiftData = null;

    static Dictionary<int, SyncEvent> events = new Dictionary<int, SyncEvent>();
    static Dictionary<int, float> eventLoginTime = new Dictionary<int, float>();

    // Adds the event(s) of a syncEvent (one JSON object) or syncEvents (a JSON array) reply.
    public static void AddEvent(string json)
    {
        if (string.IsNullOrEmpty(json))
        {
            return;
        }
        SyncEvent[] list;
        if (json.TrimStart().StartsWith("["))
        {
            list = JsonMapper.ToObject<SyncEvent[]>(json);
        }
        else
        {
            list = new SyncEvent[] { JsonMapper.ToObject<SyncEvent>(json) };
        }
        foreach (SyncEvent e in list)
        {
            events[e.EventId] = e;
            eventLoginTime[e.EventId] = Time.time;
        }
    }

    public static Dictionary<int, SyncEvent> GetEvent()
    {
        return events;
    }

    public static void UpdateEvent(int eventId, int status)
    {
        SyncEvent e;
        if (events.TryGetValue(eventId, out e))
        {
            e.Status = status;
        }
    }

    public static void RemoveEvent(int eventId)
    {
        events.Remove(eventId);
        eventLoginTime.Remove(eventId);
    }

    // Time.time when the event came from the server (its RemainDura counts from then).
    public static float GetLoginTime(int eventId)
    {
        float time;
        if (eventLoginTime.TryGetValue(eventId, out time))
        {
            return time;
        }
        return Time.time;
    }

    public static IEnumerator LoadLevel(string levelName)
    {
        yield return Application.LoadLevelAsync(levelName);
    }

    // Leaves the game for the login scene: drops the connection, the objects kept across scenes.
    public static void BackToLoader(bool disconnect)
    {
        if (disconnect)
        {
            Server.Disconnect();
        }
        Initializer.DestroyIntializedGameObject();
        Application.LoadLevel("Loader");
    }

    public static Texture LoadResourceTexture(string path, TextureFormat format = TextureFormat.RGBA4444)
    {
        return Resources.Load<Texture>(path);
    }

    // The url with a query parameter that changes each call, so no cache answers it.
    public static string NoCacheUrl(string url)
    {
        string sep = url.IndexOf('?') >= 0 ? "&" : "?";
        return string.Format("{0}{1}t={2}", url, sep, DateTime.UtcNow.Ticks);
    }
}
