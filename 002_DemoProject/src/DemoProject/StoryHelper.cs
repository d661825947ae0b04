/*
 * Central registry and utilities for story playback. A static constructor maps short event names
 * to PraseEvent handlers, and Prase looks up a ParseStoryEvtFormat's name and hands its arguments,
 * story object and parent to that handler. LoadStory reads a comma-separated text asset into
 * StoryFormat rows, whose begin and finish columns hold '|'-separated event strings. The handlers
 * keep their state in the StoryObj they are given, storing the created object and an optional
 * finishHandler there. They reach the UI through MessageCenter messages sent with SendMessage.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using BRARILIO;

namespace DemoProject
{
    /// <summary>
    /// 剧情辅助类
    /// </summary>
    public  abstract class StoryHelper
    {
        /// <summary>
        /// The static field initializer runs before this body even though it appears later, so
        /// evtDict already exists here. These built-in keys, such as l for StoryRead and h for
        /// StoryHide, are filled before any RegisterEvt call.
        /// </summary>
        static StoryHelper()
        {
            evtDict.Add("cg", new StoryCG());
            evtDict.Add("bgm", new StoryBGM());
            evtDict.Add("l", new StoryRead());
            evtDict.Add("r", new StoryRole());
            evtDict.Add("choose", new StoryChoose());
            evtDict.Add("obj", new StoryProp());
            evtDict.Add("source", new StorySource());
            evtDict.Add("bg", new StoryBg());
            evtDict.Add("detective", new StoryDetectiveEvent());
            evtDict.Add("h", new StoryHide());
        }

        /// <summary>
        /// 事件缓存字典
        /// </summary>
        private static Dictionary<string, PraseEvent> evtDict = new Dictionary<string, PraseEvent>();

        /// <summary>
        /// 注册事件
        /// </summary>
        /// <param name="evtName">事件名</param>
        /// <param name="evt">事件</param>
        public static void RegisterEvt(string evtName, PraseEvent evt)
        {
            // A duplicate name is ignored and the existing handler, including a built-in one, is
            // kept; replacing a handler needs RemoveEvt first.
            if (!evtDict.ContainsKey(evtName))
            {
                evtDict.Add(evtName, evt);
            }
        }

        /// <summary>
        /// 移除事件
        /// </summary>
        /// <param name="evtName"></param>
        public static void RemoveEvt(string evtName)
        {
            if (evtDict.ContainsKey(evtName))
            {
                evtDict.Remove(evtName);
            }
        }

        /// <summary>
        /// 解析处理 分发
        /// </summary>
        /// <param name="format">事件格式</param>
        public static void Prase(ParseStoryEvtFormat format)
        {
            PraseEvent prase;
            // The lookup uses the exact, case-sensitive name. An unregistered name leaves prase
            // null, and the call below then throws NullReferenceException.
            evtDict.TryGetValue(format.evtName, out prase);
            prase.Prase(format.evtStr, format.storyObj, format.parent);
        }

        /// <summary>
        /// 实例化
        /// </summary>
        /// <param name="fileName"></param>
        public static UnityEngine.Object Instantiate(string fileName, Transform parent = null,bool worldPositionStays = false)
        {
            // The cast requires the path to name a GameObject prefab; a missing asset gives a null
            // prefab, which Instantiate rejects.
            var prefab = (UnityEngine.GameObject)ResourcesLoad(fileName);
            return UnityEngine.Object.Instantiate(prefab, parent, worldPositionStays);
        }

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="fileName"></param>
        public static UnityEngine.Object ResourcesLoad(string fileName)
        {
            //加载资源
            return Resources.LoadAsync(fileName).asset;
        }

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="fileName"></param>
        public static UnityEngine.Object ResourcesLoad(string fileName, Type type)
        {
            //加载资源
            return Resources.LoadAsync(fileName, type).asset;
        }

        /// <summary>
        /// 获取场景故事json数据 并转换为剧情对象集合 
        /// </summary> 
        /// <returns>返回剧情数据对象字符串集合</returns> 
        public static List<StoryFormat> LoadStory(string storyName)
        {
            List<StoryFormat> storyFormats = new List<StoryFormat>();

            // The name gets the CSV folder prefix. The as cast gives null for a missing or
            // non-text asset, and asset.text then throws.
            var asset = ResourcesHelper.Load(StoryConst.CSV + storyName) as TextAsset;

            // Rows split on '\n' with anything after '\r' dropped, which handles CRLF. An empty
            // last piece is skipped, so "a\nb\n" and "a\nb" both give 2 rows.
            string[] datas = asset.text.Split('\n');
            for (int i = 0; i < datas.Length - (datas[datas.Length - 1].Length == 0 ? 1 : 0); i++)
            {
                // Each row needs at least seven comma-separated columns: dir, name, fontColor,
                // content, action, begin events and finish events. Fewer columns throw, and
                // content cannot contain a comma. For example,
                // "icon,hero,#fff,Hello,idle,bgm:play|cg:intro," gives beginEvts [bgm:play,
                // cg:intro] and null finishEvts.
                string[] data = datas[i].Split('\r')[0].Split(',');
                StoryFormat format = new StoryFormat()
                {
                    dir = data[0],
                    name = data[1],
                    fontColor = data[2],
                    content = data[3],
                    action = data[4],
                };

                // An empty event column leaves its array null rather than empty.
                if (!string.IsNullOrEmpty(data[5]))
                {
                    format.beginEvts = data[5].Split('|');
                }

                if (!string.IsNullOrEmpty(data[6]))
                {
                    format.finishEvts = data[6].Split('|');
                }

                storyFormats.Add(format);
            }

            return storyFormats;
        }

        /// <summary>
        /// 获取剧情配表
        /// </summary>
        /// <returns></returns>
        public static List<StoryConfig> StoryConfigs()
        {
            // Loads the StoryConfig asset under the CSV folder through UnityJsonHelper and returns
            // its ConfigInfo list.
            var config = UnityJsonHelper.LoadConfig<UnityJsonConfig<StoryConfig>>(StoryConst.CSV + "StoryConfig");
            return config.ConfigInfo;
        }

        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="msgType"></param>
        /// <param name="msgName"></param>
        /// <param name="msgContent"></param>
        public static void SendMessage(string msgType, string msgName, object msgContent = null)
        {
            // msgName is the key and msgContent the value of the update broadcast under msgType.
            // The handlers below pass a null or empty name and carry their data in the value.
            KeyValuesUpdate kv = new KeyValuesUpdate(msgName, msgContent);
            MessageCenter.SendMessage(msgType, kv);
        }

        /// <summary>是否接收到事件消息
        /// </summary>
        /// <param name="messagType">消息事件</param>
        /// <param name="handler">消息处理</param>
        public static void ReceiveMessage(string messagType, MessageCenter.DelMessageDelivery handler)
        {
            MessageCenter.AddMsgListener(messagType, handler);
        }

        /// <summary>移除事件消息处理器
        /// </summary>
        /// <param name="messagType">消息事件</param>
        /// <param name="handler">消息处理</param>
        public static void RemoveMsgListener(string messagType, MessageCenter.DelMessageDelivery handler)
        {
            MessageCenter.RemoveMsgListener(messagType, handler);
        }

    }

    /// <summary>
    /// 解析事件
    /// </summary>
    public abstract class PraseEvent
    {
        /// <summary>
        /// Contract for story event handlers. evtStr holds the '-'-separated arguments after the
        /// colon. storyObj is the per-event slot the handler may fill with a created object and a
        /// finishHandler. parent is where created objects are placed.
        /// </summary>
        public abstract void Prase(string[] evtStr, StoryObj storyObj, Transform parent = null);
    }

    /// <summary>
    /// cg
    /// </summary>
    public sealed class StoryCG : PraseEvent
    {
        public override void Prase(string[] evtStr, StoryObj storyObj, Transform parent = null)
        {
            // The first call creates the CG prefab under parent's parent, names it after the first
            // argument and hides the dialog; its finishHandler destroys it. A later call whose
            // second argument is false hides the CG and shows the dialog again.
            if (storyObj.obj == null)
            {
                storyObj.obj = StoryHelper.Instantiate(StoryConst.CG + evtStr[0], parent.parent);
                storyObj.obj.name = evtStr[0];
                storyObj.finishHandler = () =>
                {
                    UnityEngine.Object.Destroy(storyObj.obj);
                };
                StoryHelper.SendMessage("HideDialog", null, true);
            }
            else if (evtStr[1].Equals("false"))
            {
                ((UnityEngine.GameObject)storyObj.obj).SetActive(false);
                StoryHelper.SendMessage("HideDialog", null, false);
            }
        }
    }

    /// <summary>
    /// 背景音乐
    /// </summary>
    public sealed class StoryBGM : PraseEvent
    {
        public override void Prase(string[] evtStr, StoryObj storyObj, Transform parent = null)
        {
            // stop and play control the current background music. Any other first argument is a
            // clip name played with true as the second argument, and finishHandler later removes
            // that clip through RemoveAudioClip.
            if (evtStr[0].Equals("stop"))
            {
                UnitySingleton<AudioManager>.Instance.StopBgmAudio();
            }
            else if (evtStr[0].Equals("play"))
            {
                UnitySingleton<AudioManager>.Instance.PlayBgmAudio();
            }
            else
            {
                UnitySingleton<AudioManager>.Instance.PlayBgmAudio(evtStr[0],true);
                storyObj.finishHandler = () =>
                {
                    UnitySingleton<AudioManager>.Instance.RemoveAudioClip(evtStr[0]);
                };
            }
        }

    }

    /// <summary>
    /// 单次音乐
    /// </summary>
    public sealed class StorySource : PraseEvent
    {
        public override void Prase(string[] evtStr, StoryObj storyObj, Transform parent = null)
        {
            // With two or more arguments the effect is never played: a second argument of stop
            // stops the named effect, and anything else does nothing.
            if (evtStr.Length > 1)
            {
                if (evtStr[1].Equals("stop"))
                {
                    UnitySingleton<AudioManager>.Instance.StopEffect(evtStr[0]);
                }

                return;
            }
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio(evtStr[0]);
        }
    }

    /// <summary>
    /// 背景图片
    /// </summary>
    public sealed class StoryBg : PraseEvent
    {
        public StoryBg() { }

        private string blackBg = "blackBg";

        public override void Prase(string[] evtStr, StoryObj storyObj, Transform parent = null)
        {
            // Only blackBg is handled here: it is created on first use under parent's parent, and
            // each later use toggles its active state (hide, then show). Any other name forwards
            // all arguments in a StoryBg message.
            if (blackBg.Equals(evtStr[0]))
            {
                if (storyObj.obj == null)
                {
                    storyObj.obj = StoryHelper.Instantiate(StoryConst.PREFAB + blackBg, parent.parent);
                }
                else
                {
                    var black = ((UnityEngine.GameObject)storyObj.obj);
                    black.SetActive(!black.activeSelf);
                }
            }
            else
            {
                StoryHelper.SendMessage("StoryBg", null, evtStr);
            }
        }
    }

    /// <summary>
    /// 阅读
    /// </summary>
    public sealed class StoryRead : PraseEvent
    {
        public override void Prase(string[] evtStr, StoryObj storyObj, Transform parent = null)
        {
            // The letter prefab is created and its StoryLetter initialized once per story object.
            // Every call then loads the letter text named by the second argument from the Letter
            // folder and sends StoryRead.
            if (storyObj.obj == null)
            {
                storyObj.obj = StoryHelper.Instantiate(StoryConst.PREFAB + evtStr[0], parent);
                ((UnityEngine.GameObject)storyObj.obj).GetComponent<StoryLetter>().Init();
            }

            ((UnityEngine.GameObject)storyObj.obj).GetComponent<StoryLetter>().SetContent = ((UnityEngine.TextAsset)StoryHelper.ResourcesLoad(StoryConst.LETTER + evtStr[1])).text;
            StoryHelper.SendMessage("StoryRead", null, null);
        }

    }

    /// <summary>
    /// 角色状态控制
    /// </summary>
    public sealed class StoryRole : PraseEvent
    {
        public override void Prase(string[] evtStr, StoryObj storyObj, Transform parent = null)
        {
            // With three or more arguments the third one chooses: cb sends StoryRoleCb, back sends
            // StoryRoleBack, and anything else sends nothing. Shorter lists send StoryRole. Every
            // message carries the whole argument array.
            if (evtStr.Length > 2)
            {
                if (evtStr[2].Equals("cb"))
                {
                    StoryHelper.SendMessage("StoryRoleCb", null, evtStr);
                }
                else if (evtStr[2].Equals("back"))
                {
                    StoryHelper.SendMessage("StoryRoleBack", null, evtStr);
                }
            }
            else
            {
                StoryHelper.SendMessage("StoryRole", null, evtStr);
            }
        }
    }

    /// <summary>
    /// 选择
    /// </summary>
    public sealed class StoryChoose : PraseEvent
    {
        
        private UnityEngine.Vector2 _pos = new UnityEngine.Vector2(-25, -50);
        private float _space = 150f;

        public override void Prase(string[] evtStr, StoryObj storyObj, Transform parent = null)
        {
            if (evtStr.Length == 2)
            {
                _pos.y = 50f;
            }

            // StoryChoose is broadcast with true first. Then the choice prefab is created or
            // reused, and its StoryChooses is re-initialized and filled with all arguments on
            // every call.
            StoryHelper.SendMessage("StoryChoose", null, true);
            if (storyObj.obj == null)
            {
                storyObj.obj = StoryHelper.Instantiate(StoryConst.PREFAB + "choose", parent);
            }
            
            var chooses = ((UnityEngine.GameObject)storyObj.obj).GetComponent<StoryChooses>();
            chooses.Init();
            chooses.SetContent(evtStr);            
            chooses.IsActive = true;
        }
    }
    
    /// <summary>
    /// prop
    /// </summary>
    public sealed class StoryProp : PraseEvent
    {
        public override void Prase(string[] evtStr, StoryObj storyObj, Transform parent = null)
        {
            // A prop prefab is created on first use. Later calls read the second argument: true or
            // false sets the active state, and play replays the last animation; any other value
            // does nothing.
            if (storyObj.obj == null)
            {
                storyObj.obj = StoryHelper.Instantiate(StoryConst.PREFAB + evtStr[0], parent);

                //如果长发女ob被创建 则监听结束事件 长发女孩爆炸销毁
                if (evtStr[0].Equals("lastWoman"))
                {
                    storyObj.finishHandler = () =>
                    {
                        UnityEngine.Object.Destroy(storyObj.obj);
                    };
                }
            }
            else if (evtStr[1].Equals("false")||evtStr[1].Equals("true"))
            {
                ((UnityEngine.GameObject)storyObj.obj).SetActive(bool.Parse(evtStr[1]));
            }
            else if (evtStr[1].Equals("play"))
            {
                DragonBones.UnityArmatureComponent armatureComponent = ((UnityEngine.GameObject)storyObj.obj).GetComponent<DragonBones.UnityArmatureComponent>();
                // A play count of 1 runs the DragonBones armature's last played animation once
                // more.
                armatureComponent.animation.Play(armatureComponent.animation.lastAnimationName, 1);
            }
        }
    }

    /// <summary>
    /// 推理事件
    /// </summary>
    public sealed class StoryDetectiveEvent : PraseEvent
    {
        public override void Prase(string[] evtStr, StoryObj storyObj, Transform parent = null)
        {
            // Sends StoryDetectiveEvent with the first argument only while the story object holds
            // nothing; this handler never fills it itself.
            if (storyObj.obj == null)
            {
                StoryHelper.SendMessage("StoryDetectiveEvent", null, evtStr[0]);
            }
        }
    }

    /// <summary>
    /// 隐藏
    /// </summary>
    public sealed class StoryHide : PraseEvent
    {
        public override void Prase(string[] evtStr, StoryObj storyObj, Transform parent = null)
        {
            // Wraps the arguments as an obj event with the same story object and parent, shaped so
            // that Prase would route it to StoryProp, and broadcasts it as StoryHide.
            StoryHelper.SendMessage("StoryHide", string.Empty,new ParseStoryEvtFormat()
            {
                evtName = "obj",
                evtStr = evtStr,
                storyObj = storyObj,
                parent = parent,               
            });
        }
    }
}
