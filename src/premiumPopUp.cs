using UnityEngine;
using SaveDataType;

/// <summary>
/// Offers premium packages (its packageItems). Its "don't show" box is saved when it closes.
/// </summary>
public class premiumPopUp : mLayer {
	public packageItem[] items;
	public UIToggle boxToggle;
	public string boxKey = string.Empty;	// distinct per popup: the box's save key

	mBool boxChecked;

	mBool BoxChecked {
		get {
			if (boxChecked == null) {
				boxChecked = new mBool("PlPrf_Data_PremiumBox_" + boxKey);
				boxChecked.load(false);
			}
			return boxChecked;
		}
	}

	public bool isAllSoldOut {
		get {
			for (int i = 0; i < items.Length; i++) {
				if (!items[i].isSoldOut)
					return false;
			}
			return true;
		}
	}

	public bool isAllNotSale {
		get {
			for (int i = 0; i < items.Length; i++) {
				if (items[i].isOnSale)
					return false;
			}
			return true;
		}
	}

	public bool isBoxChecked {
		get { return BoxChecked.data; }
	}

	void OnEnable() {
		BecomeInappManager.PurchaseSucceedEvent += OnPurchaseSucceed;
	}

	void OnDisable() {
		BecomeInappManager.PurchaseSucceedEvent -= OnPurchaseSucceed;
	}

	public override void StartLayer() {
		if (boxToggle != null) {
			boxToggle.value = isBoxChecked;
		}
		base.StartLayer();
	}

	protected override void Close() {
		if (boxToggle != null) {
			BoxChecked.data = boxToggle.value;
		}
		base.Close();
	}

	// GoldManager subscribed first and has recorded the package by now.
	void OnPurchaseSucceed(BecomeInappManager.Product product) {
		for (int i = 0; i < items.Length; i++) {
			items[i].setItem();
		}
	}

	public void closeBtnClick() {
		EndLayer();
	}
}
