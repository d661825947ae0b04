/*
 * Second tutorial pop-up. One tap closes it and posts the Scenario message that leads the tutorial
 * on into the letter view.
 */
namespace DemoProject
{
    /// <summary>
    /// 新手引导面板2：由面板1打开，点一下关闭并让菜单打开看信界面（菜单收到 "Scenario" 消息），
    /// 引导在信里的 BeginnerGuidancePanel_3 和面板4继续。
    /// </summary>
    public class BeginnerGuidancePanel_2 : BRARILIO.BaseUIForm
    {
        private void Awake()
        {
            CurrentUIType.UIForms_Type = BRARILIO.UIFormType.PopUp;
            CurrentUIType.UIForms_ShowMode = BRARILIO.UIFormShowMode.ReverseChange;
            CurrentUIType.UIForm_LucencyType = BRARILIO.UIFormLucenyType.Lucency;
        }

        public void OpenPanel()
        {
            // Closing comes first. MessageCenter calls its handlers synchronously, so they run
            // after this pop-up has already been closed.
            CloseUIForm();
            SendMessage("Scenario", "SCENARIO", string.Empty);
        }
    }
}
