/// <summary>
/// Notification permission states: not determined, denied or authorized, from 0 up.
/// </summary>
public enum OSNotificationPermission
{
    NotDetermined,
    Denied,
    Authorized
}
