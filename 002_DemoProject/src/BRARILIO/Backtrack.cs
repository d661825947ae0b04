using UnityEngine;
using UnityEngine.UI;
using DemoProject;

namespace BRARILIO
{
    public class Backtrack : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
           
        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// Empty body; calling it has no effect.
        /// </summary>
        public void Regression()
        {
            
        }

    }
}
