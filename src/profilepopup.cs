using UnityEngine;

/// <summary>
/// A character's profile: name and standing image.
/// </summary>
public class profilepopup : mLayer {
	public UILabel nameLabel;
	public UI2DSprite profileImg;

	public void setProfilePopUp(int chIdx) {
		nameLabel.text = Singleton<DataTable>.Instance.getChName(chIdx);
		// As in dateselectsppopup: index 6 holds a full path.
		if (chIdx == 6) {
			profileImg.sprite2D = Resources.Load<Sprite>(DataTable.chStandName[6]);
		} else {
			profileImg.sprite2D = Resources.Load<Sprite>(DataTable.chStandImgCommonPath + DataTable.chStandName[chIdx]);
		}
		profileImg.MakePixelPerfect();
	}

	public void closeBtnClick() {
		EndLayer();
	}
}
