/*
 * Lets a click on a CameraTag collider fly a separate focus camera from the stage camera to that
 * object, orbit it by mouse drag, and fly back. A click switches cameras, starts the animator
 * whose name matches the hit name's prefix, and sets rayCameraBool. The flight then turns focus
 * mode on once the camera is within 5 units. Regression, or the static Proscenium.backtrack flag,
 * starts the return flight, which restores the stage camera when it is close enough. The static
 * stopScene stays false from the click until the return completes.
 */
using UnityEngine;

namespace DemoProject
{
    public class RayCamera : MonoBehaviour
    {
        [Header("相机")]
        public GameObject stageMainCamera;
        public Camera encompassmentCamera;

        bool rayCameraBool;
        public static bool encompassmentBool;//场景聚焦模式开关


        /// <summary>
        /// 返回
        /// </summary>
        bool regressionBool;

        Transform _recordPosition;
        public GameObject MainGoal;
        public GameObject MainGoal_1;
        public float _rRMax;  //容许镜头向上移动的最大幅度
        public float _rRMin; //容许镜头向下移动的最大幅度

        bool _mouseDown = false;

        float mouse_x;

        //游戏人物动画 准备，进入，聚焦动画
        public Animator[] anims;

        public GameObject Ground;
        public GameObject fi;

        void Start()
        {
            encompassmentCamera.gameObject.SetActive(false);
        }

        public float smoothTimeUP = 0.2f;
        public float smoothTimeDown = 0.5f;

        Vector3 currentVelocity = Vector3.zero;

        public float speed = 2;

        /// <summary>
        /// Blocks new clicks from the moment one is accepted until the fly-in ends.
        /// </summary>
        bool vMouseButton = true;

        /// <summary>
        /// Seconds the left button must be held before a drag orbits; it is reset on every release,
        /// so a short click never rotates the view.
        /// </summary>
        float rotateDelay = 0.15f;

        public static bool stopScene = true;
        void Update()
        {
            //开启聚焦
            if (Input.GetMouseButtonDown(0) && !encompassmentBool && vMouseButton && Proscenium.characterInformationBool)
            {
                Ray ray = stageMainCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                // Only colliders tagged CameraTag start focus; any other hit, or a miss, leaves
                // every state unchanged.
                if (Physics.Raycast(ray, out hit) && hit.transform.tag == "CameraTag")
                {
                    UnitySingleton<AudioManager>.Instance.PlayEffectAudio("纸片人点击声");

                    regressionBool = false;

                    encompassmentBool = false;

                    vMouseButton = false;

                    stopScene = false;

                    // The prefix before the first underscore picks the animator: a hit named
                    // Green_2 starts the animator named Green and also swaps Ground for fi.
                    string[] Name = hit.transform.name.Split('_');


                    for (int i = 0; i < anims.Length; i++)
                    {
                        if (Name[0] == anims[i].name)
                            anims[i].SetInteger("anim", 1);
                    }

                    if (Name[0] == "Green")
                    {
                        Ground.SetActive(false);
                        fi.SetActive(true);
                    }
                    else
                    {
                        Ground.SetActive(true);
                        fi.SetActive(false);
                    }

                    encompassmentCamera.gameObject.SetActive(true);
                    stageMainCamera.SetActive(false);

                    rayCameraBool = true;
                    _recordPosition = hit.transform;

                    vMouseButton = false;
                    // If the focus camera already sits on the target, focus turns on at once and
                    // the rest of this frame is skipped; rayCameraBool stays set, so the flight
                    // still runs next frame.
                    if (Vector3.Distance(encompassmentCamera.transform.localPosition, new Vector3(hit.transform.localPosition.x, hit.transform.localPosition.y, hit.transform.localPosition.z)) < 0.01f)
                    {
                        encompassmentBool = true;
                        return;
                    }
                }
            }


            if (rayCameraBool)
            {
                // currentVelocity is shared with the return flight, so velocity carries over
                // between the two SmoothDamp paths.
                encompassmentCamera.transform.localPosition = Vector3.SmoothDamp(encompassmentCamera.transform.position, _recordPosition.position, ref currentVelocity, 0.5f);
                encompassmentCamera.transform.LookAt(_recordPosition.transform);
                // Arrival is judged at 5 units, not at the target, so the orbit below circles the
                // target at about that distance.
                if (Vector3.Distance(encompassmentCamera.transform.position, _recordPosition.position) < 5f)
                {
                    encompassmentBool = true;

                    vMouseButton = true;
                    rayCameraBool = false;
                }

            }

            if (encompassmentBool && Proscenium.characterInformationBool)
            {
                mouse_x = Input.GetAxis("Mouse X");//获取当前鼠标移动事件

                //旋转摄影机
                if (Input.GetKey(KeyCode.Mouse0))
                {
                    if (rotateDelay > 0)
                    {
                        rotateDelay -= Time.deltaTime;
                    }
                    else
                    {
                        // Each frame of dragging turns the camera around the target on the world
                        // up axis by Mouse X times 8 degrees; an axis reading of 0.5 turns it 4
                        // degrees.
                        encompassmentCamera.transform.RotateAround(_recordPosition.transform.position, Vector3.up, mouse_x * 8);
                    }
                }
                else
                {
                    rotateDelay = 0.15f;
                }
                encompassmentCamera.transform.LookAt(_recordPosition);
            }

            if (regressionBool)
            {
                encompassmentBool = false;
                // The camera returns toward the stage camera's local position, looking at MainGoal
                // or MainGoal_1 according to the current lighting mode.
                encompassmentCamera.transform.localPosition = Vector3.SmoothDamp(encompassmentCamera.transform.localPosition, stageMainCamera.transform.localPosition, ref currentVelocity, smoothTimeDown);


                if (!Lighting.StageLightingBool)
                {
                    encompassmentCamera.transform.LookAt(MainGoal.transform);//相机看向物体
                }
                else
                {
                    encompassmentCamera.transform.LookAt(MainGoal_1.transform);//相机看向物体
                }


                // The tight 0.001 threshold keeps SmoothDamp running until the gap is almost
                // closed, and only then do the cameras swap back.
                if (Vector3.Distance(encompassmentCamera.transform.localPosition, stageMainCamera.transform.localPosition) < 0.001f)
                {
                    stageMainCamera.gameObject.SetActive(true);
                    if (Ground.activeSelf == false)
                    {
                        Ground.SetActive(true);
                        fi.SetActive(false);
                    }

                    encompassmentCamera.transform.rotation = stageMainCamera.transform.rotation;
                    // Before it is hidden, the focus camera is parked at a fixed local spot with
                    // the stage camera's rotation.
                    encompassmentCamera.transform.localPosition = new Vector3(0, 4.5f, -17);

                    encompassmentCamera.gameObject.SetActive(false);
                    regressionBool = false;
                    stopScene = true;
                }
            }

            // backtrack is consumed here: each time it is set it starts one return, and it is
            // cleared in the same frame.
            if (Proscenium.backtrack == true)
            {
                Regression();

                Proscenium.backtrack = false;

            }
        }

        /// <summary>
        /// This only sets the return flag; the flight itself runs in Update, and calling again
        /// during a return has no effect.
        /// </summary>
        public void Regression()
        {

            if (regressionBool == false)
            {
                regressionBool = true;
            }
        }
    }
}
