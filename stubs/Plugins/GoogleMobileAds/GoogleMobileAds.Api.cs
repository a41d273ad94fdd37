// Stand-in for the Google Mobile Ads Unity plug-in (GoogleMobileAds.Api): an ad loads at once (or fails where the host sets MobileAds.NoFill) and Show plays it through at once.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class MobileAds
	{
		/// <summary>
		/// Host-facing: while true every load fails with no fill. Cleared by EngineHost.Reset.
		/// </summary>
		public static bool NoFill;

		static MobileAds()
		{
			EngineHost.Resetting += () => NoFill = false;
		}

		public static void Initialize(string appId)
		{
			Debug.Log("MobileAds.Initialize(" + appId + ")");
		}
	}

	public class AdRequest
	{
		public class Builder
		{
			public Builder AddTestDevice(string deviceId)
			{
				return this;
			}

			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class CustomNativeEventArgs : EventArgs
	{
	}

	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	/// <summary>
	/// What both ad kinds share: events raised synchronously on the caller's thread, as the game's
	/// handlers touch the engine.
	/// </summary>
	public abstract class AdBase
	{
		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		public string adUnitId { get; protected set; }
		private bool loaded;

		public bool IsLoaded()
		{
			return loaded;
		}

		protected void Load()
		{
			loaded = !MobileAds.NoFill;
			if (loaded)
			{
				OnAdLoaded?.Invoke(this, EventArgs.Empty);
			}
			else
			{
				OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
			}
		}

		public void Show()
		{
			if (!loaded)
			{
				return;
			}
			loaded = false;
			OnAdOpening?.Invoke(this, EventArgs.Empty);
			Play();
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}

		protected virtual void Play()
		{
		}
	}

	public class InterstitialAd : AdBase
	{
		private bool destroyed;

		public InterstitialAd(string adUnitId)
		{
			this.adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			if (!destroyed)
			{
				Load();
			}
		}

		public void Destroy()
		{
			destroyed = true;
		}
	}

	public class RewardBasedVideoAd : AdBase
	{
		private static RewardBasedVideoAd instance;

		public event EventHandler<EventArgs> OnAdStarted;
		public event EventHandler<Reward> OnAdRewarded;

		static RewardBasedVideoAd()
		{
			// A fresh world gets a fresh shared object, without the last world's handlers.
			EngineHost.Resetting += () => instance = null;
		}

		public static RewardBasedVideoAd Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new RewardBasedVideoAd();
				}
				return instance;
			}
		}

		public void LoadAd(AdRequest request, string adUnitId)
		{
			this.adUnitId = adUnitId;
			Load();
		}

		public string MediationAdapterClassName()
		{
			return null;
		}

		protected override void Play()
		{
			OnAdStarted?.Invoke(this, EventArgs.Empty);
			OnAdRewarded?.Invoke(this, new Reward { Type = "coin", Amount = 1 });
		}
	}
}
