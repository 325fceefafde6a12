// Stand-in for UnityEngine's Camera and Screen (Unity engine is not available here).
using System;

namespace UnityEngine
{
    /// <summary>Screen size in pixels; the host may set it (default 1080x1920, portrait).</summary>
    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    /// <summary>
    /// Looks along its transform's forward (+z local). Screen pixels map to the view: (0,0) is the
    /// bottom-left, (Screen.width, Screen.height) the top-right. Orthographic: the view is
    /// 2*orthographicSize high and aspect times that wide. Perspective: fieldOfView is vertical.
    /// </summary>
    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        private float? aspectOverride;

        /// <summary>Screen.width / Screen.height unless set.</summary>
        public float aspect
        {
            get => aspectOverride ?? (Screen.height > 0 ? (float)Screen.width / Screen.height : 1f);
            set => aspectOverride = value;
        }

        /// <summary>The first enabled camera on an active object tagged "MainCamera", or null.</summary>
        public static Camera main
        {
            get
            {
                foreach (var cam in Object.FindObjectsOfType<Camera>())
                    if (cam.enabled && cam.gameObject.tag == "MainCamera") return cam;
                return null;
            }
        }

        // Half width and half height of the view at distance depth in front of the camera.
        private Vector2 HalfExtents(float depth)
        {
            float h = orthographic ? orthographicSize : depth * MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(h * aspect, h);
        }

        private Vector2 ToNdc(Vector3 p) =>
            new Vector2(p.x / Screen.width * 2f - 1f, p.y / Screen.height * 2f - 1f);

        /// <summary>Ray from the near plane through the pixel; direction is forward for orthographic cameras.</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            var ndc = ToNdc(pos);
            var rot = transform.rotation;
            if (orthographic)
            {
                var half = HalfExtents(0f);
                var local = new Vector3(ndc.x * half.x, ndc.y * half.y, nearClipPlane);
                return new Ray(transform.position + rot * local, rot * Vector3.forward);
            }
            var h1 = HalfExtents(1f);
            var dir = rot * new Vector3(ndc.x * h1.x, ndc.y * h1.y, 1f);
            return new Ray(transform.position + dir * nearClipPlane, dir);
        }

        /// <summary>Pixel position; z is the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            var local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            var half = HalfExtents(local.z);
            return new Vector3((local.x / half.x + 1f) * 0.5f * Screen.width, (local.y / half.y + 1f) * 0.5f * Screen.height, local.z);
        }
    }
}
