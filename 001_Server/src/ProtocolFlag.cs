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
        Heart,

        /// <summary>
        /// 已发送的空包
        /// </summary>
        NullPkg,

        /// <summary>
        /// 留言板
        /// </summary>
        MsgBoard,

        /// <summary>
        /// 其他玩家的信
        /// </summary>
        MessageProtocol
    }
}
