/*
 * A popup form that owns the TeamMenber children. It keeps at most one member's dialog open by
 * closing the others whenever a member plays. Display and CloseWindow dispatch opposite values
 * through DispatchEvent and the "coquetrySound" event: false and true on display, true and false
 * on close. Closing also resets every member and hides the letter.
 */
using UnityEngine;
using BRARILIO;

namespace DemoProject
{
    public class TeamWindow : BaseUIForm
    {
        public GameObject letterObj;

        private TeamMenber[] teamMenbers;

        private void Awake()
        {
            CurrentUIType.UIForms_Type = UIFormType.PopUp;
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;
            // The members are collected once here, so TeamMenber components added later are not
            // managed.
            teamMenbers = gameObject.GetComponentsInChildren<TeamMenber>();
        }

        public void PlayDiolog(TeamMenber menber)
        {
            foreach (var item in teamMenbers)
            {
                // Skips the caller and any member whose dialog is already hidden, so only open
                // dialogs are reset.
                if (item != menber && item.IsDiologActive)
                {
                    item.IsDiologActive = false;
                    item.DBReset();
                }
            }
        }

        public void CloseLeeter()
        {
            letterObj.SetActive(false);
        }

        public void CloseWindow()
        {
            foreach (var item in teamMenbers)
            {
                item.ResetSelf();
            }

            CloseUIForm();
            CloseLeeter();
            DispatchEvent(true);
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
        }
    }
}
