// Stand-in for the Unity engine: Camera (Camera.main, orthographic screen/world arithmetic; nothing is drawn).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public Color backgroundColor { get; set; }

        /// <summary>First enabled Camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (var go in GameObject.ActiveInScene())
                {
                    if (go.tag != "MainCamera") continue;
                    foreach (var c in go.m_Components)
                        if (c is Camera cam && cam.m_Enabled) return cam;
                }
                return null;
            }
        }

        // World units per screen pixel: the view is 2 × orthographicSize high.
        private float UnitsPerPixel => 2f * orthographicSize / Screen.height;

        /// <summary>Screen pixels to world: around the camera's position; z is the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float k = UnitsPerPixel;
            return new Vector3(c.x + (position.x - Screen.width / 2f) * k, c.y + (position.y - Screen.height / 2f) * k, c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float k = UnitsPerPixel;
            return new Vector3((position.x - c.x) / k + Screen.width / 2f, (position.y - c.y) / k + Screen.height / 2f, position.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 pos) => new Ray(ScreenToWorldPoint(new Vector3(pos.x, pos.y, nearClipPlane)), new Vector3(0f, 0f, 1f));
    }
}
