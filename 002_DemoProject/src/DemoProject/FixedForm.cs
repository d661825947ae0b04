/*
 * Runs a fixed HUD form that tracks the player's stamina, a coin balance (Money) and a storyline
 * gauge (Plot), keeps them in PlayerPrefs, and shows stamina on a text label and a slider. Awake
 * registers message and event handlers that spend or grant stamina and coins for letter reading,
 * ads, shares and requests from other forms. Start loads saved values, credits stamina for time
 * spent away, and sets up the daily-share prompt. Update then adds regeneration for whole minutes
 * elapsed since playerData.outTime and counts down the prompt. Stamina may rise to twice the
 * maximum, while the maximum itself is capped at fPhysicalUpperLimit; Flush redraws the bar and
 * raises state events when stamina crosses half or reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;
using BRARILIO;
using System;
using DragonBones;
namespace DemoProject
{
    public class FixedForm : BaseUIForm
    {
        /// <summary>
        /// Current stamina, saved under "PhysicalPower" (default 50); IncreaseStrength lets it
        /// reach twice fPhysicalPowerMAX, while regeneration stops at fPhysicalPowerMAX.
        /// </summary>
        float fPhysicalPower;
        /// <summary>
        /// Regeneration ceiling, saved under "PhysicalPowerMax" (default 50); LookPlot_2 raises it
        /// by 2, and GetParameter and FoulDetection clamp it to fPhysicalUpperLimit.
        /// </summary>
        float fPhysicalPowerMAX;
        float fPhysicalUpperLimit = 300;//体力上线
        public Text pPText;
        public Slider pPSlider;
        /// <summary>
        /// When true, regeneration grants 2 per elapsed minute instead of 1; it is saved as the
        /// string "0" for true and "1" for false under "DOUBLEREPLYBOOL", and turns off once
        /// stamina reaches the maximum.
        /// </summary>
        bool doubleReplyBool;
        Money money = new Money();
        Plot plot = new Plot();
        /// <summary>
        /// Public static copy of isRoleRead, updated together with it by the "roleRead" listener;
        /// the letter handler reads this copy rather than the instance field.
        /// </summary>
        public static bool isRoleReadStatic = true;
        private void Awake()
        {
            CurrentUIType.UIForms_Type = UIFormType.Fixed;
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;
            // playerData is fetched here because GetMinutes and Initialize read and rewrite its
            // outTime.
            playerData = GameData.GetData<PlayerData>();
            isRoleRead = true;

            RigisterButtonObjectEvent("btnPhysicalPower", delegate (GameObject p)
            {
                OpenUIForm("PropertiesWindow");
                UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");
            });


            // Expects a string array with at least two entries; only element 1 is parsed as the
            // stamina to add, and float.Parse throws on non-numeric text.
            ReceiveMessage("PhysicalPower", delegate (KeyValuesUpdate p)
            {
                string[] msg = p.Values as string[];
                IncreaseStrength(float.Parse(msg[1]));
            });
            // Letter cost rules: with reading on and past-records mode, a read costs 1 stamina and
            // advances counters only when ReadContent.lookRead is true; outside past-records mode
            // it costs 2. With reading off, past-records mode charges nothing and only forwards
            // LookAtTheLetter_2, otherwise it costs 2.
            ReceiveMessage("LookAtTheLetter_1", delegate (KeyValuesUpdate p)//读信是否扣除体力
            {
                string[] msg = (string[])p.Values;
                if (isRoleReadStatic == true)//听读信
                {
                    if (LookAtTheLetterPanel.PastRecordsBool)
                    {
                        if (ReadContent.lookRead == true)
                        {
                            // ConsumeStrength already opens the hint on failure and forwards
                            // LookAtTheLetter_2 in past-records mode, so a failed charge simply
                            // skips the counters below.
                            if (ConsumeStrength(1))
                            {
                                numberOfTotalPages++;
                                PlayerPrefs.SetInt("NumberOfTotalPages", numberOfTotalPages);
                                // number counts pages since the last payout and is not saved.
                                // Reads 1 to 9 pay nothing; the 10th sets it back to 0 and earns
                                // 10 coins.
                                number++;
                                if (number >= 10)
                                {
                                    number = 0;
                                    money.Earning(10);//念完1页10个金币
                                    GoldEffects.GoldEffectBool = true;
                                    SendMessage("GameStoreMoney", "GAME_STORE_MONEY", money.Balance.ToString());
                                }
                                // Each charged read adds one point to the storyline gauge.
                                plot.AddStoryline();
                            }

                        }
                    }
                    else
                    {
                        // The result is ignored; with less than 2 stamina nothing is deducted and
                        // the hint window opens.
                        ConsumeStrength(2);
                    }

                }
                else//不听度信只有2体力
                {
                    if (LookAtTheLetterPanel.PastRecordsBool)
                    {
                        SendMessage("LookAtTheLetter_2", "LOOKATTHELETTER_2", string.Empty);
                    }
                    else
                    {
                        ConsumeStrength(2);
                    }
                }
            });

            ReceiveMessage("LookAtTheLetter_5", delegate (KeyValuesUpdate p)//否则打开体力界面
            {
                Hyposthenia();
            });
            // Flipping goes ahead while stamina is positive or when reading is off, forwarding the
            // payload unchanged; otherwise the low-stamina hint opens.
            ReceiveMessage("FlipConditions_1", delegate (KeyValuesUpdate p)//判断体力是是否大于0，若是，1关闭界面。
            {
                if (((fPhysicalPower > 0) || (isRoleRead == false)))
                {
                    SendMessage("FlipConditions_2", "FLIP_CONDITIONS_2", (string[])p.Values);
                }
                else
                {
                    Hyposthenia();
                }
            });
            
            // The 30-stamina share reward needs a share started through DailyShare2 (isDailyShare)
            // and no claim yet today (dailyShare not "1").
            ReceiveMessage("Dailyshare", delegate (KeyValuesUpdate p)
            {
                if (isDailyShare == false)
                {
                    return;
                }
                
                if (dailyShare == "1")
                {
                    return;
                }
                IncreaseStrength(30);
                // The key is year, two-digit month and two-digit day, plus "_1". For example,
                // 2024-1-15 becomes "20240115_1". Initialize compares only the part before "_".
                PlayerPrefs.SetString("YearMonthDay", System.DateTime.Now.Year + System.DateTime.Now.Month.ToString("00") + System.DateTime.Now.Day.ToString("00") + "_1");
                // WeChatClose sets dailyShare to "1", so further Dailyshare messages in this
                // session return early.
                WeChatClose();
            });

            Singleton<EventManager>.Instance.AddEventListener("roleRead", (name, obj) =>
            {
                var args = obj as RoomUnit.UnitEventClass<bool>;
                isRoleRead = args.Value;
                isRoleReadStatic = isRoleRead;
            });
            // Each "coin" event earns 1 coin with the particle burst and broadcasts the new
            // balance.
            Singleton<EventManager>.Instance.AddEventListener("coin", (name, obj) =>
            {
                money.Earning(1); SendMessage("GameStoreMoney", "GAME_STORE_MONEY", money.Balance.ToString());
            });//点击转钱时加钱
            // Withdraw only checks that the balance covers the amount; PayIn does the deduction.
            // "1" is replied before deducting; on "0" the balance is unchanged.
            ReceiveMessage("GameStoreMoney_1", delegate (KeyValuesUpdate p)//背包发来取钱的消息，执行取钱
            {
                string msg = p.Values as string;
                float fMsg = float.Parse(msg);
                if (money.Withdraw(fMsg))
                {
                    SendMessage("GameStoreMoney_2", "GAME_STORE_MONEY_2", "1");
                    money.PayIn(fMsg);
                    SendMessage("GameStoreMoney", "GAME_STORE_MONEY", money.Balance.ToString());
                }
                else
                {
                    SendMessage("GameStoreMoney_2", "GAME_STORE_MONEY_2", "0");
                }
            });
            ReceiveMessage("UpdateMoney", delegate (KeyValuesUpdate p)//更改结局结局发来更新金额的消息，执行更新
            {
                SendMessage("GameStoreMoney", "GAME_STORE_MONEY", money.Balance.ToString());
            });
            // "0" turns double regeneration on and "1" turns it off, each persisted; any other
            // value is ignored.
            ReceiveMessage("doubleReply", delegate (KeyValuesUpdate p)//进入游戏视为按钮按下
            {
                if (p.Values as string == "0")
                {
                    doubleReplyBool = true;
                    PlayerPrefs.SetString("DOUBLEREPLYBOOL", "0");
                }
                else if (p.Values as string == "1")
                {
                    doubleReplyBool = false;
                    PlayerPrefs.SetString("DOUBLEREPLYBOOL", "1");
                }
            });
            // Passing false skips the coin particle burst.
            ReceiveMessage("AccomplishmentMoney", delegate (KeyValuesUpdate p)//收到获得成就金币的消息
            {
                string msg = p.Values as string;
                float fMsg = float.Parse(msg);
                money.Earning(fMsg, false);
                SendMessage("GameStoreMoney", "GAME_STORE_MONEY", money.Balance.ToString());
            });
            // Unlike the other handlers, this one does not broadcast GameStoreMoney; Earning only
            // updates the balance label.
            ReceiveMessage("PlotMoney", delegate (KeyValuesUpdate p)//收到剧情动画获得的金币和体力
            {
                IncreaseStrength(30f);
                money.Earning(50, false);
            });

            // ConsumeStoryline returns false when no marker is stored, and then no story message
            // is sent.
            ReceiveMessage("LookPlot", delegate (KeyValuesUpdate p)//查看剧情
            {
                if (plot.ConsumeStoryline(1))
                {
                    SendMessage("story", null, null);
                }
            });

            // Raises the maximum by 2, clamped to fPhysicalUpperLimit: 299 would become 301, so it
            // is set to 300. StorageConsumption also lowers the saved marker index.
            ReceiveMessage("LookPlot_2", delegate (KeyValuesUpdate p)//增加剧情槽上线是
            {
                plot.StorageConsumption();
                if ((fPhysicalPowerMAX + 2) <= fPhysicalUpperLimit)
                {
                    fPhysicalPowerMAX += 2;
                }
                else
                {
                    fPhysicalPowerMAX = fPhysicalUpperLimit;
                }
                Flush();
                PlayerPrefs.SetFloat("PhysicalPowerMax", fPhysicalPowerMAX);
            });

            Singleton<EventManager>.Instance.AddEventListener("UITouchOff", (name, obj) =>
            {
                var args = obj as RoomUnit.UnitEventClass<bool>;
                _uiTouchOff = args.Value;
            });
            // The callback receives whether stamina is above half the maximum: with a maximum of
            // 50, 26 gives true and 25 gives false.
            Singleton<EventManager>.Instance.AddEventListener("switchAction", (name, obj) =>
            {
                var args = obj as RoomUnit.UnitEventClass<Action<bool>>;
                args.Value.Invoke(fPhysicalPower > fPhysicalPowerMAX/2);
            });
            ReceiveMessage("PropertiesWindowPhysicalPower", delegate (KeyValuesUpdate p)
            {
                // The reply is "current_max", for example "40_50".
                SendMessage("PropertiesWindowPhysicalPower2", "PROPERTIESWINDOWPHYSICALPOWER2", (fPhysicalPower + "_" + fPhysicalPowerMAX));
            });

            // Reward tiers by the saved ad count: 2 gives 30 stamina and 50 coins, 1 gives 60 and
            // 100, 0 gives 100 and 150; any other count grants nothing.
            ReceiveMessage("AdvertisingAwards_2", delegate (KeyValuesUpdate p)
            {
                switch (PlayerPrefs.GetInt("NumberOfAds"))
                {
                    case 2:
                        GuangGaoJinagLi(30);
                        money.Earning(50);
                        break;
                    case 1:
                        GuangGaoJinagLi(60);
                        money.Earning(100);
                        break;
                    case 0:
                        GuangGaoJinagLi(100);
                        money.Earning(150);
                        break;
                }
                UnityEngine.Debug.Log(PlayerPrefs.GetInt("NumberOfAds"));
                Flush();
            });
        }
        

        /// <summary>
        /// Grants ad stamina; whatever would go past twice the maximum is also paid out as coins
        /// before IncreaseStrength clamps. With a maximum of 50, 90 stamina and Value 30: 120 &gt;
        /// 100, so 20 coins are earned and stamina becomes 100.
        /// </summary>
        private void GuangGaoJinagLi(int Value)
        {
            if ((fPhysicalPower + Value > (fPhysicalPowerMAX * 2)))
            {
                money.Earning(fPhysicalPower + Value - fPhysicalPowerMAX * 2);
                UnityEngine.Debug.Log((fPhysicalPower + Value) + "||" + (fPhysicalPowerMAX * 2));
                UnityEngine.Debug.Log(Value);
                IncreaseStrength(Value);
            }
            else
            {
                IncreaseStrength(Value);
            }
        }


        /// <summary>
        /// Spends one stored marker to show the story when one exists; the MenuAnim message with
        /// {"menuAnim","0"} is sent either way.
        /// </summary>
        public void PlotSlot()
        {
            if (plot.ConsumeStoryline(1))
            {
                SendMessage("story", null, null);
            }
            var data = new string[] { "menuAnim", "0" };
            SendMessage("MenuAnim", "menuAnim", data);
        }

        /// <summary>
        /// Reapplies both caps: the maximum to fPhysicalUpperLimit (persisted) and stamina to twice
        /// the maximum; the stamina clamp is neither persisted nor redrawn here.
        /// </summary>
        private void FoulDetection()
        {
            if (fPhysicalPowerMAX > fPhysicalUpperLimit)
            {
                fPhysicalPowerMAX = fPhysicalUpperLimit;
                PlayerPrefs.SetFloat("PhysicalPowerMax", fPhysicalUpperLimit);
            }
            if (fPhysicalPower > fPhysicalPowerMAX * 2)
            {
                fPhysicalPower = fPhysicalPowerMAX * 2;
            }
        }
        void Start()
        {
            // Initialize must run before Flush because it loads the saved values and lets Money
            // and Plot find their UI.
            Initialize();
            Flush();
            // last_time starts the one-minute timer checked in UpdatePhysicalPower.
            last_time = DateTime.Now.Ticks;
            Singleton<EventManager>.Instance.AddEventListener("addPhysicalPower", OnEvent);
            // Pressing the share button plays its touch animation; releasing it starts the share.
            EventTriggerListener.Get(dailyShareBtn).onDown = DailyShare;
            EventTriggerListener.Get(dailyShareBtn).onUp = DailyShare2;
            
        }

        
        void Update()
        {
            UpdatePhysicalPower();
            if (fPhysicalPower < 0)
            {
                // IncreaseStrength(0) leaves a negative value as it is, but redraws the bar and
                // saves it.
                IncreaseStrength(0);
            }

            // The share prompt hides itself once dailyShareTime (20 seconds) runs out.
            if (dailyShareObj.activeSelf == true)
            {
                if (dailyShareTime > 0)
                {
                    dailyShareTime -= Time.deltaTime;
                }
                else
                {
                    dailyShareObj.SetActive(false);
                    dailyShareTime = 0;
                }
            }
        }
        /// <summary>
        /// Loads stamina and maximum, writing 50 for either when absent; a saved maximum above
        /// fPhysicalUpperLimit is clamped and written back, but stamina is not clamped here.
        /// </summary>
        void GetParameter()
        {
            if (PlayerPrefs.HasKey("PhysicalPower"))
            {
                fPhysicalPower = PlayerPrefs.GetFloat("PhysicalPower");
            }
            else
            {
                PlayerPrefs.SetFloat("PhysicalPower", 50);
                fPhysicalPower = PlayerPrefs.GetFloat("PhysicalPower");
            }

            if (PlayerPrefs.HasKey("PhysicalPowerMax"))
            {
                fPhysicalPowerMAX = PlayerPrefs.GetFloat("PhysicalPowerMax");
                if (fPhysicalPowerMAX > fPhysicalUpperLimit)
                {
                    PlayerPrefs.SetFloat("PhysicalPowerMax", fPhysicalUpperLimit);
                    fPhysicalPowerMAX = PlayerPrefs.GetFloat("PhysicalPowerMax");
                }
            }
            else
            {
                PlayerPrefs.SetFloat("PhysicalPowerMax", 50);
                fPhysicalPowerMAX =PlayerPrefs.GetFloat("PhysicalPowerMax");
            }

        }

        /// <summary>
        /// 刷新
        /// </summary>
        void Flush()
        {
            // The label reads "current/max", e.g. "40/50". maxValue is set before value so the
            // slider does not clamp the new value to the old maximum; CheckPhysicalPower runs last
            // because it reads the updated stamina.
            pPText.text = fPhysicalPower + "/" + fPhysicalPowerMAX;
            pPSlider.maxValue = fPhysicalPowerMAX;
            pPSlider.value = fPhysicalPower;
            CheckPhysicalPower();
        }

        /// <summary>
        /// Last below-half state that was dispatched; it starts false, so the first Flush with
        /// stamina below half dispatches true.
        /// </summary>
        bool isOpenCatCoquetry;
        /// <summary>
        /// Last sleep state that was dispatched, so "sleep" fires only on a change.
        /// </summary>
        bool isRoleSleep;
        /// <summary>
        /// Dispatches events only on transitions. With a maximum of 50, stamina going from 26 to 24
        /// dispatches true once. Exactly 0 sends sleep true; any nonzero value, including a
        /// negative one, sends sleep false if the role was asleep.
        /// </summary>
        void CheckPhysicalPower()
        {
            bool belowHalf = fPhysicalPower < fPhysicalPowerMAX/2;
            if (belowHalf != isOpenCatCoquetry){
                Singleton<EventManager>.Instance.DispatchEvent("qiufuck", unitEvent.SetValue(belowHalf));
                isOpenCatCoquetry = belowHalf;
            }
            if (fPhysicalPower == 0)
            {
                if (!isRoleSleep){
                    isRoleSleep = true;
                    Singleton<EventManager>.Instance.DispatchEvent("sleep", unitEvent.SetValue(true));
                }
            }
            else
            {
                if (isRoleSleep)
                {
                    isRoleSleep = false;
                    Singleton<EventManager>.Instance.DispatchEvent("sleep", unitEvent.SetValue(false));
                }
            }
        }
         
        /// <summary>
        /// Handler for "addPhysicalPower": adds 1 stamina, then reapplies the caps.
        /// </summary>
        void OnEvent(string name, object obj)
        {
            IncreaseStrength(1);
            FoulDetection();
        }

        /// <summary>
        /// 打开体力条
        /// </summary>
        public void UpPhysicalPower()
        {
            OpenUIForm("PropertiesWindow");
        }
        /// <summary>
        /// 打开剧情条
        /// </summary>
        public void TextStage()
        {
            OpenUIForm("Proscenium");
        }
        /// <summary>
        /// Seconds left before the share prompt hides; WeChatOpen sets 20 only when it is 0, so a
        /// countdown already running continues.
        /// </summary>
        float dailyShareTime;
        public GameObject dailyShareObj;
        bool _uiTouchOff;
        public GameObject dailyShareBtn;
        /// <summary>
        /// 每日分享 按下主界面接受的事情
        /// </summary>
        public void DailyShare(GameObject gameObject)
        {
            DispatchEvent(false);
            dailyDB.animation.Play("touch", 1);
        }

        bool isDailyShare;
        /// <summary>
        /// 每日分享按下后点击分享
        /// </summary>
        public void DailyShare2(GameObject gameObject)
        {
            // Only marks that a share was started and restarts the 20-second countdown; the
            // stamina reward comes when a "Dailyshare" message arrives.
            dailyShareTime = 20;
            isDailyShare = true;
            UnitySingleton<MobShare>.Instance.Share("WeChatMoments");
            DispatchEvent(true);
        }

        /// <summary>
        /// Tick count at which the one-minute timer started; reset when GameTimer reports exactly
        /// one minute.
        /// </summary>
        long last_time;
        public TimeSpan ts;
        int number;
        bool isRoleRead;
        PlayerData playerData;

        /// <summary>
        /// Whole minutes since playerData.outTime, built from the TimeSpan parts: 1 day, 2 h, 5 min
        /// and 40 s gives 1440 + 120 + 5 = 1565. Seconds are dropped, so less than a minute gives
        /// 0.
        /// </summary>
        float GetMinutes()
        {
            ts = new TimeSpan(DateTime.Now.Ticks - playerData.outTime);
            return ts.Days * 24 * 60 + ts.Hours * 60 + ts.Minutes;
        }
        bool _isHint;
        /// <summary>
        /// Opens the hint window at most once until its reply action runs; _isHint prevents
        /// stacking, and the action in objData clears it.
        /// </summary>
        void Hyposthenia()
        {
            //已经提示了
            if (_isHint)
            {
                return;
            }
            _isHint = true;
            OpenUIForm("HintWindow");
            Action replyAction = () =>
            {
                _isHint = false;
            };
            object[] objData = { "体力不足,是否使用道具。", replyAction };
            SendMessage("hint", "HINT", objData);
        }
        /// <summary>
        /// 增加体力
        /// </summary>
        private void IncreaseStrength(float Value)
        {
            // Adds the value up to twice the maximum: with a maximum of 50, 95 + 10 becomes 100.
            // Negative values subtract with no floor. Every call redraws and saves.
            if ((fPhysicalPower + Value <= (fPhysicalPowerMAX * 2)))
            {
                fPhysicalPower += Value;
            }
            else
            {
                fPhysicalPower = fPhysicalPowerMAX * 2;
            }

            Flush();
            PlayerPrefs.SetFloat("PhysicalPower", fPhysicalPower);
        }

        /// <summary>
        /// 消耗体力
        /// </summary>
        bool ConsumeStrength(int cost)
        {
            // Fails when stamina is below the cost: nothing is deducted and the hint opens.
            if ((fPhysicalPower < 0) || (fPhysicalPower < cost))
            {
                Hyposthenia();
                return false;
            }
            fPhysicalPower -= cost;
            PlayerPrefs.SetFloat("PhysicalPower", fPhysicalPower);

            Flush();
            // In past-records mode a successful charge also forwards LookAtTheLetter_2, so callers
            // in that mode get it without sending it themselves.
            if (LookAtTheLetterPanel.PastRecordsBool)
            {
                SendMessage("LookAtTheLetter_2", "LOOKATTHELETTER_2", string.Empty);
            }
            FoulDetection();
            
            return true;
        }
        /// <summary>
        /// 6分钟恢复1体力,两倍时2分钟3体力
        /// </summary>
        void UpdatePhysicalPower()
        {
            // Called every frame, but it acts only once a whole minute has passed since outTime.
            // It adds 1 per minute (2 with double regeneration) up to the maximum, then resets
            // outTime and saves PlayerData, so the next grant waits another full minute. Stamina
            // at or above the maximum gains nothing, but outTime still advances. Example: 45 of 50
            // after 3 minutes with double regeneration: 51 > 50, so it becomes 50 and double
            // regeneration turns off.
            float minute = GetMinutes();
            if ((minute > 0))
            {
                if (fPhysicalPower < fPhysicalPowerMAX)
                {
                    if (doubleReplyBool)
                    {
                        if (fPhysicalPower + 2 * minute <= fPhysicalPowerMAX)
                        {
                            IncreaseStrength(2 * minute);
                        }
                        else
                        {
                            fPhysicalPower = fPhysicalPowerMAX;
                            Flush();
                            PlayerPrefs.SetFloat("PhysicalPower", fPhysicalPower);
                        }
                    }
                    else
                    {
                        if (fPhysicalPower + 1 * minute <= fPhysicalPowerMAX)
                        {
                            IncreaseStrength(1 * minute);
                        }
                        else
                        {
                            fPhysicalPower = fPhysicalPowerMAX;
                            Flush();
                            PlayerPrefs.SetFloat("PhysicalPower", fPhysicalPower);
                        }
                    }
                    if (fPhysicalPower >= fPhysicalPowerMAX)
                    {
                        doubleReplyBool = false;
                    }
                }
                playerData.outTime = DateTime.Now.Ticks;
                GameData.SaveData(typeof(PlayerData));
            }

            if (fPhysicalPower < fPhysicalPowerMAX)
            {
                if (GameTimer.Timer(last_time).Minutes == 1)
                {
                    last_time = DateTime.Now.Ticks;
                }
            }
        }

        /// <summary>
        /// Animated share-prompt armature; its COMPLETE events go to DBAnimationEvent.
        /// </summary>
        public DragonBones.UnityArmatureComponent dailyDB;
        /// <summary>
        /// "1" when today's share reward has been claimed, "0" otherwise; read from the suffix of
        /// the saved YearMonthDay string.
        /// </summary>
        string dailyShare;
        /// <summary>
        /// Persisted count of all charged letter reads, saved under "NumberOfTotalPages".
        /// </summary>
        int numberOfTotalPages;
        /// <summary>
        /// 初始化
        /// </summary>
        void Initialize()
        {
            dailyDB.AddDBEventListener(EventObject.COMPLETE, DBAnimationEvent);
            // GetParameter must come before the offline credit below, which reads the loaded
            // stamina and maximum.
            GetParameter();
            //初始化总读信次数
            if (PlayerPrefs.HasKey("NumberOfTotalPages"))
            {
                numberOfTotalPages = PlayerPrefs.GetInt("NumberOfTotalPages");
            }
            else
            {
                PlayerPrefs.SetInt("NumberOfTotalPages", 0);
                numberOfTotalPages = PlayerPrefs.GetInt("NumberOfTotalPages");
            }
            //读取时间
            if (System.DateTime.Now.Ticks >= playerData.outTime)
            {
                // Offline credit is skipped when the clock is earlier than the saved outTime.
                ts = new TimeSpan(System.DateTime.Now.Ticks - playerData.outTime);
                float minute = ts.Days * 24 * 60 + ts.Hours * 60 + ts.Minutes;

                if (PlayerPrefs.HasKey("DOUBLEREPLYBOOL"))
                {
                    if (PlayerPrefs.GetString("DOUBLEREPLYBOOL") == "0")
                    {
                        doubleReplyBool = true;
                    }
                    else
                    {
                        doubleReplyBool = false;
                    }
                }
                else
                {
                    PlayerPrefs.SetString("DOUBLEREPLYBOOL", "1");
                    doubleReplyBool = false;
                }
                if (doubleReplyBool)
                {
                    // In double mode, stamina that stays strictly below the maximum gains 2 per
                    // minute and "roleToOut" is dispatched; reaching or passing the maximum goes
                    // to the else branch.
                    if ((fPhysicalPower + minute * 2) < fPhysicalPowerMAX)
                    {
                        fPhysicalPower = fPhysicalPower + minute * 2;
                        Singleton<EventManager>.Instance.DispatchEvent("roleToOut", null);
                    }
                    else
                    {
                        // Stamina already over the cap (an ad or food bonus) is kept, as below.
                        fPhysicalPower = Math.Max(fPhysicalPower, fPhysicalPowerMAX);

                        // At or past the maximum, the "roleToOut" listeners are removed instead of
                        // being dispatched to.
                        Singleton<EventManager>.Instance.RemoveEventListener("roleToOut");
                    }
                }
                else
                {
                    // Normal mode credits only while below the maximum, capped at it: 20 of 50
                    // after 45 minutes gives 65 > 50, so the result is 50.
                    if (fPhysicalPower < fPhysicalPowerMAX)
                    {
                        if ((fPhysicalPower + minute) > fPhysicalPowerMAX)
                        {
                            fPhysicalPower = fPhysicalPowerMAX;
                        }
                        else
                        {
                            fPhysicalPower += minute;
                        }
                    }
                }
                PlayerPrefs.SetFloat("PhysicalPower", fPhysicalPower);
                // outTime is reset after crediting, so Update's per-minute regeneration counts
                // only from now.
                playerData.outTime = System.DateTime.Now.Ticks;
                GameData.SaveData(typeof(PlayerData));
            }


            // Both find their UI by hierarchy paths under "FixedForm(Clone)", so the form must
            // already be in the scene under those names.
            money.InitializeMoney();
            plot.InitializePlot();
            OnTipTheLookPlot();
            // YearMonthDay holds the date plus "_0" or "_1" as the claim flag; on first run
            // today's date is written with "_0".
            if (!PlayerPrefs.HasKey("YearMonthDay"))
            {
                PlayerPrefs.SetString("YearMonthDay", System.DateTime.Now.Year + System.DateTime.Now.Month.ToString("00") + System.DateTime.Now.Day.ToString("00") + "_0");
            }
            dailyShareObj.SetActive(false);
            string DailyShareString = PlayerPrefs.GetString("YearMonthDay");
            String[] strArr = DailyShareString.Split('_');
            var today = System.DateTime.Now.Year + System.DateTime.Now.Month.ToString("00") + System.DateTime.Now.Day.ToString("00");
            dailyShare = strArr[1];
            // A claim from an earlier day is reset: stored "20240114_1" on 2024-01-15 becomes
            // "20240115_0". An unclaimed "_0" from an earlier day keeps its old date.
            if ((strArr[0] != today) && dailyShare == "1")
            {
                PlayerPrefs.SetString("YearMonthDay", System.DateTime.Now.Year + System.DateTime.Now.Month.ToString("00") + System.DateTime.Now.Day.ToString("00") + "_0");
                dailyShare = "0";
            }

            // The share prompt opens at start only when stamina is exactly 0 and today is
            // unclaimed.
            if ((fPhysicalPower == 0) && (dailyShare == "0"))
            {
                WeChatOpen();
            }

            // On iPhoneX the form rect is given a height of 80 and moved down by 80.
            if (StartProject.iPhoneX)
            {
                RectTransform basic = this.transform as RectTransform;
                basic.sizeDelta = new Vector2(0, 80);
                basic.anchoredPosition = new Vector2(0, -80);
            }

        }
        /// <summary>
        /// Shows the prompt and plays "start" once; the countdown restarts at 20 only when it is
        /// not already running.
        /// </summary>
        void WeChatOpen()
        {
            dailyShareObj.SetActive(true);
            dailyDB.gameObject.SetActive(true);
            dailyShareBtn.gameObject.SetActive(true);
            dailyDB.animation.Play("start", 1);
            if (dailyShareTime == 0)
            {
                dailyShareTime = 20;
            }
        }

        /// <summary>
        /// Marks today as claimed and hides the prompt right away, even as "end" is told to play.
        /// </summary>
        void WeChatClose()
        {
            dailyShare = "1";
            dailyDB.animation.Play("end", 1);
            dailyShareObj.SetActive(false);
            dailyDB.gameObject.SetActive(false);
            dailyShareBtn.gameObject.SetActive(false);
        }
        void DBAnimationEvent(string type, EventObject eventObject)
        {
            // When an "end" animation completes, the prompt objects are hidden again.
            if (eventObject.armature.animation.lastAnimationName == "end")
            {
                dailyDB.gameObject.SetActive(false);
                dailyShareBtn.gameObject.SetActive(false);
                dailyShareObj.SetActive(false);
            }
        }

        public static bool isHintFirst = false;

        /// <summary>
        /// Opens the storyline tutorial once, when at least one marker is stored (TipTheLookPlot
        /// returns -1 for none); the "Tutorial_5" key records that it was shown.
        /// </summary>
        public void OnTipTheLookPlot()
        {
            if (plot.TipTheLookPlot() >-1)
            {
                if (!PlayerPrefs.HasKey("Tutorial_5"))
                {
                    OpenUIForm("BeginnerGuidance_Plot");
                    PlayerPrefs.SetString("Tutorial_5", "1");
                }
            }
        }
    }
}
