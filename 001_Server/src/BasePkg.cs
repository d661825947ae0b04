using System;

namespace Server
{
    /// <summary>
    /// 所有数据类的父类
    /// </summary>
    [Serializable]
    public class BasePkg
    {
    }
}
