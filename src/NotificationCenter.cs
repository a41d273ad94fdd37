/*
 * Routes string-keyed notifications from senders to registered delegate callbacks in a scene,
 * either at once or after a delay. Notification objects come from a per-type pool, and they are
 * reset and pushed back onto it after delivery, so handlers must not keep them. AddObserver files
 * each registration under its message, or under its sender when no message is given, and keeps
 * each list sorted by priority. SendNotification dispatches synchronously through
 * ProcessNotification. PostNotification instead queues the notification with a wake time; Update
 * checks that time every frame and then dispatches it the same way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Usage:
//
//	// AddObserver
//	NotificationCenter.Instance.AddObserver(NotificationHandler, message, sender);
//
//	// NotificationHandler
//	public void NotificationHandler(Notification notification)
//	{
//		Debug.Log("Received Notification: " + notification.message);
//	}


public class Notification : Pool<Notification> {
	
	// Members
	public string message;
	public GameObject sender;
	/// <summary>
	/// Dispose swaps in a fresh dictionary instead of clearing this one, so a dictionary a caller
	/// handed in through SendNotification or PostNotification keeps its contents after the
	/// notification is recycled.
	/// </summary>
	public IDictionary userInfo = new Dictionary<string, object>();

	// Overrides
	public override void Dispose () {
		// Runs when Pool<Notification>.Destroy recycles this object, so a reused notification
		// starts with no message, no sender and empty user info.
		message = null;
		sender = null;
		userInfo = new Dictionary<string, object>();
	}

	// Methods
	public static Notification Instantiate (string message, GameObject sender) {
		// Reuses a pooled instance when one is available; userInfo is not set here because Dispose
		// already reset it.
		Notification notification = Pool<Notification>.Instantiate();
		notification.message = message;
		notification.sender = sender;
		return notification;
	}
}

/// <summary>
/// Reached through Instance, which finds the first NotificationCenter in the scene; posted
/// notifications are delivered only while this component's Update runs.
/// </summary>
public class NotificationCenter : SceneSingleton<NotificationCenter> {
	
	public delegate void Observer (Notification notification);

	/// <summary>
	/// Holds the message of the notification most recently dispatched, and is set even when no
	/// observer receives it.
	/// </summary>
	public string currentMessage = string.Empty;
	public List<string> messageLogList = new List<string>();

	// Observer Map
	protected Dictionary<string, List<Observing>> messageObservings = new Dictionary<string, List<Observing>>();
	/// <summary>
	/// Registrations with no message are kept here, keyed by sender GameObject. They are looked up
	/// only when the notification's message has no entry in messageObservings.
	/// </summary>
	protected Dictionary<object, List<Observing>> senderObservings = new Dictionary<object, List<Observing>>();

	// Postman
	protected class Delaying {

		public Notification notification;
		/// <summary>
		/// Compared against RealTime.time in Update; the notification is delivered on the first
		/// Update where this value is less than or equal to it.
		/// </summary>
		public float awakeTime;

		public Delaying (Notification notification, float awakeTime) {
			this.notification = notification;
			this.awakeTime = awakeTime;
		}
	}

	protected List<Delaying> delayings = new List<Delaying>();
	/// <summary>
	/// Scratch list for PurgeAllNotifications, so that delayings is not changed while it is being
	/// enumerated.
	/// </summary>
	protected List<Delaying> disposables = new List<Delaying>();

	// Observing Memento
	protected class Observing {

		public Observer observer;

		public string message;
		public GameObject sender;

		/// <summary>
		/// Lower values are delivered first, because SortObserving orders each list in ascending
		/// order.
		/// </summary>
		public int priority;

		public Observing (Observer observer, string message, GameObject sender) {
			this.observer = observer;
			this.message = message;
			this.sender = sender;
			priority = 0;
		}
		public Observing (Observer observer, string message, GameObject sender, int priority) {
			this.observer = observer;
			this.message = message;
			this.sender = sender;
			this.priority = priority;
		}

		/// <summary>
		/// Decides whether a message-keyed registration accepts a notification. For example, a
		/// registration for "Hit" with sender playerObj rejects "Hit" from enemyObj, while a
		/// registration with a null sender accepts "Hit" from any sender.
		/// </summary>
		public bool Observe (string message, GameObject sender) {
			bool isSameMessage = this.message.Equals(message);
			bool isSameSender = this.sender == sender;

			// Detect Failure:
			// 1. Nothing observed
			// 2. Observing empty message
			// 3. No matching message
			if (string.IsNullOrEmpty(this.message) && this.sender == null) {
				// A registration with neither a message nor a sender matches nothing; AddObserver
				// never stores one.
				return false;
			}
			if (string.IsNullOrEmpty(this.message))  { 
				if (isSameSender) {
					return true;
				} else {
					return false;
				}
			}
			if (this.sender == null) {
				if (isSameMessage) {
					return true;
				} else {
					return false;
				}
			}
			// Both a message and a sender were given, so both must match.
			return (isSameSender && isSameMessage);
		}
	}

	// Interfaces
	public void AddObserver (Observer observer, string message, GameObject sender = null) {
		Observing observing = null;
		List<Observing> observingList = null;

		// A non-empty message takes precedence: the registration is filed under the message even
		// when a sender is given too, and that sender then acts as a filter in Observe.
		if (!string.IsNullOrEmpty(message)) {
			observing = new Observing(observer, message, sender);
			if (messageObservings.ContainsKey(message)) {
				observingList = messageObservings[message];
			} else {
				observingList = new List<Observing>();
				messageObservings[message] = observingList;
			}
			observingList.Add(observing);
		} else if (sender != null) {
			observing = new Observing(observer, message, sender);
			if (senderObservings.ContainsKey(sender)) {
				observingList = senderObservings[sender];
			} else {
				observingList = new List<Observing>();
				senderObservings[sender] = observingList;
			}
			observingList.Add(observing);
		} else {
			Debug.LogWarning("Failed to AddObserver. Message or Sender parameter required.");
			return;
		}
		// Re-sorting after each add keeps delivery in ascending priority order, so priorities 5,
		// 0, 2 are called as 0, 2, 5. List.Sort is not stable, so equal priorities may not keep
		// insertion order.
		observingList.Sort(SortObserving);
	}
	/// <summary>
	/// Same as the overload above, except that it stores the given priority instead of 0.
	/// </summary>
	public void AddObserver (Observer observer, string message, GameObject sender, int priority) {
		Observing observing = null;
		List<Observing> observingList = null;

		if (!string.IsNullOrEmpty(message)) {
			observing = new Observing(observer, message, sender, priority);
			if (messageObservings.ContainsKey(message)) {
				observingList = messageObservings[message];
			} else {
				observingList = new List<Observing>();
				messageObservings[message] = observingList;
			}
			observingList.Add(observing);
		} else if (sender != null) {
			observing = new Observing(observer, message, sender, priority);
			if (senderObservings.ContainsKey(sender)) {
				observingList = senderObservings[sender];
			} else {
				observingList = new List<Observing>();
				senderObservings[sender] = observingList;
			}
			observingList.Add(observing);
		} else {
			Debug.LogWarning("Failed to AddObserver. Message or Sender parameter required.");
			return;
		}
		observingList.Sort(SortObserving);
	}

    /// <summary>
    /// Removes every registration whose delegate equals observer, in both maps. Delegates compare
    /// equal when they wrap the same method on the same target, so passing the method used in
    /// AddObserver works. Lists that become empty stay in the maps.
    /// </summary>
    public void RemoveObserver(Observer observer)
    {
        List<Observing> removeList = new List<Observing>();

        // remove any observing where observer == observer
        foreach (List<Observing> list in messageObservings.Values)
        {
            foreach (Observing o in list)
            {
                if (o.observer == observer)
                {
                    // Matches are collected first and removed after the loop, because removing
                    // from a List while enumerating it with foreach throws.
                    removeList.Add(o);
                }
            }
            foreach (Observing o in removeList)
            {
                list.Remove(o);
            }
            removeList.Clear();
        }

        // remove any observing where observer == observer
        foreach (List<Observing> list in senderObservings.Values)
        {
            foreach (Observing o in list)
            {
                if (o.observer == observer)
                {
                    removeList.Add(o);
                }
            }
            foreach (Observing o in removeList)
            {
                list.Remove(o);
            }
            removeList.Clear();
        }
    }

    /// <summary>
    /// Gives ascending order: if a has priority 1 and b has priority 3, the result is -1, so a
    /// comes first.
    /// </summary>
    private int SortObserving(Observing a, Observing b)
	{
        if (a.priority > b.priority) { return 1; }
        else if (a.priority < b.priority) { return -1; }
        return 0;
    }

	public void SendNotification (Notification notification) {
		// Delivers synchronously and then recycles the notification into the pool, so the caller
		// must not use it afterwards.
		ProcessNotification(notification);
	}
	public void SendNotification (string message) {
		// The sender stays null from the pool, so only message-keyed observers can receive this
		// notification.
		Notification notification = Pool<Notification>.Instantiate();
		notification.message = message;
		SendNotification(notification);
	}
	public void SendNotification (string message, IDictionary userInfo) {
		Notification notification = Pool<Notification>.Instantiate();
		notification.message = message;
		notification.userInfo = userInfo;
		SendNotification(notification);
	}

	public void PostNotification (string message) {
		Notification notification = Pool<Notification>.Instantiate();
		notification.message = message;
		// The tiny offset puts the wake time just past the current RealTime.time reading, so
		// delivery waits for a later Update instead of happening inside this call.
		float awakeTime = RealTime.time + 0.00001f;
		delayings.Add(new Delaying(notification, awakeTime));
	}
	/// <summary>
	/// The caller's notification is queued as it is and recycled after delivery; a delay of zero or
	/// less makes it due on the next Update.
	/// </summary>
	public void PostNotification (Notification notification, float delay) {
		float awakeTime = RealTime.time + delay;
		delayings.Add(new Delaying(notification, awakeTime));
	}
	public void PostNotification (string message, IDictionary userInfo) {
		Notification notification = Pool<Notification>.Instantiate();
		notification.message = message;
		notification.userInfo = userInfo;
		float awakeTime = RealTime.time + 0.00001f;
		delayings.Add(new Delaying(notification, awakeTime));
	}
	public void PostNotification (string message, float delay) {
		Notification notification = Pool<Notification>.Instantiate();
		notification.message = message;
		float awakeTime = RealTime.time + delay;
		delayings.Add(new Delaying(notification, awakeTime));
	}
	public void PostNotification (string message, IDictionary userInfo, float delay) {
		Notification notification = Pool<Notification>.Instantiate();
		notification.message = message;
		notification.userInfo = userInfo;
		float awakeTime = RealTime.time + delay;
		delayings.Add(new Delaying(notification, awakeTime));
	}

	/// <summary>
	/// Drops every queued notification without delivering it.
	/// </summary>
	public void PurgeAllNotifications()
	{
		foreach(Delaying d in delayings)
		{
			disposables.Add(d);
		}
		foreach(Delaying d in disposables)
		{
			delayings.Remove(d);
		}
		disposables.Clear();
	}
	
	// Internal Messages
	void ProcessNotification (Notification notification) {
		
		// Set before dispatch, so handlers that read currentMessage see this notification's
		// message.
		currentMessage = notification.message;
		
		// Only one map is used per notification. When the message has registrations, sender-only
		// observers are skipped even if the sender matches.
		if (!string.IsNullOrEmpty(notification.message) && messageObservings.ContainsKey(notification.message)) {
			List<Observing> observings = messageObservings[notification.message];
			for (int i = 0; i < observings.Count; i++) {
				Observing observing = observings[i];
				if (observing.Observe(notification.message, notification.sender)) {
					observing.observer(notification);
				}
			}
		} else if (notification.sender != null && senderObservings.ContainsKey(notification.sender)) {
			List<Observing> observings = senderObservings[notification.sender];
			for (int i = 0; i < observings.Count; i++) {
				Observing observing = observings[i];
				// Sender-keyed entries are called without Observe, because their key already
				// matched the sender.
				observing.observer(notification);
			}
		}
		// Recycling here is what resets the notification, so neither callers nor handlers may hold
		// it after dispatch.
		Pool<Notification>.Destroy(notification);
	}
	void Update () {
		// Count is read again on each pass, so notifications that handlers post during this loop
		// are examined in the same pass.
		for (int i = 0; i < delayings.Count; i++) {
			Delaying delaying = delayings[i];
			if (delaying.awakeTime <= RealTime.time) {
				ProcessNotification(delaying.notification);
				delayings.Remove(delaying);
				// Stepping i back keeps the element that slid into index i from being skipped.
				// With [A, B] and A due, A is removed, i returns to 0, and B is checked next.
				i--;
			}
		}
	}
}
