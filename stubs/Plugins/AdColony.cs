// Stand-in for the AdColony video SDK: configured zones have a video; a shown rewarded video (V4VC) plays to its
// end and OnV4VCResult reports success.
using System;
using System.Collections.Generic;

public static class AdColony
{
	/// <summary>(success, currency name, amount)</summary>
	public static Action<bool, string, int> OnV4VCResult;

	static readonly List<string> zones = new List<string>();

	public static void Configure(string appVersion, string appId, params string[] zoneIds) => zones.AddRange(zoneIds);

	public static bool IsVideoAvailable(string zoneId) => zones.Contains(zoneId);

	public static bool ShowV4VC(bool showPopup, string zoneId)
	{
		if (!IsVideoAvailable(zoneId)) return false;
		OnV4VCResult?.Invoke(true, "credits", 1);
		return true;
	}
}
