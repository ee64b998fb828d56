// Stand-in for the Google Mobile Ads Unity plug-in (GoogleMobileAds.Api): plain ads that show
// nothing. A load succeeds at once (OnAdLoaded); a loaded ad, when shown, opens and closes at once,
// and the rewarded video reports its reward (OnAdRewarded) before it closes. Events are raised
// synchronously, inside the call that causes them.
using System;

namespace GoogleMobileAds.Api
{
	public static class MobileAds
	{
		public static void Initialize(string appId)
		{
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

	public class AdSize
	{
		public AdSize(int width, int height)
		{
		}
	}

	public enum AdPosition
	{
		Top,
		BottomRight,
	}

	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	/// <summary>A banner keeps its position and whether it is shown.</summary>
	public class BannerView
	{
		private AdPosition position;
		private int x;
		private int y;
		private bool shown = true;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			this.position = position;
		}

		public void LoadAd(AdRequest request)
		{
		}

		public void SetPosition(AdPosition position)
		{
			this.position = position;
		}

		public void SetPosition(int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		public void Show()
		{
			shown = true;
		}

		public void Hide()
		{
			shown = false;
		}
	}

	public class InterstitialAd
	{
		private bool loaded;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		public InterstitialAd(string adUnitId)
		{
		}

		public void LoadAd(AdRequest request)
		{
			loaded = true;
			OnAdLoaded?.Invoke(this, EventArgs.Empty);
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		/// <summary>Only a loaded ad shows; showing uses it up.</summary>
		public void Show()
		{
			if (!loaded)
			{
				return;
			}
			loaded = false;
			OnAdOpening?.Invoke(this, EventArgs.Empty);
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>Releases the ad; nothing is held here.</summary>
		public void Destroy()
		{
		}
	}

	public class RewardBasedVideoAd
	{
		private static RewardBasedVideoAd instance = new RewardBasedVideoAd();
		private bool loaded;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdStarted;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		private RewardBasedVideoAd()
		{
		}

		/// <summary>One shared ad for the whole run, as the plug-in has.</summary>
		public static RewardBasedVideoAd Instance
		{
			get { return instance; }
		}

		public void LoadAd(AdRequest request, string adUnitId)
		{
			loaded = true;
			OnAdLoaded?.Invoke(this, EventArgs.Empty);
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		/// <summary>Only a loaded ad shows; it is watched to the end, so the reward comes before the close.</summary>
		public void Show()
		{
			if (!loaded)
			{
				return;
			}
			loaded = false;
			OnAdOpening?.Invoke(this, EventArgs.Empty);
			OnAdStarted?.Invoke(this, EventArgs.Empty);
			OnAdRewarded?.Invoke(this, new Reward { Type = "ball", Amount = 1 });
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}
	}
}
