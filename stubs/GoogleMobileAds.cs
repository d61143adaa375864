// Stand-in for Google Mobile Ads (namespace GoogleMobileAds.Api), an ad service: no ads are
// fetched; requests and shows are logged, and a shown interstitial is closed at once and is
// used up.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api {

	public enum AdPosition {
		Bottom
	}

	public class AdSize {
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public class AdRequest {
		public const string TestDeviceSimulator = "SIMULATOR";
		public List<string> testDevices = new List<string>();

		public class Builder {
			private AdRequest request = new AdRequest();

			public Builder AddTestDevice(string deviceId) {
				request.testDevices.Add(deviceId);
				return this;
			}

			public AdRequest Build() {
				return request;
			}
		}
	}

	public class BannerView {
		private string adUnitId;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position) {
			this.adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request) {
			Debug.Log("[ads] banner " + adUnitId + " requested");
		}

		public void Hide() {
			Debug.Log("[ads] banner " + adUnitId + " hidden");
		}
	}

	public class InterstitialAd {
		private string adUnitId;
		private bool loaded;
		private bool shown;
		public event EventHandler<EventArgs> AdClosed;

		public InterstitialAd(string adUnitId) {
			this.adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request) {
			Debug.Log("[ads] interstitial " + adUnitId + " requested");
			// One-time use, as in the real library: once shown it loads no other ad.
			loaded = !shown;
		}

		public bool IsLoaded() {
			return loaded;
		}

		/// <summary>
		/// The player closes it at once.
		/// </summary>
		public void Show() {
			Debug.Log("[ads] interstitial " + adUnitId + " shown");
			loaded = false;
			shown = true;
			AdClosed?.Invoke(this, EventArgs.Empty);
		}
	}
}
