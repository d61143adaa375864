/*
 * Shows Google Mobile Ads banner and interstitial ads. Init requests both once, and each closed
 * interstitial requests a fresh one. Show counts its calls and displays the interstitial only on
 * some of them. isEnabled gates every request and show, and RemoveAds clears it and hides the
 * banner.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using GoogleMobileAds.Api;
using System;

public class AdmobAdvertisments : MonoBehaviour {
	public string bannerId;
	public string interId;

	private InterstitialAd			interstitial;
	private BannerView 				bannerView =null;
	private AdRequest 				requestInterstitial;


	private bool 					inited=false;
	public bool 					isEnabled=true;
	/// <summary>
	/// Counts Show calls; it is compared with 4 and stepped by ADCNT to pick which calls show an
	/// ad.
	/// </summary>
	private int 					adCnt=0;
	private int						ADCNT=3;


	/// <summary>
	/// Only the first call with need true loads ads and keeps this object across scene loads; any
	/// other call clears isEnabled.
	/// </summary>
	public void Init(bool need){
		if(need && !inited){
			inited=true;
			DontDestroyOnLoad(gameObject);
			RequestBanner();
			RequestInterstitial();
		}else{
			isEnabled=false;
		}
	}
	

	public void RemoveAds(){
		isEnabled=false;
		if (bannerView != null)
			bannerView.Hide ();
	}
	
	private void RequestBanner()
	{ 
		if(isEnabled){
			bannerView = new BannerView(bannerId, AdSize.SmartBanner, AdPosition.Bottom);
			AdRequest request = new AdRequest.Builder().AddTestDevice (AdRequest.TestDeviceSimulator).AddTestDevice("TEST_DEVICE_ID_1").AddTestDevice("TEST_DEVICE_ID_2").Build();
			bannerView.LoadAd(request);
		}
	}

	void RequestInterstitial(){
		if(isEnabled){
			interstitial = new InterstitialAd(interId);// Load an interstitial ad
			requestInterstitial = new AdRequest.Builder().AddTestDevice (AdRequest.TestDeviceSimulator).AddTestDevice("TEST_DEVICE_ID_1").AddTestDevice("TEST_DEVICE_ID_2").Build();
			interstitial.LoadAd(requestInterstitial);
			// A shown interstitial is used up, so every close requests a new one for the next Show.
			interstitial.AdClosed += HandleAdClosed;
		}

	}

	public void HandleAdClosed (object sender, EventArgs args)
	{
		if(isEnabled)
			RequestInterstitial();
	}



	public void Show(float time){
		if(!isEnabled){
			HandleAdClosed(null,null);
			return;			
		}
		// With ADCNT 3, the calls at adCnt 4, 7, 10 and so on show an ad; adCnt 7 gives phase 0.
		// Below 4 both tests fail and phase is not used.
		int phase=(adCnt-4)%ADCNT;
		if(adCnt==4 || (adCnt>4 &&  phase==0) ){
			// Any positive time waits a fixed 0.5 seconds.
			if(time>0)
				StartCoroutine(WaitAndShowAd(0.5f));
			else
			{
				if( interstitial!=null && interstitial.IsLoaded())
					interstitial.Show();
			}
		}
		++adCnt;
	}
		
	private IEnumerator WaitAndShowAd(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		if( interstitial!=null && interstitial.IsLoaded())
			interstitial.Show();
	}
	/// <summary>
	/// True when ads are disabled; otherwise true only once an interstitial has loaded.
	/// </summary>
	public bool IsLoaded(){
		return !isEnabled || (interstitial!=null && interstitial.IsLoaded());
	}

}
