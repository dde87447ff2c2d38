// Stand-in for the Unity engine: immediate-mode GUI (labels recorded for the host), GUIStyle and the legacy GUIText.
namespace UnityEngine
{
	public class GUI
	{
		public static void Label(Rect position, string text, GUIStyle style) { Host.guiLabels.Add(text); }
	}

	public sealed class GUIStyle
	{
		public GUIStyleState normal { get; set; } = new GUIStyleState();

		public TextAnchor alignment { get; set; }

		public int fontSize { get; set; }
	}

	public class GUIStyleState
	{
		public Color textColor { get; set; }
	}

	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		UpperRight = 2,
		MiddleLeft = 3,
		MiddleCenter = 4,
		MiddleRight = 5,
		LowerLeft = 6,
		LowerCenter = 7,
		LowerRight = 8
	}

	public class GUIElement : Behaviour
	{
	}

	public sealed class GUIText : GUIElement
	{
		public string text { get; set; } = "";
	}
}
