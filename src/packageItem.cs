using UnityEngine;

/// <summary>
/// One premium package offered in a premiumPopUp. Its buy button starts the store purchase; the
/// package is recorded as owned when the purchase succeeds (GoldManager runs Logic.buy).
/// </summary>
public class packageItem : MonoBehaviour {
	public string packageID = string.Empty;	// premium_package_data ID
	public UISprite packageImg;
	public UILabel priceLabel;
	public UILabel origPriceLabel;
	public GameObject buyBtn;
	public GameObject soldOut;

	public ShopManager.PremiumPackageMetaData Data {
		get { return Singleton<ShopManager>.Instance.getPremiumPackageData(packageID); }
	}

	public bool isSoldOut {
		get { return new Logic(Data).isBought; }
	}

	public bool isOnSale {
		get { return new Logic(Data).isOnSale; }
	}

	void OnEnable() {
		setItem();
	}

	public void setItem() {
		ShopManager.PremiumPackageMetaData data = Data;
		packageImg.spriteName = data.field.packageImg;
		priceLabel.text = data.item.price.ToString();
		origPriceLabel.text = data.field.origPrice.ToString();

		bool sold = isSoldOut;
		soldOut.SetActive(sold);
		buyBtn.SetActive(!sold && isOnSale);
	}

	public void buyBtnClick() {
		SA_Singleton<BecomeInappManager>.Instance.InappPurchase(Data.field.IAP_product_ID);
		Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_button);
	}

	public class Logic {
		public ShopManager.PremiumPackageMetaData data;

		public Logic(ShopManager.PremiumPackageMetaData data) {
			this.data = data;
		}

		public bool isBought {
			get { return Singleton<DataTable>.Instance.ItemBuyList.ContainsItem(data.field.ID); }
		}

		/// <summary>
		/// On sale while the store's product list (from the billing server) offers it.
		/// </summary>
		public bool isOnSale {
			get {
				foreach (BecomeInappManager.Product product in SA_Singleton<BecomeInappManager>.Instance.ProductList) {
					if (product.product_id == data.field.IAP_product_ID)
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Records the package as owned; a package with look data adds its charisma.
		/// </summary>
		public void buy() {
			Singleton<DataTable>.Instance.ItemBuyList.addItem(data.field.ID);
			Singleton<ShopManager>.Instance.updateCharisma();
		}
	}
}
