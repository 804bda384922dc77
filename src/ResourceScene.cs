/*
 * Runs the bundle download screen. It subscribes to AdvancedBundleManager's progress, step and
 * completion events while enabled, starts loading in Start and cycles the background every five
 * seconds. Each step shows a random message, progress shows a percentage and bundle count, and
 * completion fires the static OnCompelte callback once.
 */
using UnityEngine;
using System.Collections;
using System;

public class ResourceScene : BCScene
{
	public static EventDelegate.Callback OnCompelte;
	public UILabel message;
	public UILabel progressLabel;
	public UIProgressBar progress;
	public UI2DSprite bg;
     
	int bdIdx = 0;
	int bgIdx = 0;
	string[] bgs = {"resource_1", "resource_2", "resource_3", "resource_4"};
	string[] ments = {"용의자 정보를 불러 오는 중", "탐문 수사 중…", "괴도 X의 정보를 모으는 중", "마틴을 구박하는 중", "증거물을 정리하는 중"};

	void Awake()
	{
		baseManager.ActiveBanner(false);
	}
	void OnEnable()
	{
		// Paired with the removals in OnDisable, so a disabled screen gets no manager callbacks.
		Singleton<AdvancedBundleManager>.Instance.OnDLProgress += this.updateProgress;
		Singleton<AdvancedBundleManager>.Instance.OnStartStep += this.RandomMessage;
		Singleton<AdvancedBundleManager>.Instance.OnCompleteLoad += this.LoadEnd;
	}
	
	void Start()
	{
		StartCoroutine(BgChange(5.0f));
		StartCoroutine(Singleton<AdvancedBundleManager>.Instance.LoadBundles());
	}
     
	void OnDisable()
	{
		Singleton<AdvancedBundleManager>.Instance.OnDLProgress -= this.updateProgress;
		Singleton<AdvancedBundleManager>.Instance.OnStartStep -= this.RandomMessage;
		Singleton<AdvancedBundleManager>.Instance.OnCompleteLoad -= this.LoadEnd;
	}

	IEnumerator BgChange(float nextTime)
	{
		// Cycles the four backgrounds in order: bgIdx 0, 1, 2, 3 and 4 load entries 0, 1, 2, 3 and
		// 0.
		bg.sprite2D = Resources.Load<Sprite>("ResourceScene/png/" + bgs[bgIdx++%bgs.Length]);
		yield return new WaitForSeconds(nextTime);
		// Starts a fresh coroutine for the next change, so the cycle repeats until this object
		// stops its coroutines.
		StartCoroutine(BgChange(nextTime));
	}
     
	public void RandomMessage()
	{
		//Random 문구
		int randIdx = UnityEngine.Random.Range(0, this.ments.Length);

		message.text = ments[randIdx];
	}

	public void updateProgress(float p)
	{
		progress.value = p;
		if(p < 1f)
		{
			// p is truncated, not rounded: 0.456 gives 45. The bracketed hex codes and [-] are
			// NGUI colour tags.
			progressLabel.text = ((int)(p * 100)).ToString() + "%";
			progressLabel.text = string.Format("[515151]{0}% ([C7602E]{1}[-]/{2})[-]", ((int)(p * 100)).ToString(), Singleton<AdvancedBundleManager>.Instance.bundleIdx, Singleton<AdvancedBundleManager>.Instance.buildStatesCount);
		}
		else
		{
			// At 1 or above, the patching text replaces the percentage.
			patching();
		}
	}

	public void patching()
	{
		progressLabel.text = "[515151]적용중...[-]";
	}

	public void LoadEnd()
	{
		// Cleared after the call, so a callback registered once runs for one completed load only.
		if (OnCompelte != null)
		{
			OnCompelte();
			OnCompelte = null;
		}
		message.text = "이야기를 시작합니다.";
	}
}
