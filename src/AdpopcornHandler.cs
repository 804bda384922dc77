/*
 * Credits Adpopcorn offerwall rewards into the game. When BecomeOfferwallAds raises its start
 * event, InitOfferwall sets the plugin callbacks. Closing the offerwall page asks for pending
 * rewards, and each reported reward is paid through GivePointForUser and then confirmed.
 */
using UnityEngine;

public class AdpopcornHandler : MonoBehaviour {
	
	private string oldRewardKey;

	void OnEnable()
	{
		//실행 완료 될때 호출 되는 함수.
		BecomeOfferwallAds.Event_OfferwallStart += InitOfferwall;
		//오퍼월 실행시 일어나는 이벤트.
	}
	
	void OnDisable()
	{
		BecomeOfferwallAds.Event_OfferwallStart -= InitOfferwall;
	}

	private void InitOfferwall()
	{
		IgaworksUnityAOS.IgaworksUnityPluginAOS.OnClosedOfferwallPage = mOnClosedOfferwallPage;
		IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.setClientRewardEventListener();
		IgaworksUnityAOS.IgaworksUnityPluginAOS.Adpopcorn.setAdpopcornOfferwallEventListener();
		IgaworksUnityAOS.IgaworksUnityPluginAOS.OnGetRewardInfo = mOnGetRewardInfo;
	}
	
	private void mOnClosedOfferwallPage()
	{
		
		IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.getClientPendingRewardItems();
		
	}
	
	
	private void mOnGetRewardInfo(string campaignkey, string campaignname, string quantity, string cv, string rewardkey)
	{
		
		string str = quantity;
		
		// A quantity that is not a number makes int.Parse throw before any other check runs.
		int point = int.Parse(str);
		
		// Only the last credited key is remembered, so a repeat report of that reward is ignored
		// instead of paid twice.
		if(rewardkey.Equals(oldRewardKey)){
			return;
		}
		
		// The reward is confirmed with didGiveRewardItem only when a listener took the points; if
		// GivePointForUser returns false, it stays unconfirmed.
		if(point > 0 && BecomeOfferwallAds.Instance.GivePointForUser(point)){
			oldRewardKey = rewardkey;
			IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.retention("AdPopcorn", str);
			IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.didGiveRewardItem(cv, rewardkey);
			
		}
		
	}
	
	

}
