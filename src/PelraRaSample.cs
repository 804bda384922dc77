/*
 * Test screen for PelraRaPlugin. Start calls initAd with the 7DAY domain, InitAdComplete results
 * are logged while the component is enabled, and OnGUI draws buttons that log each getter's result
 * or show and hide banners.
 */
using UnityEngine;

public class PelraRaSample : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
		SA_Singleton<PelraRaPlugin>.Instance.initAd("YOUR_CAULY_KEY","YOUR_ADMOB_KEY", PelraRaPlugin.DOMAIN_7DAY);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnEnable()
	{

		// Added in OnEnable and removed in OnDisable, so a disabled sample gets no callback.
		PelraRaPlugin.InitAdComplete +=  initAdComplete;
	}
	
	void OnDisable()
	{
		PelraRaPlugin.InitAdComplete -= initAdComplete;
	
	}

	void initAdComplete(bool flag)
	{

		Debug.Log("initAdComplete : " + flag);
	}


	void OnGUI()
	{

		// The button area leaves the bottom 50 pixels of the screen uncovered.
		GUILayout.BeginArea(new Rect(0,0,Screen.width,Screen.height - 50));


		if(GUILayout.Button("getAlertData",GUILayout.Height(100.0f)) )
		{
			Debug.Log("aaa : " + SA_Singleton<PelraRaPlugin>.Instance.getAlertData());
			
		}

		if(GUILayout.Button("getCPMData",GUILayout.Height(100.0f)) )
		{
			Debug.Log("aaa : " + SA_Singleton<PelraRaPlugin>.Instance.getCPMData());
			
		}

		if(GUILayout.Button("getLiveCPMData",GUILayout.Height(100.0f)) )
		{
			Debug.Log("aaa : " + SA_Singleton<PelraRaPlugin>.Instance.getLiveCPMData());
			
		}

		if(GUILayout.Button("getAppsData",GUILayout.Height(100.0f)) )
		{
			Debug.Log("aaa : " + SA_Singleton<PelraRaPlugin>.Instance.getAppsData());
			
		}

		if(GUILayout.Button("getOfferwall",GUILayout.Height(100.0f)) )
		{
			Debug.Log("aaa : " + SA_Singleton<PelraRaPlugin>.Instance.getOfferwall());
			
		}

		if(GUILayout.Button("getOfferwallVersion",GUILayout.Height(100.0f)) )
		{
			Debug.Log("aaa : " + SA_Singleton<PelraRaPlugin>.Instance.getOfferwallVersion());
			
		}

		if(GUILayout.Button("showBannerMain",GUILayout.Height(100.0f)) )
		{

			// Passing true and false meets both banner conditions, so the banner shows whenever
			// init succeeded, banners are on and ad-free is off.
			SA_Singleton<PelraRaPlugin>.Instance.showBannerMain(true , false);
			
		}


		if(GUILayout.Button("showBannerInGame",GUILayout.Height(100.0f)) )
		{
			SA_Singleton<PelraRaPlugin>.Instance.showBannerInGame(true , false);
			
		}

		if(GUILayout.Button("hideBanner",GUILayout.Height(100.0f)) )
		{
			
			SA_Singleton<PelraRaPlugin>.Instance.hideBanner();
			
		}



		GUILayout.EndArea();
	}



}
