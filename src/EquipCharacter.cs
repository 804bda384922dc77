using UnityEngine;

/// <summary>
/// A character that wears looks. A live one (not a preview) registers with CharacterLookManager and
/// wears its saved look; a preview is dressed by whoever made it.
/// </summary>
public class EquipCharacter : Character {

	public bool isPreview = false;
	public string EquipItemID = string.Empty;

	/// <summary>
	/// The parts layer order of a character without its own layout (the boys).
	/// </summary>
	public enum LookParts
	{
		eyebrow = 0,
		hair,
		set,
		face,
		body
	}

	bool registered = false;

	void Awake() {
		Init();
	}

	void OnDestroy() {
		// Found, not made: the manager may already be gone when everything is torn down.
		CharacterLookManager manager = FindObjectOfType<CharacterLookManager>();
		if(registered && manager != null) {
			manager.unregisterCharacter(this);
		}
	}

	public virtual void Init() {
		if(faceSet == string.Empty) {
			faceSet = folders[chIdx] + "_face";
		}
		facePartsIdx = (int)LookParts.face;
		eyebrowPartsIdx = (int)LookParts.eyebrow;

		if(!isPreview) {
			Singleton<CharacterLookManager>.Instance.registerCharacter(this);
			registered = true;
			EquipLook(Singleton<DataTable>.Instance.ItemEquipData[chIdx]);
		}
	}

	/// <summary>
	/// Records the look. An empty ID puts back the default hair and set, a present look shows its
	/// hair and set; other looks are shown by the subclass.
	/// </summary>
	public virtual void EquipLook(string itemID) {
		EquipItemID = itemID;

		if(string.IsNullOrEmpty(itemID)) {
			setPartImage((int)LookParts.hair, folders[chIdx] + "_hair_1", "hair/");
			setPartImage((int)LookParts.set, folders[chIdx] + "_set_1", "set/");
			return;
		}

		ShopManager.PresentLookMetaData present = Singleton<ShopManager>.Instance.getPresentLookData(itemID);
		if(present != null) {
			setPartImage((int)LookParts.hair, present.field.hair, "hair/");
			setPartImage((int)LookParts.set, present.field.set, "set/");
		}
	}
}
