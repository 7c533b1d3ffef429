// Part of the stand-in for the Unity engine: Camera. Nothing is drawn; Camera.main finds the camera object, and
// ScreenPointToRay gives the perspective ray of a fixed 60° vertical field of view over the stand-in's Screen.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // The enabled camera tagged "MainCamera", or else the first camera on an active object.
        public static Camera main
        {
            get
            {
                var cams = Object.FindObjectsOfType<Camera>();
                return cams.FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")) ?? cams.FirstOrDefault();
            }
        }

        public RenderTexture targetTexture { get; set; }
        public void Render() { }
        // From the camera's position through the screen point (pixels, origin bottom-left); the centre is straight ahead.
        public Ray ScreenPointToRay(Vector3 position)
        {
            float perPixel = (float)System.Math.Tan(30.0 * System.Math.PI / 180.0) / (Screen.height / 2f);
            Vector3 across = transform.right * ((position.x - Screen.width / 2f) * perPixel);
            Vector3 upward = transform.up * ((position.y - Screen.height / 2f) * perPixel);
            return new Ray(transform.position, transform.forward + across + upward);
        }
    }
}
