/*
 * Runs the TV pop-up form: it sets its UI type in Awake, wires the remote-control icon, and
 * creates the RemoteControlWindow and ChannelNews only on first use. Clicking the icon hides it
 * and shows the remote window, which later calls ClosePanel to restore the icon and notify
 * listeners through EventManager. Once news exists, Update ticks it each frame. NewsWindow and
 * CloseNews toggle CatHelper.IsPalySound around it.
 */
using BRARILIO;
using UnityEngine;
using UnityEngine.UI;

namespace DemoProject
{
    public class TVPanel:BaseUIForm
    {
        public Image RemoteControlImage { get; private set; }        
        private GameObject _snow;
        
        private ChannelNews _news;
        private RemoteControlWindow _remoteControlWindow;
        private Transform _remoteControl;
        private GameObject _remoteContrBottom;
        private bool _isExit;

        private void Awake()
        {
            CurrentUIType.UIForms_Type = UIFormType.PopUp;
            CurrentUIType.UIForms_ShowMode=UIFormShowMode.ReverseChange;
            CurrentUIType.UIForm_LucencyType=UIFormLucenyType.Lucency;
            _snow = transform.Find("Frames").gameObject;

            _remoteControl = transform.Find("RemoteControl");
            _remoteContrBottom = transform.Find("RemoteControlBottom").gameObject;
            RemoteControlImage=_remoteControl.GetComponent<Image>();

            // Down shows the pressed bottom image and up hides it; _isExit records whether the
            // pointer left the icon between the two.
            EventTriggerListener.Get(_remoteControl.gameObject).onDown = (obj) =>
            {
                _isExit = false;
                _remoteContrBottom.SetActive(true);
            };
            EventTriggerListener.Get(_remoteControl.gameObject).onExit = (obj) =>
            {
                _isExit = true;
            };
            EventTriggerListener.Get(_remoteControl.gameObject).onUp = (obj) =>
            {
                _remoteContrBottom.SetActive(false);
                if (_isExit)return;
            };
            _remoteControl.GetComponent<Button>().onClick.AddListener(() =>
            {
                UnitySingleton<AudioManager>.Instance.PlayEffectAudio(AudioType.TVBUTTON);
                // The icon is hidden while the window is open; the window's undo action or
                // ClosePanel makes it visible again.
                _remoteControl.gameObject.SetActive(false);
                if (_remoteControlWindow==null)
                    _remoteControlWindow=new RemoteControlWindow(this);
                _remoteControlWindow.WindowActive(true);
                // Moves the icon to the end of the sibling list so it draws above the newly
                // instantiated window.
                _remoteControl.SetAsLastSibling();
            });
        }

        private void Update()
        {
            if(_news!=null)
                _news.Update();
        }

        public void NewsWindow(string newsTitle,string objName,string dbName)
        {
            if(_news==null)
                _news = new ChannelNews(this);
            CatHelper.IsPalySound = false;
            Singleton<EventManager>.Instance.DispatchEvent("correlation", null);
            _news.InitNewsContent(newsTitle,objName, dbName);
            _news.OpenNews();
        }

        public void CloseNews()
        {
            if(_news!=null)
                _news.CloseNews();
            CatHelper.IsPalySound = true;
        }

        public void FramesChange()
        {
            _snow.SetActive(true);
        }

        /// <summary>
        /// Needs the remote window to exist, which happens only after the icon has been clicked
        /// once.
        /// </summary>
        public void BreadButtonAction()
        {
            _remoteControlWindow.PopAction();
        }

        public void CloseAndTetris()
        {
            CloseUIForm();
        }
        
        public void ClosePanel()
        {
            CloseUIForm();
            _remoteControl.gameObject.SetActive(true);
            // Display dispatches coquetrySound with true and this dispatches it with false, so
            // listeners see one pair per open and close.
            Singleton<EventManager>.Instance.DispatchEvent("openTV",null);
            DispatchEvent(true);
            Singleton<EventManager>.Instance.DispatchEvent("coquetrySound", unitEvent.SetValue(false));
        }
        
        public override void Display()
        {
            base.Display();
            DispatchEvent(false);
            Singleton<EventManager>.Instance.DispatchEvent("coquetrySound", unitEvent.SetValue(true));
        }
    }
}
