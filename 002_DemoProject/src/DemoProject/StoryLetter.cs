/*
 * Letter view. Init finds the ScrollRect (inactive children included), the Text on its content and
 * the close button, which must be the last child; clicking it sends "StoryReadClose". SetContent
 * and Regression use those fields, so Init must run first.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DemoProject
{
    /// <summary>
    /// 信件
    /// </summary>
    public class StoryLetter : MonoBehaviour
    {
        private ScrollRect _scrollRect;
        private Text _contentText;
        private Button _closeButton;

        /// <summary>
        /// 设置内容
        /// </summary>
        public string SetContent
        {
            set
            {
                _contentText.text = value;
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            _scrollRect = gameObject.GetComponentInChildren<ScrollRect>(true);
            _contentText = _scrollRect.content.GetComponent<Text>();

            _closeButton = transform.GetChild(transform.childCount - 1).GetComponent<Button>();
            _closeButton.onClick.AddListener(delegate ()
            {
                StoryHelper.SendMessage("StoryReadClose", null);
            });
        }

        /// <summary>
        /// 滚动条复位
        /// </summary>
        public void Regression()
        {
            // Normalized (1, 1) puts the view at the top-left, so a letter reads from its start.
            _scrollRect.normalizedPosition = Vector2.one;
        }
    }

}
