// Part of the plain stand-in for the Unity engine (not the engine itself): an orthographic camera, nothing drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [System.NonSerialized] internal static readonly List<Camera> all = new List<Camera>();

        public bool orthographic = true;
        public float orthographicSize = 5f;
        float fixedAspect = -1f;

        // The first enabled, active camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (Camera c in all)
                    if (c.isActiveAndEnabled && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        // Width over height: the screen's, unless a script set it.
        public float aspect
        {
            get { return fixedAspect > 0f ? fixedAspect : (float)Screen.width / Screen.height; }
            set { fixedAspect = value; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float halfH = orthographicSize, halfW = orthographicSize * aspect;
            Vector3 local = new Vector3((p.x / Screen.width * 2f - 1f) * halfW, (p.y / Screen.height * 2f - 1f) * halfH, p.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float halfH = orthographicSize, halfW = orthographicSize * aspect;
            return new Vector3((local.x / halfW + 1f) * 0.5f * Screen.width, (local.y / halfH + 1f) * 0.5f * Screen.height, local.z);
        }

        // From the near plane (0.3 in front) under the screen point, along the camera's forward.
        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(p.x, p.y, 0.3f));
            return new Ray(origin, transform.rotation * Vector3.forward);
        }
    }
}
