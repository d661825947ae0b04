using System;

namespace Server
{
    /// <summary>
    /// 聊天消息类
    /// </summary>
    [Serializable]
    public class MsgPkg : BasePkg
    {
        /// <summary>
        /// 客户端玩家名字
        /// </summary>
        public string name;

        /// <summary>
        /// 聊天信息
        /// </summary>
        public string msg;

        /// <summary>
        /// 玩家标记
        /// </summary>
        public int number;

        /// <summary>
        /// 发送时间
        /// </summary>
        public string time;
    }
}
