/*
 * Fills a set of sprites from one asset bundle, which is fetched on Awake and applied on Start,
 * pairing each sprite with the image name at the same index.
 */
using UnityEngine;
using System.Collections.Generic;

// 2D스프라이트 이미지 모아서 론칭해주는 스크립트
// Bundle에서 읽어옴
public class Manage2DSprite : MonoBehaviour
{
	public AdvancedBundleManager.BundleName	bundleName;
	public string			ResourceDir;				// Resources폴더안의 디렉토리 이름이 일치해야 에셋번들에서 이미지를 찾아옴
	public UI2DSprite[]		sprite2d;
	public List<string>		imageName;

	AssetBundle				bundle;

	#region MONO
	void Awake()
	{
		bundle = Singleton<AdvancedBundleManager>.Instance.getAssetBundle(bundleName.ToString());
	}

	void Start()
	{
		loadImages();
	}
	#endregion

	public void loadImages()
	{
		// Mismatched lists load nothing, and an empty name leaves its sprite as it is.
		if(sprite2d.Length != imageName.Count)
		{
			Debug.LogError("loadImages() Error. Different length of List");
			return;
		}

		for(int i=0; i<imageName.Count; i++)
		{
			if(imageName[i] != string.Empty) {
				sprite2d[i].sprite2D = bundle.LoadAsset<Sprite>(imageName[i] + ".png");
			}
		}
	}
}
