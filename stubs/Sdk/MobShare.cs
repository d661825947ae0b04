// Stand-in for the project's share SDK wrapper (MobTech ShareSDK): the share service is not rebuilt.
using System.Collections.Generic;
using BRARILIO;
using UnityEngine;

/// <summary>
/// Used as UnitySingleton&lt;MobShare&gt;. Share completes on the next frame and reports success the
/// way the SDK's callback reaches the game: the MessageCenter message "Dailyshare"
/// (ProConst.DAILY_SHARE), which FixedForm waits for to pay the daily share reward.
/// </summary>
public class MobShare : MonoBehaviour
{
    private readonly List<string> _pending = new List<string>();

    public void Init()
    {
    }

    /// <summary>
    /// platformName is "WeChatMoments", "WeChat" or "Microblog".
    /// </summary>
    public void Share(string platformName)
    {
        _pending.Add(platformName);
    }

    void Update()
    {
        if (_pending.Count == 0)
        {
            return;
        }
        var done = _pending.ToArray();
        _pending.Clear();
        foreach (var platformName in done)
        {
            MessageCenter.SendMessage(DemoProject.ProConst.DAILY_SHARE, new KeyValuesUpdate(DemoProject.ProConst.DAILY_SHARE, platformName));
        }
    }
}
