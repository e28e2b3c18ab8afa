/*
 * Static helpers wrapping Google Play Games (leaderboard, achievements, sign-in) and Heyzap ads,
 * with GameAnalytics events for rewarded videos. InitGameCenter has to run before ShowLeaderboard,
 * which casts Social.Active to PlayGamesPlatform. InitAds starts Heyzap with automatic fetching
 * disabled, so ads are fetched manually at startup, after each Show, and whenever an availability
 * check finds nothing. Interstitial closes restart a 30 second cooldown that CanShowAds checks.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms;

using System;
using System.Collections.Generic;

using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;

using Heyzap;

using GameAnalyticsSDK;

public class CustomUtils {

	/// <summary>
	/// Maps the short names passed to SubmitAchievement to platform achievement ids.
	/// </summary>
	public static Dictionary<string, string> googlePlayAchievements = new Dictionary<string, string> {
		{ "games1", "YOUR_ACHIEVEMENT_ID_GAMES1" },
		{ "games2", "YOUR_ACHIEVEMENT_ID_GAMES2" },
		{ "games3", "YOUR_ACHIEVEMENT_ID_GAMES3" },
		{ "balls1", "YOUR_ACHIEVEMENT_ID_BALLS1" },
		{ "balls2", "YOUR_ACHIEVEMENT_ID_BALLS2" },
		{ "balls3", "YOUR_ACHIEVEMENT_ID_BALLS3" },
		{ "perfect1", "YOUR_ACHIEVEMENT_ID_PERFECT1" },
		{ "perfect2", "YOUR_ACHIEVEMENT_ID_PERFECT2" },
		{ "perfect3", "YOUR_ACHIEVEMENT_ID_PERFECT3" },
		{ "score1", "YOUR_ACHIEVEMENT_ID_SCORE1" },
		{ "score2", "YOUR_ACHIEVEMENT_ID_SCORE2" },
		{ "score3", "YOUR_ACHIEVEMENT_ID_SCORE3" }
	};

	public static void Share() {
	}

	public static void ClearNotifications() {
	}

	public static void ScheduleNotification() {
	}

	#region LEADERBOARD & ACHIEVEMENTS

	public static void InitGameCenter() {
		// Makes Play Games the active Social platform, so the later Social calls go to it.
		PlayGamesPlatform.Activate ();

		Social.localUser.Authenticate ((bool success) => {
		
		});
	}

	public static void SubmitScore(long score) {
		// Nothing is reported unless the user is signed in, and nothing is reported in the macOS
		// editor.
		if (Social.localUser.authenticated && Application.platform != RuntimePlatform.OSXEditor) {
			string leaderboardId = "YOUR_LEADERBOARD_ID";

			Social.ReportScore (score, leaderboardId, (bool success) => {

			});
		}
	}

	public static void SubmitAchievement(string name, double val) {
		if (Social.localUser.authenticated && Application.platform != RuntimePlatform.OSXEditor) {
			// val is a 0–1 fraction turned into percent, so 0.25 reports 25. A name missing from
			// the dictionary throws KeyNotFoundException.
			Social.ReportProgress (googlePlayAchievements [name], val * 100, (bool result) => {

			});
		}
	}

	public static void ShowLeaderboard() {
		((GooglePlayGames.PlayGamesPlatform)Social.Active).SetDefaultLeaderboardForUI("YOUR_LEADERBOARD_ID");

		// When the user is not signed in, a sign-in is attempted, and the UI opens only if it
		// succeeds.
		if (Social.localUser.authenticated)
			Social.ShowLeaderboardUI ();
		else
			Social.localUser.Authenticate ((bool success) => {
				if (success)
					Social.ShowLeaderboardUI ();
			});
	}

	public static void ShowAchievements() {
		if (Social.localUser.authenticated)
			Social.ShowAchievementsUI ();
		else
			Social.localUser.Authenticate ((bool success) => {
				if (success)
					Social.ShowAchievementsUI ();
			});
	}

	#endregion

	#region ADS

	public enum CustomAdFunction {
		HEYZAP_PAUSE_EXPENSIVE_WORK,
		HEYZAP_RESUME_EXPENSIVE_WORK,
		HEYZAP_SHOW_TEST_SUITE
	}

	/// <summary>
	/// Set when the class is first initialised, so CanShowAds stays false for the first 30 seconds,
	/// then again after each interstitial closes.
	/// </summary>
	static DateTime lastAdsTime = DateTime.Now;
	
	static void UpdateAdTimestamp() {
		lastAdsTime = DateTime.Now;
	}
	
	public static bool CanShowAds() {
		// For example, 29 seconds after the last close this returns false, and at 30 seconds it
		// returns true.
		if ((DateTime.Now - lastAdsTime).TotalSeconds >= 30)
			return true;
		
		return false;
	}

	public static void InitAds(Action OnBannerLoaded, Action OnVideoCompleted, Action OnVideoCanceled, Action OnInterstitielClosed) {
		
		HeyzapAds.HideDebugLogs ();
		HeyzapAds.HideThirdPartyDebugLogs ();
		HeyzapAds.Start ("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_DISABLE_AUTOMATIC_FETCHING);
		
		HZBannerAd.AdDisplayListener bannerListener = delegate (string adState, string adTag) {
			if ("loaded" == adState) {
				OnBannerLoaded.Invoke ();
			}
			else if ("error" == adState) {

			}
		};
		
		HZBannerAd.SetDisplayListener (bannerListener);
		
		HZInterstitialAd.Fetch ();
		HZIncentivizedAd.Fetch ();
		
		HZIncentivizedAd.AdDisplayListener videoListener = delegate(string adState, string adTag) {
			// A completed video grants the reward, logs the event and then checks availability,
			// which fetches the next video if none is loaded.
			if (adState.Equals ("incentivized_result_complete")) {
				OnVideoCompleted.Invoke ();
				GameAnalytics.NewDesignEvent("VideoAds:Success");

				IsRewardedVideoReady();
			}
			if (adState.Equals ("incentivized_result_incomplete")) {
				OnVideoCanceled.Invoke ();
				GameAnalytics.NewDesignEvent("VideoAds:Cancel");
			}
		};
		
		HZIncentivizedAd.SetDisplayListener (videoListener);
		
		HZInterstitialAd.AdDisplayListener interstitielListener  = delegate(string adState, string adTag) {
			// Closing an interstitial restarts the ad cooldown and prefetches the next one if
			// needed.
			if (adState.Equals("hide")) {
				OnInterstitielClosed.Invoke ();

				UpdateAdTimestamp();
				IsInterstitielReady();
			}
		};
		
		HZInterstitialAd.SetDisplayListener (interstitielListener);
	}
	
	public static void CallCustomAdFunction(CustomAdFunction func) {
		switch (func) {
		case CustomAdFunction.HEYZAP_PAUSE_EXPENSIVE_WORK:
			HeyzapAds.PauseExpensiveWork ();
			break;
		case CustomAdFunction.HEYZAP_RESUME_EXPENSIVE_WORK:
			HeyzapAds.ResumeExpensiveWork ();
			break;
		case CustomAdFunction.HEYZAP_SHOW_TEST_SUITE:
			HeyzapAds.ShowMediationTestSuite ();
			break;
		}
	}
	
	public static void FetchInterstitiel() {
		HZInterstitialAd.Fetch ();
	}
	
	public static void ShowInterstitiel() {
		HZInterstitialAd.Show ();
		FetchInterstitiel();
	}
	
	public static void ShowBanner() {
		HZBannerShowOptions showOptions = new HZBannerShowOptions();
		showOptions.Position = HZBannerShowOptions.POSITION_BOTTOM;
		HZBannerAd.ShowWithOptions (showOptions);
	}
	
	public static void DestroyBanner() {
		HZBannerAd.Destroy ();
	}
	
	public static void FetchRewardedVideo() {
		HZIncentivizedAd.Fetch ();
	}
	
	public static void ShowRewardedVideo() {
		HZIncentivizedAd.Show ();

		FetchRewardedVideo();
	}
	
	/// <summary>
	/// Besides answering, this starts a fetch when nothing is available, so polling it also keeps
	/// an ad loading.
	/// </summary>
	public static bool IsInterstitielReady() {
		bool result = HZInterstitialAd.IsAvailable ();
		
		if (!result)
			FetchInterstitiel();
		
		return result;
	}
	
	public static bool IsRewardedVideoReady() {
		bool result = HZIncentivizedAd.IsAvailable ();
		
		if (!result)
			FetchRewardedVideo();
		
		return result;
	}

	#endregion

}
