using UnityEngine;

/// <summary>
/// 舞台镜头晃动的标记：StageManager 开场时置 true、结束时置 false；StageMainCamera 查看角色信息时关掉，关闭后恢复。
/// </summary>
public class CameraShake : MonoBehaviour
{
    public static bool CameraShakeBool;
}
