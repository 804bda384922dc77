/*
 * Shows an illustration prefab or a minicut sprite under the center object and reports screen
 * touches through OnScreenTouch. setIllustPopUp clears center's children, loads the resource from
 * an asset bundle or from Resources, parents it at unit scale and origin, and moves it onto this
 * popup's layer. Touches are passed on only after AppearEnd, which hides the banner and the
 * deActives objects; OnDisable undoes that.
 */
using UnityEngine;

//일러스트와 미니컷을 표시하는 팝업창
//처리를 용이하게 하기 위해 컴포넌트 이름과 리소스 이름을 동일하게 가져간다.
public class Illust : MonoBehaviour
{
    public const string illustCommonPath = "illust/";
    public const string minicutCommonPath = "minicut/";

    public ResType type;
    public GameObject center;
    public EventDelegate.Callback OnScreenTouch;
    public GameObject[] deActives;

    private Transform illust;
    private bool isTouch = false;

    public enum ResType
    {
        illust,
        minicut
    }

    public void ScreenTouch()
    {
        // Touches before AppearEnd, or with no handler set, are ignored.
        if (OnScreenTouch != null && isTouch)
        {
            OnScreenTouch();
            Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.e_touch);
        }
    }

    /// <summary>
    /// 일특스 또는 미니컷 셋팅
    /// </summary>
    /// <param name="resName"></param>
    /// <param name="OnTouch"></param>
    /// <param name="resType"></param>
    public void setIllustPopUp(string resName, EventDelegate.Callback OnTouch, ResType resType = ResType.illust)
    {
        type = resType;

        NGUITools.DestroyChildren(center.transform);

        switch (type)
        {
            case ResType.illust:
                Transform po;

                if (Singleton<baseObj>.Instance.IsResourceFromBundle)
                {                    
                    // An illustration comes from a bundle named after the resource itself, while a
                    // minicut comes from the shared minicut bundle.
                    AssetBundle bundle = Singleton<AdvancedBundleManager>.Instance.getAssetBundle(resName);
                    po = bundle.LoadAsset<GameObject>(resName + ".prefab").transform;
                }
                else
                {
                    po = Resources.Load<Transform>(illustCommonPath + resName);
                }
                
                illust = Instantiate(po);
                break;
            case ResType.minicut:
                
                // A minicut gets a new object named after the resource, with a pixel-perfect
                // UI2DSprite at depth 1.
                GameObject gObj = new GameObject();
                gObj.name = resName;
                UI2DSprite uiObj = gObj.AddComponent<UI2DSprite>();
                Sprite spr;

                if (Singleton<baseObj>.Instance.IsResourceFromBundle)
                {
                    AssetBundle bundle = Singleton<AdvancedBundleManager>.Instance.getAssetBundle(AdvancedBundleManager.BundleName.minicut.ToString());
                    spr = bundle.LoadAsset<Sprite>(resName + ".png");
                }
                else
                {
                    spr = Resources.Load<Sprite>(minicutCommonPath + resName);
                }
                
                uiObj.sprite2D = spr;
                uiObj.MakePixelPerfect();
                uiObj.depth = 1;
                illust = gObj.transform;
                break;
        }

        if (illust != null)
        {
            illust.parent = center.transform;
            illust.localScale = new Vector3(1f, 1f, 1f);
            illust.localPosition = new Vector3(0f, 0f, 0f);
            method.ChangeLayersRecursively(illust, LayerMask.LayerToName(this.gameObject.layer));
        }
        // The handler is replaced on every setup, even when the new one is null.
        OnScreenTouch = OnTouch;
    }

    public void AppearEnd()
    {        
        baseManager.ActiveBanner(false);
        if (deActives != null && deActives.Length > 0)
        {
            for (int i = 0; i < deActives.Length; i++)
            {
                deActives[i].SetActive(false);
            }
        }
        isTouch = true;
    }

    /// <summary>
    /// Undoes AppearEnd, so the banner and the hidden objects come back however the popup is
    /// closed, and touch waits for the next appearance.
    /// </summary>
    void OnDisable()
    {
        isTouch = false;
        baseManager.ActiveBanner(true);
        if (deActives != null && deActives.Length > 0)
        {
            for (int i = 0; i < deActives.Length; i++)
            {
                deActives[i].SetActive(true);
            }
        }
    }
}
