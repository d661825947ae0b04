/*
 * Base for dialog views: holds two full-size images and two buttons that advance or skip the
 * dialog, plus the text field that shows each line. Subclasses must assign these protected fields
 * before any member here is used, because every property and InitDialogButton reads them directly.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace DemoProject
{
    /// <summary>
    /// 剧情基类
    /// </summary>
    public class BaseDiolog
    {
        protected Image next; //半透明的大背景

        protected Image quick;//半透明的大背景

        protected Button nextButton;//空按钮

        protected Button quickButton;//空按钮

        protected Text dialogText;//对话框文本

        public bool IsQuick { get; set; }

        public bool IsNext { get; set; }

        public virtual string AddDialogWord
        {
            set
            {
                dialogText.text = value;//向对话框添加文本
            }
        }

        public bool IsNextRaycastTarget
        {
            get
            {
                //是否允许触发事件
                return next.raycastTarget;
            }
            set
            {
                next.raycastTarget = value;
            }
        }

        public bool IsQuickRaycastTarget
        {
            get
            {
                return quick.raycastTarget;
            }
            set
            {
                quick.raycastTarget = value;
            }
        }

        /// <summary>
        /// 初始化对话
        /// </summary>
        public void InitDialogButton(UnityAction action1, UnityAction action2)
        {
            // Listeners are added, not replaced, so calling this twice makes each click run both
            // actions twice.
            nextButton.onClick.AddListener(action1);
            quickButton.onClick.AddListener(action2);
        }
    }
}
