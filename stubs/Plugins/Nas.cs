// Stand-in for the NAS offer-wall SDK (namespace Nas): calls are accepted; points the player earns (Credit) are
// reported when the wall closes (OnNASWallClose, then getUserPoint -> OnUserPointSuccess), and purchaseItem spends them.
using UnityEngine;

namespace Nas
{
	/// <summary>Receives the SDK's answers; it is addressed by the GameObject name given to Plugin.init.</summary>
	public class EventHandler : MonoBehaviour
	{
		public virtual void OnNASWallClose() { }
		public virtual void OnUserPointSuccess(int point, string unit) { }
	}

	public class Plugin
	{
		public static Plugin Instance { get; } = new Plugin();

		/// <summary>Unspent points the player has earned.</summary>
		public static int Points;
		/// <summary>How many times the offer wall was opened.</summary>
		public static int WallsShown;
		/// <summary>The name of the GameObject that receives the answers, as given to init.</summary>
		public static string HandlerName;

		/// <summary>Host/test hook: the player completes offers worth points and closes the wall (OnNASWallClose).</summary>
		public static void Credit(int points)
		{
			Points += points;
			Handler()?.OnNASWallClose();
		}

		public void init(bool testMode, string userId, string handlerName) { HandlerName = handlerName; }
		public void open(string userId) { WallsShown++; }
		public void getUserPoint() => Handler()?.OnUserPointSuccess(Points, "point");

		public void purchaseItem(string itemId, int point)
		{
			if (point <= Points) Points -= point;
		}

		static EventHandler Handler() => HandlerName == null ? null : GameObject.Find(HandlerName)?.GetComponent<EventHandler>();
	}
}
