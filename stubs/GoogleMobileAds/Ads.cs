// Stand-in for the ads SDK (GoogleMobileAds, GoogleMobileAds.Api): ads load at once, a shown interstitial stays up until the host closes it, banners show and hide; written for this project's callers.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
	public enum AdPosition { Top, Bottom }

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize();
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class BannerView
	{
		static readonly List<BannerView> live = new List<BannerView>();
		/// <summary>True while a banner is shown.</summary>
		public static bool Visible { get { return live.Exists(b => b.visible); } }

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<EventArgs> OnAdFailedToLoad;
		public bool visible { get; private set; }

		public BannerView(string adUnitId, AdSize size, AdPosition position)
		{
			live.Add(this);
		}

		/// <summary>A loaded banner shows itself, as the SDK does, then reports loaded.</summary>
		public void LoadAd(AdRequest request)
		{
			Show();
			if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
		}

		public void Show()
		{
			if (!visible) Console.WriteLine("[Ads] banner shown");
			visible = true;
		}

		public void Hide()
		{
			if (visible) Console.WriteLine("[Ads] banner hidden");
			visible = false;
		}
	}

	public class InterstitialAd
	{
		/// <summary>The interstitial now on screen, or null. The host closes it with Shown.Close().</summary>
		public static InterstitialAd Shown { get; private set; }

		public event EventHandler<EventArgs> OnAdClosed;
		bool loaded;

		public InterstitialAd(string adUnitId) { }

		public void LoadAd(AdRequest request) { loaded = true; }

		public bool IsLoaded() { return loaded; }

		public void Show()
		{
			if (!loaded || Shown != null) return;
			Shown = this;
			Console.WriteLine("[Ads] interstitial shown");
		}

		/// <summary>The user closes the ad: it leaves the screen and OnAdClosed is raised.</summary>
		public void Close()
		{
			if (Shown != this) return;
			Shown = null;
			Console.WriteLine("[Ads] interstitial closed");
			if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
		}

		public void Destroy()
		{
			loaded = false;
			if (Shown == this) Shown = null;
		}
	}

	public class RewardBasedVideoAd
	{
		static readonly RewardBasedVideoAd instance = new RewardBasedVideoAd();
		public static RewardBasedVideoAd Instance { get { return instance; } }
		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<EventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdClosed;
		bool loaded;

		RewardBasedVideoAd() { }

		public void LoadAd(AdRequest request, string adUnitId)
		{
			loaded = true;
			if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
		}

		public bool IsLoaded() { return loaded; }

		// Nothing closes the video here, so OnAdClosed is never raised.
		public void Show()
		{
			if (!loaded) return;
			loaded = false;
			Console.WriteLine("[Ads] rewarded video shown");
		}
	}
}
