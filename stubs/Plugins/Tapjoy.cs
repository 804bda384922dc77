// Stand-in for the Tapjoy SDK (namespace TapjoyUnity): Connect succeeds, placements are ready once requested;
// points the player earns (Credit) are reported when the offer wall is dismissed (OnContentDismiss, then
// GetCurrencyBalance -> OnGetCurrencyBalanceResponse), and SpendCurrency spends them.
using System;
using System.Collections.Generic;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		public static event Action OnConnectSuccess;
		/// <summary>(currencyName, balance)</summary>
		public static event Action<string, int> OnGetCurrencyBalanceResponse;

		/// <summary>Unspent points the player has earned.</summary>
		public static int Balance;

		/// <summary>The SDK's connection at app start (the host calls it, as the SDK connects by itself).</summary>
		public static void Connect() => OnConnectSuccess?.Invoke();

		/// <summary>Host/test hook: the player completes offers worth points and closes the offer wall.</summary>
		public static void Credit(int points)
		{
			Balance += points;
			TJPlacement.Dismiss();
		}

		public static void GetCurrencyBalance() => OnGetCurrencyBalanceResponse?.Invoke("points", Balance);

		public static void SpendCurrency(int amount)
		{
			if (amount <= Balance) Balance -= amount;
		}
	}

	public class TJPlacement
	{
		public static event Action<TJPlacement> OnRequestSuccess;
		public static event Action<TJPlacement> OnContentDismiss;

		/// <summary>Names of the placements shown, in order.</summary>
		public static List<string> Shown = new List<string>();
		static TJPlacement lastShown;

		readonly string name;
		bool ready;

		TJPlacement(string name) { this.name = name; }

		public static TJPlacement CreatePlacement(string name) => new TJPlacement(name);

		public string GetName() => name;
		public bool IsContentReady() => ready;
		public bool IsContentAvailable() => ready;

		public void RequestContent()
		{
			ready = true;
			OnRequestSuccess?.Invoke(this);
		}

		public void ShowContent()
		{
			if (!ready) return;
			Shown.Add(name);
			lastShown = this;
		}

		internal static void Dismiss() => OnContentDismiss?.Invoke(lastShown);
	}
}
