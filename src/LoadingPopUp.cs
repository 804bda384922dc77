/*
 * Closes itself when the asset bundle manager reports that loading has finished, and listens only
 * while enabled.
 */
using UnityEngine;

public class LoadingPopUp : mLayer {
    void OnEnable() {
        Singleton<AdvancedBundleManager>.Instance.OnCompleteLoad += EndLayer;
    }

    void OnDisable() {
        Singleton<AdvancedBundleManager>.Instance.OnCompleteLoad -= EndLayer;
    }
}
