/*
 * Builds a character from layered sprite parts, loading each image either from Resources under a
 * per-character folder or from a named asset bundle, as UseAssetBundle selects. setFace swaps the
 * face and eyebrow layers for an expression number and shows the closed-eyelid layer only for
 * expression 1, while setPartImage replaces a single layer by name. Subclasses set facePartsIdx
 * and eyebrowPartsIdx.
 */
using UnityEngine;

public class Character : MonoBehaviour {
	
	protected const string commonPath = "character/look/";
	
	public bool UseAssetBundle = false; 

	protected string[] folders = {
		    "g1", 
			"b1",
			"b2",
			"b3",
			"b4",
			"b5", 
			"b6"
	};
	
	public int chIdx = 0;
	public string bundleName = string.Empty;
	
	public GameObject eyelid;				// 눈레이어 눈감고 있는 상태-깜빡임을 사용함
	
	protected int facePartsIdx = -1;		// 표정/얼굴 파츠레이어 인덱스
	protected int eyebrowPartsIdx = -1;		// 눈썹 파츠레이어 인덱스
	protected string faceSet = string.Empty;// 얼굴이미지 set명
	
	
	public UI2DSprite[] parts;				// 파츠

	public virtual void setFace(int fNumber) {
		// Index 0 also skips this block, so the face layer must sit above index 0; with the
		// default -1 only the eyelid is handled.
		if(facePartsIdx > 0) {
			//face
			
			// Load Image From Asset Bundle
			if(UseAssetBundle) {
				string imgName = string.Format("{0}_{1}", faceSet, fNumber);
				parts[facePartsIdx].sprite2D = loadBundleImage(imgName);
			}
			else
			{
				string path = string.Format("face/{0}_{1}", faceSet, fNumber);
				parts[facePartsIdx].sprite2D = loadImage(path);
			}
			parts[facePartsIdx].MakePixelPerfect();
			// A missing expression image falls back to expression 1, and that call also sets the
			// eyebrow and eyelid; expression 1 itself never recurses.
			if(fNumber != 1 && parts[facePartsIdx].sprite2D == null) {
				setFace(1);
				return;
			}
			
			//eyebrow
			parts[facePartsIdx].MakePixelPerfect();
			
			if(UseAssetBundle) {
				string imgName = string.Format("{0}_eyebrow_{1}", folders[chIdx], fNumber);
				parts[eyebrowPartsIdx].sprite2D = loadBundleImage(imgName);
			}
			else
			{
				string path = string.Format("eyebrow/{0}_eyebrow_{1}", folders[chIdx], fNumber);
				parts[eyebrowPartsIdx].sprite2D = loadImage(path);
			}
			parts[eyebrowPartsIdx].MakePixelPerfect();
		}

		//eyes
		if(eyelid != null)
		{
			if(fNumber == 1) {
				eyelid.SetActive(true);
			}
			else {
				eyelid.SetActive(false);
			}
		}
	}
	
	protected void setPartImage(int partIdx, string imageName, string subPath = "")
	{
		string curImgName = parts[partIdx].sprite2D != null ? parts[partIdx].sprite2D.name : string.Empty;
		// Skips reloading when the layer already shows a sprite with that name; with bundles, an
		// empty name clears the layer.
		if(curImgName != imageName)
		{
			// Load Image From Asset Bundle
			Sprite s = null;
			if(UseAssetBundle) {
				s = loadBundleImage(imageName);
			}
			else
			{
				s = loadImage(subPath + imageName);
			}
			
			parts[partIdx].sprite2D = s;
			parts[partIdx].MakePixelPerfect();
		}
	}
	
	protected Sprite loadImage(string imagePath)
	{
		if(imagePath != string.Empty)
		{
			// Example: chIdx 0 and path face/x_2 give character/look/g1/face/x_2.
			return Resources.Load<Sprite>(string.Format ("{0}{1}/{2}", commonPath, folders[chIdx], imagePath));
		}
		
		return null;
	}
	
	protected Sprite loadBundleImage(string imageName)
	{
		if(imageName != string.Empty)
		{
			AssetBundle bundle = Singleton<AdvancedBundleManager>.Instance.getAssetBundle(bundleName);
			return bundle.LoadAsset<Sprite>(imageName + ".png");
		}
		return null;
	}
}
