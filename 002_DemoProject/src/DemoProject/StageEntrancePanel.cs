/*
 * Entrance pop-up that hides other forms and shows a prompt. When Seal is invoked, it hides the
 * seal object, changes the text and opens StageUIPanel.
 */
using UnityEngine;
using UnityEngine.UI;
using BRARILIO;

namespace DemoProject
{
    public class StageEntrancePanel : BaseUIForm
    {

        public Text text;
        public GameObject seal;

        void Awake ()
        {
            CurrentUIType.UIForms_Type = UIFormType.PopUp;
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.HideOther;
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;
            // Awake sets the prompt, and any later Seal call replaces it.
            text.text = "撕开封条进入案发现场！";
        }

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public void Seal()
        {
            seal.SetActive(false);
            text.text = "传来尖叫声！！！";
            OpenUIForm("StageUIPanel");
        }
    }
}
