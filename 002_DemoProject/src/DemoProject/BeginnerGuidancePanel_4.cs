/*
 * Steps a pop-up tutorial page through three clicks on OpenPanel, counted in i, by toggling the
 * child objects _0 to _3. The first click swaps _1 for _2, and the second hides _2 and _0 and
 * shows _3. The third sets the "Tutorial_2" PlayerPrefs key, closes the panel and dispatches
 * "tutorial" with false.
 */
using UnityEngine;

namespace DemoProject
{
    /// <summary>
    /// 新手引导面板4
    /// </summary>
    public class BeginnerGuidancePanel_4 : BRARILIO.BaseUIForm
    {
        /// <summary>
        /// Click counter; clicks past the third match no case and do nothing.
        /// </summary>
        private int i = 0;

        public GameObject _0;
        public GameObject _1;
        public GameObject _2;
        public GameObject _3;


        private void Awake()
        {
            CurrentUIType.UIForms_Type = BRARILIO.UIFormType.PopUp;
            CurrentUIType.UIForms_ShowMode = BRARILIO.UIFormShowMode.ReverseChange;
            CurrentUIType.UIForm_LucencyType = BRARILIO.UIFormLucenyType.Lucency;
            // Initial step: _0 and _1 are visible, _2 and _3 hidden.
            _0.SetActive(true);
            _1.SetActive(true);
            _2.SetActive(false);
            _3.SetActive(false);
        }
        public void Start()
        {
            if (StartProject.iPhoneX)
            {
                var rectTransform = gameObject.GetComponent<RectTransform>();
                rectTransform.sizeDelta = new Vector2(0, 160);
                rectTransform.anchoredPosition = new Vector2(0, -160);
            }
        }
        public void OpenPanel()
        {
          i++; 
          switch (i)
          {
              case 1:
                  _1.SetActive(false);
                _2.SetActive(true);
        break;
              case 2:
                  _2.SetActive(false);
                  _0.SetActive(false);
                  _3.SetActive(true);
        break;
              case 3:
                  PlayerPrefs.SetInt("Tutorial_2", 1);
                  CloseUIForm();
                  Singleton<EventManager>.Instance.DispatchEvent("tutorial", unitEvent.SetValue(false));
                  break;
          }
          
        }

        /// <summary>
        /// 显示页面
        /// </summary>
        public override void Display()
        {
            base.Display();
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
