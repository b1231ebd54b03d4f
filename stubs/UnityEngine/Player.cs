// Stand-in for the host side of Unity's player: it stands a scene up, steps frames (lifecycle,
// coroutines, Invoke, Destroy), feeds taps, swipes and mouse clicks to Input, and records what the
// game asked of the outside world (log lines, URLs, requests) where a test or the start can read
// them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Player
	{
		/// <summary>The frame step in seconds (Time.deltaTime).</summary>
		public static float frameStep = 0.02f;
		/// <summary>Every Debug.Log line and stand-in call of the run, in order.</summary>
		public static readonly List<string> Log = new List<string>();
		/// <summary>Whether each line is also written to the console as it comes.</summary>
		public static bool echo;

		static List<GameObject> objects = new List<GameObject>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<(float due, Object target, string method)> timers = new List<(float, Object, string)>();
		static int counter;
		internal static bool built;
		internal static bool ended;
		internal static readonly Queue<Touch> touches = new Queue<Touch>();
		internal static GameObject pointerTarget;
		static bool clicking;
		/// <summary>Where a tap or click lands on the screen: its centre.</summary>
		static Vector2 PointerAt { get { return new Vector2(Screen.width * 0.5f, Screen.height * 0.5f); } }

		/// <summary>Ends whatever ran before and opens an empty scene of that name with its main camera.</summary>
		public static void NewScene(string levelName)
		{
			foreach (var old in objects)
			{
				old.destroyed = true;
				foreach (var component in old.components) component.destroyed = true;
			}
			objects = new List<GameObject>();
			coroutines = new List<Coroutine>();
			timers = new List<(float, Object, string)>();
			touches.Clear();
			Input.touch = null;
			pointerTarget = null;
			built = false;
			ended = false;
			Time.time = 0f;
			Time.frameCount = 0;
			Application.loadedLevelName = levelName;
			var camera = new GameObject("Main Camera") { tag = "MainCamera" };
			camera.AddComponent<Camera>();
			camera.transform.localPosition = new Vector3(0f, 0f, -10f);
		}

		/// <summary>The scene file has been read: each component of an active object gets Awake.</summary>
		public static void Build()
		{
			built = true;
			foreach (var behaviour in Behaviours().Where(b => b.gameObject.activeInHierarchy).ToList())
				Awake(behaviour);
		}

		public static void Frames(int count)
		{
			for (int i = 0; i < count; i++) Frame();
		}

		/// <summary>Runs frames for about that many seconds.</summary>
		public static void Run(float seconds)
		{
			Frames(Mathf.CeilToInt(seconds / frameStep - 0.001f));
		}

		/// <summary>A finger taps the object: one touch that begins and lifts within one frame.</summary>
		public static void Tap(GameObject target)
		{
			pointerTarget = target;
			if (!clicking) touches.Enqueue(new Touch { phase = TouchPhase.Began, position = PointerAt });
			Frame();
		}

		public static void Tap(string name)
		{
			var target = objects.FirstOrDefault(o => o.name == name && !o.destroyed);
			if (target == null) throw new ArgumentException("no object named " + name);
			Tap(target);
		}

		/// <summary>The mouse, with no finger down, clicks the object (a desktop or the editor).</summary>
		public static void Click(string name)
		{
			clicking = true;
			Tap(name);
		}

		/// <summary>A finger goes down on the object at the first point, moves through the others and lifts at the last.</summary>
		public static void Swipe(GameObject target, params Vector2[] points)
		{
			pointerTarget = target;
			for (int i = 0; i < points.Length; i++)
			{
				var phase = i == 0 ? TouchPhase.Began : i == points.Length - 1 ? TouchPhase.Ended : TouchPhase.Moved;
				touches.Enqueue(new Touch { phase = phase, position = points[i] });
			}
			Frames(points.Length);
		}

		public static void Frame()
		{
			Input.touch = touches.Count > 0 ? touches.Dequeue() : (Touch?)null;
			Input.click = clicking ? PointerAt : (Vector2?)null;
			clicking = false;
			if (Input.touch == null && Input.click == null) pointerTarget = null;
			if (ended) return;
			Time.deltaTime = frameStep;
			Time.time += frameStep;
			Time.frameCount++;

			foreach (var behaviour in Live().Where(b => !b.started).ToList())
			{
				if (ended || !Running(behaviour) || behaviour.started) continue;
				behaviour.started = true;
				Call(behaviour, "Start");
			}
			if (Input.GetMouseButtonDown(0) && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out var hit, Mathf.Infinity))
			{
				foreach (var behaviour in hit.transform.gameObject.components.OfType<MonoBehaviour>().ToList())
					if (!ended && Running(behaviour)) Call(behaviour, "OnMouseDown");
			}
			foreach (var behaviour in Live().ToList())
				if (!ended && Running(behaviour) && behaviour.started) Call(behaviour, "Update");

			foreach (var coroutine in coroutines.ToList())
			{
				if (ended) break;
				if (coroutine.done || coroutine.lastStepFrame == Time.frameCount || !Ready(coroutine)) continue;
				Step(coroutine);
			}
			coroutines.RemoveAll(c => c.done);

			foreach (var timer in timers.Where(t => t.due <= Time.time + 1e-6f).ToList())
			{
				timers.Remove(timer);
				if (ended || !timer.target) continue;
				if (timer.method == null) Remove(timer.target);
				else Call((MonoBehaviour)timer.target, timer.method, true);
			}
		}

		// ---- what the engine classes call ----

		internal static int Register(GameObject gameObject)
		{
			objects.Add(gameObject);
			return ++counter;
		}

		internal static IEnumerable<GameObject> Objects() { return objects.Where(o => !o.destroyed); }

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			return Objects().SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => !b.destroyed);
		}

		static IEnumerable<MonoBehaviour> Live() { return Behaviours().Where(b => b.awoken); }

		static bool Running(MonoBehaviour behaviour)
		{
			return !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
		}

		internal static void Awake(MonoBehaviour behaviour)
		{
			if (behaviour.awoken) return;
			behaviour.awoken = true;
			Call(behaviour, "Awake");
		}

		internal static void Activated(GameObject gameObject)
		{
			if (!built) return;
			foreach (var behaviour in Subtree(gameObject).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
				if (behaviour.gameObject.activeInHierarchy) Awake(behaviour);
		}

		/// <summary>Coroutines stop when their object leaves the hierarchy's active part.</summary>
		internal static void Deactivated(GameObject gameObject)
		{
			var gone = new HashSet<GameObject>(Subtree(gameObject));
			foreach (var coroutine in coroutines.Where(c => gone.Contains(c.owner.gameObject))) coroutine.done = true;
		}

		static IEnumerable<GameObject> Subtree(GameObject root)
		{
			yield return root;
			for (int i = 0; i < root.transform.childCount; i++)
				foreach (var child in Subtree(root.transform.GetChild(i).gameObject)) yield return child;
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			for (; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				var method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
				if (method != null) return method;
			}
			return null;
		}

		static void Call(MonoBehaviour behaviour, string name, bool required = false)
		{
			var method = FindMethod(behaviour.GetType(), name);
			if (method == null)
			{
				if (required) Debug.LogError("Trying to Invoke method: " + behaviour.GetType().Name + "." + name + " couldn't be called.");
				return;
			}
			try
			{
				var result = method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new object[] { null });
				// A Start or Update written as a coroutine runs as one, as in Unity.
				if (result is IEnumerator routine) StartCoroutine(behaviour, routine, null);
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var coroutine = new Coroutine(owner, routine, name);
			coroutines.Add(coroutine);
			Step(coroutine);
			return coroutine;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (var coroutine in coroutines.Where(c => c.owner == owner && c.methodName == name)) coroutine.done = true;
		}

		static bool Ready(Coroutine coroutine)
		{
			switch (coroutine.waitingFor)
			{
				case WaitForSeconds wait: return Time.time + 1e-6f >= wait.until;
				case WWW www: return www.isDone;
				case Coroutine other: return other.done;
				default: return true;
			}
		}

		static void Step(Coroutine coroutine)
		{
			coroutine.lastStepFrame = Time.frameCount;
			while (coroutine.routines.Count > 0)
			{
				if (ended || coroutine.done || !coroutine.owner || !coroutine.owner.gameObject.activeInHierarchy)
				{
					coroutine.done = true;
					return;
				}
				var routine = coroutine.routines.Peek();
				if (!routine.MoveNext())
				{
					coroutine.routines.Pop();
					continue;
				}
				var yielded = routine.Current;
				if (yielded is IEnumerator nested)
				{
					coroutine.routines.Push(nested);
					continue;
				}
				if (yielded is WaitForSeconds wait) wait.until = Time.time + wait.seconds;
				coroutine.waitingFor = yielded;
				return;
			}
			coroutine.done = true;
		}

		internal static void ScheduleInvoke(MonoBehaviour behaviour, string name, float time)
		{
			timers.Add((Time.time + time, behaviour, name));
		}

		internal static void ScheduleDestroy(Object target, float time)
		{
			if (time <= 0f) Remove(target);
			else timers.Add((Time.time + time, target, null));
		}

		static void Remove(Object target)
		{
			if (target is GameObject gameObject)
			{
				foreach (var part in Subtree(gameObject).ToList())
				{
					part.destroyed = true;
					foreach (var component in part.components) component.destroyed = true;
				}
				Deactivated(gameObject);
				gameObject.transform.parent = null;
			}
			else
			{
				target.destroyed = true;
				foreach (var coroutine in coroutines.Where(c => c.owner == target)) coroutine.done = true;
			}
		}

		internal static void EndScene() { ended = true; }
	}
}
