// Stand-in for the Unity engine: Application (records Quit and OpenURL), Screen and Debug (to standard error).
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

	// The table's two languages and one it lacks.
	public enum SystemLanguage { English, Japanese, Korean }

	public static class Application
	{
		static string dataPath;

		// host-facing: the URLs passed to OpenURL and whether Quit was called.
		public static readonly List<string> openedUrls = new List<string>();
		public static bool quitRequested { get; private set; }

		// Setters host-facing.
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

		public static bool isPlaying { get { return true; } }

		// Setter host-facing (EngineHost.Reset): the folder is created.
		public static string persistentDataPath
		{
			get { return dataPath; }
			set
			{
				dataPath = Path.GetFullPath(value);
				Directory.CreateDirectory(dataPath);
			}
		}

		public static void OpenURL(string url)
		{
			openedUrls.Add(url);
			Debug.Log("Application.OpenURL " + url);
		}

		public static void Quit()
		{
			quitRequested = true;
		}

		internal static void HostReset()
		{
			openedUrls.Clear();
			quitRequested = false;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			systemLanguage = SystemLanguage.English;
		}
	}

	public static class Screen
	{
		public static int width { get; private set; } = 720;
		public static int height { get; private set; } = 1280;
		public static bool fullScreen { get; set; } = true;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}

		internal static void HostReset()
		{
			SetResolution(720, 1280, true);
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			System.Console.Error.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			System.Console.Error.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			System.Console.Error.WriteLine("Error: " + message);
		}
	}
}
