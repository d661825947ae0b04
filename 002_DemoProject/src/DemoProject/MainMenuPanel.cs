/*
 * Runs the start screen. Awake sets this form to the Normal type and show mode with Lucency, then
 * wires "Btn_Start". A click plays the click sound and replaces this panel with "FixedForm" and
 * "Menu Panel". If the "Tutorial_2" key was saved it then shows the role; otherwise it opens the
 * first beginner guidance panel and raises "tutorial".
 */
using BRARILIO;
using RoomUnit;
namespace DemoProject
{
    public class MainMenuPanel : BaseUIForm
    {
        private void Awake()
        {
            CurrentUIType.UIForms_Type = UIFormType.Normal;
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.Normal;
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;

            RigisterButtonObjectEvent("Btn_Start", delegate (UnityEngine.GameObject p)
            {
                UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");              
                if (UnityEngine.PlayerPrefs.HasKey("Tutorial_2"))
                {
                    CloseUIForm();
                    OpenUIForm("FixedForm");
                    OpenUIForm("Menu Panel");
                    Singleton<EventManager>.Instance.DispatchEvent("showRole", null);
                }
                else
                {
                    CloseUIForm();
                    OpenUIForm("FixedForm");
                    OpenUIForm("Menu Panel");
                    OpenUIForm("BeginnerGuidancePanel_1");
                    Singleton<EventManager>.Instance.DispatchEvent("tutorial", unitEvent.SetValue(true));  
                }

                // Raised on both branches, after the guidance choice.
                Singleton<EventManager>.Instance.DispatchEvent("begin", unitEvent.SetValue(true));
            });
        }

        private void Start()
        {

        }
    }
}
