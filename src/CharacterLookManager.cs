using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Saves the look each character wears and puts it on the live (non-preview) EquipCharacters,
/// which register here when they wake.
/// </summary>
public class CharacterLookManager : Singleton<CharacterLookManager>
{
	List<EquipCharacter> characters = new List<EquipCharacter>();

	public void registerCharacter(EquipCharacter ch)
	{
		if (!characters.Contains(ch))
			characters.Add(ch);
	}

	public void unregisterCharacter(EquipCharacter ch)
	{
		characters.Remove(ch);
	}

	/// <summary>
	/// Saves itemID as the look of chIdx (an empty ID is the default look) and puts it on that
	/// character's live copies. When the saved look is already itemID they are left as they are,
	/// unless force is set.
	/// </summary>
	public void lookChangeByID(int chIdx, string itemID, bool force = false)
	{
		bool changed = Singleton<DataTable>.Instance.ItemEquipData[chIdx] != itemID;
		Singleton<DataTable>.Instance.ItemEquipData[chIdx] = itemID;

		if (!changed && !force)
			return;

		characters.RemoveAll(c => c == null);
		for (int i = 0; i < characters.Count; i++)
		{
			if (characters[i].chIdx == chIdx && !characters[i].isPreview)
				characters[i].EquipLook(itemID);
		}
	}
}
