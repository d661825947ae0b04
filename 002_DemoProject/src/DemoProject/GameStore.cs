/*
 * Runs a two-shelf shop UI form: a twelve-slot shelf of one-time items and a four-slot shelf of
 * food bought in quantities. Horizontal drags, or the Play and Food buttons that fake a drag,
 * change _currentShelfCount and raise flags that Update reads to slide the two shelf panels by
 * 1080 units, refilling their slots from the price dictionaries and PlayerPrefs. OnBuy opens the
 * Buy or Inquiry panel for a 1-based slot. btnBuy or btnInquiry then sends the cost as a
 * GameStoreMoney_1 message, and the GameStoreMoney_2 receiver registered in Awake applies the
 * result. Ownership lives in PlayerPrefs under each item's name: "0" or "1" for shelf 1, and a
 * count for shelf 2.
 */
using System.Collections.Generic;
using BRARILIO;
using UnityEngine;
using UnityEngine.UI;

namespace DemoProject
{
    /// <summary>
    /// Most members assume _currentShelfCount is 1 or 2 and that whichCommodity is 1-based. Both
    /// stay as they are between OnBuy and the money reply, so a reply is applied to whichever shelf
    /// and slot were chosen last.
    /// </summary>
    public class GameStore : BaseUIForm
    {     
        #region 手指触屏事件数据区
        /// <summary>
        /// Start sets the swipe threshold to 5% of the screen width.
        /// </summary>
        private float fingerActionSensitivity;                          //手指拖动触发距离
        /// <summary>
        /// Screen position where the current press began; every drag length in Update is measured
        /// from this point.
        /// </summary>
        private float fingerBeginX = 0.0f;                              //开始触摸 X 坐标
        private float fingerBeginY = 0.0f;                              //开始触摸 Y 坐标

        private float fingerCurrentX = 0.0f;                            //手指当前触碰X坐标
        private float fingerCurrentY = 0.0f;                            //手指当前触碰Y坐标

        /// <summary>
        /// Start-to-current difference of the press. toAddFingerAction later zeroes the smaller
        /// axis, so only one direction is left to decide on.
        /// </summary>
        private float fingerSegmentX = 0.0f;                            //触碰线段X方向向量值
        private float fingerSegmentY = 0.0f;                            //触碰线段Y方向向量值

        // 手指触屏状态
        int fingerTouchState;                                         //手指触屏状态
        /// <summary>
        /// NULL allows a new press, TOUCH tracks a drag, and ADD means a swipe already fired for
        /// this press. Only a mouse release sets NULL again, so one drag switches at most one
        /// shelf.
        /// </summary>
        int FINGER_STATE_NULL = 0;                                    //手指触屏状态-空闲
        int FINGER_STATE_TOUCH = 1;                                   //手指触屏状态-碰触
        int FINGER_STATE_ADD = 2;                                     //手指触屏状态-手势动作监听中
        #endregion

        //货架_1.小爸王._龙珠._磁带周杰伦._擎天柱._精灵球._磁带迈克杰克逊._招财猫._电视机._俄罗斯方块卡带._逗猫棒._喂猫____
        private string[] _showcase_1_CommodityName = new string[] { "小爸王", "龙珠", "磁带周杰伦", "擎天柱", "PS", "精灵球", "磁带迈克杰克逊", "招财猫", "电视机",
                                                                    "俄罗斯方块卡带", "逗猫棒", "喂猫" };
        //货架_1字典
        private Dictionary<string, string> _showcase_1;

        //货架_2.嗨乐._刘师傅泡面._土县小吃._抗饿天使牌至尊饼干____
        private string[] _showcase_2_CommodityName = new string[] { "嗨乐", "刘师傅泡面", "土县小吃", "抗饿天使牌至尊饼干" };
        //货架_2字典
        private Dictionary<string, string> _showcase_2;

        public Animator animBack;

        /// <summary>
        /// Slot roots for the first panel, indexed by 0-based slot. FillShowcase_1 walks all twelve
        /// price entries, so this array and the matching Image, Text and sold-out arrays need at
        /// least twelve elements.
        /// </summary>
        public GameObject[] _showcase_1_Objects;

        /// <summary>
        /// Sold-out overlays for shelf 1 slots. They are shown whenever the item's PlayerPrefs
        /// value is anything other than "0".
        /// </summary>
        public GameObject[] _showcase_1_HasBeenSoldOut;

        public Image[] _showcase_1_Image;
        public Text[] _showcase_1_Text;

        /// <summary>
        /// Sprites in the same order as _showcase_1_CommodityName, so slot i, name i and sprite i
        /// always describe the same item; commodity_2_Image pairs with the shelf 2 names in the
        /// same way.
        /// </summary>
        public Sprite[] commodity_1_Image;

        public GameObject[] _showcase_2_Objects;

        public GameObject[] _showcase_2_HasBeenSoldOut;

        public Image[] _showcase_2_Image;
        public Text[] _showcase_2_Text;

        public Sprite[] commodity_2_Image;

        private const int NumberShelves = 4;            //货架总数量
        /// <summary>
        /// Current shelf, kept to 1 or 2 by the swipe guards. Moving to 2 slides panel 1 to x -1080
        /// and panel 2 to 0; moving back slides panel 1 to 0 and panel 2 to 1080.
        /// </summary>
        private int _currentShelfCount = 1;             //当前货架

        /// <summary>
        /// 1-based slot picked in OnBuy; every array or name lookup subtracts 1, so slot 1 reads
        /// index 0.
        /// </summary>
        private int whichCommodity;                 //购买的东西
        /// <summary>
        /// Read only by toAddFingerAction2 while forceSwipe is set: true forces a right swipe to
        /// shelf 1, false a left swipe to shelf 2.
        /// </summary>
        private bool foodOrPlayBool = true;         //食物或者玩物体，true：玩物资，false：食物   

        private float purchaseQuantity;             //购买数量

        public Image[] shelfTags;                   //货架切换标签

        public GameObject MallTips;

        //Buy
        public GameObject Buy;

        public Text acquireDescribeText;            //物品简介
        public Image buyShowImage;                  //物品图像
        public Text buyText;                        //购买提示文本

        //Inquiry
        public GameObject Inquiry;                  
        public InputField inquiryInputField;        //输入框
        public Text functionalDescriptionText;      //物品功能描述文本
        public Text inquiryHintText;                //询问提示文本
        public Text inquiryNumber;                  //询问数量

        /// <summary>
        /// Quantity on the Inquiry panel, kept between 1 and 99 by Subtract and Augment and reset
        /// to 1 each time a shelf 2 item is opened.
        /// </summary>
        public int number;                          //询问数量（Int）

        //Acquire
        public GameObject Acquire;                  //获得界面

        public Image acquireShowImage;              //物品图像

        public Text acquireCongratulationText;      //获得文本

        #region 展示柜移动
        public RectTransform rectShowcase_1;        //货柜_1
        public RectTransform rectShowcase_2;        //货柜_2

        private bool showcase_1_Bool_C = false;      //货柜_1向参数1移动，参数2为负数   values: -1
        private bool showcase_1_Bool_J = false;      //货柜_1向参数1移动，参数2为正数   values: 1

        private bool showcase_2_Bool_C = false;      //货柜_2向参数1移动，参数2为正数   values: 1
        private bool showcase_2_Bool_J = false;      //货柜_2向参数1移动，参数2为负数   values: -1

        /// <summary>
        /// Working x positions of the panels. Update changes these and writes them into
        /// anchoredPosition, clamping panel 1 to -1080..0 and panel 2 to 0..1080 while a slide
        /// runs.
        /// </summary>
        private float _showcaseValue_1;             //货架_1数值
        private float _showcaseValue_2;             //货架_2数值
        #endregion

        public Text moneyText;

        /// <summary>
        /// Set by BtnPlay and BtnFood so the next toAddFingerAction2 ignores the drag values and
        /// uses a fixed direction; that method clears it after use.
        /// </summary>
        private bool forceSwipe = false;

        private bool openFoodShelf = false;

        /// <summary>
        /// Found by name once in Awake. Display hides it and Close shows it again, both only when
        /// StartProject.iPhoneX is set.
        /// </summary>
        private GameObject _gameManager;

        private void Awake()
        {
            _gameManager = GameObject.Find("GameManager");

            CurrentUIType.UIForms_Type = UIFormType.Fixed;
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;
            
            // Handles a purchase result. Only the exact string "1" counts as success; null or any
            // other value takes the failure branch. The panel and item it updates depend on
            // _currentShelfCount and whichCommodity at the moment the message arrives.
            ReceiveMessage("GameStoreMoney_2", delegate (KeyValuesUpdate p)
            {
                string result = p.Values as string;
                if (result == "1")
                {
                    //购买成功
                    switch (_currentShelfCount)
                    {
                        case 1:
                            // Switching MallTips off and on again makes Unity run OnDisable and
                            // then OnEnable on it and its children, instead of leaving an already
                            // active object untouched.
                            MallTips.SetActive(false);
                            MallTips.SetActive(true);
                            Buy.SetActive(false);
                            Acquire.SetActive(true);
                            // Shelf 1 holds one-off items. A success shows the acquire panel,
                            // marks the slot sold out and stores "1" under the item name, which is
                            // what FillShowcase_1 and btnBuy later check.
                            acquireShowImage.sprite = commodity_1_Image[whichCommodity - 1];
                            
                            acquireCongratulationText.text = "恭喜获得：" + _showcase_1_CommodityName[whichCommodity - 1];

                            //增加体力
                            SendMessage("PhysicalPower", "tili", new string[] { "tili", "5" });

                            //提示标签开启
                            _showcase_1_HasBeenSoldOut[whichCommodity - 1].SetActive(true);

                            //信息存储
                            PlayerPrefs.SetString(_showcase_1_CommodityName[whichCommodity - 1], "1");

                            //物体特殊方法开启
                            switch (_showcase_1_CommodityName[whichCommodity - 1])
                            {
                                // These two cases pass the item's own name as the event value.
                                // Other items either dispatch an event with no value or, in
                                // default, get nothing beyond the sold-out mark and the save
                                // above.
                                case "磁带周杰伦":
                                case "磁带迈克杰克逊":
                                    Singleton<EventManager>.Instance.DispatchEvent("addRedioSource", new RoomUnit.UnitEventClass<string>().SetValue(_showcase_1_CommodityName[whichCommodity - 1]));

                                    break;
                                case "招财猫":
                                    Singleton<EventManager>.Instance.DispatchEvent("showCatFortune", null);

                                    break;
                                case "电视机":
                                    Singleton<EventManager>.Instance.DispatchEvent("buyTV", null);

                                    break;
                                case "小爸王":
                                    //判断小爸王是否已经开启
                                    GameData.GetData<TVData>().isBuyFC = true;

                                    // The flag is saved before isBuyTv is checked, so it persists
                                    // even when the TV is not owned yet. buyFC is dispatched here
                                    // only when both flags are already true.
                                    GameData.SaveData(typeof(TVData));

                                    //判断电视机是否已经开启
                                    if (GameData.GetData<TVData>().isBuyTv)
                                    {
                                        Singleton<EventManager>.Instance.DispatchEvent("buyFC", null);
                                    }

                                    break;
                                default:
                                    break;
                            }

                            break;
                        case 2:
                            MallTips.SetActive(false);
                            MallTips.SetActive(true);
                            Inquiry.SetActive(false);
                            Acquire.SetActive(true);

                            // Shelf 2 success closes Inquiry rather than Buy and adds to a stored
                            // count. Unlike shelf 1, it sends no PhysicalPower message and marks
                            // nothing sold out.
                            acquireShowImage.sprite = commodity_2_Image[whichCommodity - 1];

                            // The stored count is parsed as a float, increased by number, and
                            // written back as a string. For example, "3" plus a quantity of 5 is
                            // saved as "8". Start creates the key with "0" if it is missing.
                            acquireCongratulationText.text = "恭喜获得：" + _showcase_2_CommodityName[whichCommodity - 1] + " X：" + this.number;

                            //信息存储
                            PlayerPrefs.SetString(_showcase_2_CommodityName[whichCommodity - 1], (float.Parse(PlayerPrefs.GetString(_showcase_2_CommodityName[whichCommodity - 1])) + this.number).ToString());

                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    //购买失败
                    switch (_currentShelfCount)
                    {
                        // A failure only rewrites the prompt text on whichever panel belongs to
                        // the current shelf. The panel stays open so the player can retry or close
                        // it.
                        case 1:
                            buyText.text = "金币不够!";
                            break;
                        case 2:
                            inquiryHintText.text = "金币不够!";
                            break;
                        default:
                            break;
                    }
                }
            });

            // The money value is shown as received, with no parsing, so any string the sender
            // passes appears as is.
            ReceiveMessage("GameStoreMoney", delegate (KeyValuesUpdate p)
            {
                string money = p.Values as string;
                moneyText.text = money;                
            });
            // Sent after the GameStoreMoney receiver is registered, so a reply to this refresh
            // request has a handler in place.
            SendMessage("UpdateMoney", "UPDATE_MONEY", string.Empty);

            // Another form can ask to open the food shelf. The switch is done on the next Update
            // through openFoodShelf, not inside this callback.
            ReceiveMessage("GameStoreFood", delegate (KeyValuesUpdate p)
            {
                openFoodShelf = true;
            });
        }

        void Start()
        {
            // On a 1080-pixel-wide screen this comes to 54 pixels. Update compares squared
            // lengths, so a drag fires once dx² + dy² exceeds 2916.
            fingerActionSensitivity = Screen.width * 0.05f;

            fingerBeginX = 0.0f;
            fingerBeginY = 0.0f;

            fingerCurrentX = 0.0f;
            fingerCurrentY = 0.0f;

            fingerSegmentX = 0.0f;
            fingerSegmentY = 0.0f;

            fingerTouchState = FINGER_STATE_NULL;

            #region 信息数据
            // Every item name gets a key with "0" if none exists, so later string compares and
            // float.Parse calls find a value. Existing purchases are left untouched.
            for (int i = 0; i < _showcase_1_CommodityName.Length; i++)
            {
                if (!PlayerPrefs.HasKey(_showcase_1_CommodityName[i]))
                {
                    PlayerPrefs.SetString(_showcase_1_CommodityName[i], "0");
                }
            }

            for (int i = 0; i < _showcase_2_CommodityName.Length; i++)
            {
               if (!PlayerPrefs.HasKey(_showcase_2_CommodityName[i]))
                {
                    PlayerPrefs.SetString(_showcase_2_CommodityName[i], "0");
                }
            }
            #endregion

            #region 商品购买价格
            //货架_1
            _showcase_1 = new Dictionary<string, string>();

            // Keys must match the name arrays exactly, because FillShowcase and OnBuy look prices
            // up by name and a missing key throws. Prices stay strings, shown as text or parsed
            // with float.Parse for totals.
            _showcase_1.Add("小爸王", "500");
            _showcase_1.Add("龙珠", "250");
            _showcase_1.Add("磁带周杰伦", "500");
            _showcase_1.Add("擎天柱", "1000");
            _showcase_1.Add("PS", "800");
            _showcase_1.Add("精灵球", "300");
            _showcase_1.Add("磁带迈克杰克逊", "500");
            _showcase_1.Add("招财猫", "300");
            _showcase_1.Add("电视机", "2500");
            _showcase_1.Add("俄罗斯方块卡带", "500");
            _showcase_1.Add("逗猫棒", "250");
            _showcase_1.Add("喂猫", "250");

            //货架_2
            _showcase_2 = new Dictionary<string, string>();

            _showcase_2.Add("嗨乐", "50");
            _showcase_2.Add("刘师傅泡面", "100");
            _showcase_2.Add("土县小吃", "140");
            _showcase_2.Add("抗饿天使牌至尊饼干", "180");
            #endregion

            // Runs after both dictionaries exist and with _currentShelfCount still 1, so the first
            // panel starts with the twelve shelf 1 items.
            FillShowcase_1();

            // All dialogs start hidden. The swipe code checks MallTips.activeSelf, so MallTips
            // must begin inactive for swipes to work.
            Buy.SetActive(false);
            Inquiry.SetActive(false);
            Acquire.SetActive(false);
            MallTips.SetActive(false);

            rectShowcase_1 = this.rectShowcase_1.transform as RectTransform;
            rectShowcase_2 = this.rectShowcase_2.transform as RectTransform;

            // The starting x positions become the base for the slide animation. Later slides only
            // end at 0 and ±1080.
            _showcaseValue_1 = rectShowcase_1.anchoredPosition.x;
            _showcaseValue_2 = rectShowcase_2.anchoredPosition.x;
            
            //刘海屏 追加显示
            if (StartProject.iPhoneX)
            {
                // On notched screens the form is made 24 units shorter and moved down by 12, half
                // of that. For a stretched, centre-pivot rect, this trims 24 units from the top
                // edge only.
                RectTransform rectTransformMain = gameObject.GetComponent<RectTransform>();
                rectTransformMain = rectTransformMain.transform as RectTransform;

                rectTransformMain.sizeDelta = new Vector2(0, -24);
                rectTransformMain.anchoredPosition = new Vector2(0, -12);
            }
        }

        #region 检测

        //测试信息   检测  _showcase_1
        private void FillShowcase_1()
        {
            // Always called with the shelf count already updated, so it loads panel 1's slots with
            // whichever shelf is now current. Shelf 1 prices also set each sold-out overlay from
            // PlayerPrefs.
            switch (_currentShelfCount)
            {
                case 1:
                    //货架_1                
                    for (int i = 0; i < _showcase_1.Count; i++)
                    {
                        _showcase_1_Text[i].text = _showcase_1[_showcase_1_CommodityName[i]];
                        _showcase_1_Image[i].sprite = commodity_1_Image[i];
                        if (PlayerPrefs.GetString(_showcase_1_CommodityName[i]) == "0")
                        {
                            _showcase_1_HasBeenSoldOut[i].SetActive(false);
                        }
                        else
                        {
                            _showcase_1_HasBeenSoldOut[i].SetActive(true);
                        }
                        _showcase_1_Objects[i].SetActive(true);
                    }

                    // Slots beyond the current item count are hidden, so the panel shows exactly
                    // as many slots as the shelf has items.
                    for (int i = _showcase_1.Count; i < _showcase_1_Objects.Length; i++)
                    {
                        if (_showcase_1_Objects[i].activeInHierarchy)
                        {
                            _showcase_1_Objects[i].SetActive(false);
                        }
                    }
                    break;
                case 2:
                    //货架_2
                    for (int i = 0; i < _showcase_2.Count; i++)
                    {
                        _showcase_1_Text[i].text = _showcase_2[_showcase_2_CommodityName[i]];
                        _showcase_1_Image[i].sprite = commodity_2_Image[i];

                        _showcase_1_HasBeenSoldOut[i].SetActive(false);

                        _showcase_1_Objects[i].SetActive(true);
                    }

                    for (int i = _showcase_2.Count; i < _showcase_2_Objects.Length; i++)
                    {
                        if (_showcase_1_Objects[i].activeInHierarchy)
                        {
                            _showcase_1_Objects[i].SetActive(false);
                        }
                    }
                    break;
                default:
                    break;
            }
            
        }

        //测试信息2  检测  _showcase_2
        private void FillShowcase_2()
        {
            // Same job as FillShowcase_1 for the second panel's widgets. It is called on a left
            // swipe and after panel 2 finishes sliding out to 1080.
            switch (_currentShelfCount)
            {
                case 1:
                    //货架_1                
                    for (int i = 0; i < _showcase_1.Count; i++)
                    {
                        _showcase_2_Text[i].text = _showcase_1[_showcase_1_CommodityName[i]];
                        _showcase_2_Image[i].sprite = commodity_1_Image[i];
                        if (PlayerPrefs.GetString(_showcase_1_CommodityName[i]) == "0")
                        {
                            _showcase_1_HasBeenSoldOut[i].SetActive(false);
                        }
                        else
                        {
                            _showcase_1_HasBeenSoldOut[i].SetActive(true);
                        }
                        _showcase_2_Objects[i].SetActive(true);
                    }

                    for (int i = _showcase_1.Count; i < _showcase_1_Objects.Length; i++)
                    {
                        if (_showcase_2_Objects[i].activeInHierarchy)
                        {
                            _showcase_2_Objects[i].SetActive(false);
                        }
                    }
                    break;
                case 2:
                    //货架_2
                    for (int i = 0; i < _showcase_2.Count; i++)
                    {
                        _showcase_2_Text[i].text = _showcase_2[_showcase_2_CommodityName[i]];
                        _showcase_2_Image[i].sprite = commodity_2_Image[i];

                        _showcase_2_HasBeenSoldOut[i].SetActive(false);

                        _showcase_2_Objects[i].SetActive(true);
                    }

                    for (int i = _showcase_2.Count; i < _showcase_2_Objects.Length; i++)
                    {
                        if (_showcase_2_Objects[i].activeInHierarchy)
                        {
                            _showcase_2_Objects[i].SetActive(false);
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion

        void Update()
        {
            // A food-shelf request from the GameStoreFood message is applied here, on the main
            // loop, and then cleared so it fires once.
            if (openFoodShelf)
            {
                BtnFood();

                openFoodShelf = false;
            }

            #region 手指触屏事件
            // A new press is only recorded when the state is NULL, so a press is ignored while the
            // previous one is still held in the ADD state.
            if (Input.GetKeyDown(KeyCode.Mouse0) && fingerTouchState == FINGER_STATE_NULL)
            {
                fingerTouchState = FINGER_STATE_TOUCH;
                fingerBeginX = Input.mousePosition.x;
                fingerBeginY = Input.mousePosition.y;
            }
            if (fingerTouchState == FINGER_STATE_TOUCH)
            {
                //获取触摸结束坐标
                fingerCurrentX = Input.mousePosition.x;
                fingerCurrentY = Input.mousePosition.y;

                //获取移动的距离
                fingerSegmentX = fingerCurrentX - fingerBeginX;
                fingerSegmentY = fingerCurrentY - fingerBeginY;
            }
            if (fingerTouchState == FINGER_STATE_TOUCH)
            {
                //计算触碰距离
                float fingerSegment = fingerSegmentX * fingerSegmentX + fingerSegmentY * fingerSegmentY;
                // Squared lengths avoid a square root. For example, a drag of (40, 40) gives 3200,
                // which passes a 54-pixel threshold (2916).
                if (fingerSegment > (fingerActionSensitivity * fingerActionSensitivity))
                {
                    toAddFingerAction();
                }
            }
            // Release always clears the state, including the ADD state left by a swipe, so the
            // next press can trigger again.
            if (Input.GetKeyUp(KeyCode.Mouse0))
            {
                //手指离开触屏设备
                fingerTouchState = FINGER_STATE_NULL;
            }
            #endregion

            #region 货架_1
            // The slide speed is 50 × 50 = 2500 units per second. At 60 fps that is about 41.7
            // units a frame, so the full 1080 takes roughly 0.43 s.
            if (showcase_1_Bool_C)  //负数
            {
                if (_showcaseValue_1 > -1080)
                {
                    _showcaseValue_1 -= Time.deltaTime * 50 * 50;

                    if (_showcaseValue_1 < -1080)
                    {
                        _showcaseValue_1 = -1080;
                    }
                    // Any open Buy dialog and MallTips are closed on every frame of the slide, so
                    // a purchase prompt cannot stay open across a shelf change.
                    BuyClose();
                }
                else
                {
                    // Once panel 1 is fully out at -1080, its flag drops and it is refilled with
                    // the now-current shelf while off screen.
                    showcase_1_Bool_C = false;

                    FillShowcase_1();
                }

                rectShowcase_1.anchoredPosition = new Vector2(_showcaseValue_1, 0);
            }

            // Moving back to 0 only clears the flag at the end. Refilling for this direction
            // happened when the swipe started.
            if (showcase_1_Bool_J)  //正数
            {
                if (_showcaseValue_1 < 0)
                {
                    _showcaseValue_1 += Time.deltaTime * 50 * 50;

                    if (_showcaseValue_1 > 0)
                    {
                        _showcaseValue_1 = 0;
                    }
                    BuyClose();
                }
                else
                {
                    showcase_1_Bool_J = false;
                }

                rectShowcase_1.anchoredPosition = new Vector2(_showcaseValue_1, 0);
            }
            #endregion

            #region 货架_2
            // Panel 2 leaves toward +1080 and is refilled with FillShowcase_2 once it is fully
            // out, the mirror of panel 1's exit.
            if (showcase_2_Bool_C)  //正数
            {
                if (_showcaseValue_2 < 1080)
                {
                    _showcaseValue_2 += Time.deltaTime * 50 * 50;

                    if (_showcaseValue_2 > 1080)
                    {
                        _showcaseValue_2 = 1080;
                    }
                    BuyClose();
                }
                else
                {
                    showcase_2_Bool_C = false;

                    FillShowcase_2();
                }

                rectShowcase_2.anchoredPosition = new Vector2(_showcaseValue_2, 0);
            }

            if (showcase_2_Bool_J)  //负数
            {
                if (_showcaseValue_2 > 0)
                {
                    _showcaseValue_2 -= Time.deltaTime * 50 * 50;

                    if (_showcaseValue_2 < 0)
                    {
                        _showcaseValue_2 = 0;
                    }
                    BuyClose();
                }
                else
                {
                    showcase_2_Bool_J = false;
                }

                rectShowcase_2.anchoredPosition = new Vector2(_showcaseValue_2, 0);
            }
            #endregion
        }
        //玩物资
        public void BtnPlay()
        {
            // Forces a right swipe, which moves to shelf 1. If shelf 1 is already shown, the guard
            // undoes the change and only the click sound plays.
            foodOrPlayBool = true;

            forceSwipe = true;

            toAddFingerAction2();

            //播放SE
            AudioManager.Instance.PlayEffectAudio("主页所有UI点击声");
        }
        //食物资
        public void BtnFood()
        {
            // Forces a left swipe, which moves to shelf 2. Update also calls this for a
            // GameStoreFood request, so that path plays the click sound too.
            foodOrPlayBool = false;

            forceSwipe = true;

            toAddFingerAction2();

            //播放SE
            AudioManager.Instance.PlayEffectAudio("主页所有UI点击声");
        }

        //手势动作开启
        private void toAddFingerAction()
        {
            // Setting ADD first means that, even when no shelf changes, this press cannot fire
            // again until the mouse is released.
            fingerTouchState = FINGER_STATE_ADD;

            //算法变更 1
            if (Mathf.Abs(fingerSegmentX) > Mathf.Abs(fingerSegmentY))  //移动横着的
            {
                // Only the larger axis is kept. For example, (80, -30) becomes (80, 0), a right
                // swipe; equal magnitudes count as vertical.
                fingerSegmentY = 0;
            }
            else   //移动竖着的
            {
                fingerSegmentX = 0;
            }

            // Vertical swipes lead to empty branches and change nothing.
            if (fingerSegmentX == 0)  //移动竖着的
            {
                if (fingerSegmentY > 0)    //上滑
                {

                }
                else   //下滑
                {

                }
            }
            else  //移动横着的
            {
                // While MallTips is active, which is whenever a buy, inquiry or acquire dialog is
                // up, horizontal swipes are ignored.
                if (fingerSegmentY == 0 && !MallTips.activeSelf)
                {
                    if (fingerSegmentX > 0)  //→滑
                    {
                        // The tag of the shelf being left is hidden before the count changes;
                        // IconInTheControl(true) after the change lights the tag of the new shelf.
                        IconInTheControl(false);

                        // The shelf index is changed first and then checked. If it leaves the
                        // range 1 to 2, or the opposite slide is still running, the change is
                        // undone and the tag is shown again. This lock stops two slides from
                        // fighting.
                        _currentShelfCount--;

                        if (_currentShelfCount == 0 || showcase_1_Bool_C)   //判读货架数量是否为0，移动锁
                        {
                            _currentShelfCount++;

                            IconInTheControl(true);

                            return;
                        }

                        IconInTheControl(true);

                        showcase_1_Bool_J = true;    //货架_1可使用

                        showcase_2_Bool_C = true;    //货架_2可使用

                        FillShowcase_1();
                    }
                    else //← 滑
                    {
                        IconInTheControl(false);

                        _currentShelfCount++;

                        // There are two shelves.
                        if (_currentShelfCount == 3 || showcase_1_Bool_J)   //判读货架数量是否达到上限，移动锁
                        {
                            _currentShelfCount--;

                            IconInTheControl(true);

                            return;
                        }

                        IconInTheControl(true);

                        showcase_1_Bool_C = true;   //货架_1可使用

                        showcase_2_Bool_J = true;   //货架_2可使用

                        FillShowcase_2();
                    }

                    // Showcase.animBool is only written after a switch passes the guard, never on
                    // a blocked swipe.
                    Showcase.animBool = false;
                }
            }


        }

        //货架切换标签控制
        private void IconInTheControl(bool show)
        {
            // Tags are indexed by _currentShelfCount - 1. Callers hide a tag before changing the
            // count and show one after any rollback, so the index stays 0 or 1. For example, on
            // shelf 2 a left swipe hides shelfTags[1], reaches 3, rolls back to 2 and shows
            // shelfTags[1] again.
            if (show)
            {
                if (_currentShelfCount <= 2) //判断多少原件
                {
                    shelfTags[_currentShelfCount - 1].color = new Color(1, 1, 1, 1);
                }
            }
            else  //将原件全部隐藏
            {
                // Unlike the show branch, this has no range check, so it must only run while the
                // count is 1 or 2.
                shelfTags[_currentShelfCount - 1].color = new Color(1, 1, 1, 0);
            }

        }

        //手势动作开启
        private void toAddFingerAction2()
        {
            // A copy of toAddFingerAction that can replace the drag values with a forced
            // direction. It is used by the Play and Food buttons.
            fingerTouchState = FINGER_STATE_ADD;

            //算法变更 1
            if (Mathf.Abs(fingerSegmentX) > Mathf.Abs(fingerSegmentY))  //移动横着的
            {
                fingerSegmentY = 0;
            }
            else   //移动竖着的
            {
                fingerSegmentX = 0;
            }

            if (forceSwipe)
            {                
                // The forced values of ±1 only need a sign. The 5% threshold is not checked on
                // this path.
                if (foodOrPlayBool)
                {
                    fingerSegmentY = 0;
                    fingerSegmentX = 1;
                }
                else
                {
                    fingerSegmentY = 0;
                    fingerSegmentX = -1;
                }

                forceSwipe = false;
            }

            if (fingerSegmentX == 0)  //移动竖着的
            {
                if (fingerSegmentY > 0)    //上滑
                {

                }
                else   //下滑
                {

                }
            }
            else  //移动横着的
            {
                if (fingerSegmentY == 0 && !MallTips.activeSelf)
                {
                    if (fingerSegmentX > 0)  //→滑
                    {
                        IconInTheControl(false);

                        _currentShelfCount--;

                        // If the target shelf is already current, this returns early and leaves
                        // the state at ADD until the next mouse release clears it.
                        if (_currentShelfCount == 0 || showcase_1_Bool_C)   //判读货架数量是否为0，移动锁
                        {
                            _currentShelfCount++;

                            IconInTheControl(true);

                            return;
                        }

                        IconInTheControl(true);

                        showcase_1_Bool_J = true;    //货架_1可使用

                        showcase_2_Bool_C = true;    //货架_2可使用

                        FillShowcase_1();
                    }
                    else //← 滑
                    {
                        IconInTheControl(false);

                        _currentShelfCount++;

                        if (_currentShelfCount == 3 || showcase_1_Bool_J)   //判读货架数量是否达到上限，移动锁
                        {
                            _currentShelfCount--;

                            IconInTheControl(true);

                            return;
                        }

                        IconInTheControl(true);

                        showcase_1_Bool_C = true;   //货架_1可使用

                        showcase_2_Bool_J = true;   //货架_2可使用

                        FillShowcase_2();
                    }

                    Showcase.animBool = false;

                    // After a switch that succeeds, the state goes back to NULL here, so a
                    // button-driven switch does not block the next touch.
                    fingerTouchState = FINGER_STATE_NULL;
                }
            }
        }


        #region 购买界面控制
        /// <summary>
        /// i is the 1-based slot from the UI. It is stored in whichCommodity for btnBuy, btnInquiry
        /// and the result handler. The Buy or Inquiry panel is chosen by the current shelf, not by
        /// the slot.
        /// </summary>
        public void OnBuy(int i)
        {            
            MallTips.SetActive(true);

            animBack.Play("BackGround_Start",0,0);

            whichCommodity = i;

            //播放SE
            AudioManager.Instance.PlayEffectAudio("主页所有UI点击声");

            switch (_currentShelfCount)
            {
                case 1:
                    Buy.SetActive(true);
                    Inquiry.SetActive(false);

                    // Shelf 1 description: slots 2 and 6 (0-based) add a note about listening on
                    // the radio, slot 7 a note about bringing wealth over time, and all other
                    // slots show just the name.
                    switch (whichCommodity - 1)
                    {
                        case 0:
                            acquireDescribeText.text = _showcase_1_CommodityName[whichCommodity - 1];
                            break;
                        case 1:
                            acquireDescribeText.text = _showcase_1_CommodityName[whichCommodity - 1];
                            break;
                        case 2:
                            acquireDescribeText.text = _showcase_1_CommodityName[whichCommodity - 1] + "：购买后可在收音机里收听";
                            break;
                        case 3:
                            acquireDescribeText.text = _showcase_1_CommodityName[whichCommodity - 1];
                            break;
                        case 4:
                            acquireDescribeText.text = _showcase_1_CommodityName[whichCommodity - 1];
                            break;
                        case 5:
                            acquireDescribeText.text = _showcase_1_CommodityName[whichCommodity - 1];
                            break;
                        case 6:
                            acquireDescribeText.text = _showcase_1_CommodityName[whichCommodity - 1] + "：购买后可在收音机里收听";
                            break;
                        case 7:
                            acquireDescribeText.text = _showcase_1_CommodityName[whichCommodity - 1] + "：一定时间会为你带来财富";
                            break;
                        case 8:
                            acquireDescribeText.text = _showcase_1_CommodityName[whichCommodity - 1];
                            break;
                        case 9:
                            acquireDescribeText.text = _showcase_1_CommodityName[whichCommodity - 1];
                            break;
                        case 10:
                            acquireDescribeText.text = _showcase_1_CommodityName[whichCommodity - 1];
                            break;
                        case 11:
                            acquireDescribeText.text = _showcase_1_CommodityName[whichCommodity - 1];
                            break;

                        default:
                            break;
                    }
                    
                    Debug.Log(whichCommodity - 1);
                    buyShowImage.sprite = commodity_1_Image[whichCommodity - 1];
                    // The price string comes straight from the dictionary, so an item listed at
                    // "500" shows 500 in the prompt.
                    buyText.text = "是否花费 " + _showcase_1[_showcase_1_CommodityName[whichCommodity - 1]]
                                       + " 购买？";

                    break;
                //-----------------------------------------------------------------------------------------------
                case 2:
                    Inquiry.SetActive(true);
                    Buy.SetActive(false);

                    //初始化询问数量
                    this.number = 1;
                    // The quantity starts at 1 for each newly opened food item, regardless of what
                    // was picked last time.
                    inquiryNumber.text = this.number.ToString();

                    string experience = string.Empty;
                    // Stamina text per food slot, +10 to +40 in steps of 10. Slots outside 0..3
                    // keep an empty string.
                    switch (whichCommodity - 1)
                    {
                        case 0:
                            experience = "：体力+10";
                            break;
                        case 1:
                            experience = "：体力+20";
                            break;
                        case 2:
                            experience = "：体力+30";
                            break;
                        case 3:
                            experience = "：体力+40";
                            break;
                        default:
                            break;
                    }

                    // Only slots up to index 3 fill the panel texts, which matches the four shelf
                    // 2 names.
                    if(whichCommodity - 1 <= 3)
                    {
                        functionalDescriptionText.text = _showcase_2_CommodityName[whichCommodity - 1] + experience;
                        inquiryHintText.text = _showcase_2_CommodityName[whichCommodity - 1] + " 单件价格："
                                     + _showcase_2[_showcase_2_CommodityName[whichCommodity - 1]];
                    }

                    break;
                default:
                    break;
            }
        }

        //购买
        public void btnBuy()
        {
           //播放SE
            AudioManager.Instance.PlayEffectAudio("主页所有UI点击声");

            // Only shelf 1 has a handler here; shelf 2 purchases go through btnInquiry.
            switch (_currentShelfCount)
            {
                case 1:
                    //判断是否能购买

                    if (PlayerPrefs.GetString(_showcase_1_CommodityName[whichCommodity - 1]) == "0")
                    {
                        // A purchase is requested only when the stored value is "0". The price
                        // string is sent under GameStoreMoney_1, and the result is applied by the
                        // GameStoreMoney_2 handler in Awake.
                        SendMessage("GameStoreMoney_1", "GAME_STORE_MONEY_1", _showcase_1[_showcase_1_CommodityName[whichCommodity - 1]]);

                        animBack.Play("BackGround_Start", 0, 0);
                    }
                    else
                    {
                        // An item already owned gets a message and a different background
                        // animation, and no money message is sent.
                        buyText.text = "已拥有，无法再次购买！";
                        animBack.Play("BackGround_1", 0, 0);
                    }

                    break;
                default:
                    break;
            }
            
        }
        #endregion

        #region 询问界面控制
        //询问数量控制按钮-1
        public void Subtract() 
        {
            // The floor is 1. From 3 you get 2; from 2, since 1 > 1 is false, you get 1; and from
            // 1 it stays 1.
            if((this.number - 1) > 1)
            {
                this.number--;
            }
            else
            {
                this.number = 1;
            }

            inquiryNumber.text = this.number.ToString();
        }

        //询问数量控制按钮+1
        public void Augment() 
        {
            // The cap is 99: 98 becomes 99, and from 99 it stays.
            if((this.number + 1) <= 99)
            {
                this.number++;
            }

            inquiryNumber.text = this.number.ToString();
        }

        //确定数量购买
        public void btnInquiry() 
        {
            //播放SE
            AudioManager.Instance.PlayEffectAudio("主页所有UI点击声");

            switch (_currentShelfCount)
            {
                case 2:
                    // The stored count is parsed as a float; Start makes sure the key exists with
                    // "0".
                    float ownedCount = float.Parse(PlayerPrefs.GetString(_showcase_2_CommodityName[whichCommodity - 1]));

                    // The owned count plus the new quantity may not pass 99. For example, owning
                    // 95 and asking for 5 gives 100, so nothing is sent and no message is shown.
                    if ((ownedCount + this.number) <= 99)
                    {
                        // The total is the unit price times the quantity. For example, a "140"
                        // item bought 3 times sends "420".
                        SendMessage("GameStoreMoney_1", "GAME_STORE_MONEY_1", (float.Parse(_showcase_2[_showcase_2_CommodityName[whichCommodity - 1]]) * this.number).ToString());

                        animBack.Play("BackGround_Start", 0, 0);
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region 购买界面-关闭按钮

        //购物界面-关闭按钮
        public void BuyClose() 
        {
            // This also runs every frame of a shelf slide from Update, so unlike InquiryClose and
            // AcquireClose it plays no sound.
            Buy.SetActive(false);
            MallTips.SetActive(false);
        }

        //询问界面-关闭按钮
        public void InquiryClose() 
        {
            Inquiry.SetActive(false);
            MallTips.SetActive(false);
            //播放SE
            AudioManager.Instance.PlayEffectAudio("主页所有UI点击声");
        }
        #endregion

        #region 获得界面-关闭按钮
        //获得界面-关闭按钮
        public void AcquireClose() 
        {
            // Closing the acquire panel also hides MallTips, which lets swipes work again.
            Acquire.SetActive(false);
            MallTips.SetActive(false);
            //播放SE
            AudioManager.Instance.PlayEffectAudio("主页所有UI点击声");
        }

        #endregion

        /// <summary>
        /// Each time the form is shown, it sends DispatchEvent(false) and the shop-sound event with
        /// true; Close sends the opposite values.
        /// </summary>
        public override void Display()
        {
            base.Display();

            DispatchEvent(false);

            //开启咖啡店音效
            Singleton<EventManager>.Instance.DispatchEvent("coquetrySound", unitEvent.SetValue(true));

            if (StartProject.iPhoneX)
            {
                // On notched screens, the camera background is tinted and GameManager is hidden
                // while the shop is open; Close reverses both outside the tutorial branch.
                GameObject.Find("Main Camera").GetComponent<Camera>().backgroundColor = new Color(253.0f / 255, 222.0f / 255, 175.0f / 255, 1);

                _gameManager.SetActive(false);
            }
        }

        public override void Hiding()
        {
            base.Hiding();
        }

        /// <summary>
        /// The form is closed first, then the click sound and DispatchEvent(true) run, followed by
        /// the tutorial check.
        /// </summary>
        public void Close()
        {
            CloseUIForm();

            //播放SE
            AudioManager.Instance.PlayEffectAudio("主页所有UI点击声");

            DispatchEvent(true);
            //初衷剧情判断
            if (!PlayerPrefs.HasKey("Tutorial_5") && PlayerPrefs.GetInt("SetPlotSlotObjects") >= 1)
            {
                // The guide opens only once: Tutorial_5 is written right after. In this branch the
                // shop sound off event and the camera and GameManager reset are not sent from
                // here.
                OpenUIForm("BeginnerGuidance_Plot");

                PlayerPrefs.SetString("Tutorial_5", "1");
            }
            else
            {
                //关闭咖啡店音效
                Singleton<EventManager>.Instance.DispatchEvent("coquetrySound", unitEvent.SetValue(false));

                //刘海屏适配
                if (StartProject.iPhoneX)
                {
                    // This restores a clear camera background and shows GameManager again, undoing
                    // what Display did on notched screens.
                    GameObject.Find("Main Camera").GetComponent<Camera>().backgroundColor = new Color(0, 0, 0, 0);

                    _gameManager.SetActive(true);
                }
            }
        }
    }
}
