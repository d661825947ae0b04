using System;

/// <summary>
/// 展示柜存档：每个卡槽放的道具精灵名，空槽为 null 或空串
/// </summary>
[Serializable]
public class CollectionData
{
    /// <summary>
    /// 卡槽数，与 CollectionUnit 的 8 个卡槽一致
    /// </summary>
    public const int SLOT_COUNT = 8;

    public string[] collectionPropName = new string[SLOT_COUNT];
}
