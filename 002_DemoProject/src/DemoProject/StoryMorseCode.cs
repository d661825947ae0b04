/*
 * Runs a timed Morse code input game over three rounds. Awake builds the symbol map and the
 * sequences, then LoadNextLevel shows the target as icons and starts timing, while a tutorial
 * panel keeps Update idle. Each tap on a button under m_c_b adds an input icon and is checked
 * against _currentGroup at position _full. A wrong tap sets _isClickFaults, and Update clears the
 * input shortly after, so the sequence restarts. Update also drains the timer ring, moves to the
 * next round through _isContinue, and on finish or timeout sends "morsecode" with a success flag
 * and destroys the game. While S5MovieHint marks a failure point, any tap fails the game.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace DemoProject
{
    /// <summary>
    /// 摩斯密码
    /// </summary>
    public class StoryMorseCode : MonoBehaviour
    {
        private GameObject _line;
        private GameObject _point;
        private GameObject _inputNode;
        private GameObject _displayNode;
        private Button[] _morseCodeButtons;
        private Animator _faultHint;
        private Animator _rightHint;
        private Image _timeImage;
        private GameObject _hand;

        private GameObject _head1;
        private GameObject _head2;
        private GameObject _body1;
        private GameObject _body2;
        private Animator _question;
        private Animator _warn;

        private bool _isClickFaults;
        private bool _isTutorials;

        private GameObject _hintPanel;
        private GameObject _t1Obj;
        private GameObject _t2Obj;
        private GameObject _t3Obj;

        private List<Image> _inputPool = new List<Image>();
        private List<Image> _displayPool = new List<Image>();
        /// <summary>
        /// Maps a button index to a symbol name, and the names double as the prefab names in
        /// NewImage. Only keys 0 and 1 exist, and button order under m_c_b decides which index each
        /// button gets.
        /// </summary>
        private Dictionary<int, string> _morseCodeMap;
        private List<int[]> _morseCodeGroups;

        /// <summary>
        /// Holds "成功" or "失败"; only "成功" counts as success when the game closes.
        /// </summary>
        private string _result;
        private bool _isFailurePoint = false;
        private bool _isDestroy;
        private bool _isBeginTimd;
        private bool _isContinue;
        private bool _isFinish;

        /// <summary>
        /// Time limit per round in seconds, indexed by round like the groups.
        /// </summary>
        private float[] _times;
        private float _timd;
        private float _time;
        /// <summary>
        /// The time fraction at which the ring next steps down; it starts at 0.875 and drops by
        /// 0.125 per step.
        /// </summary>
        private float _average;

        /// <summary>
        /// LoadNextLevel decrements this before indexing, so it is 0 during the last round.
        /// </summary>
        private int _round;
        private int _lastRound;
        private int _cursor;
        /// <summary>
        /// Count of symbols matched so far in the current group.
        /// </summary>
        private int _full;
        private int[] _currentGroup;

        private void Awake()
        {
            _morseCodeMap = new Dictionary<int, string>();
            _morseCodeGroups = new List<int[]>();

            _morseCodeMap.Add(0, "点");
            _morseCodeMap.Add(1, "线");

            _morseCodeGroups.Add(new int[] { 1, 0, 1, 0, 1, 0 });
            _morseCodeGroups.Add(new int[] { 1, 0, 0, 1 });
            _morseCodeGroups.Add(new int[] { 0, 1 });

            // With _round at 3, LoadNextLevel uses index 2, then 1, then 0: {0,1} in 6 s, then
            // {1,0,0,1} in 5 s, then {1,0,1,0,1,0} in 4 s.
            _round = 3;
            _average = 0.875f;
            _times = new float[] { 4, 5, 6 };

            _displayNode = transform.Find("m_c_i/diolog/node").gameObject;
            _inputNode = transform.Find("m_c_b/InputBox").gameObject;
            // Prefabs for the two symbols; NewImage clones them and relies on their clone names.
            _line = ResourcesHelper.Load("Story/Game/MorseCode/线") as GameObject;
            _point = ResourcesHelper.Load("Story/Game/MorseCode/点") as GameObject;
            _timeImage = transform.Find("Time/circle").GetComponent<Image>();
            _morseCodeButtons = transform.Find("m_c_b").GetComponentsInChildren<Button>();

            _head1 = transform.Find("Role/head").gameObject;
            _head2 = transform.Find("Role/head2").gameObject;
            _body1 = transform.Find("Role/body").gameObject;
            _body2 = transform.Find("Role/body2").gameObject;

            _question = transform.Find("Role/question").GetComponent<Animator>();
            _warn = transform.Find("Role/warn").GetComponent<Animator>();

            _rightHint = transform.Find("m_c_b/green").GetComponent<Animator>();
            _faultHint = transform.Find("m_c_b/red").GetComponent<Animator>();
            _hand = transform.Find("hand").gameObject;

            Transform panel = transform.Find("Panel");
            _hintPanel = panel.gameObject;
            _t1Obj = panel.Find("t1").gameObject;
            _t2Obj = panel.Find("t2").gameObject;
            _t3Obj = panel.Find("t3").gameObject;

            AddListener();

            // Set before LoadNextLevel so the first round does not schedule Question. The
            // tutorial's last button starts it, and Update stays idle until then.
            _isTutorials = true;
            LoadNextLevel();
        }

        private void AddListener()
        {
            for (int i = 0; i < _morseCodeButtons.Length; i++)
            {
                // Copied per iteration so each handler keeps its own button index.
                int index = i;
                _morseCodeButtons[index].onClick.AddListener(() =>
                {
                    if (_isFinish) { return; }
                    // During a failure point any tap fails the game at once, whatever the button.
                    if (_isFailurePoint)
                    {
                        _result = "失败";
                        _isFinish = true;
                        _body1.SetActive(false);
                        _body2.SetActive(true);
                        return;
                    }

                    // Taps are ignored before timing starts and between rounds.
                    if (!_isBeginTimd || _isContinue) { return; }

                    // The icon and the hand toggle happen for every accepted tap, including while
                    // a fault is pending.
                    GetInputImage(_morseCodeMap[index]);

                    _hand.SetActive(!_hand.activeSelf);

                    // After a wrong tap, further taps are not checked until InvokeClickFaults
                    // resets _full to 0.
                    if (!_isClickFaults)
                    {
                        if (index == _currentGroup[_full])
                        {
                            _full++;
                            // The first hint shows by activating its object; later hints restart
                            // the clip from its start.
                            if (!_rightHint.gameObject.activeSelf)
                            {
                                _rightHint.gameObject.SetActive(true);
                            }
                            else
                            {
                                _rightHint.Play("GreenHint", 0, 0);
                            }
                        }
                        else
                        {
                            _isClickFaults = true;

                            if (!_faultHint.gameObject.activeSelf)
                            {
                                _faultHint.gameObject.SetActive(true);
                            }
                            else
                            {
                                _faultHint.Play("RedHint", 0, 0);
                            }

                            AudioManager.Instance.PlayEffectAudio("摩斯密码错误");
                        }
                    }

                    // Example: on {0,1}, taps on 0 and then 1 bring _full to 2 and complete the
                    // round.
                    if (_full == _currentGroup.Length)
                    {
                        ClareInput();
                        ClareDisplay();

                        _result = "成功";
                        AudioManager.Instance.PlayEffectAudio("摩斯密码成功");
                        // _round at 0 means the last sequence was matched, so the game ends;
                        // otherwise Update loads the next round.
                        if (_round == 0)
                        {
                            _result = "成功";
                            _time = 0f;
                            _isFinish = true;
                        }
                        else
                        {
                            _isContinue = true;
                        }
                    }
                });
            }

            // The tutorial pages run t1, t2, t3 in order. The last one ends the tutorial and
            // starts the character chain after a random delay of 0 to 1 s.
            _t1Obj.transform.Find("next").GetComponent<Button>().onClick.AddListener(() =>
            {
                _t1Obj.SetActive(false);
                _t2Obj.SetActive(true);
            });
            _t2Obj.transform.Find("next").GetComponent<Button>().onClick.AddListener(() =>
            {
                _t2Obj.SetActive(false);
                _t3Obj.SetActive(true);
                _head2.SetActive(true);
            });
            _t3Obj.transform.Find("next").GetComponent<Button>().onClick.AddListener(() =>
            {
                _head2.SetActive(false);
                _hintPanel.SetActive(false);
                _isTutorials = false;
                Invoke("Question", Random.Range(0f, 1f));
            });
        }

        private void ClareInput()
        {
            // Destroys every icon and empties the list, so the next icon starts at the base
            // position.
            for (int i = 0; i < _inputPool.Count; i++)
            {
                Destroy(_inputPool[i].gameObject);
            }

            _inputPool.Clear();
        }

        private void ClareDisplay()
        {
            for (int i = 0; i < _displayPool.Count; i++)
            {
                Destroy(_displayPool[i].gameObject);
            }

            _displayPool.Clear();
        }

        private void GetInputImage(string type)
        {
            // Each icon is placed relative to the last one in its pool.
            Image image = NewImage(type, _inputNode.transform, _inputPool.Count > 0 ? _inputPool[_inputPool.Count - 1].transform as RectTransform : null, false);
            _inputPool.Add(image);
        }

        private void GetDisplayImage(string type)
        {
            Image image = NewImage(type, _displayNode.transform, _displayPool.Count > 0 ? _displayPool[_displayPool.Count - 1].transform as RectTransform : null);
            _displayPool.Add(image);
        }

        private Image NewImage(string type, Transform parent, RectTransform rt, bool isDisplay = true)
        {
            Image image = null;
            if (type == "点")
            {
                image = GameObject.Instantiate(_point, parent, false).GetComponent<Image>();
            }
            else if (type == "线")
            {
                image = GameObject.Instantiate(_line, parent, false).GetComponent<Image>();
            }


            // Spacing depends on the previous icon and the new one. On the display row, a dot
            // after a dot moves +50, a line after a line +70, and a mixed pair +60; the input row
            // uses 30, 50 and 40. Instantiate appends "(Clone)" to the prefab name, which these
            // name checks rely on.
            if (rt != null)
            {
                Vector2 position = rt.anchoredPosition;

                if (isDisplay)
                {
                    if (rt.name == "点(Clone)" && type == "点")
                    {
                        position.x += 50f;
                    }
                    else if (rt.name == "线(Clone)" && type == "线")
                    {
                        position.x += 70f;
                    }
                    else
                    {
                        position.x += 60f;
                    }
                }
                else
                {
                    if (rt.name == "点(Clone)" && type == "点")
                    {
                        position.x += 30f;
                    }
                    else if (rt.name == "线(Clone)" && type == "线")
                    {
                        position.x += 50f;
                    }
                    else
                    {
                        position.x += 40f;
                    }
                }

                RectTransform rect = image.transform as RectTransform;
                rect.anchoredPosition = position;
            }
            else if (!isDisplay)
            {
                // The first input icon shifts 20 left and 16.5 up from its prefab position; the
                // first display icon keeps its prefab position.
                RectTransform rectTransform = image.transform as RectTransform;
                Vector2 position = rectTransform.anchoredPosition;
                position.y += 16.5f;
                position.x -= 20f;

                rectTransform.anchoredPosition = position;

            }

            return image;
        }


        private void Update()
        {
            // Nothing runs during the tutorial or once closing has been scheduled.
            if (_isDestroy || _isTutorials) { return; }

            if (_isFinish)
            {
                // A failed game shows the failed pose before closing.
                if (!_result.Equals("成功"))
                {
                    FinishResetCurRole();
                }
                // _isDestroy makes this branch run only once; the game closes 0.8 s later.
                _isDestroy = true;
                Invoke("InvokeFinish", 0.8f);
                return;
            }
            if (_isContinue)
            {
                // Clears the character and the timer, then loads the next round.
                _isContinue = false;
                ResetRole();
                ResetParams();
                LoadNextLevel();

                return;
            }

            // After a wrong tap the input is cleared once, 0.35 s later.
            if (_isClickFaults) { if (!IsInvoking("InvokeClickFaults")) { Invoke("InvokeClickFaults", 0.35f); } return; }

            // The timer pauses while a failure point is open.
            if (_isBeginTimd && !_isFailurePoint)
            {
                _time += Time.deltaTime;
                if (_time <= _timd)
                {
                    // timeLeft is the fraction of time left. With _timd 6 and 1.5 s gone, timeLeft is 0.75,
                    // so the ring steps down to 0.875 and _average becomes 0.75.
                    float timeLeft = (_timd - _time) / _timd;
                    if (timeLeft <= _average)
                    {
                        _timeImage.fillAmount = _average;
                        _average -= 0.125f;
                    }
                    else if (timeLeft <= 0.05f)
                    {
                        // Reached only after the last step has set _average to 0. The ring then
                        // empties in the final twentieth of the time, for example the last 0.3 s
                        // of a 6 s limit.
                        _timeImage.fillAmount = _average;
                    }
                }
                else
                {
                    // On timeout the game fails with "失败" and timing stops.
                    _isFinish = true;
                    _result = "失败";
                    _time = 0f;
                    _isBeginTimd = false;
                }
            }
        }

        private void InvokeFinish()
        {
            // Destroy takes effect at the end of the frame, so the message still goes out;
            // S5Movie's MorseCodeResult receives the flag.
            Destroy(gameObject);
            StoryHelper.SendMessage("morsecode", string.Empty, _result.Equals("成功"));
        }

        private void InvokeClickFaults()
        {
            // A finished game keeps its input as it is.
            if (_isFinish)
            {
                return;
            }

            _isClickFaults = false;
            ClareInput();
            // A mistake restarts the sequence from its first symbol.
            _full = 0;
        }

        /// <summary>
        /// Character chain: a question mark, then head2 after 0.5 to 1.2 s, then warn after another
        /// 0 to 0.8 s. ResetParams cancels whatever step is pending.
        /// </summary>
        private void Question()
        {
            _question.gameObject.SetActive(true);
            Invoke("AlterHead", Random.Range(0.5f, 1.2f));
        }

        private void AlterHead()
        {
            _head2.SetActive(true);
            _question.gameObject.SetActive(false);
            Invoke("RestoreRole", Random.Range(0f, 0.8f));
        }

        private void RestoreRole()
        {
            _head2.SetActive(false);
            _warn.gameObject.SetActive(true);
        }

        /// <summary>
        /// Called by S5MovieHint. It is ignored after the game ends or between rounds, so a late
        /// animation event cannot change the result.
        /// </summary>
        public void AlterRoleState(bool isActive)
        {
            if (_isFinish || _isContinue) { return; }
            _body1.SetActive(isActive);
            _isFailurePoint = isActive;
        }

        private void FinishResetCurRole()
        {
            // body2 stays on, because ResetRole does not touch it.
            _body2.SetActive(true);
            ResetRole();
        }

        private void ContinueResetCurRole()
        {
            _head1.SetActive(true);
            _body2.SetActive(false);
            ResetRole();
        }

        /// <summary>
        /// Clears every character state the chain sets, plus the failure point.
        /// </summary>
        private void ResetRole()
        {
            _body1.SetActive(false);
            _head2.SetActive(false);
            _question.gameObject.SetActive(false);
            _warn.gameObject.SetActive(false);
            _isFailurePoint = false;
        }

        private void ResetParams()
        {
            _time = 0f;
            _full = 0;
            _average = 0.875f;
            _timeImage.fillAmount = 1f;
            // Cancelling keeps a chain from the previous round from firing into the new one.
            CancelInvoke("Question");
            CancelInvoke("AlterHead");
            CancelInvoke("RestoreRole");
        }

        private void LoadNextLevel()
        {
            // _round must be at least 1 here. The success branch ends the game at 0, so this is
            // not reached again after that.
            _lastRound = _round;
            _round -= 1;
            _timd = _times[_round];
            _currentGroup = _morseCodeGroups[_round];

            // The display icons were already destroyed by ClareDisplay when the previous round was
            // matched, so only the list is emptied.
            _displayPool.Clear();
            for (int i = 0; i < _currentGroup.Length; i++)
            {
                GetDisplayImage(_morseCodeMap[_currentGroup[i]]);
            }

            // Restarts the timer and the ring before timing is switched on.
            ResetParams();
            _isBeginTimd = true;

            if (!_isTutorials)
            {
                Invoke("Question", Random.Range(0f, 1f));
            }
        }

        private void RandomMorseCode()
        {
            // Picks a random sequence and a random time limit independently, instead of by round.
            // Random.Range with ints excludes the upper bound, so it stays within both arrays.
            _currentGroup = _morseCodeGroups[Random.Range(0, _morseCodeGroups.Count)];
            _timd = _times[Random.Range(0, _times.Length)];
            _round--;

            _timeImage.fillAmount = 1;

            _full = 0;
            _time = 0;

            _isBeginTimd = true;
            Invoke("RandomRole", Random.Range(1f, 3f));
        }
    }
}
