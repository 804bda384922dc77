/*
 * Dresses the protagonist from shop look data. An item ID resolves to basic or date look metadata,
 * which becomes an array of image names with one entry per layer in PartsType order. Each layer
 * then loads through setPartImage with its matching subfolder, and Init points the base face and
 * eyebrow indices at this layout.
 */
using UnityEngine;

// 주인공 캐릭터 선택 및 장착고려
public class g1character : EquipCharacter {
	
	/// <summary>
	/// Default image names per layer in PartsType order; the second hair layer starts empty.
	/// </summary>
	private string[] basicImage = {
		"g1_eyebrow_1", "g1_hair_1", string.Empty, "g1_set_1", "g1_face_1", "g1_body_1", "g1_hair back_1"
	};
	
	private string[] subPath = {
		"eyebrow/", "hair/", "hair/", "set/", "face/", "body/", "hair/"
	};
	
	public enum PartsType
	{
		eyebrow = 0,
		hair1,
		hair2,
		set,
		face,
		body,
		hairBack
	}
	
	public void EquipLook(ShopManager.BasicLookMetaData basicLook) {
		EquipItemID = basicLook.item.ID;
		string[] imageArr = new string[basicImage.Length];
		// Works on a copy so per-look edits never alter the defaults.
		for(int i=0; i<imageArr.Length; i++) imageArr[i] = basicImage[i];
		
		faceSet = basicLook.field.face;
		// The face layer starts at expression 1 of the look's face set, so set x gives x_1, the
		// same name setFace loads for expression 1.
		imageArr[(int)PartsType.face] = faceSet + "_1";
		
		// 앞머리, 뒷머리 식별
		switch(basicLook.field.hairType) {
		// hairType 0 draws the hair on the first layer and 1 on the second, clearing the other;
		// any other value logs an error and keeps the default first-layer hair.
		case 0:
			imageArr[(int)PartsType.hair1] = basicLook.field.hair;
			imageArr[(int)PartsType.hair2] = string.Empty;
			break;
		case 1:
			imageArr[(int)PartsType.hair2] = basicLook.field.hair;
			imageArr[(int)PartsType.hair1] = string.Empty;
			break;
		default:
			Debug.LogError("[lego] g1character EquipLook hairType error. " + basicLook.field.hairType);
			break;
		}
		
		imageArr[(int)PartsType.hairBack] = basicLook.field.hairBack;
		imageArr[(int)PartsType.set] = basicLook.field.set;
		
		for(int i = 0; i < imageArr.Length; i++) {
			setPartImage(i, imageArr[i], subPath[i]);
		}
	}
	
	public void EquipLook(ShopManager.DateLookMetaData dateLook) {
		// Copies the date look's fields into a basic look so both go through one path, with
		// charisma set to zero.
		ShopManager.BasicLookMetaData temp = new ShopManager.BasicLookMetaData();
		temp.field = new ShopManager.BasicLookMetaData.Field();
		temp.field.charisma = 0;
		temp.field.face = dateLook.field.face;
		temp.field.hair = dateLook.field.hair;
		temp.field.hairBack = dateLook.field.hairBack;
		temp.field.hairType = dateLook.field.hairType;
		temp.field.IconImage = dateLook.field.IconImage;
		temp.field.ID = dateLook.field.ID;
		temp.field.set = dateLook.field.set;
		
		EquipLook(temp);
	}

	public override void EquipLook(string ItemID) {
		base.EquipLook(ItemID);
		ShopManager.ITEMTYPE itemType = (ShopManager.ITEMTYPE)Singleton<ShopManager>.Instance.getItemData(ItemID).itemType;
		switch(itemType)
		{
		case ShopManager.ITEMTYPE.BasicLook:
		case ShopManager.ITEMTYPE.PremiumPackage:
			ShopManager.BasicLookMetaData basic = Singleton<ShopManager>.Instance.getBasicLookData(ItemID);
			EquipLook(basic);
			break;
		case ShopManager.ITEMTYPE.DateLook:
			ShopManager.DateLookMetaData date = Singleton<ShopManager>.Instance.getDateLookData(ItemID);
			EquipLook(date);
			break;
		default:
			Debug.LogError("[lego] g1character EquipLook error. unsupported type");
			break;
		}
		
	}
	
	public override void setFace(int fNumber) {
		base.setFace(fNumber);
		Debug.Log("[lego] g1 setFace fNumber : " + fNumber);
	}

	public override void Init() {
		// Init superclass
		base.Init();

		// g1 setting
		facePartsIdx = (int)PartsType.face;
		eyebrowPartsIdx = (int)PartsType.eyebrow;
	}
}
