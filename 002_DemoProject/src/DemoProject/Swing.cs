using UnityEngine;

namespace DemoProject
{
    /// <summary>
    /// While OtherShowcasePanel.shakeBool is set, rocks z between about -10 and 10 degrees at 80
    /// degrees/s, heading toward -10 first. Otherwise it snaps back to 0.
    /// </summary>
    public class Swing : MonoBehaviour
    {

        bool fBool;
        bool gBool = true;

        float rotation_currentItems;

        void Start()
        {


        }



        void Update()
        {
            if (OtherShowcasePanel.shakeBool)
            {
                if (fBool == true)
                {
                    if (rotation_currentItems < 10f)
                    {
                        rotation_currentItems += Time.deltaTime * 80f;
                    }
                    else
                    {
                        gBool = true;
                        fBool = false;
                    }
                }

                if (gBool == true)
                {
                    if (rotation_currentItems > -10f)
                    {
                        rotation_currentItems -= Time.deltaTime * 80f;
                    }
                    else
                    {
                        fBool = true;
                        gBool = false;
                    }
                }

                transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, 0, rotation_currentItems);

            }
            else
            {
                transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, 0, 0);
            }

        }

    }
}
