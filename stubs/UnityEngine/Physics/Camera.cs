// Stand-in for Unity's Camera, Screen and RectTransformUtility (not the real ones): perspective/orthographic projection on a 1080x1920 screen.
using System;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }

    // Looks along its transform's +Z (left-handed, as Unity); scale of the transform is ignored.
    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f, fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f;
        public Rect rect = new Rect(0f, 0f, 1f, 1f); // viewport rect, 0..1 of the screen

        public Rect pixelRect
        {
            get => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
            set => rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height);
        }
        public float aspect { get { var r = pixelRect; return r.width / r.height; } }

        // First active and enabled camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>())
                    if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        // Half the view height at distance z along the camera's forward.
        float HalfHeight(float z) => orthographic ? orthographicSize : z * MathF.Tan(fieldOfView * MathF.PI / 360f);

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var t = transform; Vector3 d = position - t.position;
            float z = Vector3.Dot(d, t.forward), h = HalfHeight(z);
            return new Vector3(0.5f + Vector3.Dot(d, t.right) / (2f * h * aspect), 0.5f + Vector3.Dot(d, t.up) / (2f * h), z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var t = transform; float h = HalfHeight(position.z);
            return t.position + t.right * ((position.x - 0.5f) * 2f * h * aspect) + t.up * ((position.y - 0.5f) * 2f * h) + t.forward * position.z;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position); var r = pixelRect;
            return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
        }

        Vector3 ScreenToViewport(Vector3 p) { var r = pixelRect; return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z); }

        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewport(position));

        // The ray starts on the near plane; orthographic rays run along forward.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 v = ScreenToViewport(position); v.z = nearClipPlane;
            Vector3 o = ViewportToWorldPoint(v);
            return new Ray(o, orthographic ? transform.forward : (o - transform.position).normalized);
        }
    }

    public static class RectTransformUtility
    {
        // With no camera (overlay canvas) world units are screen pixels.
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
            Vector3 s = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(s.x, s.y);
        }
    }
}
