using UnityEngine;

/// <summary>
/// 日志
/// </summary>
public static class Log
{
    public static void Write(string msg)
    {
        Debug.Log(msg);
    }
}
