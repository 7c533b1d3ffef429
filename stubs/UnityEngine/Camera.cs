// Part of the stand-in for the Unity engine: Camera. Nothing is drawn; Camera.main finds the camera object.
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
        public Ray ScreenPointToRay(Vector3 position) => new Ray(transform.position, transform.forward);
    }
}
