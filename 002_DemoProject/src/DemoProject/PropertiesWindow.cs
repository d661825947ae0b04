/*
 * Shows a pop-up of four consumable items and lets the player spend one to gain physical power;
 * the counts live in PlayerPrefs as strings keyed by item name. Display loads the counts into
 * _showcase and the labels. Grid handles a tap: it checks the count and the power cap, spends the
 * item through AfterUsingProps and sends the gain on PHYSICAL_POWER. Current and maximum power
 * arrive as a "current_max" string on PROPERTIESWINDOWPHYSICALPOWER2, and a
 * PROPERTIESWINDOWPHYSICALPOWER3 message spends the last chosen item again and resends the saved
 * request.
 */
using UnityEngine;
using UnityEngine.UI;
using BRARILIO;
using System;
using DemoProject;

namespace DemoProject
{
    /// <summary>
    /// 属性弹出窗
    /// </summary>
    public class PropertiesWindow : BRARILIO.BaseUIForm
    {
        /// <summary>
        /// 三个道具的数值
        /// </summary>
        public Text[] _showcaseText;

        /// <summary>
        /// 记录体力
        /// </summary>
        private float physicalPower;
        /// <summary>
        /// 记录最大体力值
        /// </summary>
        private float physicalPowerMax;

        /// <summary>
        /// 记录选中的道具序号
        /// </summary>
        private int chosenItem;

        /// <summary>
        /// 记录体力需求
        /// </summary>
        private string[] mandatoryUsage;

        /// <summary>
        /// These names also serve as PlayerPrefs keys; index i matches _showcase[i],
        /// _showcaseText[i] and the Grid value.
        /// </summary>
        private string[] _showcase_2_CommodityName = new string[] { "嗨乐", "刘师傅泡面", "土县小吃", "抗饿天使牌至尊饼干" };

        /// <summary>
        /// Cached counts as strings; an item with no PlayerPrefs key keeps the "0" here.
        /// </summary>
        private string[] _showcase = new string[] { "0", "0", "0", "0" };



        void Awake()
        {
            CurrentUIType.UIForms_Type = BRARILIO.UIFormType.PopUp;
            CurrentUIType.UIForms_ShowMode = BRARILIO.UIFormShowMode.ReverseChange;
            CurrentUIType.UIForm_LucencyType = BRARILIO.UIFormLucenyType.Lucency;

            // Closing starts the plot tutorial only while "Tutorial_5" is unset and
            // SetPlotSlotObjects is at least 1; the key is then written so the tutorial does not
            // repeat.
            RigisterButtonObjectEvent("Close", p =>
            {
                CloseUIForm();

                /// <summary>播放声音</summary>
                UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");

                /// <summary>新手指引--参观完道具后打开剧情</summary>
                if (!PlayerPrefs.HasKey("Tutorial_5") && PlayerPrefs.GetInt("SetPlotSlotObjects") >= 1)
                {
                    OpenUIForm(ProConst.BEGINNER_GUIDANCE_PLOT);
                    PlayerPrefs.SetString("Tutorial_5", "1");
                }
                else
                {
                    Singleton<EventManager>.Instance.DispatchEvent("coquetrySound", unitEvent.SetValue(false));
                }
            });



            string[] messageMenuAnim = { "menuAnim", "0" };
            SendMessage(ProConst.MENU_ANIM, "menuAnim", messageMenuAnim);

            ReceiveMessage(ProConst.PROPERTIESWINDOWPHYSICALPOWER2, p =>
            {
                // 按位取，切割字符串
                string currentAndMax = (p.Values as string);
                // For example, "35_100" gives physicalPower 35 and physicalPowerMax 100.
                string[] st = currentAndMax.Split('_');
                physicalPower = float.Parse(st[0]);
                physicalPowerMax = float.Parse(st[1]);
            });



            // Spends one of the item last chosen in Grid (chosenItem) and resends the request saved
            // there in mandatoryUsage.
            ReceiveMessage(ProConst.PROPERTIESWINDOWPHYSICALPOWER3, p =>
            {
                AfterUsingProps(chosenItem);
                // An empty stored string is shown as x0.
                if (PlayerPrefs.GetString(_showcase_2_CommodityName[chosenItem]) == string.Empty)
                {
                    _showcaseText[chosenItem].text = "x" + "0";
                }
                else
                    _showcaseText[chosenItem].text = "x" + PlayerPrefs.GetString(_showcase_2_CommodityName[chosenItem]);





                SendMessage(ProConst.PHYSICAL_POWER, "tili", mandatoryUsage);

            });


        }

        void Start()
        {




            if (StartProject.iPhoneX)
            {
                RectTransform gameObjectRect = gameObject.GetComponent<RectTransform>();
                gameObjectRect = gameObjectRect.transform as RectTransform;
                gameObjectRect.sizeDelta = new Vector2(0, -80f);
                gameObjectRect.anchoredPosition = new Vector2(0, -40f);
            }
        }

        /// <summary>
        /// 点击某个商品 
        /// </summary>
        /// <param name="value"></param>
        public void Grid(int value)
        {
            // Index 4 is the shop entry rather than an item: it replaces this window with the
            // store and sends GAME_STORE_FOOD.
            if (value == 4)
            {
                CloseUIForm();
                OpenUIForm(ProConst.GAME_STORE);

                SendMessage(ProConst.GAME_STORE_FOOD, "GAME_STORE_FOOD", string.Empty);

                /// <summary>播放声音</summary>
                UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");

                return;
            }



            string[] messageProPhysPower = new string[] { "tili", "0" };



            // A count of zero or less shows the shop hint and spends nothing.
            if (int.Parse(_showcase[value]) <= 0)
            {
                OpenUIForm(ProConst.HINT_WINDOW);

                SendMessage(ProConst.HINT, "HINT", "道具不足,是否前往商城。");

                /// <summary>播放声音</summary>
                UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");

                return;
            }
            else
            {
                // Asks for the current power; the PROPERTIESWINDOWPHYSICALPOWER2 handler stores
                // the reply in physicalPower and physicalPowerMax.
                SendMessage(ProConst.PROPERTIESWINDOWPHYSICALPOWER, "PROPERTIESWINDOWPHYSICALPOWER", string.Empty);
            }



            chosenItem = value;

            if (int.Parse(_showcase[value]) > 0)
            {
                // The gain is value * 10 + 10, so items 0 to 3 give 10, 20, 30 or 40. The same
                // array is kept in mandatoryUsage for a later resend.
                messageProPhysPower[1] = (((value * 10) + 10).ToString());
                mandatoryUsage = messageProPhysPower;

                // The cap is twice the maximum. Example: power 90, max 50, item 1 gives 90 + 20 =
                // 110, which is over 100, so the hint shows and no item is spent.
                if (physicalPower + ((value * 10) + 10) <= physicalPowerMax * 2)
                {
                    AfterUsingProps(value);
                }
                else
                {
                    OpenUIForm(ProConst.HINT_WINDOW);


                    SendMessage(ProConst.HINT, "HINT", "体力已经达到上限。");


                    /// <summary>播放声音</summary>
                    UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");

                    return;
                }
            }



            switch (value)
            {
                case 0:
                    /// <summary>播放声音</summary>
                    UnitySingleton<AudioManager>.Instance.PlayEffectAudio("喝可乐");
                    break;
                case 1:
                    /// <summary>播放声音</summary>
                    UnitySingleton<AudioManager>.Instance.PlayEffectAudio("吃面");
                    break;
                case 2:
                    /// <summary>播放声音</summary>
                    UnitySingleton<AudioManager>.Instance.PlayEffectAudio("沙县");
                    break;
                case 3:
                    /// <summary>播放声音</summary>
                    UnitySingleton<AudioManager>.Instance.PlayEffectAudio("压缩饼干");
                    break;
            }



            if (value != 4)
            {
                // Reads the count back from PlayerPrefs after AfterUsingProps has written it.
                if (PlayerPrefs.GetString(_showcase_2_CommodityName[value]) == string.Empty)
                {
                    _showcaseText[value].text = "x" + "0";
                }
                else
                    _showcaseText[value].text = "x" + PlayerPrefs.GetString(_showcase_2_CommodityName[value]);
            }



            // Sends {"tili", gain} to the PHYSICAL_POWER listener.
            SendMessage(ProConst.PHYSICAL_POWER, "tili", messageProPhysPower);
        }

        /// <summary>
        /// 减去使用完后的道具个数
        /// </summary>
        private void AfterUsingProps(int value)
        {
            // Parses the cached count, subtracts one, and writes the result to both PlayerPrefs
            // and the cache so they agree; for example "3" becomes "2".
            int valNumber = int.Parse(_showcase[value]);
            valNumber--;

            PlayerPrefs.SetString(_showcase_2_CommodityName[value], valNumber.ToString());
            _showcase[value] = valNumber.ToString();
        }



        public override void Display()
        {
            base.Display();
            DispatchEvent(false);
            Singleton<EventManager>.Instance.DispatchEvent("coquetrySound", unitEvent.SetValue(true));



            // Each label is refreshed from PlayerPrefs when the key exists, otherwise from the
            // cached value.
            for (int i = 0; i < _showcase_2_CommodityName.Length; i++)
            {
                if (PlayerPrefs.HasKey(_showcase_2_CommodityName[i]))
                {
                    _showcase[i] = PlayerPrefs.GetString(_showcase_2_CommodityName[i]);
                    _showcaseText[i].text = "x" + _showcase[i];
                }
                else
                {
                    _showcaseText[i].text = "x" + _showcase[i];
                }
            }



            string[] messageMenuAnim = { "menuAnim", "0" };

            SendMessage(ProConst.MENU_ANIM, "menuAnim", messageMenuAnim);
        }

        public override void Hiding()
        {
            base.Hiding();
            DispatchEvent(true);
        }
    }
}
