// Plain stand-in for Unity's immediate-mode GUI, the renderer's part: each frame's labels and textures are recorded
// (text or texture name, rect, colour) for the host to print.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { MiddleLeft, MiddleCenter, MiddleRight }

    public class GUIContent
    {
        public string text;
        public GUIContent(string text) { this.text = text; }
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;

        /// <summary>Half the font size a character wide, one font size high.</summary>
        public Vector2 CalcSize(GUIContent content)
        {
            int size = fontSize > 0 ? fontSize : 13;
            return new Vector2(content.text.Length * size * 0.5f, size);
        }
    }

    public class GUISkin
    {
        public GUIStyle label = new GUIStyle();
    }

    public class GUIDraw
    {
        public string text;
        public string texture;
        public Rect rect;
        public Color color;
    }

    public static class GUI
    {
        public static Color color = Color.white;
        public static GUISkin skin = new GUISkin();

        /// <summary>What was drawn in the last frame.</summary>
        public static List<GUIDraw> draws = new List<GUIDraw>();

        public static void Label(Rect position, string text) { draws.Add(new GUIDraw { text = text, rect = position, color = color }); }
        public static void DrawTexture(Rect position, Texture2D image) { draws.Add(new GUIDraw { texture = image.name, rect = position, color = color }); }
    }
}
