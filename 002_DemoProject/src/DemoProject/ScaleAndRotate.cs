/*
 * Rotates and pinch-scales this object by touch in the normal view, and picks which of three
 * entries in gameObjects is shown from the object's facing. Start hides every entry. While
 * RayCamera.stopScene is false, all three are forced on. Input only runs when
 * Proscenium.characterInformationBool and Lighting.cameraBool are set and the focus camera is
 * inactive. One finger spins the object about the world y axis, two fingers scale it, and Scale
 * puts the scale back to 1.
 */
using UnityEngine;

namespace DemoProject
{
    public class ScaleAndRotate : MonoBehaviour
    {
        private Touch oldTouch1;
        private Touch oldTouch2;  //上次触摸点2(手指2)

        public GameObject[] gameObjects;

        public GameObject encompassmentCamera;
        private float pinchDelay = 0.2f;
        void Start()
        {
            for (int i = 0; i < gameObjects.Length; i++)
            {
                gameObjects[i].SetActive(false);

            }
        }



        void Update()
        {
            if (!RayCamera.stopScene)
            {
                // These lines need at least three entries in gameObjects.
                if (gameObjects[0].activeSelf == false)
                    gameObjects[0].SetActive(true);
                if (gameObjects[1].activeSelf == false)
                    gameObjects[1].SetActive(true);
                if (gameObjects[2].activeSelf == false)
                    gameObjects[2].SetActive(true);
            }

            if (Proscenium.characterInformationBool && !encompassmentCamera.activeSelf&& Lighting.cameraBool)
            {

                // This reads the quaternion's y component, not an angle; for a turn only about y
                // it equals sin(angle/2), so 0.65 is about 81 degrees either way.
                float s = Mathf.Abs(transform.rotation.y);
                // Past that turn only entry 0 shows; otherwise entries 1 and 2 show and entry 0
                // hides.
                if (s > 0.65f)
                {
                    if (gameObjects[0].activeSelf == false)
                        gameObjects[0].SetActive(true);
                    if (gameObjects[1].activeSelf == true)
                        gameObjects[1].SetActive(false);
                    if (gameObjects[2].activeSelf == true)
                        gameObjects[2].SetActive(false);

                }
                else
                {
                    if (gameObjects[0].activeSelf == true)
                        gameObjects[0].SetActive(false);
                    if (gameObjects[1].activeSelf == false)
                        gameObjects[1].SetActive(true);
                    if (gameObjects[2].activeSelf == false)
                        gameObjects[2].SetActive(true);
                }




                if (Input.touchCount <= 0)
                {
                    return;
                }

                if (Input.touchCount == 1)
                {
                    Touch oneTouch = Input.GetTouch(0);

                    Vector2 touchDeltaPosition = oneTouch.deltaPosition;

                    // Horizontal finger travel in pixels becomes degrees, so a 30 pixel swipe
                    // right turns the object by -30 degrees about the world y axis.
                    transform.Rotate(0, -touchDeltaPosition.x, 0, Space.World);
                }

                if (Input.touchCount <= 1)
                {
                    return;
                }

                Touch newTouch1 = Input.GetTouch(0);
                Touch newTouch2 = Input.GetTouch(1);
                // A new second finger only records start points and starts the delay again, so the
                // first pinch frame has no jump.
                if (newTouch2.phase == TouchPhase.Began)
                {
                    oldTouch2 = newTouch2;
                    oldTouch1 = newTouch1;
                    pinchDelay = 0.2f;
                    return;
                }


            


                if (Input.touchCount >= 2)
                {
                    // Skips 0.2 s of each pinch before scaling, following the fingers meanwhile so
                    // the spread made during it is not applied. The else branch is never reached,
                    // since touchCount is already at least 2 here.
                    if (pinchDelay>0)
                    {
                        pinchDelay -= Time.deltaTime;
                        oldTouch1 = newTouch1;
                        oldTouch2 = newTouch2;
                    }
                    else
                    {
                        // The distance change is measured against the positions stored last frame,
                        // so each frame applies only that frame's spread.
                        float oldDistance = Vector2.Distance(oldTouch1.position, oldTouch2.position);

                        float newDistance = Vector2.Distance(newTouch1.position, newTouch2.position);


                        float offset = newDistance - oldDistance;

                        // 500 pixels of spread add 1 to every axis; fingers moving 50 pixels apart
                        // add 0.1, taking a scale of 1.2 to 1.3.
                        float deltaz = offset / 500;

                        Vector3 scale = transform.localScale;
                        Vector3 newScale = new Vector3(scale.x + deltaz, scale.y + deltaz, scale.z + deltaz);
                        float small = 1f;
                        float big = 1.5f;
                        // Both bounds are strict, and an out-of-range step is dropped, not
                        // clamped: from exactly 1 the object cannot shrink, and a step reaching
                        // 1.5 or more is ignored whole.
                        if (newScale.x > small && newScale.y > small && newScale.z > small && newScale.x < big && newScale.y < big && newScale.z < big)
                        {
                            transform.localScale = newScale;
                        }


                        oldTouch1 = newTouch1;
                        oldTouch2 = newTouch2;
                    }
                }
                else
                {
                    pinchDelay = 0.2f;
                }

            }
        }

        /// <summary>
        /// 缩放还原 聚焦模式缩放重置
        /// </summary>
        public void Scale()
        {
            // Restores the scale of 1 that the pinch bounds are measured from.
            transform.localScale = new Vector3(1, 1, 1);
        }
    }
}
