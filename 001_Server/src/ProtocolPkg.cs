using System;

namespace Server
{
    /// <summary>
    /// 协议包结构
    /// </summary>
    [Serializable]
    public class ProtocolPkg
    {
        /// <summary>
        /// 标志
        /// </summary>
        public int number;

        /// <summary>
        /// 数据类型
        /// </summary>
        public string cmd;

        /// <summary>
        /// 数据类
        /// </summary>
        public BasePkg pkg;
    }
}
