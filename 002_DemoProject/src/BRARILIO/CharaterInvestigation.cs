using UnityEngine;

namespace BRARILIO
{
    /// <summary>
    /// Holds no fields or logic, and its Start and Update are empty.
    /// </summary>
    public class CharaterInvestigation : MonoBehaviour {

        // Use this for initialization
        void Start () {
		
        }
	
        // Update is called once per frame
        void Update () {
		
        }
    }

}
