/*
 * Cross-fades two groups of sprite renderers between two stage lighting modes chosen by the static
 * StageLightingBool. Indices 0 to 5 follow the brightness rgb, and indices 6 onward follow rgb2.
 * Each fade takes about one second, and the incoming group waits until the outgoing one reaches
 * zero. The same flag picks which animator holds state 1. Entrance and Departure swap this object
 * and stage_2 between x 0 and x 100.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DemoProject
{
    public class Lighting : MonoBehaviour
    {
        /// <summary>
        /// 场景物体聚焦UI
        /// </summary>
        public Animator anim;
        public Animator anim2;
        //舞台2
        public static bool StageLightingBool;
        public GameObject stage_2;

        //聚焦模式背景色
        public SpriteRenderer[] spriteRenderers;

        public static bool cameraBool = true;
        /// <summary>
        /// rgb starts at 0 and rgb2 at 1, so with the flag false the first second dims group 6+
        /// from 1 to 0, and the next second lights group 0 to 5 from 0 to 1.
        /// </summary>
        float rgb;
        float rgb2 = 1;

        private void Start()
        {
            spriteRenderers[0].color = new Color(0f, 0, 0, 1);
            spriteRenderers[1].color = new Color(0f, 0, 0, 1);
        }

        void Update()
        {
            if (!StageLightingBool)
            {
                // rgb2 is lowered further down, so group 0 to 5 starts rising the frame after the
                // other group goes dark.
                if (rgb < 1 && rgb2 == 0)
                {
                    rgb += Time.deltaTime;
                    if (rgb > 1)
                    {
                        rgb = 1;
                    }

                    // This bound is fixed, so the array needs at least six renderers; every
                    // renderer from index 6 is driven by rgb2 instead.
                    for (int i = 0; i <= 5; i++)
                    {
                        spriteRenderers[i].color = new Color(rgb, rgb, rgb, 1);
                    }
                }


                if (rgb2 > 0)
                {
                    rgb2 -= Time.deltaTime;
                    if (rgb2 < 0)
                    {
                        rgb2 = 0;
                    }

                    for (int i = 6; i < spriteRenderers.Length; i++)
                    {
                        spriteRenderers[i].color = new Color(rgb2, rgb2, rgb2, 1);
                    }

                    transform.rotation = new Quaternion(0, 0, 0, 0);
                }
            }
            else
            {
                // This mirrors the branch above: the first group fades out, and the second waits
                // for rgb to be exactly 0, which the clamp guarantees.
                if (rgb > 0)
                {
                    rgb -= Time.deltaTime;
                    if (rgb < 0)
                    {
                        rgb = 0;
                    }

                    for (int i = 0; i <= 5; i++)
                    {
                        spriteRenderers[i].color = new Color(rgb, rgb, rgb, 1);
                    }

                    stage_2.transform.rotation = new Quaternion(0, 0, 0, 0);
                }


                if (rgb2 < 1 && rgb == 0)
                {
                    rgb2 += Time.deltaTime;
                    if (rgb2 > 1)
                    {
                        rgb2 = 1;
                    }

                    for (int i = 6; i < spriteRenderers.Length; i++)
                    {
                        spriteRenderers[i].color = new Color(rgb2, rgb2, rgb2, 1);
                    }
                }
            }


            // States are written every frame, not only on change.
            if (StageLightingBool == false)
            {
                anim.SetInteger("anim", 0);
                anim2.SetInteger("anim", 1);
            }
            else
            {
                anim.SetInteger("anim", 1);
                anim2.SetInteger("anim", 0);
            }
        }




        /// <summary>
        /// 启动摄影机游戏，防止切换摄影机把我的游戏也关闭
        /// </summary>
        public void EndCamera()
        {
            cameraBool = false;
        }
        public void StartCamera()
        {
            cameraBool = true;
        }


        public void Entrance()
        {
            this.transform.position = new Vector3(0, 0, 6);
            stage_2.transform.position = new Vector3(100, 0, 6);

        }

        public void Departure()
        {
            this.transform.position = new Vector3(100, 0, 6);
            stage_2.transform.position = new Vector3(0, 0, 6);

        }
    }
}
