using UnityEngine;

/// <summary>
/// Instance is the scene's T, else a new GameObject with a T.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour {
	static T instance;
	public static T Instance {
		get {
			if(instance == null) instance = FindObjectOfType<T>();
			if(instance == null) instance = new GameObject(typeof(T).Name).AddComponent<T>();
			return instance;
		}
	}
}
