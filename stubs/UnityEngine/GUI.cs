// Stand-in for Unity's IMGUI (GUI, GUILayout, GUIStyle, GUISkin, GUIContent). Nothing is drawn:
// each control is recorded in order with its name (its text, else its image's name, else its
// style's name), and Button returns true for the one control the host clicked in that frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Control
	{
		public string kind;
		public string name;
		public Rect rect;

		public override string ToString()
		{
			return kind + " " + string.Join(" / ", name.Split('\n', System.StringSplitOptions.RemoveEmptyEntries));
		}

		// A name matches the whole name or its first line, such as "Level 1" of a level button.
		public bool Is(string target)
		{
			return name == target || name.Split('\n')[0] == target;
		}
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		public static GUISkin skin;
		// The controls drawn in the last frame, in order.
		public static readonly List<Control> drawn = new List<Control>();
		// "NAME" or "NAME#n" (the n-th of equal names): the control to press in the next frame.
		public static string click;

		internal static bool Draw(string kind, Rect rect, string text, Texture image, GUIStyle style)
		{
			string name = !string.IsNullOrEmpty(text) ? text : image != null ? image.name : style != null ? style.name : string.Empty;
			Control control = new Control { kind = kind, name = name ?? string.Empty, rect = rect };
			drawn.Add(control);
			if (click == null || kind != "Button")
				return false;
			string[] target = click.Split('#');
			int n = target.Length > 1 ? int.Parse(target[1]) : 1;
			return control.Is(target[0]) && drawn.Count(c => c.Is(target[0])) == n;
		}

		public static void Box(Rect position, string text) { Draw("Box", position, text, null, null); }
		public static void Box(Rect position, Texture image) { Draw("Box", position, null, image, null); }
		public static void Box(Rect position, GUIContent content) { Draw("Box", position, content.text, content.image, null); }
		public static void Box(Rect position, Texture image, GUIStyle style) { Draw("Box", position, null, image, style); }
		public static bool Button(Rect position, Texture image) { return Draw("Button", position, null, image, null); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return Draw("Button", position, null, image, style); }

		// Runs the window's function in place and keeps the window where it was asked for.
		public static Rect Window(int id, Rect clientRect, WindowFunction func, Texture image, GUIStyle style)
		{
			Draw("Window", clientRect, null, image, style);
			func(id);
			return clientRect;
		}

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style)
		{
			Draw("Window", clientRect, text, null, style);
			func(id);
			return clientRect;
		}
	}

	public class GUILayoutOption
	{
		internal bool width;
		internal float value;
	}

	public static class GUILayout
	{
		static Rect Size(GUILayoutOption[] options)
		{
			Rect rect = new Rect();
			foreach (GUILayoutOption option in options)
			{
				if (option.width) rect.width = option.value;
				else rect.height = option.value;
			}
			return rect;
		}

		public static GUILayoutOption Width(float width) { return new GUILayoutOption { width = true, value = width }; }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption { value = height }; }

		public static void BeginArea(Rect screenRect) { GUI.Draw("Area", screenRect, null, null, null); }
		public static void EndArea() { }
		public static void BeginVertical() { }
		public static void EndVertical() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void FlexibleSpace() { }
		public static void Space(float pixels) { }

		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Draw("Button", Size(options), text, null, style); }
		public static bool Button(Texture image, GUIStyle style, params GUILayoutOption[] options) { return GUI.Draw("Button", Size(options), null, image, style); }
		public static void Box(string text, params GUILayoutOption[] options) { GUI.Draw("Box", Size(options), text, null, null); }
		public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Draw("Box", Size(options), text, null, style); }
		public static void Box(Texture image, GUIStyle style, params GUILayoutOption[] options) { GUI.Draw("Box", Size(options), null, image, style); }
		public static void Box(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GUI.Draw("Box", Size(options), content.text, content.image, style); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Draw("Label", Size(options), text, null, style); }

		// Returns the position it is given; the host's touches move it through the scripts.
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
		{
			GUI.Draw("ScrollView", Size(options), scrollPosition.ToString(), null, null);
			return scrollPosition;
		}

		public static void EndScrollView() { }
	}

	public class GUIContent
	{
		public string text;
		public Texture image;

		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
	}

	public class GUIStyleState
	{
		public Texture2D background;
	}

	public class RectOffset
	{
		public int left, right, top;
	}

	public class GUIStyle
	{
		public string name;
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
		public RectOffset padding = new RectOffset();
		public Font font;
		public Vector2 contentOffset;
		public float fixedWidth;
		public float fixedHeight;
	}

	public class GUISkin : Object
	{
		public GUIStyle horizontalScrollbar = new GUIStyle();
		public GUIStyle horizontalScrollbarThumb = new GUIStyle();
	}
}
