/*
 * Schedules and cancels Android local notifications by calling static methods on a Java class
 * through Unity's Java bridge. The two convenience overloads turn a fire time or a TimeSpan into
 * whole seconds and pass it to the full overload. The full overload then turns seconds into
 * milliseconds, flags into 1 or 0, and the colour into a packed RGB int. Every call builds a new
 * AndroidJavaClass, and no state is kept between calls.
 */
using System;
using UnityEngine;

// 안드로이드 LocalNotification을 담당하는 클래스
// 빌드 사이드(AndroidUtility)쪽에서 클래스를 구현해야 동작합니다.
internal class AndroidLocalNotification
{
    private static string fullClassName = "com.pribezo.utility.LocalNotificationManager";
    private static string mainActivityClassName = "com.unity3d.player.UnityPlayerActivity";

    public enum NotificationExecuteMode
    {
        Inexact,               //정확한 시간에 보내지 않는다. (다소 오차가 발생하지만 베터리 문제가 없다.)
        Exact,                 //정확한 시간에 보낸다. (베터리 문제가 다소 있을 수 있다.)
        ExactAndAllowWhileIdle //유휴모드 설정이 되어 있더라도, 정확한 시간에 보내라. (베터리 문제에 큰 영향을 끼칠 수 있으니 알람이나 전화의 경우에만 사용할 것.)
    }

	public static void SendNotificaiton(int id, DateTime fireDate, string title, string message, Color bgColor)
	{
        // The span is measured from local DateTime.Now, so a past date gives a negative delay, and
        // the int cast drops fractions: 90.7 seconds ahead becomes 90.
        TimeSpan span = fireDate - DateTime.Now;
		SendNotification(id, (int)span.TotalSeconds, title, message, bgColor);
	}

	public static void SendNotification(int id, TimeSpan delay, string title, string message)
	{
        // White packs to 255*65536+255*256+255 = 16777215 in the full overload.
        SendNotification(id, (int)delay.TotalSeconds, title, message, Color.white);
    }
	/// <summary>
	/// 푸시 알림을 보낸다.
	/// </summary>
	/// <param name="id">푸시 알림의 식별 아이디. (기존에 동일한 아이디를 가진 알림이 있으면 갱신한다.)</param>
	/// <param name="delay">알림을 보낼 경과 시간 (단위: 초). ex) 60 = 1분, 3600 = 1시간</param>
	/// <param name="title">푸시 알림의 제목</param>
	/// <param name="message">푸시 알림의 내용</param>
	/// <param name="bgColor">푸시 알림의 배경색</param>
	/// <param name="sound">사운드 효과 설정. ex) true = 사운드 효과 적용, false = 사운드 효과 적용 안함.</param>
	public static void SendNotification(int id, long delay, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "", NotificationExecuteMode executeMode = NotificationExecuteMode.Inexact)
	{
        AndroidJavaClass jc = new AndroidJavaClass(fullClassName);
		if (jc == null)
		{
			return;
		}

		// The argument order must match the Java method's parameters, and message is passed twice.
		// The colour packs without alpha: (255,128,0) gives 16711680+32768+0 = 16744448.
		jc.CallStatic("SetNotification", id, delay*1000, title, message, message, sound?1:0, vibrate?1:0, lights?1:0, bigIcon, "noti_icon", bgColor.r*65536+bgColor.g*256+bgColor.b, (int)executeMode, mainActivityClassName);
		jc.Dispose();
    }

	/// <summary>
	/// 해당 식별 아이디를 가진 푸시 알림을 제거합니다.
	/// </summary>
	/// <param name="id">푸시 알림의 식별 아이디</param>
	public static void CancelNotification(int id)
	{
		AndroidJavaClass jc = new AndroidJavaClass(fullClassName);
		if (jc == null)
		{
			return;
		}
		
		jc.CallStatic("CancelNotification", id);
		jc.Dispose();
    }

	/// <summary>
	/// 젠체 푸시 알림을 삭제합니다.
	/// </summary>
	public static void CancelAllNotifications()
	{
		AndroidJavaClass jc = new AndroidJavaClass(fullClassName);
		if (jc == null)
		{
			return;
		}
		
		jc.CallStatic("CancelAll");
		jc.Dispose();
    }
}
