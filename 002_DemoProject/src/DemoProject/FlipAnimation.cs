/*
 * Drives a pop-up page-flip animation from UI messages: "FlipConditions_4" sets the Animator's
 * "anim" integer, Stop resets it to 0, and the other public methods send further FlipConditions
 * messages or toggle Seal.
 */
using Server;
using UnityEngine;
using UnityEngine.UI;

namespace DemoProject
{
    public class FlipAnimation : BRARILIO.BaseUIForm
    {
        public FlipAnimation()
        {
        }
        Animator animator;

        /// <summary>
        /// Static, so all instances share it; Stop and PhysicalPower set it back to true.
        /// </summary>
        public static bool flipAnimation = true;
        private void Awake()
        {
            CurrentUIType.UIForms_Type = BRARILIO.UIFormType.PopUp;
            CurrentUIType.UIForms_ShowMode = BRARILIO.UIFormShowMode.ReverseChange;
            CurrentUIType.UIForm_LucencyType = BRARILIO.UIFormLucenyType.Lucency;
            // The payload must be a string array with at least two entries; a values[1] of "3"
            // sets "anim" to 3, and int.Parse throws on non-numeric text.
            ReceiveMessage("FlipConditions_4",
                      p =>
                      {
                          var values = p.Values as string[];
                          NextPage(int.Parse(values[1]));
                      });
        }

        void Start()
        {
            // Taken from the same GameObject; NextPage and Stop both write to it.
            animator = GetComponent<Animator>();
        }
        void NextPage(int value)
        {
            animator.SetInteger("anim", value);
        }
        public void Stop()
        {
            animator.SetInteger("anim", 0);
            flipAnimation = true;
        }
        public void Number()
        {
            string[] FlipConditions_5 = new string[] { "FLIP_CONDITIONS_5", string.Empty };
            SendMessage("FlipConditions_5", "FLIP_CONDITIONS_5", FlipConditions_5);

        }
        public void PhysicalPower()
        {
            SendMessage("FlipConditions_3", "FLIP_CONDITIONS_3",
                new string[] { "0", "5" });
            flipAnimation = true;
        }
        public void UpdatePreviousPage()
        {
            SendMessage("FlipConditions_6", "FLIP_CONDITIONS_6",
                new string[] { "0", "5" });
        }
        /// <summary>
        /// Set outside this class; SealTrue and SealFalse show or hide it.
        /// </summary>
        public GameObject Seal = null;

        public void SealTrue()
        {
            Seal.SetActive(true);
        }
        public void SealFalse()
        {
            Seal.SetActive(false);
        }
    }
}
