// Stand-in for Unity's small engine modules the scripts call: Graphics (Blit), Gizmos (editor drawing),
// SleepTimeout. Nothing is drawn, so the drawing calls do nothing.
namespace UnityEngine
{
    public static class Graphics
    {
        /// <summary>
        /// Unlike Unity's Blit, dest stays unchanged.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
