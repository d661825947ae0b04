using System;

/// <summary>
/// 玩家存档
/// </summary>
[Serializable]
public class PlayerData
{
    /// <summary>
    /// 当前剧情；"finish" 表示本章已读完
    /// </summary>
    public string storyName;

    /// <summary>
    /// 上一段剧情里做出的选择
    /// </summary>
    public string choose;

    /// <summary>
    /// 最后读完的剧情
    /// </summary>
    public string finishStoryName;

    /// <summary>
    /// 做出选择的那段剧情
    /// </summary>
    public string lastStoryName;

    /// <summary>
    /// 上次离开（结算体力）的时间，DateTime ticks
    /// </summary>
    public long outTime;

    /// <summary>
    /// 上次收到外卖礼物的时间，DateTime ticks，0 为从未收到；默认取一天前。
    /// GiftUnit 在它为 0 或距它满一天时请求。
    /// </summary>
    public long takeOutTimer = DateTime.Now.AddDays(-1).Ticks;

    /// <summary>
    /// 招财猫已解锁
    /// </summary>
    public bool isCatFortune;

    /// <summary>
    /// 收音机磁带已解锁
    /// </summary>
    public bool unlockJay;
    public bool unlockMichaelJackson;
}
