// Game-wide notifications: a screen sends a named event, listeners subscribe to Received.
public enum EventName
{
    NewRankContestListReady,
}

public static class EventSender
{
    public delegate void EventHandler(object sender, EventName name);

    public static event EventHandler Received;

    public static void Send(object sender, EventName name)
    {
        EventHandler handler = Received;
        if (handler != null)
        {
            handler(sender, name);
        }
    }
}
