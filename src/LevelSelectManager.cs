using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// The main menu's script: the world and level buttons start the chosen level through the loading
/// scene, and it shows the coins the player receives on the menu.
/// </summary>
public class LevelSelectManager : MonoBehaviour
{
	public static LevelSelectManager levelSelectManager;

	[HideInInspector]
	public bool canSelectLevel = true;	//switched off by AnimationEvents while a menu animation runs

	void Awake ()
	{
		levelSelectManager = this;
	}

	/// <summary>
	/// The shop shows the store's prices and the packs' amounts, as the level's shop does
	/// (GameplayManager); once ads are removed, the remove-ads offers and restore are hidden and the
	/// plain packs 2 and 3 shown in their place.
	/// </summary>
	void Start ()
	{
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
		canSelectLevel = false;
		SoundManager.Instance.Play_LevelSelected ();
		GlobalVariables.selectedLevel = level;
		GlobalVariables.gameMode = GlobalVariables.levelTypes [GlobalVariables.selectedWorld] [level];
		GlobalVariables.locationIndex = GlobalVariables.levelLocations [GlobalVariables.selectedWorld] [level];
		if (GlobalVariables.locationIndex == 0) {
			GlobalVariables.locationIndex = int.Parse (GlobalVariables.storyLocations [GlobalVariables.storyLocations.Count - 1]);
		}
		LevelSelectControler.Instance.clickBlocker.SetActive (true);
		AssetBundleManager.Instance.AssetBundleDownloadSceneCheck ();
	}

	public IEnumerator LoadLevelAfterDelay (float delay)
	{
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
}
