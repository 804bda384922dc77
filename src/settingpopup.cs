/*
 * Keeps music and effect volumes in step between two bars, the audio categories and the saved
 * values: setSettingpopup loads the saved volumes into the bars, then Update applies and saves any
 * bar that differs.
 */
using UnityEngine;

/// <summary>
/// Music and effect volumes. A bar's value, however it is changed, is applied to the audio and
/// saved.
/// </summary>
public class settingpopup : mLayer {
	public const string BGMCategory = "BGM";
	public const string SFXCategory = "SFX";

	public UIProgressBar bgmBar;
	public UIProgressBar sfxBar;

	/// <summary>
	/// Call on opening, so Update sees no difference until a bar moves.
	/// </summary>
	public void setSettingpopup() {
		bgmBar.value = Singleton<DataTable>.Instance.BGMVolume.data;
		sfxBar.value = Singleton<DataTable>.Instance.SFXVolume.data;
	}

	/// <summary>
	/// Polling catches every change, by drag or by code; the bar clamps its value to 0..1, so saved
	/// volumes stay in that range.
	/// </summary>
	void Update() {
		if (bgmBar.value != Singleton<DataTable>.Instance.BGMVolume.data) {
			setBGMVolume(bgmBar.value);
		}
		if (sfxBar.value != Singleton<DataTable>.Instance.SFXVolume.data) {
			setSFXVolume(sfxBar.value);
		}
	}

	/// <summary>
	/// Public and static, so other code can set a volume without the popup.
	/// </summary>
	public static void setBGMVolume(float volume) {
		AudioController.SetCategoryVolume(BGMCategory, volume);
		Singleton<DataTable>.Instance.BGMVolume.data = volume;
	}

	public static void setSFXVolume(float volume) {
		AudioController.SetCategoryVolume(SFXCategory, volume);
		Singleton<DataTable>.Instance.SFXVolume.data = volume;
	}

	public void closeBtnClick() {
		EndLayer();
	}
}
