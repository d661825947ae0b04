/*
 * Hosts a story chapter as a pop-up form: it picks a chapter, loads it into StoryContent, feeds
 * lines to StoryDialog and lets StoryStage animate the cast. Input and armature frame events only
 * set Diolog.IsNext or IsQuick; Update consumes one of them per frame, then ticks the stage and
 * the content until the story is finished. Each line either speaks, updating the dialog box, or is
 * an event line whose begin and finish events are parsed into shared StoryObj entries. At the end
 * NextFunction may save progress to PlayerData and reverses the background, and the stage's frame
 * event then calls Finish to close and reset the window.
 */
using System;
using System.Collections.Generic;
using BRARILIO;
using UnityEngine;
using UnityEngine.Events;

namespace DemoProject
{
    public class StoryWindow : BaseUIForm
    {
        /// <summary>
        /// Set once StoryContent reports the end; it stops stage and content ticks and makes the
        /// next Next take the closing path.
        /// </summary>
        bool _isFinish;
        /// <summary>
        /// Speaker of the previous line; a repeat speaker skips the dialog box animation.
        /// </summary>
        string _lastRole;

        /// <summary>
        /// Direction of the current dialog box; when empty, the first line with a direction sets
        /// the box.
        /// </summary>
        string _lastDir = string.Empty;

        //是否是选择界面
        bool _isChoose;
        /// <summary>
        /// True when the loaded chapter came from playerData.choose rather than
        /// playerData.storyName; it decides which branch SavaStory takes.
        /// </summary>
        bool _isChooseStory;
        string _lastStoryName;

        List<StoryConfig> _storyConfigList;

        public StoryStage Stage { get; private set; }
        public StoryDialog Diolog { get; private set; }

        StoryContent _storyContent;

        public bool IsBegin { get { return _storyContent.IsBegin; } }

        public bool IsEvent { get; private set; }

        PlayerData playerData;

        /// <summary>
        /// Objects created by story events, keyed by the event's first field and reused by later
        /// events with the same key.
        /// </summary>
        Dictionary<string, StoryObj> storyObjs = new Dictionary<string, StoryObj>();

        /// <summary>
        /// Set while a StoryHide detour runs; StoryChoose and HideDialog are ignored until
        /// StoryShow clears it.
        /// </summary>
        bool _isOtherChoose;
        /// <summary>
        /// Choice picked through ChooseResult, held until SavaStory stores it in playerData.choose.
        /// </summary>
        string _tempChoose;

        /// <summary>
        /// When non-empty, LoadStory loads this chapter whatever name it is given.
        /// </summary>
        public string storyChapter;

        /// <summary>
        /// Whether finishing the story writes progress through SavaStory.
        /// </summary>
        public bool isSava;

        public StoryWindow()
            : base()
        {
        }

        /// <summary>
        /// Configures the form as a translucent pop-up, then builds its parts.
        /// </summary>
        private void Awake()
        {
            CurrentUIType.UIForms_Type = UIFormType.PopUp;
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;

            InitWindow();
        }

        /// <summary>
        /// The stage is constructed before the dialog, but InitStage runs only after the dialog
        /// buttons are wired; message handlers are registered last.
        /// </summary>
        void InitWindow()
        {
            playerData = GameData.GetData<PlayerData>();

            Stage = new StoryStage(this);
            Diolog = new StoryDialog(this);

            Diolog.InitDialogButton(Next, Quick);

            _storyConfigList = StoryHelper.StoryConfigs();

            Stage.InitStage();

            // Chooses the chapter. With no pending choice, an unset name starts the default
            // chapter, "finish" moves to the next named config entry after the last finished one,
            // and any other name loads that chapter again. With a pending choice the chosen
            // chapter is loaded and marked as chosen, unless no chapter name exists yet. The
            // handler ends by starting the forward background intro, whose "goin1" frame event
            // shows the first line.
            ReceiveMessage("story", (p) =>
            {
                if (string.IsNullOrEmpty(playerData.choose))//没有选择剧情
                {
                    if (string.IsNullOrEmpty(playerData.storyName))
                    {
                        playerData.storyName = "黑天鹅之死2";
                        _isChooseStory = false;
                        LoadStory(playerData.storyName);
                    }
                    else if (playerData.storyName.Equals("finish"))//本章剧情已经结束了
                    {
                        if (string.IsNullOrEmpty(playerData.finishStoryName))
                        {
                            playerData.finishStoryName = "黑天鹅之死2";
                        }

                        for (int i = 0; i < _storyConfigList.Count; i++)
                        {
                            if (string.IsNullOrEmpty(_storyConfigList[i].name))
                            {
                                continue;
                            }

                            if (playerData.finishStoryName == _storyConfigList[i].name)
                            {
                                // FindIndex from i+1 checks whether any later entry has a name;
                                // e.g. with names A, empty, B, a finished A loads B, while a
                                // finished B has no later name.
                                if (_storyConfigList.FindIndex(i + 1, c => !string.IsNullOrEmpty(c.name)) > -1)
                                {
                                    for (int j = i + 1; j < _storyConfigList.Count; j++)
                                    {
                                        if (string.IsNullOrEmpty(_storyConfigList[j].name))
                                        {
                                            continue;
                                        }

                                        playerData.storyName = _storyConfigList[j].name;
                                        _isChooseStory = false;
                                        LoadStory(playerData.storyName);
                                        break;
                                    }
                                }
                                else
                                {
                                    // There is no later named chapter, so the window closes, the
                                    // coming-soon panel opens and the completion messages are
                                    // sent.
                                    CloseUIForm();
                                    OpenUIForm("ComingSoonPanel");
                                    GoldEffects.GoldEffectBool = true;
                                    SendMessage("LookPlot_2", null, null);
                                    SendMessage("AccomplishmentMoney", "ACCOMPLISHMENT_MONEY", "50");

                                    return;
                                }
                                break;
                            }
                        }
                    }
                    else
                    {
                        _isChooseStory = false;
                        LoadStory(playerData.storyName);
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(playerData.storyName))
                    {
                        playerData.storyName = "黑天鹅之死2";
                        _isChooseStory = false;
                        LoadStory(playerData.storyName);
                    }
                    else
                    {
                        LoadStory(playerData.choose);
                        _isChooseStory = true;
                        GameData.SaveData(typeof(PlayerData));
                    }
                }

                Stage.PlayBgAnimation(1);
            });

            ReceiveRoleMessage();
        }

        /// <summary>
        /// Requests a quick finish of the current line, once until Update consumes it; the quick
        /// target is disabled meanwhile.
        /// </summary>
        void Quick()
        {
            if (Diolog.IsQuick)
            {
                return;
            }
            Diolog.IsQuickRaycastTarget = false;

            Diolog.IsQuick = true;
        }

        /// <summary>
        /// Requests the next line; it is ignored if one is already pending or a choice is open. It
        /// clears IsBegin and blocks further Next clicks until the line is ready.
        /// </summary>
        public void Next()
        {
            if (Diolog.IsNext)
            {
                return;
            }
            if (_isChoose)
            {
                return;
            }

            _storyContent.IsBegin = false;
            Diolog.IsNextRaycastTarget = false;

            Diolog.IsNext = true;
        }

        /// <summary>
        /// Registers the story-event messages; most carry a string array of role name, then
        /// animation name.
        /// </summary>
        void ReceiveRoleMessage()
        {
            ReceiveMessage("StoryRole", (p) =>
            {
                var evtStr = (string[])p.Values;
                Stage.PlayRoleEvtAnimation(evtStr[0], evtStr[1]);
            });

            // Blocks input and queues the animation as a role event, run on a later "7" frame
            // event; the event refreshes _isFinish first.
            ReceiveMessage("StoryRoleCb", (p) =>
            {
                var evtStr = (string[])p.Values;
                _storyContent.IsBegin = false;
                Diolog.IsNextRaycastTarget = false;
                Diolog.IsQuickRaycastTarget = false;

                Stage.AddRoleEvt(() =>
                {
                    IsStoryFinish();
                    Stage.PlayRoleEvtAnimation(evtStr[0], evtStr[1]);
                });
            });

            ReceiveMessage("StoryRoleBack", (p) =>
            {
                var evtStr = (string[])p.Values;
                Stage.BeBeingCGRoleBack(evtStr[0], evtStr[1]);
            });

            ReceiveMessage("StoryBg", (p) =>
            {
                var evtStr = (string[])p.Values;
                Stage.Bg.animation.Play(evtStr[0], 1);
            });

            // Next does nothing while _isChoose is true, so only a false value advances the story.
            ReceiveMessage("StoryChoose", (p) =>
            {
                _isChoose = (bool)p.Values;

                if (_isOtherChoose)
                {
                    return;
                }
                Next();
            });

            ReceiveMessage("StoryRead", (p) =>
            {
                // Fades the stage out, then shows the letter. When the letter closes through
                // StoryReadClose, the stage fades back in and the same callback gets false, which
                // runs ClosePaper.
                Stage.IsPaperEnabled(true, (bool isEnabled) =>
                {
                    if (isEnabled)
                    {
                        IsPaperEnabled = true;
                    }
                    else
                    {
                        ClosePaper();
                    }
                });
            });

            ReceiveMessage("StoryReadClose", (p) =>
            {
                IsPaperEnabled = false;
            });

            ReceiveMessage("HideDialog", (p) =>
            {
                if (_isOtherChoose)
                {
                    return;
                }
                Stage.IsActive = (bool)p.Values;
            });

            ReceiveMessage("StoryDetectiveEvent", (p) =>
            {
                CloseUIForm();
                OpenUIForm((string)p.Values);
            });

            ReceiveMessage("ChooseResult", (p) =>
            {
                _tempChoose = ((ChooseContent)p.Values).chooseContent;
                Next();
            });

            ReceiveMessage("StoryHide", (p) =>
            {
                // Fades out and runs the carried event with _isOtherChoose set; StoryShow later
                // fades back in, and the stored callback then receives false and advances the
                // story.
                Stage.IsPaperEnabled(true, (bool isEnabled) =>
                {
                    if (isEnabled)
                    {
                        _isOtherChoose = true;
                        StoryHelper.Prase((ParseStoryEvtFormat)p.Values);
                    }
                    else
                    {
                        Next();
                    }
                });
            });

            ReceiveMessage("StoryShow", (p) =>
            {
                Stage.IsPaperEnabled(false, null);
                _isOtherChoose = false;
            });
        }

        /// <summary>
        /// The first loaded entry lists the chapter's roles separated by '、'; they are built (each
        /// only once) and the entry is removed before the rest go to StoryContent. The content
        /// object is made once and set up again for each chapter.
        /// </summary>
        void LoadStory(string storyName)
        {
            if (!string.IsNullOrEmpty(storyChapter))
            {
                storyName = storyChapter;
            }

            var list = StoryHelper.LoadStory(storyName);

            var roleNames = list[0].name.Split('、');

            for (int i = 0; i < roleNames.Length; i++)
            {
                Stage.AddRole(roleNames[i]);
            }

            list.RemoveAt(0);

            if (_storyContent == null)
            {
                _storyContent = new StoryContent((str) =>
                {
                    Diolog.AddDialogWord = str;
                }, DialogFinish);
            }

            _storyContent.Init(list);
        }

        /// <summary>
        /// Quick wins over Next in the same frame, and a pending Next then waits for the following
        /// frame. Once the story is finished, stage and content stop ticking.
        /// </summary>
        void Update()
        {
            if (Diolog.IsQuick)
            {
                QuickFunction();
                Diolog.IsQuick = false;
            }
            else if (Diolog.IsNext)
            {
                NextFunction();
                Diolog.IsNext = false;
            }

            if (_isFinish)
            {
                return;
            }

            Stage.Update();
            _storyContent.Update();
        }

        /// <summary>
        /// Called by StoryContent when a line completes: it runs the line's finish events, moves to
        /// the next line and refreshes _isFinish. Next is re-enabled here only when no CG is shown
        /// and no CG delay is counting; otherwise the stage re-enables it.
        /// </summary>
        void DialogFinish()
        {
            Parse(_storyContent.GetStoryFormat().finishEvts);

            _storyContent.ResetParam();
            _storyContent.UpdateSentenceIndex();

            IsStoryFinish();
            _storyContent.IsBegin = false;
            if (Diolog.IsQuickRaycastTarget)
            {
                Diolog.IsQuickRaycastTarget = false;
            }
            if (!Stage._isShowCG)
            {
                if (!Stage._cgHideBeginTimd)
                {
                    Diolog.IsNextRaycastTarget = true;
                }
            }
        }

        void LoadNextSentence()
        {
            Parse(_storyContent.GetStoryFormat().beginEvts);
        }

        void QuickFunction()
        {
            _storyContent.Quick();
        }

        /// <summary>
        /// Lines without a speaker are event lines: their begin events run and the index moves on
        /// without dialog, leaving frame events such as "6" to advance. Spoken lines prepare the
        /// dialog box, load the line and then run its begin events. After the end it blocks input,
        /// may save, clears the dialog and reverses the stage background.
        /// </summary>
        void NextFunction()
        {
            Diolog.AddDialogWord = string.Empty;

            if (!_isFinish)
            {
                var format = _storyContent.GetStoryFormat();

                if (IsRoleNull(format))
                {
                    IsEvent = true;

                    LoadNextSentence();

                    _storyContent.UpdateSentenceIndex();

                    return;
                }
                IsEvent = false;

                InitDialogData(format);
                _storyContent.UpdateSentence();
                LoadNextSentence();
            }
            else
            {
                Diolog.IsQuickRaycastTarget = false;
                Diolog.IsNextRaycastTarget = false;
                _storyContent.IsBegin = false;
                // Clearing _isFinish lets Update tick stage and content again while the reversed
                // intro plays.
                _isFinish = false;

                if (isSava)
                {
                    SavaStory();
                }

                ResetDiolog();

                Stage.Finish();

                SendMessage("LookPlot_2", null, null);
            }
        }

        public void DialogAnimationCb()
        {
            _storyContent.IsBegin = true;
        }

        /// <summary>
        ///  故事是否结束
        /// </summary>
        bool IsStoryFinish()
        {
            _isFinish = _storyContent.IsFinish();
            return _isFinish;
        }

        /// <summary>
        /// Shows or hides the "letter" object, which must already exist in storyObjs; hiding also
        /// starts the stage fade-in.
        /// </summary>
        public bool IsPaperEnabled
        {
            set
            {
                ((GameObject)storyObjs["letter"].obj).SetActive(value);

                if (!value)
                {
                    Stage.IsPaperEnabled(false, null);
                }
            }
        }

        /// <summary>
        /// 如果彻底关闭信，把里面剧情的结束事件播放
        /// </summary>
        public void ClosePaper()
        {
            // Uses the format at offset -1 from the current position.
            Parse(_storyContent.GetStoryFormat(-1).finishEvts);
            AlterDiologBox();
            ((GameObject)storyObjs["letter"].obj).GetComponent<StoryLetter>().Regression();
        }

        bool IsRoleNull(StoryFormat format)
        {
            if (string.IsNullOrEmpty(format.name))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A repeat speaker keeps the box as it is, marks the line begun and enables Quick after
        /// 0.3 s through Invoke by method name, so renaming InvokeQuickEnable breaks it. A new
        /// speaker shows the box if it is hidden and plays box animation 2.
        /// </summary>
        void InitDialogData(StoryFormat format)
        {
            if (string.IsNullOrEmpty(format.name))
            {
                return;
            }

            AlterDiologBox();

            if (_lastRole == format.name)
            {
                _storyContent.IsBegin = true;
                Invoke("InvokeQuickEnable", 0.3f);
                return;
            }

            _lastRole = format.name;

            if (!Diolog.IsDialogBoxActive)
            {
                Diolog.IsDialogBoxActive = true;
            }
            Diolog.PlayDiologBox = 2;
        }

        /// <summary>
        /// Enables Quick only while the line is still running and DialogFinish has not re-enabled
        /// Next.
        /// </summary>
        void InvokeQuickEnable()
        {
            if (_storyContent.IsBegin && !Diolog.IsNextRaycastTarget)
            {
                Diolog.IsQuickRaycastTarget = true;
            }

        }

        /// <summary>
        /// True when the story is still running and the current line has a non-empty direction
        /// different from the last one applied.
        /// </summary>
        public bool IsAlterDiologBox()
        {
            if (_isFinish || _storyContent.IsFinish())
            {
                return false;
            }

            if (string.IsNullOrEmpty(_storyContent.GetStoryFormat().dir))
            {
                return false;
            }

            return !_lastDir.Equals(_storyContent.GetStoryFormat().dir);
        }

        /// <summary>
        /// Applies a changed direction: "0" mirrors the box (scale -1) and any other value uses 1.
        /// Returns true on both paths.
        /// </summary>
        public bool AlterDiologBox()
        {
            if (IsAlterDiologBox())
            {
                _lastDir = _storyContent.GetStoryFormat().dir;
                Diolog.AlterDiologBoxScale = _lastDir.Equals("0") ? -1 : 1;
                return true;
            }

            return true;
        }

        public void ResetDiolog()
        {
            Diolog.IsQuickRaycastTarget = false;
            Diolog.IsNextRaycastTarget = false;

            Diolog.AddDialogWord = string.Empty;
        }

        /// <summary>
        /// For a chosen chapter, it finds the config entry by choose, records an achievement and a
        /// result under the originating chapter when that entry has finish set, then clears the
        /// choice. For the main line, the next named config entry after the current one becomes
        /// storyName; e.g. with names A, empty, B, finishing A sets B and finishing B sets
        /// "finish". A pending ChooseResult is stored with the current chapter as lastStoryName.
        /// PlayerData is saved before the result goes to StoryProcessData.
        /// </summary>
        void SavaStory()
        {
            StoryDataComponent storyData = null;
            if (_isChooseStory)
            {
                foreach (var item in _storyConfigList)
                {
                    if (string.IsNullOrEmpty(item.choose))
                    {
                        continue;
                    }

                    if (playerData.choose.Equals(item.choose))
                    {
                        if (!string.IsNullOrEmpty(item.finish))
                        {
                            AchievementHelper.Add(playerData.lastStoryName, AchievementStage.Achieve);
                            storyData = new StoryDataComponent()
                            {
                                storyName = playerData.lastStoryName,
                                chooseName = playerData.choose,
                                result = true,
                            };
                        }

                        break;
                    }
                }

                playerData.choose = string.Empty;
                playerData.lastStoryName = string.Empty;
                _isChooseStory = false;
            }
            else
            {
                bool foundCurrent = false;
                string storyName = playerData.storyName;
                foreach (var item in _storyConfigList)
                {
                    if (string.IsNullOrEmpty(item.name))
                    {
                        continue;
                    }

                    if (foundCurrent)
                    {
                        storyName = item.name;
                        break;
                    }

                    if (playerData.storyName == item.name)
                    {
                        _lastStoryName = playerData.storyName;
                        foundCurrent = true;

                        if (!string.IsNullOrEmpty(item.finish))
                        {
                            AchievementHelper.Add(item.name, AchievementStage.Achieve);
                            storyData = new StoryDataComponent()
                            {
                                storyName = playerData.storyName,
                                result = true,
                            };
                        }
                    }
                }

                if (!string.IsNullOrEmpty(_tempChoose))
                {
                    playerData.choose = _tempChoose;
                    _tempChoose = string.Empty;

                    playerData.lastStoryName = playerData.storyName;
                }

                // When no later name is found storyName is unchanged, which marks the end of the
                // line of chapters.
                if (playerData.storyName.Equals(storyName))
                {
                    playerData.finishStoryName = playerData.storyName;
                    playerData.storyName = "finish";
                }
                else
                {
                    playerData.storyName = storyName;
                }
            }

            GameData.SaveData(typeof(PlayerData));
            if (storyData != null)
            {
                GameData.GetData<StoryProcessData>().AddStoryData(storyData);
            }
        }

        /// <summary>
        /// Calls every stored object's finish handler and drops those objects; keys are collected
        /// first because a Dictionary cannot be changed while its keys are enumerated. Objects
        /// without a handler stay.
        /// </summary>
        void ResetStory()
        {
            List<String> stringList = new List<String>();
            foreach (var item in storyObjs.Keys)
            {
                if (storyObjs[item].finishHandler != null)
                {
                    storyObjs[item].finishHandler();
                    stringList.Add(item);
                }
            }
            stringList.ForEach((str) =>
            {
                storyObjs.Remove(str);
            });
            stringList.Clear();

            _storyContent.Clear();
            _isFinish = false;
        }

        /// <summary>
        /// Called from the stage after the reversed intro: it closes and resets the window,
        /// restores the BGM, resets the dialog colours and clears the last speaker and direction so
        /// the next story starts with a fresh dialog box.
        /// </summary>
        public void Finish()
        {
            CloseUIForm();
            ResetStory();

            UnitySingleton<AudioManager>.Instance.PlayBgmAudio("BGM", true);
            UnitySingleton<AudioManager>.Instance.StopCurrentEffect();

            Diolog.IsDialogBoxActive = false;
            Diolog.AlterDialogColor = Color.white;
            Diolog.AlterWordColor = Color.black;

            _lastDir = string.Empty;
            _lastRole = string.Empty;

            DispatchEvent(true);

            Singleton<EventManager>.Instance.DispatchEvent("coquetrySound", unitEvent.SetValue(false));
        }

        /// <summary>
        /// Null input does nothing. Each parsed event gets the StoryObj stored under its first
        /// field, created if absent, and the stage transform as parent before StoryHelper.Prase
        /// runs it.
        /// </summary>
        void Parse(string[] evts)
        {
            if (evts == null)
            {
                return;
            }

            var parseStoryEvtFormatList = ParseStoryEvt.Parse(evts);

            foreach (var item in parseStoryEvtFormatList)
            {
                StoryObj storyObj;
                storyObjs.TryGetValue(item.evtStr[0], out storyObj);

                if (storyObj == null)
                {
                    storyObj = new StoryObj();
                    storyObjs.Add(item.evtStr[0], storyObj);
                }

                item.storyObj = storyObj;
                item.parent = Stage.StageTransform;

                StoryHelper.Prase(item);
            }
        }

        /// <summary>
        /// Display and Hiding pair DispatchEvent with false and true; Finish sends true as well.
        /// </summary>
        public override void Display()
        {
            base.Display();
            DispatchEvent(false);

            Singleton<EventManager>.Instance.DispatchEvent("coquetryNoSound", unitEvent.SetValue(true));
            Singleton<EventManager>.Instance.DispatchEvent("correlation", null);
        }

        public override void Hiding()
        {
            base.Hiding();
            DispatchEvent(true);
        }
    }
}
