/*
 * Plays rewarded video ads, trying Unity Ads first and AdColony second, and raises the static
 * BecomeVideoAdsFinished event when a view completes. Start initializes both networks, and the
 * AdColony result callback is assigned before Configure is called.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class BecomeVideoAds : MonoBehaviour {


	private string UnityAdKey = "YOUR_UNITY_ADS_GAME_ID";
	private string AdColony_AppId = "YOUR_ADCOLONY_APP_ID";
	private string AdColony_ZoneId = "YOUR_ADCOLONY_ZONE_ID";

	private static BecomeVideoAds _instance;

	public static event System.Action BecomeVideoAdsFinished;



	public static BecomeVideoAds Instance
	{
		get
		{
			if (_instance == null) 
			{
				// Found lazily in the scene, so this is null if no BecomeVideoAds object exists.
				_instance = (BecomeVideoAds) FindObjectOfType(typeof(BecomeVideoAds));
			}

			return _instance;
		}
	}

	void Start ()
	{
		if (Advertisement.isSupported) {
			Advertisement.Initialize (UnityAdKey);
		}
		AdColony.OnV4VCResult = OnV4VCResult;
		// Configure AdColony
		AdColony.Configure ("1.0", AdColony_AppId, new string[] { AdColony_ZoneId });
	}


	public void showVideo()
	{
		if (Advertisement.IsReady()) {
			var options = new ShowOptions();
			options.resultCallback = (result) => {
				// Only a Finished result raises the event; skipped or failed views do not.
				if (result == ShowResult.Finished) {
					if(BecomeVideoAdsFinished != null) BecomeVideoAdsFinished();
				}
			};
			Advertisement.Show (options: options);
		}
		else if (AdColony.IsVideoAvailable(AdColony_ZoneId)){
			AdColony.ShowV4VC(false, AdColony_ZoneId);
		}
	}

	public void showUnityAd()
	{
		if (Advertisement.IsReady()) {
			var options = new ShowOptions();
			options.resultCallback = (result) => {
				if (result == ShowResult.Finished) {
					if(BecomeVideoAdsFinished != null) BecomeVideoAdsFinished();
				}
			};

			Advertisement.Show(options: options);
		}
	}

	public void showAdColony()
	{
		if (AdColony.IsVideoAvailable(AdColony_ZoneId)){
			AdColony.ShowV4VC(false, AdColony_ZoneId);
		}
	}

	void OnV4VCResult(bool success, string name, int amount)
	{
		// Raised only when AdColony reports success, which matches the Finished rule on the Unity
		// Ads path.
		if (success && BecomeVideoAdsFinished != null) BecomeVideoAdsFinished();
	}


}
