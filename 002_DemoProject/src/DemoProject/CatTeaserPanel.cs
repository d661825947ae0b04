/*
 * Keeps the cat teaser mini-game's score and button input in static fields, so another script can
 * read them without a reference to this form. Each opening zeroes both scores and clears both
 * flags, the buttons only raise flags, and Close shuts the form before sending its events.
 */
using BRARILIO;

namespace DemoProject
{
    /// <summary>
    /// 逗猫棒小游戏界面（弹出窗体）。猫和逗猫棒在窗体里由 CatCollider 播放；两个按钮只设标记，
    /// CatCollider 在下一帧处理后清除，并改写专注度和喂食度。
    /// </summary>
    public class CatTeaserPanel : BaseUIForm
    {
        /// <summary>
        /// 专注度，识破真招时减少
        /// </summary>
        public static int concentration;

        /// <summary>
        /// 喂食度，识破假招时增加
        /// </summary>
        public static int feedDegree;

        /// <summary>
        /// 收回逗猫棒，CatCollider 处理后清除
        /// </summary>
        public static bool withdrawBool;

        /// <summary>
        /// 识破，CatCollider 处理后清除
        /// </summary>
        public static bool seeThroughBool;

        private void Awake()
        {
            CurrentUIType.UIForms_Type = UIFormType.PopUp;
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;
        }

        /// <summary>
        /// 每次打开重新计分
        /// </summary>
        public override void Display()
        {
            // The scores and flags are static, so without this reset the previous opening's values
            // would carry over, including a press left unhandled at the last close.
            base.Display();
            DispatchEvent(false);
            concentration = 0;
            feedDegree = 0;
            withdrawBool = false;
            seeThroughBool = false;
        }

        /// <summary>
        /// 收回逗猫棒按钮
        /// </summary>
        public void Withdraw()
        {
            // Pressing again before the flag is cleared only sets it again; presses do not queue.
            withdrawBool = true;
        }

        /// <summary>
        /// 识破按钮
        /// </summary>
        public void SeeThrough()
        {
            seeThroughBool = true;
        }

        /// <summary>
        /// 关闭按钮：回到房间，猫的求撸声恢复
        /// </summary>
        public void Close()
        {
            // DispatchEvent(true) here pairs with the DispatchEvent(false) sent in Display.
            CloseUIForm();
            DispatchEvent(true);
            Singleton<EventManager>.Instance.DispatchEvent("coquetrySound", unitEvent.SetValue(false));
        }
    }
}
