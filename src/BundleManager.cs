using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Posts to the game's server API (the coupon server).
/// </summary>
public class BundleManager : Singleton<BundleManager>
{
	/// <summary>The coupon server's address (a setting).</summary>
	public static string cssURL = string.Empty;

	/// <summary>Posts body as a form (UTF-8, application/x-www-form-urlencoded) and returns the request.</summary>
	public WWW APIPost(string url, string body)
	{
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers["Content-Type"] = "application/x-www-form-urlencoded";
		return new WWW(url, Encoding.UTF8.GetBytes(body ?? string.Empty), headers);
	}
}
