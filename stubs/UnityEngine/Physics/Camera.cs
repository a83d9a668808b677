// Stand-in for the Unity engine: Camera (perspective projection) and the renderers' visibility messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera on an active object tagged "MainCamera", or null.</summary>
        public static Camera main
        {
            get
            {
                foreach (var cam in Object.FindObjectsOfType<Camera>())
                    if (cam && cam.enabled && cam.gameObject.activeInHierarchy && cam.CompareTag("MainCamera"))
                        return cam;
                return null;
            }
        }

        /// <summary>Vertical field of view, in degrees.</summary>
        public float fieldOfView { get; set; } = 60f;

        public float nearClipPlane { get; set; } = 0.3f;

        public float farClipPlane { get; set; } = 1000f;

        /// <summary>Width over height of the screen.</summary>
        public float aspect => Screen.height == 0 ? 1f : (float)Screen.width / Screen.height;

        private float TanHalfFov => (float)Math.Tan(fieldOfView * 0.5 * Math.PI / 180.0);

        /// <summary>
        /// The ray through a pixel (x right, y up, from the bottom-left corner), from the near plane
        /// outwards; the screen's centre looks along transform.forward.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float w = Math.Max(1, Screen.width), h = Math.Max(1, Screen.height);
            float tan = TanHalfFov;
            var local = new Vector3(
                (pos.x / w * 2f - 1f) * tan * aspect,
                (pos.y / h * 2f - 1f) * tan,
                1f);
            Vector3 world = transform.TransformDirection(local);
            return new Ray(transform.position + world * nearClipPlane, world);
        }

        /// <summary>Pixel coordinates of a world point; z is its depth along transform.forward.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformDirection(position - transform.position);
            float tan = TanHalfFov;
            float x = local.x / (local.z * tan * aspect);
            float y = local.y / (local.z * tan);
            return new Vector3((x + 1f) * 0.5f * Screen.width, (y + 1f) * 0.5f * Screen.height, local.z);
        }

        /// <summary>Whether any part of the world points lies in the view frustum (all corners outside one plane = no).</summary>
        internal bool SeesAny(Vector3[] points)
        {
            float tan = TanHalfFov, tanX = tan * aspect;
            var local = new Vector3[points.Length];
            for (int i = 0; i < points.Length; i++)
                local[i] = transform.InverseTransformDirection(points[i] - transform.position);
            for (int plane = 0; plane < 6; plane++)
            {
                bool allOutside = true;
                foreach (var p in local)
                {
                    bool outside = plane switch
                    {
                        0 => p.z < nearClipPlane,
                        1 => p.z > farClipPlane,
                        2 => p.x > p.z * tanX,
                        3 => p.x < -p.z * tanX,
                        4 => p.y > p.z * tan,
                        _ => p.y < -p.z * tan,
                    };
                    if (!outside) { allOutside = false; break; }
                }
                if (allOutside) return false;
            }
            return true;
        }

        #region Visibility

        // The renderers inside the main camera's view at the last step, in the order they entered.
        private static List<Renderer> _visible = new List<Renderer>();

        /// <summary>
        /// Once a frame, after LateUpdate: OnBecameVisible() to the object of each renderer that came
        /// into the main camera's view, OnBecameInvisible() to each that left it (or was disabled);
        /// Renderer.isVisible follows.
        /// A renderer is its object's BoxCollider when it has one, else the point at its position.
        /// A renderer that is disabled, on an inactive object or destroyed is not visible; messages go
        /// only to active, alive objects.
        /// </summary>
        internal static void StepVisibility()
        {
            Camera cam = main;
            var now = new List<Renderer>();
            var nowSet = new HashSet<Renderer>(ReferenceEqualityComparer.Instance);
            if (cam)
            {
                foreach (var r in Object.FindObjectsOfType<Renderer>())
                {
                    if (!r || !r.enabled || !r.gameObject.activeInHierarchy) continue;
                    var box = r.GetComponent<BoxCollider>();
                    Vector3[] points = box && box.TryGetBox(out var obb) ? obb.Corners() : new[] { r.transform.position };
                    if (!cam.SeesAny(points)) continue;
                    now.Add(r);
                    nowSet.Add(r);
                }
            }

            var before = _visible;
            var beforeSet = new HashSet<Renderer>(before, ReferenceEqualityComparer.Instance);
            _visible = now;

            foreach (var r in before)
                if (!nowSet.Contains(r))
                {
                    r.isVisible = false;
                    Send(r, "OnBecameInvisible");
                }
            foreach (var r in now)
                if (!beforeSet.Contains(r))
                {
                    r.isVisible = true;
                    Send(r, "OnBecameVisible");
                }
        }

        private static void Send(Renderer r, string message)
        {
            if (!r) return;
            GameObject go = r.gameObject;
            if (go && go.activeInHierarchy) go.SendMessageToBehaviours(message, null);
        }

        /// <summary>Forgets which renderers were visible (the host's reset).</summary>
        internal static void ResetAll()
        {
            foreach (var r in _visible) r.isVisible = false;
            _visible = new List<Renderer>();
        }

        #endregion
    }
}
