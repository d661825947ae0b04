/*
 * Stage pop-up that builds and starts a StageManager in Start and drives the stage UI from its
 * public methods. It shares state through static flags. characterInformationBool and
 * CameraShake.CameraShakeBool are false while the character panel is open.
 * Lighting.StageLightingBool follows the choice made in Scene, and Backtrack raises backtrack.
 */
using BRARILIO;
using UnityEngine;
using UnityEngine.UI;

namespace DemoProject
{
    public class StageMainCamera : BaseUIForm {

        public Sprite[] figures;
        public Text figureText;
        public Image FigureImage;
        public GameObject characterInformationObj;
        public Animator anim;
         
        /// <summary>
        /// Because this is static, it is shared by every instance and outlives the panel; true
        /// means no character panel is open.
        /// </summary>
        public static bool characterInformationBool = true;

        public Image[] sceneTimeImage;
        public Sprite[] sceneTimeSprite;

        
        public static bool backtrack = false;
        private StageManager stageManager;

        void Awake()
        {
            CurrentUIType.UIForms_Type = UIFormType.PopUp;
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.HideOther;
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;
        }
        // Use this for initialization
        void Start () {
            characterInformationObj.SetActive(false);  //初始隐藏介绍阐述物体
            //初始化
            stageManager = new StageManager();
            stageManager.InitializeStage();
            stageManager.StartStage();
        }
        // Update is called once per frame
        void Update () {
        }

        public void NextPage()
        {
            // Toggles the animator's anim integer between 0 and 1; any value other than 1 becomes
            // 1.
            if(anim.GetInteger("anim") == 1)
            {
                anim.SetInteger("anim", 0);
            }
            else
            {
                anim.SetInteger("anim", 1);
            }

        }

        public void CharacterInformation(int Value)   //人物介绍的面板
        {
            CameraShake.CameraShakeBool = false;
            characterInformationBool = false;
            characterInformationObj.SetActive(true);
            // Value is 1-based: Value 1 shows figures[0], while 0 or a value above the array
            // length throws.
            FigureImage.sprite = figures[Value - 1];
            figureText.text = "暂时没有内容—" + Value;
        }

        public void CloseCharacterInfromation()
        {
            characterInformationObj.SetActive(false);
            CameraShake.CameraShakeBool = true;
            characterInformationBool = true;
        }

        public void Scene(int value)      //是否是迷雾
        {
            // Value 0 puts sprites 0 to 2 on the three time images and sets lighting off. Any
            // other value uses sprites 3 to 5 and sets lighting on, so sceneTimeSprite needs at
            // least six entries.
            if (value == 0)
            {                
                sceneTimeImage[0].sprite = sceneTimeSprite[0];
                sceneTimeImage[1].sprite = sceneTimeSprite[1];
                sceneTimeImage[2].sprite = sceneTimeSprite[2];
                Lighting.StageLightingBool = false;
            }
            else
            {
                sceneTimeImage[0].sprite = sceneTimeSprite[3];
                sceneTimeImage[1].sprite = sceneTimeSprite[4];
                sceneTimeImage[2].sprite = sceneTimeSprite[5];
                Lighting.StageLightingBool = true;
            }
        }

        public void Backtrack()
        {
            backtrack = true;
        }

        public void EndStage()
        {
        }

    }
}
