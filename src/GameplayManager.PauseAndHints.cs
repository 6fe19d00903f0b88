/*
 * Drives the in-round flow of pausing, buying or waiting for hints, and ending a round, as one
 * part of the GameplayManager class, and shares that class's fields (gamePaused, gameStarted, the
 * saved timers and the hinted object). A forced pause runs a countdown coroutine before the
 * continue button appears, and UnpauseGame only accepts a resume once those buttons or the shop
 * are visible, then restarts the timers saved at pause time. HintButtonPressed checks coins and
 * game mode, then calls ShowHint, which either charges coins and marks an object or, when isAmazon
 * is set, charges nothing and starts a refill timer that disables the button. Coroutines are
 * started and stopped by string name, so those names must match the method names exactly.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using LitJson;

public partial class GameplayManager : MonoBehaviour
{
	/// <summary>
	/// Resumes play after a pause or after the shop closes, restarting any bonus or hint timers
	/// that still had time left when the pause happened.
	/// </summary>
	public void UnpauseGame ()
	{
		// Because && binds tighter than ||, an open shop popup alone is enough to resume, even if
		// the game was not started or paused; otherwise a resume is refused while the pause
		// countdown runs, since both button holders are hidden until it ends.
		if (gameStarted && gamePaused && (LevelControler.Instance.pauseButtonsHolder.activeInHierarchy || LevelControler.Instance.continueButtonHolder.activeInHierarchy)
			|| LevelControler.Instance.shopPopup.activeInHierarchy)
		{
			gamePaused = false;
			// A remainder above zero means a bonus timer was stopped mid-run at pause time, so
			// only then is the bar restarted.
			if (bonusTimeLeftWhenPaused > 0)
			{
				StartCoroutine ("BonusProgresBarCoroutineAfterPause");
			}
			// AMAZON HINT------>
			if (GlobalVariables.isAmazon && hintTimeLeftWhenPaused > 0)
			{
				StartCoroutine ("HintProgressAfterPauseCoroutine");
			}
			// <--------------
			menuManager.ClosePopUpMenu (LevelControler.Instance.pausePanel);
			if (!GlobalVariables.isAmazon)
			{
				// StopCoroutine with a string only stops a coroutine started with the same string,
				// so the pair restarts the hint-button animation from its beginning instead of
				// running two copies.
				StopCoroutine ("PLayHintButtonAnimation");
				StartCoroutine ("PLayHintButtonAnimation");
			
				// Both paths cancel a pending native ad load; with ads removed the ad component's
				// HideBothAds is called instead of HideNativeAd.
				if (!GlobalVariables.removeAdsBought)
				{
					LevelControler.Instance.pausePanel.transform.Find ("PauseNativeAdHolder").GetComponent<FacebookNativeAd> ().CancelLoading ();
					LevelControler.Instance.pausePanel.transform.Find ("PauseNativeAdHolder").GetComponent<FacebookNativeAd> ().HideNativeAd ();
				}
				else
				{
					LevelControler.Instance.pausePanel.transform.Find ("PauseNativeAdHolder").GetComponent<FacebookNativeAd> ().CancelLoading ();
					LevelControler.Instance.pausePanel.transform.Find ("PauseNativeAdHolder").GetComponent<FacebookNativeAd> ().HideBothAds ();
				}
			}
			SoundManager.Instance.Play_ButtonClick ();
		}
	}

	/// <summary>
	/// Forced pause with a countdown: it marks the game paused, opens the pause panel with its
	/// buttons hidden, and shows the continue button only after the count reaches zero.
	/// </summary>
	private IEnumerator PauseCountDownAfterRepetitveClicks ()
	{
		// Does nothing if a round is not running or is already paused, so repeated triggers cannot
		// stack countdowns.
		if (gameStarted && !gamePaused)
		{
			if (!GlobalVariables.removeAdsBought)
			{
				LevelControler.Instance.pausePanel.transform.Find ("PauseNativeAdHolder").GetComponent<FacebookNativeAd> ().LoadAd ();
			}
			else
			{
				LevelControler.Instance.pausePanel.transform.Find ("PauseNativeAdHolder").GetComponent<FacebookNativeAd> ().HideBothAds ();
			}

			gamePaused = true;
			// Resetting the click timeout window here means clicks made before this pause are not
			// counted toward the next forced pause.
			clicksTimeoutStartTime = Time.time;
			clicksTimeoutCounter = 0;
			LevelControler.Instance.continueButtonHolder.SetActive (false);
			menuManager.ShowPopUpMenu (LevelControler.Instance.pausePanel);
			LevelControler.Instance.pauseButtonsHolder.SetActive (false);
			// Invoke looks the method up by name, so renaming ShowForcePauseInterstitial silently
			// stops the interstitial.
			Invoke ("ShowForcePauseInterstitial", 1.0f);
			// The cast truncates pauseCounterTime, so 3.7 shows 3, 2, 1 over three seconds; the
			// text counts down from that whole number to 1, one step per second.
			for (int i = 0; i < (int)pauseCounterTime; i++)
			{
				LevelControler.Instance.pauseCounterText.text = ((int)pauseCounterTime - i).ToString ();
				LevelControler.Instance.pauseCounterText.GetComponent<Animator> ().Play ("CounterNumber", 0, 0.0f);
				yield return new WaitForSeconds (1.0f);
			}
			LevelControler.Instance.pauseCounterText.text = string.Empty;
			LevelControler.Instance.continueButtonHolder.SetActive (true);
		}
	}

	public void ShowForcePauseInterstitial ()
	{
		// The interstitial is skipped entirely when isAmazon is set.
		if (!GlobalVariables.isAmazon)
		{
			ZenvirixCMS.Instance.ShowInterstitial (ZenvirixCMS.forcePauseInterstitial);
		}
	}

	/// <summary>
	/// Entry point for the hint button; it does nothing while paused and routes by coin balance and
	/// game mode to ShowHint, the watch-video panel or the shop.
	/// </summary>
	public void HintButtonPressed ()
	{
		if (!gamePaused)
		{
			// Mode 4 (anagrams) is priced at half the hint cost, so it is excluded here and
			// handled in the next branch.
			if (GlobalVariables.coins >= GlobalVariables.hintCost && gameMode != (int)GameMode.ANAGRAM)
			{
				// A hint marker that is still playing HintActive blocks a new purchase, so
				// repeated taps are not charged twice.
				if (!LevelControler.Instance.hintHolder.transform.GetChild (0).GetComponent<Animator> ().GetCurrentAnimatorStateInfo (0).IsName ("HintActive"))
				{
					// When zoomed in, ShowHint runs as a callback after the camera finishes
					// zooming out, so the marker is placed against the unzoomed view.
					if (isZoomedIn)
					{
						Camera.main.GetComponent<CameraZoom> ().StartZoomingOut (ShowHint);
					}
					else
					{
						ShowHint ();
					}
				}
			}
			else if (GlobalVariables.coins >= GlobalVariables.hintCost / 2 && gameMode == (int)GameMode.ANAGRAM)
			{
				// An index of -1 means no object has been picked for hinting yet; the choice is
				// kept until reset so repeated hints target the same object.
				if (hintedObjectIndex == -1)
				{
					hintedObjectIndex = UnityEngine.Random.Range (0, currentHiddenObjects.Count);
					hintedGameObject = currentHiddenObjects[hintedObjectIndex];
				}
				else if (currentHiddenObjects.Count < 3 && hintedObjectIndex >= currentHiddenObjects.Count)
				{
					hintedObjectIndex = UnityEngine.Random.Range (0, currentHiddenObjects.Count);
					hintedGameObject = currentHiddenObjects[hintedObjectIndex];
				}
				// Each row's text shows either the scrambled anagram or its revealed translation;
				// if no row matches, nothing happens and no coins are spent.
				for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++)
				{
					if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetChild (1).GetComponent<Text> ().text == currentHiddenObjects[hintedObjectIndex].anagram)
					{
						// First hint on an object: if its row is not already playing the solve
						// animation, ShowHint reveals the translation.
						if (!LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<Animator> ().GetCurrentAnimatorStateInfo (0).IsName ("HiddenObjectAnagramSolve"))
						{
							ShowHint ();
						}
						break;
					}
					else if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetChild (1).GetComponent<Text> ().text == currentHiddenObjects[hintedObjectIndex].translation)
					{
						if (!LevelControler.Instance.hintHolder.transform.GetChild (0).GetComponent<Animator> ().GetCurrentAnimatorStateInfo (0).IsName ("HintActive"))
						{
							if (isZoomedIn)
							{
								Camera.main.GetComponent<CameraZoom> ().StartZoomingOut (ShowHint);
							}
							else
							{
								ShowHint ();
							}
						}
						break;
					}
				}
			}
			else
			{
				// Not enough coins: unless a hint is already showing, the player is offered coins
				// instead.
				if (!LevelControler.Instance.hintHolder.transform.GetChild (0).GetComponent<Animator> ().GetCurrentAnimatorStateInfo (0).IsName ("HintActive"))
				{
					// Without in-app purchases the watch-video panel is shown, pausing the game so
					// it can be closed with UnpauseGame.
					if (!GlobalVariables.hasInapps)
					{
						gamePaused = true;
						menuManager.ShowPopUpMenu (LevelControler.Instance.watchVideoPanel);
					}
					else
					{
						// Only a running, unpaused round with no popup open saves its timers here;
						// the shop is opened below regardless.
						if (gameStarted && !gamePaused && !menuManager.popupOpened)
						{
							gamePaused = true;
							clicksTimeoutStartTime = Time.time;
							clicksTimeoutCounter = 0;
							StopCoroutine ("BonusProgresBarCoroutine");
							// HINT AMAZON COROUTINE STOP------>
							if (GlobalVariables.isAmazon)
							{
								StopCoroutine ("HintProgressCoroutine");
							}
							// <----------------
							if (bonusTime + bonusTimerStartTime > Time.time && bonusTimeLeftWhenPaused <= 0)
							{
								bonusTimeLeftWhenPaused = (bonusTime + bonusTimerStartTime) - Time.time;
							}
							else
							{
								// If a remainder was already stored, it is reduced by the time
								// elapsed since bonusTimerStartTime instead.
								bonusTimeLeftWhenPaused = bonusTimeLeftWhenPaused + bonusTimerStartTime - Time.time;
							}
							// AMAZON HINT CALCULATION TIME LEFT------->
							if (GlobalVariables.isAmazon)
							{
								// The refill duration depends on hintValue: 6 seconds for 0, 10
								// for 1, and 15 for any other value.
								if (hintValue == 0)
								{
									if (6 + hintFillStartTime > Time.time && hintTimeLeftWhenPaused <= 0)
									{
										// For example, hintValue 1, fill started at 50, now 54
										// gives 6 seconds left to resume after the pause.
										hintTimeLeftWhenPaused = (6 + hintFillStartTime) - Time.time;
									}
									else
									{
										hintTimeLeftWhenPaused = hintTimeLeftWhenPaused + hintFillStartTime - Time.time;
									}
								}
								else if (hintValue == 1)
								{
									if (10 + hintFillStartTime > Time.time && hintTimeLeftWhenPaused <= 0)
									{
										hintTimeLeftWhenPaused = (10 + hintFillStartTime) - Time.time;
									}
									else
									{
										hintTimeLeftWhenPaused = hintTimeLeftWhenPaused + hintFillStartTime - Time.time;
									}
								}
								else
								{
									if (15 + hintFillStartTime > Time.time && hintTimeLeftWhenPaused <= 0)
									{
										hintTimeLeftWhenPaused = (15 + hintFillStartTime) - Time.time;
									}
									else
									{
										hintTimeLeftWhenPaused = hintTimeLeftWhenPaused + hintFillStartTime - Time.time;
									}
								}
							}
							// <---------------
							StopCoroutine ("PLayHintButtonAnimation");
							SoundManager.Instance.Play_ButtonClick ();
						}
						menuManager.ShowMenu (LevelControler.Instance.shopPopup);
					}
				}
			}
		}
	}

	/// <summary>
	/// Applies one hint for the current mode; callers have already checked coins and whether a hint
	/// is showing.
	/// </summary>
	public void ShowHint ()
	{
		if (!GlobalVariables.isAmazon)
		{
			// Modes 8 (mosaic) and 9 (memory cards) hand the hint to their own managers below; all
			// other modes mark a hidden object.
			if (gameMode != (int)GameMode.MOSAIC && gameMode != (int)GameMode.MEMORY)
			{
				// A random marker child is activated and moved to first sibling, so GetChild(0)
				// below is always the chosen marker while the rest are hidden.
				int randomHintIndex = UnityEngine.Random.Range (0, LevelControler.Instance.hintHolder.transform.childCount);
				LevelControler.Instance.hintHolder.transform.GetChild (randomHintIndex).gameObject.SetActive (true);
				LevelControler.Instance.hintHolder.transform.GetChild (randomHintIndex).SetAsFirstSibling ();

				if (gameMode == (int)GameMode.FINDDIFFS)
				{
					// Mode 7 uses the same index on the second holder, so it needs at least as
					// many children as hintHolder.
					LevelControler.Instance.findTheDifferenceHintHolder.transform.GetChild (randomHintIndex).gameObject.SetActive (true);
					LevelControler.Instance.findTheDifferenceHintHolder.transform.GetChild (randomHintIndex).SetAsFirstSibling ();
				}
				for (int i = 1; i < LevelControler.Instance.hintHolder.transform.childCount; i++)
				{
					LevelControler.Instance.hintHolder.transform.GetChild (i).gameObject.SetActive (false);
					if (gameMode == (int)GameMode.FINDDIFFS)
					{
						LevelControler.Instance.findTheDifferenceHintHolder.transform.GetChild (i).gameObject.SetActive (false);
					}
				}
				if (hintedObjectIndex == -1)
				{
					hintedObjectIndex = UnityEngine.Random.Range (0, currentHiddenObjects.Count);
					hintedGameObject = currentHiddenObjects[hintedObjectIndex];
				}
				if (gameMode == (int)GameMode.FLASHLIGHT)
				{
					// In flashlight mode the light is also sent to the hinted object so the player
					// can see it.
					flashLightHolder.transform.GetChild (0).GetComponent<FlashLightControler> ().hintObjectPosition = currentHiddenObjects[hintedObjectIndex].transform.position;
					flashLightHolder.transform.GetChild (0).GetComponent<FlashLightControler> ().GoToHintObject ();
				}
				StartCoroutine ("ShowMinusCoinsAnimation");

				// Coins are deducted and saved to PlayerPrefs immediately, so a purchase survives
				// even if the round is quit.
				if (gameMode != (int)GameMode.ANAGRAM)
				{
					GlobalVariables.coins -= GlobalVariables.hintCost;
				}
				else
				{
					GlobalVariables.coins -= GlobalVariables.hintCost / 2;
				}

				PlayerPrefs.SetInt ("Coins", GlobalVariables.coins);
				PlayerPrefs.Save ();

				if (gameMode != (int)GameMode.ANAGRAM)
				{
					// Anagram mode skips this placement; it positions the marker only once the
					// translation is already shown.
					SetObjectPositionToCanvasPosition (LevelControler.Instance.hintHolder, currentHiddenObjects[hintedObjectIndex].transform.FindChild ("AnimationHolder" + "/" + "Pivot").transform.position);
				}
				if (gameMode == (int)GameMode.FINDDIFFS)
				{
					// The second picture's marker is placed at the same pivot shifted right by
					// halfScreenWidth.
					SetObjectPositionToCanvasPosition (LevelControler.Instance.findTheDifferenceHintHolder, currentHiddenObjects[hintedObjectIndex].transform.FindChild ("AnimationHolder" + "/" + "Pivot").transform.position + new Vector3 (halfScreenWidth, 0, 0));
					LevelControler.Instance.findTheDifferenceHintHolder.transform.GetChild (0).GetComponent<Animator> ().Play ("HintActive", 0, 0.0f);
				}
				if (gameMode != (int)GameMode.ANAGRAM)
				{
					LevelControler.Instance.hintHolder.transform.GetChild (0).GetComponent<Animator> ().Play ("HintActive", 0, 0.0f);
				}
				else
				{
					// In anagram mode the first hint reveals the translation in the row, and only
					// a later hint on a revealed row places the marker on the object.
					for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++)
					{
						if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetChild (1).GetComponent<Text> ().text == currentHiddenObjects[hintedObjectIndex].anagram)
						{
							StartCoroutine (ChangeAnagramIntoTranslation (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetChild (1).GetComponent<Text> (), currentHiddenObjects[hintedObjectIndex].translation));
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<Animator> ().Play ("HiddenObjectAnagramSolve", 0, 0.0f);
							break;
						}
						else if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetChild (1).GetComponent<Text> ().text == currentHiddenObjects[hintedObjectIndex].translation)
						{
							SetObjectPositionToCanvasPosition (LevelControler.Instance.hintHolder, currentHiddenObjects[hintedObjectIndex].transform.FindChild ("AnimationHolder" + "/" + "Pivot").transform.position);
							LevelControler.Instance.hintHolder.transform.GetChild (0).GetComponent<Animator> ().Play ("HintActive", 0, 0.0f);
							break;
						}
					}
				}
				StopCoroutine ("PLayHintButtonAnimation");
				StartCoroutine ("PLayHintButtonAnimation");
				SoundManager.Instance.Play_HintClicked ();
			}
			else if (gameMode == (int)GameMode.MOSAIC)
			{
				// Coins are charged only while the mosaic game is running and not all pieces are
				// already placed.
				if (MosaicGameManager.gameStarted && !LevelControler.Instance.mosaicGamePanelHolder.GetComponent<MosaicGameManager> ().CheckIfAllElementsAreSet ())
				{
					StartCoroutine ("ShowMinusCoinsAnimation");
					GlobalVariables.coins -= GlobalVariables.hintCost;
					PlayerPrefs.SetInt ("Coins", GlobalVariables.coins);
					PlayerPrefs.Save ();
					StopCoroutine ("PLayHintButtonAnimation");
					StartCoroutine ("PLayHintButtonAnimation");
					LevelControler.Instance.hintHolder.transform.GetChild (0).GetComponent<Animator> ().Play ("HintActive", 0, 0.0f);
					SoundManager.Instance.Play_HintClicked ();
					LevelControler.Instance.mosaicGamePanelHolder.GetComponent<MosaicGameManager> ().ShowHint ();
				}
			}
			else if (gameMode == (int)GameMode.MEMORY)
			{
				// While the minus-coins animation is showing, further hints are ignored, so fast
				// taps cannot charge twice.
				if (!LevelControler.Instance.minusCoinsHolder.activeInHierarchy)
				{
					// A hint is given only while unmatched pairs remain and fewer than two cards
					// are turned over.
					if (cardGamePanelHolder.GetComponent<MemoryGameManager> ().numberOfPairs > MemoryGameManager.hits && MemoryGameManager.clickedCards.Count < 2)
					{
						StartCoroutine ("ShowMinusCoinsAnimation");
						GlobalVariables.coins -= GlobalVariables.hintCost;
						PlayerPrefs.SetInt ("Coins", GlobalVariables.coins);
						PlayerPrefs.Save ();
						StopCoroutine ("PLayHintButtonAnimation");
						StartCoroutine ("PLayHintButtonAnimation");
						SoundManager.Instance.Play_HintClicked ();
						MemoryGameManager.memoryGameManager.ShowHint ();
					}
				}
			}
		}
		else
		{
			// GAME HINT AMAZON---->
			if (gameMode != (int)GameMode.MOSAIC && gameMode != (int)GameMode.MEMORY)
			{
				if (hintedObjectIndex == -1)
				{
					hintedObjectIndex = UnityEngine.Random.Range (0, currentHiddenObjects.Count);
					hintedGameObject = currentHiddenObjects[hintedObjectIndex];
				}
				if (gameMode == (int)GameMode.FLASHLIGHT)
				{
					flashLightHolder.transform.GetChild (0).GetComponent<FlashLightControler> ().hintObjectPosition = currentHiddenObjects[hintedObjectIndex].transform.position;
					flashLightHolder.transform.GetChild (0).GetComponent<FlashLightControler> ().GoToHintObject ();
				}
				hintFillStartTime = Time.time;
				StartCoroutine ("HintProgressCoroutine");
				// Here the Button under hintButtonAnimator is disabled, while modes 8 and 9
				// disable LevelControler.Instance.hintButton.
				LevelControler.Instance.hintButtonAnimator.transform.Find ("HintButton").GetComponent<Button> ().enabled = false;
				StopCoroutine ("PLayHintButtonAnimation");

				if (gameMode != (int)GameMode.ANAGRAM)
				{
					SetObjectPositionToCanvasPosition (LevelControler.Instance.hintHolder, currentHiddenObjects[hintedObjectIndex].transform.FindChild ("AnimationHolder" + "/" + "Pivot").transform.position);
				}
				if (gameMode == (int)GameMode.FINDDIFFS)
				{
					SetObjectPositionToCanvasPosition (LevelControler.Instance.findTheDifferenceHintHolder, currentHiddenObjects[hintedObjectIndex].transform.FindChild ("AnimationHolder" + "/" + "Pivot").transform.position + new Vector3 (halfScreenWidth, 0, 0));
					LevelControler.Instance.findTheDifferenceHintHolder.transform.GetChild (0).GetComponent<Animator> ().Play ("HintActive", 0, 0.0f);
				}
				if (gameMode != (int)GameMode.ANAGRAM)
				{
					LevelControler.Instance.hintHolder.transform.GetChild (0).GetComponent<Animator> ().Play ("HintActive", 0, 0.0f);
				}
				else
				{
					for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++)
					{
						if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetChild (1).GetComponent<Text> ().text == currentHiddenObjects[hintedObjectIndex].anagram)
						{
							StartCoroutine (ChangeAnagramIntoTranslation (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetChild (1).GetComponent<Text> (), currentHiddenObjects[hintedObjectIndex].translation));
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<Animator> ().Play ("HiddenObjectAnagramSolve", 0, 0.0f);
							break;
						}
						else if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetChild (1).GetComponent<Text> ().text == currentHiddenObjects[hintedObjectIndex].translation)
						{
							SetObjectPositionToCanvasPosition (LevelControler.Instance.hintHolder, currentHiddenObjects[hintedObjectIndex].transform.FindChild ("AnimationHolder" + "/" + "Pivot").transform.position);
							LevelControler.Instance.hintHolder.transform.GetChild (0).GetComponent<Animator> ().Play ("HintActive", 0, 0.0f);
							break;
						}
					}
				}
				// Alpha 0.33 dims the icon to show the hint is refilling.
				LevelControler.Instance.hintButtonIcon.color = new Color (1, 1, 1, 0.33f);
				SoundManager.Instance.Play_HintClicked ();
			}
			else if (gameMode == (int)GameMode.MOSAIC)
			{
				if (MosaicGameManager.gameStarted && !LevelControler.Instance.mosaicGamePanelHolder.GetComponent<MosaicGameManager> ().CheckIfAllElementsAreSet ())
				{
					LevelControler.Instance.hintHolder.transform.GetChild (0).GetComponent<Animator> ().Play ("HintActive", 0, 0.0f);
					hintFillStartTime = Time.time;
					StartCoroutine ("HintProgressCoroutine");
					LevelControler.Instance.hintButton.enabled = false;
					StopCoroutine ("PLayHintButtonAnimation");
					SoundManager.Instance.Play_HintClicked ();
					LevelControler.Instance.hintButtonIcon.color = new Color (1, 1, 1, 0.33f);
					LevelControler.Instance.mosaicGamePanelHolder.GetComponent<MosaicGameManager> ().ShowHint ();
				}
			}
			else if (gameMode == (int)GameMode.MEMORY)
			{
				if (!LevelControler.Instance.minusCoinsHolder.activeInHierarchy)
				{
					if (cardGamePanelHolder.GetComponent<MemoryGameManager> ().numberOfPairs > MemoryGameManager.hits && MemoryGameManager.clickedCards.Count < 2)
					{
						SoundManager.Instance.Play_HintClicked ();
						hintFillStartTime = Time.time;
						StartCoroutine ("HintProgressCoroutine");
						LevelControler.Instance.hintButton.enabled = false;
						StopCoroutine ("PLayHintButtonAnimation");
						LevelControler.Instance.hintButtonIcon.color = new Color (1, 1, 1, 0.33f);
						MemoryGameManager.memoryGameManager.ShowHint ();
					}
				}
			}
		}
	}

	/// <summary>
	/// Swaps an anagram row's text to its translation 0.25 seconds after being started, while the
	/// solve animation plays.
	/// </summary>
	public IEnumerator ChangeAnagramIntoTranslation (Text textComponent, string translationText)
	{
		yield return new WaitForSeconds (0.25f);
		textComponent.text = translationText;
	}

	/// <summary>
	/// Ends the round: it clears gameStarted and sets gamePaused so hint and pause handlers stop
	/// acting, then shows the end screen after a delay and records the score.
	/// </summary>
	public void GameOver ()
	{
		gamePaused = true;
		gameStarted = false;
		StopCoroutine ("PLayHintButtonAnimation");
		StartCoroutine ("ShowGameOverScreenAfterDelay");
		// Saves the difficulty progress for the selected world before the score text is filled in.
		SetPrefsForDifficultiesForSelectedWorld ();
		LevelControler.Instance.gameOverScoreText.text = score.ToString ();
	}
}
