/*
 * Pop-up panel that, on Display, calls the inherited DispatchEvent with false and sends
 * coquetrySound true, and on Hiding calls DispatchEvent with true. Close closes the form, plays
 * the home-page UI click sound and sends coquetrySound false.
 */
using Server;
using UnityEngine;
using UnityEngine.UI;
using BRARILIO;

namespace DemoProject
{
    public class ScenarioPanel : BaseUIForm {
        
        // Use this for initialization

        void Awake()
        {
            // Awake sets the form type, show mode and transparency, which the inherited BaseUIForm
            // logic reads.
            CurrentUIType.UIForms_Type = UIFormType.PopUp;
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;
        }
        void Start () {
           
        }
        // Update is called once per frame
        void Update () {
            
        }

        public void Close()
        {
            CloseUIForm();
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");
            Singleton<EventManager>.Instance.DispatchEvent("coquetrySound", unitEvent.SetValue(false));
        }

        public override void Display()
        {
            base.Display();
            DispatchEvent(false);
            Singleton<EventManager>.Instance.DispatchEvent("coquetrySound", unitEvent.SetValue(true));
        }

        public override void Hiding()
        {
            base.Hiding();
            DispatchEvent(true);
        }
    }
}
