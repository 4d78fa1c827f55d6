// Stand-in for UnityEngine.RenderSettings, QualitySettings and Screen: scene lighting values, the quality level and a settable screen size.
namespace UnityEngine
{
    public sealed class RenderSettings : Object
    {
        private RenderSettings() { }

        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);

        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);

        // For the Host's fresh start.
        internal static void Reset()
        {
            fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
            ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
        }
    }

    public sealed class QualitySettings : Object
    {
        private static int level;

        private QualitySettings() { }

        public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }

        public static int GetQualityLevel() { return level; }

        internal static void Reset() { level = 0; }
    }

    public sealed class Screen
    {
        private Screen() { }

        // Settable by the host; 1920x1080 unless it says otherwise.
        public static int width { get; set; } = 1920;

        public static int height { get; set; } = 1080;

        internal static void Reset()
        {
            width = 1920;
            height = 1080;
        }
    }
}
