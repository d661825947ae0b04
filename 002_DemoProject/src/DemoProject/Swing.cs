/*
 * Rocks its object about the z axis between roughly -10 and 10 degrees while
 * OtherShowcasePanel.shakeBool is set, and sets z back to 0 otherwise.
 */
using UnityEngine;

namespace DemoProject
{
    public class Swing : MonoBehaviour
    {

        bool rotatingUp;
        bool rotatingDown = true;

        /// <summary>
        /// Kept between drags, so rocking resumes from the last angle.
        /// </summary>
        float currentAngle;

        void Start()
        {


        }



        void Update()
        {
            if (OtherShowcasePanel.shakeBool)
            {
                if (rotatingUp == true)
                {
                    if (currentAngle < 10f)
                    {
                        // At 80 degrees per second, a 20-degree sweep takes a quarter second; the
                        // angle can pass a limit by one frame's step before the direction flips.
                        currentAngle += Time.deltaTime * 80f;
                    }
                    else
                    {
                        rotatingDown = true;
                        rotatingUp = false;
                    }
                }

                if (rotatingDown == true)
                {
                    if (currentAngle > -10f)
                    {
                        currentAngle -= Time.deltaTime * 80f;
                    }
                    else
                    {
                        rotatingUp = true;
                        rotatingDown = false;
                    }
                }

                // y is set to 0 and x is kept.
                transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, 0, currentAngle);

            }
            else
            {
                transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, 0, 0);
            }

        }

    }
}
