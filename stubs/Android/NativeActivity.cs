// Stand-in for the Android native layer: what the game's activity answers to the calls of the
// scripts (ads, billing, analytics, notifications, the content manager), for a device where no ad
// network has an ad to show and the store never completes a purchase. Answers go back as
// UnitySendMessage does: by object name and method name, delivered on the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.Android
{
	public static class NativeActivity
	{
		// the objects the scripts name themselves after in Awake
		const string CMS = "ZenvirixCMS", InApps = "ZenvirixAndroidInApps";

		// notifications the system holds; like the phone's alarms they outlive the app's process
		public class Notification { public string id, message; public int seconds; }
		public static readonly List<Notification> notifications = new List<Notification>();

		public static void Call(string method, string[] args)
		{
			string id = args.Length > 0 ? args[0] : "";
			switch (method)
			{
				// ads: nothing to show
				case "IsBannerAvailable": Send(CMS, "BannerStatus", "NotReady"); break;
				case "IsInterstitialAvailable":
				case "ShowInterstitial":
				case "ShowStartInterstitial":
				case "ShowExitInterstitial": Send(CMS, "InterstitialStatus", "NotReady#" + id); break;
				case "IsVideoRewardAvailable":
				case "ShowVideoReward": Send(CMS, "VideoRewardStatus", "NotReady#" + id); break;
				case "IsStickeeAdsAvailable":
				case "ShowStickeeAds": Send(CMS, "StickeeStatus", "NotReady#" + id); break;
				case "IsADreadyForActionForID": Send(CMS, "ADstatus", "NotReady#" + id); break;
				// the start: the loading screen is done, the content manager is up, no start ad
				case "CMSLoadingStarted": Send(CMS, "FakeLoadingStatus", "Ready"); break;
				case "CMSLoadingHidden": Send(CMS, "OnCMSReady", "true"); break;
				case "StartInterstitialBeforeSplashFinished": Send(CMS, "SetStartInterstitialAvailability", "0"); break;
				// the content manager's server
				case "GetCurrentTimeFromServer": Send(CMS, "CurrentTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")); break;
				case "getValueFromServer": Send(CMS, "ReturnedValueFromServer", "0#" + id + "#" + args[1]); break;
				// billing: every purchase ends cancelled
				case "BuyInApp": Send(InApps, "InAppBought", id + "#1"); break;
				case "SendNotification":
					notifications.RemoveAll(n => n.id == args[2]);
					notifications.Add(new Notification { seconds = int.Parse(args[0]), message = args[1], id = args[2] });
					break;
				case "CancelNotification": notifications.RemoveAll(n => n.id == id); break;
				// what the plug-in binding hands over: "command###argument"
				case "sendMessage":
					string[] parts = id.Split(new[] { "###" }, StringSplitOptions.None);
					if (parts[0] == "ShowStartInterstitial") Send(CMS, "InterstitialStatus", "NotReady#" + (parts.Length > 1 ? parts[1] : ""));
					break;
				// FlurryEvent, ShowBanner, HideBanner, HideStickeeAds, ShowChartboostAd, HideLoading: no answer
			}
		}

		static void Send(string objectName, string method, string message)
		{
			AndroidJavaObject.UnitySendMessage(objectName, method, message);
		}
	}
}
