// Stand-in for Unity's immediate-mode GUI (GUI, GUIStyle, GUIContent, Font ...): nothing is
// drawn; the state holds its values, sizes are estimated from text length, buttons return false.
namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public class Font : Object
	{
		public Material material;
		public int fontSize = 14;
	}

	public class GUIContent
	{
		public string text = "", tooltip = "";
		public Texture image;
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
		public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState();
		public TextAnchor alignment;
		public bool wordWrap;
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public GUIStyle() { }
		public GUIStyle(GUIStyle o)
		{
			alignment = o.alignment; wordWrap = o.wordWrap; font = o.font; fontSize = o.fontSize; fontStyle = o.fontStyle;
			normal.textColor = o.normal.textColor; normal.background = o.normal.background;
		}
		int Size { get { return fontSize > 0 ? fontSize : font != null ? font.fontSize : 14; } }
		public float lineHeight { get { return Mathf.Ceil(Size * 1.2f); } }
		public Vector2 CalcSize(GUIContent content)
		{
			string t = content != null ? content.text ?? "" : "";
			float w = 0;
			// Width is guessed as half the font size for each character of the longest line, and
			// height as one line height per line. Unity measures the glyphs of the style's font,
			// so sizes here only approximate real ones.
			foreach (var line in t.Split('\n')) w = Mathf.Max(w, line.Length * Size * 0.5f);
			return new Vector2(Mathf.Ceil(w), lineHeight * t.Split('\n').Length);
		}
		public float CalcHeight(GUIContent content, float width)
		{
			string t = content != null ? content.text ?? "" : "";
			float lines = 0;
			foreach (var line in t.Split('\n'))
				lines += wordWrap && width > 0 ? Mathf.Max(1, Mathf.Ceil(line.Length * Size * 0.5f / width)) : 1;
			return lines * lineHeight;
		}
	}

	public class GUISkin : Object
	{
		public Font font;
		public GUIStyle box = new GUIStyle(), button = new GUIStyle(), label = new GUIStyle(), textField = new GUIStyle();
	}

	public static class GUI
	{
		public static Color color = Color.white, backgroundColor = Color.white, contentColor = Color.white;
		public static int depth;
		public static bool enabled = true;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static GUISkin skin = new GUISkin();

		public static void DrawTexture(Rect position, Texture image) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { }
		/// <summary>
		/// This call and the other drawing calls in GUI draw nothing here. Unity renders them
		/// during the OnGUI repaint.
		/// </summary>
		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Label(Rect position, GUIContent content) { }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { }
		public static void Label(Rect position, Texture image) { }
		public static void Box(Rect position, string text) { }
		public static void Box(Rect position, GUIContent content, GUIStyle style) { }
		/// <summary>
		/// The text comes back unchanged, so nothing is ever typed into a field here. Unity returns
		/// the string as edited by keyboard input.
		/// </summary>
		public static string TextField(Rect position, string text) { return text; }
		public static string TextField(Rect position, string text, GUIStyle style) { return text; }
		public static string TextField(Rect position, string text, int maxLength) { return text; }
		public static void BeginGroup(Rect position) { }
		public static void EndGroup() { }
	}
}
