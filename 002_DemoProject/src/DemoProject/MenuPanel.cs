/*
 * Runs a menu bar that opens the other game forms and an ad button limited by a daily quota and a
 * cooldown. Start reads the quota and cooldown back from PlayerPrefs and subtracts the time spent
 * away: "NumberOfAds" holds the count, "AdvertisingMinute" the minutes, "AdvertisingBool" the flag
 * and "OfflineAdvertisingTime" the last tick time. Update counts the cooldown down and saves it
 * every minute. OpenAdvertising offers the confirm panel only when no cooldown runs, and
 * AdvertisingConfirm plays the ad. Its callback, OnAdvertisingText, spends one quota and starts a
 * 60-minute cooldown.
 */
using RoomUnit;
using BRARILIO;
using UnityEngine;
using UnityEngine.UI;
namespace DemoProject
{
    /// <summary>
    /// 菜单界面
    /// </summary>
    public class MenuPanel : BaseUIForm
    {
        public Animator anim;
        //广告
        public GameObject Advertising;
        public GameObject AdvertisingPanel;
        /// <summary>
        /// True while the ad cooldown runs, mirrored by the "AdvertisingBool" pref; while it is
        /// true, OpenAdvertising shows a hint instead of the confirm panel.
        /// </summary>
        private bool advertisingBool = false;
        /// <summary>
        /// Length of one cooldown tick in seconds; advertisingTime is reset to this each time
        /// minute drops by one.
        /// </summary>
        private float secondsPerMinute = 60; 
        /// <summary>
        /// Remaining cooldown in whole ticks; Start replaces the initial 60 with the
        /// "AdvertisingMinute" pref.
        /// </summary>
        private float minute = 60;
        private float advertisingTime = 60;
        public GameObject lizitiexiao;
        public Image guanGaoImage;
        public Button gunaGaoButton;
        public Sprite[] guanGaos;
        void Awake()
        {
            CurrentUIType.UIForms_Type = UIFormType.Fixed;
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.Normal;
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;
            ReceiveMessage("MenuAnim", delegate (KeyValuesUpdate p)
            {
                // The payload must be a string array with at least two entries; entry 1 is parsed
                // as the "anim" integer, so a non-number throws FormatException.
                string[] values = p.Values as string[];
                anim.SetInteger("anim", int.Parse(values[1]));
            });
            ReceiveMessage("Scenario", delegate (KeyValuesUpdate p)
            {
                OpenUIForm("LookAtTheLetterPanel");
            });

        
        }

        void Start()
        {
            if (StartProject.iPhoneX)
            {
                RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
                rectTransform = rectTransform.transform as RectTransform;
                rectTransform.sizeDelta = new Vector2(0, -80);
                rectTransform.anchoredPosition = new Vector2(0, -40);
            }

            // Today's date string is itself a pref key, so its absence marks the first Start of
            // the day, which resets the quota to 3.
            string date = System.DateTime.Now.ToString("yyyy:MM:dd");//现在的时间
            if (PlayerPrefs.HasKey(date))
            {
                if (!PlayerPrefs.HasKey("NumberOfAds"))
                {
                    PlayerPrefs.SetInt("NumberOfAds", 3);
                }
                if (PlayerPrefs.GetInt("NumberOfAds") > 0)
                {
                    Advertising.SetActive(true);
                    // A full quota of 3 means no ad was watched today, so lizitiexiao is shown and
                    // the image is drawn at full colour.
                    if (PlayerPrefs.GetInt("NumberOfAds") == 3)
                    {
                        lizitiexiao.SetActive(true);
                        guanGaoImage.color = new Color(1, 1, 1, 1);
                    }
                }
                else
                {
                    Advertising.SetActive(false);
                    lizitiexiao.SetActive(false);
                }
            }
            else
            {
                PlayerPrefs.SetInt("NumberOfAds", 3);
                PlayerPrefs.SetInt(date, 0);
                Advertising.SetActive(true);

                lizitiexiao.SetActive(true);
                PlayerPrefs.SetFloat("AdvertisingMinute", 0);
                guanGaoImage.color = new Color(1, 1, 1, 1);
            }
            // Sprites are indexed by the quota n: the normal sprite is n-1 and the pressed sprite
            // n+2. For example, n=3 uses 2 and 5, and n=1 uses 0 and 3. With n=0 the sprites are
            // left unchanged.
            if (PlayerPrefs.GetInt("NumberOfAds") - 1 > -1)
            {
                guanGaoImage.sprite = guanGaos[PlayerPrefs.GetInt("NumberOfAds") - 1];
                SpriteState state = new SpriteState();
                state.pressedSprite = guanGaos[PlayerPrefs.GetInt("NumberOfAds") + 2];
                guanGaoImage.GetComponent<Button>().spriteState = state;
            }

            if (PlayerPrefs.HasKey("AdvertisingMinute"))
            {
                minute = PlayerPrefs.GetFloat("AdvertisingMinute");
            }
            else
            {
                PlayerPrefs.SetFloat("AdvertisingMinute", 0);
                minute = 0;
            }

            if (PlayerPrefs.HasKey("OfflineAdvertisingTime"))
            {
                // Returning here also skips the "AdvertisingBool" restore below, so
                // advertisingBool stays false when the quota is full or spent.
                if (PlayerPrefs.GetInt("NumberOfAds") == 3 || PlayerPrefs.GetInt("NumberOfAds") == 0)
                {
                    return;
                }
                System.DateTime time = System.DateTime.Now;
                string savedTimeText = PlayerPrefs.GetString("OfflineAdvertisingTime");

                System.DateTime savedTime = System.Convert.ToDateTime(savedTimeText);
                System.DateTime currentTime = System.Convert.ToDateTime(time);
                System.TimeSpan savedSpan = new System.TimeSpan(savedTime.Ticks);
                System.TimeSpan currentSpan = new System.TimeSpan(currentTime.Ticks);
                // Whole minutes since the last saved tick are taken off the cooldown. For example,
                // 40 left, saved at 10:00 and restarted at 10:25 leaves 15. The result can drop
                // below zero, which Update treats as finished.
                minute -= (int)currentSpan.Subtract(savedSpan).TotalMinutes;

            }

            if (PlayerPrefs.HasKey("AdvertisingBool"))
            {
                if (PlayerPrefs.GetInt("AdvertisingBool") == 0)
                {
                    advertisingBool = false;
                }
                else
                {
                    // A saved cooldown is dropped once the quota is full again, as after the daily
                    // reset above.
                    if (PlayerPrefs.GetInt("NumberOfAds") == 3)
                    {
                        advertisingBool = false;
                        return;
                    }
                    advertisingBool = true;
                }
            }
            else
            {
                PlayerPrefs.SetInt("AdvertisingBool", 0);
                advertisingBool = false;
            }
        }
        void Update()
        {
            if (advertisingBool == true)
            {
                if (PlayerPrefs.GetInt("NumberOfAds") == 3 || PlayerPrefs.GetInt("NumberOfAds") == 0)
                {
                    advertisingBool = false;
                    return;
                }
                if (minute > 0)
                {
                    // While seconds remain, the button is dimmed and lizitiexiao is hidden.
                    if (advertisingTime > 0)
                    {
                        advertisingTime -= Time.deltaTime;
                        lizitiexiao.SetActive(false);
                        guanGaoImage.color = new Color(0.4f, 0.4f, 0.4f, 255);
                    }
                    else
                    {
                        // Each 60-second tick takes one off minute and saves both the count and
                        // the tick time, which Start uses to subtract time spent away.
                        advertisingTime = secondsPerMinute;
                        minute--;
                        PlayerPrefs.SetFloat("AdvertisingMinute", minute);
                        PlayerPrefs.SetString("OfflineAdvertisingTime", System.DateTime.Now.ToString());
                    }
                }
                else
                {
                    // Cooldown over: the saved flag and minutes are cleared and the button is
                    // shown lit again.
                    PlayerPrefs.SetInt("AdvertisingBool", 0);
                    PlayerPrefs.SetFloat("AdvertisingMinute", 0);
                    minute = 0;
                    advertisingBool = false;
                    lizitiexiao.SetActive(true);

                    guanGaoImage.color = new Color(1, 1, 1, 1);
                }
            }
        }

        /// <summary>
        /// value picks the form: 1 scenario, 2 store, 3 accomplishments, 5 team, 6 settings. Any
        /// other value opens nothing but still plays the sound and resets "anim" to 0.
        /// </summary>
        public void OnMenuButton(int value)
        {
            DispatchEvent(false);
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");
            switch (value)
            {
                case 1:
                    OpenUIForm("ScenarioPanel");
                    break;
                case 2:
                    OpenUIForm("GameStore");
                    break;
                case 3:
                    OpenUIForm("AccomplishmentPanel");
                    break;
                case 5:
                    OpenUIForm("TeamWindow");
                    break;
                case 6:
                    OpenUIForm("SetPanel");
                    break;
            }
            anim.SetInteger("anim", 0);
        }


        public void OpenAdvertising()
        {
            DispatchEvent(false);
            if (!advertisingBool)
            {
                Singleton<EventManager>.Instance.DispatchEvent("coquetrySound", unitEvent.SetValue(true));
                AdvertisingPanel.SetActive(true);
            }
            else
            {
                DispatchEvent(true);
                OpenUIForm("HintWindow");
                SendMessage("hint", "HINT", "请过段时间在来领取奖励吧！");
            }
        }
        public void AdvertisingConfirm()
        {
            DispatchEvent(false);
            AdvertisingPanel.SetActive(false);
            // The quota is not spent here; OnAdvertisingText decrements it when the ad calls back.
            // The button is hidden early when this is the last ad.
            if (PlayerPrefs.GetInt("NumberOfAds") > 0)
            {
                if (PlayerPrefs.GetInt("NumberOfAds") - 1 <= 0)
                {
                    Advertising.SetActive(false);
                    lizitiexiao.SetActive(false);
                }
                ADManager.adCallback = OnAdvertisingText;
                ADManager.ShowAD();
                UmengHelper.SendEvent("Share_Event");

            }

        }
        public void AdvertisingCancel()
        {
            AdvertisingPanel.SetActive(false);
            DispatchEvent(true);
            Singleton<EventManager>.Instance.DispatchEvent("coquetrySound", new UnitEventClass<bool>().SetValue(false));
        }

        /// <summary>
        /// Ad callback: spends one quota and refreshes the sprite pair for the new count (3→2 uses
        /// sprites 1 and 4). It then starts a 60-minute cooldown, saving the flag, minutes and
        /// start time so Start can resume it.
        /// </summary>
        public void OnAdvertisingText()
        {
            PlayerPrefs.SetInt("NumberOfAds", PlayerPrefs.GetInt("NumberOfAds") - 1);
            if (PlayerPrefs.GetInt("NumberOfAds") - 1 > -1)
            {
                guanGaoImage.sprite = guanGaos[PlayerPrefs.GetInt("NumberOfAds") - 1];
                SpriteState state = new SpriteState();
                state.pressedSprite = guanGaos[PlayerPrefs.GetInt("NumberOfAds") + 2];
                guanGaoImage.GetComponent<Button>().spriteState = state;
            }
            Debug.Log(PlayerPrefs.GetInt("NumberOfAds"));
            PlayerPrefs.SetInt("AdvertisingBool", 1);
            advertisingBool = true;
            minute = 60f;
            advertisingTime = secondsPerMinute;
            PlayerPrefs.SetFloat("AdvertisingMinute", minute);
            PlayerPrefs.SetString("OfflineAdvertisingTime", System.DateTime.Now.ToString());
            DispatchEvent(true);
        }
    }
}
