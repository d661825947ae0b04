namespace Server
{
    /// <summary>
    /// 协议头部标志位
    /// </summary>
    public enum ProtocolFlag
    {
        /// <summary>
        /// 起始值
        /// </summary>
        None,

        /// <summary>
        /// SQL
        /// </summary>
        Sql,

        /// <summary>
        /// Gift
        /// </summary>
        Gift,

        /// <summary>
        /// 心跳
        /// </summary>
        Heart
    }
}
