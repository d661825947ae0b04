using UnityEngine;

namespace BRARILIO
{
    public class reflect : MonoBehaviour
    {
        public ReflectionProbe probe;
        public Transform mirrorPlaneTransform;

        // Start is called before the first frame update
        void Start()
        {
            
        }

        // Update is called once per frame
        void Update()
        {
            // The probe sits at the camera's mirror image across the plane: plane y 0, camera y 5
            // gives height -5, so the probe is at y -5. X and z follow the camera.
            float height = mirrorPlaneTransform.position.y - Camera.main.transform.position.y;
            probe.transform.position = new Vector3(Camera.main.transform.position.x,mirrorPlaneTransform.position.y + height,Camera.main.transform.position.z);
        }
    }
}
