using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// The main menu's script: it shows which worlds and levels are open with their stars, the coins,
/// the sound, music and notifications switches and the menu's words in the selected language; the
/// world and level buttons start the chosen level through the loading scene, and back leads from a
/// popup or the levels to the worlds and from there to the exit popup.
/// </summary>
public class LevelSelectManager : MonoBehaviour
{
	public static LevelSelectManager levelSelectManager;

	[HideInInspector]
	public bool canSelectLevel = true;	//switched off by AnimationEvents while a menu animation runs

	public GameObject exitPopup;	//Holder of ExitCrossPromotion, opened by back on the worlds
	public Text exitPopupText;	//Text with do you want to leave this game
	public Text exitPopupYesText;	//Text with yes
	public Text exitPopupNoText;	//Text with no
	private bool exitPopupShown;	//ExitCrossPromotion fills its app names in its Awake, when the popup first opens

	void Awake ()
	{
		levelSelectManager = this;
	}

	void Start ()
	{
		SetTextsTranslations ();
		SetSoundIcons ();
		SetNotificationsText ();
		// The shop shows the store's prices and the packs' amounts, as the level's shop does
		// (GameplayManager); once ads are removed, the remove-ads offers and restore are hidden and the
		// plain packs 2 and 3 shown in their place.
		LevelSelectControler shop = LevelSelectControler.Instance;
		shop.coins600PriceText.text = ZenvirixAndroidInApps.coins600Price;
		shop.coins1500PriceText.text = ZenvirixAndroidInApps.coins1500Price;
		shop.coins2500PriceText.text = ZenvirixAndroidInApps.coins2500Price;
		shop.coins1500RAPriceText.text = ZenvirixAndroidInApps.coins1500Price;
		shop.coins2500RAPriceText.text = ZenvirixAndroidInApps.coins2500Price;
		shop.removeAdsPriceText.text = ZenvirixAndroidInApps.removeAdsPrice;
		shop.coins600AmountText.text = GlobalVariables.coinsInappValues [0].ToString ();
		shop.coins1500AmountText.text = GlobalVariables.coinsInappValues [1].ToString ();
		shop.coins2500AmountText.text = GlobalVariables.coinsInappValues [2].ToString ();
		shop.coins1500RAAmountText.text = GlobalVariables.coinsInappValues [1].ToString ();
		shop.coins2500RAAmountText.text = GlobalVariables.coinsInappValues [2].ToString ();
		if (GlobalVariables.removeAdsBought) {
			shop.removeAdsButton.interactable = false;
			shop.removeAdsIconGameObject.SetActive (false);
			shop.removeAdsBoughtIconGameObject.SetActive (true);
			shop.restoreInappsHolder.SetActive (false);
			shop.coinsPack2PlusRemoveAdsHolder.SetActive (false);
			shop.coinsPack3PlusRemoveAdsHolder.SetActive (false);
			shop.coinsPack2Holder.SetActive (true);
			shop.coinsPack3Holder.SetActive (true);
		}
		// The menu's music, as GameplayManager starts the level's; the gameplay music does not go on here.
		SoundManager.Instance.Stop_GameplayMusic ();
		SoundManager.Instance.Play_MenuMusic ();
		// From the splash the fake loading comes first: the native loading screen's answers to
		// ZenvirixCMS.FakeLoadingStatus ask for the start interstitial.
		if (FakeLoading.showFakeLoading) {
			FakeLoading.showFakeLoading = false;
			ZenvirixCMS.Instance.CMSLoadingStarted ();
		}
	}

	void Update ()
	{
		// Android's back button arrives as the Escape key.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			BackButton ();
		}
	}

	/// <summary>
	/// Back closes an open popup, leads from the levels to the worlds, and on the worlds opens the exit
	/// popup. While another popup is open (downloading, dialog) it does nothing.
	/// </summary>
	public void BackButton ()
	{
		MenuManager menuManager = LevelSelectControler.Instance.menuManager;
		foreach (GameObject popup in new GameObject[] { LevelSelectControler.Instance.watchVideoPopup, LevelSelectControler.Instance.videoNotAvailablePopup, LevelSelectControler.Instance.noConnectionPopup, exitPopup }) {
			if (popup.activeSelf) {
				menuManager.ClosePopUpMenu (popup);
				return;
			}
		}
		if (menuManager.popupOpened) {
			return;
		}
		SoundManager.Instance.Play_ButtonClick ();
		if (LevelSelectControler.Instance.levelsScrollRectsHolder.activeSelf) {
			LevelSelectControler.Instance.levelsScrollRectsHolder.SetActive (false);
			LevelSelectControler.Instance.worldsScrollRectHolder.SetActive (true);
		} else {
			menuManager.ShowPopUpMenu (exitPopup);
			exitPopupShown = true;
		}
	}

	/// <summary>
	/// A world button. A world opens once the player has the stars it requires.
	/// </summary>
	public void SelectWorld (int world)
	{
		if (!canSelectLevel) {
			return;
		}
		if (GlobalVariables.totalPlayerStars < GlobalVariables.worldRequirements [world]) {
			SoundManager.Instance.Play_LockedWorldClick ();
			return;
		}
		SoundManager.Instance.Play_ButtonClick ();
		GlobalVariables.selectedWorld = world;
		LevelSelectControler.Instance.worldsScrollRectHolder.SetActive (false);
		LevelSelectControler.Instance.levelsScrollRectsHolder.SetActive (true);
		// One holder of level buttons a world, in world order.
		for (int i = 0; i < GlobalVariables.levelTypes.Length; i++) {
			LevelSelectControler.Instance.levelsScrollRectsHolder.transform.GetChild (i).gameObject.SetActive (i == world);
		}
	}

	/// <summary>
	/// A level button of the selected world. A locked level (-1 stars) does not start. The level is
	/// set up as GameplayManager.ContinueToNextLevel does, and the asset bundle check goes on to
	/// LoadLevelAfterDelay.
	/// </summary>
	public void SelectLevel (int level)
	{
		if (!canSelectLevel) {
			return;
		}
		if (GlobalVariables.levelStars [GlobalVariables.selectedWorld] [level] == -1) {
			SoundManager.Instance.Play_LockedWorldClick ();
			return;
		}
		SoundManager.Instance.Play_LevelSelected ();
		GlobalVariables.selectedLevel = level;
		GlobalVariables.gameMode = GlobalVariables.levelTypes [GlobalVariables.selectedWorld] [level];
		GlobalVariables.locationIndex = LevelLocation (GlobalVariables.selectedWorld, level);
		LevelSelectControler.Instance.clickBlocker.SetActive (true);
		AssetBundleManager.Instance.AssetBundleDownloadSceneCheck ();
	}

	/// <summary>
	/// The location a level is played in; 0 stands for the current story location.
	/// </summary>
	int LevelLocation (int world, int level)
	{
		int location = GlobalVariables.levelLocations [world] [level];
		if (location == 0) {
			location = int.Parse (GlobalVariables.storyLocations [GlobalVariables.storyLocations.Count - 1]);
		}
		return location;
	}

	public IEnumerator LoadLevelAfterDelay (float delay)
	{
		SoundManager.Instance.Stop_MenuMusic ();
		yield return new WaitForSeconds (delay);
		GlobalVariables.sceneToLoad = "Level";
		SceneManager.LoadScene ("LoadingScene");
	}

	/// <summary>
	/// Shows the coin count and coinsForWatchedVideo with a plus sign for 1.6 seconds, as the level
	/// does.
	/// </summary>
	public IEnumerator ShowPlusCoinsAnimation ()
	{
		LevelSelectControler.Instance.coinsNumber.text = GlobalVariables.coins.ToString ();
		LevelSelectControler.Instance.plusCoinsHolder.SetActive (true);
		LevelSelectControler.Instance.plusCoinsNumberText.text = "+" + GlobalVariables.coinsForWatchedVideo.ToString ();
		LevelSelectControler.Instance.plusCoinsHolder.transform.GetChild (0).GetComponent<Animator> ().Play ("+Coins", 0, 0f);
		yield return new WaitForSeconds (1.6f);
		LevelSelectControler.Instance.plusCoinsHolder.SetActive (false);
	}

	/// <summary>
	/// Each world shows its locked or unlocked holder (totalPlayerStars against worldRequirements),
	/// thumbnail, header, the stars collected in it (story levels don't count, as in
	/// GameplayManager.SetNewTotalNumberOfStars) and the stars it requires. Each level shows locked
	/// (-1 stars) or its stars, and the points still needed for the next star from the starValues
	/// table of its levelStarsDifficulty, or the collected stars once it holds all five.
	/// </summary>
	void ShowWorldsAndLevels ()
	{
		string[] gameModeNames = { LanguageManager.classic, LanguageManager.timeAttack, LanguageManager.hiddenPictures, LanguageManager.silhouettes, LanguageManager.jumbledWords, LanguageManager.flashlight, LanguageManager.sceneParts, LanguageManager.findTheDifference, LanguageManager.mosaic, LanguageManager.memoryGame, LanguageManager.story };
		int[][] starValues = { GlobalVariables.starValuesLevel1, GlobalVariables.starValuesLevel2, GlobalVariables.starValuesLevel3, GlobalVariables.starValuesLevel4, GlobalVariables.starValuesLevel5 };
		LevelSelectControler.Instance.coinsNumber.text = GlobalVariables.coins.ToString ();
		for (int w = 0; w < GlobalVariables.levelStars.Length; w++) {
			WorldInterface world = LevelSelectControler.Instance.worldsScrollRectHolder.transform.GetChild (w).GetComponent<WorldInterface> ();
			bool worldUnlocked = GlobalVariables.totalPlayerStars >= GlobalVariables.worldRequirements [w];
			world.lockedElementsHolder.SetActive (!worldUnlocked);
			world.unlockedElementsHolder.SetActive (worldUnlocked);
			world.lockedThumbnailHolder.sprite = LevelSelectControler.Instance.ListaThumbnailovaZaSvetoveIChaptere [w];
			world.unlockedThumbnailHolder.sprite = LevelSelectControler.Instance.ListaThumbnailovaZaSvetoveIChaptere [w];
			world.worldLockedHeaderText.text = LanguageManager.world + " " + (w + 1);
			world.worldUnlockedHeaderText.text = LanguageManager.world + " " + (w + 1);
			int worldStars = 0;
			for (int l = 0; l < GlobalVariables.levelStars [w].Count; l++) {
				int stars = GlobalVariables.levelStars [w] [l];
				if (stars > 0 && GlobalVariables.levelTypes [w] [l] != (int)GameMode.STORY) {
					worldStars += stars;
				}
				LevelInterface level = LevelSelectControler.Instance.levelsScrollRectsHolder.transform.GetChild (w).GetChild (l).GetComponent<LevelInterface> ();
				level.lockedHolder.SetActive (stars == -1);
				level.unlockedHolder.SetActive (stars != -1);
				level.lockedThumbnailHolder.sprite = LevelSelectControler.Instance.ListaThumbnailovaZaLokacije [LevelLocation (w, l) - 1];
				level.unlockedThumbnailHolder.sprite = LevelSelectControler.Instance.ListaThumbnailovaZaLokacije [LevelLocation (w, l) - 1];
				level.levelLockedHeaderText.text = LanguageManager.locked;
				level.levelUnlockedHeaderText.text = gameModeNames [GlobalVariables.levelTypes [w] [l]];
				level.youNeed3StarsText.text = LanguageManager.youNeed3StarsToUnlockThisLevel;
				level.playButtonText.text = LanguageManager.play;
				level.remainingPointsToNextStarText.text = LanguageManager.pointsToNextStar;
				if (stars == -1) {
					continue;
				}
				Image[] starFills = { level.star1FillImage, level.star2FillImage, level.star3FillImage, level.star4FillImage, level.star5FillImage };
				for (int s = 0; s < starFills.Length; s++) {
					starFills [s].fillAmount = s < stars ? 1f : 0f;
				}
				level.pointsToNextStarHolder.SetActive (stars < 5);
				level.numberOfColledtedStarsHolder.SetActive (stars == 5);
				level.collectedStarsNumberText.text = stars.ToString () + "/5";
				if (stars < 5) {
					level.remainingPointsToNextStarNumberText.text = (starValues [GlobalVariables.levelStarsDifficulty [w] [l]] [stars] - GlobalVariables.levelPoints [w] [l]).ToString ();
				}
			}
			world.collectedStarsNumberText.text = worldStars.ToString ();
			world.collectedStarsRequiredStars.text = GlobalVariables.worldRequirements [w].ToString ();
		}
	}

	/// <summary>
	/// Fills the menu's labels from LanguageManager; the language buttons call it again after
	/// LanguageManager.ChangeLanguage.
	/// </summary>
	public void SetTextsTranslations ()
	{
		LevelSelectControler.Instance.hiddenObjectsMainText.text = LanguageManager.hiddenObjects;
		LevelSelectControler.Instance.startButtonText.text = LanguageManager.start;
		LevelSelectControler.Instance.startCrossPromotionHeaderText.text = LanguageManager.freeSimilarGames;

		LevelSelectControler.Instance.selectYourLanguageText.text = LanguageManager.selectYourLanguage;
		LevelSelectControler.Instance.englishLanguageText.text = LanguageManager.english;
		LevelSelectControler.Instance.frenchLanguageText.text = LanguageManager.french;
		LevelSelectControler.Instance.russianLanguageText.text = LanguageManager.russian;
		LevelSelectControler.Instance.germanLanguageText.text = LanguageManager.german;
		LevelSelectControler.Instance.italianLanguageText.text = LanguageManager.italian;
		LevelSelectControler.Instance.spanishLanguageText.text = LanguageManager.spanish;
		LevelSelectControler.Instance.portugeseLanguageText.text = LanguageManager.portuguese;
		LevelSelectControler.Instance.turkishLanguageText.text = LanguageManager.turkish;
		LevelSelectControler.Instance.dutchLanguageText.text = LanguageManager.dutch;
		LevelSelectControler.Instance.danishLanguageText.text = LanguageManager.danish;
		LevelSelectControler.Instance.finnishLanguageText.text = LanguageManager.finnish;
		LevelSelectControler.Instance.swedishLanguageText.text = LanguageManager.swedish;
		LevelSelectControler.Instance.serbianLanguageText.text = LanguageManager.serbian;
		LevelSelectControler.Instance.indonesianLanguageText.text = LanguageManager.indonesian;
		LevelSelectControler.Instance.ukranianLanguageText.text = LanguageManager.ukrainian;

		LevelSelectControler.Instance.settingsText.text = LanguageManager.settings;
		LevelSelectControler.Instance.notificationsOnText.text = LanguageManager.notificationsON;
		LevelSelectControler.Instance.notificationsOffText.text = LanguageManager.notificationsOFF;
		LevelSelectControler.Instance.resetAllTutorialsButtonText.text = LanguageManager.resetAllTutorials;

		LevelSelectControler.Instance.noInternetConnectionOkText.text = LanguageManager.ok;
		LevelSelectControler.Instance.noConnectionOkText.text = LanguageManager.ok;
		LevelSelectControler.Instance.downloadingContentForNewWorldText.text = LanguageManager.downloadingContentForNewWorld;
		LevelSelectControler.Instance.downloadingText.text = LanguageManager.downloading;

		LevelSelectControler.Instance.watchVideoToGetMoreCoinsText.text = LanguageManager.watchVideoToGetMoreCoins;
		LevelSelectControler.Instance.watchVideoHeaderText.text = LanguageManager.watchVideo;
		LevelSelectControler.Instance.watchVideoYesText.text = LanguageManager.yes;
		LevelSelectControler.Instance.watchVideoNoText.text = LanguageManager.no;
		LevelSelectControler.Instance.videoNotAvailableText.text = LanguageManager.videoNotAvailable;
		LevelSelectControler.Instance.videoNotAvailableWatchVideoHeaderText.text = LanguageManager.watchVideo;
		LevelSelectControler.Instance.videoNotAvailableOkText.text = LanguageManager.ok;

		LevelSelectControler.Instance.restorInappsButtonText.text = LanguageManager.restore;
		LevelSelectControler.Instance.watchVideoShopButtonText.text = LanguageManager.watchVideo;
		LevelSelectControler.Instance.shopPopupShopText.text = LanguageManager.shop;
		LevelSelectControler.Instance.coins600BuyText.text = LanguageManager.buy;
		LevelSelectControler.Instance.coins1500BuyText.text = LanguageManager.buy;
		LevelSelectControler.Instance.coins2500BuyText.text = LanguageManager.buy;
		LevelSelectControler.Instance.coins1500BuyRemoveAdsText.text = LanguageManager.buy;
		LevelSelectControler.Instance.coins2500BuyRemoveAdsText.text = LanguageManager.buy;
		LevelSelectControler.Instance.removeAdsBuyText.text = LanguageManager.buy;

		exitPopupText.text = LanguageManager.doYouWantToLeaveThisGame;
		exitPopupYesText.text = LanguageManager.yes;
		exitPopupNoText.text = LanguageManager.no;
		// After a language change the notifications and the exit popup's app names follow it.
		FindObjectOfType<NotificationsManager> ().ChangeNotificationsAccordingToLanguage ();
		if (exitPopupShown) {
			exitPopup.GetComponent<ExitCrossPromotion> ().RefreshAppNames ();
		}

		ShowWorldsAndLevels ();
	}

	/// <summary>
	/// The sound and music buttons call it after SoundManager's switch, as GameplayManager.SoundOnOff
	/// and MusicOnOff show the level's icons.
	/// </summary>
	public void SetSoundIcons ()
	{
		LevelSelectControler.Instance.soundOffIcon.SetActive (SoundManager.soundOn == 0);
		LevelSelectControler.Instance.musicOffIcon.SetActive (SoundManager.musicOn == 0);
	}

	/// <summary>
	/// NotificationsManager schedules the notifications on leaving the game only while
	/// notificationsOn is set; GlobalVariables loads it from "NotificationsOn".
	/// </summary>
	public void NotificationsOnOff ()
	{
		SoundManager.Instance.Play_ButtonClick ();
		GlobalVariables.notificationsOn = !GlobalVariables.notificationsOn;
		PlayerPrefs.SetInt ("NotificationsOn", GlobalVariables.notificationsOn ? 1 : 0);
		PlayerPrefs.Save ();
		SetNotificationsText ();
	}

	void SetNotificationsText ()
	{
		LevelSelectControler.Instance.notificationsOnText.gameObject.SetActive (GlobalVariables.notificationsOn);
		LevelSelectControler.Instance.notificationsOffText.gameObject.SetActive (!GlobalVariables.notificationsOn);
	}

	/// <summary>
	/// Clears the tutorial flags that GlobalVariables loads, so each mode's tutorial shows again.
	/// </summary>
	public void ResetAllTutorials ()
	{
		SoundManager.Instance.Play_ButtonClick ();
		foreach (string mode in new string[] { "Regular", "TimeAttack", "Pictures", "Silhouettes", "Anagram", "Flashlight", "SceneParts", "FindTheDifference", "MosaicGame", "MemoryGame" }) {
			PlayerPrefs.SetInt ("TutorialCompleted" + mode, 0);
		}
		PlayerPrefs.Save ();
		GlobalVariables.tutorialCompletedRegular = GlobalVariables.tutorialCompletedTimeAttack = GlobalVariables.tutorialCompletedPictures =
			GlobalVariables.tutorialCompletedSilhouettes = GlobalVariables.tutorialCompletedAnagram = GlobalVariables.tutorialCompletedFlashlight =
			GlobalVariables.tutorialCompletedSceneParts = GlobalVariables.tutorialCompletedFindTheDifference = GlobalVariables.tutorialCompletedMosaicGame =
			GlobalVariables.tutorialCompletedMemoryGame = false;
	}
}
