using UnityEngine;

/// <summary>
/// 商店货架提示动画的标记：初始为 true，GameStore 在玩家第一次滑动货架后把它清掉。
/// </summary>
public class Showcase : MonoBehaviour
{
    public static bool animBool = true;
}
