// Plain stand-in of the Unity engine: immediate-mode GUI (GUI, GUIUtility, GUIStyle, GUISkin, Event); draws are recorded in Engine.Drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	/// <summary>
	/// Only one value of each is defined in this stub; Unity's ScaleMode and EventType have more.
	/// </summary>
	public enum ScaleMode { StretchToFill }
	public enum EventType { Repaint }

	// OnGUI is called once a frame here, for the frame's repaint (clicks are handled in that same call).
	public class Event
	{
		public static Event current { get; } = new Event();
		public EventType type { get { return EventType.Repaint; } }
	}

	public class Font : Object { }

	public class GUIStyleState
	{
		public Color textColor = Color.black;
		public Texture2D background;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState(), active = new GUIStyleState();
		public int fontSize;
		public Font font;
		public TextAnchor alignment;
		public RectOffset padding = new RectOffset();
		public bool wordWrap;
	}

	public class GUISkin : Object
	{
		public GUIStyle box = new GUIStyle(), label = new GUIStyle(), button = new GUIStyle();
	}

	public static class GUI
	{
		static readonly GUISkin defaultSkin = new GUISkin { name = "Default" };
		static readonly List<(Rect clip, Vector2 offset)> scrolls = new List<(Rect, Vector2)>();
		internal static List<GUIRecord> records = new List<GUIRecord>();
		internal static Vector2? click;

		public static Color color = Color.white;
		public static bool enabled = true;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static int depth;
		public static GUISkin skin = defaultSkin;

		internal static void Reset(int guiDepth)
		{
			color = Color.white;
			enabled = true;
			matrix = Matrix4x4.identity;
			depth = guiDepth;
			skin = defaultSkin;
			scrolls.Clear();
			records = new List<GUIRecord>();
		}

		internal static void CheckBalanced()
		{
			if (scrolls.Count != 0) throw new InvalidOperationException("GUI.BeginScrollView without GUI.EndScrollView");
		}

		static Rect ToScreen(Rect r)
		{
			foreach (var s in scrolls) { r.x += s.offset.x; r.y += s.offset.y; }
			Vector3 a = matrix.MultiplyPoint3x4(new Vector3(r.xMin, r.yMin)), b = matrix.MultiplyPoint3x4(new Vector3(r.xMax, r.yMin));
			Vector3 c = matrix.MultiplyPoint3x4(new Vector3(r.xMin, r.yMax)), d = matrix.MultiplyPoint3x4(new Vector3(r.xMax, r.yMax));
			float x0 = Math.Min(Math.Min(a.x, b.x), Math.Min(c.x, d.x)), x1 = Math.Max(Math.Max(a.x, b.x), Math.Max(c.x, d.x));
			float y0 = Math.Min(Math.Min(a.y, b.y), Math.Min(c.y, d.y)), y1 = Math.Max(Math.Max(a.y, b.y), Math.Max(c.y, d.y));
			return new Rect(x0, y0, x1 - x0, y1 - y0);
		}

		static Rect Record(string kind, Rect position, string text, Texture image)
		{
			Rect r = ToScreen(position);
			records.Add(new GUIRecord { Kind = kind, Rect = r, Text = text, Image = image, Enabled = enabled });
			return r;
		}

		public static void Label(Rect position, string text) { Label(position, text, skin.label); }
		/// <summary>
		/// Only the style's normal background is recorded; its font, text colour, alignment and
		/// padding have no effect in this stub, unlike Unity.
		/// </summary>
		public static void Label(Rect position, string text, GUIStyle style) { Record("Label", position, text, style?.normal.background); }
		public static void Box(Rect position, string text) { Record("Box", position, text, skin.box.normal.background); }
		public static bool Button(Rect position, string text) { return Button(position, text, skin.button); }
		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Rect r = Record("Button", position, text, style?.normal.background);
			if (!(click is Vector2 p) || !enabled || !r.Contains(p)) return false;
			foreach (var s in scrolls) if (!s.clip.Contains(p)) return false;
			click = null;
			return true;
		}
		public static void DrawTexture(Rect position, Texture image) { Record("Texture", position, null, image); }
		/// <summary>
		/// The scaleMode and alphaBlend arguments are ignored in this stub; the texture is only
		/// recorded at the given rect.
		/// </summary>
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { DrawTexture(position, image); }

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
		{
			scrollPosition.x = Mathf.Clamp(scrollPosition.x, 0, Mathf.Max(0, viewRect.width - position.width));
			scrollPosition.y = Mathf.Clamp(scrollPosition.y, 0, Mathf.Max(0, viewRect.height - position.height));
			Rect clip = ToScreen(position);
			scrolls.Add((clip, new Vector2(position.x - scrollPosition.x - viewRect.x, position.y - scrollPosition.y - viewRect.y)));
			return scrollPosition;
		}
		public static void EndScrollView()
		{
			if (scrolls.Count == 0) throw new InvalidOperationException("GUI.EndScrollView without GUI.BeginScrollView");
			scrolls.RemoveAt(scrolls.Count - 1);
		}
	}

	public static class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			GUI.matrix = Matrix4x4.TRS(pivotPoint, Quaternion.Euler(0, 0, angle), Vector3.one)
				* Matrix4x4.TRS(new Vector3(-pivotPoint.x, -pivotPoint.y), Quaternion.identity, Vector3.one) * GUI.matrix;
		}
	}
}
