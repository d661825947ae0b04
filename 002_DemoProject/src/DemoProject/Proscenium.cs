/*
 * Drives a crime-scene investigation screen built on BaseUIForm: Display spawns the Riddle prefab,
 * starts a StageManager, then resets lighting, the character panel and the help panel. Button
 * handlers show suspect profiles, flip the light/dark scene animation, page through profile
 * animation and raise a static camera-return flag, while Update mirrors
 * RayCamera.encompassmentBool onto the return button. The last profile opened is kept in record,
 * and EndStage turns it into a suspect name, ends the stage and hands the choice to the
 * StoryWindow form.
 */
using UnityEngine;
using BRARILIO;
using UnityEngine.UI;

namespace DemoProject
{
    public class Proscenium : BaseUIForm
    {
        public static bool characterInformationBool = true;  //角色信息相关的动画的确认标记

        public Animator characterInvestigationAnim; //角色信息动画窗口的动画

        public Animator sceneAnim;  //亮暗变化的动画

        public GameObject characterInformationObj; //角色信息面板

        public Sprite[] figures;

        public Image FigureImage; //角色信息头像所在UI

        public Text introduce; //角色信息详细介绍

        public Text figureText; //角色信息角色介绍

        public Image[] Anim_Images;

        /// <summary>
        /// Index into Anim_Images of the last portrait highlighted; it starts at 0 and is reused by
        /// CloseCharacterInfromation and EndStage.
        /// </summary>
        int record;

        public static bool backtrack=false;

        /// <summary>
        /// Only assigned in Display, so EndStage depends on Display having run first.
        /// </summary>
        StageManager stageManager;

        public GameObject cameraReturn;//返回镜头位置

        public Image logo;

        public Image name;

        public GameObject hint;

        public GameObject btn;

        void Awake()
        {
            CurrentUIType.UIForms_Type = UIFormType.PopUp;
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.HideOther;
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;
        }

        void Start()
        {
            characterInformationObj.SetActive(false);
            cameraReturn.SetActive(false);
            hint.SetActive(false);
            AudioManager.Instance.PlayBgmAudio("案发现场BGM", true);
        }

        void Update()
        {
            // Reading activeSelf first means SetActive is called only when the visible state
            // differs from the RayCamera flag.
            if(RayCamera.encompassmentBool)
            {
                if(cameraReturn.activeSelf == false)
                {
                    cameraReturn.SetActive(true);
                }
            }
            else
            {
                if(cameraReturn.activeSelf == true)
                {
                    cameraReturn.SetActive(false);
                }
            }
        }

        //点击头像
        public void CharacterInformation(int Value)
        {
            // Puts figures[18] back on the previously recorded portrait before a new one is
            // marked, so only one slot holds figures[17] at a time.
            Anim_Images[record].sprite = figures[18];
            AudioManager.Instance.PlayEffectAudio("其他UI点击声");
            characterInformationBool = false;
            characterInformationObj.SetActive(true);
            // Values 7 and 2 take fixed head images; any other Value uses figures[Value-1]. Value
            // must be at least 1 and within Anim_Images, e.g. Value 3 shows figures[2], marks
            // Anim_Images[2] and sets record to 2.
            if(Value == 7)
            {
                FigureImage.sprite = figures[1];
            }
            else if(Value == 2)
            {
                FigureImage.sprite = figures[16];
            }
            else
            {
                FigureImage.sprite = figures[Value-1];
            }
            Anim_Images[Value-1].sprite = figures[17];
            record = (Value-1); 
            // Font size and button visibility are reset here because case 2/7 lowers the font to
            // 33 and hides btn; without the reset those changes would carry over to the next
            // profile.
            introduce.fontSize = 38;
            btn.gameObject.SetActive(true);
            switch(Value)
            {
                case 1:
                    name.sprite = figures[13];
                    introduce.text = "烂苹果剧团演员";
                    figureText.text = "目击人之一，剧团原台柱，名声一直高过女主角；在《黑天鹅之死》迅速蹿红后，台柱的地位被受害人取而代之。剧中女主角最后演出的场所的酒保扮演者，角色戏份极少；与受害人台下关系不和，私下同事对其评价也褒贬不一；性格内向。案发时和受害人一起在舞台上，两人无任何肢体接触。";
                    break;
                // Value 7 falls into the same case as 2, but record becomes 6, which matches no
                // case in EndStage and leaves the chosen name empty.
                case 7:
                case 2:
                    btn.gameObject.SetActive(false);
                    name.sprite = figures[11];
                    introduce.fontSize = 33;
                    introduce.text = "烂苹果剧团台柱";
                    figureText.text = "受害人，《黑天鹅之死》主演。剧本讲述美丽但贫寒的女主被卖到有钱人家做仆人，期间被老爷和少爷同时爱慕；女主人得知后将女主毁容，赶出家门。女主从此戴上黑面纱，不断爬高地位并报复这家人，但最后落得悲剧下场。汤朱莉有严重的失眠和神经衰弱；警方认定她系中毒致死，毒物为慢性神经毒药XXX碱，可通过皮肤摄入，对神经系统有损害，长期摄入会致死。案发时死者保持了剧中女主死亡动作，故本案以“黑天鹅之死”知名。";
                    break;
                case 3:
                    name.sprite = figures[14];
                    introduce.text = "烂苹果剧团演员";
                    figureText.text = "报案人之一，剧团内演员，在《黑天鹅之死》中饰演有钱人家女主人一角。和受害人平日少有来往，性格随和，和剧团内同事经常打成一片，并没有因为受害人和李安娜不和而倾向任何一方。案发时在受害人旁边，两人有一场推搡戏。";
                    break;
                case 4:
                    name.sprite = figures[10];
                    introduce.text = "烂苹果剧团团长";
                    figureText.text = "一手创办了剧团，因为《黑天鹅之死》蹿红大赚一笔，比较贪财，且胆小怕事。据传汤朱莉因《黑天鹅之死》女主角选角一事与团长有些私情，而团长家中有妻子儿子，因此一直受汤朱莉威胁。案发时在后台指挥事宜。";
                    break;
                case 5:
                    name.sprite = figures[15];
                    introduce.text = "演员助理";
                    figureText.text = "汤朱莉个人助理，主要负责汤朱莉台前台后服装和化妆事宜。和汤朱莉同期入团，但境遇却相差甚远。据同事透露，刘崔西与负责道具的汤老姆曾经谈恋爱，但因为汤朱莉插足而分手。性格善良温和，同事们都为她愤愤不平，自己却从未表达对汤朱莉的不满。案发时人在化妆间整理汤朱莉衣物。";
                    break;
                case 6:
                    name.sprite = figures[12];
                    introduce.text = "剧团道具师";
                    figureText.text = "性格直率，因为剧团人员有限，一直负责后台包含道具，角色舞台定位在内的大小杂务。曾和被害人及刘崔西都有过一段情史。在被害人名声大噪后两人分道扬镳。";
                    break;
            }
        }

        //关闭角色信息
        public void CloseCharacterInfromation()
        {
            AudioManager.Instance.PlayEffectAudio("其他UI点击声");
            characterInformationObj.SetActive(false);
            characterInformationBool = true;
            // Clears the highlight on the slot that record points to; when called from Display
            // before any click this is slot 0.
            Anim_Images[record].sprite = figures[18];
        }

        //角色信息进入下一页
        public void NextPage()
        {
            AudioManager.Instance.PlayEffectAudio("其他UI点击声");
            // Any value other than 1 switches to 1, so the parameter alternates between 0 and 1 on
            // each click.
            if(characterInvestigationAnim.GetInteger("anim") == 1)
            {
                characterInvestigationAnim.SetInteger("anim",0);
            }
            else
            {
                characterInvestigationAnim.SetInteger("anim",1);
            }
        }

        //设置亮暗动画
        public void Scene(int value)
        {
            AudioManager.Instance.PlayEffectAudio("其他UI点击声");
            // Nothing changes unless RayCamera.stopScene is set; value 0 turns stage lighting off
            // with animation 0 and logo figures[8], and every other value turns it on with
            // animation 1 and logo figures[9].
            if(RayCamera.stopScene)
            {
                if(value == 0)
                {
                    Lighting.StageLightingBool = false;
                    sceneAnim.SetInteger("anim", 0);
                    logo.sprite = figures[8];
                }
                else
                {
                    Lighting.StageLightingBool = true;
                    sceneAnim.SetInteger("anim", 1);
                    logo.sprite = figures[9];
                }
            }
        }

        //回退镜头
        public void Backtrack()
        {
            AudioManager.Instance.PlayEffectAudio("其他UI点击声");
            // Sets the shared static flag; nothing in this class clears it again.
            backtrack = true;
        } 

        //打开帮助
        public void OpenHint()
        {
            AudioManager.Instance.PlayEffectAudio("其他UI点击声");
            hint.SetActive(true);
        }   

        //关闭帮助
        public void EndHint()
        {
            AudioManager.Instance.PlayEffectAudio("其他UI点击声");
            hint.SetActive(false);
        } 

        #region 推理确认相关

        /// <summary>
        /// 确认选择的嫌疑人是否正确
        /// </summary>
        public void EndStage()
        {
            AudioManager.Instance.PlayEffectAudio("其他UI点击声");
            // Closes this form and opens FixedForm before ending the stage, then maps record 0–5
            // to a suspect name and sends it to StoryWindow as the ChooseResult message.
            CloseUIForm();
            OpenUIForm("FixedForm");
            stageManager.EndStage();
            string name=string.Empty;
            switch(record)
            {
                case 0:
                    name="魏淑芬";
                    break;
                case 1:
                    name="汤朱莉";
                    break;
                case 2:
                    name="李安娜";
                    break;
                case 3:
                    name="李查德";
                    break;
                case 4:
                    name="刘崔西";
                    break;
                case 5:
                    name="汤老姆";
                    break;
            }
            OpenUIForm("StoryWindow");
            ChooseContent _content = new ChooseContent();
            _content.chooseContent = name;
            SendMessage("ChooseResult", null, _content);
            // Unity names an instantiated copy with a "(Clone)" suffix, so this finds the Riddle
            // object created in Display and hides it.
            GameObject.Find("Riddle(Clone)").SetActive(false);
        }

        #endregion

        /// <summary>
        /// 显示UIForm，有回调
        /// </summary>
        public override void Display()
        {
            // A new Riddle object and a new StageManager are created each time the form is
            // displayed.
            GameObject stageRiddle = (GameObject)Instantiate(Resources.Load("Riddle"), transform.position, transform.rotation);
            stageManager = new StageManager();
            stageManager.InitializeStage();
            stageManager.StartStage();
            // Scene(0) only darkens the stage if RayCamera.stopScene is already true; the panel
            // and help resets that follow run regardless.
            Scene(0);
            CloseCharacterInfromation();
            EndHint();
            base.Display();
        }
    }
}
