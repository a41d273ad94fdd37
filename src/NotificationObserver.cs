/*
 * Lets a GameObject receive notifications without code. Awake registers the inspector's message
 * and sender with NotificationCenter, each delivery is forwarded as an OnNotification message to
 * this object's components, and OnDestroy unregisters.
 */
using UnityEngine;

public class NotificationObserver : MonoBehaviour {
	
	// Settings
	public string message;
	public GameObject sender;

	// Monobehaviour
	void Awake () {
		if (string.IsNullOrEmpty(message) && sender == null) {
			Debug.LogWarning(name + ": NotificationObserver requires message or sender");
			return;
		}
		if (NotificationCenter.Instance == null) {
			Debug.LogWarning(name + ": NotificationObserver requires NotificationCenter");
			return;
		}
		NotificationCenter.Instance.AddObserver(Internal_OnNotification, message, sender);
	}
	void OnDestroy () {
		if (NotificationCenter.Instance != null) {
            NotificationCenter.Instance.RemoveObserver(Internal_OnNotification);
		}
	}

	// Internal Messages
	void Internal_OnNotification (Notification notification) {
		SendMessage("OnNotification", notification, SendMessageOptions.DontRequireReceiver);
	}
}
