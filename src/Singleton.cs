// The one component of type T: found in the scene, or made on a new GameObject that is kept across scene loads.
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {

	static T __instance;
	public static T Instance { get {
		if (__instance == null) {
			__instance = FindObjectOfType(typeof(T)) as T;
			if (__instance == null) {
				GameObject go = new GameObject(typeof(T).Name);
				DontDestroyOnLoad(go);
				__instance = go.AddComponent<T>();
			}
		}
		return __instance;
	}}
}
