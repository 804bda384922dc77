using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// The current time from the time server: startGetServerTime asks it once; Now is its answer plus the time since.
/// </summary>
public class TimeManager : Singleton<TimeManager>
{
	/// <summary>The time server's address (a setting).</summary>
	public static string serverURL = string.Empty;

	public bool isSuccess = false;

	DateTime serverTime;
	float receivedAt;

	public DateTime Now
	{
		get { return serverTime.AddSeconds(Time.realtimeSinceStartup - receivedAt); }
	}

	public void startGetServerTime()
	{
		StartCoroutine(getServerTime());
	}

	IEnumerator getServerTime()
	{
		WWW www = new WWW(serverURL);
		yield return www;

		DateTime time;
		if (www.error == null && DateTime.TryParse(www.text.Trim(), out time))
		{
			serverTime = time;
			receivedAt = Time.realtimeSinceStartup;
			isSuccess = true;
		}
		else
		{
			Debug.LogError("TimeManager: server time failed: " + (www.error ?? www.text));
		}
	}
}
