// Stand-in for the Android native layer: what the game's activity answers to the calls of the
// scripts (ads, billing, analytics, notifications, the content manager), for a device where every
// ad network has an ad ready for the id asked and the store never completes a purchase. Answers go
// back as UnitySendMessage does: by object name and method name, delivered on the next frame. What
// the device shows (ads, notifications) is printed with the game's log.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Android
{
	public static class NativeActivity
	{
		// the objects the scripts name themselves after in Awake
		const string CMS = "ZenvirixCMS", InApps = "ZenvirixAndroidInApps";

		// the store's products and prices; no purchase is ever completed, so none is owned
		static readonly string[][] products = {
			new[] { "coins600", "$1.99" }, new[] { "coins1500", "$3.99" }, new[] { "coins2500", "$5.99" },
			new[] { "coins1500ads", "$3.99" }, new[] { "coins2500ads", "$5.99" }, new[] { "remove_ads", "$1.99" } };

		// notifications the system holds; like the phone's alarms they outlive the app's process
		public class Notification { public string id, message; public int seconds; }
		public static readonly List<Notification> notifications = new List<Notification>();

		public static void Call(string method, string[] args)
		{
			string id = args.Length > 0 ? args[0] : "";
			switch (method)
			{
				// ads: ready for whatever id is asked; a full-screen ad shows between RegulateMusic off and on
				case "IsBannerAvailable": Send(CMS, "BannerStatus", "Ready"); break;
				case "IsInterstitialAvailable": Send(CMS, "InterstitialStatus", "Ready#" + id); break;
				case "ShowInterstitial":
				case "ShowStartInterstitial": FullScreen(method + " " + id, "InterstitialStatus", "Ready#" + id); break;
				// the activity closes behind the exit ad
				case "ShowExitInterstitial": FullScreen(method + " " + id, "InterstitialStatus", "Ready#" + id); Application.Quit(); break;
				case "IsVideoRewardAvailable": Send(CMS, "VideoRewardStatus", "Ready#" + id); break;
				case "ShowVideoReward": FullScreen(method + " " + id, "VideoRewardStatus", "Started#" + id, "Ended#" + id, "Reward#" + id); break;
				case "IsStickeeAdsAvailable": Send(CMS, "StickeeStatus", "Ready#" + id); break;
				case "IsADreadyForActionForID": Send(CMS, "ADstatus", "Ready#" + id); break;
				case "ShowBanner":
				case "HideBanner":
				case "ShowStickeeAds":
				case "HideStickeeAds": Show(method + " " + id); break;
				// the start: the loading screen is up, and a second later done; the content manager is up,
				// the start ad is 1; the store has connected by then and sends its prices
				case "CMSLoadingStarted": Send(CMS, "FakeLoadingStatus", "Ready"); Send(CMS, "FakeLoadingStatus", "Ready", 1); break;
				case "CMSLoadingHidden":
					Send(CMS, "OnCMSReady", "true");
					Send(InApps, "OnInAppLoad", "1#0");
					Send(InApps, "PriceForAllInApps", Catalogue());
					Send(InApps, "EnableInappClicks", "");
					break;
				case "StartInterstitialBeforeSplashFinished": Send(CMS, "SetStartInterstitialAvailability", "1"); break;
				// the content manager's server
				case "GetCurrentTimeFromServer": Send(CMS, "CurrentTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")); break;
				case "getValueFromServer": Send(CMS, "ReturnedValueFromServer", "0#" + id + "#" + args[1]); break;
				// billing: every purchase ends cancelled; a restore finds nothing owned
				case "BuyInApp": Send(InApps, "InAppBought", id + "#1"); break;
				case "RestoreInapps": Send(InApps, "PriceForAllInApps", Catalogue()); break;
				case "SendNotification":
					notifications.RemoveAll(n => n.id == args[2]);
					notifications.Add(new Notification { seconds = int.Parse(args[0]), message = args[1], id = args[2] });
					Show("notification " + args[2] + " in " + args[0] + " s: " + args[1]);
					break;
				case "CancelNotification":
					if (notifications.RemoveAll(n => n.id == id) > 0) Show("notification " + id + " cancelled");
					break;
				// what the plug-in binding hands over: "command###argument"
				case "sendMessage":
					string[] parts = id.Split(new[] { "###" }, StringSplitOptions.None);
					if (parts[0] == "ShowStartInterstitial") Call(parts[0], parts.Skip(1).ToArray());
					break;
				// FlurryEvent, HideLoading: no answer
			}
		}

		// a full-screen ad: the game's music and time stop while it shows for a second, then its answers
		static void FullScreen(string ad, string method, params string[] messages)
		{
			Show(ad);
			Send(CMS, "RegulateMusic", "off");
			foreach (string message in messages) Send(CMS, method, message, 1);
			Send(CMS, "RegulateMusic", "on", 1);
		}

		static string Catalogue()
		{
			return string.Join("!", products.Select(p => p[0] + "#" + p[1] + "#false"));
		}

		static void Show(string what)
		{
			Engine.output("Android: " + what);
		}

		static void Send(string objectName, string method, string message, float after = 0)
		{
			AndroidJavaObject.UnitySendMessage(objectName, method, message, after);
		}
	}
}
