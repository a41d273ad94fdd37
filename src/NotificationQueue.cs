/*
 * Keeps notifications in the order they were added until a Dequeue overload picks the first one
 * that matches its filter, removes it and passes it to the NotificationCenter singleton. Nothing
 * is sent at Enqueue time. When this object is destroyed, every item still waiting goes back to
 * Pool<Notification> instead of being sent.
 */
using UnityEngine;
using System.Collections.Generic;

public class NotificationQueue : SceneSingleton<NotificationQueue> {
    List<Notification> items = new List<Notification>();

    public void Enqueue(Notification notification) {
        items.Add(notification);
    }

    /// <summary>
    /// The filter matches every item, so Find returns the oldest entry. On an empty list it yields
    /// null, Remove returns false and nothing is sent.
    /// </summary>
    public bool Dequeue() {
        Notification notification = items.Find(item => {
            return true;
        });

        if (items.Remove(notification)) {
            SceneSingleton<NotificationCenter>.Instance.SendNotification(notification);
            return true;
        }

        return false;
    }

    public bool Dequeue(string message) {
        Notification notification = items.Find(item => {
            return item.message == message;
        });

        if (items.Remove(notification)) {
            SceneSingleton<NotificationCenter>.Instance.SendNotification(notification);
            return true;
        }

        return false;
    }

    public bool Dequeue(GameObject sender) {
        Notification notification = items.Find(item => {
            return item.sender == sender;
        });

        if (items.Remove(notification)) {
            SceneSingleton<NotificationCenter>.Instance.SendNotification(notification);
            return true;
        }

        return false;
    }

    public bool Dequeue(string message, GameObject sender) {
        Notification notification = items.Find(item => {
            return item.message == message && item.sender == sender;
        });

        if (items.Remove(notification)) {
            SceneSingleton<NotificationCenter>.Instance.SendNotification(notification);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Each pending item is handed to the pool before the list is emptied, and none of them are
    /// sent.
    /// </summary>
    public void Clear() {
        items.ForEach(item => {
            Pool<Notification>.Destroy(item);
        });

        items.Clear();
    }

    void OnDestroy() {
        Clear();
    }
}
