// Stand-in for Unity 4's object model (UnityEngine.Object, GameObject, Component, Transform,
// Behaviour, MonoBehaviour, Renderer, Collider): the scene hierarchy and the lifecycle that
// Unity's player drives, as far as the game's scripts use them. See Player for the host side.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static implicit operator bool(Object o) { return o is not null && !o.destroyed; }

		/// <summary>
		/// A zero delay destroys at once here, and a later one is run by the frame timers; Unity
		/// finishes destruction only after the current Update loop.
		/// </summary>
		public static void Destroy(Object obj, float t = 0f) { Player.ScheduleDestroy(obj, t); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal readonly int order;
		bool active = true;

		public string tag = "Untagged";
		public Transform transform { get; }
		public Renderer renderer { get; }
		public Collider collider { get; }

		public GameObject(string name)
		{
			this.name = name;
			// Every object here gets a Renderer and a Collider, so they are never null, unlike
			// Unity, where a new GameObject has only a Transform.
			transform = Attach(new Transform());
			renderer = Attach(new Renderer());
			collider = Attach(new Collider());
			order = Player.Register(this);
		}

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get
			{
				var parent = transform.parent;
				return active && !destroyed && (parent == null || parent.gameObject.activeInHierarchy);
			}
		}

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			// Only Awake reaches scripts on activation here; Unity also calls OnEnable and
			// OnDisable.
			if (was && !activeInHierarchy) Player.Deactivated(this);
			if (!was && activeInHierarchy) Player.Activated(this);
		}

		T Attach<T>(T component) where T : Component
		{
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : class
		{
			return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
		}

		public T AddComponent<T>() where T : Component
		{
			var component = Attach((T)Activator.CreateInstance(typeof(T), true));
			// As Unity's serializer does, a serialized string field left null starts as "".
			for (var type = typeof(T); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField), false);
					if (serialized && field.FieldType == typeof(string) && field.GetValue(component) == null)
						field.SetValue(component, "");
				}
			}
			if (component is MonoBehaviour behaviour && Player.built && activeInHierarchy) Player.Awake(behaviour);
			return component;
		}

		/// <summary>An active object of the current scene with that name, else null.</summary>
		public static GameObject Find(string name)
		{
			// A name containing '/' is matched whole here, while Unity reads it as a hierarchy
			// path.
			return Player.Objects().FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		}

		public void SendMessage(string methodName) { Send(methodName, false, null); }

		public void SendMessage(string methodName, object value) { Send(methodName, true, value); }

		void Send(string methodName, bool hasValue, object value)
		{
			bool received = false;
			foreach (var behaviour in components.OfType<MonoBehaviour>().Where(c => !c.destroyed).ToList())
			{
				var method = Player.FindMethod(behaviour.GetType(), methodName);
				if (method == null) continue;
				received = true;
				var parameters = method.GetParameters();
				method.Invoke(behaviour, parameters.Length == 0 ? null : new[] { hasValue ? value : null });
			}
			if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Collider collider { get { return gameObject.collider; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
	}

	/// <summary>Position, scale and euler rotation; a parent's position and scale carry to its children.</summary>
	public class Transform : Component
	{
		Transform parentTransform;
		readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 localEulerAngles;

		public Transform parent
		{
			get { return parentTransform; }
			// Setting parent keeps localPosition here, so the world position moves; Unity keeps
			// the world position.
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public Vector3 lossyScale
		{
			get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); }
		}

		public Vector3 position
		{
			// Rotation is ignored here, unlike Unity: the position is the parent's position plus
			// the scaled local offset.
			get { return parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition); }
			set { localPosition = parent == null ? value : Vector3.Unscale(value - parent.position, parent.lossyScale); }
		}

		public Vector3 eulerAngles
		{
			// Euler angles simply add here; Unity composes the rotations.
			get { return parent == null ? localEulerAngles : parent.eulerAngles + localEulerAngles; }
			set { localEulerAngles = parent == null ? value : value - parent.eulerAngles; }
		}

		public int childCount { get { return children.Count(c => !c.gameObject.destroyed); } }

		public Transform GetChild(int index) { return children.Where(c => !c.gameObject.destroyed).ElementAt(index); }

		/// <summary>Walks children by a path such as "A/B"; inactive children are found too.</summary>
		public Transform Find(string path)
		{
			Transform current = this;
			foreach (var part in path.Split('/'))
			{
				current = current.children.FirstOrDefault(c => c.name == part && !c.gameObject.destroyed);
				if (current == null) return null;
			}
			return current;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		/// <summary>Host side: the drawn size before scaling, as the sprite's art would give it.</summary>
		public Vector3 localSize;
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(localSize, transform.lossyScale)); } }
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class Coroutine
	{
		internal readonly MonoBehaviour owner;
		internal readonly string methodName;
		internal readonly Stack<IEnumerator> routines = new Stack<IEnumerator>();
		internal object waitingFor;
		internal int lastStepFrame;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.methodName = methodName;
			routines.Push(routine);
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Player.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			var method = Player.FindMethod(GetType(), methodName);
			if (method == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started! (" + name + ")");
				return null;
			}
			var arguments = method.GetParameters().Length == 0 ? null : new[] { value };
			return Player.StartCoroutine(this, (IEnumerator)method.Invoke(this, arguments), methodName);
		}

		public void StopCoroutine(string methodName) { Player.StopCoroutines(this, methodName); }

		public void Invoke(string methodName, float time) { Player.ScheduleInvoke(this, methodName, time); }
	}
}
