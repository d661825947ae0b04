/*
 * Makes a booth object named _1 to _8 react to the pointer. Start gives the booth a world-space
 * rectangle, laid out in two columns split at x = 0.4 and four rows. While
 * OtherShowcasePanel.shakeBool is set, Update tests the pointer's world position against that
 * rectangle. The booth under the pointer stores its name in the static boothName and sets the
 * Animator integer anim to 1, other booths set 2, and releasing the mouse sets 0.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DemoProject
{
    public class ExhibitionStand : MonoBehaviour
    {
        private Animator animator;
        private float l_x;
        private float l_y;
        private float r_x;
        private float r_y;
        private Vector3 globalMousePos;

        /// <summary>
        /// Being static, this holds the last booth that any instance found under the pointer;
        /// moving off a booth does not clear it.
        /// </summary>
        public static string boothName;
        /// <summary>
        /// Remembers whether this booth was last under the pointer, so that state is reapplied on
        /// frames when the pointer is not retested.
        /// </summary>
        private bool exhibitionbool = false;

        private static Dictionary<string, int> dv;

        // Use this for initialization
        private void Start()
        {
            animator = this.gameObject.GetComponent<Animator>();
            // Any other name keeps all four bounds at 0, so the strict test in Update never passes
            // and that object always gets anim 2 while shaking.
            switch (gameObject.name)
            {
                case "_1":
                    //左下角x
                    l_x = -5.4f;
                    //左下角y
                    l_y = 5.2f;
                    //右上角x
                    r_x = 0.4f;
                    //右上角y
                    r_y = 8f;
                    break;

                case "_2":
                    // The bounds are left, bottom, right and top in world units; _2 sits to the
                    // right of _1 in the same row.
                    l_x = 0.4f;
                    l_y = 5.2f;
                    r_x = 5.4f;
                    r_y = 8f;
                    break;

                case "_3":
                    l_x = -5.4f;
                    l_y = 1.9f;
                    r_x = 0.4f;
                    r_y = 4.9f;
                    break;

                case "_4":
                    l_x = 0.4f;
                    l_y = 1.9f;
                    r_x = 5.4f;
                    r_y = 4.9f;
                    break;

                case "_5":
                    l_x = -5.4f;
                    l_y = -1.4f;
                    r_x = 0.4f;
                    r_y = 1.5f;
                    break;

                case "_6":
                    l_x = 0.4f;
                    l_y = -1.4f;
                    r_x = 5.4f;
                    r_y = 1.5f;
                    break;

                case "_7":
                    l_x = -5.4f;
                    l_y = -4.8f;
                    r_x = 0.4f;
                    r_y = -1.8f;
                    break;

                case "_8":
                    l_x = 0.4f;
                    l_y = -4.8f;
                    r_x = 5.4f;
                    r_y = -1.8f;
                    break;
            }
        }

        // Update is called once per frame
        private void Update()
        {
            if (OtherShowcasePanel.shakeBool)
            {
                // The screen point is pushed to the camera's far clip distance before it is
                // converted to world space.
                globalMousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition
                    + new Vector3(0, 0, Camera.main.farClipPlane));

                // The strict comparisons leave the edges outside. Example: a pointer at world (2,
                // 3) lies in _4, which spans x 0.4 to 5.4 and y 1.9 to 4.9.
                if (globalMousePos.x > l_x && globalMousePos.y > l_y && globalMousePos.x < r_x && globalMousePos.y < r_y)
                {
                    boothName = gameObject.name;
                    animator.SetInteger("anim", 1);
                    exhibitionbool = true;
                }
                else
                {
                    animator.SetInteger("anim", 2);
                    exhibitionbool = false;
                }
            }

            //柱子摇晃状态回到站立状态

            if (Input.GetMouseButtonUp(0))
            {
                // A release overrides everything and sets anim 0; otherwise the last result is
                // reapplied every frame, so a booth that is not selected shows 2 even without
                // shaking.
                animator.SetInteger("anim", 0);
                exhibitionbool = false;
            }
            else if (exhibitionbool)
            {
                animator.SetInteger("anim", 1);
            }
            else
            {
                animator.SetInteger("anim", 2);
            }
        }
    }
}
