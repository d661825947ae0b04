/*
 * Pop-up tutorial page for the cat. Closing it fires "catTutorial" and "firstTouch" with no
 * payload and then removes the listeners for both names. Display and Hiding pair
 * DispatchEvent(false) with DispatchEvent(true).
 */
using UnityEngine;
namespace DemoProject
{
    public class BeginnerGuidance_Cat : BRARILIO.BaseUIForm
    {
        void Awake()
        {
            CurrentUIType.UIForms_Type = BRARILIO.UIFormType.PopUp;
            CurrentUIType.UIForms_ShowMode = BRARILIO.UIFormShowMode.ReverseChange;
            CurrentUIType.UIForm_LucencyType = BRARILIO.UIFormLucenyType.Lucency;
        }
        public void Close()
        {
            CloseUIForm();
            Singleton<EventManager>.Instance.DispatchEvent("catTutorial", null);
            Singleton<EventManager>.Instance.DispatchEvent("firstTouch", null);
            // The events are dispatched before RemoveEventListener is called on the same names, so
            // their listeners still receive this one.
            Singleton<EventManager>.Instance.RemoveEventListener("catTutorial");
            Singleton<EventManager>.Instance.RemoveEventListener("firstTouch");
        }

        /// <summary>
        /// 显示页面
        /// </summary>
        public override void Display()
        {
            base.Display();
            DispatchEvent(false);
        }

        /// <summary>
        /// 隐藏页面
        /// </summary>
        public override void Hiding()
        {
            base.Hiding();
            DispatchEvent(true);
        }
    }
}
