// Stand-in for Unity's Camera and Light components. Nothing is rendered; the camera's projections are plain
// math for an orthographic or perspective camera at its transform over the whole screen.
using System;

namespace UnityEngine
{
    [Flags]
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }

    public sealed class Camera : Behaviour
    {
        [SerializeField] bool m_Orthographic;
        [SerializeField] float m_OrthographicSize = 5f;
        [SerializeField] float m_FieldOfView = 60f;
        [SerializeField] float m_NearClipPlane = 0.3f;
        [SerializeField] float m_FarClipPlane = 1000f;
        [SerializeField] DepthTextureMode m_DepthTextureMode;

        /// <summary>The first active, enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (var o in Engine.LiveObjects(typeof(Camera)))
                {
                    var cam = (Camera)o;
                    if (cam.isActiveAndEnabled && cam.CompareTag("MainCamera")) return cam;
                }
                return null;
            }
        }

        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
        public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
        public float farClipPlane { get { return m_FarClipPlane; } set { m_FarClipPlane = value; } }
        public DepthTextureMode depthTextureMode { get { return m_DepthTextureMode; } set { m_DepthTextureMode = value; } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        /// <summary>
        /// A zero screen height gives an aspect of 1 here. Unity's aspect can also be set by
        /// scripts, but in this stub it is read-only and always follows the screen size.
        /// </summary>
        public float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } }

        // Half the view's extent at distance 1 (perspective) or in world units (orthographic).
        float HalfHeight { get { return m_Orthographic ? m_OrthographicSize : Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad); } }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
        }
        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z);
        }

        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

        /// <summary>The ray from the near plane through the viewport point (0..1 across the screen).</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            var t = transform;
            float sx = (position.x - 0.5f) * 2f * HalfHeight * aspect;
            float sy = (position.y - 0.5f) * 2f * HalfHeight;
            if (m_Orthographic)
                return new Ray(t.position + t.right * sx + t.up * sy + t.forward * m_NearClipPlane, t.forward);
            var dir = (t.forward + t.right * sx + t.up * sy).normalized;
            return new Ray(t.position + dir * (m_NearClipPlane / Vector3.Dot(dir, t.forward)), dir);
        }

        /// <summary>x, y in viewport units (0..1 across the screen), z the distance along the camera's forward axis.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var t = transform;
            var d = position - t.position;
            float x = Vector3.Dot(d, t.right), y = Vector3.Dot(d, t.up), z = Vector3.Dot(d, t.forward);
            float scale = m_Orthographic ? 1f : (z == 0f ? float.PositiveInfinity : 1f / z);
            return new Vector3(x * scale / (2f * HalfHeight * aspect) + 0.5f, y * scale / (2f * HalfHeight) + 0.5f, z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
    }

    public enum LightShadows { None = 0, Hard = 1, Soft = 2 }

    public sealed class Light : Behaviour
    {
        [SerializeField] LightShadows m_Shadows = LightShadows.None;

        public LightShadows shadows { get { return m_Shadows; } set { m_Shadows = value; } }
    }
}
