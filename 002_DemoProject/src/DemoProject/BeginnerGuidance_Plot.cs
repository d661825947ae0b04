/*
 * Pop-up tutorial page. OnPlot closes it and sends "LookPlot" with the "LOOK_PLOT" key and an
 * empty payload. Showing the page dispatches "coquetrySound" with true.
 */
using UnityEngine;

namespace DemoProject
{
    public class BeginnerGuidance_Plot : BRARILIO.BaseUIForm
    {
        void Awake()
        {
            CurrentUIType.UIForms_Type = BRARILIO.UIFormType.PopUp;
            CurrentUIType.UIForms_ShowMode = BRARILIO.UIFormShowMode.ReverseChange;
            CurrentUIType.UIForm_LucencyType = BRARILIO.UIFormLucenyType.Lucency;
        }

        void Start()
        {
            // On iPhoneX the page is resized and shifted with the same values
            // BeginnerGuidancePanel_4 uses.
            if (StartProject.iPhoneX)
            {
                var rectTransform = gameObject.GetComponent<RectTransform>();
                rectTransform.sizeDelta = new Vector2(0, 160);
                rectTransform.anchoredPosition = new Vector2(0, -160);
            }
        }
        public void OnPlot()
        {
            CloseUIForm();
            SendMessage("LookPlot", "LOOK_PLOT", string.Empty);

        }

        /// <summary>
        /// 显示页面
        /// </summary>
        public override void Display()
        {
            base.Display();
            DispatchEvent(false);
            Singleton<EventManager>.Instance.DispatchEvent("coquetrySound", unitEvent.SetValue(true));
        }

        /// <summary>
        /// 隐藏页面
        /// </summary>
        public override void Hiding()
        {
            base.Hiding();
        }
    }
}
