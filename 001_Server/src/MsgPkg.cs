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
        public string[] name;

        /// <summary>
        /// 聊天信息
        /// </summary>
        public string[] msg;

        /// <summary>
        /// 玩家标记
        /// </summary>
        public int[] number;

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public MsgPkg()
        {
            // The three arrays are parallel: entry i of name, msg and number describe one chat
            // line, so they must always have equal length.
            name = new string[1];
            msg = new string[1];
            number=new int[1];
        }

        /// <summary>
        /// 构造指定数组长度的MsgPkg
        /// </summary>
        /// <param name="size">数组长度</param>
        public MsgPkg(int size)
        {
            // Size sets how many chat lines the package carries; zero gives empty arrays and a
            // negative size throws.
            name = new string[size];
            msg = new string[size];
            number = new int[size];
        }
        #endregion
    }
}
