using DemoProject;

/// <summary>
/// 案发现场（舞台）的状态：Proscenium 与 StageMainCamera 打开时新建并开始，推理结束时结束。
/// 舞台的状态都在各组件的静态标记里，这里统一设置。
/// </summary>
public class StageManager : iStage
{
    /// <summary>
    /// 回到舞台初始状态：未聚焦、第一幕灯光、没有返回请求
    /// </summary>
    public void InitializeStage()
    {
        RayCamera.encompassmentBool = false;
        RayCamera.stopScene = true;
        Lighting.StageLightingBool = false;
        Proscenium.backtrack = false;
        StageMainCamera.backtrack = false;
    }

    /// <summary>
    /// 开始：镜头开始晃动
    /// </summary>
    public void StartStage()
    {
        CameraShake.CameraShakeBool = true;
    }

    /// <summary>
    /// 结束：镜头停止晃动，退出聚焦
    /// </summary>
    public void EndStage()
    {
        CameraShake.CameraShakeBool = false;
        RayCamera.encompassmentBool = false;
    }
}
