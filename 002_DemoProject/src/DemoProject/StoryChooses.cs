/*
 * Turns its child buttons into story choices. Init must run first: it pairs each Button with the
 * Text at the same child index and wires a click handler. SetContent stores an event name and the
 * option texts, and OpenChoose shows or lays out the buttons. A click sends the chosen content to
 * that event, sends "StoryChoose", hides the panel and clears the event name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace DemoProject
{
    // 配合story脚本，设置内容
    public class StoryChooses : MonoBehaviour
    {
        private class Choose
        {
            public RectTransform rt;
            public Button button;
            public Text text;
            public ChooseContent chooseContent;
        }

        private Choose[] _chooses;
        private Vector2 _sizeDelta;

        private Vector2 _pos = new Vector2(-13f, 180f);
        private float _space = 110f;
        private string _evtName;
        private PlayerData _playerData;

        public bool IsActive { set { gameObject.SetActive(value); } }

        public void Init()
        {
            // This guard makes Init run only once, so repeat calls add no duplicate click
            // listeners.
            if (_playerData != null) return;
            _playerData = GameData.GetData<PlayerData>();

            Button[] buttons = gameObject.GetComponentsInChildren<Button>(true);
            Text[] texts = gameObject.GetComponentsInChildren<Text>(true);

            _chooses = new Choose[buttons.Length];
            // Needs at least one button; the first button's size is kept so a clicked button's
            // size can be restored.
            _sizeDelta = (buttons[0].transform as RectTransform).sizeDelta;

            for (int i = 0; i < buttons.Length; i++)
            {
                // Copy of i so each listener keeps its own index rather than the loop's final
                // value.
                int number = i;
                Choose c = new Choose()
                {
                    rt = buttons[i].GetComponent<RectTransform>(),
                    button = buttons[i],
                    text = texts[i]
                };
                c.chooseContent = new ChooseContent() { number = number };
                c.button.onClick.AddListener(() => {
                    _chooses[number].rt.sizeDelta = _sizeDelta;
                    if (!string.IsNullOrEmpty(_evtName))
        {
                        StoryHelper.SendMessage(_evtName, null, c.chooseContent);
                    }
                    StoryHelper.SendMessage("StoryChoose", null, false);
                    IsActive = false;
                    _evtName = string.Empty;
                });

                _chooses[i] = c;
            }
        }

        // 打开选择界面
        public void OpenChoose(int count)
        {
            if (count == 2)
            {
                _chooses[3].rt.gameObject.SetActive(false);
            }
            else if (count == 3)
            {
                for (int i = 0; i < _chooses.Length; i++)
                {
                    // Buttons stack up from y 0 in steps of _space, so index 2 sits at y 220.
                    _pos.y = i * _space;
                    _chooses[i].rt.anchoredPosition = _pos;
                    _chooses[i].rt.gameObject.SetActive(true);
                }
            }
            // Restores the default position so the next call starts fresh.
            _pos = new Vector2(-13f, 180f);
        }

        // 选项文字
        public void SetContent(string[] evts)
        {
            // evts[0] is the event name and evts[1..] are the option texts, so evts needs at least
            // _chooses.Length + 1 entries.
            _evtName = evts[0];
            for (int i = 0; i < _chooses.Length; i++)
            {
                _chooses[i].text.text = evts[i + 1];
                _chooses[i].chooseContent.chooseContent = evts[i + 1];
            }
        }
    }
}
