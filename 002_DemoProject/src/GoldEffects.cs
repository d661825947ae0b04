using UnityEngine;

/// <summary>
/// 获得金币特效的标记：FixedForm 与 StoryWindow 在发金币时置 true。
/// </summary>
public class GoldEffects : MonoBehaviour
{
    public static bool GoldEffectBool;
}
