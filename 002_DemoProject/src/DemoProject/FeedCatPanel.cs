/*
 * Runs the UI panel for a feeding mini game: a three-second countdown, a button that fires food
 * through the Ammunition component, counting hits and misses, pause, and restart. Display finds
 * the Ammunition object and hides room objects, and Close brings them back. Ammunition calls
 * hitTheTarget or Miss when the fired food enters a named collider. This panel then drives the cat
 * animator through OnTargetAnimator with a rising difficulty counter. Filling the slider to
 * feedDegreeMax adds one to a PlayerPrefs counter, which stops rising at ten.
 */
using UnityEngine;
using BRARILIO;
using UnityEngine.UI;
using MiniGame;
using RoomUnit;

namespace DemoProject
{
    public class FeedCatPanel : BaseUIForm
    {
        public GameObject button;
        public Slider FeedDegreeSlider;
        /// <summary>
        /// Hits in the current slider round; it goes back to 0 on reaching feedDegreeMax and on
        /// restart.
        /// </summary>
        public float feedDegree;
        public float feedDegreeMax = 10;//滑动条需要滑动的次数(需要随动画状态难强进行修改)
        /// <summary>
        /// Display fills this with GameObject.Find results and Close reactivates them, so Close
        /// depends on Display having run first.
        /// </summary>
        private GameObject[] HiddenItems = new GameObject[4];

        /// <summary>
        /// The count of active entries is the remaining lives: Miss switches them off from the end,
        /// and an inactive entry 0 means no lives are left.
        /// </summary>
        public GameObject[] LifeObjects;//生命值
        public GameObject GameOver;//游戏结束页面

        /// <summary>
        /// time is the countdown in seconds. While CountDownBool is false, Update holds it at 3, so
        /// each new countdown starts from three.
        /// </summary>
        float time = 3;
        bool CountDownBool = true;
        public Text Text;//倒计时数字
        private int difficulty;//游戏难度

        Ammunition _ammunition;

        /// <summary>
        /// After a hit, this blocks firing and delays restarting the cat animation by HitWaitTime
        /// seconds.
        /// </summary>
        private bool HitWaitBool;//撸猫等待时间
        private float HitWaitTime = 0.5f;//撸猫等待时间

        private int level;
        public Text levelText;
        public Text buttonText;

        public GameObject texiao;//滑动条的特效

        public GameObject panel;//游戏介绍的面板

        public Text gameOverText;

        /// <summary>
        /// The number of times the persisted counter rose this session; it is shown in the result
        /// text and reset on restart.
        /// </summary>
        private int degree;//每一次游戏迫使猫咪被撸的次数

        private void Awake()
        {
            CurrentUIType.UIForms_Type = UIFormType.PopUp;
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;
        }

        private void Start()
        {
            EventTriggerListener.Get(button).onDown = OnButtonDown;
            EventTriggerListener.Get(button).onUp = OnButtonUP;
            FeedDegreeSlider.maxValue = feedDegreeMax;
            FeedDegreeSlider.value = feedDegree;
            GameOver.SetActive(false);
        }

        /// <summary>
        /// 倒计时
        /// </summary>
        void Update()
        {
            // Text shows 3 above 2 seconds, 2 between 1 and 2, and 1 below 1; at exactly 1 or 2
            // the previous digit stays. Clearing Text when time runs out is also what lets
            // OnButtonDown fire.
            if (CountDownBool)
            {
                // Footsteps are forced off on every frame of the countdown.
                _ammunition.CatFootstep(false);
                if (time > 2)
                {
                    Text.text = "3"; //赋值
                }
                if (time > 1&&time < 2)
                {
                    Text.text = "2"; //赋值
                }
                if (time < 1)
                {
                    Text.text = "1"; //赋值
                }
                if (time > 0)
                {
                    time -= Time.deltaTime;
                }
                else
                {
                    Text.text = string.Empty;
                    difficulty = 1;
                    // The first round starts the cat animator at difficulty 1.
                    _ammunition.OnTargetAnimator(difficulty);
                    CountDownBool = false;
                    _ammunition.CatFootstep(true);
                }
            }
            else
            {
                time = 3;
            }
            // When the wait ends, the animator restarts with the difficulty that hitTheTarget
            // already raised, which also unfreezes the speed 0 that Ammunition set on the hit.
            if (HitWaitBool)
            {
                if (HitWaitTime> 0)
                {
                    HitWaitTime -= Time.deltaTime;
                }
                else
                {
                    _ammunition.OnTargetAnimator(difficulty);
                    HitWaitBool = false;
                    _ammunition.CatFootstep(true);
                }
            }
        }

        /// <summary>
        /// 击中目标计数
        /// </summary>
        public void hitTheTarget()
        {
            // Switching texiao off before on makes it activate again on every hit, even if it is
            // still showing.
            texiao.SetActive(false);
            feedDegree += 1;
            FeedDegreeSlider.value = feedDegree;
            // Difficulty climbs by one per hit, and OnTargetAnimator folds it into 1..5 up to 20.
            // For example, the seventh hit after the start makes difficulty 8, which plays anim 3.
            difficulty += 1;
            texiao.SetActive(true);
            levelText.text = (feedDegree + 1).ToString();
            HitWaitTime = 0.5f;
            HitWaitBool = true;
            _ammunition.CatFootstep(false);
            // Exact float equality holds only because feedDegree steps by 1 from 0 and
            // feedDegreeMax holds a whole number (10 by default).
            if(feedDegree == feedDegreeMax)
            {
                Debug.Log("撸猫次数增加");
                feedDegree = 0;
                levelText.text = (feedDegree+1).ToString();
                // The saved counter rises only while below 10, so it stops at 10, and degree
                // counts only the increments that actually happened.
                if (PlayerPrefs.GetInt("RolledCatNumber") < 10)
                {
                    degree += 1;
                    PlayerPrefs.SetInt("RolledCatNumber", PlayerPrefs.GetInt("RolledCatNumber") + 1);
                }
            }
            
        }

        /// <summary>
        /// 没有命中目标计数
        /// </summary>
        public void Miss()
        {
            // With three lives, the first miss turns off index 2, the next turns off index 1, and
            // the third turns off index 0. The fourth miss takes the else branch and ends the
            // game.
            if (LifeObjects[0].activeInHierarchy)
            {
                for (int i =LifeObjects.Length-1;i>=0;i--)
                {
                    if (LifeObjects[i].activeInHierarchy)
                    {
                        LifeObjects[i].SetActive(false);
                        return;
                    }
                }
            }
            else
            {
                Debug.Log("游戏结束");
                // Setting anim to 0 and resetting difficulty stops the cat's pattern. GameOver is
                // reused as the retry screen.
                _ammunition.OnTargetAnimator(0);
                difficulty = 0;
                GameOver.SetActive(true);
                buttonText.text = "再来一次";
                gameOverText.text = "游戏结束";
            }
        }

        /// <summary>
        /// 暂停
        /// </summary>
        public void Pause()
        {
            // Pausing is ignored during the countdown.
            if (CountDownBool)
            {
                return;
            }
            Debug.Log("游戏暂停");
            gameOverText.text = "游戏暂停";
            // A timeScale of 0 halts every deltaTime-driven timer and the food's movement.
            // InOneTime later tells a pause from a game over by checking this value.
            Time.timeScale = 0;
            GameOver.SetActive(true);
            buttonText.text = "继续";
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");
            _ammunition.CatFootstep(false);
        }

        /// <summary>
        /// 暂停结束按键继续
        /// </summary>
        public void OnClickContinue()
        {
            Debug.Log("游戏继续");
            // This restores time and footsteps; it leaves the GameOver panel as it is.
            Time.timeScale = 1;
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");
            _ammunition.CatFootstep(true);
        }

        /// <summary>
        /// 生命值恢复
        /// </summary>
        public void InOneTime()
        {
            // This serves both as resume and as restart, and Display also calls it to start a
            // round.
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");
            _ammunition.CatFootstep(true);
            // A timeScale of 0 means the shared panel is showing for a pause, so the method only
            // resumes.
            if (Time.timeScale == 0)
            {
                Time.timeScale = 1;
                GameOver.SetActive(false);
            }
            else
            {
                // The result text is written before the panel hides, so it is what the panel shows
                // the next time it opens.
                if (degree > 0)
                {
                    gameOverText.text = "恭喜获得“撸猫”：" + degree + "次";
                }
                else
                {
                    gameOverText.text = "游戏结束";
                }
                GameOver.SetActive(false);
                for (int i = 0; i < LifeObjects.Length; i++)
                {
                    if (!LifeObjects[i].activeInHierarchy)
                    {
                        Debug.Log(i);
                        LifeObjects[i].SetActive(true);
                    }
                }
                feedDegree = 0;
                FeedDegreeSlider.maxValue = feedDegreeMax;
                FeedDegreeSlider.value = feedDegree;
                levelText.text = (feedDegree + 1).ToString();
                // Setting CountDownBool to true makes Update run a fresh three-second countdown,
                // because time has been held at 3.
                CountDownBool = true;
                degree = 0;
            }
        }

        private void OnButtonDown(GameObject go)
        {
            // Firing needs no overlay, a finished countdown (empty Text) and no pending hit wait.
            // Ammunition.Launch also ignores presses while food is in flight.
            if(GameOver.activeInHierarchy)
            {
                return;
            }
            else
            {
                if (Text.text != string.Empty)
                {
                    return;
                }
                if(HitWaitBool)
                {
                    return;
                }
                if (go == button)
                {
                    _ammunition.Launch();
                    UnitySingleton<AudioManager>.Instance.PlayEffectAudio("发射猫粮");
                }
            }
        }

        private void OnButtonUP(GameObject go)
        {

        }

        public void Close()
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");

            //恢复游戏的默认速度
            Time.timeScale = 1;
            for (int i = 0; i < HiddenItems.Length; i++)
            {
                HiddenItems[i].SetActive(true);
            }
            // After the form closes, the Ammunition is destroyed and its reference cleared, so the
            // next Display looks it up again.
            CloseUIForm();            
            _ammunition.Destory();
            _ammunition = null;
            UnitySingleton<AudioManager>.Instance.RePlayBgmAudio("BGM", true);
            EventManager.Instance.DispatchEvent("coquetrySound", unitEvent.SetValue(false));
            DispatchEvent(true);
        }

        public override void Display()
        {
            base.Display();
            DispatchEvent(false);
            EventManager.Instance.DispatchEvent("coquetryNoSound", unitEvent.SetValue(true));
            EventManager.Instance.DispatchEvent("miniGame", new UnitEventClass<string>().SetValue("Ammunition"));
            // The lookup runs only when the reference is null, which is the case on the first
            // Display and after Close.
            if (_ammunition == null)
            {
                _ammunition = GameObject.Find("GameManager/MiniGame/Ammunition(Clone)").GetComponent<Ammunition>();
            }
            HiddenItems[0] = GameObject.Find("Room");
            HiddenItems[1] = GameObject.Find("Collider2D");
            HiddenItems[2] = GameObject.Find("Canvas(Clone)/Fixed/FixedForm(Clone)");
            HiddenItems[3] = GameObject.Find("Canvas(Clone)/Fixed/Menu Panel(Clone)");
            texiao.SetActive(false);
            degree = 0;
            for (int i =0;i< HiddenItems.Length; i++)
            {
                HiddenItems[i].SetActive(false);
            }
            // Only the key's presence matters, because panelTutorial stores an empty string. A
            // returning player starts at once, while a first-time player waits on the intro panel
            // with the countdown held.
            if (PlayerPrefs.HasKey("FeedCatPanel_Tutorial"))
            {
                InOneTime();
                panel.SetActive(false);
            }
            else
            {
                CountDownBool = false;
                panel.SetActive(true);
            }
            UnitySingleton<AudioManager>.Instance.StopBgmAudio();
        }

        public override void Hiding()
        {
            base.Hiding();
        }

        public void panelTutorial()
        {
            panel.SetActive(false);
            InOneTime();
            // Saving the key makes later Display calls skip the intro.
            PlayerPrefs.SetString("FeedCatPanel_Tutorial", string.Empty);
        }
    }
}
