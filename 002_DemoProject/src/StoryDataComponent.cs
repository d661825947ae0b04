using System;

/// <summary>
/// 一条剧情记录
/// </summary>
[Serializable]
public class StoryDataComponent
{
    public string storyName;

    /// <summary>
    /// 分支剧情的选择
    /// </summary>
    public string chooseName;

    public bool result;
}
