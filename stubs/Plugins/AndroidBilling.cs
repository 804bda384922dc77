// Stand-in for the Android in-app billing plug-in (AndroidInAppPurchaseManager, BillingResult, GooglePurchaseTemplate):
// connection and product retrieval succeed; a purchase is declined unless a test sets Pays; consuming an owned
// purchase succeeds. Results come back on the next frame, as the native side answers later.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

public class BillingResult
{
	public const int OK = 0, USER_CANCELED = 1, ITEM_UNAVAILABLE = 4, ITEM_ALREADY_OWNED = 7, ITEM_NOT_OWNED = 8;

	public int response;
	public string message;
	public GooglePurchaseTemplate purchase;

	public bool isSuccess => response == OK;

	public BillingResult(int response, string message, GooglePurchaseTemplate purchase = null)
	{
		this.response = response;
		this.message = message;
		this.purchase = purchase;
	}
}

public class GooglePurchaseTemplate
{
	public string SKU;
	/// <summary>The purchase as the store reports it (JSON), sent to the billing server for verification.</summary>
	public string originalJson;
}

public class AndroidInventory
{
	internal readonly List<GooglePurchaseTemplate> owned = new List<GooglePurchaseTemplate>();

	/// <summary>The owned, not yet consumed purchases (a copy, so a consume does not disturb a loop over it).</summary>
	public List<GooglePurchaseTemplate> Purchases => new List<GooglePurchaseTemplate>(owned);
}

public class AndroidInAppPurchaseManager
{
	public static event Action<BillingResult> ActionProductPurchased;
	public static event Action<BillingResult> ActionProductConsumed;
	public static event Action<BillingResult> ActionBillingSetupFinished;
	public static event Action<BillingResult> ActionRetrieveProducsFinished;

	/// <summary>Test switch: while false (the default) every purchase is declined.</summary>
	public static bool Pays;

	static AndroidInAppPurchaseManager instance;
	/// <summary>Made on first use, so a game started afresh (its static fields back to their first values) gets a fresh
	/// store: no subscribers, nothing owned, unpaid.</summary>
	public static AndroidInAppPurchaseManager Instance => instance ??= new AndroidInAppPurchaseManager();

	public AndroidInventory Inventory { get; } = new AndroidInventory();
	public readonly List<string> Products = new List<string>();
	int orders;

	public void AddProduct(string sku)
	{
		if (!Products.Contains(sku)) Products.Add(sku);
	}

	public void LoadStore(string base64PublicKey)
	{
		Later(() => ActionBillingSetupFinished?.Invoke(new BillingResult(BillingResult.OK, "Setup successful.")));
	}

	public void RetrieveProducDetails()
	{
		Later(() => ActionRetrieveProducsFinished?.Invoke(new BillingResult(BillingResult.OK, "Products retrieved.")));
	}

	public void Purchase(string sku)
	{
		BillingResult result;
		if (!Products.Contains(sku)) result = new BillingResult(BillingResult.ITEM_UNAVAILABLE, "Item unavailable.");
		else if (Inventory.owned.Exists(p => p.SKU == sku)) result = new BillingResult(BillingResult.ITEM_ALREADY_OWNED, "Item already owned.");
		else if (!Pays) result = new BillingResult(BillingResult.USER_CANCELED, "Payment declined.");
		else
		{
			var p = new GooglePurchaseTemplate { SKU = sku };
			p.originalJson = JsonSerializer.Serialize(new Dictionary<string, object>
			{
				["orderId"] = "GPA.0000-" + (++orders), ["packageName"] = Application.identifier, ["productId"] = sku,
				["purchaseTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), ["purchaseState"] = 0,
				["purchaseToken"] = Guid.NewGuid().ToString("N"),
			});
			Inventory.owned.Add(p);
			result = new BillingResult(BillingResult.OK, "Purchase successful.", p);
		}
		Later(() => ActionProductPurchased?.Invoke(result));
	}

	public void Consume(string sku)
	{
		var p = Inventory.owned.Find(x => x.SKU == sku);
		BillingResult result;
		if (p != null)
		{
			Inventory.owned.Remove(p);
			result = new BillingResult(BillingResult.OK, "Consumed.", p);
		}
		else result = new BillingResult(BillingResult.ITEM_NOT_OWNED, "Item not owned.", new GooglePurchaseTemplate { SKU = sku });
		Later(() => ActionProductConsumed?.Invoke(result));
	}

	/// <summary>Runs the action once, after the current frame.</summary>
	static void Later(Action action)
	{
		Action once = null;
		once = () => { EngineLoop.AfterFrame -= once; action(); };
		EngineLoop.AfterFrame += once;
	}
}
