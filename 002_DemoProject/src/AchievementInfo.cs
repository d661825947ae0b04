using UnityEngine;

/// <summary>
/// 成就数据
/// </summary>
[System.Serializable]
public sealed class AchievementInfo {

	/// <summary>
	/// 成就名字
	/// </summary>
	public string name;

	/// <summary>
	/// 完成情况
	/// </summary>
	public AchievementStage achievementStage;
}
