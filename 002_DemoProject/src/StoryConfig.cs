/// <summary>
/// 剧情配表
/// </summary>
[System.Serializable]
public class StoryConfig
{
    /// <summary>
    /// Rows of this type are returned by StoryHelper.StoryConfigs.
    /// </summary>
    public string name;
    public int index;
    public string finish;
    public string choose;
}
