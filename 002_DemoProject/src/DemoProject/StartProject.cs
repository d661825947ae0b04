/*
 * Logs its start and sets the static iPhoneX flag only when the screen is exactly 1125 by 2436
 * pixels, in that orientation.
 */
using UnityEngine;
using BRARILIO;

namespace DemoProject
{
    public class StartProject : MonoBehaviour {
       
        public static bool iPhoneX = false;  //判断是否是iPhone X

        void Start()
        {
          
            Log.Write(GetType() + "/Start()/");
            //判断是否适配iphoneX
            if (Screen.width == 1125 && Screen.height == 2436)
            {
                iPhoneX = true;
            }
            else
            {
                iPhoneX = false;
            }
        }

    }
}
