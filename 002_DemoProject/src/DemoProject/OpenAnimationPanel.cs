/*
 * Runs an opening screen form that can jump to MainMenuPanel; it sends DispatchEvent(false) when
 * shown and DispatchEvent(true) when hidden.
 */
using BRARILIO;
using UnityEngine;

namespace DemoProject
{
    public class OpenAnimationPanel : BaseUIForm
    {
        public void Awake()
        {
            //设置窗体属性
            CurrentUIType.UIForms_Type = UIFormType.Normal;
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.Normal;
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;
        }

        //跳过到主菜单
        public void JumpMenu()
        {
            CloseUIForm();
            OpenUIForm("MainMenuPanel");
        }

        /// <summary>
        /// 显示状态
        /// </summary>
        public override void Display()
        {
            base.Display();
            DispatchEvent(false);
        }

        /// <summary>
        /// 隐藏状态
        /// </summary>
        public override void Hiding()
        {
            base.Hiding();
            // Hiding sends the opposite value to Display, so together the two calls bracket the
            // time this form is on screen.
            DispatchEvent(true);
        }
    }
}
