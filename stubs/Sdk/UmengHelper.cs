// Stand-in for the project's analytics wrapper (Umeng): nothing is sent anywhere; events are kept.
using System.Collections.Generic;

public static class UmengHelper
{
    /// <summary>
    /// Stand-in only: every event id passed to SendEvent, in order.
    /// </summary>
    public static readonly List<string> sentEvents = new List<string>();

    public static void Init()
    {
    }

    public static void SendEvent(string eventId)
    {
        sentEvents.Add(eventId);
    }
}
