using UnityEngine;

/// <summary>
/// 场景单元 命名空间
/// </summary>
namespace RoomUnit
{
	/// <summary>
	/// 角色状态
	/// </summary> 
	public enum RoleState
	{
		/// <summary>
		/// Room is the zero value, so a newly created RoleState field starts as Room rather than
		/// Out.
		/// </summary>
		Room,       //房间里
		Out,        //离开
	}

	/// <summary>
	/// 单位管理器类
	/// </summary>
	public delegate void UnitHandler();

	/// <summary>
	/// 猫事件
	/// </summary>
	/// <param touch="是否触碰">触碰状态</param> 
	public delegate void CatHandler(bool isTouch = false);

	/// <summary>
	/// 单位注册接口
	/// </summary> 
	public interface IUnitRegisterEvent
	{
		/// <summary>
		/// 业务注册
		/// </summary> 
		void RegisterEvent();
	}

	/// <summary>
	/// 单元更新接口
	/// </summary> 
	public interface IUnitAction
	{
		/// <summary>
		/// 更新
		/// </summary> 
		void UnitUpdate();
	}

	/// <summary>
	/// 单位处理接口
	/// </summary> 
	internal interface IUnitHandler
	{
		/// <summary>
		/// 是否显示中
		/// </summary>
		bool IsShown { get; }

		/// <summary>
		/// 显示单位
		/// </summary>
		void ShowUnit();

		/// <summary>
		/// 隐藏单位
		/// </summary> 
		void HideUnit();
	}

	/// <summary>
	/// 鼠标事件接口 
	/// </summary> 
	internal interface IMouseEvent
	{
		/// <summary>
		/// 鼠标按下
		/// </summary> 
		void MouseDown();

		/// <summary>
		/// 鼠标弹起
		/// </summary> 
		void MouseUp();

		/// <summary>
		/// 弹起不满足
		/// </summary> 
		void MouseUpFail();
	}
}
