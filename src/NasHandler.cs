/*
 * Credits Nas offerwall points: closing the wall queries the user's points, and a positive amount
 * a listener accepts is spent with purchaseItem and logged as retention.
 */
using UnityEngine;

public class NasHandler : Nas.EventHandler {
	
	
	public override void OnNASWallClose()
	{
		Nas.Plugin.Instance.getUserPoint();
		
	}
	
	public override void OnUserPointSuccess(int point, string unit)
	{
		// 미지급 포인트 사용완료.
		if(point > 0 && BecomeOfferwallAds.Instance.GivePointForUser(point)){
			Nas.Plugin.Instance.purchaseItem("535", point);
			
			IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.retention("Nas", point.ToString());
		}

	}
}
