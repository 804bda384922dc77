/*
 * Fetches an illustration bundle from the project's AssetBundles folder at start, then shows one
 * of its sprites on demand or unloads the bundle and clears the image.
 */
using System.Collections;
using UnityEngine;


public class BundleTest : MonoBehaviour
{
	public UI2DSprite sampleImg;
	
	string CommonUrl = string.Empty;
	
	
	void Awake()
	{
		CommonUrl = "file://" + Application.dataPath + "/AssetBundles/";
	}
	
	IEnumerator Start()
	{
		if(Singleton<AssetBundleManager>.Instance.getAssetBundle(CommonUrl + "illust.unity3d", 0) == null) {			
			yield return StartCoroutine(Singleton<AssetBundleManager>.Instance.downloadAssetBundle(CommonUrl + "illust.unity3d", 0, 0u));
		}
	}
	
	public void load()
	{
		AssetBundle bundle = Singleton<AssetBundleManager>.Instance.getAssetBundle(CommonUrl + "illust.unity3d", 0);
		// Does nothing if the bundle has not been downloaded yet or has been unloaded.
		if(bundle != null) {
			sampleImg.sprite2D = bundle.LoadAsset<Sprite>("illust_1.png");
		}
	}
	
	public void unload()
	{
		Singleton<AssetBundleManager>.Instance.Unload(CommonUrl + "illust.unity3d", 0, false);
		sampleImg.sprite2D = null;
	}
}
