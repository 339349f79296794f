// Stand-in for the game engine's GUI: screen-space GUIText and GUITexture elements, and the
// immediate GUI (text field, button) driven by the host's typed text and taps.
// GUIText has no font here, so its screen rect is a plain estimate: width = characters x fontSize / 2,
// height = fontSize, centred on its position.
using System.Linq;

namespace UnityEngine
{
	public class GUIElement : Behaviour
	{
		/// <summary>In pixels from the bottom-left: the position (viewport 0..1) times the screen size.</summary>
		public virtual Rect GetScreenRect()
		{
			Vector3 p = transform.position;
			return new Rect(p.x * Screen.width, p.y * Screen.height, 0, 0);
		}
	}

	public class GUIText : GUIElement
	{
		public string text = "";
		public int fontSize = 16;
		public Color color = Color.white;
		Material textMaterial;

		public Material material
		{
			get { return textMaterial ?? (textMaterial = new Material((Shader)null)); }
			set { textMaterial = value; }
		}

		public override Rect GetScreenRect()
		{
			Rect at = base.GetScreenRect();
			float width = (text ?? "").Length * fontSize / 2f;
			return new Rect(at.x - width / 2, at.y - fontSize / 2f, width, fontSize);
		}
	}

	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = Color.white;
		public Rect pixelInset;

		public override Rect GetScreenRect()
		{
			Rect at = base.GetScreenRect();
			return new Rect(at.x + pixelInset.x, at.y + pixelInset.y, pixelInset.width, pixelInset.height);
		}
	}

	public class GUIStyle
	{
		public int fontSize;
	}

	public class GUISkin
	{
		public GUIStyle textField = new GUIStyle();
		public GUIStyle button = new GUIStyle();
	}

	/// <summary>GUI rects count y from the top of the screen.</summary>
	public static class GUI
	{
		public static GUISkin skin = new GUISkin();

		/// <summary>Returns what the host typed this frame, else the text it was given.</summary>
		public static string TextField(Rect position, string text)
		{
			string shown = Engine.typedText ?? text;
			Engine.drawn.Add(new GUIControl { kind = "TextField", rect = position, text = shown });
			return shown;
		}

		/// <summary>True in the frame a touch begins inside the button.</summary>
		public static bool Button(Rect position, string text)
		{
			Engine.drawn.Add(new GUIControl { kind = "Button", rect = position, text = text });
			return Input.touches.Any(t => t.phase == TouchPhase.Began && position.Contains(new Vector2(t.position.x, Screen.height - t.position.y)));
		}
	}
}
