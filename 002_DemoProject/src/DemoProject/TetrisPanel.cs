/*
 * Runs the Tetris screen: on Display it hides five named scene objects, instantiates a fresh board
 * from TetrisPrefab and spawns the first piece. Update then mirrors the static score, speed and
 * next-piece index into the UI every frame. The button handlers pause through Time.timeScale,
 * restart by replacing the board, resume, or return to the menu, which restores the hidden
 * objects. Score and speed are static strings, and setting tetrisBoool to false makes Update open
 * the game-over pop-up once.
 */
using BRARILIO;
using UnityEngine;
using UnityEngine.UI;

namespace DemoProject
{
    public class TetrisPanel:BaseUIForm
    {
        /// <summary>
        /// Filled by Display and reactivated by TheEndOfTheReset, so BtnReturnMenu must only run
        /// after Display.
        /// </summary>
        private GameObject[] TemporaryClosureOfs = new GameObject[5];//暂时关闭的罪犯
        private GameObject TetrisGameObject;//游戏中的俄罗斯方块
        public  GameObject TetrisPrefab;//俄罗斯方块预制体

        private float deleteTime = 0.2f;       //删除的冷却时间
        /// <summary>
        /// Score kept as a decimal string; BtnGameOver parses it with int.Parse, so it must hold
        /// digits only.
        /// </summary>
        public static string tetrisScore;      //分数
        public Text[] TetrisTexts;             //UI显示文本
        public static string tetrisSpeed;      //速度
        public GameObject EndOfPopUps;         //Game Over弹窗
        public GameObject TetrisMenu;          //按键面板

        public GameObject[] TetrisObjButtons;  //选择发出什么游戏的按钮
        public Sprite[] NextSprites;           //下一个将出现的俄罗斯方块
        public Image NextImage;                //方块存放的组件
        public static bool canSpawnNext;       //阻止玩家没有关闭游戏就乱点

        void Awake()
        {
            CurrentUIType.UIForms_Type = UIFormType.PopUp;               // 弹出窗体
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;//半透明度
        }

        void Start()
        {
            if (StartProject.iPhoneX)
            {
                RectTransform rectTransform = this.transform as RectTransform;
                rectTransform.sizeDelta = new Vector2(0, -200);
                rectTransform.anchoredPosition=new Vector2(0,-100);   //通过这样设置让俄罗斯方块适配齐刘海屏手机
            }
        }

        void Update()
        {
            // TetrisTexts must have indices 0 to 2: the score, the speed, and the score copy on
            // the game-over pop-up.
            TetrisTexts[0].text = tetrisScore;            //得分面板显示
            TetrisTexts[1].text = tetrisSpeed;            //速度面板显示
            TetrisTexts[2].text = tetrisScore;            //GameOver面板显示得分

            // A speed outside "1" to "5" leaves the previous colour unchanged.
            switch (tetrisSpeed)
            {
                  case "1":                               //不同的速度，速度文本的颜色不同
                    TetrisTexts[1].color = new Color(0, 1, 0, 1);
                break;

                case "2":
                    TetrisTexts[1].color = new Color(0, 0, 1, 1);
                    break;

                case "3":
                    TetrisTexts[1].color = new Color(0, 1, 0, 1);
                    break;

                case "4":
                    TetrisTexts[1].color = new Color(1, 0, 0, 1);
                    break;

                case "5":
                    TetrisTexts[1].color = new Color(1, 0, 0, 1);
                    break;

            }
            // TetrisNext indexes NextSprites directly, so the array needs an entry for every value
            // it can take, at least 0 to 5 after BtnOnceMore.
            NextImage.sprite = NextSprites[SpawnTetromino.TetrisNext]; 

            // tetrisBoool starts true; once it is set false, this opens the pop-up and sets the
            // flag back to true so the pop-up is not reopened every frame.
            if (tetrisBoool==false&&this.EndOfPopUps.activeInHierarchy==false)//当游戏Over后的弹窗显示出来
            {
                EndOfPopUps.SetActive(true);
                tetrisBoool = true;             
            }
        }
        public void BtnGameOver()                              //Game Over按键面板点击后发送的消息
        {
            TetrisMenu.SetActive(true);                        //打开按键面板
            TetrisObjButtons[1].SetActive(true);               //选择性打开继续游戏按钮
            
            TetrisObjButtons[2].SetActive(false);              //选择性关闭重新游戏按钮

            // A score of "0" sends nothing, so only games that earned points report.
            if (int.Parse(tetrisScore) > 0)                    //当得到的分数在0分以上，发送消息
            {
                this.SendMessage("AccomplishmentMoney", "ACCOMPLISHMENT_MONEY", tetrisScore);
            }

            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("俄罗斯方块-GAMEOVER");
        }

        public void BtnPause()
        {
            TetrisMenu.SetActive(true);                        //按键面板开启
            TetrisObjButtons[1].SetActive(false);              //选择性关闭继续游戏按钮 
            TetrisObjButtons[2].SetActive(true);               //选择性开启重新游戏按钮  
            // timeScale 0 freezes anything driven by scaled time until a handler sets it back to
            // 1.
            Time.timeScale = 0;                                //时间时间设置为0，执行暂停游戏的效果
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("俄罗斯方块暂停");               
        }

        public void BtnReturnMenu()                            //当面板的返回菜单点击后
        {
            TheEndOfTheReset();                                //启动玩游戏之前的罪犯
            CloseUIForm();

            tetrisScore = "0";
            tetrisSpeed = "1";                                 //分数设置为0，速度设置为1
           
            OpenUIForm("TetrisMenuPanel");                     //打开俄罗斯选关界面
            // Needed because BtnPause left timeScale at 0; without it the next game would start
            // frozen.
            Time.timeScale = 1;                                //时间恢复为1
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("俄罗斯方块-变形");
            canSpawnNext = true;                               //下个方块可以生成
        }

        public void BtnOnceMore()                              //当面板的重新游戏按键点击后
        {
            if (this.EndOfPopUps.activeInHierarchy == true)    //Gameover弹窗有打开则选择性关闭
            {
                EndOfPopUps.SetActive(false);
            }
            TetrisMenu.SetActive(false);                       //菜单面板关闭
            Time.timeScale = 1;                                // play again is also on the pause menu, where time stands still
            tetrisScore = "0";
            tetrisSpeed = "1";                                 //得分设置为0，速度设置为1
            // The old board goes at the end of the frame, after Initialization has made the new one.
            Destroy(TetrisGameObject);                          //删除原先俄罗斯方块，实例化一个新的俄罗斯方块
            Initialization();
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("俄罗斯方块-变形");
            // Random.Range with int arguments excludes the upper bound, so the next-piece index is
            // 0 to 5.
            SpawnTetromino.TetrisNext = Random.Range(0, 6);    //实例化第一个俄罗斯方块后会实例化随机俄罗斯方块
        }
        public void BtnContinueGame()                          //当面板继续游戏按钮点击后
        {
            if (this.EndOfPopUps.activeInHierarchy == true)    //Gameover弹窗活跃则选择性关闭
            {
                EndOfPopUps.SetActive(false);
            }
            TetrisMenu.SetActive(false);                       //按键面板的关闭
            Time.timeScale = 1;
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("俄罗斯方块-变形");
        }



        public override void Display()                         //初始化
        {
            base.Display();
            DispatchEvent(false);                              //主菜单的罪犯都设置不可见
            Singleton<EventManager>.Instance.DispatchEvent("coquetrySound", unitEvent.SetValue(true));       
            Initialization();//实例化俄罗斯方块

            // GameObject.Find only returns active objects, so each path must resolve when Display
            // runs; the loop below calls SetActive on every slot.
            TemporaryClosureOfs[0] = GameObject.Find("GameManager/Room");
            TemporaryClosureOfs[1] = GameObject.Find("GameManager/Collider2D");
            TemporaryClosureOfs[2] = GameObject.Find("GameManager/UnitManager");
            TemporaryClosureOfs[3] = GameObject.Find("Canvas(Clone)/Fixed/FixedForm(Clone)");
            TemporaryClosureOfs[4] = GameObject.Find("Canvas(Clone)/Fixed/Menu Panel(Clone)");     //找到罪犯并储存

            for (int i = 0; i < TemporaryClosureOfs.Length; i++)
            {
                TemporaryClosureOfs[i].SetActive(false);       //罪犯全都不可见
            }
        }

        void Initialization()
        {
            // The board is placed at the prefab's own position and rotation with no parent, so it
            // lives at the scene root rather than under this form.
            TetrisGameObject= Instantiate(TetrisPrefab, TetrisPrefab.transform.position, TetrisPrefab.transform.rotation);//实例化俄罗斯方块与初始化分数和速度
            tetrisScore = "0";
            tetrisSpeed = "1";
            // Both pop-ups start hidden so a restart from the game-over or pause menu returns
            // straight to play.
            EndOfPopUps.SetActive(false);
            TetrisMenu.SetActive(false);
            // The board just created spawns the piece; on play again the old board stays until
            // the end of the frame.
            TetrisGameObject.GetComponentInChildren<SpawnTetromino>().NewTetromino();
        }
        /// <summary>
        /// Static flag watched by Update; writing false triggers the game-over pop-up.
        /// </summary>
        public static bool tetrisBoool = true;
        private void TheEndOfTheReset()                       //玩完后释放罪犯
        {
            // Destroying the board ends the current game before the hidden scene objects are shown
            // again.
            Destroy(TetrisGameObject);                        //销毁俄罗斯方块
            for (int i = 0; i < TemporaryClosureOfs.Length; i++)
            {
                TemporaryClosureOfs[i].SetActive(true);        //罪犯全都可见
            }
        }
        public override void Hiding()
        {
            base.Hiding();
           
        }
    }
}
