// Stand-in for the Tnk offer-wall SDK (namespace TnkAd): calls are accepted; points the player earns (Credit) are
// reported to the handlers through onReturnQueryPoint, and purchaseItem spends them.
using System.Collections.Generic;
using UnityEngine;

namespace TnkAd
{
	/// <summary>Receives the SDK's answers; it is addressed by its GameObject's name.</summary>
	public class EventHandler : MonoBehaviour
	{
		public string handlerName => gameObject.name;

		public virtual void onReturnQueryPoint(int point) { }
		public virtual void onReturnPurchaseItem(long curPoint, long seqId) { }
	}

	public class Plugin
	{
		public static Plugin Instance { get; } = new Plugin();

		/// <summary>Unspent points the player has earned.</summary>
		public static int Points;
		/// <summary>How many times the offer wall was opened.</summary>
		public static int WallsShown;
		static long seq;

		/// <summary>Host/test hook: the player completes offers worth points and comes back to the game; every live
		/// handler is told the new balance (onReturnQueryPoint).</summary>
		public static void Credit(int points)
		{
			Points += points;
			foreach (var h in Object.FindObjectsOfType<EventHandler>()) Instance.queryPoint(h.handlerName);
		}

		public void initInstance() { }
		public void applicationStarted() { }
		public void setUserName(string name) { }
		public void showAdList() { WallsShown++; }

		public void queryPoint(string handlerName) => Find(handlerName)?.onReturnQueryPoint(Points);

		public void purchaseItem(int point, string itemId, string handlerName)
		{
			if (point > Points) return;
			Points -= point;
			Find(handlerName)?.onReturnPurchaseItem(Points, ++seq);
		}

		static EventHandler Find(string handlerName) => GameObject.Find(handlerName)?.GetComponent<EventHandler>();
	}
}
