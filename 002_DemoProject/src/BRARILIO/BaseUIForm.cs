/*
 * Base class for every UI form. A subclass sets its UIType in Awake, and UIManager loads it by
 * prefab name and switches it with Display, Hiding and Redisplay. The protected helpers let the
 * subclass wire buttons, open and close forms through UIManager, post and receive MessageCenter
 * messages, and raise the open-panel event. CloseUIForm closes by UIFormName, so that name must be
 * set before a form asks to close itself.
 */
using RoomUnit;
using UnityEngine;

namespace BRARILIO
{
    /// <summary>
    /// UI窗体的类型设置：位置（普通/固定/弹出）、显示方式、透明度。各窗体在 Awake 里设置
    /// </summary>
    public class UIType
    {
        /// <summary>
        /// A form whose Awake sets nothing keeps these defaults: Normal position, Normal show mode,
        /// Lucency.
        /// </summary>
        public UIFormType UIForms_Type = UIFormType.Normal;
        public UIFormShowMode UIForms_ShowMode = UIFormShowMode.Normal;
        public UIFormLucenyType UIForm_LucencyType = UIFormLucenyType.Lucency;
    }

    /// <summary>
    /// UI窗体基类：由 UIManager 按窗体名加载、显示和关闭；窗体间通过 MessageCenter 传消息
    /// </summary>
    public class BaseUIForm : MonoBehaviour
    {
        /// <summary>
        /// One UIType object per form instance. CurrentUIType hands out this same object, so an
        /// Awake that writes CurrentUIType.X changes this form's own settings.
        /// </summary>
        private UIType _currentUIType = new UIType();

        /// <summary>
        /// 打开时用的窗体名（预设名），由 UIManager 加载时记下，CloseUIForm 按它关闭
        /// </summary>
        internal string UIFormName { get; set; }

        /// <summary>
        /// 打开面板时发 false，关闭时发 true（"openPanel" 事件，GameManager 据此开关房间输入）
        /// </summary>
        protected UnitEventClass<bool> unitEvent = new UnitEventClass<bool>();

        /// <summary>
        /// Getter only: subclasses change the fields of the shared object and cannot replace it.
        /// </summary>
        public UIType CurrentUIType
        {
            get { return _currentUIType; }
        }

        #region 窗体的状态

        // 显示
        public virtual void Display()
        {
            gameObject.SetActive(true);
        }

        // 隐藏
        public virtual void Hiding()
        {
            gameObject.SetActive(false);
        }

        // 重新显示（上层弹出窗体关闭后）
        public virtual void Redisplay()
        {
            // In the base class this does the same as Display; only overrides tell the two apart.
            gameObject.SetActive(true);
        }

        #endregion

        #region 封装子类常用的方法

        /// <summary>
        /// 给子节点（任意深度，含未激活的）注册点击事件：抬起时回调
        /// </summary>
        protected void RigisterButtonObjectEvent(string buttonName, EventTriggerListener.VoidDelegate delHandle)
        {
            // A direct child is found before any deeper node. For example, with Root/Btn and
            // Root/A/Btn, Root/Btn is returned.
            Transform button = FindChildNode(transform, buttonName);
            if (button == null)
            {
                Debug.LogWarning(name + ": no child named " + buttonName);
                return;
            }
            // Assigning replaces any earlier onUp on that button instead of adding to it. Only
            // pointer-up runs the handler, which is the event the tests' Click sends.
            EventTriggerListener.Get(button.gameObject).onUp = delHandle;
        }

        // 打开窗体
        protected void OpenUIForm(string uiFormName)
        {
            UIManager.GetInstance().ShowUIForms(uiFormName);
        }

        // 关闭当前窗体
        protected void CloseUIForm()
        {
            UIManager.GetInstance().CloseUIForms(UIFormName);
        }

        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="msgType">消息类型</param>
        /// <param name="msgName">消息名</param>
        /// <param name="msgContent">消息内容</param>
        protected void SendMessage(string msgType, string msgName, object msgContent)
        {
            // Listeners get only msgContent, through kv.Values. msgName goes into the constructor
            // but is not kept.
            KeyValuesUpdate kv = new KeyValuesUpdate(msgName, msgContent);
            MessageCenter.SendMessage(msgType, kv);
        }

        /// <summary>
        /// 接收消息
        /// </summary>
        protected void ReceiveMessage(string messageType, MessageCenter.DelMessageDelivery handler)
        {
            // Adds to the multicast for messageType, so registering the same handler twice makes
            // it run twice per message.
            MessageCenter.AddMsgListener(messageType, handler);
        }

        /// <summary>
        /// 面板打开/关闭事件：false 为打开（房间不响应点击），true 为关闭
        /// </summary>
        protected void DispatchEvent(bool b)
        {
            // Every dispatch from this form reuses the same unitEvent object.
            Singleton<EventManager>.Instance.DispatchEvent(UnitEventName.OPEN_PANEL, unitEvent.SetValue(b));
        }

        #endregion

        // 按名字查找子节点：先找直接子节点，再逐层向下
        private static Transform FindChildNode(Transform parent, string childName)
        {
            // Find with a plain name looks only at direct children. The loop then recurses into
            // each child in order, and the first hit returns at once; if nothing matches at any
            // depth, the result is null.
            Transform found = parent.Find(childName);
            if (found != null)
            {
                return found;
            }
            for (int i = 0; i < parent.childCount; i++)
            {
                found = FindChildNode(parent.GetChild(i), childName);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
