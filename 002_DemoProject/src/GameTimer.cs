using System;

/// <summary>
/// 以 DateTime ticks 记录的时间点到现在经过的时间
/// </summary>
public static class GameTimer
{
    public static TimeSpan Timer(long ticks)
    {
        return new TimeSpan(DateTime.Now.Ticks - ticks);
    }

    public static double GetMinutes(long ticks)
    {
        return Timer(ticks).TotalMinutes;
    }
}
