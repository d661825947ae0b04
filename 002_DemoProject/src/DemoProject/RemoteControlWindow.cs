/*
 * Builds the TV remote-control window from a prefab under the TVPanel and drives its navigation
 * with a stack of undo actions. Opening the window pushes an action that hides it and reshows the
 * remote image. Each channel press shows a snow screen, then a ProgramList, and pushes an action
 * that returns to the channel buttons. The back button pops and runs the newest action, and the
 * close button empties the stack before hiding the window and closing the panel. ChannelEvent and
 * the pushed actions share the bg image and the lazily made ProgramList.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace DemoProject
{
    public class RemoteControlWindow
    {
        private TVPanel _tvPanel;
        
        private GameObject _remoteControlWindow;
        private GameObject _channelButtonsObj;
        
        private Image _bg;
        private Sprite _snowScreen;
        private Color _color;

        private ProgramList _programListObj;
        
        /// <summary>
        /// The most recent step is undone first. For example, opening the window and then picking a
        /// channel leaves two entries, so pressing back once returns to the buttons and pressing it
        /// again hides the window.
        /// </summary>
        private readonly Stack<Action> _actionsStack=new Stack<Action>();

        public RemoteControlWindow(TVPanel tvPanel)
        {
            _tvPanel = tvPanel;
            _remoteControlWindow = GameObject.Instantiate((GameObject)ResourcesHelper.Load("TV/RemoteControlWindow")
                , _tvPanel.transform, false);
            _channelButtonsObj = _remoteControlWindow.transform.Find("channelButton").gameObject;
            
            _bg = _remoteControlWindow.transform.Find("bg").GetComponent<Image>();
            _color = _bg.color;
            
            foreach (Transform child in _channelButtonsObj.transform)
            {
                child.GetComponent<Button>().onClick.AddListener(() => {
                    UnitySingleton<AudioManager>.Instance.PlayEffectAudio(AudioType.TVBUTTON);
                    // The button's GameObject name is the channel key passed on to
                    // ProgramList.Init.
                    ChannelEvent(child.name);
                    PushAction(() =>
                    {
                        if(_programListObj!=null)
                            _programListObj.Close();
                        _bg.gameObject.SetActive(false);
                        _bg.color = Color.clear;
                        _channelButtonsObj.SetActive(true);
                    });
                });
            }
            
            _remoteControlWindow.transform.Find("break").GetComponent<Button>().onClick.AddListener(() =>
            {
                UnitySingleton<AudioManager>.Instance.PlayEffectAudio(AudioType.TVBUTTON);
                PopAction();
            });
            
            _remoteControlWindow.transform.Find("close").GetComponent<Button>().onClick.AddListener(() =>
            {
                UnitySingleton<AudioManager>.Instance.PlayEffectAudio(AudioType.TVCLOSE);
                // Cleared so actions from this session cannot run after the panel reopens.
                _actionsStack.Clear();
                WindowActive(false);
                _tvPanel.ClosePanel();
            });
        }

        public void PushAction(Action action)
        {
            _actionsStack.Push(action);
        }

        public void PopAction()
        {
            if(_actionsStack.Count>0)
                _actionsStack.Pop()();
        }

        public void WindowActive(bool isActive)
        {
            _remoteControlWindow.SetActive(isActive);
            if (!isActive)
            {
                _bg.gameObject.SetActive(false); 
                _bg.color = Color.clear;
                _channelButtonsObj.SetActive(true); 
                if(_programListObj!=null)
                    _programListObj.Close();
            }
            else
            {
                // Pushed on every opening; back pops it and close clears it, so entries do not
                // pile up across openings.
                PushAction(() =>
                {
                    WindowActive(false);
                    _tvPanel.RemoteControlImage.gameObject.SetActive(true);
                });
            }
        }

        private async void ChannelEvent(string channelName)
        {
            if (_snowScreen == null)
            {
                _snowScreen = (Sprite)ResourcesHelper.Load("TV/SnowScreen",typeof(Sprite));
                _bg.sprite = _snowScreen;
            }
            _bg.color = Color.white;
            _bg.gameObject.SetActive(true);
            _channelButtonsObj.SetActive(false);
            await Task.Delay(300);

            // If back or close hid bg during the 300 ms delay, the program list is not opened over
            // the channel buttons.
            if (!_bg.gameObject.activeSelf) return;
            _bg.color = Color.black;
            if (_programListObj == null)
                _programListObj = new ProgramList(_tvPanel, _remoteControlWindow.transform);
            _programListObj.Init(channelName);
        }
    }
}
