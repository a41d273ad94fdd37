// Takes screenshots to a file and hands a file and a text to the device's share sheet through the Java bridge.
using UnityEngine;

public class NativeShareManager : SceneSingleton<NativeShareManager>
{
	// The share sheet's side of the bridge, built with the game (as AndroidLocalNotification's).
	private static string fullClassName = "com.pribezo.utility.NativeShare";
	private static string screenshotFileName = "screenshot.png";

	// On a device the capture goes under persistentDataPath; the full path is returned.
	public string MakeScreenshot()
	{
		ScreenCapture.CaptureScreenshot(screenshotFileName);
		return Application.persistentDataPath + "/" + screenshotFileName;
	}

	public void ShareScreenshotShare(string screenshotPath, string text, string url, bool flag)
	{
		AndroidJavaClass jc = new AndroidJavaClass(fullClassName);
		jc.CallStatic("ShareScreenshot", screenshotPath, text, url, flag);
	}
}
