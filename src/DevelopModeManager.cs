/*
 * Holds the developer panel's debug switches: Awake copies the inspector flag into a static, and
 * each static property ANDs that flag with its own toggle, so with debug mode off the skip and
 * video-unlock switches read false everywhere. Button handlers flip a toggle and then refresh its
 * label; other handlers unlock albums, wipe saved data or add gold.
 */
using UnityEngine;

public class DevelopModeManager : MonoBehaviour
{
    public bool isDebugMode;
    /// <summary>
    /// Static so other classes read the switches through UseSkipDebug and UnlockVideoLimit without
    /// a reference to this component.
    /// </summary>
    static bool _isDebugMode;

    public GameObject debugObj;

    // UseSkip 기능 사용중인지
    static bool _UseSkipDebug;
    public static bool UseSkipDebug
    {
        get { return _isDebugMode && _UseSkipDebug; }
    }
    public UILabel enableSkipLabel;

    // 시청 제한을 해제 했는지
    static bool _UnlockVideoLimit;
    public static bool UnlockVideoLimit
    {
        get { return _isDebugMode && _UnlockVideoLimit; }
    }
    public UILabel enableVideoUnlockLabel;


    void Awake()
    {
        _isDebugMode = isDebugMode;
    }
    // Use this for initialization
    void Start()
    {
        // Awake has already copied the flag, so the panel's visibility and both labels reflect it.
        debugObj.SetActive(_isDebugMode);
        skipBtnUIUpdate();
        VideoUnlockBtnUIUpdate();
    }

    public void enableSkipBtnClick()
    {
        // The toggle flips even when debug mode is off, but the property still reads false then,
        // so the label stays "Off".
        _UseSkipDebug = !_UseSkipDebug;

        skipBtnUIUpdate();
    }

    void skipBtnUIUpdate()
    {
        if (UseSkipDebug)
        {
            enableSkipLabel.text = "Skip\nOn";
        }
        else
        {
            enableSkipLabel.text = "Skip\nOff";
        }
    }

    public void UnlockAlbumBtnClick()
    {
        // Sets all three album slots for each of the first TargetBoyCount characters.
        for (int i = 0; i < DataTable.TargetBoyCount; i++)
            for (int j = 0; j < 3; j++)
                Singleton<DataTable>.Instance.IsAlbumUnLock[i, j] = true;
    }

    public void dataClearBtnClick()
    {
        PlayerPrefs.DeleteAll();
        Singleton<DataTable>.Instance.Init();
    }

    public void gainGold()
    {
        GoldManager.gainGold(10000);
    }

    public void enableVideoUnlockBtnClick()
    {
        _UnlockVideoLimit = !_UnlockVideoLimit;

        VideoUnlockBtnUIUpdate();
    }

    void VideoUnlockBtnUIUpdate()
    {
        if (UnlockVideoLimit)
        {
            enableVideoUnlockLabel.text = "video\nunlock\nOn";
        }
        else
        {
            enableVideoUnlockLabel.text = "video\nunlock\nOff";
        }
    }
}
