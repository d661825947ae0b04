/*
 * Plays a TV news programme: a comma-separated list of audio clips is queued and played back to
 * back, while a JSON timeline of NewsContent entries, timed in seconds from the first clip,
 * changes the caption and spawns, hides or sounds extra objects under the news prefab.
 * InitNewsContent builds the prefab and starts the first clip. Update must then run every frame to
 * advance the clock, fire due entries and detect the end of the queued audio. The finish callback
 * either chains the next clip or returns the screen to its idle frame. CloseNews tears everything
 * down through BreakTVPanel, after which InitNewsContent can run again.
 */
using System;
using System.Collections.Generic;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;

namespace DemoProject
{
    /// <summary>
    /// One timeline entry: time is compared with the running clock in Update, content replaces the
    /// caption when it is not empty, and path holds '|'-separated commands of the form
    /// kind:name-action.
    /// </summary>
    [System.Serializable]
    public class NewsContent
    {
        public float time;
        public string content;
        public string path;
    }

    /// <summary>
    /// 频道1
    /// </summary>
    public class ChannelNews
    {
        private TVPanel _tvPanel;
        private GameObject _newsObj;
        private Text text;
        private Image image;

        private Action _playFinishCallback;

        private UnityArmatureComponent _armature;
        private bool _isPlay;

        /// <summary>
        /// Seconds elapsed since the first clip of the current programme; it is not reset between
        /// clips, so timeline times are absolute.
        /// </summary>
        private float _time;
        private float _timdTime;
        /// <summary>
        /// Index of the next timeline entry to check; entries must be sorted by time because only
        /// this one is compared.
        /// </summary>
        private int _contentIndex;
        /// <summary>
        /// Sum of the lengths of all clips started so far; e.g. clips of 3 s and 5 s give 3, then 8
        /// once the second is chained.
        /// </summary>
        private float _totalTime;

        /// <summary>
        /// dragonbones动画名字
        /// </summary>
        private string dbName;
        /// <summary>
        /// 是否存在故障动画
        /// </summary>
        private bool isAniamtor;
        
        /// <summary>
        /// 当前播放音效节点，字符串格式"name&uc&uv|name&uc&uv|name&uc&uv"
        /// </summary>
        private string[] _newsContents;

        /// <summary>
        /// Clip names still waiting to play; empty means the current clip is the last one.
        /// </summary>
        private Queue<string> _newsQueue = new Queue<string>();

        /// <summary>
        /// Replaced by the loaded config in InitNewsContent and set to null by CloseNews, which
        /// makes Update do nothing.
        /// </summary>
        private UnityJsonConfig<NewsContent> _newsContent = new UnityJsonConfig<NewsContent>();

        /// <summary>
        /// 已加载的对象与音效
        /// </summary>
        private Dictionary<string, UnityEngine.Object> objDict =
            new Dictionary<string, UnityEngine.Object>();

        public ChannelNews(TVPanel tvPanel)
        {
            _tvPanel = tvPanel;

            // Runs when the clock passes _totalTime. With clips left it starts the next one and
            // extends _totalTime without touching _time. With none left it returns the armature to
            // frame 1 and calls BreadButtonAction, for the "ccctv" programme only after an extra
            // animator prefab and the end music have played.
            _playFinishCallback = () =>
            {
                //第二条更多新闻特殊处理逻辑
                if (_newsQueue.Count <= 0)
                {
                    if (dbName == "ccctv")
                    {
                        isAniamtor = true;
                        UnityEngine.Object.Instantiate((GameObject)ResourcesHelper.Load("TV/News2Animator"), _newsObj.transform, false);

                        // The end music's length becomes the length of the audio event, so the
                        // reset is tied to that clip rather than running at once.
                        float waitTime = UnitySingleton<AudioManager>.Instance.PlayBgmAudio("结束BGM", true).length;
                        UnitySingleton<AudioManager>.Instance.AudioEvent(new AudioItem
                        {
                            length = waitTime,
                            action = () =>
                            {
                                // Skips the reset if the news was closed meanwhile (_newsObj
                                // null), a new programme is playing, or isAniamtor was cleared by
                                // a fresh InitNewsContent.
                                if (!isAniamtor || _isPlay || _newsObj == null) return;
                                
                                ResetParameter();
                                UnitySingleton<AudioManager>.Instance.PlayBgmAudio("BGM", true);
                                _armature.animation.GotoAndStopByFrame(dbName, 1);
                                //通常隐藏面板，画面变化可以得知播放结束
                                _tvPanel.BreadButtonAction();
                                UnitySingleton<AudioManager>.Instance.RemoveAudioClip("结束BGM");
                            }
                        });
                    }
                    else
                    {
                        ResetParameter();
                        UnitySingleton<AudioManager>.Instance.RePlayBgmAudio("BGM", true);
                        _armature.animation.GotoAndStopByFrame(dbName, 1);
                        //通常隐藏面板，画面变化可以得知播放结束
                        _tvPanel.BreadButtonAction();
                    }

                    return;
                }

                //自动切换下一条
                var clip = UnitySingleton<AudioManager>.Instance.PlayBgmAudio(_newsQueue.Dequeue(), false);
                // Added, not assigned, because _time keeps counting from the first clip: a
                // timeline entry at 4 s fires 1 s into a second clip that follows a 3 s one.
                _totalTime += clip.length;
                _isPlay = true;
            };
        }

        public void InitNewsContent(string newsTitle, string objName, string dbName)
        {
            // Ignores the call while a programme is queued or its prefab still exists;
            // BreakTVPanel clears _newsObj so a later call is accepted.
            if (_newsQueue.Count > 0 || _newsObj != null) return;
            
            isAniamtor = false;
            this.dbName = dbName;
            _newsObj = UnityEngine.Object.Instantiate((GameObject)ResourcesHelper.Load("TV/" + objName),
                _tvPanel.transform, false);
            text = _newsObj.transform.Find("Text").GetComponent<Text>();
            // The armature is looked up by the dbName child, so the prefab must contain a child
            // with the animation's name.
            _armature = _newsObj.transform.Find(dbName).GetComponent<UnityArmatureComponent>();

            //切成一句句
            TextAsset ta = (TextAsset) ResourcesHelper.Load("TV/Config/" + newsTitle);
            // Each comma-separated piece is one clip name, played in file order; e.g. "a,b,c"
            // queues three clips.
            string[] clipNames = ta.text.Split(new char[] {','});
            foreach (string item in clipNames)
            {
                _newsQueue.Enqueue(item);
            }

            _newsContent = UnityJsonHelper.LoadConfig<UnityJsonConfig<NewsContent>>("TV/News/" + newsTitle);

            //播放第一条
            _totalTime = UnitySingleton<AudioManager>.Instance.PlayBgmAudio(_newsQueue.Dequeue(), false).length;
            _isPlay = true;
            _armature.animation.Play(dbName);
        }

        public void Update()
        {
            if (_newsContent == null) return;

            if (_isPlay)
            {
                _time += Time.deltaTime;

                // At most one entry is applied per frame, so several entries with the same time
                // fire on consecutive frames.
                if (_contentIndex < _newsContent.ConfigInfo.Count)
                {
                    if (_time >= _newsContent.ConfigInfo[_contentIndex].time)
                    {
                        var nt = _newsContent.ConfigInfo[_contentIndex].content;
                        if (!string.IsNullOrEmpty(nt))
                        {
                            text.text = _newsContent.ConfigInfo[_contentIndex].content;
                        }

                        if (!string.IsNullOrEmpty(_newsContent.ConfigInfo[_contentIndex].path))
                        {
                            string[] paths =
                                _newsContent.ConfigInfo[_contentIndex].path.Split(new char[] {'|'});

                            foreach (var path in paths)
                            {
                                // Each command needs a ':', and for "ea" its right side also needs
                                // a '-': "ea:rain-play" starts effect rain, while any other
                                // action, such as "ea:rain-stop", stops it and unloads the clip.
                                string[] keys1 = path.Split(new char[] {':'});
                                string[] keys2 = keys1[1].Split(new char[] {'-'});

                                switch (keys1[0])
                                {
                                    case "ea":
                                        //循环播放
                                        if (keys2[1].Equals("play"))
                                        {
                                            var effectSource = UnitySingleton<AudioManager>.Instance.PlayEffectAudio(keys2[0]);
                                            // The clip is recorded so CloseNews can stop and
                                            // unload it if the news closes while it still plays.
                                            if (!objDict.ContainsKey(keys2[0]))
                                            {
                                                objDict.Add(keys2[0], effectSource.clip);
                                            }
                                        }
                                        else
                                        {
                                            UnitySingleton<AudioManager>.Instance.StopEffect(keys2[0]);
                                            UnitySingleton<AudioManager>.Instance.RemoveAudioClip(keys2[0]);
                                        }

                                        break;
                                    case "video":
                                        // For video and obj, the first command with a name
                                        // instantiates and registers the prefab; a later command
                                        // with the same name hides that instance instead, whatever
                                        // its action part says.
                                        GameObject videoPanel1 = GetObj(keys2[0]) as GameObject;
                                        if (videoPanel1 == null)
                                        {
                                            videoPanel1 = UnityEngine.Object.Instantiate((GameObject)ResourcesHelper.Load("TV/" + keys2[0]),
                                                _newsObj.transform, false);
                                            objDict.Add(keys2[0], videoPanel1);
                                        }
                                        else
                                        {
                                            videoPanel1.SetActive(false);
                                        }

                                        break;
                                    case "animator":
                                        // Animator prefabs are not registered, so each command
                                        // spawns a new one; they go away only when _newsObj is
                                        // destroyed.
                                        isAniamtor = true;
                                        UnityEngine.Object.Instantiate((GameObject)ResourcesHelper.Load("TV/" + keys2[0]),
                                            _newsObj.transform, false);
                                        break;
                                    case "obj":
                                        var objk = GetObj(keys2[0]) as GameObject;
                                        if (objk == null)
                                        {
                                            objk = UnityEngine.Object.Instantiate((GameObject)ResourcesHelper.Load("TV/" + keys2[0]),
                                                _newsObj.transform, false);
                                            objDict.Add(keys2[0], objk);
                                        }
                                        else
                                        {
                                            objk.SetActive(false);
                                        }

                                        break;
                                }
                            }
                        }

                        _contentIndex++;
                    }
                }

                // Once the clock passes the total length of all clips started, the music stops and
                // the finish callback decides whether to chain another clip.
                if (_time >= _totalTime)
                {
                    UnitySingleton<AudioManager>.Instance.StopBgmAudio();
                    _isPlay = false;
                    _playFinishCallback?.Invoke();
                }
            }
        }

        private UnityEngine.Object GetObj(string objName)
        {
            UnityEngine.Object obj;
            objDict.TryGetValue(objName, out obj);
            return obj;
        }

        /// <summary>
        /// 重置参数
        /// </summary>
        private void ResetParameter()
        {
            _time = 0;
            _contentIndex = 0;
        }

        /// <summary>
        /// 打开当前新闻
        /// </summary>
        public void OpenNews()
        {
            _newsObj.SetActive(true);
        }

        /// <summary>
        /// 关闭当前新闻
        /// </summary>
        public void CloseNews()
        {
            // Only AudioClip entries need stopping; the GameObjects are children of _newsObj and
            // are destroyed with it in BreakTVPanel.
            foreach (var kvp in objDict)
            {
                if (kvp.Value is AudioClip)
                {
                    UnitySingleton<AudioManager>.Instance.StopEffect(kvp.Key);
                    UnitySingleton<AudioManager>.Instance.RemoveAudioClip(kvp.Key);
                }
            }

            _newsQueue.Clear();
            objDict.Clear();
            _newsContent = null;
            if (text != null)
            {
                text.text = String.Empty;
            }

            // With _isPlay false and _newsObj about to become null, a pending end-music action
            // returns early.
            _isPlay = false;
            ResetParameter();
            BreakTVPanel();
        }

        /// <summary>
        /// 关闭当前新闻，播放背景音乐
        /// </summary>
        public void BreakTVPanel()
        {
            UnitySingleton<AudioManager>.Instance.PlayBgmAudio("BGM", true);
            UnityEngine.Object.Destroy(_newsObj);
            // Clearing these references reopens the guard in InitNewsContent.
            _newsObj = null;
            text = null;
            _armature = null;
            _tvPanel.FramesChange();
        }
    }
}
