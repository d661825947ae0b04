/*
 * Builds and drives the channel list shown inside the TV: the constructor instantiates the list
 * prefab, Init fills its scroll view for the chosen channel, and Close empties and hides it.
 * Channel CH1 shows news entries that open a news window through TVPanel. CH2 shows either a hint
 * or a mini-game entry that leaves the TV for the Tetris menu, depending on saved data. Each
 * content list is created on first use and kept for reuse, with its button handlers wired once.
 */
using BRARILIO;
using UnityEngine;
using UnityEngine.UI;

namespace DemoProject
{
    public class ProgramList
    {
        private TVPanel _tvPanel;
        private GameObject _programListObj;
        private Text _channelText;
        private ScrollRect _scrollRect;

        private RectTransform _newsContent;
        private RectTransform _miniGameContent;

        private GameObject _hintObj;
        private Text _hintText;

        /// <summary>
        /// 鼠标是否移出
        /// </summary>
        private bool _isExit;

        public ProgramList(TVPanel tvPanel, Transform parent)
        {
            _tvPanel = tvPanel;
            _programListObj = UnityEngine.Object.Instantiate((GameObject) ResourcesHelper.Load("TV/ProgramList"),
                parent, false);
            _channelText = _programListObj.transform.Find("channelText").GetComponent<Text>();
            _scrollRect = _programListObj.GetComponentInChildren<ScrollRect>();
        }

        public void Init(string channelStr)
        {
            _channelText.text = channelStr;

            switch (channelStr)
            {
                case "CH1":

                    // Created only once; later CH1 calls reuse the same list and handlers.
                    if (_newsContent == null)
                    {
                        _newsContent = UnityEngine.Object.Instantiate((GameObject) ResourcesHelper.Load("TV/NewsContent"),
                            _scrollRect.viewport, false).transform as RectTransform;


                        foreach (Transform child in _newsContent)
                        {
                            // A press plays the click sound, highlights the item and clears
                            // _isExit, while leaving the item sets _isExit. A release acts only if
                            // the pointer never left, so dragging off an item cancels it. _isExit
                            // is shared by every item in both lists.
                            EventTriggerListener.Get(child.gameObject).onDown = delegate(GameObject obj)
                            {
                                UnitySingleton<AudioManager>.Instance.PlayEffectAudio("电视按键");
                                _isExit = false;
                                child.GetComponent<Image>().color = Color.white;
                            };
                            EventTriggerListener.Get(child.gameObject).onExit =
                                (GameObject obj) => { _isExit = true; };
                            EventTriggerListener.Get(child.gameObject).onUp = delegate(GameObject obj)
                            {
                                child.GetComponent<Image>().color = Color.clear;

                                if (_isExit) return;

                                string open = string.Empty;
                                string dbName = string.Empty;

                                // Item names map to the news prefab and armature names; any other
                                // child passes empty strings to NewsWindow.
                                switch (child.name)
                                {
                                    case "News1":
                                        open = "NewsFrames";
                                        dbName = "cctv";
                                        break;
                                    case "News2":
                                        open = "NewsFrames2";
                                        dbName = "ccctv";
                                        break;
                                }

                                _tvPanel.NewsWindow(child.name, open, dbName);
                            };
                        }
                    }

                    _scrollRect.content = _newsContent;
                    break;
                case "CH2":
                    // CH2 has three outcomes: with no console bought it shows "没有小霸王", with a
                    // console but a saved cartridge flag other than "1" it shows "目前没有卡带", and
                    // only with both does the mini-game list appear.
                    if (GameData.GetData<TVData>().isBuyFC)
                    {
                        if (!PlayerPrefs.GetString("俄罗斯方块卡带").Equals("1"))
                        {
                            if (_hintObj == null)
                            {
                                _hintObj = UnityEngine.Object.Instantiate((GameObject) ResourcesHelper.Load("TV/Hint"),
                                    _scrollRect.viewport, false);
                                _hintText = _hintObj.transform.Find("hint").GetComponent<Text>();
                            }

                            _hintText.text = "目前没有卡带";
                            _hintObj.SetActive(true);
                            // Leaves the switch before any list is assigned, so only the hint is
                            // shown when Init follows Close.
                            break;
                        }
                    }
                    else
                    {
                        if (_hintObj == null)
                        {
                            _hintObj = UnityEngine.Object.Instantiate((GameObject) ResourcesHelper.Load("TV/Hint"),
                                _scrollRect.viewport, false);
                            _hintText = _hintObj.transform.Find("hint").GetComponent<Text>();
                        }

                        _hintText.text = "没有小霸王";
                        _hintObj.SetActive(true);
                        break;
                    }


                    if (_miniGameContent == null)
                    {
                        _miniGameContent = UnityEngine.Object.Instantiate((GameObject) ResourcesHelper.Load("TV/MiniGameContent"),
                            _scrollRect.viewport, false).transform as RectTransform;

                        foreach (Transform child in _miniGameContent)
                        {
                            EventTriggerListener.Get(child.gameObject).onDown = delegate(GameObject obj)
                            {
                                UnitySingleton<AudioManager>.Instance.PlayEffectAudio("电视按键");
                                _isExit = false;
                                child.GetComponent<Image>().color = Color.white;
                            };
                            EventTriggerListener.Get(child.gameObject).onExit = delegate(GameObject obj) { _isExit = true; };
                            EventTriggerListener.Get(child.gameObject).onUp = delegate(GameObject obj)
                            {
                                child.GetComponent<Image>().color = Color.clear;

                                if (_isExit) return;

                                // The TV is closed before the Tetris menu form is shown.
                                _tvPanel.CloseAndTetris();
                                UIManager.GetInstance().ShowUIForms("TetrisMenuPanel");
                            };
                        }
                    }

                    _scrollRect.content = _miniGameContent;

                    break;
            }

            // Reactivates a reused list that Close deactivated.
            if (_scrollRect.content != null)
            {
                _scrollRect.content.gameObject.SetActive(true);
            }

            _programListObj.SetActive(true);
        }

        public void Close()
        {
            // Stops any open news first, so closing the list also ends playback.
            _tvPanel.CloseNews();

            if (_hintObj != null)
            {
                _hintObj.SetActive(false);
            }
            
            if (_scrollRect.content != null)
            {
                // The list is only deactivated and detached, not destroyed, so _newsContent and
                // _miniGameContent stay valid for the next Init.
                _scrollRect.content.gameObject.SetActive(false);
                _scrollRect.content = null;
            }
            
            _channelText.text = string.Empty;
            _programListObj.SetActive(false); 
        }
    }
}
