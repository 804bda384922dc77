// Stand-in for the in-house ad library's Android side (Java class com.become.library.PelraRaLibrary), reached through
// AndroidJavaObject: it takes its ad data (code lists per ad type, timers, offer-wall choice, app code and version)
// from its settings file (stubs/AdLibrary/adlibrary.json) and records banners, installs and notifications.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace StandIns
{
	public class PelraRaLibrary
	{
		public const string ClassName = "com.become.library.PelraRaLibrary";

		public class Settings
		{
			/// <summary>What getInitLibrary answers after startLibrary: 1 success, 2 failure, 0 still pending.</summary>
			public int initResult { get; set; } = 1;
			public string appCode { get; set; } = "";
			public string appVersion { get; set; } = "1";
			public List<string> cpm { get; set; } = new List<string>();
			public List<string> liveCpm { get; set; } = new List<string>();
			public List<string> alert { get; set; } = new List<string>();
			public List<string> apps { get; set; } = new List<string>();
			public long cpmTimer { get; set; }
			public long liveCpmTimer { get; set; }
			/// <summary>"TNK" or "ADPOPCORN": the offer wall the first free-charge button opens.</summary>
			public string offerwall { get; set; } = "";
			public string offerwallVersion { get; set; } = "";
		}

		/// <summary>The instance the game made last (for tests).</summary>
		public static PelraRaLibrary Current { get; private set; }

		public readonly Settings settings;
		public bool Started, BannerViewReady;
		/// <summary>How many times startLibrary was called (the plug-in retries a failed init).</summary>
		public int Starts;
		/// <summary>"none", "main" or "ingame".</summary>
		public string Banner = "none";
		/// <summary>Every appInstallReady call: ad code, package name, type.</summary>
		public readonly List<(string Code, string Package, string Type)> Installs = new List<(string, string, string)>();

		public PelraRaLibrary(Settings settings) { this.settings = settings; Current = this; }

		/// <summary>Registers the stand-in for the Java class; its settings come from settingsPath (default: stubs/AdLibrary/adlibrary.json).</summary>
		public static void Register(string settingsPath = null)
		{
			var path = settingsPath ?? FindSettings();
			AndroidJavaObject.Register(ClassName, args => new PelraRaLibrary(
				JsonSerializer.Deserialize<Settings>(File.ReadAllText(path), new JsonSerializerOptions { ReadCommentHandling = JsonCommentHandling.Skip })));
		}

		static string FindSettings()
		{
			for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
			{
				var p = Path.Combine(d.FullName, "stubs", "AdLibrary", "adlibrary.json");
				if (File.Exists(p)) return p;
			}
			throw new FileNotFoundException("stubs/AdLibrary/adlibrary.json not found above " + AppContext.BaseDirectory);
		}

		public void startLibrary(string domain) { Started = true; Starts++; }
		public int getInitLibrary() => Started ? settings.initResult : 0;
		public void initBannerView(string keyCauly, string keyAdmob) { BannerViewReady = true; }

		public void showBannerMain() { if (BannerViewReady) Banner = "main"; }
		public void showBannerInGame() { if (BannerViewReady) Banner = "ingame"; }
		public void hideBanner() { Banner = "none"; }

		/// <summary>A JSON array of ad codes; empty text when there are none (the caller then skips that ad).</summary>
		static string Codes(List<string> codes) => codes == null || codes.Count == 0 ? "" : JsonSerializer.Serialize(codes);
		public string getAlertData() => Codes(settings.alert);
		public string getCPMData() => Codes(settings.cpm);
		public string getLiveCPMData() => Codes(settings.liveCpm);
		public string getAppsData() => Codes(settings.apps);

		public string getOfferwall() => settings.offerwall;
		public string getOfferwallVersion() => settings.offerwallVersion;
		public string getAppCode() => settings.appCode;
		public string getAppVersion() => settings.appVersion;
		public long getCPMTimer() => settings.cpmTimer;
		public long getLiveCPMTimer() => settings.liveCpmTimer;

		/// <summary>Android's conversion: pixels = dp * dpi / 160.</summary>
		public int dpToPixel(int dp) => (int)Math.Round(dp * Screen.dpi / 160f);

		public void appInstallReady(string code, string packageName, string stType) => Installs.Add((code, packageName, stType));

		/// <summary>The device's download notification: nothing to show here.</summary>
		public void showNotificationWithDownload(string title, int progress, int max) { }
		public void hideNotificationWithDownload() { }

		public void endLibrary() { Started = false; Banner = "none"; }
	}
}
