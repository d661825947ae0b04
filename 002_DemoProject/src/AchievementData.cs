using System;
using System.Collections.Generic;

/// <summary>
/// 成就存档
/// </summary>
[Serializable]
public class AchievementData
{
    /// <summary>
    /// 从空表开始：AchievementHelper.IsExist 在表为 null 时一律拒绝添加
    /// </summary>
    public List<AchievementInfo> achievements = new List<AchievementInfo>();
}
