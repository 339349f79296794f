// Stand-in for the game engine's rendering: nothing is drawn. Cameras do plain orthographic maths;
// renderers, materials, lines and particles keep the values the scripts set.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5;
		public RenderTexture targetTexture;

		/// <summary>The camera tagged MainCamera.</summary>
		public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera"); } }

		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }

		/// <summary>
		/// The orthographic flag is never read, so points are always mapped orthographically here;
		/// Unity applies a perspective projection when the flag is false.
		/// </summary>
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 d = p - transform.position;
			float height = orthographicSize * 2;
			float width = height * Screen.width / Screen.height;
			return new Vector3(d.x / width + 0.5f, d.y / height + 0.5f, d.z);
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material shownMaterial;

		public Material material
		{
			get { return shownMaterial ?? (shownMaterial = new Material((Shader)null)); }
			set { shownMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class ParticleSystemRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class LineRenderer : Renderer
	{
		public float startWidth, endWidth;
		public Color startColor, endColor;
		public Vector3[] positions = new Vector3[0];

		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
		public void SetVertexCount(int count) { System.Array.Resize(ref positions, count); }

		/// <summary>Like the engine, an index past the vertex count is refused.</summary>
		public void SetPosition(int index, Vector3 position)
		{
			if (index < positions.Length)
				positions[index] = position;
		}
	}

	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;
		public bool isPlaying;

		public void Play() { isPlaying = true; }
		public void Pause() { isPlaying = false; }
		public void Stop() { isPlaying = false; }
		/// <summary>
		/// Clear does nothing in this stub; Unity removes every live particle of the system.
		/// </summary>
		public void Clear() { }
	}

	public class Shader : Object
	{
		/// <summary>
		/// A new shader is returned for any name here; Unity returns null when no shader has that
		/// name.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;

		public Material(Shader shader) { this.shader = shader; }

		/// <summary>A material from shader source text.</summary>
		public Material(string source) { shader = new Shader { name = source }; }

		public void SetVector(string name, Vector4 value) { properties[name] = value; }
		public void SetFloat(string name, float value) { properties[name] = value; }
		public bool SetPass(int pass) { return true; }
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
	}

	/// <summary>Immediate drawing: draws nothing.</summary>
	public static class GL
	{
		public const int LINES = 1;
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Color(Color c) { }
		public static void Vertex3(float x, float y, float z) { }
	}

	public static class Resources
	{
		public static void UnloadUnusedAssets() { }
	}
}
