/*
 * Shows one character portrait, choosing the normal or "_lock" image and toggling the lock overlay
 * to match. One overload loads from Resources by path, the other from the boyselect asset bundle
 * by image name, e.g. "p11_c_1" loads "p11_c_1_lock.png" when locked.
 */
using UnityEngine;

public class boySelectItem : MonoBehaviour
{
	public UI2DSprite picture;
	public GameObject lockObj;
	
	public void setItem(string commonPath, string chImgPath, bool isUnlock)
	{
		if(isUnlock)
		{
			picture.sprite2D = Resources.Load<Sprite>(commonPath + chImgPath);
		}
		else 
		{
			picture.sprite2D = Resources.Load<Sprite>(string.Format("{0}_lock", commonPath + chImgPath));
		}
		
		lockObj.SetActive(!isUnlock);
	}
	
	public void setItem(string imgName, bool isUnlock)
	{
		AssetBundle bundle = AdvancedBundleManager.Instance.getAssetBundle(AdvancedBundleManager.BundleName.boyselect.ToString());
		if(isUnlock)
		{
			picture.sprite2D = bundle.LoadAsset<Sprite>(imgName + ".png");
		}
		else 
		{
			picture.sprite2D = bundle.LoadAsset<Sprite>(imgName + "_lock.png");
		}
		
		lockObj.SetActive(!isUnlock);
	}
}
