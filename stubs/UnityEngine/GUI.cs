// Stand-in for the engine's immediate-mode GUI: the engine calls OnGUI each frame, and the labels and
// buttons a GameObject's OnGUI lays out are kept as what it shows that frame; nothing is drawn and no
// button is ever pressed. GUIUtility holds the system copy buffer.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
    }

    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;
    }

    public static class GUIUtility
    {
        public static string systemCopyBuffer { get; set; }
    }

    public static class GUILayout
    {
        internal static GameObject drawing;
        internal static readonly Dictionary<GameObject, List<string>> shown = new Dictionary<GameObject, List<string>>();

        static void Show(string text)
        {
            List<string> texts;
            if (!shown.TryGetValue(drawing, out texts))
            {
                shown[drawing] = texts = new List<string>();
            }
            texts.Add(text);
        }

        public static GUILayoutOption Width(float width)
        {
            return new GUILayoutOption();
        }

        public static GUILayoutOption Height(float height)
        {
            return new GUILayoutOption();
        }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            Show(text);
            return false;
        }

        public static void Label(string text, params GUILayoutOption[] options)
        {
            Show(text);
        }

        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            Show(text);
        }

        public static void BeginVertical(params GUILayoutOption[] options)
        {
        }

        public static void EndVertical()
        {
        }
    }
}
