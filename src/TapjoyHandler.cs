using UnityEngine;
using IgaworksUnityAOS;
using TapjoyUnity;

public class TapjoyHandler : MonoBehaviour {
	
	void OnEnable()
	{
		Tapjoy.OnGetCurrencyBalanceResponse += HandleGetCurrencyBalanceResponse;
		//Run Tapjoy.GetCurrencyBalance() to refresh the balance. What this method does is Tapjoy server posts data to specified handler (ex.TapjoyHandler) of Gameobject (ex. TapjoyPlugin.unityObjectName in this sample). Unity side calls this event when it received the post.
        TJPlacement.OnRequestSuccess += HandlePlacementRequestSuccess;
        TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;
        Tapjoy.OnConnectSuccess += HandleConnectSuccess;
    }
	
	void OnDisable()
	{
		Tapjoy.OnGetCurrencyBalanceResponse -= HandleGetCurrencyBalanceResponse;
        TJPlacement.OnRequestSuccess -= HandlePlacementRequestSuccess;
        TJPlacement.OnContentDismiss -= HandlePlacementContentDismiss;
        Tapjoy.OnConnectSuccess -= HandleConnectSuccess;
    }
	
	public void HandleGetCurrencyBalanceResponse(string currencyName, int balance)
	{

		// The whole balance is spent only after a listener took it, and a balance of zero is
		// ignored.
		if(balance > 0 && BecomeOfferwallAds.Instance.GivePointForUser(balance)){
			IgaworksUnityPluginAOS.Adbrix.retention("TapJoy", balance.ToString());
			Tapjoy.SpendCurrency(balance);
		}

	}
	
	
	public void HandlePlacementRequestSuccess(TJPlacement placement)
	{
		// Content is shown only for "offerwall_unit", the name created after connecting. Other
		// placements are ignored.
		if (placement.IsContentAvailable() && placement.GetName() == "offerwall_unit")
		{
			placement.ShowContent();
		}
	}
	
	public void HandlePlacementContentDismiss(TJPlacement placement)
	{
		// Closing any placement asks for the balance, so points earned in the wall are granted
		// through the balance response.
		Tapjoy.GetCurrencyBalance ();
	}
	
	public void HandleConnectSuccess()
	{
		Debug.Log("Connect Success");
		// Stored for showOfferwall_Tapjoy, which does nothing until this is set.
		BecomeOfferwallAds.Instance.offerwallPlacement = TJPlacement.CreatePlacement("offerwall_unit");
	}
	
	
}
