/*
 * Drives a pop-up panel for reading letters. Rows are loaded from numbered spreadsheets named
 * "web_content" plus a file number, and one row is shown at a time. The current file and page
 * index are saved in PlayerPrefs, along with the furthest point reached. Pages turn from two
 * sources: press-and-hold buttons, whose timers in Update send flip codes through SendMessage, and
 * horizontal swipes detected in Update, which step pages directly or request other players'
 * letters through the ReadOtherPlayerLetter singleton. Received messages FlipConditions_5 and
 * FlipConditions_6 advance the page and fill the back face. On Close, the date of the furthest
 * letter sets a season, year and month for the rest of the game.
 */
using System.Collections.Generic;
using BRARILIO;
using UnityEngine;
using UnityEngine.UI;
using FilterWord;

namespace DemoProject
{

    /// <summary>
    /// ReadLetterWindow:阅读书信面板

    /// </summary>
    public class ReadLetterWindow : BaseUIForm
    {

        #region Private Fields
        // 碰撞偏移量
        private float fingerActionSensitivity;

        //手机动作参数设置
        private float fingerBeginX = 0;
        private float fingerBeginY = 0;
        private float fingerCurrentX = 0;
        private float fingerCurrentY = 0;
        private float fingerSegmentX = 0;
        private float fingerSegmentY = 0;
        /// <summary>
        /// Holds one of the three states below. NULL means no press. TOUCH means pressed and being
        /// measured. ADD means this press already produced a swipe. Update only measures in TOUCH
        /// and only a mouse-up returns to NULL, so one drag turns at most one page.
        /// </summary>
        private int fingerTouchState = 0;
        private int FINGER_STATE_NULL = 0;
        private int FINGER_STATE_TOUCH = 1;
        private int FINGER_STATE_ADD = 2;
        #endregion
        /// <summary>
        /// Front-face texts show the current row; the flipOver texts are the back face filled by
        /// OnFlipOverContent.
        /// </summary>
        public Text LetterText, NameText, TimeText, IdText, flipOverLetterText, flipOverNameText, flipOverTimeText;

        /// <summary>
        /// Zero-based row index into contents, saved under "_PageNnumber" and restored in
        /// PlayerPrefsReadLetter.
        /// </summary>
        private int _pageNnumber = 0;                                           //页数索引
        /// <summary>
        /// Row count of the loaded file. Forward paging moves to the next file once the index
        /// reaches this minus one.
        /// </summary>
        private int _MaxPageNnumber = 0;                                        //最大页数
        /// <summary>
        /// Together with the next field, marks the furthest letter reached. HistoryLargest only
        /// moves it forward, and Close reads that row's date for the season.
        /// </summary>
        private int _historyLargest_pageNnumber = 0;                            //历史记录信件最大锁定页数
        private int _historyLargest_fileNumber = 0;                             //历史记录信件最大锁定的文件名
        /// <summary>
        /// Rows of the current spreadsheet. The code treats null as "no file with this number".
        /// </summary>
        private List<ExcelConfig> contents;

        /// <summary>
        /// Suffix appended to "web_content". It starts at 1 and is saved under "FileNumber".
        /// </summary>
        int fileNumber = 1;                                                     //记录文件名
        public Button nextPageButton, nextPageButton_2;                         //翻页按钮

        /// <summary>
        /// Set false when a page button is released. Update reacts once by resetting the flip
        /// condition, the timer and the shades, then sets it true again, so it acts as a one-frame
        /// signal.
        /// </summary>
        private bool nextbtn1 = true, nextbtn2 = true;
        /// <summary>
        /// True while the matching button is held. Update counts nextPageTime down and sends that
        /// button's flip code once when it runs out.
        /// </summary>
        private bool nextPageBool = false, nextPageBool_2 = false;              //信件按纽
        /// <summary>
        /// One second, shared by both page buttons; it is restored to 1 on every release.
        /// </summary>
        private float nextPageTime = 1;                                         //按钮延时

        public GameObject BeginnerGuidancePanel_3;
        public GameObject Finger;

        public Sprite[] writingPaper;                                           //信纸图
        public Image[] writingObj;                                              //信纸图片
        /// <summary>
        /// Stays false until the first Display. That first showing keeps the paper set in the
        /// scene, and later showings pick a random sprite.
        /// </summary>
        private bool writingPaperBool = false;                                  //信纸判断开关
        public GameObject WeChatMoments, WeChat, Microblog;                     //分享按纽        
        public GameObject PastRecords, PlayersLetters;                          //过往记录,玩家信件
        public Text PastRecordsLetterText, PastRecordsNameText, PastRecordsTimeText, PastRecordsIdText;       //过往记录信纸文本

        public GameObject RefreshPlayerLetters, RefreshThe;                     //玩家信件刷新按纽时间条上
        private ReadOtherPlayerLetter _readOtherPlayerLetter;                   //秒数倒计时
        
        public Animator animator;
        public Sprite[] pastRecordsSprite;                                      //过往记录当前图片状态
        public Image pastImage;

        public GameObject flipOverObj;                                          //背面条件物体
        /// <summary>
        /// The last array sent, holding a message key and a flip code.
        /// </summary>
        private string[] flipConditions = { "FlipAnimation", "0" };             //条件

        public GameObject EditData, EditDataObject, EditDataObjectText, EditDataText;       //编辑玩家昵称的名称
        public UnityEngine.UI.InputField inputField;                                        //玩家使用的昵称

        public Sprite[] closedFunction;                                         //功能开启条件
        public Image[] closedFunctionImages;                                    //功能开启条件

        private float LiftWaitingTime = 0.2f;                                   //新的一页-间隔

        private static Dictionary<string, int> ed;                              //过往记录和信件的种类

        /// <summary>
        /// Needs at least four elements, because Update, NextPage, NextPage2, OnButtonUP and
        /// Redisplay index 0 to 3.
        /// </summary>
        public GameObject[] Shades;                                             //翻页时阴影物体
        /// <summary>
        /// 在Awake的时候初始化
        /// </summary>
        void Awake()
        {
            CurrentUIType.UIForms_Type = UIFormType.PopUp;
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;

            // Loads the saved position and fills the front texts before the panel is first shown.
            PlayerPrefsReadLetter();                                            //读取本地数据
            _readOtherPlayerLetter = Singleton<ReadOtherPlayerLetter>.Instance;

            // Takes the second value of the incoming array and sends it out again under
            // FlipConditions_4, also overwriting flipConditions.
            ReceiveMessage("FlipConditions_2", p =>    //监听子类发来的信息
            {
                string[] a = (string[])p.Values;
                flipConditions = new string[] { "FLIP_CONDITIONS_4", a[1] };
                SendMessage("FlipConditions_4", "FLIP_CONDITIONS_4", flipConditions);     //更改新内容后默认给人物说话

            });

            // Advances one letter, but only while the past-records view is active; with other
            // players' letters showing, the message is ignored.
            ReceiveMessage("FlipConditions_5", p =>//监听子类发来的信息
            {
                //下一封信信件内容替换,需求记录信件是第几封
                if (PastRecords.activeInHierarchy)
                {
                    // With 12 rows, indices run 0 to 11. At index 11, 11 < 11 fails, so the next
                    // file is loaded instead.
                    if (_pageNnumber < _MaxPageNnumber - 1)         //每封信页数索引累积加
                        _pageNnumber++;
                    else//所有信件已看完重新替换成新的文件      
                    {
                        fileNumber++;
                        // Past the last row, the next numbered file is loaded and reading restarts
                        // at its row 0.
                        contents = FileHandler.OnReadResExcel("web_content" + fileNumber);
                        if (contents != null)
                        {
                            _MaxPageNnumber = contents.Count;
                            _pageNnumber = 0;
                        }
                        else                                        //当前版本已看完所有信件                      
                        {
                            LetterText.text = "您已看完目前版本的全部信件，敬请期待后续！";
                            // No further file exists, so step back to the last file that loaded
                            // and load it again. This keeps the saved FileNumber pointing at a
                            // readable spreadsheet. The return also skips saving and HistoryLargest.
                            fileNumber--;
                            contents = FileHandler.OnReadResExcel("web_content" + fileNumber);
                            flipOverLetterText.text = string.Empty;
                            flipOverNameText.text = string.Empty;
                            flipOverTimeText.text = string.Empty;
                            return;
                        }
                    }

                    //记录当前阅读文件与文件的页数索引                    
                    PlayerPrefs.SetInt("_PageNnumber", _pageNnumber);                   //记录信封文件当前位置
                    PlayerPrefs.SetInt("FileNumber", fileNumber);                       //记录信封文件名

                    // Runs after the position is saved, so the furthest marker can only move
                    // forward from a value that was stored. OnContent then shows the row.
                    HistoryLargest();
                    OnContent(_pageNnumber);                                            //给Panel赋值信件主要执行的内容
                }
            });
            // Fills the back face with the current row, or with the other player's letter in that
            // view.
            ReceiveMessage("FlipConditions_6", p =>//监听子类发来的信息
            {
                OnFlipOverContent(_pageNnumber);
            });

            // Until the Tutorial_2 key exists, the guidance panel and finger are shown. Swipes are
            // also ignored until then, because Update checks the same key.
            if (!PlayerPrefs.HasKey("Tutorial_2"))                                      //没完成新手引导
            {
                BeginnerGuidancePanel_3.SetActive(true);
                Finger.SetActive(true);
            }
        }
        /// <summary>
        /// Moves the furthest marker forward only. The file number is compared first, and the page
        /// only within the same file. Example: with a marker at file 2 page 5, file 3 page 0 gives
        /// 3/0, while file 2 page 3 leaves it at 2/5. Both values are written on every call, even
        /// when unchanged.
        /// </summary>
        private void HistoryLargest()
        {
            if (fileNumber > _historyLargest_fileNumber)
            {
                _historyLargest_fileNumber = fileNumber;
                _historyLargest_pageNnumber = _pageNnumber;
            }
            else if (fileNumber == _historyLargest_fileNumber && _pageNnumber > _historyLargest_pageNnumber)
            {
                _historyLargest_pageNnumber = _pageNnumber;
            }
            PlayerPrefs.SetInt("_HistoryLargest_pageNnumber", _historyLargest_pageNnumber);
            PlayerPrefs.SetInt("_HistoryLargest_fileNumber", _historyLargest_fileNumber);
        }

        /// <summary>
        /// 在初始化完成后执行
        /// </summary>
        void Start()
        {
            // The swipe threshold scales with the screen so the same hand motion works at any
            // resolution; the tracking values start cleared.
            fingerActionSensitivity = Screen.width * 0.05f;
            fingerBeginX = 0;
            fingerBeginY = 0;
            fingerCurrentX = 0;
            fingerCurrentY = 0;
            fingerSegmentX = 0;
            fingerSegmentY = 0;

            fingerTouchState = FINGER_STATE_NULL;

            // Both page buttons and the three share buttons send press and release to the same two
            // handlers, which tell them apart by comparing the sender's GameObject.
            EventTriggerListener.Get(nextPageButton.gameObject).onDown = OnButtonDown;
            EventTriggerListener.Get(nextPageButton.gameObject).onUp = OnButtonUP;
            EventTriggerListener.Get(nextPageButton_2.gameObject).onDown = OnButtonDown;
            EventTriggerListener.Get(nextPageButton_2.gameObject).onUp = OnButtonUP;
            EventTriggerListener.Get(WeChatMoments.gameObject).onDown = OnButtonDown;
            EventTriggerListener.Get(WeChatMoments.gameObject).onUp = OnButtonUP;
            EventTriggerListener.Get(WeChat.gameObject).onDown = OnButtonDown;
            EventTriggerListener.Get(WeChat.gameObject).onUp = OnButtonUP;
            EventTriggerListener.Get(Microblog.gameObject).onDown = OnButtonDown;
            EventTriggerListener.Get(Microblog.gameObject).onUp = OnButtonUP;
        }

        /// <summary>
        /// 每帧执行
        /// </summary>
        void Update()
        {
            //玩家信件等待刷新 倒计时           
            if (_readOtherPlayerLetter != null)
            {
                // Ticks the other-player letter wait timer every frame while this form updates.
                _readOtherPlayerLetter.CheckSendTimdOut();
            }

            #region ADD

            //检测手指/鼠标左键按下的状态
            if (Input.GetKeyDown(KeyCode.Mouse0) && fingerTouchState == FINGER_STATE_NULL)
            {
                fingerTouchState = FINGER_STATE_TOUCH;
                fingerBeginX = Input.mousePosition.x;
                fingerBeginY = Input.mousePosition.y;
            }

            //检测手指/鼠标左键持续按下的状态
            if (fingerTouchState == FINGER_STATE_TOUCH)
            {
                fingerCurrentX = Input.mousePosition.x;
                fingerCurrentY = Input.mousePosition.y;
                // Displacement from the press point, updated every frame while the press is in the
                // TOUCH state.
                fingerSegmentX = fingerCurrentX - fingerBeginX;
                fingerSegmentY = fingerCurrentY - fingerBeginY;
            }

            if (fingerTouchState == FINGER_STATE_TOUCH)
            {
                // Squared length compared with the squared threshold, which avoids a square root.
                // Example: a drag of (30, -45) gives 900 + 2025 = 2925, which is greater than 54²
                // = 2916, so it counts as a swipe.
                float fingerActionValue = fingerSegmentX * fingerSegmentX + fingerSegmentY * fingerSegmentY;
                if (fingerActionValue > fingerActionSensitivity * fingerActionSensitivity && PlayerPrefs.HasKey("Tutorial_2"))
                {
                    toAddFingerAction();
                }
            }

            //检测手指/鼠标左键松开的状态
            if (Input.GetKeyUp(KeyCode.Mouse0))
            {
                // Any release returns to NULL, whether or not a swipe fired, so the next press can
                // be measured.
                fingerTouchState = FINGER_STATE_NULL;
            }
           
            #endregion
            //下一页按钮开关，倒计时
            if (nextPageBool_2)
            {
                // Example: holding button 2 for one second drains nextPageTime from 1 to 0, then
                // flip code "3" is sent once and the countdown stops.
                if (nextPageTime > 0f)
                    nextPageTime -= Time.deltaTime;
                else
                {
                    Send("3");
                    nextPageBool_2 = false;
                }
            }            
            //下一页按钮取消开关,重置按钮点击条件
            if (nextbtn1 == false)
            {
                // On release of button 1, flip code "0" is sent to reset the flip, the timer goes
                // back to one second and all four shades are hidden.
                SendMessage("FlipConditions_3", "FLIP_CONDITIONS_3", new string[] { "0", "0" });
                nextPageTime = 1f;
                nextbtn1 = true;

                if (Shades[0].activeInHierarchy)
                    Shades[0].SetActive(false);
                if (Shades[1].activeInHierarchy)
                    Shades[1].SetActive(false);
                if (Shades[2].activeInHierarchy)
                    Shades[2].SetActive(false);
                if (Shades[3].activeInHierarchy)
                    Shades[3].SetActive(false);
            }

            //下一页按钮开关，倒计时
            if (nextPageBool)
            {
                // Same countdown for button 1, which sends flip code "5" after one second of
                // holding.
                if (nextPageTime > 0f)
                    nextPageTime -= Time.deltaTime;
                else
                {
                    Send("5");
                    nextPageBool = false;
                }
            }
            //下一页按钮取消开关,重置按钮点击条件
            if (nextbtn2 == false)
            {
                // Same reset for a release of button 2; its shades are only hidden here, not in
                // OnButtonUP.
                SendMessage("FlipConditions_3", "FLIP_CONDITIONS_3", new string[] { "0", "0" });
                nextPageTime = 1f;
                nextbtn2 = true;
                if (Shades[0].activeInHierarchy)
                    Shades[0].SetActive(false);
                if (Shades[1].activeInHierarchy)
                    Shades[1].SetActive(false);
                if (Shades[2].activeInHierarchy)
                    Shades[2].SetActive(false);
                if (Shades[3].activeInHierarchy)
                    Shades[3].SetActive(false);
            }
            //防连点等待时间
            if (LiftWaitingTime > 0f)
                LiftWaitingTime -= Time.deltaTime;

        }
        //上下滑页的方法
        private void toAddFingerAction()
        {
            // Marks the press as used, so Update stops measuring until the button or finger is
            // lifted.
            fingerTouchState = FINGER_STATE_ADD;
            // Keeps only the dominant axis. Example: (80, -30) keeps X = 80 and sets Y to 0,
            // making it a horizontal swipe.
            if (Mathf.Abs(fingerSegmentX) > Mathf.Abs(fingerSegmentY))
            {
                fingerSegmentY = 0;
            }
            else
            {
                fingerSegmentX = 0;
            }
            if (fingerSegmentX == 0)
            {
            }
            else if (fingerSegmentY == 0)//信纸翻页
            {
                // In the past-records view, a right swipe (positive X) goes back one page, and a
                // left swipe sends flip code "1" through Send.
                if (PastRecords.activeInHierarchy)                              //历史记录
                {
                    if (fingerSegmentX > 0)
                    {
                        // Page indices above 2 simply step back. At 2 or below, the previous file
                        // is loaded and the index is set to its row count. Example: a previous
                        // file of 12 rows sets the index to 12, and OnContent steps it back to 11,
                        // the last row.
                        if (_pageNnumber > 2)                                   //大于默认起始版本的封面
                        {
                            _pageNnumber--;                                     //信件内容减少
                        }
                        else
                        {                                                       //阅读信件文件减1

                            fileNumber--;
                            contents = FileHandler.OnReadResExcel("web_content" + fileNumber);
                            // If no previous file exists, the number is restored and the current
                            // file reloaded. Nothing is saved or shown, and the page index is
                            // unchanged.
                            if (contents != null)
                            {
                                _MaxPageNnumber = contents.Count;               //最大页数从索引1减去        
                                _pageNnumber = _MaxPageNnumber;
                            }
                            else                                                //文件不存在，不在继续                       
                            {
                                fileNumber++;
                                contents = FileHandler.OnReadResExcel("web_content" + fileNumber);
                                return;
                            }
                        }
                        // Saves the new position and shows it. HistoryLargest is not called,
                        // because going back never passes the furthest point.
                        if (contents != null)
                        {
                            PlayerPrefs.SetInt("_PageNnumber", _pageNnumber);       //记录信封文件当前位置
                            PlayerPrefs.SetInt("FileNumber", fileNumber);           //记录信封当前文件名
                            OnContent(_pageNnumber);
                        }
                    }
                    else
                    {
                        Send("1");
                    }
                }
                else                                                            //其他玩家信件倒计时机制
                {
                    // In the other-players view, the back face first copies the outgoing letter's
                    // texts, so it stays visible while a new one is requested.
                    OnFlipOverContent(_pageNnumber);
                    // Needs stored PhysicalPower above 0. The texts are cleared, the refresh
                    // controls hidden, and a left swipe sends "up" while a right swipe sends
                    // "bouttom".
                    if (PlayerPrefs.GetFloat("PhysicalPower") > 0)
                    {
                        PastRecordsLetterText.text = string.Empty;
                        PastRecordsNameText.text = string.Empty;
                        PastRecordsTimeText.text = string.Empty;
                        if (RefreshPlayerLetters.activeSelf)
                            RefreshPlayerLetters.SetActive(false);
                        if (RefreshThe.activeSelf)
                            RefreshThe.SetActive(false);
                        if (fingerSegmentX < 0)
                        {
                            _readOtherPlayerLetter.SendMsg("up");
                        }
                        else
                        {
                            _readOtherPlayerLetter.SendMsg("bouttom");
                        }
                    }
                    else
                    {
                        // Without power, flip code "7" is sent instead of requesting a letter.
                        SendMessage("FlipConditions_3", "FLIP_CONDITIONS_3", new string[] { "0", "7" });
                    }
                }
            }
        }
        private void OnContent(int value)
        {
            // An index equal to Count (one past the end, as set by a backward swipe) is stepped
            // back in both the local and the field, so the saved index stays a valid row. Needs
            // contents to be non-null.
            if (contents.Count == value)
            {
                value -= 1;
                _pageNnumber -= 1;
            }
            LetterText.text = contents[value].content;
            NameText.text = contents[value].name;
            TimeText.text = contents[value].timer;
        }
        /// <summary>
        /// 当信封翻页，赋值背面的过往记录和他人的信件
        /// </summary>
        /// <param name="value"></param>
        private void OnFlipOverContent(int value)
        {
            // Applies the same one-past-the-end step-back as OnContent. A null contents leaves the
            // back face unchanged.
            if (PastRecords.activeInHierarchy)
            {
                if (contents != null)
                {
                    if (contents.Count == value)
                    {
                        value -= 1;
                        _pageNnumber -= 1;
                    }
                    flipOverLetterText.text = contents[value].content;
                    flipOverNameText.text = contents[value].name;
                    flipOverTimeText.text = contents[value].timer;
                }
            }
            else
            {
                // In the other-players view, the back face mirrors the letter currently on the
                // front.
                flipOverLetterText.text = PastRecordsLetterText.text;
                flipOverNameText.text = PastRecordsNameText.text;
                flipOverTimeText.text = PastRecordsTimeText.text;
            }
        }

        /// <summary>
        /// 按键按下
        /// </summary>
        /// <param name="go"></param>
        private void OnButtonDown(GameObject go)
        {
            // Each button is checked on its own; any other sender, such as a share button, does
            // nothing on press.
            if (go == nextPageButton.gameObject)//下一页
            {
                NextPage();
            }
            if (go == nextPageButton_2.gameObject)//下一页
            {
                NextPage2();
            }
        }

        //信纸翻页
        private void NextPage()
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");

            // The first press during the tutorial hides the guidance and finger and opens the next
            // guidance form.
            if (!PlayerPrefs.HasKey("Tutorial_2"))                              //没完成新手引导
            {
                this.BeginnerGuidancePanel_3.SetActive(false);
                Finger.SetActive(false);
                OpenUIForm("BeginnerGuidancePanel_4");
            }

            // Flip code "4" is sent at once, and the countdown that sends "5" after a one-second
            // hold starts.
            nextPageBool = true;
            Send("4");
            FlipAnimation.flipAnimation = false;
            #region 翻页时不可点击的阴影

            // Shades 0, 2 and 3 block other controls while the letter page turns; NextPage2 uses
            // 1, 2 and 3.
            Shades[0].SetActive(true);
            Shades[2].SetActive(true);
            Shades[3].SetActive(true);
            #endregion
        }
        //信封翻页
        private void NextPage2()
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");
            if (!PlayerPrefs.HasKey("Tutorial_2"))                              //没完成新手引导
            {
                this.BeginnerGuidancePanel_3.SetActive(false);
                this.Finger.SetActive(false);
                OpenUIForm("BeginnerGuidancePanel_4");
            }

            // Flip code "2" is sent at once, and the countdown that sends "3" after a one-second
            // hold starts.
            nextPageBool_2 = true;
            Send("2");
            FlipAnimation.flipAnimation = false;
            #region 翻页时不可点击的阴影
            Shades[1].SetActive(true);
            Shades[2].SetActive(true);
            Shades[3].SetActive(true);
            #endregion
        }
        /// <summary>
        /// 按键抬起
        /// </summary>
        /// <param name="go"></param>
        private void OnButtonUP(GameObject go)
        {
            // Releasing button 1 cancels its countdown, signals the reset in Update through
            // nextbtn1, and hides all shades at once.
            if (go == nextPageButton.gameObject)
            {
                nextPageBool = false;
                nextbtn1 = false;
                #region 翻页时不可点击的阴影
                Shades[0].SetActive(false);
                Shades[1].SetActive(false);
                Shades[2].SetActive(false);
                Shades[3].SetActive(false);
                #endregion
            }
            // A share button passes its GameObject name as the share target, so the scene objects
            // must be named to match what MobShare expects.
            if (go == WeChatMoments || go == WeChat || go == Microblog)          //分享:朋友圈，微信，微博
            {
                if (string.IsNullOrEmpty(go.name)) return;
                UnitySingleton<MobShare>.Instance.Share(go.name);               //点击朋友圈，微信，微博
            }
            // Releasing button 2 leaves the shades to the reset in Update, which runs on the next
            // frame.
            if (go == nextPageButton_2.gameObject)
            {
                nextPageBool_2 = false;
                nextbtn2 = false;
            }
        }

        /// <summary>
        /// 发送按键控制滑页内容
        /// </summary>
        /// <param name="value"></param>
        private void Send(string value)
        {
            // Every flip code goes out under the same key, so receivers read the code from the
            // second element.
            flipConditions = new string[] { "FLIP_CONDITIONS_1", value };
            SendMessage("FlipConditions_1", "FLIP_CONDITIONS_1", flipConditions);
        }
        /// <summary>
        /// 按键关闭书信面板
        /// </summary>
        public void Close()
        {
            // Also stops the other-player letter handling and dispatches the close event before
            // any of the game state below is updated.
            CloseUIForm();

            _readOtherPlayerLetter.Close();
            DispatchEvent(true);
            //阅读的信件信件成就
            int NumberOfTotalPages = PlayerPrefs.GetInt("NumberOfTotalPages", 0);
            if (NumberOfTotalPages >= 100)
            {
                if (NumberOfTotalPages >= 500)
                {
                    if (NumberOfTotalPages >= 1000)
                    {
                        //阅读1000封
                        AchievementHelper.Add("谢谢你！忠实玩家！", AchievementStage.Achieve);
                    }
                    else
                    {
                        //阅读500封
                        AchievementHelper.Add("令制作组感动！", AchievementStage.Achieve);
                    }
                }
                else
                {
                    //阅读100封
                    AchievementHelper.Add("你是职业邮差！", AchievementStage.Achieve);
                }
            }
            // Opens the plot tutorial once and marks it done. The return skips the season update
            // below and the background-sound event at the end.
            if (PlayerPrefs.GetInt("SetPlotSlotObjects") >= 1 && PlayerPrefs.GetFloat("PhysicalPower") >= 0 && !PlayerPrefs.HasKey("Tutorial_5"))
            {
                OpenUIForm("BeginnerGuidance_Plot");
                PlayerPrefs.SetString("Tutorial_5", "1");
                return;
            }
            else
            {
                //如果已看完所有信件都显示玩家最新的一封信的时间；保持不变
                if (fileNumber != _historyLargest_fileNumber)
                {
                    contents = FileHandler.OnReadResExcel("web_content" + _historyLargest_fileNumber);
                }
                if (contents != null)
                {
                    // Expects the timer as year-month-... separated by '-', with a two-digit month
                    // in the second part.
                    string mouth = contents[_historyLargest_pageNnumber].timer.Split('-')[1];
                    int season = 0;
                    // Months are grouped three to a season. Example: "08" gives 2, while a month
                    // not listed, such as "8" without a leading zero, leaves season 0.
                    switch (mouth)
                    {
                        case "02":
                        case "03":
                        case "04":
                            season = 0;                             //春
                            break;
                        case "05":
                        case "06":
                        case "07":
                            season = 1;                             //夏
                            break;
                        case "08":
                        case "09":
                        case "10":
                            season = 2;                             //秋
                            break;
                        case "11":
                        case "12":
                        case "01":
                            season = 3;                             //冬
                            break;
                    }
                    // Season, year and month are saved and broadcast so the room and calendar
                    // units can update.
                    PlayerPrefs.SetInt("Season", season); //变冷效果
                    PlayerPrefs.SetString("Year", contents[_historyLargest_pageNnumber].timer.Split('-')[0]); //年
                    PlayerPrefs.SetString("Month", mouth);  //月
                    EventManager.Instance.DispatchEvent("season", new RoomUnit.UnitEventClass<int>().SetValue(season));
                    EventManager.Instance.DispatchEvent("CalendaryUnit", new RoomUnit.UnitEventClass<string>().SetValue(mouth));
                    // While this achievement is absent, the next opening starts in the
                    // past-records view.
                    if (!AchievementHelper.IsExist("婚姻不止恋爱的酸臭2"))
                    {
                        HistoryOrPresent(0);
                    }
                }
                // The file being read is loaded back, so paging after the next open goes on in it.
                contents = FileHandler.OnReadResExcel("web_content" + fileNumber);
            }
            // Re-enables the background sound that Display and Redisplay muted.
            EventManager.Instance.DispatchEvent("coquetrySound", unitEvent.SetValue(false)); //打开信件窗口声音
        }

        /// <summary>
        /// 读取玩家存储的书信
        /// </summary>
        private void PlayerPrefsReadLetter()
        {
            // The first run stores file 1. Later runs resume the saved file.
            if (PlayerPrefs.HasKey("FileNumber"))
            {
                fileNumber = PlayerPrefs.GetInt("FileNumber");
            }
            else
            {
                PlayerPrefs.SetInt("FileNumber", 1);
                fileNumber = PlayerPrefs.GetInt("FileNumber");
            }

            // Count is read right after this load without a null check, so the saved file number
            // must name an existing spreadsheet.
            contents = FileHandler.OnReadResExcel("web_content" + fileNumber);

            _MaxPageNnumber = contents.Count;

            // The page index defaults to 0, and the furthest marker below defaults to file 0, page
            // 0, so any real file moves it forward.
            if (PlayerPrefs.HasKey("_PageNnumber"))
            {
                _pageNnumber = PlayerPrefs.GetInt("_PageNnumber");
            }
            else
            {
                PlayerPrefs.SetInt("_PageNnumber", 0);
                _pageNnumber = PlayerPrefs.GetInt("_PageNnumber");
            }
            //历史记录锁定页数         
            if (PlayerPrefs.HasKey("_HistoryLargest_pageNnumber"))
            {
                _historyLargest_pageNnumber = PlayerPrefs.GetInt("_HistoryLargest_pageNnumber");
            }
            else
            {
                PlayerPrefs.SetInt("_HistoryLargest_pageNnumber", 0);
                _historyLargest_pageNnumber = PlayerPrefs.GetInt("_HistoryLargest_pageNnumber");
            }
            //历史记录锁定文件名   
            if (PlayerPrefs.HasKey("_HistoryLargest_fileNumber"))
            {
                _historyLargest_fileNumber = PlayerPrefs.GetInt("_HistoryLargest_fileNumber");
            }
            else
            {
                PlayerPrefs.SetInt("_HistoryLargest_fileNumber", 0);
                _historyLargest_fileNumber = PlayerPrefs.GetInt("_HistoryLargest_fileNumber");
            }
            // Shows the restored row. An index equal to Count is stepped back by OnContent.
            OnContent(_pageNnumber);
        }

        /// <summary>
        /// 阅读书信分享:朋友圈，微信，微博
        /// </summary>
        public void SharePlatform(string platformName)
        {
            // Same share call as the share buttons, for callers that pass the target name
            // directly.
            if (string.IsNullOrEmpty(platformName)) return;
            UnitySingleton<MobShare>.Instance.Share(platformName);
        }

        /// <summary>
        /// 书信UI显示
        /// </summary>
        public override void Display()
        {
            base.Display();
            // Mutes the background sound and always returns to the past-records view, whatever
            // view was open when the panel last closed.
            DispatchEvent(false);
            EventManager.Instance.DispatchEvent("coquetrySound", unitEvent.SetValue(true)); //听不见其背景声音
            PastRecordsBool = true;

            if (writingPaperBool)
            {
                // One random index is used for both images, so the front and back of the letter
                // share the same paper.
                int writingRandomPaper = UnityEngine.Random.Range(0, writingPaper.Length);
                writingObj[0].sprite = writingPaper[writingRandomPaper];
                writingObj[1].sprite = writingPaper[writingRandomPaper];
            }
            else
            {
                writingPaperBool = true;
            }
            PastRecords.SetActive(true);
            PlayersLetters.SetActive(false);
            // Fills the back face with the current row before it becomes visible.
            OnFlipOverContent(_pageNnumber);
            flipOverObj.SetActive(true);
            pastImage.sprite = pastRecordsSprite[0];
            //默认
            if (EditData.activeInHierarchy)
                EditData.SetActive(false);

            #region 功能开启判断序列
            // Picks the locked or unlocked icon pair for the player-letter features, using the
            // same achievement check as HistoryOrPresent and PlayerLetterPanel.
            if (!AchievementHelper.IsExist("婚姻不止恋爱的酸臭2"))
            {
                closedFunctionImages[0].sprite = closedFunction[0];
                closedFunctionImages[1].sprite = closedFunction[1];
            }
            else
            {
                closedFunctionImages[0].sprite = closedFunction[2];
                closedFunctionImages[1].sprite = closedFunction[3];
            }
            #endregion
        }
        /// <summary>
        /// 书信UI关闭
        /// </summary>
        public override void Hiding()
        {
            base.Hiding();
        }
        /// <summary>
        /// 书信UI开启
        /// </summary>
        public override void Redisplay()
        {
            // Clears all shades in case the panel was covered in the middle of a flip.
            base.Redisplay();
            DispatchEvent(false);
            EventManager.Instance.DispatchEvent("coquetrySound", unitEvent.SetValue(true)); //听不见其背景声音

            Shades[0].SetActive(false);
            Shades[1].SetActive(false);
            Shades[2].SetActive(false);
            Shades[3].SetActive(false);
        }
        /// <summary>
        /// Static, so other code can see which view is showing: true for past records, false for
        /// other players' letters.
        /// </summary>
        public static bool PastRecordsBool = true;

        /// <summary>
        /// 过往记录和他人信件转换
        /// </summary>
        /// <param name="number">状态类型</param>
        public void HistoryOrPresent(int number)
        {
            // Case 0 shows past records. Case 1 shows other players' letters and requests one with
            // "update". Case 2 hides the refresh button and resends the last request. When the
            // achievement exists, a hint window opens instead.
            if (!AchievementHelper.IsExist("婚姻不止恋爱的酸臭2"))
            {
                switch (number)
                {
                    case 0:
                        PastRecords.SetActive(true);
                        flipOverObj.SetActive(true);
                        PlayersLetters.SetActive(false);
                        PastRecordsBool = true;
                        animator.SetInteger("anim", 0);
                        pastImage.sprite = pastRecordsSprite[0];
                        break;
                    case 1:
                        PastRecords.SetActive(false);
                        flipOverObj.SetActive(false);
                        PlayersLetters.SetActive(true);
                        PastRecordsBool = false;
                        OnFlipOverContent(_pageNnumber);

                        RefreshPlayerLetters.SetActive(false);
                        RefreshThe.SetActive(false);
                        animator.SetInteger("anim", 1);
                        pastImage.sprite = pastRecordsSprite[1];
                        _readOtherPlayerLetter.SendMsg("update");

                        break;
                    case 2:
                        RefreshPlayerLetters.SetActive(false);
                        _readOtherPlayerLetter.ReSendMsg();
                        break;
                }
            }
            else
            {
                OpenUIForm("HintWindow");
                SendMessage("hint", "HINT", "完成第一章剧情后开放。");
            }
        }
        public void PlayerLetterPanel()
        {
            // Without a saved nickname, the name editor opens first. Otherwise the panel returns
            // to past records, closes and opens EpistolizePanel.
            if (!AchievementHelper.IsExist("婚姻不止恋爱的酸臭2"))
            {
                if (!PlayerPrefs.HasKey("nickname"))
                    EditData.SetActive(true);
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
        public void EditDataButton()
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");
            // Empty input is ignored. Input over 10 characters or matching the word filter is
            // replaced by the error text, and pressing again with that text is ignored too.
            if (inputField.text == string.Empty || inputField.text == "昵称过长" || inputField.text == "非法关键字")
            {
                return;
            }
            // More than 10 characters counts as too long.
            if (inputField.text.Length > 10)
            {
                Debug.Log("昵称过长");
                inputField.text = "昵称过长";
            }
            else
            if (FilterHandler.Filter(inputField.text))
            {
                Debug.Log("非法关键字");
                inputField.text = "非法关键字";
            }
            else
            {
                // Confirmation takes two presses. The first valid press shows the confirm text and
                // hides the input. The second saves the nickname and moves on, as
                // PlayerLetterPanel does.
                if (EditDataText.activeInHierarchy == true)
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
        public void CancelNickname()
        {
            // Resets the editor to the input step, so the next opening starts without the confirm
            // text.
            EditData.SetActive(false);
            EditDataText.SetActive(false);
            EditDataObject.SetActive(true);
            EditDataObjectText.SetActive(true);
        }
    }
}
