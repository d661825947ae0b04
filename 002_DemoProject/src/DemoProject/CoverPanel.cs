/*
 * Blank pop-up held open while achievement banners play, closed by the closeAchievement event.
 */
namespace DemoProject
{
    /// <summary>
    /// 成就横幅期间盖住界面的空白窗体：AchievementUnit.UseQueue 打开它，横幅队列放完发
    /// "closeAchievement" 时关闭。不发 "openPanel"，房间仍能点击（点横幅收起）。
    /// </summary>
    public class CoverPanel : BRARILIO.BaseUIForm
    {
        private void Awake()
        {
            CurrentUIType.UIForms_Type = BRARILIO.UIFormType.PopUp;
            CurrentUIType.UIForm_LucencyType = BRARILIO.UIFormLucenyType.Lucency;
            // The handler ignores the event name and payload and closes this form by UIFormName.
            // ShowMode is left at the Normal default.
            Singleton<EventManager>.Instance.AddEventListener("closeAchievement", (name, obj) => CloseUIForm());
        }
    }
}
