/*
 * Pop-up that shows the monthly news text for the year and month stored in PlayerPrefs, loaded as
 * a TextAsset from Resources. Display hides the "GameManager" object and keeps a reference so
 * Close can reactivate it. Display also dispatches "coquetrySound" true, which Close answers with
 * false. Start opens a tutorial page the first time the panel ever starts.
 */
using UnityEngine;
using UnityEngine.UI;
namespace DemoProject
{
    public class BreakingNews : BRARILIO.BaseUIForm
    {
        public Text contentHead;
        public Text content;

        private string timeText;
        private string year;
        private string month;
        private GameObject gameManagerObj;
        void Awake()
        {
            CurrentUIType.UIForms_Type = BRARILIO.UIFormType.PopUp;
            CurrentUIType.UIForms_ShowMode = BRARILIO.UIFormShowMode.ReverseChange;
            CurrentUIType.UIForm_LucencyType = BRARILIO.UIFormLucenyType.Lucency;
        }

        void Start()
        {
            //判断新手引导
            if (!PlayerPrefs.HasKey("Tutorial_3"))
            {
                // The key is written right after opening, so the tutorial appears only while
                // "Tutorial_3" has never been set.
                OpenUIForm("BeginnerGuidance_BreakingNews");
                PlayerPrefs.SetInt("Tutorial_3", 1);
            }
            if (StartProject.iPhoneX)
            {
                var rectTransform = gameObject.GetComponent<RectTransform>();
                rectTransform.sizeDelta = new Vector2(0, -80);
                rectTransform.anchoredPosition = new Vector2(0, -40);
            }
        }

        public void Close()
        {
            CloseUIForm();
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");
            DispatchEvent(true);
            // gameManagerObj stays null if Close runs before any Display or if Find found nothing.
            if (gameManagerObj != null)
            {
                gameManagerObj.SetActive(true);
            }
            Singleton<EventManager>.Instance.DispatchEvent("coquetrySound", unitEvent.SetValue(false));
        }

        /// <summary>
        /// 显示页面
        /// </summary>
        public override void Display()
        {
            base.Display();
            DispatchEvent(false);
            Singleton<EventManager>.Instance.DispatchEvent("coquetrySound", unitEvent.SetValue(true));
            gameManagerObj = GameObject.Find("GameManager"); 
            if (gameManagerObj != null)
            {
                gameManagerObj.SetActive(false);
            }
            // A missing key is first written with a default and read back, so year and month
            // always come from PlayerPrefs and stay set for later shows.
            if (PlayerPrefs.HasKey("Year"))
            {
                year = PlayerPrefs.GetString("Year");
            }
            else
            {
                PlayerPrefs.SetString("Year", "2008");
                year = PlayerPrefs.GetString("Year");
            }
            if (PlayerPrefs.HasKey("Month"))
            {
                month = PlayerPrefs.GetString("Month");
            }
            else
            {
                PlayerPrefs.SetString("Month", "05");
                month = PlayerPrefs.GetString("Month");
            }
            // The path is "Calendar/" followed by the year with "年" and the month with "月", and a
            // TextAsset must exist there for the stored year and month.
            TextAsset textAsset = (TextAsset)Resources.Load("Calendar/" + year + "年/" + month + "月");
            // The header is built from the same year and month, so it matches the loaded text.
            contentHead.text = year + "年" + month + "月\n本月大事记录";
            content.text = textAsset.text;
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
