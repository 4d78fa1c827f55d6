// Stand-in for UnityEngine.Camera: field of view, Camera.main and a plain perspective WorldToScreenPoint over the Screen size.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        // Vertical, in degrees.
        public float fieldOfView { get; set; } = 60f;

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Host.SceneObjects())
                {
                    if (!go.activeInHierarchy || go.tag != "MainCamera") continue;
                    foreach (Camera c in go.GetComponents<Camera>())
                        if (c.enabled) return c;
                }
                return null;
            }
        }

        // Pixels from the bottom-left corner of the screen, which the camera fills; z is the distance in front of the camera in world units.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float aspect = Screen.height == 0 ? 1f : (float)Screen.width / Screen.height;
            float ndcY = p.y / (p.z * tan);
            float ndcX = p.x / (p.z * tan * aspect);
            return new Vector3((ndcX + 1f) * 0.5f * Screen.width, (ndcY + 1f) * 0.5f * Screen.height, p.z);
        }
    }
}
