using UnityEngine;


// UIWindow命名空间
namespace BRARILIO
{
    /// <summary>
    /// UI窗体类型
    /// </summary>
    public enum UIFormType
    {
        /// <summary>
        /// 普通窗体
        /// </summary>
        Normal,
        /// <summary>
        /// 固定窗体
        /// </summary>
        Fixed,
        /// <summary>
        /// 弹出窗体
        /// </summary>
        PopUp,
    }

    /// <summary>
    /// UI窗体显示类型
    /// </summary>
    public enum UIFormShowMode
    {
        /// <summary>
        /// 普通显示
        /// </summary>
        Normal,
        /// <summary>
        /// 反向切换：执行这个窗体时，它就是显示状态，再次执行时，就是隐藏状态
        /// </summary>
        ReverseChange,
        /// <summary>
        /// 隐藏其他窗体
        /// </summary>
        HideOther,
    }

    /// <summary>
    /// UI窗体透明度类型
    /// </summary>
    public enum UIFormLucenyType
    {
        /// <summary>
        /// 完全透明：不能穿透
        /// </summary>
        Lucency,
        /// <summary>
        /// 半透明：不能穿透
        /// </summary>
        Translucence,
        /// <summary>
        /// 低透明度：不能穿透
        /// </summary>
        ImPenetrable,
        /// <summary>
        /// 可以穿透：没有透明效果
        /// </summary>
        Pentrate
    }
}
