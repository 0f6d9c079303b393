// Stand-in for the Unity engine (UnityEngine): the orthographic Camera and the fixed Screen.

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static float dpi { get { return 220; } }
    }

    // Orthographic only: the view is Screen.width x Screen.height pixels, 2 * orthographicSize world
    // units high, centred on the camera's position.
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5;

        // The camera of the first active scene object tagged "MainCamera".
        public static Camera main {
            get {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera")) {
                    Camera camera = go.GetComponent<Camera>();
                    if (camera != null) {
                        return camera;
                    }
                }
                return null;
            }
        }

        private float UnitsPerPixel { get { return 2 * orthographicSize / Screen.height; } }

        // From (worldX, worldY, camera z) along +z.
        public Ray ScreenPointToRay(Vector3 position) {
            Vector3 cam = transform.position;
            Vector3 origin = new Vector3(cam.x + (position.x - Screen.width / 2f) * UnitsPerPixel,
                cam.y + (position.y - Screen.height / 2f) * UnitsPerPixel, cam.z);
            return new Ray(origin, new Vector3(0, 0, 1));
        }

        // Pixels, with z the distance in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position) {
            Vector3 cam = transform.position;
            return new Vector3((position.x - cam.x) / UnitsPerPixel + Screen.width / 2f,
                (position.y - cam.y) / UnitsPerPixel + Screen.height / 2f, position.z - cam.z);
        }
    }
}
