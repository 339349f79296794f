// Stand-in for the game engine's player loop. The host (example/, tests/) builds the objects, loads
// them as the scene, feeds input and runs frames; the scripts' messages are found by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public class GUIControl
	{
		public string kind;
		public Rect rect;
		public string text;
	}

	public static class Engine
	{
		static readonly List<GameObject> scene = new List<GameObject>();
		static readonly List<Object> doomed = new List<Object>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static readonly List<Touch> nextTouches = new List<Touch>();
		static readonly List<KeyCode> nextKeys = new List<KeyCode>();
		static string nextText;
		internal static int frame;
		internal static string typedText;
		internal static readonly List<GUIControl> drawn = new List<GUIControl>();
		static List<GUIControl> lastDrawn = new List<GUIControl>();

		public static bool QuitRequested { get; internal set; }
		public static IReadOnlyList<GUIControl> GuiControls { get { return lastDrawn; } }

		public static void Touch(int fingerId, Vector2 position, TouchPhase phase) { nextTouches.Add(new Touch(fingerId, position, phase)); }
		public static void KeyDown(KeyCode key) { nextKeys.Add(key); }
		public static void Type(string text) { nextText = text; }

		public static void Reset()
		{
			foreach (GameObject go in scene)
				go.destroyed = true;
			scene.Clear();
			doomed.Clear();
			nextTouches.Clear();
			nextKeys.Clear();
			nextText = null;
			lastDrawn = new List<GUIControl>();
			Input.touches = new Touch[0];
			Input.keys.Clear();
			Time.timeScale = 1;
			Time.time = 0;
			Time.deltaTime = 0;
			QuitRequested = false;
			PlayerPrefs.Clear();
			Social.Active = null;
		}

		/// <summary>The roots and their children join the scene, then wake in creation order.</summary>
		public static void LoadScene(params GameObject[] roots)
		{
			List<GameObject> loaded = roots.SelectMany(Tree).OrderBy(o => o.order).ToList();
			foreach (GameObject go in loaded)
				go.inScene = true;
			scene.AddRange(loaded);
			scene.Sort((a, b) => a.order.CompareTo(b.order));
			foreach (GameObject go in loaded)
				Wake(go);
		}

		public static void Frame(float dt)
		{
			frame++;
			Input.touches = nextTouches.ToArray();
			Input.keys.Clear();
			Input.keys.AddRange(nextKeys);
			typedText = nextText;
			nextTouches.Clear();
			nextKeys.Clear();
			nextText = null;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;

			foreach (MonoBehaviour b in Running<MonoBehaviour>())
			{
				if (!b.started && b.live)
				{
					b.started = true;
					Send(b, "Start");
				}
			}
			foreach (MonoBehaviour b in Running<MonoBehaviour>())
			{
				if (b.started && b.live)
					Send(b, "Update");
			}
			foreach (MonoBehaviour b in Running<MonoBehaviour>())
				RunTimers(b);
			foreach (Animation a in Running<Animation>())
				a.Advance(Time.deltaTime);
			foreach (MonoBehaviour b in Running<MonoBehaviour>())
			{
				Camera cam = b.gameObject.GetComponent<Camera>();
				if (b.live && cam != null && cam.enabled)
					Send(b, "OnPostRender");
			}
			drawn.Clear();
			// OnGUI is sent once per frame here; Unity calls it once for each GUI event, so at
			// least for layout and again for repaint.
			foreach (MonoBehaviour b in Running<MonoBehaviour>())
			{
				if (b.live)
					Send(b, "OnGUI");
			}
			lastDrawn = drawn.ToList();
			// Objects given to Destroy go only at the end of the frame here, after OnPostRender
			// and OnGUI have run; Unity removes them after the Update loop and before rendering.
			while (doomed.Count > 0)
			{
				Object o = doomed[0];
				doomed.RemoveAt(0);
				if (o is GameObject go)
				{
					foreach (GameObject part in Tree(go).Reverse())
						Release(part);
				}
				else if (o is Component c && !c.destroyed)
				{
					Release(c);
					c.owner.components.Remove(c);
				}
			}
			Input.touches = new Touch[0];
			Input.keys.Clear();
			typedText = null;
		}

		internal static IEnumerable<GameObject> Tree(GameObject root)
		{
			yield return root;
			foreach (Transform child in root.transform.children.ToList())
				foreach (GameObject go in Tree(child.gameObject))
					yield return go;
		}

		static List<T> Running<T>() where T : Behaviour
		{
			return scene.Where(o => !o.destroyed).SelectMany(o => o.components.OfType<T>()).Where(b => b.live).ToList();
		}

		internal static List<Object> Find(Type type)
		{
			IEnumerable<GameObject> active = scene.Where(o => !o.destroyed && o.activeInHierarchy);
			if (type == typeof(GameObject))
				return active.Cast<Object>().ToList();
			return active.SelectMany(o => o.components).Where(c => type.IsInstanceOfType(c) && !c.destroyed).Cast<Object>().ToList();
		}

		internal static bool ShouldRun(Behaviour b)
		{
			GameObject go = b.gameObject;
			return go.inScene && !go.destroyed && !b.destroyed && b.enabled && go.activeInHierarchy;
		}

		static void Wake(GameObject go)
		{
			foreach (Behaviour b in go.components.OfType<Behaviour>().ToList())
			{
				if (!b.destroyed)
					b.SetLive(ShouldRun(b));
			}
		}

		/// <summary>After an activity change: every behaviour of the tree starts or stops running.</summary>
		internal static void Refresh(GameObject root)
		{
			if (!root.inScene || root.destroyed)
				return;
			foreach (GameObject go in Tree(root).ToList())
				Wake(go);
		}

		internal static Component Attach(GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.owner = go;
			go.components.Add(c);
			return c;
		}

		public static void Destroy(Object o)
		{
			if (o != null && !doomed.Contains(o))
				doomed.Add(o);
		}

		static void Release(GameObject go)
		{
			if (go.destroyed)
				return;
			foreach (Component c in go.components.ToList())
				Release(c);
			go.destroyed = true;
			go.inScene = false;
			if (go.transform.parent != null)
				go.transform.parent.children.Remove(go.transform);
			scene.Remove(go);
		}

		static void Release(Component c)
		{
			if (c is Behaviour b)
			{
				b.SetLive(false);
				if (b is MonoBehaviour mb && mb.awoken)
					Send(mb, "OnDestroy");
			}
			c.destroyed = true;
		}

		/// <summary>The most derived method of that name, private ones too, walking up the base classes.</summary>
		static MethodInfo Method(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo found))
				return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
			methods[(type, name)] = found;
			return found;
		}

		internal static void Send(MonoBehaviour b, string name)
		{
			MethodInfo m = Method(b.GetType(), name);
			if (m == null)
				return;
			try
			{
				object result = m.Invoke(b, null);
				if (result is IEnumerator routine)
					b.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				// Like the engine, an exception in one script is logged and the frame goes on.
				Console.Error.WriteLine(e.InnerException);
			}
		}

		/// <summary>Runs a coroutine up to its next yield.</summary>
		internal static void Step(MonoBehaviour owner, Coroutine c)
		{
			while (!c.done && c.stack.Count > 0)
			{
				IEnumerator top = c.stack.Peek();
				if (!top.MoveNext())
				{
					c.stack.Pop();
					continue;
				}
				object yielded = top.Current;
				if (yielded is IEnumerator nested)
				{
					c.stack.Push(nested);
					continue;
				}
				// Any other yielded value waits only until the next frame here, so a yielded
				// Coroutine is not waited on; Unity holds the caller until that coroutine
				// finishes.
				c.resumeFrame = frame + 1;
				c.resumeTime = yielded is WaitForSeconds wait ? Time.time + wait.seconds : 0;
				return;
			}
			c.done = true;
			owner.coroutines.Remove(c);
		}

		static void RunTimers(MonoBehaviour b)
		{
			foreach (Coroutine c in b.coroutines.ToList())
			{
				if (!b.live)
					break;
				if (!c.done && frame >= c.resumeFrame && Time.time >= c.resumeTime)
					Step(b, c);
			}
			foreach (MonoBehaviour.Invocation i in b.invocations.ToList())
			{
				if (!b.live || !b.invocations.Contains(i) || Time.time < i.time)
					continue;
				i.time += i.rate;
				Send(b, i.method);
			}
		}

		/// <summary>An animation event calls the method on every script of the object.</summary>
		internal static void SendEvent(GameObject go, string name)
		{
			foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
			{
				if (b.live)
					Send(b, name);
			}
		}

		internal static GameObject Clone(GameObject original, Vector3? position = null)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = Copy(original, null, map);
			root.name = original.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map.ToList())
			{
				if (pair.Key is Component from)
					CopyFields(from, (Component)pair.Value, map);
			}
			if (position.HasValue)
				root.transform.position = position.Value;
			List<GameObject> tree = Tree(root).ToList();
			foreach (GameObject go in tree)
				go.inScene = true;
			scene.AddRange(tree);
			foreach (GameObject go in tree)
				Wake(go);
			return root;
		}

		static GameObject Copy(GameObject from, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject to = new GameObject(from.name);
			to.tag = from.tag;
			if (!from.activeSelf)
				to.SetActive(false);
			map[from] = to;
			map[from.transform] = to.transform;
			to.transform.parent = parent;
			foreach (Component c in from.components.Where(c => !(c is Transform)))
				map[c] = Attach(to, c.GetType());
			foreach (Transform child in from.transform.children)
				Copy(child.gameObject, to.transform, map);
			return to;
		}

		/// <summary>Engine components copy all their state; scripts copy their public fields.</summary>
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType)
			{
				bool engineType = t.Namespace == "UnityEngine";
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// A private script field is skipped even if it is marked SerializeField;
					// Unity's Instantiate copies such fields too.
					if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || !(engineType || f.IsPublic))
						continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o && map.TryGetValue(o, out Object mapped))
				return mapped;
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(Remap(array.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
					copy.Add(Remap(item, map));
				return copy;
			}
			return value;
		}
	}
}
