using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Downloads asset bundles (through the cache) and keeps the loaded ones by URL and version.
/// </summary>
public class AssetBundleManager : Singleton<AssetBundleManager>
{
	public static event EventDelegate.Callback OnStartStep;
	public static event EventDelegate.Callback OnEndStep;
	public static event Action<float> OnDLProgress;
	public static event Action<string> OnDLFailed;

	readonly Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();

	static string keyOf(string url, int version)
	{
		return url + "@" + version;
	}

	/// <summary>The loaded bundle, or null.</summary>
	public AssetBundle getAssetBundle(string url, int version)
	{
		AssetBundle bundle;
		if (bundles.TryGetValue(keyOf(url, version), out bundle) && bundle != null)
			return bundle;
		return null;
	}

	public IEnumerator downloadAssetBundle(string url, int version, uint crc)
	{
		if (getAssetBundle(url, version) != null)
			yield break;

		if (OnStartStep != null) OnStartStep();

		using (WWW www = WWW.LoadFromCacheOrDownload(url, version, crc))
		{
			while (!www.isDone)
			{
				if (OnDLProgress != null) OnDLProgress(www.progress);
				yield return null;
			}
			if (OnDLProgress != null) OnDLProgress(www.progress);

			AssetBundle bundle = www.error == null ? www.assetBundle : null;
			if (bundle == null)
			{
				string error = www.error ?? ("no asset bundle at " + url);
				Debug.LogError("AssetBundleManager: download failed: " + url + " " + error);
				if (OnDLFailed != null) OnDLFailed(error);
				// A failed download never ends, so the load waiting on it stops there instead of going on to
				// report completion; the failure handler starts the next attempt.
				while (true) yield return null;
			}
			bundles[keyOf(url, version)] = bundle;
		}

		if (OnEndStep != null) OnEndStep();
	}

	public void Unload(string url, int version, bool allObjects)
	{
		string key = keyOf(url, version);
		AssetBundle bundle;
		if (bundles.TryGetValue(key, out bundle))
		{
			if (bundle != null)
				bundle.Unload(allObjects);
			bundles.Remove(key);
		}
	}
}
