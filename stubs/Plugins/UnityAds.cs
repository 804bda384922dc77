// Stand-in for the video ads SDK (namespace UnityEngine.Advertisements): supported, ready once initialized; a shown
// video plays to its end (ShowResult.Finished).
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool isSupported => true;
		public static bool isInitialized { get; private set; }

		public static void Initialize(string gameId) { isInitialized = true; }

		public static bool IsReady() => isInitialized;

		public static void Show(string placementId = null, ShowOptions options = null)
		{
			if (!isInitialized)
			{
				options?.resultCallback?.Invoke(ShowResult.Failed);
				return;
			}
			options?.resultCallback?.Invoke(ShowResult.Finished);
		}
	}
}
