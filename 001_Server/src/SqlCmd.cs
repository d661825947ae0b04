namespace Server
{
    /// <summary>
    /// SQLCmd常量
    /// </summary>
    public class SqlCmd
    {
        /// <summary>
        /// 查询
        /// </summary>
        public const string Query = "query";

        /// <summary>
        /// 上传
        /// </summary>
        public const string Upload = "upload";

        /// <summary>
        /// 下载
        /// </summary>
        public const string Download = "download";

        /// <summary>
        /// 更新
        /// </summary>
        public const string Update = "update";

        /// <summary>
        /// 上滚查询
        /// </summary>
        public const string UpQuery = "up";

        /// <summary>
        /// 下滚查询
        /// </summary>
        public const string BouttomQuery = "bouttom";
    }
}
