/*
 * Gives each subclass a static Instance that finds and caches the first scene object of that type.
 */
using UnityEngine;

public class SceneSingleton<T> : MonoBehaviour where T : Object {
	
	static T __instance;
	public static T Instance { get {
		if (__instance == null) {
			__instance = FindObjectOfType(typeof(T)) as T;
		}
		return __instance;
	}}
}
