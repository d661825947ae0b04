/*
 * Data records for story playback. StoryFormat is one table row, ParseStoryEvtFormat is one event
 * ready for dispatch, and StoryObj is the per-event slot where handlers keep a created object and
 * the action to run when it ends.
 */
using UnityEngine;
using System;

namespace DemoProject
{
    /// <summary>
    /// 剧情数据格式
    /// </summary>
    public sealed class StoryFormat
    {
        public string dir;//头像路径
        public string name;//角色名
        public string fontColor;//字体颜色
        public string content;//句子
        public string action;//动作
        public string[] beginEvts;//触发事件
        public string[] finishEvts;//触发事件完成事件
    }

    public class ParseStoryEvtFormat
    {
        public string evtName;
        public string[] evtStr;
        public StoryObj storyObj;
        public Transform parent;
    }

    public sealed class StoryObj
    {
        public UnityEngine.Object obj;
        public StoryFinishHandler finishHandler;
    }

}
