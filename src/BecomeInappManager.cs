/*
 * Runs Android in-app billing against a billing server. Init subscribes to the billing events and
 * starts InitProcess, which downloads the product list, registers each product id and loads the
 * store. After billing setup and product retrieval succeed, or after a purchase, each inventory
 * purchase is sent to the server. A verified purchase raises PurchaseSucceedEvent for its product
 * and is then consumed. UserId, PackageName and AndroidBase64PublicKey are read by these requests,
 * so they need to be set before Init.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public class BecomeInappManager : SA_Singleton<BecomeInappManager> {

	/// <summary>
	/// Stores each value as a string and parses it on read, so an int getter throws if its field
	/// was never set or holds text that is not a number.
	/// </summary>
	public class Product{
		
		string mProduct_idx;
		string mProduct_id;
		string mProduct_cost;
		string mProduct_give_cash;
		string mProduct_bonus;
		
		public int product_idx { get { return int.Parse(mProduct_idx);} set { mProduct_idx = value.ToString();}}
		public string product_id { get { return mProduct_id; } set { mProduct_id = value.ToString();}}
		public int product_cost { get { return int.Parse(mProduct_cost); } set { mProduct_cost = value.ToString();}}
		public int product_give_cash { get { return int.Parse(mProduct_give_cash); } set { mProduct_give_cash = value.ToString();}}
		public int product_bonus { get { return int.Parse(mProduct_bonus); } set { mProduct_bonus = value.ToString();}}
	}
	public enum MSGCODE {
	    successed				= 10000, //성공
	    exception_api			= 20000, //API 서비스 문제가 발생시 전송.
	    disconnect_db			= 30001, //DB SERVER와 연결이 끊김.

	    overlap_nickname        = 10001,        // 중복된 닉네임 등록
	    non_user                = 10002,        // 사용자 정보가 없음.
	    overlap_udid            = 10003,        // UDID 중복
	
	    non_user_no             = 10004,        // 회원이 없습니다.
	    non_rank_plan           = 10005,        // 랭크 정의가 없습니다.
	    non_rank_data           = 10006,        // 랭크 데이터 없음
	}

	const string BillingServerURL = "https://billing.adserver.example/";

	bool _isInited = false;
	public bool IsInited { get { return _isInited;} }
	public string UserId = "";
	public string PackageName;
	public string AndroidBase64PublicKey = "";

	public List<Product> ProductList = new List<Product>();
    /// <summary>
    /// Raised once for each ProductList entry whose product_id matches the verified purchase, so
    /// duplicate ids raise it more than once.
    /// </summary>
    public static event Action<Product> PurchaseSucceedEvent = null;
  
	/// <summary>
	/// Each call adds the handlers again and starts another InitProcess; only the setup handler
	/// removes itself after its first run.
	/// </summary>
	public void Init(){
		AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
		AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
		StartCoroutine(InitProcess());
	}

	/// <summary>
	/// Buying starts only while the inventory is empty, so until earlier purchases are verified and
	/// consumed this call does nothing.
	/// </summary>
	public void InappPurchase(string sku){
		if(AndroidInAppPurchaseManager.Instance.Inventory.Purchases.Count == 0){
			AndroidInAppPurchaseManager.Instance.Purchase(sku);
		}
	}

	IEnumerator InitProcess(){
		// If all three tries fail, ProductList keeps its earlier contents and the store is still
		// loaded with them.
		yield return StartCoroutine(InitProductList());
		foreach(Product product in ProductList){
			AndroidInAppPurchaseManager.Instance.AddProduct(product.product_id);
		}
		AndroidInAppPurchaseManager.Instance.LoadStore(AndroidBase64PublicKey);
		_isInited = true;
	}
	

	IEnumerator InitProductList(){
		// Up to three tries, each after a one-second wait; a network error or a msgcode other than
		// successed uses up one try.
		int retryCount = 3;
		while(retryCount > 0){
			yield return new WaitForSeconds(1.0f);
			WWWForm form = new WWWForm();
			form.AddField("packageName",PackageName);
			WWW www = new WWW(BillingServerURL+ "ProductList", form);
			yield return www;
			
			if (www.error != null){
				Debug.Log("www connection error : "+www.error);
				retryCount--;
				continue;
			}
			else
			{
				string packet = Regex.Unescape(www.text);
				
				JSONObject json = new JSONObject(packet);
				
				if(json == null)
				{
					Debug.LogError("Failed Result:" + packet);
					retryCount--;
					continue;
					
				}


				JSONObject item = json["Item"][0];


				// GetJsonField turns a missing or empty msgcode into "0", which is not successed,
				// so the try counts as failed.
				int msgcode =int.Parse(GetJsonField(json,"msgcode"));
				
				if(msgcode != (int)MSGCODE.successed)
				{
					Debug.LogError("msgCode : " + msgcode);
					retryCount--;
					continue;

				}
				

				JSONObject productlist= item["productlist"];
				// The list is cleared only after a successful reply, so a failed refresh keeps the
				// previous products.
				ProductList.Clear();

				
				for(int i = 0; i < productlist.Count; i++)
				{
					JSONObject obj = productlist[i];
					Product list = new Product();

					list.product_idx = (int)obj.GetField("product_idx").n;
					list.product_id = obj.GetField("product_id").str;
					list.product_cost = (int)obj.GetField("product_cost").n;
					list.product_give_cash = (int)obj.GetField("product_give_cash").n;
					list.product_bonus = (int)obj.GetField("product_bonus").n;
					ProductList.Add(list);

				}

				break;


				
			}


		}
		
	}


	/// <summary>
	/// Reads a field from the first element of Item as a string. If the JSON or its Item entry is
	/// missing it returns an empty string; if the element or field is missing or empty it returns
	/// "0".
	/// </summary>
	private string GetJsonField(JSONObject json, string field) {
		string result = "";
		
		
		if(json == null || json["Item"] == null){
			Debug.LogError("Faild Format Json:" + field);
			return "";
		}
		
		JSONObject item = json["Item"][0];
		
		if(item != null){
			JSONObject ret = item.GetField(field);
			if(ret != null)
				result = ret.str;
		}
		
		if(string.IsNullOrEmpty(result))
			result = "0";
		
		return result;
	}

	/// <summary>
	/// Verifies purchases one at a time, waiting for each to finish before starting the next.
	/// </summary>
	IEnumerator InventoryPurchaseVerification() {
		
		foreach(GooglePurchaseTemplate purchase in AndroidInAppPurchaseManager.Instance.Inventory.Purchases){
			yield return StartCoroutine(PurchaseVerification(purchase.originalJson, purchase.SKU));
		}
		
	}

	
	IEnumerator PurchaseVerification(string jsonstring ,string productId) {
		
		// Three tries with a one-second wait after each failure; after the third, the purchase is
		// neither announced nor consumed.
		int retryCount = 3;
		while(retryCount > 0){
			WWWForm form = new WWWForm();
			form.AddField("json",jsonstring);
			form.AddField("user_id",UserId);
			form.AddField("udid","NULL_ADID_ANDROID_USER");
			form.AddField("serverType","0");
			form.AddField("os","1");
			
			WWW www = new WWW(BillingServerURL+ "PurchaseVerification", form);
			yield return www;
			
			
			if (www.error != null){
				Debug.Log("PurchaseVerification Error : "+www.error);
				retryCount--;
				yield return new WaitForSeconds(1.0f);
				continue;
			}
			else
			{
				string packet = Regex.Unescape(www.text);
				
				JSONObject json = new JSONObject(packet);
				
				if(json == null)
				{
					Debug.LogError("Failed Result:" + packet);
					retryCount--;
					yield return new WaitForSeconds(1.0f);
					continue;
					
				}

				int msgcode =int.Parse(GetJsonField(json,"msgcode"));
				
				if(msgcode != (int)MSGCODE.successed)
				{
					Debug.LogError("msgCode :" +msgcode);
					retryCount--;
					yield return new WaitForSeconds(1.0f);
					continue;
					
				}

				if (PurchaseSucceedEvent != null) {
					
					foreach(Product list in ProductList){
						if(list.product_id.Equals(productId)){
							PurchaseSucceedEvent(list);
						}
					}
				}

				
				// Consumed only after the server reports success and subscribers have been told.
				AndroidInAppPurchaseManager.Instance.Consume(productId);
				
				break;

			}
			
		}


	}


	/// <summary>
	/// Any successful purchase starts verification of the whole inventory, not only the new item.
	/// </summary>
	void OnProductPurchased(BillingResult result) {
		if(result.isSuccess) {
			StartCoroutine(InventoryPurchaseVerification());
		}
	}
	
	void OnProductConsumed(BillingResult result) {
		if(result.isSuccess) {

		} else {
			// A failed consume is tried again at once with no retry limit.
			AndroidInAppPurchaseManager.Instance.Consume(result.purchase.SKU);

		}
	}
	
	void OnBillingConnected(BillingResult result) {
		// Removed first so that billing setup is handled only once.
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
		if(result.isSuccess) {
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
			AndroidInAppPurchaseManager.Instance.RetrieveProducDetails();
		}
	}
	
	void OnRetrieveProductsFinised(BillingResult result) {
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;
		if(result.isSuccess) {
			// Purchases already in the inventory when products load are verified, so they are
			// announced and consumed.
			if (AndroidInAppPurchaseManager.Instance.Inventory.Purchases.Count > 0) {
				StartCoroutine(InventoryPurchaseVerification());
			}
		}
	}
}
