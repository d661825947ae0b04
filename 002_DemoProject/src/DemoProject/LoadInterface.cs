/*
 * Loading screen that counts progress messages and, on the finish message, swaps itself for the
 * opening animation. Both handlers are registered in Awake, so they are in place before any
 * progress is reported.
 */
using BRARILIO;
using UnityEngine.UI;

namespace DemoProject
{
    /// <summary>
    /// 加载界面：GameManager.Awake 打开它。SceneManager 每放好一个场景物体发一次 "LoadingSchedule"，
    /// 进度条前进一格（格数在预设里设好）；LoadSceneFinish 发 "LoadInterface" 时关闭自己，打开开场动画。
    /// </summary>
    public class LoadInterface : BaseUIForm
    {
        public Slider schedule;

        private void Awake()
        {
            CurrentUIType.UIForms_Type = UIFormType.Normal;
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.Normal;
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;

            ReceiveMessage(ProConst.LOADING_SCHEDULE, delegate (KeyValuesUpdate p)
            {
                // A Slider clamps value to maxValue, so extra messages past the preset count leave
                // the bar full.
                schedule.value += 1;
            });
            ReceiveMessage(ProConst.LOAD_INTERFACE, delegate (KeyValuesUpdate p)
            {
                // Closes by its own name first, then opens the animation form by its ProConst
                // name.
                CloseUIForm();
                OpenUIForm(ProConst.OPEN_ANIMA);
            });
        }
    }
}
