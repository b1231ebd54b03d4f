// Stand-in for Unity 4's input, camera and physics picking (Input, Touch, TouchPhase, Camera,
// Screen, Ray, RaycastHit, Physics). The host's finger (Player.Tap / Player.Swipe) or mouse
// (Player.Click) is over one object; a ray cast from where it is hits that object while it is
// active in the hierarchy and its collider is enabled.
using System.Linq;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		internal static Touch? touch;
		internal static Vector2? click;

		public static int touchCount { get { return touch == null ? 0 : 1; } }

		public static Touch GetTouch(int index) { return touch.Value; }

		public static Vector3 mousePosition { get { return (Vector3)(touch?.position ?? click ?? default(Vector2)); } }

		/// <summary>As on a phone, the first finger also reads as the mouse button in the frame it goes down.</summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && (touch?.phase == TouchPhase.Began || click != null); }
	}

	public static class Screen
	{
		public static int width = 640;
		public static int height = 1136;
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;
		internal Vector3 screenPoint;
	}

	public struct RaycastHit
	{
		public Transform transform;
		public Collider collider;
	}

	/// <summary>An orthographic camera that shows one world unit per pixel, centred on its position.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = Screen.height * 0.5f;

		public static Camera main
		{
			get
			{
				var found = Player.Objects().FirstOrDefault(o => o.tag == "MainCamera" && o.activeInHierarchy);
				return found?.GetComponent<Camera>();
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 point)
		{
			float unit = orthographicSize * 2f / Screen.height;
			var centre = transform.position;
			return new Vector3(centre.x + (point.x - Screen.width * 0.5f) * unit, centre.y + (point.y - Screen.height * 0.5f) * unit, centre.z + point.z);
		}

		public Ray ScreenPointToRay(Vector3 point)
		{
			return new Ray { origin = ScreenToWorldPoint(point), direction = new Vector3(0f, 0f, 1f), screenPoint = point };
		}
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = default(RaycastHit);
			var target = Player.pointerTarget;
			var at = Input.touch?.position ?? Input.click;
			if (at == null || target == null || (Vector2)ray.screenPoint != at.Value) return false;
			if (!target.activeInHierarchy || !target.collider.enabled) return false;
			hit = new RaycastHit { transform = target.transform, collider = target.collider };
			return true;
		}

		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, Mathf.Infinity); }
	}
}
