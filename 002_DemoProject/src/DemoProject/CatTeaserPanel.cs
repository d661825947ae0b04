using BRARILIO;

namespace DemoProject
{
    /// <summary>
    /// 逗猫棒小游戏界面。这里先只有 CatCollider 读写的静态标记，界面本身随小游戏一起补上。
    /// </summary>
    public class CatTeaserPanel : BaseUIForm
    {
        /// <summary>
        /// 专注度，识破真招时减少
        /// </summary>
        public static int concentration;

        /// <summary>
        /// 喂食度，识破假招时增加
        /// </summary>
        public static int feedDegree;

        /// <summary>
        /// 收回逗猫棒，CatCollider 处理后清除
        /// </summary>
        public static bool withdrawBool;

        /// <summary>
        /// 识破，CatCollider 处理后清除
        /// </summary>
        public static bool seeThroughBool;
    }
}
