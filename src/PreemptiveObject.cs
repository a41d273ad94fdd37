using UnityEngine;
using System;

public class PreemptiveObject : MonoBehaviour {
	
	// Input
	public bool dontDestroyOnLoad = true;
	
	// Monobehaviour
	void Awake () {
		
		// Initialize
		if (dontDestroyOnLoad) DontDestroyOnLoad(gameObject);
		
		// Process
		if (CheckOtherPreemptives()) {
			if (Application.isPlaying) Destroy(gameObject);
			else DestroyImmediate(gameObject);
		}
	}

	// Methods
	bool CheckOtherPreemptives () {
		// Get Types of Self Components
		UnityEngine.Object[] selfs = GetComponents<MonoBehaviour>();
		
		// Get Other PreemptiveObjects
		PreemptiveObject[] others = FindObjectsOfType(typeof(PreemptiveObject)) as PreemptiveObject[];
		foreach (PreemptiveObject other in others) {
			// Leave If Self
			if (this == other) continue; // Didn't include leave-if-same-type because they're already mutual-exclusive

			UnityEngine.Object[] monos = other.GetComponents<MonoBehaviour>();
			if (!CheckMutualExclusive(selfs, monos)) return true;
		}
		return false;
	}
	bool CheckMutualExclusive(UnityEngine.Object[] objs1, UnityEngine.Object[] objs2) {
		foreach (UnityEngine.Object obj1 in objs1) {
			foreach (UnityEngine.Object obj2 in objs2) {
				// Leave If They Have Same Types Because They Already Are Mutual-Exclusive
				if (obj1.GetType() == GetType()) continue;
				if (obj2.GetType() == GetType()) continue;
				
				// Now We Finally Check Mutual-Exclusive
				if (obj1.GetType() == obj2.GetType()) return false;
			}
		}
		return true;
	}
}
