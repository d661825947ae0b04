using UnityEngine;

/// <summary>
/// Achievement names stored in AchievementInfo.name. AchievementHelper matches them by exact string
/// equality, so changing a value stops previously saved entries from counting as earned.
/// </summary>
public class AchievementConst {
	/// <summary>
	/// 撸猫大师
	/// </summary>
	public const string CAT1 = "撸猫大师";
	/// <summary>
	/// 黄金手指
	/// </summary>
	public const string CAT2 = "黄金手指";
	/// <summary>
	/// 你是职业邮差！
	/// </summary>
	public const string READTHELETTER1 = "你是职业邮差！";
	/// <summary>
	/// 令制作组感动！
	/// </summary>
	public const string READTHELETTER2 = "令制作组感动！";
	/// <summary>
	/// 谢谢你！忠实玩家！
	/// </summary>
	public const string READTHELETTER3 = "谢谢你！忠实玩家！";
	/// <summary>
	/// 婚姻不止恋爱的酸臭2
	/// </summary>
	public const string STORY1 = "婚姻不止恋爱的酸臭2";
	/// <summary>
	/// 刺往往长在自己拔不掉的位置2
	/// </summary>
	public const string STORY2 = "刺往往长在自己拔不掉的位置2";
	/// <summary>
	/// 偷窃更需要好运气
	/// </summary>
	public const string STORY3 = "偷窃更需要好运气";
	/// <summary>
	/// 黑天鹅之死2
	/// </summary>
	public const string STORY4 = "黑天鹅之死2";
	/// <summary>
	/// 因为长得好所以当主角对话2
	/// </summary>
	public const string STORY5 = "因为长得好所以当主角对话2";

}
