using UnityEngine;

/// <summary>
/// 屏幕适配：画面按设计分辨率制作，运行时拉伸到真实屏幕（与 Self_Adaption 的面板缩放相同）
/// </summary>
public static class GameAdaptive
{
    /// <summary>
    /// 把 root 按 真实屏幕/设计分辨率 缩放，横竖分别拉伸铺满屏幕
    /// </summary>
    public static void ScreenAdaptive(Transform root, float width, float height)
    {
        root.localScale = new Vector3(Screen.width / width, Screen.height / height, 1);
    }

    /// <summary>
    /// 抵消父节点的横竖不等比拉伸，让 t（如粒子特效）在屏幕上保持原来的比例：
    /// 横向缩放改为与纵向一致
    /// </summary>
    public static void ToScreenLocal(Transform t)
    {
        if (t.parent == null)
        {
            return;
        }

        Vector3 parentScale = t.parent.lossyScale;
        if (parentScale.x == 0 || parentScale.y == 0)
        {
            return;
        }

        Vector3 scale = t.localScale;
        t.localScale = new Vector3(scale.x * parentScale.y / parentScale.x, scale.y, scale.z);
    }
}
