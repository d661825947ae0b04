/*
 * Runs the letter-reading popup in two modes: past records (PastRecordsBool true, History shown)
 * and other players' letters (false, Player shown), the latter fed through the
 * ReadOtherPlayerLetter singleton. Update turns a horizontal mouse or touch drag into one page
 * step per press, and skips all of this while HintWindow.HintBool is set. The skip and send
 * buttons repeat their step while held, paced by loopGenerateTime and reset by GenerateObject and
 * GenerateObjectEnd. Display always starts in past-records mode and HistoryOrPresent switches
 * modes. The nickname flow and Close lead on to other forms and page-count achievements.
 */
using System;
using FilterWord;
using Server;
using UnityEngine;
using UnityEngine.UI;
using BRARILIO;

namespace DemoProject
{
    public class LookAtTheLetterPanel : BaseUIForm
    {
        /// <summary>
        /// Order matters: 0 is skip, 1 is send, 2 is a third press-and-release button, and 3 to 5
        /// are share buttons whose GameObject names are passed on. OnButtonDown indexes up to 5, so
        /// at least six entries are needed.
        /// </summary>
        public GameObject[] BtnObjs;
        private bool Btn_LongPressBool = false; //关闭开启长按事件
        GameObject generateObject;
        public ReadContent readContent;
        private float fingerActionSensitivity; //划动敏感度
        private GenerateType generateType;
        /// <summary>
        /// Seconds left before a held button repeats. GenerateObject and GenerateObjectEnd restore
        /// it to 0.3 for JumpOver or 0.5 for DeliverLetters.
        /// </summary>
        private float loopGenerateTime = 0.3f;

        private float fingerBeginX;
        private float fingerBeginY;
        private float fingerCurrentX;
        private float fingerCurrentY;
        private float fingerSegmentX;
        private float fingerSegmentY;
        /// <summary>
        /// Holds NULL, TOUCH or ADD as defined below. ADD means this press already produced a step
        /// and blocks further steps until the button is released.
        /// </summary>
        private int fingerTouchState;
        private int FINGER_STATE_NULL = 0; //空状态
        private int FINGER_STATE_TOUCH = 1; //接触状态
        private int FINGER_STATE_ADD = 2; //执行状态
        public GameObject BeginnerGuidancePanel_3;
        public GameObject Finger;
        public GameObject History;
        public GameObject Player;
        public GameObject deliverLetters;
        public GameObject jumpOver;
        public GameObject PlayersLetters;
        public Sprite[] gallerys;
        public Image[] closedFunctionImages;

        public GameObject EditData;
        public GameObject EditDataObject;
        public GameObject EditDataObjectText;
        public GameObject EditDataText;
        public InputField inputField;

        private bool Lbool = true;
        private float Lflot = 0.2f;
        /// <summary>
        /// skipEnabled and sendEnabled are cleared by pressing the other button and restored when
        /// it is released, so the two buttons never run a hold at once.
        /// </summary>
        private bool skipEnabled = true;
        private bool sendEnabled = true;
        private ReadOtherPlayerLetter _readOtherPlayerLetter;

        public GameObject RefreshThe;
        public GameObject RefreshPlayerLetters;
        /// <summary>
        /// Static mode flag: true for past records, false for other players' letters. Display and
        /// HistoryOrPresent(0) set it true.
        /// </summary>
        public static bool PastRecordsBool = true;
        public Text[] contentTexts;
        void Awake()
        {
            //指定窗体是什么爹..坐标位置，是什么窗体，是否有脸有鼻子有眼睛..xxx
            CurrentUIType.UIForms_Type = UIFormType.PopUp;
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;
            // Each "LookAtTheLetter_2" message runs GenerateObject, which restarts the hold timer,
            // so a held button repeats at the pace of these replies.
            ReceiveMessage("LookAtTheLetter_2", p => GenerateObject());
            // Init takes three callbacks. The first fills the content texts from a message package
            // (msg, name, time) and hides both refresh objects. The second shows RefreshThe, and
            // the third swaps RefreshThe for RefreshPlayerLetters.
            Singleton<ReadOtherPlayerLetter>.Instance.Init((msgPkg) =>
            {
                RefreshThe.SetActive(false);
                RefreshPlayerLetters.SetActive(false);
                contentTexts[0].text = msgPkg.msg;
                contentTexts[1].text = msgPkg.name;
                contentTexts[2].text = msgPkg.time;
            }, () => { RefreshThe.SetActive(true); }, () =>
            {
                RefreshThe.SetActive(false);
                RefreshPlayerLetters.SetActive(true);
            });
        }

        void Start()
        {
            // The swipe threshold is 5% of screen width; at 720 px that is 36 px.
            fingerActionSensitivity = Screen.width * 0.05f;

            fingerBeginX = 0;
            fingerBeginY = 0;
            fingerCurrentX = 0;
            fingerCurrentY = 0;
            fingerSegmentX = 0;
            fingerSegmentY = 0;
            fingerTouchState = FINGER_STATE_NULL;

            foreach (var t in BtnObjs)
            {
                // Down and up are hooked separately so that a hold can start in OnButtonDown and
                // stop in OnButtonUP.
                BRARILIO.EventTriggerListener.Get(t).onDown = new BRARILIO.EventTriggerListener.VoidDelegate(OnButtonDown);
                BRARILIO.EventTriggerListener.Get(t).onUp = new BRARILIO.EventTriggerListener.VoidDelegate(OnButtonUP);
            }
            // The tutorial overlay shows until a "Tutorial_2" key exists, and this method does not
            // write that key. While the overlay is active, swipes are ignored.
            if (!PlayerPrefs.HasKey("Tutorial_2"))
            {
                BeginnerGuidancePanel_3.SetActive(true);
                Finger.SetActive(true);
            }
        }
 
        void Update()
        {
            // Nothing here runs while HintWindow is up, so neither holds nor swipes advance behind
            // the popup.
            if (!HintWindow.HintBool)
            {
                if (Btn_LongPressBool)
                {
                    if (loopGenerateTime > 0)
                    {
                        loopGenerateTime -= Time.deltaTime;
                    }
                    else
                    {
                         // Once the delay runs out, this sends every frame until GenerateObject or
                         // GenerateObjectEnd restores the timer.
                         SendMessage("LookAtTheLetter_1", "LOOKATTHELETTER_1",new[] { "LOOKATTHELETTER_1","0" });

                    }
                }
                if (Lflot > 0)
                {
                    Lflot -= Time.deltaTime;
                }
                else
                {
                    if (Lbool == false)
                    {
                        Lbool = true;
                    }
                }
                // Only a fresh press from the idle state starts tracking. A press while in ADD is
                // ignored until the release resets the state.
                if (Input.GetKeyDown(KeyCode.Mouse0) && fingerTouchState == FINGER_STATE_NULL)
                {
                    //这里做逻辑判断是因为ugui不会阻止事件的传递
                    fingerTouchState = FINGER_STATE_TOUCH;


                    fingerBeginX = Input.mousePosition.x;
                    fingerBeginY = Input.mousePosition.y;
                }
                if (fingerTouchState == FINGER_STATE_TOUCH)
                {
                    fingerCurrentX = Input.mousePosition.x;
                    fingerCurrentY = Input.mousePosition.y;

                    fingerSegmentX = fingerCurrentX - fingerBeginX;
                    fingerSegmentY = fingerCurrentY - fingerBeginY;
                }

                if (fingerTouchState == FINGER_STATE_TOUCH)
                {
                    // Squared lengths are compared to avoid a square root. With a 36 px threshold,
                    // a 30 by 20 px drag gives 1300, just over 1296, and triggers.
                    float distanceSquared = fingerSegmentX * fingerSegmentX + fingerSegmentY * fingerSegmentY;
                    if (distanceSquared > fingerActionSensitivity * fingerActionSensitivity)
                    {
                        // While the nickname editor or tutorial overlay is open, the state stays
                        // TOUCH, so this check repeats each frame and can fire once they close if
                        // the press is still held.
                        if (EditData.activeInHierarchy == false && BeginnerGuidancePanel_3.activeInHierarchy == false)
                        {
                            toAddFingerAction(); //判断外观框移动方向，并移动
                        }
                    }
                }

                if (Input.GetKeyUp(KeyCode.Mouse0))
                {
                    // A release on any frame returns to idle, including after ADD, ready for the
                    // next swipe.
                    fingerTouchState = FINGER_STATE_NULL;
                }
           


            }
        }

        /// <summary>
        /// Runs once per press because the state moves to ADD. A step happens only for a mostly
        /// horizontal drag: the vertical part is zeroed when the horizontal part is larger, and any
        /// vertical part left over makes the swipe do nothing.
        /// </summary>
        private void toAddFingerAction()
        {
            fingerTouchState = FINGER_STATE_ADD;
            if (Mathf.Abs(fingerSegmentX) > Mathf.Abs(fingerSegmentY))
            {
                fingerSegmentY = 0;
            }

            if (fingerSegmentY == 0)
            {
                // Whatever value isRoleReadStatic has, other-players mode with PhysicalPower at or
                // below 1 sends LookAtTheLetter_5 and stops.
                if (FixedForm.isRoleReadStatic)
                {
                    if (!PastRecordsBool)
                    {
                        if (PlayerPrefs.GetFloat("PhysicalPower") <= 1)
                        {
                            SendMessage("LookAtTheLetter_5", "LOOKATTHELETTER_5", string.Empty);
                            return;
                        }
                    }
                }
                else
                {
                    if (!PastRecordsBool)
                    {
                        if (PlayerPrefs.GetFloat("PhysicalPower") <= 1)
                        {
                            SendMessage("LookAtTheLetter_5", "LOOKATTHELETTER_5", string.Empty);
                            return;
                        }
                    }
                }
                // Rightward drag: past records go back through readContent, and other players'
                // letters request "up". Both refresh prompts are hidden.
                if (fingerSegmentX > 0)
                {
                    if (PastRecordsBool)
                    {
                        readContent.ReadLetter_Right();
                    }
                    else
                    {
                        Singleton<ReadOtherPlayerLetter>.Instance.SendMsg("up");
                    }
                    RefreshPlayerLetters.SetActive(false);
                    RefreshThe.SetActive(false);
                }
                else
                {
                    // A leftward drag uses a different test from the one above: it stops only when
                    // PhysicalPower is below 1 and isRoleReadStatic is set. So a power of exactly
                    // 1 still passes here in past-records mode.
                    if (PlayerPrefs.GetFloat("PhysicalPower") < 1)
                    {
                        if (FixedForm.isRoleReadStatic)
                        {
                            SendMessage("LookAtTheLetter_5", "LOOKATTHELETTER_5", string.Empty);
                            return;
                        }

                    }
                    generateType = GenerateType.JumpOver;
                    if (PastRecordsBool)
                    {
                        // The page comes with FixedForm's "LookAtTheLetter_2" reply once the step is
                        // paid, as for the skip button.
                        SendMessage("LookAtTheLetter_1", "LOOKATTHELETTER_1", new[] { "LOOKATTHELETTER_1", "0" });
                    }
                    else
                    {
                        // Other-players mode pulls a LetterPaper for JumpOver at once.
                        // RequestEarlierLetter then resets generateType to Null, so later
                        // GenerateObject calls take nothing until a new type is set.
                        GenerateObject();
                        RequestEarlierLetter();
                    }
                    RefreshPlayerLetters.SetActive(false);
                    RefreshThe.SetActive(false);
                }

            }
        }
        /// <summary>
        /// Clears generateType before sending the "bouttom" request to ReadOtherPlayerLetter.
        /// </summary>
        private void RequestEarlierLetter()
        {
            generateType = GenerateType.Null;
            Singleton<ReadOtherPlayerLetter>.Instance.SendMsg("bouttom");
        }
        //生成对象
        public void GenerateObject()
        {
            // Null takes nothing. JumpOver fetches a LetterPaper from the object pool and restarts
            // the 0.3 s hold delay. DeliverLetters fetches a LetterPaper_Seal and uses 0.5 s. The
            // fetched object is kept in generateObject.
            if (generateType == GenerateType.Null)
            {

            }
            else if (generateType == GenerateType.JumpOver)
            {
                generateObject = ObjectPool.GetInstance().GetObj("LetterPaper");
                //生成对象
                loopGenerateTime = 0.3f;

            }
            else if (generateType == GenerateType.DeliverLetters)
            {
                generateObject = ObjectPool.GetInstance().GetObj("LetterPaper_Seal");
                //生成对象
                loopGenerateTime = 0.5f;

            }
        }

        /// <summary>
        /// Called on button release. It stops the hold and restores the delay for the current type,
        /// so the next hold waits the full 0.3 or 0.5 s; with Null the timer is left as it is.
        /// </summary>
        public void GenerateObjectEnd()
        {

            Btn_LongPressBool = false;

            if (generateType == GenerateType.Null)
            {

            }
            else if (generateType == GenerateType.JumpOver)
            {

                loopGenerateTime = 0.3f;

            }
            else if (generateType == GenerateType.DeliverLetters)
            {

                loopGenerateTime = 0.5f;


            }
        }

        /// <summary>
        /// Every press is checked against indices 0 to 5. A press of 0 or 1 sends LookAtTheLetter_1
        /// once straight away, whatever the enabled flags are; the repeats come later from Update.
        /// </summary>
        private void OnButtonDown(GameObject go)
        {
            if (go == BtnObjs[0])
            {
                if (skipEnabled)
                {

                    // Holding skip locks the send button (sendEnabled) until skip is released, so
                    // only one repeat runs.
                    Btn_LongPressBool = true;
                    generateType = GenerateType.JumpOver;
                    sendEnabled = false;
                }
            }

            if (go == BtnObjs[1])
            {
                if (sendEnabled)
                {
                    // Before the tutorial is done, send opens the next tutorial step instead of
                    // starting a hold, but it still sets DeliverLetters and locks skip.
                    if (!PlayerPrefs.HasKey("Tutorial_2"))
                    {
                        BeginnerGuidancePanel_3.SetActive(false);
                        Finger.SetActive(false);
                        OpenUIForm("BeginnerGuidancePanel_4");
                    }
                    else
                    {
                        Btn_LongPressBool = true;
                    }
                    generateType = GenerateType.DeliverLetters;
                    skipEnabled = false;
                }
            }
            if (go == BtnObjs[2])
            {
                generateType = GenerateType.Null;
            }

            if (go == BtnObjs[0] || go == BtnObjs[1])
            {

                SendMessage("LookAtTheLetter_1", "LOOKATTHELETTER_1", new[] { "LOOKATTHELETTER_1", "0" });
            }

            // Share buttons pass their own GameObject name as the platform; a button with no name
            // does nothing.
            if (go == BtnObjs[3] || go == BtnObjs[4] || go == BtnObjs[5])
            {
                if (String.IsNullOrEmpty(go.name))
                {
                    return;
                }
                UnitySingleton<MobShare>.Instance.Share(go.name);
            }
        }
        /// <summary>
        /// Example: hold skip (send locked), then press and release send. The press still sends
        /// LookAtTheLetter_1, the release returns early because sendEnabled is false, and the skip
        /// hold carries on until skip itself is released.
        /// </summary>
        void OnButtonUP(GameObject go)
        {
            // Releasing a button whose press was locked out by the other one ends nothing.
            if (go == BtnObjs[0])
            {
                if (!skipEnabled)
                {
                    return;
                }
                sendEnabled = true;
            }
            if (go == BtnObjs[1])
            {
                if (!sendEnabled)
                {
                    return;
                }
                skipEnabled = true;
            }
            if (go == BtnObjs[0] || go == BtnObjs[1] || go == BtnObjs[2])
            {
                GenerateObjectEnd();
            }

        }

        /// <summary>
        /// Uses the same check as the share branch in OnButtonDown: a null or empty name is dropped
        /// before Share is called.
        /// </summary>
        private void SharePlatform(string platformName)
        {
            if (String.IsNullOrEmpty(platformName))
            {
                return;
            }
            UnitySingleton<MobShare>.Instance.Share(platformName);
        }

        /// <summary>
        /// Every display resets to past-records mode and opens the ReadOtherPlayerLetter connection
        /// that Close shuts. Close also undoes DispatchEvent(false) and coquetrySound true.
        /// </summary>
        public override void Display()
        {
            base.Display();
            DispatchEvent(false);
            Singleton<EventManager>.Instance.DispatchEvent("coquetrySound", unitEvent.SetValue(true));
            PastRecordsBool = true;
            History.SetActive(true);
            Player.SetActive(false);
            Singleton<ReadOtherPlayerLetter>.Instance.Connect();
            RefreshPlayerLetters.SetActive(false);
            RefreshThe.SetActive(false);
            deliverLetters.SetActive(true);
            jumpOver.SetActive(true);
            PastRecordsBool = true;
            History.SetActive(true);
            Player.SetActive(false);
            closedFunctionImages[2].sprite = gallerys[0];
            RefreshPlayerLetters.SetActive(false);
            RefreshThe.SetActive(false);
            if (EditData.activeInHierarchy)
            {
                EditData.SetActive(false);
            }
            // closedFunctionImages 0 and 1 take gallerys 0 and 1 when the achievement is absent,
            // and 2 and 3 when it exists. The same absence check gates HistoryOrPresent and
            // PlayerLetterPanel.
            if (AchievementHelper.IsExist("婚姻不止恋爱的酸臭2") == false)
            {
                closedFunctionImages[0].sprite = gallerys[0];
                closedFunctionImages[1].sprite = gallerys[1];
            }
            else
            {
                closedFunctionImages[0].sprite = gallerys[2];
                closedFunctionImages[1].sprite = gallerys[3];
            }
        }

        /// <summary>
        /// A release that Update does not see while hidden would leave the state at TOUCH or ADD,
        /// so it is cleared here.
        /// </summary>
        public override void Hiding()
        {
            fingerTouchState = FINGER_STATE_NULL;
            base.Hiding();
        }

        public void Close()
        {
            CloseUIForm();
            DispatchEvent(true);

            // Only the highest tier reached is added: 100 to 499, 500 to 999, or 1000 and up. For
            // example, 750 pages adds the 500 tier only, and fewer than 100 adds none.
            int number = PlayerPrefs.GetInt("NumberOfTotalPages");
            if (number >= 100)
            {
                if (number >= 500)
                {
                    if (number >= 1000)
                    {
                       AchievementHelper.Add("谢谢你！忠实玩家！",AchievementStage.Achieve);
                    }
                    else
                    {
                        AchievementHelper.Add("令制作组感动！", AchievementStage.Achieve);
                    }
                }
                else
                {
                    AchievementHelper.Add("你是职业邮差！", AchievementStage.Achieve);
                }
            }
            // The first close after plot slots exist shows the plot tutorial once (Tutorial_5 key)
            // and returns early. That close skips the mode reset, the coquetrySound event,
            // ReadOtherPlayerLetter.Close and the FixedForm tip.
            if (PlayerPrefs.GetInt("SetPlotSlotObjects") >= 1)
            {
                if (PlayerPrefs.GetFloat("PhysicalPower") >= 0)
                {
                    if (!PlayerPrefs.HasKey("Tutorial_5"))
                    {
                        OpenUIForm("BeginnerGuidance_Plot");
                        PlayerPrefs.SetString("Tutorial_5", "1");

                        return;
                    }
                }
            }
            if (AchievementHelper.IsExist("婚姻不止恋爱的酸臭2") == false)
            {
                HistoryOrPresent(0);
            }
            Singleton<EventManager>.Instance.DispatchEvent("coquetrySound", unitEvent.SetValue(false));
            Singleton<ReadOtherPlayerLetter>.Instance.Close();
            // Needs a FixedForm in the scene; it is looked up on each close.
            FindObjectOfType<FixedForm>().OnTipTheLookPlot();
        }
        /// <summary>
        /// 0 selects past records, and 1 selects other players' letters (it requests "update" and
        /// swaps the mode sprite). 2 re-sends the last request and shows RefreshThe; other values
        /// do nothing. With the achievement present, every value instead opens HintWindow with the
        /// text that HintWindow maps to case 10, whose buttons only close it.
        /// </summary>
        public void HistoryOrPresent(int number)
        {
            if (AchievementHelper.IsExist("婚姻不止恋爱的酸臭2") == false)
            {
                if (number == 0)
                {
                    deliverLetters.SetActive(true);
                    jumpOver.SetActive(true);
                    PastRecordsBool = true;
                    History.SetActive(true);
                    Player.SetActive(false);
                    closedFunctionImages[2].sprite = gallerys[0];
                    RefreshPlayerLetters.SetActive(false);
                    RefreshThe.SetActive(false);
                }
                else if (number == 1)
                {
                    deliverLetters.SetActive(false);
                    jumpOver.SetActive(false);
                    PastRecordsBool = false;
                    History.SetActive(false);
                    Player.SetActive(true);
                    RefreshPlayerLetters.SetActive(false);
                    RefreshThe.SetActive(false);
                    Singleton<ReadOtherPlayerLetter>.Instance.SendMsg("update");
                    closedFunctionImages[2].sprite = gallerys[4];
                }
                else if (number == 2)
                {
                    RefreshPlayerLetters.SetActive(false);
                    Singleton<ReadOtherPlayerLetter>.Instance.ReSendMsg();
                    RefreshThe.SetActive(true);
                }
            }
            else
            {
                OpenUIForm("HintWindow");
                SendMessage("hint", "HINT", "完成第一章剧情后开放。");
            }
        }


        /// <summary>
        /// Without a saved nickname this opens the editor. Otherwise it returns to past-records
        /// mode, closes this form and opens EpistolizePanel, behind the same achievement check as
        /// HistoryOrPresent.
        /// </summary>
        public void PlayerLetterPanel()
        {
            if (AchievementHelper.IsExist("婚姻不止恋爱的酸臭2") == false)
            {
                if (!PlayerPrefs.HasKey("nickname"))
                {
                    EditData.SetActive(true);
                }
                else
                {
                    HistoryOrPresent(0);
                    CloseUIForm();
                    OpenUIForm("EpistolizePanel");
                }
            }
            else
            {
                OpenUIForm("HintWindow");
                SendMessage("hint", "HINT", "完成第一章剧情后开放。");
            }
        }


        /// <summary>
        /// Two presses with valid text are needed. The first shows EditDataText and hides the input
        /// objects; the second saves the nickname and moves on to EpistolizePanel.
        /// </summary>
        public void EditDataButton()
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");
            // The error text is written into the field itself; a press with that text is ignored.
            if (inputField.text == string.Empty || inputField.text == "昵称过长" || inputField.text == "非法关键字")
            {
                return;
            }
            // Length counts UTF-16 characters: 11 characters are rejected, and 10 pass on to the
            // word filter.
            if (inputField.text.Length > 10)
            {
                Debug.Log("昵称过长");
                inputField.text = "昵称过长";
            }
            else
            {
                // A true result from FilterHandler.Filter rejects the name.
                if (FilterHandler.Filter(inputField.text))
                {
                    Debug.Log("非法关键字");
                    inputField.text = "非法关键字";
                }
                else
                {
                    if (EditDataText.activeInHierarchy)
                    {
                        EditData.SetActive(false);
                        PlayerPrefs.SetString("nickname", inputField.text);
                        HistoryOrPresent(0);
                        CloseUIForm();
                        OpenUIForm("EpistolizePanel");
                    }
                    else
                    {
                        EditDataText.SetActive(true);
                        EditDataObject.SetActive(false);
                        EditDataObjectText.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the editor to its first step, so a later valid entry must be confirmed again.
        /// </summary>
        public void CancelNickname()
        {
            EditData.SetActive(false);
            EditDataText.SetActive(false);
            EditDataObject.SetActive(true);
            EditDataObjectText.SetActive(true);
        }
    }
}
