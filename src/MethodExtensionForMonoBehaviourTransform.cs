/*
 * Returns the component of type T already on the Component's GameObject, or adds one there and
 * returns it when none exists.
 */
using UnityEngine;

public static class MethodExtensionForMonoBehaviourTransform
{
	/// <summary>
	/// Gets the or add component. Usage example:
	/// BoxCollider boxCollider = transform.GetOrAddComponent<BoxCollider>();
	/// </summary>
	public static T GetOrAddComponent<T>(this Component child) where T : Component {
		T result = child.GetComponent<T>();
		if (result == null) {
			result = child.gameObject.AddComponent<T>();
		}
		return result;
	}
}
