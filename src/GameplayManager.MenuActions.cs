/*
 * Handles menu actions in the level scene. Sound and music switches are saved to PlayerPrefs, the
 * star total is recounted, LevelControler's labels are filled from LanguageManager, coin popups
 * are shown for a fixed time, and purchase and video requests are passed to singleton services.
 * Most methods read or write static state on SoundManager and GlobalVariables and reach scene
 * objects through LevelControler.Instance. Each of the three rate handlers closes the rate popup
 * and then either runs the asset bundle download check or starts ReplayLevelCoroutine. That
 * coroutine sets up GlobalVariables for the loading scene and then switches to it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public partial class GameplayManager : MonoBehaviour {

	/// <summary>
	/// Sets the depart-animation flag and stores the active scene's name in
	/// GlobalVariables.sceneToLoad. It then waits 1.1 seconds so the LoadingTransitionArriving
	/// clip, restarted at time 0, can play before LoadingScene is loaded.
	/// </summary>
	IEnumerator ReplayLevelCoroutine(){
		GlobalVariables.playLoadingDepartAnimation = true;
		GlobalVariables.sceneToLoad = SceneManager.GetActiveScene().name;
		LevelControler.Instance.loadingHolder.SetActive (true);
		LevelControler.Instance.loadingHolder.transform.GetChild (0).GetComponent<Animator> ().Play ("LoadingTransitionArriving", 0, 0f);
		yield return new WaitForSeconds (1.1f);
		Application.LoadLevel ("LoadingScene");
	}

	public void SoundOnOff(){
		
		// The switches are ints, 1 for on and 0 for off, so they can be stored with
		// PlayerPrefs.SetInt. The click is requested only on the turn-on branch, once soundOn is
		// 1, as Play_ButtonClick plays nothing before.
		if (SoundManager.soundOn == 1) {
			SoundManager.soundOn = 0;
			LevelControler.Instance.soundOffIcon.SetActive (true);
		} else {
			SoundManager.soundOn = 1;
			SoundManager.Instance.Play_ButtonClick ();
			LevelControler.Instance.soundOffIcon.SetActive (false);
		}
		// Saving at once writes the choice to disk, so it survives a restart even if the app is
		// not closed cleanly.
		PlayerPrefs.SetInt ("SoundOn", SoundManager.soundOn);
		PlayerPrefs.Save ();

	}

	public void MusicOnOff(){

		// Ambient and idle loops are stopped and restarted along with the music, so they follow
		// the music switch and not the sound switch.
		if (SoundManager.musicOn == 1) {
			SoundManager.Instance.Stop_GameplayMusic ();
			SoundManager.musicOn = 0;
			LevelControler.Instance.musicOffIcon.SetActive (true);
			StopAllAmbientAndIdleSounds ();
		} else {
			SoundManager.musicOn = 1;
			SoundManager.Instance.Play_ButtonClick ();
			SoundManager.Instance.Play_GameplayMusic ();
			LevelControler.Instance.musicOffIcon.SetActive (false);
			PlayAllAmbientAndIdleSounds ();
		}
		PlayerPrefs.SetInt ("MusicOn", SoundManager.musicOn);
		PlayerPrefs.Save ();
	}

	public void WatchVideoForFreeHint(){
		// The video reward availability query is skipped when the isAmazon flag is set. The click
		// sound is requested in both cases.
		if (!GlobalVariables.isAmazon) {
			ZenvirixCMS.Instance.IsVideoRewardAvailable (int.Parse (ZenvirixCMS.coinsVideoReward));
		}
		SoundManager.Instance.Play_ButtonClick ();
	}

	public void PlayButtonClickSound(){
		SoundManager.Instance.Play_ButtonClick ();
	}

	/// <summary>
	/// Rebuilds totalPlayerStars from zero rather than adding to it, so repeated calls give the
	/// same total. levelStars and levelTypes are indexed in parallel. Only positive entries count,
	/// and entries whose type is 10 are left out. Example: stars {3, 0, 2} with types {1, 1, 10}
	/// give 3.
	/// </summary>
	public void SetNewTotalNumberOfStars(){
		
		GlobalVariables.totalPlayerStars = 0;
		for (int i = 0; i < GlobalVariables.levelStars.Length; i++) {
			for (int j = 0; j < GlobalVariables.levelStars [i].Count; j++) {
				if (GlobalVariables.levelStars [i] [j] > 0 && GlobalVariables.levelTypes[i][j] != (int)GameMode.STORY) {
					GlobalVariables.totalPlayerStars += GlobalVariables.levelStars [i] [j];
				}
			}
		}
	
	}

	/// <summary>
	/// Labels get whatever the LanguageManager fields hold at call time, so this must run after
	/// those strings are set. continue_ serves both the continue and resume labels, and one buy
	/// string fills every shop button.
	/// </summary>
	public void SetTextsTranslations(){

		LevelControler.Instance.pauseText.text = LanguageManager.pause;
		LevelControler.Instance.pauseContinueText.text = LanguageManager.continue_;
		LevelControler.Instance.pauseResumeText.text = LanguageManager.continue_;
		LevelControler.Instance.pauseQuitText.text = LanguageManager.quit;

		LevelControler.Instance.levelFinishedPointsWonText.text = LanguageManager.pointsWon;
		LevelControler.Instance.levelFinishedCoinsRewardText.text = LanguageManager.coinsReward20;
		LevelControler.Instance.levelFinishedPointsToNextStarText.text = LanguageManager.pointsToNextStar;
		LevelControler.Instance.levelFinishedContinueText.text = LanguageManager.continue_;
		LevelControler.Instance.levelFinishedFillStarText.text = LanguageManager.fillStar;
		LevelControler.Instance.levelFinishedDoubleCoinsText.text = LanguageManager.doubleCoins;

		LevelControler.Instance.videoAvailableWatchVideoToGetMoreCoinsText.text = LanguageManager.watchVideoToGetMoreCoins;
		LevelControler.Instance.videoAvailableWatchVideoText.text = LanguageManager.watchVideo;
		LevelControler.Instance.videoAvailableNoText.text = LanguageManager.no;
		LevelControler.Instance.videoAvailableYesText.text = LanguageManager.yes;

		LevelControler.Instance.videoUnavailableVideoNotAvailableText.text = LanguageManager.videoNotAvailable;
		LevelControler.Instance.videoUnavailableWatchVideoText.text = LanguageManager.watchVideo;
		LevelControler.Instance.videoUnavailableOkText.text = LanguageManager.ok;

		LevelControler.Instance.shopRestoreText.text = LanguageManager.restore;
		LevelControler.Instance.shopWatchVideoText.text = LanguageManager.watchVideo;
		LevelControler.Instance.shopShopText.text = LanguageManager.shop;
		LevelControler.Instance.shopCoins600BuyText.text = LanguageManager.buy;
		LevelControler.Instance.shopCoins1500BuyText.text = LanguageManager.buy;
		LevelControler.Instance.shopCoins2500BuyText.text = LanguageManager.buy;
		LevelControler.Instance.shopCoins1500RABuyText.text = LanguageManager.buy;
		LevelControler.Instance.shopCoins2500RABuyText.text = LanguageManager.buy;
		LevelControler.Instance.removeAdsBuyText.text = LanguageManager.buy;

		LevelControler.Instance.readyText.text = LanguageManager.ready;
		LevelControler.Instance.goText.text = LanguageManager.go;

		LevelControler.Instance.downloadingText.text = LanguageManager.downloading;
		LevelControler.Instance.downloadingContentText.text = LanguageManager.downloadingContentForNewWorld;

		LevelControler.Instance.rateHeaderText.text = LanguageManager.rate;
		LevelControler.Instance.rateTakeMomentToReviewText.text = LanguageManager.pleaseTakeMomentToReview;
		LevelControler.Instance.rateButtonText.text = LanguageManager.rate;
		LevelControler.Instance.rateLaterButtonText.text = LanguageManager.later;

	}
		
	/// <summary>
	/// Must be run through StartCoroutine, because calling an iterator method directly runs none of
	/// its body. Shows coinsForWatchedVideo with a plus sign, restarts the +Coins clip, and hides
	/// the holder after 1.6 seconds.
	/// </summary>
	public IEnumerator ShowPlusCoinsAnimation(){
		LevelControler.Instance.plusCoinsHolder.SetActive (true);
		LevelControler.Instance.plusCoinsHolder.GetComponent<PlusMinusHolderInterface>().SetPlusMinusText("+" + GlobalVariables.coinsForWatchedVideo.ToString());
		LevelControler.Instance.plusCoinsHolder.transform.GetChild(0).GetComponent<Animator> ().Play ("+Coins",0,0f);
		yield return new WaitForSeconds (1.6f);
		LevelControler.Instance.plusCoinsHolder.SetActive (false);
	}

	public IEnumerator ShowMinusCoinsAnimation(){
		LevelControler.Instance.minusCoinsHolder.SetActive (true);
		// In gameMode 4 the popup shows half of hintCost using integer division. For example, a
		// hintCost of 25 shows -12.
		if (gameMode != (int)GameMode.ANAGRAM) {
			LevelControler.Instance.minusCoinsHolder.GetComponent<PlusMinusHolderInterface> ().SetPlusMinusText ("-" + GlobalVariables.hintCost.ToString ());
		} else {
			LevelControler.Instance.minusCoinsHolder.GetComponent<PlusMinusHolderInterface> ().SetPlusMinusText ("-" + (GlobalVariables.hintCost/2).ToString ());
		}
		LevelControler.Instance.minusCoinsHolder.transform.GetChild(0).GetComponent<Animator> ().Play ("-Coins",0,0f);
		yield return new WaitForSeconds (1.6f);
		LevelControler.Instance.minusCoinsHolder.SetActive (false);
	}

	public void UnpauseGameAfterWatchedVideo(){
		gamePaused = false;
	}

	/// <summary>
	/// Unity passes false when the app returns from the background, so PauseGame runs on resume.
	/// </summary>
	void OnApplicationPause(bool paused){
		if (!paused) {
			PauseGame ();
		}
	}

	/// INAPP PURCHASES 

	//// ANDROID 

	public void AttemptToBuyInapp(string ID){
		// Forwards the product ID unchanged. Nothing is returned here, so any result comes back
		// through the in-app service.
		ZenvirixAndroidInApps.Instance.BuyInApp (ID);
	}

	public void RestoreInapps(){
		ZenvirixAndroidInApps.Instance.RestoreInapps ();
	}

	public void GoToShopToUpdateGame(){
		// Builds a market URI from applicationID. RateButtonClicked opens the same address.
		Application.OpenURL ("market://details?id=" + GlobalVariables.applicationID);
	}

	public void RateGameButton(){
		// Stores 7 under AlreadyRated and saves at once. RateGameStar writes the same value, while
		// RateGameLater writes none.
		PlayerPrefs.SetInt ("AlreadyRated", 7);
		PlayerPrefs.Save ();
		RateButtonClicked ();
		LevelControler.Instance.menuManager.ClosePopUpMenu (LevelControler.Instance.ratePopup);
		SoundManager.Instance.Play_ButtonClick ();
		// Locations at or above AssetBundleManager.minNumberForAssetBundles go through the asset
		// bundle download check. Lower ones reload the current level through the loading scene.
		if (GlobalVariables.locationIndex >= AssetBundleManager.minNumberForAssetBundles) {
			AssetBundleManager.Instance.AssetBundleDownloadSceneCheck ();
		} else {
			// The coroutine is started by its name string, so renaming ReplayLevelCoroutine breaks
			// this call without a compile error.
			StartCoroutine ("ReplayLevelCoroutine");
		}
	}

	public void RateGameStar(int starNumber){
		PlayerPrefs.SetInt ("AlreadyRated", 7);
		PlayerPrefs.Save ();
		// Tints the first starNumber images white. For example, starNumber 3 colours indices 0 to
		// 2 and leaves the rest as they were, including any that were tinted earlier.
		for (int i = 0; i < LevelControler.Instance.rateStarImagesFrom1to5.Length; i++) {
			if (i < starNumber) {
				LevelControler.Instance.rateStarImagesFrom1to5 [i].color = Color.white;
			}
		}
		RateButtonClicked ();
		LevelControler.Instance.menuManager.ClosePopUpMenu (LevelControler.Instance.ratePopup);
		SoundManager.Instance.Play_ButtonClick ();
		if (GlobalVariables.locationIndex >= AssetBundleManager.minNumberForAssetBundles) {
			AssetBundleManager.Instance.AssetBundleDownloadSceneCheck ();
		} else {
			StartCoroutine ("ReplayLevelCoroutine");
		}
	}

	public void RateGameLater(){
		// Writes no AlreadyRated value, then closes the popup and continues the same way as the
		// rate handlers.
		PlayerPrefs.Save ();
		LevelControler.Instance.menuManager.ClosePopUpMenu (LevelControler.Instance.ratePopup);
		SoundManager.Instance.Play_ButtonClick ();
		if (GlobalVariables.locationIndex >= AssetBundleManager.minNumberForAssetBundles) {
			AssetBundleManager.Instance.AssetBundleDownloadSceneCheck ();
		} else {
			StartCoroutine ("ReplayLevelCoroutine");
		}
	}

	public void RateButtonClicked(){
		Application.OpenURL ("market://details?id=" + GlobalVariables.applicationID);
	}
		
}
