/*
 * Wraps a Java library object for banners, download notifications and server-provided data. initAd
 * runs connectServer up to three times, sets up the banner view, and three seconds later raises
 * InitAdComplete with the result. Most getters return a fixed fallback until isInitSuccess is true
 * and otherwise call the Java method of the same name. An ad-free flag kept in PlayerPrefs stops
 * banners from showing.
 */
using System;
using System.Collections;
using UnityEngine;


public class PelraRaPlugin : SA_Singleton<PelraRaPlugin>
{
	public static string DOMAIN_7DAY = "A00001";
	public static string DOMAIN_21G = "A00002";
	public static string DOMAIN_QUIZ = "A00003";
	public static string DOMAIN_1SEC = "A00004";

	
	private static string PelraRa_Free = "PelraRa_Free";
	
	public static event Action<bool> InitAdComplete;
	private static AndroidJavaObject _android;
	public bool isInitSuccess = false;
	public bool ShowBanner = true;
	private int retry = 0;
	
	
	public static AndroidJavaObject Android
	{
		get
		{
			// Created only on Android and stays null elsewhere. Getters that check just
			// isInitSuccess still reach a live object, because isInitSuccess only becomes true
			// after connectServer finds it non-null.
			if((Application.platform == RuntimePlatform.Android) &&(_android == null))
			{
				
				_android = new AndroidJavaObject("com.become.library.PelraRaLibrary", new object[0]);
				
			}
			
			return _android;
		}
	}

	public void initAd(string keyCauly,string keyAdmob, string domain)
	{
		retry = 3;
		StartCoroutine(initAdForCorutine(keyCauly,keyAdmob,domain));

	}
	public void showNotificationWithDownload(string title, int progress, int max)
	{
		if(Android != null)
		{
			Android.Call("showNotificationWithDownload",title,progress,max);
		}
	}
	public void hideNotificationWithDownload()
	{
		if(Android != null)
		{
			Android.Call("hideNotificationWithDownload");
		}
	}

	public void endLibrary()
	{
		if(Android != null)
		{
			Android.Call("endLibrary");
		}
	}

	IEnumerator initAdForCorutine(string keyCauly,string keyAdmob, string domain)
	{

		while(retry > 0)
		{
			yield return StartCoroutine(connectServer(domain));

			retry--;

			if(isInitSuccess)
				break;
			else
				yield return new WaitForSeconds(1.0f);
		}
		
		// The banner view is set up even if init failed, as long as the Java object exists and
		// ShowBanner is set.
		if(ShowBanner && Android != null)
			Android.Call("initBannerView",keyCauly,keyAdmob);

	

		yield return new WaitForSeconds(3.0f);


		if(InitAdComplete != null)
			InitAdComplete(isInitSuccess);

	}

	public IEnumerator connectServer(string domain)
	{

		if(Android == null)
		{
			
			isInitSuccess = false;
			yield break;
		}
		
		// Polls getInitLibrary once a second, five times at most: 1 sets success and ends the
		// loop, 2 sets failure and stops at once, and any other value keeps waiting, so after five
		// such polls isInitSuccess is left unchanged.
		Android.Call("startLibrary",domain);
		//Timeout if failed to get info
		float timeOut = 5;
		
		//Check init status.
		do
		{
			yield return new WaitForSeconds(1);
			timeOut--;

			int process = 0;
			process = Android.Call<int>("getInitLibrary");


			switch(process)
			{
				
			case 1:
				isInitSuccess = true;
				break;
				
			case 2:
				isInitSuccess = false;

			yield break;
				
			}
			
		}
		while(timeOut > 0 && isInitSuccess == false);


		
	}
	
	public string getAlertData()
	{
		
		if(!isInitSuccess)
			return string.Empty;
		
		return Android.Call<string>("getAlertData");
		
	}

	public string getCPMData()
	{
		
		if(!isInitSuccess)
			return string.Empty;
		
		return Android.Call<string>("getCPMData");
		
	}

	public string getLiveCPMData()
	{
		
		if(!isInitSuccess)
			return string.Empty;

		return Android.Call<string>("getLiveCPMData");
		
	}

	public string getAppVersion()
	{
		
		// Fallbacks differ by getter: "1" here, 2 for the timers, 99 for dpToPixel, and false or
		// empty for the rest.
		if(!isInitSuccess)
			return "1";

		return Android.Call<string>("getAppVersion");
		
	}

	public string getAppsData()
	{
		
		if(!isInitSuccess)
			return string.Empty;
		
		return Android.Call<string>("getAppsData");
		
	}

	public string getOfferwall()
	{
		
		if(!isInitSuccess)
			return string.Empty;
		
		return Android.Call<string>("getOfferwall");
		
	}

	public string getOfferwallVersion()
	{
		
		if(!isInitSuccess)
			return string.Empty;
		
		return Android.Call<string>("getOfferwallVersion");
		
	}

	public bool isUsePelraRa()
	{
		if(isInitSuccess == false)
			return false;

		return true;
	}

	public string getAppCode() 
	{
		if(!isInitSuccess)
			return string.Empty;
		
		return Android.Call<string>("getAppCode");
	}

	public long getCPMTimer()
	{
		if(!isInitSuccess)
			return 2;

		return Android.Call<long>("getCPMTimer");
	}

	public long getLiveCPMTimer()
	{
		if(!isInitSuccess)
			return 2;

		return Android.Call<long>("getLiveCPMTimer");
	}

	public int dpToPixel(int dp = 50)
	{
		if(!isInitSuccess)
			return 99;
		
		return Android.Call<int>("dpToPixel", dp);
	}

	public void appInstallReady(string code, string packageName, string stType)
	{
		if(!isInitSuccess)
			return ;

		Android.Call("appInstallReady", code,packageName,stType);
	}

	public void showBannerMain(bool isClosedFrontAd, bool IsActiveADMid)
	{
		if(!ShowBanner)
			return;



		if(getAdFree() == true)
			return;

		if(!isInitSuccess)
			return;


		// The banner shows only when banners are on, ad-free is off, init succeeded, the front ad
		// is closed and the mid ad is not active.
		if(isClosedFrontAd)
		{
			if(!IsActiveADMid)
			{
				Android.Call("showBannerMain");
			}
		}
		

	}


	public void showBannerInGame(bool isClosedFrontAd, bool IsActiveADMid)
	{
		if(!ShowBanner)
			return;



		if(getAdFree() == true)
			return;
		
		if(!isInitSuccess)
			return;
		
		if(isClosedFrontAd)
		{
			if(!IsActiveADMid)
			{
				Android.Call("showBannerInGame");
			}
		}
		
		
	}

	/// <summary>
	/// Does not check the ad-free flag, which lets setAdFree hide a banner already on screen.
	/// </summary>
	public void hideBanner()
	{
		
		if(!ShowBanner)
			return;




		if(!isInitSuccess)
			return;
		
		Android.Call("hideBanner");
		
	}

	
	
	void OnApplicationPause(bool pause) 
	{
		if (pause)
		{
		}
	}
 
	public void setAdFree()
	{

		PlayerPrefs.SetInt(PelraRa_Free, 1);
		hideBanner();
	}

	public bool getAdFree()
	{
		
		// Only a stored 1 counts as ad-free; a missing key reads as 0.
		int result = PlayerPrefs.GetInt(PelraRa_Free, 0);
		
		if(result == 1)
			return true;
		
		return false;

	}
	
}
