using System.Linq;
using UnityEngine;
using UnityEngine.Android;
using UnityEngine.UI;
using Xunit;

// What the game does with the native layer's answers: the shops, rewarded videos, interstitials,
// the native ad and notifications.
public class NativeLayerTests
{
	const string Shop = "Canvas/Shop/AnimationHolder/", Canvas = LevelTests.Canvas;

	static void Click(string path) { LevelTests.Click(path); Engine.Frame(); }

	// a full-screen ad shows for a second before its answers come
	static void AfterTheAd() { Engine.Run(1.1f); }

	static string DialogTitle(string canvas) { return TestGame.Get<Text>(canvas + "PopupDialog/AnimationHolder/RatePopup/Header/TextLevel").text; }

	static void FindAll(GameplayManager gm)
	{
		while (gm.currentHiddenObjects.Count > 0) LevelTests.Tap(gm.currentHiddenObjects[0]);
		TestGame.Until(() => LevelControler.Instance.finishReplayButton.activeSelf);
	}

	[Fact]
	public void TheShopsShowTheStorePricesPurchasesEndUnpaidAndRemovedAdsHideTheirOffers()
	{
		TestGame.Boot();
		TestGame.ToMainMenu();
		Assert.Equal("$1.99", TestGame.Get<Text>(Shop + "Coins600Button/PriceText").text);
		Assert.Equal("$5.99", TestGame.Get<Text>(Shop + "CoinsPack3PlusRemoveAdsHolder/PriceText").text);
		Assert.Equal("1500", TestGame.Get<Text>(Shop + "CoinsPack2PlusRemoveAdsHolder/AmountText").text);
		int coins = GlobalVariables.coins;
		Click(Shop + "BuyRemoveAdsHolder/BuyRemoveAdsBtn");
		Assert.Equal("Purchase canceled!", DialogTitle("Canvas/"));
		Assert.True(LevelSelectControler.Instance.menuManager.popupOpened);
		ZenvirixAndroidInApps.coins600Price = "";
		Click(Shop + "RestoreInappsHolder/RestoreButton");
		Assert.Equal("$1.99", ZenvirixAndroidInApps.coins600Price);
		Assert.Equal(coins, GlobalVariables.coins);
		Assert.False(GlobalVariables.removeAdsBought);
		Assert.Equal(0, PlayerPrefs.GetInt("RemoveAds"));

		GameplayManager gm = LevelTests.Play(0, 0, "Coins=0");
		Click(Canvas + "GameplayPanel/HintButton/HintButton");
		Assert.Equal("$3.99", TestGame.Get<Text>(Canvas + "ShopPopup/AnimationHolder/CoinsPack2PlusRemoveAdsHolder/PriceText").text);
		Click(Canvas + "ShopPopup/AnimationHolder/CoinsPack2PlusRemoveAdsHolder/BuyButton");
		Assert.Equal("Purchase canceled!", DialogTitle(Canvas));
		Assert.Equal(0, GlobalVariables.coins);
		Assert.False(GlobalVariables.removeAdsBought);
		Assert.True(LevelControler.Instance.coinsPack2PlusRemoveAdsHolder.activeSelf);
		Assert.False(LevelControler.Instance.coinsPack2Holder.activeSelf);

		// bought earlier: the saved state hides the offers in both shops
		LevelTests.Play(0, 0, "RemoveAds=17");
		Assert.False(LevelControler.Instance.coinsPack3PlusRemoveAdsHolder.activeSelf);
		Assert.True(LevelControler.Instance.coinsPack3Holder.activeSelf);
		Assert.False(LevelControler.Instance.restoreInappsHolder.activeSelf);
		TestGame.Boot(Application.persistentDataPath);
		TestGame.ToMainMenu();
		LevelSelectControler menu = LevelSelectControler.Instance;
		Assert.False(menu.coinsPack2PlusRemoveAdsHolder.activeSelf || menu.coinsPack3PlusRemoveAdsHolder.activeSelf || menu.restoreInappsHolder.activeSelf);
		Assert.True(menu.coinsPack2Holder.activeSelf && menu.coinsPack3Holder.activeSelf);
		Assert.False(menu.removeAdsButton.interactable);
		Assert.True(menu.removeAdsBoughtIconGameObject.activeSelf);
		TestGame.NoExceptions();
	}

	[Fact]
	public void TheFreeCoinsVideoPaysOnTheMenuAndInAPausedLevelThatGoesOn()
	{
		TestGame.Boot();
		TestGame.ToMainMenu();
		int coins = GlobalVariables.coins;
		Click(Shop + "WatchVideoButton");
		Assert.Contains("Android: ShowVideoReward " + ZenvirixCMS.coinsVideoReward, TestGame.Output);
		AfterTheAd();
		Assert.Equal(coins + GlobalVariables.coinsForWatchedVideo, GlobalVariables.coins);
		Assert.Equal(GlobalVariables.coins, PlayerPrefs.GetInt("Coins"));
		Assert.Equal(GlobalVariables.coins.ToString(), LevelSelectControler.Instance.coinsNumber.text);
		Assert.True(LevelSelectControler.Instance.plusCoinsHolder.activeSelf);
		Assert.Equal("+" + GlobalVariables.coinsForWatchedVideo, LevelSelectControler.Instance.plusCoinsNumberText.text);

		GameplayManager gm = LevelTests.Play(0, 0, "Coins=0");
		GlobalVariables.hasInapps = false;
		Click(Canvas + "GameplayPanel/HintButton/HintButton");
		Assert.True(LevelControler.Instance.watchVideoPanel.activeSelf);
		Assert.True(gm.gamePaused);
		Click(Canvas + "WatchVideoPanel/YesButton");
		AfterTheAd();
		Assert.Equal(GlobalVariables.coinsForWatchedVideo, GlobalVariables.coins);
		Assert.Equal(GlobalVariables.coins, PlayerPrefs.GetInt("Coins"));
		Assert.False(LevelControler.Instance.watchVideoPanel.activeSelf);
		Assert.True(LevelControler.Instance.plusCoinsHolder.activeSelf);
		Assert.Equal("+" + GlobalVariables.coinsForWatchedVideo, LevelControler.Instance.plusCoinsTextHolder.text);
		Assert.False(gm.gamePaused);
		Assert.Equal(1f, Time.timeScale);
		TestGame.NoExceptions();
	}

	[Fact]
	public void DoubleCoinsOnTheResultsAddsTheCollectedCoinsOnce()
	{
		GameplayManager gm = LevelTests.Play(0, 0);
		FindAll(gm);
		Assert.True(LevelControler.Instance.doubleCoinsInterfaceHolder.activeSelf);
		int coins = GlobalVariables.coins, collected = gm.coinsCollected;
		Click(Canvas + "GameOverPanel/DoubleCoinsHolder/DoubleCoinsButton");
		AfterTheAd();
		Assert.Equal(coins + collected, GlobalVariables.coins);
		Assert.Equal(GlobalVariables.coins, PlayerPrefs.GetInt("Coins"));
		Assert.Equal("+" + 2 * collected, LevelControler.Instance.plusCoinsTextHolder.text);
		Assert.Equal((2 * collected).ToString(), LevelControler.Instance.levelFinishedCoinsRewardText.text);
		Click(Canvas + "GameOverPanel/DoubleCoinsHolder/DoubleCoinsButton");
		AfterTheAd();
		Assert.Equal(coins + collected, GlobalVariables.coins);
		TestGame.NoExceptions();
	}

	[Fact]
	public void PausesAndTheResultsShowInterstitialsAndThePauseNativeAdUnlessAdsWereRemoved()
	{
		GameplayManager gm = LevelTests.Play(0, 0);
		GameObject adView = Engine.Require(Canvas + "PausePanel/PauseNativeAdHolder/AdView");
		Click(Canvas + "GameplayPanel/PauseButton");
		Assert.Contains("Android: ShowInterstitial " + ZenvirixCMS.pauseInterstitial, TestGame.Output);
		Assert.Equal(0f, Time.timeScale);
		AfterTheAd();
		Assert.Contains("Interstitial sa ID-jem: " + ZenvirixCMS.pauseInterstitial + " je dostupan", Engine.log);
		Assert.Equal(1f, Time.timeScale);
		Engine.Run(0.6f);
		Assert.True(adView.activeSelf);
		Click(Canvas + "PausePanel/PauseButtonsHolder/ResumeButton");
		Assert.False(adView.activeSelf);

		Engine.Run(1f);
		for (int i = 0; i <= gm.clicksTimeoutMaxClicks; i++) Engine.Tap(960, 1070);
		Engine.Run(1.1f);
		Assert.Contains("Android: ShowInterstitial " + ZenvirixCMS.forcePauseInterstitial, TestGame.Output);
		Assert.True(adView.activeSelf);
		AfterTheAd();
		Engine.Run(gm.pauseCounterTime);
		Click(Canvas + "PausePanel/ContinueButtonHolder");
		Assert.False(adView.activeSelf);
		FindAll(gm);
		Click(Canvas + "GameOverPanel/HomeButton");
		Assert.Contains("Android: ShowInterstitial " + ZenvirixCMS.gameOverInterstitial, TestGame.Output);

		// what the content manager's server and the banner answer is only logged
		ZenvirixCMS.Instance.GetCurrentTimeFromServer();
		ZenvirixCMS.Instance.GetValueFromServer(10, 83);
		ZenvirixCMS.Instance.IsBannerAvailable(ZenvirixCMS.pauseBanner);
		Engine.Frame();
		Assert.Contains(Engine.log, l => l.StartsWith("Trenutno vreme na serveru je: "));
		Assert.Contains("Procitana vrednost sa servera je: 0 , za optionID: 10 , za fieldID: 83", Engine.log);
		Assert.Contains("BANNER READY", Engine.log);
		TestGame.NoExceptions();

		LevelTests.Play(0, 0, "RemoveAds=17");
		Click(Canvas + "GameplayPanel/PauseButton");
		Engine.Run(0.6f);
		Assert.False(Engine.Require(Canvas + "PausePanel/PauseNativeAdHolder/AdView").activeSelf);
	}

	[Fact]
	public void LeavingTheGameSchedulesTheLanguagesNotificationsWhenTheyAreOnAndComingBackCancelsThem()
	{
		string data = TestGame.NewData();
		TestGame.Boot(data, SystemLanguage.German);
		TestGame.ToMainMenu();
		NotificationsManager notifications = Object.FindObjectOfType<NotificationsManager>();
		Engine.Pause(true);
		Assert.Equal(notifications.listOfNotificationTexts, Scheduled().Select(n => n.message));
		Assert.Equal(notifications.listOfTimes, Scheduled().Select(n => n.seconds));
		Assert.Equal("Die versteckten Objekte warten auf dich!", Scheduled()[0].message);
		Engine.Pause(false);
		Assert.Empty(Scheduled());
		Application.Quit();
		Assert.Equal(2, Scheduled().Length);

		PlayerPrefs.SetInt("NotificationsOn", 0);
		PlayerPrefs.Save();
		TestGame.Boot(data);
		Assert.Empty(Scheduled());
		TestGame.ToMainMenu();
		Engine.Pause(true);
		Application.Quit();
		Assert.Empty(Scheduled());
	}

	static NativeActivity.Notification[] Scheduled()
	{
		return NativeActivity.notifications.Where(n => n.id.StartsWith("112233")).ToArray();
	}
}
