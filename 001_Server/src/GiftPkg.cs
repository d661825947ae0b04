using System;

namespace Server
{
    /// <summary>
    /// 礼物包类
    /// </summary>
    [Serializable]
    public class GiftPkg : BasePkg
    {
        /// <summary>
        /// 发送包时的时间刻度
        /// </summary>
        public long ticks;
    }
}
