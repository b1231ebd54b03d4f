/*
 * Returns the cached T, else T from the active object named like the type, else a new GameObject
 * of that name with T added.
 */
using UnityEngine;

/// <summary>
/// シーンに一つだけのコンポーネント。シーンに無ければ作る。
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance {
		get {
			if (!instance) {
				GameObject obj = GameObject.Find (typeof(T).Name);
				instance = obj ? obj.GetComponent<T> () : new GameObject (typeof(T).Name).AddComponent<T> ();
			}
			return instance;
		}
	}
}
