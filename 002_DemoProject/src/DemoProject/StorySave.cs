namespace DemoProject
{
    /// <summary>
    /// 剧情存档
    /// </summary>
    public class StorySave
    {
        public StorySave()
        {

        }
    }
}
