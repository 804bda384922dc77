// Stand-in for the IGAWorks SDK (namespace IgaworksUnityAOS: Adpopcorn offer wall, Adbrix, LiveOps): calls are
// accepted; points the player earns (Credit) become pending rewards, handed over when the offer wall closes.
using System;
using System.Collections.Generic;

namespace IgaworksUnityAOS
{
	public static class IgaworksUnityPluginAOS
	{
		public static Action OnClosedOfferwallPage;
		/// <summary>(campaignKey, campaignName, quantity, cv, rewardKey)</summary>
		public static Action<string, string, string, string, string> OnGetRewardInfo;

		class Reward { public string campaignKey, campaignName, quantity, cv, rewardKey; }
		static List<Reward> pending = new List<Reward>();
		static int rewards;

		/// <summary>How many times the offer wall was opened.</summary>
		public static int WallsShown;

		/// <summary>Host/test hook: the player completes an offer worth points and closes the offer wall
		/// (OnClosedOfferwallPage); the reward stays pending until the game confirms it.</summary>
		public static void Credit(int points)
		{
			rewards++;
			pending.Add(new Reward { campaignKey = "campaign" + rewards, campaignName = "offer " + rewards,
				quantity = points.ToString(), cv = "cv" + rewards, rewardKey = "reward" + rewards });
			OnClosedOfferwallPage?.Invoke();
		}

		public static void InitPlugin() { }

		public static class Common
		{
			public static void startApplication() { }
			public static void startSession() { }
			public static void endSession() { }
			public static void setUserId(string userId) { }
			public static void setClientRewardEventListener() { }

			/// <summary>Reports each pending reward through OnGetRewardInfo.</summary>
			public static void getClientPendingRewardItems()
			{
				foreach (var r in pending.ToArray())
					OnGetRewardInfo?.Invoke(r.campaignKey, r.campaignName, r.quantity, r.cv, r.rewardKey);
			}

			/// <summary>Confirms a reward was given; it is no longer pending.</summary>
			public static void didGiveRewardItem(string cv, string rewardKey) =>
				pending.RemoveAll(r => r.cv == cv && r.rewardKey == rewardKey);
		}

		public static class LiveOps
		{
			public static void initialize() { }
			public static void resume() { }
		}

		public static class Adpopcorn
		{
			public static void setSensorLandscapeEnable(bool enable) { }
			public static void setAdpopcornOfferwallEventListener() { }
			public static void openOfferwall() { WallsShown++; }
		}

		public static class Adbrix
		{
			public static void firstTimeExperience(string name) { }
			public static void firstTimeExperience(string name, string param) { }
			public static void buy(string name) { }
			public static void buy(string name, string param) { }
			public static void retention(string name) { }
			public static void retention(string name, string param) { }
		}
	}
}
