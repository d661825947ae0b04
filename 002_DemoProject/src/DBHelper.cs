/*
 * Builds a DragonBones armature either from a data asset or from a name looked up in Resources.
 * Both paths meet in Build, which reuses the given object and any armature component already on
 * it, and calls Init on that component every time.
 */
using DragonBones;
using UnityEngine;

/// <summary>
/// 动态创建 DragonBones 骨骼。和运行时的工厂一样，骨骼组件加在传入的物体上（已有就沿用），
/// 没有传物体时新建一个以骨骼名命名的物体。
/// </summary>
public static class DBHelper
{
    /// <summary>
    /// 按龙骨数据名创建
    /// </summary>
    public static UnityArmatureComponent BuildDragonBone(string dragonBonesName, string armatureName, GameObject parent, bool isUGUI)
    {
        // 按名字创建的只有剧情舞台（StoryStage），数据在 Resources 的 Story/DBData/<名字>；
        // 它读骨骼的 unityData 贴图材质来淡入淡出，所以要把数据带上
        UnityDragonBonesData data = Resources.Load<UnityDragonBonesData>(DemoProject.StoryConst.DBDATA + dragonBonesName);
        // If no asset exists at that path, data is null and is passed on unchanged.
        return Build(dragonBonesName, data, armatureName, parent, isUGUI);
    }

    /// <summary>
    /// 按龙骨数据资源创建
    /// </summary>
    public static UnityArmatureComponent BuildDragonBone(UnityDragonBonesData data, string armatureName, GameObject parent, bool isUGUI)
    {
        // data must not be null here, since its dataName is read.
        return Build(data.dataName, data, armatureName, parent, isUGUI);
    }

    private static UnityArmatureComponent Build(string dragonBonesName, UnityDragonBonesData data, string armatureName, GameObject parent, bool isUGUI)
    {
        // A given parent becomes the armature object itself, not the parent of a new child.
        GameObject armatureObj = parent != null ? parent : new GameObject(armatureName);

        // An existing component is reused, so building again onto the same object re-initialises
        // it instead of adding a second armature.
        UnityArmatureComponent component = armatureObj.GetComponent<UnityArmatureComponent>();
        if (component == null)
        {
            component = armatureObj.AddComponent<UnityArmatureComponent>();
        }
        component.Init(dragonBonesName, armatureName, data, isUGUI);

        return component;
    }
}
