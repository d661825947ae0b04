/*
 * Each frame places this object exactly at the tag object's position, raised by y on the world y
 * axis.
 */
using UnityEngine;

namespace BRARILIO
{
    public class tran : MonoBehaviour
    {
        public GameObject tag;
        public float y;

        void Start()
        {

        }

        void Update()
        {
            transform.position = new Vector3(tag.transform.position.x, tag.transform.position.y + y, tag.transform.position.z);
        }
    }
}
