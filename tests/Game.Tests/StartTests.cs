using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The start from the splash scene, the loading scene and the language, as the host plays them.
public class StartTests
{
	static string[] Texts(string resource)
	{
		JsonData json = JsonMapper.ToObject(File.ReadAllText(Path.Combine(Engine.GameFolder, "Resources", resource + ".json")));
		return Enumerable.Range(0, json["xml"].Count).Select(i => (string)json["xml"][i]).ToArray();
	}

	static void ServicesOnceEach()
	{
		Assert.Single(Object.FindObjectsOfType<GlobalVariables>());
		Assert.Single(Object.FindObjectsOfType<TipsManager>());
		Assert.Single(Object.FindObjectsOfType<NotificationsManager>());
		Assert.Single(Object.FindObjectsOfType<SoundManager>());
		Assert.Single(Object.FindObjectsOfType<LanguageManager>());
		Assert.Single(Object.FindObjectsOfType<ZenvirixCMS>());
		Assert.Single(Object.FindObjectsOfType<ZenvirixAndroidInApps>());
		Assert.Single(Object.FindObjectsOfType<CrossPromotion>());
		Assert.Single(Object.FindObjectsOfType<AssetBundleManager>());
	}

	[Fact]
	public void SplashBarFollowsCrossPromotionThenMainMenuLoadsWithTheSavedState()
	{
		string data = TestGame.NewData();
		TestGame.Boot(data);
		PlayerPrefs.SetInt("Coins", 345);
		PlayerPrefs.SetString("LevelStars_World0", "3,2,0");
		PlayerPrefs.Save();

		TestGame.Boot(data);
		Assert.Equal(345, GlobalVariables.coins);
		Assert.Equal(new[] { 3, 2, 0, -1 }, GlobalVariables.levelStars[0].Take(4));
		Assert.Equal(5, GlobalVariables.totalPlayerStars);
		Image bar = TestGame.Get<Image>("Canvas/ProgressBar");
		float last = 0;
		while (TestGame.Scene == "Splash")
		{
			Assert.True(bar.fillAmount <= CrossPromotion.progress + 0.001f);
			if (CrossPromotion.progress < 1) Assert.True(bar.fillAmount >= last);
			last = bar.fillAmount;
			Engine.Frame();
		}
		Assert.Equal(1f, last);
		Assert.True(CrossPromotion.loadingFinished);
		Assert.Equal("MainMenu", TestGame.Scene);
		// the splash's flag is the menu's, which reads it once
		Assert.False(FakeLoading.showFakeLoading);
		ServicesOnceEach();

		GlobalVariables.sceneToLoad = "MainMenu";
		Application.LoadLevel("LoadingScene");
		TestGame.Until(() => TestGame.Scene == "LoadingScene");
		TestGame.ToMainMenu();
		ServicesOnceEach();
		TestGame.NoExceptions();
	}

	[Fact]
	public void LoadingSceneShowsATipFillsTheBarAndActivatesTheSceneAfterTheDelay()
	{
		TestGame.Boot(null, SystemLanguage.German);
		TestGame.ToMainMenu();
		AfterTheStartInterstitial();
		GlobalVariables.sceneToLoad = "MainMenu";
		Application.LoadLevel("LoadingScene");
		TestGame.Until(() => TestGame.Scene == "LoadingScene");

		Assert.Contains(TestGame.Get<Text>("Canvas/LoadingHolder/TipsText").text, Texts("Tips/Tips_de"));
		Assert.True(TestGame.Get<Animator>("Canvas/LoadingHolder").GetCurrentAnimatorStateInfo(0).IsName("LoadingTransitionTipsArriving"));
		Engine.Run(1f);
		Image bar = TestGame.Get<Image>("Canvas/LoadingHolder/ProgressBar");
		Assert.InRange(bar.fillAmount, 0.3f, 0.9f);
		Engine.Run(2.5f);
		Assert.Equal(1f, bar.fillAmount);
		Assert.Equal("100%", TestGame.Get<Text>("Canvas/LoadingHolder/PercentageText").text);
		Assert.True(TestGame.Get<Animator>("Canvas/LoadingHolder").GetCurrentAnimatorStateInfo(0).IsName("LoadingTransitionTipsDeparting"));
		Assert.Equal("LoadingScene", TestGame.Scene);
		Engine.Run(0.8f);
		Assert.Equal("MainMenu", TestGame.Scene);
	}

	// the native loading screen's second answer comes after a second, then the ad shows for a second
	internal static void AfterTheStartInterstitial() { Engine.Run(2.5f); }

	static void MenuMusicOnly(bool playing)
	{
		Assert.Equal(playing, SoundManager.Instance.menuMusic[0].isPlaying);
		Assert.False(SoundManager.Instance.gameplayMusic[0].isPlaying);
	}

	[Fact]
	public void TheMenuShowsTheStartInterstitialOnceAfterTheSplashAndPlaysOnlyItsMusic()
	{
		TestGame.Boot();
		TestGame.ToMainMenu();
		AfterTheStartInterstitial();
		Assert.Single(TestGame.Output, l => l == "Android: ShowStartInterstitial 1");
		MenuMusicOnly(true);

		GameplayManager gm = LevelTests.Play(0, 0);
		Assert.True(SoundManager.Instance.gameplayMusic[0].isPlaying);
		LevelTests.FindAll(gm);
		LevelTests.Click(LevelTests.Canvas + "GameOverPanel/HomeButton");
		TestGame.ToMainMenu();
		AfterTheStartInterstitial();
		Assert.Single(TestGame.Output, l => l == "Android: ShowStartInterstitial 1");
		MenuMusicOnly(true);

		PlayerPrefs.SetInt("MusicOn", 0);
		PlayerPrefs.Save();
		TestGame.Boot(Application.persistentDataPath);
		TestGame.ToMainMenu();
		AfterTheStartInterstitial();
		MenuMusicOnly(false);
		TestGame.NoExceptions();
	}

	[Fact]
	public void FirstStartTakesTheDeviceLanguageAndAChosenLanguageIsKept()
	{
		string data = TestGame.NewData();
		TestGame.Boot(data, SystemLanguage.German);
		Assert.Equal("de", LanguageManager.selectedLanguage);
		Assert.Equal(Texts("Languages/Interface/Interface_de")[4], LanguageManager.play);
		Assert.Equal(Texts("Languages/Words/Language_de"), LanguageManager.Instance.words);

		LanguageManager.Instance.ChangeLanguage("fr");
		Assert.Equal(Texts("Languages/Interface/Interface_fr")[4], LanguageManager.play);
		Assert.Equal(Texts("Languages/Words/Language_fr"), LanguageManager.Instance.words);

		TestGame.Boot(data, SystemLanguage.German);
		Assert.Equal("fr", LanguageManager.selectedLanguage);
		Assert.Equal(Texts("Languages/Words/Language_fr"), LanguageManager.Instance.words);
	}
}
