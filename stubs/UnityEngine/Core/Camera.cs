// Stand-in for Unity: a perspective Camera (projection only, no rendering); Camera.main is the enabled camera tagged MainCamera.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        /// <summary>
        /// This stub always derives the aspect from Screen and cannot set it, whereas in Unity
        /// assigning aspect overrides the derived value.
        /// </summary>
        public float aspect => (float)Screen.width / Screen.height;

        float TanHalf => Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float z = local.z;
            if (Mathf.Abs(z) < 1e-6f) z = 1e-6f;
            float x = local.x / (z * TanHalf * aspect);
            float y = local.y / (z * TanHalf);
            return new Vector3((x + 1f) * 0.5f, (y + 1f) * 0.5f, local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float z = position.z;
            var local = new Vector3((position.x * 2f - 1f) * TanHalf * aspect * z, (position.y * 2f - 1f) * TanHalf * z, z);
            return transform.position + transform.rotation * local;
        }
    }
}
