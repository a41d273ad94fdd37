// Reuses copies of prefabs: Destroy deactivates a copy that the pool made and keeps it for the next Instantiate of the same prefab.
using UnityEngine;
using System.Collections.Generic;

public static class GameObjectPool {

	static Dictionary<GameObject, GameObject> prefabOfCopy = new Dictionary<GameObject, GameObject>();
	static Dictionary<GameObject, List<GameObject>> freeCopies = new Dictionary<GameObject, List<GameObject>>();

	// A kept copy comes back active or not as the prefab is, like a new copy; copies destroyed
	// together with their parent while kept are skipped.
	public static GameObject Instantiate(GameObject prefab)
	{
		List<GameObject> free;
		if (freeCopies.TryGetValue(prefab, out free)) {
			while (free.Count > 0) {
				GameObject kept = free[free.Count - 1];
				free.RemoveAt(free.Count - 1);
				if (kept != null) {
					kept.SetActive(prefab.activeSelf);
					return kept;
				}
			}
		}
		GameObject copy = Object.Instantiate(prefab);
		prefabOfCopy[copy] = prefab;
		return copy;
	}

	public static T Instantiate<T>(GameObject prefab) where T : Component
	{
		return Instantiate(prefab).GetComponent<T>();
	}

	// Objects the pool did not make are destroyed. A copy is listed before it is deactivated, so an
	// OnDisable that gives it back again (TicketUseEffect) finds it already kept.
	public static void Destroy(GameObject go)
	{
		if (go == null)
			return;
		GameObject prefab;
		if (!prefabOfCopy.TryGetValue(go, out prefab)) {
			Object.Destroy(go);
			return;
		}
		List<GameObject> free;
		if (!freeCopies.TryGetValue(prefab, out free)) {
			free = new List<GameObject>();
			freeCopies.Add(prefab, free);
		}
		if (free.Contains(go))
			return;
		free.Add(go);
		go.SetActive(false);
	}
}
