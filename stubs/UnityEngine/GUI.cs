// Stand-ins for the engine's immediate-mode GUI (GUI, GUIStyle, GUIStyleState, TextAnchor) and
// Gizmos. Nothing is drawn: the calls do nothing and the colours and styles keep their values.
namespace UnityEngine
{
	public enum TextAnchor { UpperLeft = 0, MiddleCenter = 4 }

	public class GUIStyleState
	{
		public GUIStyleState()
		{
			textColor = Color.black;
		}

		public Color textColor { get; set; }
	}

	public class GUIStyle
	{
		public GUIStyle()
		{
			normal = new GUIStyleState();
			alignment = TextAnchor.UpperLeft;
		}

		public GUIStyleState normal { get; set; }
		public TextAnchor alignment { get; set; }
		/// <summary>0 is the font's own size.</summary>
		public int fontSize { get; set; }
	}

	public static class GUI
	{
		static GUI()
		{
			color = Color.white;
		}

		public static Color color { get; set; }

		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void DrawTexture(Rect position, Texture image) { }
	}

	public static class Gizmos
	{
		static Gizmos()
		{
			color = Color.white;
		}

		public static Color color { get; set; }

		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
