// Stand-in for Unity's Camera: no rendering; screen and world points map with plain orthographic
// arithmetic (the camera's orthographicSize is half the screen height in world units).
namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        // The first enabled camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        float WorldPerPixel { get { return orthographicSize * 2f / Screen.height; } }

        /// <summary>
        /// Unity's ScreenToWorldPoint uses the camera's rotation and projection; this one ignores
        /// both and always maps as an unrotated orthographic camera looking along +z.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (position.x - Screen.width / 2f) * WorldPerPixel,
                p.y + (position.y - Screen.height / 2f) * WorldPerPixel, p.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3((position.x - p.x) / WorldPerPixel + Screen.width / 2f,
                (position.y - p.y) / WorldPerPixel + Screen.height / 2f, position.z - p.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(position), transform.forward);
        }
    }
}
