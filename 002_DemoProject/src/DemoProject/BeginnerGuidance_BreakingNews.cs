/*
 * Pop-up tutorial page that BreakingNews opens by this name on its first use; Close only closes
 * the form.
 */
using UnityEngine;

namespace DemoProject
{
    public class BeginnerGuidance_BreakingNews : BRARILIO.BaseUIForm
    {
        void Awake()
        {
            CurrentUIType.UIForms_Type = BRARILIO.UIFormType.PopUp;
            CurrentUIType.UIForms_ShowMode = BRARILIO.UIFormShowMode.ReverseChange;
            CurrentUIType.UIForm_LucencyType = BRARILIO.UIFormLucenyType.Lucency;
        }
        public void Close()
        {
            CloseUIForm();

        }
    }
}
