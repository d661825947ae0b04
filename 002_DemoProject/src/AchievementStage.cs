/// <summary>
/// 成就完成情况
/// </summary>
public enum AchievementStage
{
    /// <summary>
    /// 已达成，奖励未领取
    /// </summary>
    Achieve,

    /// <summary>
    /// 奖励已领取
    /// </summary>
    Get
}
