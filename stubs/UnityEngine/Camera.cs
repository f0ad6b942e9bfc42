// Stand-in for Unity's Camera (UnityEngine): an orthographic camera; main and ScreenToWorldPoint from orthographicSize, Screen size and its position.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        // The first enabled Camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.enabled && camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        // Screen pixels to world units; z is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float aspect = (float)Screen.width / Screen.height;
            Vector3 center = transform.position;
            float x = center.x + (position.x / Screen.width * 2f - 1f) * orthographicSize * aspect;
            float y = center.y + (position.y / Screen.height * 2f - 1f) * orthographicSize;
            return new Vector3(x, y, center.z + position.z);
        }
    }
}
