/*
 * Resource folder prefixes for story assets; callers append a file name, for example CG plus a
 * name to get a CG prefab.
 */
namespace DemoProject
{
    /// <summary>
    /// 剧情资源路径
    /// </summary>
    public class StoryConst
    {
        public const string PATH = "Story/";
        public const string PREFAB = "Story/Prefab/";
        public const string CG = "Story/CG/";
        public const string DBDATA = "Story/DBData/";
        public const string LETTER = "Story/Letter/";
        public const string CSV = "Story/CSV/";
    }
}
