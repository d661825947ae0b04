/*
 * Shows a yes/no popup whose two buttons act according to the hint text it last received. A "hint"
 * message sets the label and maps the exact text to a case number. The confirm and cancel handlers
 * registered in Awake then switch on that number to close forms, open follow-up forms or raise
 * events. The static HintBool is true from Display until either button finishes, and
 * LookAtTheLetterPanel reads it to ignore swipes and long presses while the popup is up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BRARILIO;


namespace DemoProject
{
    public class HintWindow : BaseUIForm
    {
        public Text text;
        /// <summary>
        /// Case number chosen by the "hint" handler. It is 0 until the first matched hint, and
        /// unmatched text leaves the previous value in place, so the buttons repeat the last
        /// matched behaviour.
        /// </summary>
        private int number;
        /// <summary>
        /// Extra object shown only with the first double-reply hint on this device. It is hidden
        /// again on each hint and after either button.
        /// </summary>
        public GameObject GoOut;
        static Dictionary<string, int> dd;
        static Dictionary<string, int> de;
        /// <summary>
        /// Callback passed in with an object[] hint payload. Only case 1 invokes it, then clears it
        /// so it runs once per hint.
        /// </summary>
        private Action action;
        /// <summary>
        /// Static so other panels can read it without a reference. It is true while the popup is
        /// displayed and reset by either button.
        /// </summary>
        public static bool HintBool = false;
        void Awake()
        {
            // Starts hidden so it only appears when the "hint" handler turns it on.
            GoOut.SetActive(false);
            //指定窗体是什么爹..坐标位置，是什么窗体，是否有脸有鼻子有眼睛..xxx

            CurrentUIType.UIForms_Type = UIFormType.PopUp;
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;

            // Confirm handler. After the case-specific work, every path hides GoOut and clears
            // HintBool.
            RigisterButtonObjectEvent("btnConfirm", p =>
            {
                UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");
                switch (number)
                {
                    case 1:
                        // Case 1 closes two forms first, then a third below only if a
                        // ReadLetterWindow clone is active.
                        CloseUIForm();
                        CloseUIForm();
                        // GameObject.Find returns null when no ReadLetterWindow clone exists, so
                        // the resulting NullReferenceException is swallowed to mean there is no
                        // third form to close.
                        try
                        {
                            if (GameObject.Find("ReadLetterWindow(Clone)").activeInHierarchy)
                            {
                                CloseUIForm();
                            }
                        }
                        catch
                        {
                            // ignored
                        }
                        // The flag is set before PropertiesWindow opens. action must already hold
                        // the callback from an object[] payload, or the call below throws.
                        FixedForm.isHintFirst = true;
                        OpenUIForm("PropertiesWindow");
                        action();
                        action = null;
                        break;
                    case 2:
                        // Case 2 accepted: raises "open" and "roleRead" with false and sends "0"
                        // on the doubleReply message before closing.
                        Singleton<EventManager>.Instance.DispatchEvent("open", unitEvent.SetValue(false));
                        Singleton<EventManager>.Instance.DispatchEvent("roleRead",
                            new RoomUnit.UnitEventClass<bool>().SetValue(false));
                        SendMessage("doubleReply","DOUBLE_REPLY_BOOL","0");
                        CloseUIForm();
                        DispatchEvent(true);
                        Singleton<EventManager>.Instance.DispatchEvent("coquetrySound", unitEvent.SetValue(false));
                        break; //是否双倍
                    case 3:
                        CloseUIForm();
                        DispatchEvent(true);
                        Singleton<EventManager>.Instance.DispatchEvent("coquetrySound", unitEvent.SetValue(false));
                        break; //充沛
                    case 4:
                        // Case 4 closes two forms before opening GameStore, then sends
                        // GameStoreFood with an empty payload.
                        CloseUIForm();
                        CloseUIForm();
                        OpenUIForm("GameStore");
                        SendMessage("GameStoreFood", "GAME_STORE_FOOD", string.Empty);
                        break;
                    case 5:
                        CloseUIForm();
                        break;
                    case 6:
                        CloseUIForm();
                        break;
                    case 7:
                        CloseUIForm();
                        break;
                    case 8:
                        CloseUIForm();
                        break;
                    case 9:
                        CloseUIForm();
                        break;
                    case 10:
                        CloseUIForm();
                        break;
                    // On confirm, cases 11 and 12 close and open their follow-up panel. On cancel,
                    // they instead call DispatchEvent(true) and raise coquetrySound false, as case
                    // 3 does.
                    case 11:
                        CloseUIForm();
                        OpenUIForm("CatTeaserPanel");
                        break;
                    case 12:
                        CloseUIForm();
                        OpenUIForm("FeedCatPanel");
                        break;
                    case 13:
                        CloseUIForm();
                        DispatchEvent(true);
                        break;
					case 14:
						CloseUIForm();
						DispatchEvent(true);
						break;
                }

                if (GoOut.activeInHierarchy)
                {
                    GoOut.SetActive(false);
                }

                HintBool = false;
            });
            // Cancel handler with the same ending as confirm: GoOut is hidden and HintBool
            // cleared.
            RigisterButtonObjectEvent("btnCancel", p =>
            {
                UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");
                switch (number)
                {
                    // Case 1 cancel closes once, then closes again and sets isHintFirst only if
                    // this popup is still active. The callback still runs and is cleared.
                    case 1:
                        CloseUIForm();
                        if (gameObject.activeInHierarchy)
                        {
                            FixedForm.isHintFirst = true;
                            CloseUIForm();
                        }
                        action();
                        action = null;
                        break;
                    // Case 2 declined: only releases the DispatchEvent(false) made in Display,
                    // without the events that confirm raises.
                    case 2:
                        DispatchEvent(true);
                        CloseUIForm();
                        break; //是否双倍
                    case 3:
                        CloseUIForm();
                        DispatchEvent(true);
                        Singleton<EventManager>.Instance.DispatchEvent("coquetrySound", unitEvent.SetValue(false));
                        break; //充沛
                    case 4:
                        CloseUIForm();
                        break;
                    case 5:
                        CloseUIForm();
                        break;
                    case 6:
                        CloseUIForm();
                        break;
                    case 7:
                        CloseUIForm();
                        break;
                    case 8:
                        CloseUIForm();
                        break;
                    case 9:
                        CloseUIForm();
                        break;
                    case 10:
                        CloseUIForm();
                        break;
                    case 11:
                        CloseUIForm();
                        DispatchEvent(true);
                        Singleton<EventManager>.Instance.DispatchEvent("coquetrySound", unitEvent.SetValue(false));
                        break;
                    case 12:
                        CloseUIForm();
                        DispatchEvent(true);
                        Singleton<EventManager>.Instance.DispatchEvent("coquetrySound", unitEvent.SetValue(false));
                        break;
                    case 13:
                        DispatchEvent(true);
                        CloseUIForm();
                        break;
					case 14:
						DispatchEvent(true);
						CloseUIForm();
						break;
                }

                if (GoOut.activeInHierarchy)
                {
                    GoOut.SetActive(false);
                }

                HintBool = false;
            });

            // The payload is either a plain string or an object[] of {text, Action}. The array
            // form is required before a case-1 confirm or cancel.
            ReceiveMessage("hint", p =>
            {
                string str = string.Empty;
                if (p.Values is object[])
                {
                    str = (p.Values as object[])[0] as string;
                    action =(p.Values as object[])[1] as Action;
                }
                else
                {
                    str = p.Values as string;
                }
                // The text serves both as the label and as the switch key, so it must match a case
                // character for character.
                text.text = str;
                GoOut.SetActive(false);
                switch (str)
                {
                    case "体力不足,是否使用道具。": //是否使用道具
                        number = 1;
                        break;

                    case "是否要出门（双倍回复体力）?": //是否使用两倍的时间
                        number = 2;
                        // Shows GoOut the first time this prompt appears and stores the "GoOut"
                        // PlayerPrefs key, so later prompts keep it hidden.
                        if (PlayerPrefs.HasKey("GoOut"))
                        {
                            GoOut.SetActive(false);
                        }
                        else
                        {
                            GoOut.SetActive(true);
                            PlayerPrefs.SetString("GoOut", "1");
                        }

                        break;
                    case "您现在体力充沛，\n晚点再出门玩吧！": //体力充沛，不需要回馈
                        number = 3;
                        break;
                    case "道具不足,是否前往商城。": //道具不足,是否前往商城
                        number = 4;
                        break;
                    case "体力已经达到上限。":
                        number = 5;
                        break;
                    case "内容过短":
                        number = 6;
                        break;
                    case "内容过长":
                        number = 7;
                        break;
                    case "发送成功":
                        number = 8;
                        break;
                    case "发送失败，再试一次吧！":
                        number = 9;
                        break;
                    case "完成第一章剧情后开放。":
                        number = 10;
                        break;
                    case "撸猫次数已满，继续游戏将不会增加撸猫次数奖励。":
                        number = 11;
                        break;
                    // Same text as case 11 plus a trailing space; the space alone selects case 12.
                    case "撸猫次数已满，继续游戏将不会增加撸猫次数奖励。 ":
                        number = 12;
                        break;
                    case "请过段时间在来领取奖励吧！":
                        number = 13;
                        break;
					case "领取体力大于您的体力上限，请消耗体力再来领取吧！":
						number = 14;
						break;
                }

            });
            // 0 + "" yields "0", so the MenuAnim message carries the pair {"menuAnim", "0"} once,
            // when the form wakes.
            string[] menuArgs = { "menuAnim", 0 + "" };
            SendMessage("MenuAnim", "menuAnim", menuArgs);
        }

        /// <summary>
        /// Each display calls DispatchEvent(false) and raises coquetrySound true. The button cases
        /// that call DispatchEvent(true) and raise coquetrySound false are the counterparts, and
        /// HintBool holds until a button clears it.
        /// </summary>
        public override void Display()
        {
            base.Display();
            DispatchEvent(false);
            Singleton<EventManager>.Instance.DispatchEvent("coquetrySound", unitEvent.SetValue(true));
            HintBool = true;
        }

        public override void Hiding()
        {
            base.Hiding();
        }
    }
}
