using System;

/// <summary>
/// 展示柜存档：每个卡槽放的道具精灵名，空槽为 null 或空串
/// </summary>
[Serializable]
public class CollectionData
{
    /// <summary>
    /// 8 个卡槽，与 CollectionUnit 的卡槽一致
    /// </summary>
    public string[] collectionPropName = new string[8];
}
