/*
 * Pop-up bubble menu offering up to three cat actions: teaser, feeding and touch. Display reads
 * each action's PlayerPrefs condition into the pending flags _isTeaser, _isFeed and _isTouch and
 * enables the Animator. Each AnimatorEvent call consumes one pending flag in that priority order
 * and fills the button at the given index with that action's sprite, pressed state and click
 * handler. If no flag was pending at all, the panel closes itself. Touch uses a stored count that
 * UseCatTouch spends and that the other two actions treat as full at 9.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DemoProject
{
    public class CatBubblePanel : BRARILIO.BaseUIForm
    {
        /// <summary>
        /// Sprites loaded from Resources "撸猫气泡" and used in pairs, the odd index being the pressed
        /// image: 0 and 1 for touch, 2 and 3 for feed, 4 and 5 for teaser.
        /// </summary>
        private Sprite[] _sprites;
        private Button[] _buttons;
        private SpriteState[] _spriteStates;
        private Text _touchCountText;
        private Animator _animator;
        private bool _isFeed;
        private bool _isTeaser;
        private bool _isTouch;
        private bool _isEnabled;
        private int _touchCount;
        
        private void Awake()
        {
            CurrentUIType.UIForms_Type = BRARILIO.UIFormType.PopUp;
            CurrentUIType.UIForms_ShowMode = BRARILIO.UIFormShowMode.ReverseChange;
            CurrentUIType.UIForm_LucencyType = BRARILIO.UIFormLucenyType.Lucency;
            _sprites = Resources.LoadAll<Sprite>("撸猫气泡");
            // Pressed states in the order touch, feed, teaser, matching _spriteStates indices 0, 1
            // and 2 in AnimatorEvent.
            _spriteStates = new[]
            {
                new SpriteState{ pressedSprite = _sprites[1] },
                new SpriteState{ pressedSprite = _sprites[3] },
                new SpriteState{ pressedSprite = _sprites[5] }
            };
            // The first Text found in the children, which AnimatorEvent later moves into the touch
            // button to show the count.
            _touchCountText = GetComponentInChildren<Text>();
        }
        private void Start()
        {
            
        }

        /// <summary>
        /// Spends one touch only when any remain and saves the new count under "RolledCatNumber".
        /// With a count of zero it only closes.
        /// </summary>
        private void UseCatTouch()
        {
            CloseUIForm();
            if (_touchCount > 0)
            {
                DispatchEvent(true);
                Singleton<EventManager>.Instance.DispatchEvent("useCatTouch", null);
                _touchCount--;
                PlayerPrefs.SetInt("RolledCatNumber", _touchCount);
            }
        }

        private void OpenFeedCatPanel()
        {
            CloseUIForm();
            // A count of exactly 9 counts as full: a hint window is opened and given the message
            // instead of the panel.
            if (_touchCount == 9)
            {
                OpenUIForm("HintWindow");
                SendMessage("hint", "HINT", "撸猫次数已满，继续游戏将不会增加撸猫次数奖励。 ");
                return;
            }
            OpenUIForm("FeedCatPanel");
        }

        private void OpenCatTeaserPanel()
        {
            CloseUIForm();
            if (_touchCount == 9)
            {
                OpenUIForm("HintWindow");
                SendMessage("hint", "HINT", "撸猫次数已满，继续游戏将不会增加撸猫次数奖励。");
                return;
            }
            OpenUIForm("CatTeaserPanel");
        }
        
        /// <summary>
        /// Each click first resets the button's "a" child image to white, undoing the grey tint set
        /// on press in Display, and then runs the action.
        /// </summary>
        private void AddListener(Button button, Sprite sprite, SpriteState spriteState, UnityEngine.Events.UnityAction action)
        {
            button.image.sprite = sprite;
            button.spriteState = spriteState;
            button.onClick.AddListener( () =>
            {
                button.transform.Find("a").GetComponent<Image>().color = Color.white;
                action();
            });
        }

        private void AnimatorEvent(int index)
        {
            // The Animator is paused while the button is filled and re-enabled only after a button
            // has been set up.
            _animator.enabled = false;
            Button button = _buttons[index];
            Sprite sprite = null;
            SpriteState spriteState;
            UnityEngine.Events.UnityAction action = null;
            // The action goes with the sprite chosen by the pending flags.
            if (_isTeaser)
            {
                // The flag is cleared here, so the next call moves on to the next pending action.
                _isTeaser = false;
                action = OpenCatTeaserPanel;
                sprite = _sprites[4];
                spriteState = _spriteStates[2];
            }
            else if (_isFeed)
            {
                _isFeed = false;
                action = OpenFeedCatPanel;
                sprite = _sprites[2];
                spriteState = _spriteStates[1];
            }
            else if (_isTouch)
            {
                _isTouch = false;
                action = UseCatTouch;
                sprite = _sprites[0];
                spriteState = _spriteStates[0];
                // The count label is reparented into this button and stretched to fill it by
                // zeroing both offsets.
                _touchCountText.gameObject.SetActive(true);
                _touchCountText.text = _touchCount.ToString();
                _touchCountText.transform.SetParent(button.transform, false);
                RectTransform rt = _touchCountText.transform as RectTransform;
                rt.offsetMax = Vector2.zero;
                rt.offsetMin = Vector2.zero;
            }
            else
            {
                // Once every flag is consumed, a panel that already filled a button only stops its
                // Animator. A panel that never had any action closes through CloseUI.
                if (_isEnabled)
                {
                    _animator.enabled = false;
                    return;
                }
                
                _animator.enabled = false;
                CloseUI();
                return;
            }
            AddListener(button, sprite, spriteState, action);
            // Records that at least one button holds an action.
            _isEnabled = true;
            _animator.enabled = true;
        }

        private void CloseUI()
        {
            CloseUIForm();
            DispatchEvent(true);
            Singleton<EventManager>.Instance.DispatchEvent("coquetrySound", unitEvent.SetValue(false));
        }

        /// <summary>
        ///  显示页面
        /// </summary>
        public override void Display()
        {
            base.Display();
            DispatchEvent(false);
            Singleton<EventManager>.Instance.DispatchEvent("coquetryNoSound", unitEvent.SetValue(true));
            Singleton<EventManager>.Instance.DispatchEvent("correlation", null);

            // On the first show this caches the Animator and buttons and wires button 0 to close
            // the panel. Buttons 1 onward get a grey tint on pointer down and white on exit.
            if (_animator == null)
            {
                _animator = GetComponent<Animator>();
                _buttons = gameObject.GetComponentsInChildren<Button>();
                _buttons[0].onClick.AddListener(CloseUI);
                for (int i = 1; i < _buttons.Length; i++)
                {
                    int index = i;
                    BRARILIO.EventTriggerListener.Get(_buttons[i].gameObject).onDown = (obj) =>
                        _buttons[index].transform.Find("a").GetComponent<Image>().color =
                            new Color(0.59f, 0.59f, 0.59f, 1f);
                    BRARILIO.EventTriggerListener.Get(_buttons[i].gameObject).onExit = (obj) =>
                        _buttons[index].transform.Find("a").GetComponent<Image>().color = Color.white;
                }
            }
            else
            {
                // Later shows clear the click handlers of buttons 1 onward, so AddListener does
                // not stack a new action on an old one. Button 0 keeps CloseUI.
                for (int i = 1; i < _buttons.Length; i++)
                {
                    _buttons[i].onClick.RemoveAllListeners();;
                }
            }
            _touchCountText.gameObject.SetActive(false);
            // GetInt returns 0 when the key is missing, so touch stays off until a count has been
            // stored.
            _touchCount = PlayerPrefs.GetInt("RolledCatNumber");
            _isTouch = _touchCount > 0;
            // Teaser and feed are offered only when their PlayerPrefs string is exactly "1".
            _isTeaser = PlayerPrefs.GetString("逗猫棒") == "1";
            _isFeed = PlayerPrefs.GetString("喂猫") == "1";
            _isEnabled = false;
            // Enabled last, after the flags, count and buttons are ready.
            _animator.enabled = true;
        }

        /// <summary>
        /// 隐藏页面
        /// </summary>
        public override void Hiding()
        {
            base.Hiding();
            DispatchEvent(true);
        }
    }

}
