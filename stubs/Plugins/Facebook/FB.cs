// Stand-in for the Facebook SDK's FB (Facebook.Unity): initializes at once and keeps the logged app events where the host can read them.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public static class FB
	{
		/// <summary>
		/// Host-facing: every LogAppEvent in order. Cleared by EngineHost.Reset.
		/// </summary>
		public static readonly List<(string logEvent, float? valueToSum, Dictionary<string, object> parameters)> LoggedEvents = new List<(string, float?, Dictionary<string, object>)>();

		static FB()
		{
			EngineHost.Resetting += () =>
			{
				IsInitialized = false;
				LoggedEvents.Clear();
			};
		}

		public static bool IsInitialized { get; private set; }

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			IsInitialized = true;
			onInitComplete?.Invoke();
		}

		public static void ActivateApp()
		{
			Debug.Log("FB.ActivateApp()");
		}

		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
			LoggedEvents.Add((logEvent, valueToSum, parameters));
			Debug.Log("FB.LogAppEvent(" + logEvent + ")");
		}
	}
}
