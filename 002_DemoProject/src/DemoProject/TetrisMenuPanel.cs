/*
 * Tetris start menu form: it pops up over the TV and shows the saved high score each time it is
 * displayed. It swaps itself for either TetrisPanel with the game music or TVPanel with the normal
 * background music.
 */
using UnityEngine;
using UnityEngine.UI;
using BRARILIO;
namespace DemoProject
{
    public class TetrisMenuPanel : BaseUIForm
    {
        public Text hiScoreText;//最高分数的文本
        void Awake()
        {
            CurrentUIType.UIForms_Type = UIFormType.PopUp;               // 弹出窗体
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;
        }

        void Start()
        {
            // If the panel stretches with its parent, this trims 200 units off its height and
            // moves its centre down 100, so the top edge drops by 200 while the bottom stays put.
            if (StartProject.iPhoneX)
            {
                RectTransform rectTransform = this.transform as RectTransform;
                rectTransform.sizeDelta = new Vector2(0, -200);
                rectTransform.anchoredPosition = new Vector2(0, -100);   //通过这样设置让俄罗斯方块适配齐刘海屏手机
            }
            HIScore();   //最高分显示
        }

        void Update()
        { 
 
        }

        public void OpenTetris()                                //电视开启游戏
        {
           
            UnitySingleton<AudioManager>.Instance.PlayBgmAudio("俄罗斯方块-bgm", true);
            // The menu closes itself before opening the game form.
            CloseUIForm();
            OpenUIForm("TetrisPanel");
        }

        public void Close()                                     //关闭俄罗斯方块    
        {
            UnitySingleton<AudioManager>.Instance.PlayBgmAudio("BGM", true);
            CloseUIForm();
            OpenUIForm("TVPanel");
        }

        /// <summary>
        /// The score is stored as a string; when no key exists yet it is seeded with "0" so later
        /// reads find one.
        /// </summary>
        void HIScore()
        {
            // 检查是值否被保存过
            if (PlayerPrefs.HasKey("HiScore"))
            {
                //最高得分显示
                hiScoreText.text = PlayerPrefs.GetString("HiScore");
            }
            else { //没有进行分数保存，则设为0
                PlayerPrefs.SetString("HiScore", "0"); 
                hiScoreText.text = "0";
            }

        }
        public override void Display()
        {
            base.Display();                                //俄罗斯方块选关初始化
            DispatchEvent(false);                          //主菜单罪犯不可见
            Singleton<EventManager>.Instance.DispatchEvent("coquetryNoSound", unitEvent.SetValue(true));
            Singleton<EventManager>.Instance.DispatchEvent("correlation", null);
            HIScore();
        }
        public override void Hiding()
        {
            base.Hiding();
        }
    }
}
