// Stand-in for UnityEngine.RenderSettings, QualitySettings and Screen: scene lighting values, the quality level and the screen size.
namespace UnityEngine
{
    public static class RenderSettings
    {
        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);

        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);

        // For the Host's fresh start.
        internal static void Reset()
        {
            fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
            ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
        }
    }

    public static class QualitySettings
    {
        private static int level;

        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }

        public static int GetQualityLevel() { return level; }

        internal static void Reset() { level = 0; }
    }

    public static class Screen
    {
        // 1920x1080 unless the host says otherwise.
        public static int width { get; set; } = 1920;

        public static int height { get; set; } = 1080;

        internal static void Reset()
        {
            width = 1920;
            height = 1080;
        }
    }
}
