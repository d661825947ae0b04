/*
 * Runs a message board popup. It asks the server for messages over the MsgBoard protocol, turns
 * each reply into a copy of the Information template under Content, and lets the player post a
 * line under a nickname stored locally. Pulling the scroll view past its top or bottom edge runs a
 * small state machine: a mouse press arms the _name or _nameDown marker, ScrollRectChange
 * stretches a spring and arms a load, and Update times the loading and loaded indicators, sends
 * the up, bouttom or update request, and watches a three-second reply timeout. ReceiveMsg clears
 * the pending flag, records the top and bottom message numbers in _beginMsgPkg and _localMsgPkg
 * for later requests, and inserts the new item at the top or near the end. The static
 * instanceValue holds the sibling index of the newest item; it picks between a first update and
 * the up or bouttom requests, and it sets the bottom pull threshold.
 */
using DemoProject;
using FilterWord;
using RoomUnit;
using Server;
using UnityEngine;
using UnityEngine.UI;

namespace BRARILIO
{
    /// <summary>
    /// Only ReceiveMsg does work among the IServerHandler methods, and it is the callback
    /// registered with Network in Awake.
    /// </summary>
    public class MessageBoardPanel : BaseUIForm, IServerHandler
    {
        //信息面板
        public GameObject Information;

        //内容父对象
        public GameObject Content;

        //记录实例
        public static int instanceValue = 0;

        //编辑登录数据（昵称）面板
        public GameObject EditData;

        //输入框
        public InputField inputField;

        //留言板
        public GameObject MessageBoard;

        //滚动
        public ScrollRect scrollRect;

        //Content的内范围
        public RectTransform rectContent;

        //留言板的返回按钮
        public GameObject messageBoardReturn;

        /// <summary>
        /// Shown while MessageBoard is hidden and hidden while it is open; MessageBoardButton,
        /// EditDataButton and MessageBoardReturn swap the two.
        /// </summary>
        public GameObject panel;

        //顶部弹簧
        public GameObject _name;

        /// <summary>
        /// Stretches to fill the gap while the list is pulled down from the top; ScrollRectChange
        /// sizes it, and it is hidden when the loaded phase ends or a reply arrives.
        /// </summary>
        public GameObject extensionSpring;
        private RectTransform rectExtensionSpring;

        /// <summary>
        /// While this is active, Update locks vertical scrolling and counts loadingTime down, then
        /// swaps it for loaded and sends the top request.
        /// </summary>
        public GameObject loading;
        /// <summary>
        /// Set when the pull passes the load distance; the load itself starts only when the content
        /// springs back near rest.
        /// </summary>
        private bool loadingBool;
        /// <summary>
        /// Seconds the loading indicator stays up; ScrollRectChange resets it to 1 each time a load
        /// is armed.
        /// </summary>
        private float loadingTime = 1;

        /// <summary>
        /// Shown for loadedTime seconds or until a reply arrives, whichever comes first; hiding it
        /// also hides _name and the spring, which ends the gesture.
        /// </summary>
        public GameObject loaded;
        private bool loadedBool;
        private float loadedTime = 1;

        //底部弹簧
        public GameObject _nameDown;

        /// <summary>
        /// Bottom counterpart of extensionSpring, sized by how far the content goes past
        /// bottomOffset.
        /// </summary>
        public GameObject extensionSpringDown;
        private RectTransform rectExtensionSpringDown;

        public GameObject loadingDown;
        /// <summary>
        /// Armed when the overshoot past the bottom reaches 50 units or more.
        /// </summary>
        private bool loadingBoolDown;
        private float loadingTimeDown = 1;

        public GameObject loadedDown;
        private float loadedTimeDown = 1;

        //输入框
        public InputField theInput;

        /// <summary>
        /// Holds the number of the lowest loaded message; update and bouttom replies refresh it,
        /// and it is sent with bouttom requests and with posts.
        /// </summary>
        private MsgPkg _localMsgPkg;
        //记录刷新上方的起始列表
        private MsgPkg _beginMsgPkg;

        //判断是否发送了请求
        private bool _isSending;

        //判定超时时间
        private float _sendingTime = 0;
        /// <summary>
        /// Seconds a request may go unanswered before _isSending is cleared and the error text is
        /// shown.
        /// </summary>
        private float _timedOut = 3;

        //卡顿报错
        public GameObject errorText;

        /// <summary>
        /// Replayed from its start on each network break or reply timeout, so repeated errors
        /// restart the animation.
        /// </summary>
        public Animator errorAnimator;
        private bool _isError;

        /// <summary>
        /// Deactivated while this panel is displayed and reactivated by Close and OpenUI.
        /// </summary>
        private GameObject _gameManager;

        private void Awake()
        {
            // GameObject.Find returns only active objects, so this lookup needs GameManager to be
            // active when Awake runs; Display later deactivates it.
            _gameManager = GameObject.Find("GameManager");

            //设置窗体属性
            CurrentUIType.UIForms_Type = UIFormType.PopUp;
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;

            //注册消息回调
            UnitySingleton<Network>.Instance.ConnectServer(null);
            // Every MsgBoard reply from Network arrives in ReceiveMsg.
            UnitySingleton<Network>.Instance.AddServiceListener(ProtocolFlag.MsgBoard, ReceiveMsg);

            // Until an update or bouttom reply arrives, posts send this fresh package's initial
            // number.
            _localMsgPkg = new MsgPkg();

            //监听
            Singleton<EventManager>.Instance.AddEventListener("networkBreck", (name, obj) =>
            {
                _isError = true;
                if (!errorText.activeSelf)
                {
                    errorText.SetActive(true);
                }
                // Layer 0 with normalized time 0 restarts the error clip even when it is already
                // playing.
                errorAnimator.Play("error", 0, 0);
            });
        }

        private void Start()
        {
            EditData.SetActive(false);

            //监听滚动数据
            scrollRect.onValueChanged.AddListener(ScrollRectChange);

            //顶部刷新
            rectExtensionSpring = extensionSpring.transform as RectTransform;
            rectContent = rectContent.transform as RectTransform;

            // Every refresh indicator starts hidden, so the first mouse press can arm _name and
            // _nameDown.
            loading.SetActive(false);
            loaded.SetActive(false);
            _name.SetActive(false);
            extensionSpring.SetActive(false);

            //底部刷新
            rectExtensionSpringDown = extensionSpringDown.transform as RectTransform;
            rectContent = rectContent.transform as RectTransform;
            loadingDown.SetActive(false);
            loadedDown.SetActive(false);
            _nameDown.SetActive(false);
            extensionSpringDown.SetActive(false);

            // The board opens only through MessageBoardButton or EditDataButton.
            MessageBoard.SetActive(false);
            panel.SetActive(true);
        }

        private void Update()
        {
            // Top refresh: loading and then loaded each stay about one second, counted down by
            // frame time.
            if (loading.activeInHierarchy)
            {
                // Scrolling stays locked until the next mouse press turns it back on.
                scrollRect.vertical = false;
                if (loadingTime > 0)
                {
                    loadingTime -= Time.deltaTime;
                }
                else
                {
                    loading.SetActive(false);
                    loaded.SetActive(true);
                    loadedTime = 1;
                    // With a request already pending, nothing is sent; the return also skips the
                    // rest of this frame's Update, which resumes on the next frame.
                    if (_isSending) return;
                    MsgPkg msgPkg = new MsgPkg();
                    var pkg = CmdPkgPool.GetCmdPkg(ProtocolFlag.MsgBoard, msgPkg);
                    // An instanceValue of 0 means no item has been created, so the first page is
                    // requested with update and number 0; otherwise up sends the top number held
                    // in _beginMsgPkg.
                    if (instanceValue == 0)
                    {
                        pkg.pkg.cmd = "update";
                        msgPkg.number = 0;
                        UnitySingleton<Network>.Instance.SendPkg(pkg);
                    }
                    else
                    {
                        pkg.pkg.cmd = "up";
                        msgPkg.number = _beginMsgPkg.number;
                        UnitySingleton<Network>.Instance.SendPkg(pkg);
                    }
                    // Marks the request pending until ReceiveMsg or the timeout below clears it.
                    _isSending = true;
                }
            }

            if (loaded.activeInHierarchy)
            {
                if (loadedTime > 0)
                {
                    loadedTime -= Time.deltaTime;
                }
                else
                {
                    // Ends the top gesture so that a later press can arm _name again.
                    loaded.SetActive(false);
                    _name.SetActive(false);
                    extensionSpring.SetActive(false);
                }
            }

            //底部刷新
            if (loadingDown.activeInHierarchy)
            {
                scrollRect.vertical = false;
                if (loadingTimeDown > 0)
                {
                    loadingTimeDown -= Time.deltaTime;
                }
                else
                {
                    loadingDown.SetActive(false);
                    loadedDown.SetActive(true);
                    loadedTimeDown = 1;

                    // Same pending check and early return as the top path.
                    if (_isSending) return;
                    MsgPkg msgPkg = new MsgPkg();
                    var pkg = CmdPkgPool.GetCmdPkg(ProtocolFlag.MsgBoard, msgPkg);
                    // Bottom loads send bouttom with the number in _localMsgPkg, or update when
                    // nothing has been loaded yet.
                    if (instanceValue == 0)
                    {
                        pkg.pkg.cmd = "update";
                        msgPkg.number = 0;
                        UnitySingleton<Network>.Instance.SendPkg(pkg);
                    }
                    else
                    {
                        pkg.pkg.cmd = "bouttom";
                        msgPkg.number = _localMsgPkg.number;
                        UnitySingleton<Network>.Instance.SendPkg(pkg);
                    }
                    _isSending = true;
                }
            }

            if (loadedDown.activeInHierarchy)
            {
                if (loadedTimeDown > 0)
                {
                    loadedTimeDown -= Time.deltaTime;
                }
                else
                {
                    loadedDown.SetActive(false);
                    _nameDown.SetActive(false);
                    extensionSpringDown.SetActive(false);
                }
            }

            // A press turns scrolling back on and arms each side's marker only when that side is
            // fully idle; ScrollRectChange ignores pulls on a side whose marker is not armed.
            if (Input.GetMouseButtonDown(0))
            {
                scrollRect.vertical = true;
                if (!loading.activeInHierarchy && !loaded.activeInHierarchy &&
                    !_name.activeInHierarchy && !extensionSpring.activeInHierarchy)
                {
                    _name.SetActive(true);
                }

                if (!loadingDown.activeInHierarchy && !loadedDown.activeInHierarchy &&
                    !_nameDown.activeInHierarchy && !extensionSpringDown.activeInHierarchy)
                {
                    _nameDown.SetActive(true);
                }
            }

            // Example: with _timedOut at 3, a request still unanswered after a little over 3
            // seconds of frames clears _isSending, so the next pull can send again, and the error
            // is shown.
            if (_isSending)
            {
                _sendingTime += Time.deltaTime;
                if (_sendingTime > _timedOut)
                {
                    _isSending = false;
                    _sendingTime = 0;
                    if (!errorText.activeSelf)
                    {
                        errorText.SetActive(true);
                    }
                    errorAnimator.Play("error", 0, 0);
                }
            }
        }

        //点击留言板进入
        public void MessageBoardButton()
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");
            // Asks for the first page only when nothing has been loaded; reopening the board keeps
            // the existing items and sends nothing.
            if (instanceValue == 0)
            {
                MsgPkg msgPkg = new MsgPkg();
                var pkg = CmdPkgPool.GetCmdPkg(ProtocolFlag.MsgBoard, "update", msgPkg);
                msgPkg.number = 0;
                UnitySingleton<Network>.Instance.SendPkg(pkg);
                _isSending = true;
            }

            // The nickname lives in PlayerPrefs, so the name prompt appears only until a name has
            // been saved.
            if (PlayerPrefs.HasKey("nickname"))
            {
                MessageBoard.SetActive(true);
                panel.SetActive(false);
            }
            else
            {
                EditData.SetActive(true);
            }
        }

        //编辑数据（昵称）面板中的按钮事件0-确认,1-取消
        public void EditDataButton(int value)
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");
            if (value == 0)
            {
                // An empty name is ignored. Names over 10 characters or containing a banned word
                // are replaced by an error text in the field and not saved; a press with that text
                // is ignored too.
                if (inputField.text == string.Empty || inputField.text == "昵称过长" || inputField.text == "非法关键字")
                {
                    return;
                }

                if (inputField.text.Length > 10)
                {
                    Debug.Log("昵称过长");
                    inputField.text = "昵称过长";
                    return;
                }

                if (FilterHandler.Filter(inputField.text))
                {
                    Debug.Log("非法关键字");
                    inputField.text = "非法关键字";
                    return;
                }
                // A name is saved only after passing every check above, and then the board opens
                // in place of the panel.
                EditData.SetActive(false);

                PlayerPrefs.SetString("nickname", inputField.text);

                MessageBoard.SetActive(true);

                panel.SetActive(false);
            }
            else if (value == 1)
            {
                EditData.SetActive(false);
            }
        }

        //刷新事件函数
        private void OnShuaxinUp()
        {
            // The clone is appended last, so its sibling index equals the child count before it
            // was added; that index becomes instanceValue and is written to the Text and TextName
            // children found under Information.
            var g = Instantiate(Information, Information.transform.position, Information.transform.rotation, Content.transform);
            instanceValue = g.transform.GetSiblingIndex();
            GameObject nameWho = Information.transform.Find("Text").gameObject;
            nameWho.GetComponent<Text>().text = instanceValue.ToString();
            GameObject messageName = Information.transform.Find("TextName").gameObject;
            messageName.GetComponent<Text>().text = instanceValue.ToString();
            // Index 1 places the clone directly after the child at index 0.
            g.transform.SetSiblingIndex(1);
        }

        //底部刷新
        private void OnShuaxinDown()
        {
            var g = Instantiate(Information, Information.transform.position, Information.transform.rotation, Content.transform);
            instanceValue = g.transform.GetSiblingIndex();
            GameObject nameWho = Information.transform.Find("Text").gameObject;
            nameWho.GetComponent<Text>().text = instanceValue.ToString();
            GameObject messageName = Information.transform.Find("TextName").gameObject;
            messageName.GetComponent<Text>().text = instanceValue.ToString();
            // Example: with five children before the copy, it lands at index 5, instanceValue
            // becomes 5, and index 4 puts it just before the child that was last, which stays at
            // the end.
            g.transform.SetSiblingIndex(instanceValue - 1);
        }

        /// <summary>
        /// Handles both pulls on every scroll change; the early returns in the top part end the
        /// call before the bottom part runs.
        /// </summary>
        private void ScrollRectChange(Vector2 position)
        {
            // Top pull: while the content is pulled down less than 200 units, the spring stretches
            // to fill the gap; an anchored y of 0 or more (the list scrolled, not pulled) leaves it.
            // Pulling past 200 arms a load, which starts once the content springs back within 50
            // units.
            if (rectContent.anchoredPosition.y > -200)
            {
                // Pulls count only when a press armed _name and no load is showing; the return
                // also skips the bottom checks for this event.
                if (!(_name.activeInHierarchy && !loading.activeInHierarchy && !loaded.activeInHierarchy))
                {
                    return;
                }
                else if (rectContent.anchoredPosition.y < 0)
                {
                    if (!extensionSpring.activeInHierarchy)
                    {
                        extensionSpring.SetActive(true);
                    }
                    // Example: an anchored y of -120 gives a spring 1022 wide and 120 high,
                    // centred at -60, halfway into the gap.
                    rectExtensionSpring.sizeDelta = new Vector2(1022, -rectContent.anchoredPosition.y);
                    rectExtensionSpring.anchoredPosition = new Vector2(rectExtensionSpring.anchoredPosition.x, rectContent.anchoredPosition.y / 2);          
                }
            }
            else
            {
                // The timer is reset only when no load is showing, so holding a deep pull does not
                // restart a running load.
                if (!loading.activeInHierarchy && !loaded.activeInHierarchy)
                {
                    loadingBool = true;
                    loadingTime = 1;
                }
            }

            if (loadingBool)
            {
                // The armed load waits until the content is back within 50 units; a deep pull held
                // in place does not start it.
                if (rectContent.anchoredPosition.y > -50)
                {
                    extensionSpring.SetActive(false);
                    loading.SetActive(true);
                    loadingBool = false;
                }
            }

            //滚动到底部刷新
            if (rectContent.sizeDelta.y > 1710)
            {
                // Example: with instanceValue 10, bottomOffset is 6 * 480 + 144 + 100 = 3124, and
                // the bottom pull starts once the anchored y goes past that value.
                int bottomOffset = (instanceValue - 4) * 480 + 144 + 100;
                if (bottomOffset < rectContent.anchoredPosition.y)
                {
                    // An overshoot under 50 stretches the bottom spring, and 50 or more arms a
                    // load; content at or below bottomOffset skips all of this, so only a return
                    // into the 0 to 50 band starts the load.
                    if (rectContent.anchoredPosition.y - bottomOffset < 50)
                    {
                        if (!(_nameDown.activeInHierarchy && !loadingDown.activeInHierarchy && !loadedDown.activeInHierarchy))
                        {
                            return;
                        }
                        else
                        {
                            if (!extensionSpringDown.activeInHierarchy)
                            {
                                extensionSpringDown.SetActive(true);
                            }
                            extensionSpringDown.SetActive(true);
                            // Example: an anchored y of 3154 with bottomOffset 3124 gives a spring
                            // 30 high, centred at 30 / 2 + 100 = 115.
                            rectExtensionSpringDown.sizeDelta = new Vector2(1022, rectContent.anchoredPosition.y - bottomOffset);
                            rectExtensionSpringDown.anchoredPosition = new Vector2(rectExtensionSpringDown.anchoredPosition.x, (rectContent.anchoredPosition.y - bottomOffset) / 2 + 100);
                        }
                    }
                    else
                    {
                        if (!loadingDown.activeInHierarchy && !loadedDown.activeInHierarchy && extensionSpringDown)
                        {
                            loadingBoolDown = true;
                            loadingTimeDown = 1;
                        }
                    }

                    if (loadingBoolDown)
                    {
                        // Once armed, the load starts in the same event that stretched the spring,
                        // as soon as the overshoot is back under 50.
                        if (rectContent.anchoredPosition.y - bottomOffset < 50)
                        {
                            extensionSpringDown.SetActive(false); 
                            loadingDown.SetActive(true);
                            loadingBoolDown = false;
                        }
                    }
                }
            }
        }


        //点击输入框发送
        public void OnTheInput()
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");
            // Posts that are empty or longer than 35 characters are dropped without feedback.
            if (theInput.text == string.Empty)
            {
                return;
            }

            if (theInput.text.Length > 35)
            {
                return;
            }
            MsgPkg msgPkg = new MsgPkg();
            var pkg = CmdPkgPool.GetCmdPkg(ProtocolFlag.MsgBoard, "upload", msgPkg);

            // The nickname read here was saved by EditDataButton, and the post carries the bottom
            // number from _localMsgPkg.
            msgPkg.name = PlayerPrefs.GetString("nickname");
            msgPkg.msg = theInput.text;
            msgPkg.number = _localMsgPkg.number;

            // Unlike the refresh requests, this does not set _isSending, so the reply timeout does
            // not track posts; the field is cleared without waiting for a reply.
            UnitySingleton<Network>.Instance.SendPkg(pkg);
            theInput.text = string.Empty;
        }

        public void OpenUI()
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");
            // GameManager comes back before the form closes and the connection drops, and then
            // BreakingNews opens.
            _gameManager.SetActive(true);
            CloseUIForm();
            UnitySingleton<Network>.Instance.Close();
            OpenUIForm("BreakingNews");
        }

        public void Close()
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");
            CloseUIForm();
            UnitySingleton<Network>.Instance.Close();
            // DispatchEvent(true) and coquetrySound false send the opposite of the false and true
            // that Display sends.
            DispatchEvent(true);
            Singleton<EventManager>.Instance.DispatchEvent("coquetrySound", unitEvent.SetValue(false));
            _gameManager.SetActive(true);
        }

        //Messageboardpanel的返回按钮
        public void MessageBoardReturn()
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");
            if (MessageBoard.activeInHierarchy)
            {
                MessageBoard.SetActive(false);
                panel.SetActive(true);
            }
        }

        #region  接口方法

        public override void Display()
        {
            base.Display();
            // GameManager stays hidden from here until Close or OpenUI restores it.
            DispatchEvent(false);
            Singleton<EventManager>.Instance.DispatchEvent("coquetrySound", unitEvent.SetValue(true));
            _gameManager.SetActive(false);
        }

        public override void Hiding()
        {
            base.Hiding();
        }

        public override void Redisplay()
        {
            base.Redisplay();
        }

        /// <summary>
        /// 创建信息留言页面
        /// </summary>
        /// <param name="name">留言姓名</param>
        /// <param name="msg">留言信息</param>
        /// <param name="isFirst">是否插入最前面</param>
        private void CreateMessagePage(string name, string msg, bool isFirst)
        {
            // The clone's TextName gets the sender and its Text gets the message.
            var g = Instantiate(Information, Information.transform.position, Information.transform.rotation, Content.transform);
            GameObject messageName = g.transform.Find("TextName").gameObject;
            messageName.GetComponent<Text>().text = name;
            GameObject nameWho = g.transform.Find("Text").gameObject;
            nameWho.GetComponent<Text>().text = msg;
            //获取头部
            instanceValue = g.transform.GetSiblingIndex();
            // Top replies go to index 1, below the child at index 0; all other replies go just
            // before the child that was last.
            if (isFirst)
            {
                g.transform.SetSiblingIndex(1);
            }
            else
            {
                g.transform.SetSiblingIndex(instanceValue - 1);
            }
        }

        #endregion

        #region 网络消息回调

        public void SendMessage(CmdPackge packge)
        {
        }

        public void ReceiveMsg(CmdPackge package)
        {
            // A reply whose payload is not a MsgPkg throws an InvalidCastException here.
            MsgPkg msgPkg = (MsgPkg)package.pkg.pkg;
            // Any reply, even an empty one, ends the pending request and its timeout.
            _isSending = false;
            _sendingTime = 0;
            // A null message or the no-message marker adds nothing and leaves the loaded
            // indicators to their timers.
            if (msgPkg.msg == null || msgPkg.msg.Equals("没有消息"))
            {
                return;
            }

            //当消息回调成功后才进行记录，解决下拉到最底部后刚好没有消息的情况
            switch (package.pkg.cmd)
            {
                // Replies with any other command, such as upload, add no item but still reach the
                // indicator reset below.
                case "up":
                    // Keeps the top number current so that the next up request continues from this
                    // message.
                    _beginMsgPkg.number = msgPkg.number;
                    CreateMessagePage(msgPkg.name, msgPkg.msg, true);
                    break;

                case "bouttom":
                    // Keeps the bottom number current for the next bouttom request and for posts.
                    _localMsgPkg.number = msgPkg.number;
                    CreateMessagePage(msgPkg.name, msgPkg.msg, false);
                    break;

                case "update":
                    // Only the first update reply sets the top number; later ones move only the
                    // bottom number.
                    if (_beginMsgPkg == null)
                    {
                        _beginMsgPkg = new MsgPkg() { number = msgPkg.number};
                    }
                    _localMsgPkg.number = msgPkg.number;
                    CreateMessagePage(msgPkg.name, msgPkg.msg, false);
                    break;
            }

            //当消息上传成功后，关闭刷新界面
            if (loaded.activeInHierarchy)
            {
                loaded.SetActive(false);
                _name.SetActive(false);
                extensionSpring.SetActive(false);
            }

            if (loadedDown.activeInHierarchy)
            {
                loadedDown.SetActive(false);
                _nameDown.SetActive(false);
                extensionSpringDown.SetActive(false);
            }
        }

        #endregion
    }
}
