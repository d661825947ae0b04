// Stand-in for the project's analytics wrapper (Umeng): nothing is sent anywhere.
public static class UmengHelper
{
    public static void Init()
    {
    }

    public static void SendEvent(string eventId)
    {
    }
}
