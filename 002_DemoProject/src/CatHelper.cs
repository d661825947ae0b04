/// <summary>
/// 猫的全局状态
/// </summary>
public static class CatHelper
{
    /// <summary>
    /// 猫求撸时是否出声；界面打开时关掉，关闭后恢复
    /// </summary>
    public static bool IsPalySound { get; set; } = true;
}
