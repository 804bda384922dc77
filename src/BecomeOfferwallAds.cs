/*
 * Starts the offerwall and analytics plugins under one stored user id and passes credited points
 * on to the game. Start reads or creates the id, initializes the TNK, Igaworks and Nas plugins
 * with it, and then raises Event_OfferwallStart so handlers such as AdpopcornHandler can attach.
 * The handler classes report earned points through GivePointForUser, which hands them to
 * Event_OfferwallSuccess subscribers.
 */
using System.Text;
using System;
using UnityEngine;
using IgaworksUnityAOS;
using TnkAd;

public class BecomeOfferwallAds : MonoBehaviour  {

	private static BecomeOfferwallAds _instance = null;
	
	/// <summary>
	/// Finds the scene instance on first access and returns null if there is none.
	/// </summary>
	public static BecomeOfferwallAds Instance {
		get {
			
			if(_instance == null)
				_instance = (BecomeOfferwallAds)FindObjectOfType(typeof(BecomeOfferwallAds));
			
			return _instance;
		}
	}

	public static event Action Event_OfferwallStart = null;
	public static event Action<int> Event_OfferwallSuccess = null;
	public TapjoyUnity.TJPlacement offerwallPlacement;

    /// <summary>
    /// Returns true only when a subscriber received the points; handlers treat false as a reason
    /// not to confirm the reward.
    /// </summary>
    public bool GivePointForUser(int point){
        if (Event_OfferwallSuccess != null)
        {
           
            Event_OfferwallSuccess(point);
            return true;
        }

        return false;
    }

    // Use this for initialization
	void Start () { 
		string userId = getUserId();
		Singleton<DataTable>.Instance.CouponID.data = userId;
		
		TnkAd.Plugin.Instance.initInstance ();
        TnkAd.Plugin.Instance.applicationStarted();
		TnkAd.Plugin.Instance.setUserName (userId);
		
		IgaworksUnityPluginAOS.InitPlugin ();
		IgaworksUnityPluginAOS.Common.startApplication ();
		IgaworksUnityPluginAOS.Common.startSession ();
		IgaworksUnityPluginAOS.Common.setUserId (userId);
	
		IgaworksUnityPluginAOS.LiveOps.initialize ();
		IgaworksUnityPluginAOS.Adpopcorn.setSensorLandscapeEnable (false);
        
		Nas.Plugin.Instance.init(false, userId, "NasHandler");


		// Raised last, after every plugin is initialized, so subscribers can register plugin
		// callbacks.
		if(Event_OfferwallStart != null)
            Event_OfferwallStart();
	}

    public virtual void OnApplicationQuit()
    {
        _instance = null;
        IgaworksUnityPluginAOS.Common.endSession ();

    }
	
	/// <summary>
	/// With a result of "TNK", this opens TNK and FreeCharge2 opens Adpopcorn; any other value,
	/// including the result before PelraRaPlugin init succeeds, swaps them.
	/// </summary>
	public void showOfferwall_FreeCharge1() 
	{

		string resultString = PelraRaPlugin.Instance.getOfferwall();

		if(resultString.Equals("TNK")){
			showOfferwall_Tnk();
		}else{
			showOfferwall_AdPopcorn();
		}
	}
	
	public void showOfferwall_FreeCharge2() 
	{

		string resultString = PelraRaPlugin.Instance.getOfferwall();
		
		if(resultString.Equals("TNK")){
			showOfferwall_AdPopcorn();
		}else{
			showOfferwall_Tnk();
		}
	}
	
	public void showOfferwall_FreeCharge3()
	{
		showOfferwall_Nas();
		
	}
	
	public void showOfferwall_FreeCharge4()
	{
		showOfferwall_Tapjoy();
	}
	
	private void showOfferwall_AdPopcorn() 
	{
		
		IgaworksUnityPluginAOS.Adpopcorn.openOfferwall ();
	}


	/* 이그액션메소드 */
	public void sendFirstTimeExperience (string name) {
		IgaworksUnityPluginAOS.Adbrix.firstTimeExperience (name);
	}
	
	public void sendFirstTimeExperience (string name, string param) {
		IgaworksUnityPluginAOS.Adbrix.firstTimeExperience (name, param);
	}
	
	public void sendBuy (string name){
		IgaworksUnityPluginAOS.Adbrix.buy (name);
	}
	
	public void sendBuy (string name, string param) {
		IgaworksUnityPluginAOS.Adbrix.buy (name, param);
	}
	
	public void sendRetention (string name) {
		IgaworksUnityPluginAOS.Adbrix.retention (name);
	}
	
	public void sendRetention (string name, string param) {
		IgaworksUnityPluginAOS.Adbrix.retention (name, param);
	}
	
	
	
    /// <summary>
    /// Pausing ends the Igaworks session and resuming starts it again, in line with the start in
    /// Start and the end in OnApplicationQuit.
    /// </summary>
    void OnApplicationPause( bool pauseStatus )
    {
        if (pauseStatus)
        {
			IgaworksUnityPluginAOS.Common.endSession ();
        }
        else
        {
			IgaworksUnityPluginAOS.Common.startSession ();
			IgaworksUnityPluginAOS.LiveOps.resume ();
        }
    }
	
	/// <summary>
	/// Creates a GUID on first use and saves it in PlayerPrefs, so later runs return the same id
	/// until the preferences are cleared.
	/// </summary>
	public string getUserId() 
	{
		string systemID = PlayerPrefs.GetString("SYSTEM_GUID", string.Empty);

		if(systemID.Length == 0)
		{
			systemID = Guid.NewGuid().ToString();
			PlayerPrefs.SetString("SYSTEM_GUID",systemID);
			PlayerPrefs.Save();
		}
		
		return systemID;
	}
	

	
	private void showOfferwall_Tnk()
	{
		TnkAd.Plugin.Instance.showAdList();
	}

	private void showOfferwall_Nas()
	{
		 Nas.Plugin.Instance.open(getUserId());
	}

	private void showOfferwall_Tapjoy()
	{
		 // When content isn't ready it is only requested; TapjoyHandler shows it once the request
		 // succeeds.
		 if (offerwallPlacement != null)
		 {
		       if(offerwallPlacement.IsContentReady())
		     {
		        offerwallPlacement.ShowContent();
		     }
		       else
		     {

		            offerwallPlacement.RequestContent();
				Debug.Log("showOfferwall_Tapjoy. content not ready");
		     }
		 }
	
	}
}
