/*
 * Credits TNK offerwall points: each resume queries the balance, and a new positive balance that a
 * listener accepts is spent with purchaseItem.
 */
using UnityEngine;
using TnkAd;

public class TnkHandler : EventHandler {
	public int lastPoint = 0;

	public override void onReturnQueryPoint(int point)
	{
		// lastPoint stops the same balance from being paid twice until onReturnPurchaseItem sets
		// it back to zero.
		if(lastPoint == point)
			return;

		
		// 미지급 포인트 사용완료.
		if(point > 0 && BecomeOfferwallAds.Instance.GivePointForUser(point)){
			lastPoint = point;
			IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.retention("TNK", point.ToString());
			TnkAd.Plugin.Instance.purchaseItem (point,"item01", handlerName);
		}


	}

	public override void onReturnPurchaseItem(long curPoint, long seqId)
	{
		lastPoint = 0;
	}

	void OnApplicationPause( bool pauseStatus )
	{
		if(!pauseStatus)
		{

			TnkAd.Plugin.Instance.queryPoint (handlerName);


		}
			
	}
	
}
