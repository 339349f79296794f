// Stand-in for the game engine's object model (UnityEngine 4.x script API): objects, components,
// transforms and behaviours. It draws nothing; Engine.cs runs the scripts' messages and frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum HideFlags { None, HideAndDontSave }

	public class Object
	{
		[NonSerialized] internal bool destroyed;
		public HideFlags hideFlags;
		string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b))
				return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override string ToString() { return name; }

		public static void Destroy(Object o) { Engine.Destroy(o); }

		/// <summary>
		/// The cast means only a GameObject can be cloned in this stub, and any other object
		/// throws; Unity also clones from a component, copying its whole object and returning the
		/// matching component of the copy.
		/// </summary>
		public static Object Instantiate(Object original) { return Engine.Clone((GameObject)original); }

		/// <summary>
		/// The rotation is ignored in this stub; Unity applies it to the clone.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone((GameObject)original, position); }

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = Engine.Find(type);
			Array typed = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
				typed.SetValue(found[i], i);
			return (Object[])typed;
		}

		public static T[] FindObjectsOfType<T>() where T : Object { return Engine.Find(typeof(T)).Cast<T>().ToArray(); }

		public static Object FindObjectOfType(Type type) { return Engine.Find(type).FirstOrDefault(); }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
	}

	public sealed class GameObject : Object
	{
		static int created;
		internal readonly int order = created++;
		internal readonly List<Component> components = new List<Component>();
		internal bool inScene;
		bool active = true;
		/// <summary>
		/// Any string is accepted as a tag here; Unity throws for a tag that is not defined.
		/// </summary>
		public string tag = "Untagged";
		public readonly Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
		}

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			active = value;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			Component c = Engine.Attach(this, type);
			Engine.Refresh(this);
			return c;
		}

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public T[] GetComponents<T>() where T : Component { return components.OfType<T>().Where(c => !c.destroyed).ToArray(); }

		public static GameObject Find(string name) { return (GameObject)Engine.Find(typeof(GameObject)).FirstOrDefault(o => o.name == name); }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		/// <summary>
		/// The tag is read-only on a component here; Unity also lets it be set through the
		/// component.
		/// </summary>
		public string tag { get { return owner.tag; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }

		public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
		public T[] GetComponents<T>() where T : Component { return owner.GetComponents<T>(); }

		public T GetComponentInParent<T>() where T : Component
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T found = t.gameObject.GetComponent<T>();
				if (found != null)
					return found;
			}
			return null;
		}

		public Renderer renderer { get { return owner.renderer; } }
		public GUIText guiText { get { return owner.guiText; } }
		public GUITexture guiTexture { get { return owner.guiTexture; } }
		public AudioSource audio { get { return owner.audio; } }
		public Animation animation { get { return owner.animation; } }
		public ParticleSystem particleSystem { get { return owner.particleSystem; } }
	}

	/// <summary>Positions add up along the parents; rotation is not modelled.</summary>
	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		[NonSerialized] Transform parentTransform;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();

		public Vector3 position
		{
			// The parent's scale is not applied here; Unity multiplies a child's local position by
			// its parents' scale.
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 world = position;
				if (parentTransform != null)
					parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null)
					value.children.Add(this);
				position = world;
			}
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		[NonSerialized] internal bool live;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				isEnabled = value;
				if (owner != null)
					Engine.Refresh(owner);
			}
		}

		/// <summary>Called when the behaviour starts or stops running: active, enabled and in the scene.</summary>
		internal virtual void SetLive(bool value) { live = value; }
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Coroutine : YieldInstruction
	{
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal string methodName;
		internal int resumeFrame;
		internal float resumeTime;
		internal bool done;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;
		[NonSerialized] internal List<Coroutine> coroutines = new List<Coroutine>();
		[NonSerialized] internal List<Invocation> invocations = new List<Invocation>();

		internal class Invocation
		{
			public string method;
			public float time;
			public float rate;
		}

		internal override void SetLive(bool value)
		{
			if (value == live)
				return;
			if (value)
			{
				// Awake is sent only when the behaviour first goes live, so a disabled script on
				// an active object is not awoken here; Unity calls Awake for it anyway.
				if (!awoken)
				{
					awoken = true;
					Engine.Send(this, "Awake");
					if (!Engine.ShouldRun(this))
						return;
				}
				live = true;
				Engine.Send(this, "OnEnable");
			}
			else
			{
				live = false;
				StopAllCoroutines();
				Engine.Send(this, "OnDisable");
			}
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine();
			c.stack.Push(routine);
			coroutines.Add(c);
			Engine.Step(this, c);
			return c;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in coroutines.Where(c => c.methodName == methodName))
				c.done = true;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in coroutines)
				c.done = true;
			coroutines.Clear();
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			invocations.Add(new Invocation { method = methodName, time = Time.time + time, rate = repeatRate });
		}

		public void CancelInvoke() { invocations.Clear(); }

		public void CancelInvoke(string methodName) { invocations.RemoveAll(i => i.method == methodName); }
	}
}
