/*
 * Shows UI forms through UIManager after first sending a MenuAnim message. SendMessage wraps a
 * name and content in KeyValuesUpdate and hands it to MessageCenter under the given message type.
 */
using UnityEngine;
using BRARILIO;

namespace RoomUnit
{
    public class UnitUIManager : Singleton<UnitUIManager>
    {
        public UnitUIManager() { }

        //显示UI界面
        public void ShowUIForms(string uiFormName)
        {
            //关闭左右按钮
            SendMessage("MenuAnim", "menuAnim", new string[] { "menuAnim", "0" });

            UIManager.GetInstance().ShowUIForms(uiFormName);
        }

        public void SendMessage(string msgType, string msgName, object msgContent)
        {
            KeyValuesUpdate kv = new KeyValuesUpdate(msgName, msgContent);
            //实现给MsgType的addressKey发送消息
            MessageCenter.SendMessage(msgType, kv);
        }
    }
}
