/*
 * Fixed first tutorial page: OpenPanel closes it and opens "BeginnerGuidancePanel_2", advancing
 * the tutorial chain. Display and Hiding call DispatchEvent with false and true.
 */
using UnityEngine;


namespace DemoProject
{
    /// <summary>
    /// 新手引导面板1
    /// </summary>
    public class BeginnerGuidancePanel_1 : BRARILIO.BaseUIForm
    {
        private void Awake()
        {
            CurrentUIType.UIForms_Type = BRARILIO.UIFormType.Fixed;
            CurrentUIType.UIForms_ShowMode = BRARILIO.UIFormShowMode.ReverseChange;
            CurrentUIType.UIForm_LucencyType = BRARILIO.UIFormLucenyType.Lucency;
        }

        public void OpenPanel()
        {
            CloseUIForm();
            OpenUIForm("BeginnerGuidancePanel_2");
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
