namespace Server
{
    /// <summary>
    /// 协议相关常量
    /// </summary>
    public class ProtocolConst
    {
        /// <summary>
        /// 初始化空间大小
        /// </summary>
        public const int InitBufferSize = 1024 * 4;

        /// <summary>
        /// 单个数据大小
        /// </summary>
        public const int ReceiveBufferSize = 1024 * 4;
    }
}
