/*
 * Shows one story sentence at a time with a typewriter effect. Init takes the sentence list. The
 * caller then moves the index, calls UpdateSentence to load that sentence's content, and sets
 * IsBegin; UpdateSentence must run first because Update reads the loaded sentence. Each Update
 * call then adds at most one character per interval and passes the growing text to the show
 * callback. When the whole sentence is shown, or Quick is called, the finish callback runs.
 * ResetParam restarts the cursor and text before the next sentence.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
namespace DemoProject
{
    /// <summary>
    /// 剧情内容
    /// </summary>
    public class StoryContent
    {

        private float _time;                              //时间
        private float _intervalTime = 0.05f;              //间隔时间 默认间隔0.05触发
        private int _sentenceIndex;                       //句子下标
        private string _sentence;                         //句子
        private int _cursor;                              //游标
        /// <summary>
        /// IsFinish compares the index against this count. Init sets it to the list size, and
        /// AlterSentenceSum shifts it.
        /// </summary>
        private int _sentenceSum = 0;                     //句子总和                 
        private StringBuilder _showStr;                   //显示的句子
        private List<StoryFormat> _storyFormats;          //句子格式数组
        private Action<string> _showCallback;             //显示的回调函数
        private Action _finishCallback;                   //完成的回调函数

        public bool IsBegin { get; set; }                 //是开始

        public StoryContent(Action<string> showCallback, Action finishCallback)
        {
            this._showCallback = showCallback;
            this._finishCallback = finishCallback;
            _showStr = new StringBuilder();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="storyFormats"></param>
        public void Init(List<StoryFormat> storyFormats)
        {
            _sentenceIndex = 0;
            this._storyFormats = storyFormats;
            _sentenceSum = this._storyFormats.Count;
        }

        /// <summary>
        /// 初始化间隔时间
        /// </summary>
        /// <param name="intervalTime"></param>
        public void InitIntervalTime(float intervalTime)
        {
            this._intervalTime = intervalTime;
        }

        /// <summary>
        /// 获取当前的故事格式
        /// </summary>
        /// <returns></returns>
        public StoryFormat GetStoryFormat()
        {
            return _storyFormats[_sentenceIndex];
        }

        /// <summary>
        /// 获取当前的故事格式
        /// </summary>
        /// <returns></returns>
        public StoryFormat GetStoryFormat(int index)
        {
            // Index is an offset from the current sentence, for example 1 at sentence 3 gives
            // sentence 4; a result outside the list throws.
            return _storyFormats[index == 0 ? _sentenceIndex : _sentenceIndex + index];
        }
        
        /// <summary>
        /// 更新最后一句话的下标
        /// </summary>
        public void UpdateLastSentenceIndex()
        {
            _sentenceIndex = _sentenceSum - 1;
        }

        public void UpdateSentenceIndex(int index)
        {
            _sentenceIndex += index;
        }
        
        /// <summary>
        /// 更新句子下标
        /// </summary>
        public void UpdateSentenceIndex()
        {
            _sentenceIndex++;
        }

        /// <summary>
        /// 更新句子
        /// </summary>
        public void UpdateSentence()
        {
           _sentence = _storyFormats[_sentenceIndex].content;
        }

        public void AlterSentenceSum(int sum)
        {
            _sentenceSum += sum;
        }

        public bool IsFinish()
        {
            // True once the index reaches the count, for example index 5 with 5 sentences.
            // UpdateLastSentenceIndex sets the count minus 1, which is still unfinished.
            return _sentenceIndex >= _sentenceSum;
        }
        
        /// <summary>
        /// 更新
        /// </summary>
        public void Update()
        {
            if (!IsBegin)
                return;
            _time += Time.deltaTime;
            if (_time > _intervalTime)
            {
                // Reaching the end does not reset _time, so the finish callback runs on every
                // Update past the interval until IsBegin is cleared, for example by ResetParam.
                if (_cursor >= _sentence.Length)
                {
                    _finishCallback();
                }
                else
                {
                    // At most one character is added per interval, so a 20-character sentence at
                    // the default 0.05 s takes at least one second.
                    _showStr.Append(_sentence[_cursor]);
                    _showCallback(_showStr.ToString());
                    _cursor++;
                    _time = 0;
                }
            }
        }

        /// <summary>
        /// 加快速度
        /// </summary>
        public void Quick()
        {
           // Shows the full sentence and calls finish directly. The cursor moves to the end, so a
           // later Update also treats the sentence as done.
           _showCallback(_sentence);
           _cursor = _sentence.Length;
           _finishCallback();
        }

        /// <summary>
        /// 重置参数
        /// </summary>
        public void ResetParam()
        {
            IsBegin = false;
            _time = 0;
            _cursor = 0;
            _showStr.Remove(0, _showStr.Length);
            _sentence = string.Empty;
        }

        public void Clear()
        {
            ResetParam();
            // This clears the list object passed to Init itself, so the caller's list is emptied
            // too.
            _storyFormats.Clear();
            _sentenceIndex = 0;
        }

    }
}
