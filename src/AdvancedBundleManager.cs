/*
 * Reads the bundle catalogue once at startup, then downloads every listed asset bundle through
 * AssetBundleManager and hands them out by name. Start runs the init coroutine: it resolves the
 * platform and root URL from the "Urls" resource, loads the BM.data bundle and parses three JSON
 * assets from it into buildStates, buildStatesDict and bmConfiger. LoadBundles and CacheCheck must
 * only run after nowState reaches InitComplete, because both read those fields.
 * AssetBundleManager's static events are forwarded to this object's own events, and failed
 * downloads restart LoadBundles until bmConfiger.downloadRetryTime is spent.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using LitJson;

public class AdvancedBundleManager : Singleton<AdvancedBundleManager>
{
	string downloadRootUrl;
	BuildPlatform curPlatform;

	List<BundleData> bundles;
	List<BundleBuildState> buildStates;
	BMConfiger bmConfiger;
	BMUrls bmUrl;
	/// <summary>
	/// Callers poll this field: init sets it to InitComplete on success, and retryInit sets it to
	/// DataLoadFailed once its retries are used up.
	/// </summary>
	public ProcessState nowState = ProcessState.NotInit;

	public event EventDelegate.Callback OnCompleteLoad;
	public event EventDelegate.Callback OnStartStep;
	public event EventDelegate.Callback OnEndStep;
	public Action<float> OnDLProgress;
	public Action<string> OnBundleLoadFailed;

	public int buildStatesCount 
	{
		get
		{
			if (buildStates != null)
			{
				return buildStates.Count;
			}else{
				return 0;
			}
		}
	}

	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable keeps the static AssetBundleManager events
	/// from holding duplicate handlers across enable cycles.
	/// </summary>
	void OnEnable()
	{
		AssetBundleManager.OnStartStep += startStep;
		AssetBundleManager.OnEndStep += endStep;

		AssetBundleManager.OnDLProgress += DLProgress;
		AssetBundleManager.OnDLFailed += bundleLoadFailed;
	}

	void Start()
	{
		// Started by name so that retryInit can stop and restart it with the string overloads.
		StartCoroutine("init");
	}

	void OnDisable()
	{
		AssetBundleManager.OnStartStep -= startStep;
		AssetBundleManager.OnEndStep -= endStep;

		AssetBundleManager.OnDLProgress -= DLProgress;
		AssetBundleManager.OnDLFailed -= bundleLoadFailed;
	}

	IEnumerator init()
	{
		nowState = ProcessState.NotInit;
		initRootUrl();

		string bmDataUri = getBmDataUri();

		// The version in PlayerPrefs names the cached copy of BM.data. For example, a stored 4
		// requests version 5, and if that fails the code falls back to cached version 4.
		int lastBMDataVersion = 0;
		if (PlayerPrefs.HasKey("BMDataVersion"))
		{
			lastBMDataVersion = PlayerPrefs.GetInt("BMDataVersion");
		}

		AssetBundle bmData;
		if (isDataFromStreamAsset)
		{
			using(WWW initDataWWW = new WWW(bmDataUri)) 
			{
				yield return initDataWWW;
				if(initDataWWW.error != null)
				{
					retryInit(initDataWWW.error);
					yield break;
				}
				bmData = initDataWWW.assetBundle;
			}

		}
		else if (bmUrl.offlineCache)
		{
			Debug.Log(bmDataUri);
			using (WWW initDataWWW = WWW.LoadFromCacheOrDownload(bmDataUri, lastBMDataVersion + 1))
			{
				Debug.Log(bmDataUri);
				yield return initDataWWW;
				if (initDataWWW.error != null)
				{
					Debug.Log("Cannot load BMData from target url. Try load it from cache.");
					using (WWW _initDataWWW = WWW.LoadFromCacheOrDownload(bmDataUri, lastBMDataVersion))
					{
						yield return _initDataWWW;
						if (_initDataWWW.error != null)
						{
							retryInit(_initDataWWW.error);
							yield break;
						}
						bmData = _initDataWWW.assetBundle;
					}
				}else{
					bmData = initDataWWW.assetBundle;
					// The counter only advances when the new version actually downloads, so the
					// next launch asks for one higher.
					PlayerPrefs.SetInt("BMDataVersion", lastBMDataVersion + 1);
				}
			}
		}
		else{
			using (WWW initDataWWW = new WWW(bmDataUri)) 
			{
				yield return initDataWWW;
				if(initDataWWW.error != null)
				{
					retryInit(initDataWWW.error);
					yield break;
				}
				bmData = initDataWWW.assetBundle;
			}
		}

		TextAsset ta = bmData.LoadAsset<TextAsset>("BundleData");
		bundles = JsonMapper.ToObject<List<BundleData>>(ta.text);


		ta = bmData.LoadAsset<TextAsset>("BuildStates");
		buildStates = JsonMapper.ToObject<List<BundleBuildState>>(ta.text);

		for (int i =0;i<buildStates.Count;i++)
		{
			// Dictionary.Add throws on a repeated bundleName, so each name in BuildStates must be
			// unique.
			buildStatesDict.Add(buildStates[i].bundleName, buildStates[i]);
		}

		ta = bmData.LoadAsset<TextAsset>("BMConfiger");
		bmConfiger = JsonMapper.ToObject<BMConfiger>(ta.text);

		// The catalogue is fully parsed into objects by this point, so the data bundle and its
		// loaded assets are released.
		bmData.Unload(true);

		nowState = ProcessState.InitComplete;
	}

	int initRetry = 0;
	/// <summary>
	/// The counter is never reset, so 3 allows four attempts in total across the component's
	/// lifetime.
	/// </summary>
	public int InitRetryTime = 3;
	public bool isDataFromStreamAsset = true;

	void retryInit(string error)
	{
		// Stops any running init by name before a fresh one starts, so at most one copy runs at a
		// time.
		StopCoroutine("init");
		if (initRetry < InitRetryTime)
		{
			initRetry++;
			Debug.Log("retry init");
			StartCoroutine("init");
		}else{
			nowState = ProcessState.DataLoadFailed;
			Debug.LogError("Download BMData failed.\nError: " + error);
			if(OnBundleLoadFailed != null) OnBundleLoadFailed(error);
		}
	}

	private string rootUri = string.Empty;
	private string bmDataUri = string.Empty;
	private Dictionary<string, BundleBuildState> buildStatesDict = new Dictionary<string, BundleBuildState>();

	string getBmDataUri()
	{
		if (isDataFromStreamAsset)
		{
			switch (getRuntimePlatform())
			{
			case BuildPlatform.Android:
				return Application.streamingAssetsPath + "/" + curPlatform.ToString() + "/BM.data";
			default:
				return "file:///" + Application.streamingAssetsPath + "/" + curPlatform.ToString() + "/BM.data";
			}
		}else{
			return formatUrl("BM.data");
		}
	}

	string formatUrl(string urlstr)
	{
		Uri url;

		if(!isAbsoluteUrl(urlstr))
		{
			url = new Uri(new Uri(downloadRootUrl + '/'), urlstr);
		}
		else{
			url = new Uri(urlstr);
		}
		return url.AbsoluteUri;
	}

	string getBundleUrl(string bundleName, int version)
	{
		// Joins the parts with "%2F" separators. For example, root R, version 3, name "bg" and
		// suffix "ab" give "R%2F3%2Fbg.ab". The same string is the cache key used by CacheCheck
		// and getAssetBundle.
		return string.Format ("{0}%2F{1}%2F{2}.{3}",
		                      downloadRootUrl,
		                      version,
		                      bundleName,
		                      bmConfiger.bundleSuffix);
	}

	bool isAbsoluteUrl(string url)
	{
		Uri result;
		return Uri.TryCreate(url, UriKind.Absolute, out result);
	}

	static string manualUrl = string.Empty;

	void initRootUrl()
	{
		TextAsset urlText = Resources.Load("Urls") as TextAsset;
		bmUrl = JsonMapper.ToObject<BMUrls>(urlText.text);
		// In the editor the configured bundleTarget is used, so bundles for another target
		// platform can be tested there.
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
		{
			curPlatform = bmUrl.bundleTarget;
		}else{
			curPlatform = getRuntimePlatform();
		}

		// An empty manualUrl means the root comes from the Urls config: the build output path or
		// the download URL, depending on downloadFromOutput.
		if (manualUrl == string.Empty)
		{
			string path;
			if(bmUrl.downloadFromOutput)
			{
				path = bmUrl.GetInterpretedOutputPath(curPlatform);
			}else{
				path = bmUrl.GetInterpretedDownloadUrl(curPlatform);
			}
			Uri temp = new Uri(path);
			downloadRootUrl = temp.AbsoluteUri;

		}else{
			string path = BMUtility.InterpretPath(manualUrl, curPlatform);
			Uri temp = new Uri(path);
			downloadRootUrl = temp.AbsoluteUri;
		}
	}

	BuildPlatform getRuntimePlatform()
	{
		if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
		{
			return BuildPlatform.Standalones;
		}else if (Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer)
		{
			return BuildPlatform.WebPlayer;
		}else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return BuildPlatform.IOS;
		}else if (Application.platform == RuntimePlatform.Android)
		{
			return BuildPlatform.Android;
		}else if (Application.platform == RuntimePlatform.WebGLPlayer)
		{
			return BuildPlatform.WebGL;
		}else{
			// Unlisted platforms are logged and treated as Standalones.
			Debug.Log("Platform " + Application.platform + " is not supported by BundleManager.");
			return BuildPlatform.Standalones;
		}
	}

	public bool CacheCheck()
	{
		// Stops and returns false at the first bundle whose version is not cached. An empty list
		// returns true.
		for (int i = 0; i < buildStates.Count; i++)
		{
			string url = getBundleUrl(buildStates[i].bundleName, buildStates[i].version);

			if(!Caching.IsVersionCached(url , buildStates[i].version))
			{
				return false;
			}
		}
		return true;
	}

	public int bundleIdx;

	public IEnumerator LoadBundles()
	{
		// bundleIdx counts the bundles visited so far, from 1 to buildStates.Count, and can be
		// read as load progress.
		bundleIdx = 0;

		for(int i=0;i<buildStates.Count;i++)
		{
			bundleIdx++;
			// Bundles that AssetBundleManager already holds are skipped, so a retry only downloads
			// the ones still missing.
			if(AssetBundleManager.Instance.getAssetBundle(getBundleUrl(buildStates[i].bundleName, buildStates[i].version), buildStates[i].version) == null)
			{
				yield return StartCoroutine(AssetBundleManager.Instance.downloadAssetBundle(getBundleUrl(buildStates[i].bundleName, buildStates[i].version), buildStates[i].version, 0u));
			}
		}

		completedLoad();
	}

	int bundleRetry = 0;

	public AssetBundle getAssetBundle(string name)
	{
		// The Dictionary indexer throws KeyNotFoundException for a name that is not in
		// BuildStates.
		BundleBuildState state = buildStatesDict[name];
		AssetBundle tmpRtn = AssetBundleManager.Instance.getAssetBundle(getBundleUrl(state.bundleName, state.version), state.version);
		return tmpRtn;
	}

	void completedLoad()
	{
		if(OnCompleteLoad != null) OnCompleteLoad();
	}

	void startStep()
	{
		if(OnStartStep != null) OnStartStep();
	}

	void endStep()
	{
		if(OnEndStep != null) OnEndStep();
	}

	void DLProgress(float value)
	{
		if(OnDLProgress != null) OnDLProgress(value);
	}

	void bundleLoadFailed(string message)
	{
		// Each failure reruns the whole LoadBundles loop. bundleRetry is never reset, so the limit
		// applies across all loads.
		if(bundleRetry < bmConfiger.downloadRetryTime)
		{
			bundleRetry++;
			StartCoroutine(LoadBundles());
		}else{
			bundleRetry = bmConfiger.downloadRetryTime;
			Debug.LogError("bundleLoadFailed.");
			if(OnBundleLoadFailed != null) OnBundleLoadFailed(message);
		}
	}

	public enum ProcessState {
		NotInit,
		DataLoadFailed,
		InitComplete
	}

	public enum BundleName
	{
		bg,
		minicut,
		boyselect,
		share
	}

}
