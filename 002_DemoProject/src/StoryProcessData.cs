/*
 * Serialisable list of story records that saves the whole StoryProcessData through GameData on
 * every addition.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 剧情进度存档：读完（或做出结果）的剧情记录
/// </summary>
[Serializable]
public class StoryProcessData
{
    public List<StoryDataComponent> StoryDatas = new List<StoryDataComponent>();

    /// <summary>
    /// 添加一条记录并立即存档
    /// </summary>
    public void AddStoryData(StoryDataComponent data)
    {
        StoryDatas.Add(data);
        // Saves straight after each Add, so a record is never held only in memory.
        GameData.SaveData(typeof(StoryProcessData));
    }
}
