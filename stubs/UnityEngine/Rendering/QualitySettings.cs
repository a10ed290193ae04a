// Stand-in for UnityEngine.QualitySettings and Display: the quality level chosen and the monitors the host reports.
namespace UnityEngine
{
    public static class QualitySettings
    {
        static int level = 5;

        static QualitySettings() { Engine.OnReset += () => level = names.Length - 1; }

        public static string[] names { get; } = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };

        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = Mathf.Clamp(index, 0, names.Length - 1); }
    }

    public class Display
    {
        /// <summary>The monitors; the host may replace the array (one, the size of Screen, by default).</summary>
        public static Display[] displays = { new Display(Screen.width, Screen.height) };
        public static Display main { get { return displays[0]; } }

        /// <summary>Host side: a monitor of that size.</summary>
        public Display(int width, int height)
        {
            systemWidth = width;
            systemHeight = height;
        }

        bool activated;

        public int systemWidth { get; }
        public int systemHeight { get; }
        public bool active { get { return activated || this == main; } }

        public void Activate() { activated = true; }
    }
}
