/*
 * Runs the end-of-level results sequence as one coroutine. After a short pause it fills in the
 * results panel, hides the gameplay views and animates the star meters from the player's saved
 * points to the new total. It then writes the new points, stars and unlocks back to
 * GlobalVariables and PlayerPrefs, and finally reveals the finish buttons. Stars come from
 * comparing the level's stored points plus this run's score against one of five cumulative
 * threshold arrays picked by the level's difficulty index, so the same calculation appears once
 * per difficulty in each of two switch statements. The first switch only reads saved state to set
 * labels and the starting fill; the second animates and then adds score into levelPoints, and the
 * animation math depends on reading levelPoints before that addition. State is shared through
 * static GlobalVariables arrays indexed by selectedWorld and selectedLevel, where a star count of
 * -1 marks a locked level and 0 an open one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public partial class GameplayManager : MonoBehaviour
{
    /// <summary>
    /// Each yield hands control back to Unity, so building the panel, animating and saving happen
    /// over several frames. The coroutine reads the run's score, coinsCollected and gameMode fields
    /// along with the selected world and level in GlobalVariables. Points and stars are written
    /// only after the star animation has run, so stopping the coroutine earlier leaves the saved
    /// points, stars and coins unchanged.
    /// </summary>
    IEnumerator ShowGameOverScreenAfterDelay()
    {
        // Keeps the final gameplay moment on screen for one second before the results panel is
        // built.
        yield return new WaitForSeconds (1f);
		
		// Star count saved for this level before this run. It decides which stars start full, and
		// which threshold the next star is measured from.
		int oldNumberOfStars;
		// Number of thresholds that the old points plus this score reach. It is counted in the
		// first switch and reused by the animation, the saving and the choice of buttons.
		int newNumberOfStars;
		oldNumberOfStars = GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel];
		newNumberOfStars = 0;
		// Per-frame increment for the fill animations. Every animation branch assigns it before
		// use, so this starting value is never read.
		float step = 1f;
		// Points already earned toward the first unearned star, measured from the last reached
		// threshold. It stays 0 unless the level has stored points. Example: with thresholds 100,
		// 250, 450, 700 and 1000, two stars and 300 stored points, it becomes 300 - 250 = 50.
		float pointsAlreadyCollectedForNextStar = 0f;
		if (gameMode == (int)GameMode.STORY)
		{
		// Story levels swap the coin and star displays for a trophy holder.
		LevelControler.Instance.coinsAndStarsHolder.SetActive (false);
		LevelControler.Instance.starsHolder.SetActive (false);
		LevelControler.Instance.starsNumberHolder.SetActive (false);
		LevelControler.Instance.storyGameplayTrophyHolder.SetActive (true);
		// At 500 each fill step is many times larger than the gap it covers, so the fill loops
		// below finish after one or two passes instead of sweeping.
		stepSpeed = 500f;
		}
		
		// Shows the coins earned this run. They are added to the saved total only near the end of
		// the coroutine.
		LevelControler.Instance.collectedCoinsText.text = coinsCollected.ToString ();
		
		// Stars earned in earlier runs start full and white, so every later fill works only on
		// star indices from oldNumberOfStars upward.
		for (int i = 0; i < oldNumberOfStars; i++) 
		{
		LevelControler.Instance.levelFinishedStars [i].fillAmount = 1f;
		LevelControler.Instance.levelFinishedStars [i].color = Color.white;
		}
		
		// With all five stars already earned there is nothing to fill, and the else branch only
		// shows the completed state.
		if (oldNumberOfStars < 5) 
		{
			
		// levelStarsDifficulty picks the threshold array: 0 uses starValuesLevel1 and so on up to
		// 4, which uses starValuesLevel5. The arrays are treated as cumulative totals: entry k is
		// the total needed for star k + 1, and the span of star k is entry k minus entry k - 1.
		// This switch sets only labels and the starting fill; the second switch repeats the choice
		// to animate and save.
		switch (GlobalVariables.levelStarsDifficulty [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel]) 
		{
			case 0: 
			{
				
			// Progress is taken only when points are stored, otherwise it stays 0. With stars
			// already earned it is measured from the last reached threshold; with none it is the
			// raw point total.
			if (GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] > 0) 
				{
				if (oldNumberOfStars > 0) { pointsAlreadyCollectedForNextStar = GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] - GlobalVariables.starValuesLevel1[oldNumberOfStars - 1]; }
				else { pointsAlreadyCollectedForNextStar = GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel]; }
				}
			// Starting fill of the first unearned star is progress divided by that star's span.
			// With progress 50 and thresholds 250 and 450 the fill is 50 / 200 = 0.25. With no
			// earlier stars the span is the first threshold itself. The division is in float
			// because the progress is a float.
			if (oldNumberOfStars > 0) { LevelControler.Instance.levelFinishedStars [oldNumberOfStars].fillAmount = pointsAlreadyCollectedForNextStar / (GlobalVariables.starValuesLevel1[oldNumberOfStars] - GlobalVariables.starValuesLevel1 [oldNumberOfStars - 1]); }
			else { LevelControler.Instance.levelFinishedStars [oldNumberOfStars].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel1 [oldNumberOfStars]; }
				
				// Counts every threshold that stored points plus this score reach. Example: 300
				// stored and a score of 200 give 500, which reaches 100, 250 and 450, so
				// newNumberOfStars is 3.
				for (int i = 0; i < GlobalVariables.starValuesLevel1.Length; i++) 
				{
					if (GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] + score >= GlobalVariables.starValuesLevel1 [i]) { newNumberOfStars += 1; }
				}
				
				// A gain that stays below five shows the points still missing for the star after
				// the new ones. In the running example that is 700 - 300 - 200 = 200, and the
				// label reads 3/5.
				if (newNumberOfStars > oldNumberOfStars && newNumberOfStars < 5) 
				{
					LevelControler.Instance.pointsLeftForNextStar.text = (GlobalVariables.starValuesLevel1 [newNumberOfStars] - GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] - score).ToString ();
					LevelControler.Instance.gameOverStarsCollectedText.text = newNumberOfStars.ToString () + "/5";
				}
				else if (newNumberOfStars == 5) 
				{
					// Reaching all five thresholds swaps the points-left display for the all-stars
					// display. It also reports the five-star event, tagged with the current mode's
					// entry in listOfGameplays.
					LevelControler.Instance.pointsToNextStarHolder.SetActive (false);
					LevelControler.Instance.allStarsCollectedHolder.SetActive (true);
					LevelControler.Instance.gameOverStarsCollectedText.text = "5/5";
					GlobalVariables.globalVariables.FlurryEvent ("FiveStarsOnGameplay", "Gameplay", listOfGameplays [gameMode]);
				}
				else 
				{
					// No new star: the points-left figure is measured against the first unearned
					// threshold, and the label keeps the old count. Example: 300 stored, score 50,
					// two stars gives 450 - 300 - 50 = 100.
					LevelControler.Instance.pointsLeftForNextStar.text = (GlobalVariables.starValuesLevel1 [oldNumberOfStars] - GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] - score).ToString ();
					LevelControler.Instance.gameOverStarsCollectedText.text = oldNumberOfStars.ToString () + "/5";
				}
				
			break;
			}
			
			// Same labels and starting fill as difficulty 0, computed against starValuesLevel2.
			case 1: 
			{
				
			if (GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] > 0) 
				{
				if (oldNumberOfStars > 0) { pointsAlreadyCollectedForNextStar = GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] - GlobalVariables.starValuesLevel2[oldNumberOfStars - 1]; }
				else { pointsAlreadyCollectedForNextStar = GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel]; }
				}
			if (oldNumberOfStars > 0) { LevelControler.Instance.levelFinishedStars [oldNumberOfStars].fillAmount = pointsAlreadyCollectedForNextStar / (GlobalVariables.starValuesLevel2 [oldNumberOfStars] - GlobalVariables.starValuesLevel2 [oldNumberOfStars - 1]); }
			else { LevelControler.Instance.levelFinishedStars [oldNumberOfStars].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel2 [oldNumberOfStars]; }
				
				// Counts the starValuesLevel2 thresholds reached, as for difficulty 0. An empty
				// array would leave the count at 0.
				for (int i = 0; i < GlobalVariables.starValuesLevel2.Length; i++) 
				{
					if (GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] + score >= GlobalVariables.starValuesLevel2 [i]) { newNumberOfStars += 1; }
				}
				
				if (newNumberOfStars > oldNumberOfStars && newNumberOfStars < 5) 
				{
					LevelControler.Instance.pointsLeftForNextStar.text = (GlobalVariables.starValuesLevel2 [newNumberOfStars] - GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] - score).ToString ();
					LevelControler.Instance.gameOverStarsCollectedText.text = newNumberOfStars.ToString () + "/5";
				}
				else if (newNumberOfStars == 5) 
				{
					LevelControler.Instance.pointsToNextStarHolder.SetActive (false);
					LevelControler.Instance.allStarsCollectedHolder.SetActive (true);
					LevelControler.Instance.gameOverStarsCollectedText.text = "5/5";
					GlobalVariables.globalVariables.FlurryEvent ("FiveStarsOnGameplay", "Gameplay", listOfGameplays [gameMode]);
				}
				else 
				{
					LevelControler.Instance.pointsLeftForNextStar.text = (GlobalVariables.starValuesLevel2 [oldNumberOfStars] - GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] - score).ToString ();
					LevelControler.Instance.gameOverStarsCollectedText.text = oldNumberOfStars.ToString () + "/5";
				}
				
			break;
			}
				
			// Same labels and starting fill as difficulty 0, computed against starValuesLevel3.
			case 2: 
			{
				
			if (GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] > 0) 
				{
				if (oldNumberOfStars > 0) { pointsAlreadyCollectedForNextStar = GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] - GlobalVariables.starValuesLevel3[oldNumberOfStars - 1]; }
				else { pointsAlreadyCollectedForNextStar = GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel]; }
				}
			if (oldNumberOfStars > 0) { LevelControler.Instance.levelFinishedStars [oldNumberOfStars].fillAmount = pointsAlreadyCollectedForNextStar / (GlobalVariables.starValuesLevel3 [oldNumberOfStars] - GlobalVariables.starValuesLevel3 [oldNumberOfStars - 1]); }
			else { LevelControler.Instance.levelFinishedStars [oldNumberOfStars].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel3 [oldNumberOfStars]; }
				
				// Counts the starValuesLevel3 thresholds reached; this count drives both labels
				// below and the animation later.
				for (int i = 0; i < GlobalVariables.starValuesLevel3.Length; i++) 
				{
					if (GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] + score >= GlobalVariables.starValuesLevel3 [i]) { newNumberOfStars += 1; }
				}
				
				if (newNumberOfStars > oldNumberOfStars && newNumberOfStars < 5) 
				{
					LevelControler.Instance.pointsLeftForNextStar.text = (GlobalVariables.starValuesLevel3 [newNumberOfStars] - GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] - score).ToString ();
					LevelControler.Instance.gameOverStarsCollectedText.text = newNumberOfStars.ToString () + "/5";
				}
				else if (newNumberOfStars == 5) 
				{
					LevelControler.Instance.pointsToNextStarHolder.SetActive (false);
					LevelControler.Instance.allStarsCollectedHolder.SetActive (true);
					LevelControler.Instance.gameOverStarsCollectedText.text = "5/5";
					GlobalVariables.globalVariables.FlurryEvent ("FiveStarsOnGameplay", "Gameplay", listOfGameplays [gameMode]);
				}
				else 
				{
					LevelControler.Instance.pointsLeftForNextStar.text = (GlobalVariables.starValuesLevel3 [oldNumberOfStars] - GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] - score).ToString ();
					LevelControler.Instance.gameOverStarsCollectedText.text = oldNumberOfStars.ToString () + "/5";
				}
				
			break;
			}
						
			// Same labels and starting fill as difficulty 0, computed against starValuesLevel4.
			case 3: 
			{
				
			if (GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] > 0) 
				{
				if (oldNumberOfStars > 0) { pointsAlreadyCollectedForNextStar = GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] - GlobalVariables.starValuesLevel4[oldNumberOfStars - 1]; }
				else { pointsAlreadyCollectedForNextStar = GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel]; }
				}
			if (oldNumberOfStars > 0) { LevelControler.Instance.levelFinishedStars [oldNumberOfStars].fillAmount = pointsAlreadyCollectedForNextStar / (GlobalVariables.starValuesLevel4 [oldNumberOfStars] - GlobalVariables.starValuesLevel4 [oldNumberOfStars - 1]); }
			else { LevelControler.Instance.levelFinishedStars [oldNumberOfStars].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel4 [oldNumberOfStars]; }
				
				// Counts the starValuesLevel4 thresholds reached by stored points plus score.
				for (int i = 0; i < GlobalVariables.starValuesLevel4.Length; i++) 
				{
					if (GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] + score >= GlobalVariables.starValuesLevel4 [i]) { newNumberOfStars += 1; }
				}
				
				if (newNumberOfStars > oldNumberOfStars && newNumberOfStars < 5) 
				{
					LevelControler.Instance.pointsLeftForNextStar.text = (GlobalVariables.starValuesLevel4 [newNumberOfStars] - GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] - score).ToString ();
					LevelControler.Instance.gameOverStarsCollectedText.text = newNumberOfStars.ToString () + "/5";
				}
				else if (newNumberOfStars == 5) 
				{
					LevelControler.Instance.pointsToNextStarHolder.SetActive (false);
					LevelControler.Instance.allStarsCollectedHolder.SetActive (true);
					LevelControler.Instance.gameOverStarsCollectedText.text = "5/5";
					GlobalVariables.globalVariables.FlurryEvent ("FiveStarsOnGameplay", "Gameplay", listOfGameplays [gameMode]);
				}
				else 
				{
					LevelControler.Instance.pointsLeftForNextStar.text = (GlobalVariables.starValuesLevel4 [oldNumberOfStars] - GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] - score).ToString ();
					LevelControler.Instance.gameOverStarsCollectedText.text = oldNumberOfStars.ToString () + "/5";
				}
				
			break;
			}
						
			// Same labels and starting fill as difficulty 0, computed against starValuesLevel5.
			case 4: 
			{
				
			if (GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] > 0) 
				{
				if (oldNumberOfStars > 0) { pointsAlreadyCollectedForNextStar = GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] - GlobalVariables.starValuesLevel5[oldNumberOfStars - 1]; }
				else { pointsAlreadyCollectedForNextStar = GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel]; }
				}
			if (oldNumberOfStars > 0) { LevelControler.Instance.levelFinishedStars [oldNumberOfStars].fillAmount = pointsAlreadyCollectedForNextStar / (GlobalVariables.starValuesLevel5 [oldNumberOfStars] - GlobalVariables.starValuesLevel5 [oldNumberOfStars - 1]); }
			else { LevelControler.Instance.levelFinishedStars [oldNumberOfStars].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel5 [oldNumberOfStars]; }
				
				// Counts the starValuesLevel5 thresholds reached by stored points plus score.
				for (int i = 0; i < GlobalVariables.starValuesLevel5.Length; i++) 
				{
					if (GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] + score >= GlobalVariables.starValuesLevel5 [i]) { newNumberOfStars += 1; }
				}
				
				if (newNumberOfStars > oldNumberOfStars && newNumberOfStars < 5) 
				{
					LevelControler.Instance.pointsLeftForNextStar.text = (GlobalVariables.starValuesLevel5 [newNumberOfStars] - GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] - score).ToString ();
					LevelControler.Instance.gameOverStarsCollectedText.text = newNumberOfStars.ToString () + "/5";
				}
				else if (newNumberOfStars == 5) 
				{
					LevelControler.Instance.pointsToNextStarHolder.SetActive (false);
					LevelControler.Instance.allStarsCollectedHolder.SetActive (true);
					LevelControler.Instance.gameOverStarsCollectedText.text = "5/5";
					GlobalVariables.globalVariables.FlurryEvent ("FiveStarsOnGameplay", "Gameplay", listOfGameplays [gameMode]);
				}
				else 
				{
					LevelControler.Instance.pointsLeftForNextStar.text = (GlobalVariables.starValuesLevel5 [oldNumberOfStars] - GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] - score).ToString ();
					LevelControler.Instance.gameOverStarsCollectedText.text = oldNumberOfStars.ToString () + "/5";
				}
				
			break;
			}
			
		}
		
		}
		
		else 
		{
		
		// Level already at five stars: the completed state is shown straight away and both
		// threshold calculations are skipped. newNumberOfStars stays 0 on this path, so the later
		// button checks rely on oldNumberOfStars.
		LevelControler.Instance.gameOverStarsCollectedText.text = "5/5";
		LevelControler.Instance.pointsToNextStarHolder.SetActive (false);
		LevelControler.Instance.allStarsCollectedHolder.SetActive (true);
		
		}
		
		// Switches from gameplay to the results panel. The gameplay panel is found by name under
		// menuManager, so renaming that child makes this line throw.
		menuManager.ShowMenu (LevelControler.Instance.gameOverPanel);
		menuManager.transform.Find("GameplayPanel").gameObject.SetActive (false);
		
		// GameObject.Find returns only active objects, so this hides the scene holder if it is
		// still showing and does nothing otherwise.
		if (GameObject.Find ("SceneHolder") != null) {GameObject.Find ("SceneHolder").SetActive (false);}
		if (hiddenObjectsHolder != null)
		{
		// Stops the idle sound coroutine of each hidden object that has an idle sound, so those
		// sounds end along with the scene.
		for (int i = 0; i < hiddenObjectsHolder.transform.childCount; i++) 
			{
			if (hiddenObjectsHolder.transform.GetChild(i).GetComponent<ObjectProperties>().soundIdle != null)
				{
				hiddenObjectsHolder.transform.GetChild(i).GetComponent<ObjectProperties>().StopIdleSoundCoroutine();
				}
			}
		}
		// Each listed mode hides its own play area; memory mode hides both its card panel and its
		// interface. Modes not listed here hide nothing extra at this point.
		if (gameMode == (int)GameMode.SCENEPARTS) {hiddenObjectsHolder.SetActive (false);}
		else if (gameMode == (int)GameMode.MOSAIC) {LevelControler.Instance.mosaicGamePanelHolder.SetActive (false);}
		else if (gameMode == (int)GameMode.MEMORY) 
		{
		cardGamePanelHolder.SetActive (false); 
		LevelControler.Instance.memoryGameInterfaceHolder.SetActive (false);
		}
		
		SoundManager.Instance.Play_LevelFinished ();
		
		// Pause before the star animation: 2.2 seconds in normal modes, 0.3 seconds in story mode.
		if (gameMode != (int)GameMode.STORY) {yield return new WaitForSeconds (2.2f);}
		else {yield return new WaitForSeconds (0.3f);}
		
		// Second pass over the same difficulty choice: animate the meters, then save. Each case
		// reads levelPoints as the pre-run total until score is added at the end of that case.
		if (oldNumberOfStars < 5) 
		{
		switch (GlobalVariables.levelStarsDifficulty [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel]) 
			{
			case 0: 
				{
				
				// Branch for runs that earn at least one star.
				if (newNumberOfStars > oldNumberOfStars) 
				{
				// In pass i, startLoopCounter + i equals oldNumberOfStars + i - 1. That is the
				// index of both the threshold and the star image being filled.
				int startLoopCounter = (oldNumberOfStars - 1);		
				// Runs newNumberOfStars - oldNumberOfStars + 1 passes: one per newly earned star,
				// then a final pass for the partly filled star after them. Example: going from 2
				// to 3 stars gives pass 1 filling star index 2 and pass 2 handling the partial
				// star at index 3.
				for (int i = 1; i <= newNumberOfStars - oldNumberOfStars + 1; i++) 
					{
					// Passes for newly earned stars; the last pass falls to the branches below.
					if (i < newNumberOfStars - oldNumberOfStars + 1) 
						{
						if (oldNumberOfStars > 0)
							{
							// The step is one sixtieth of the distance from current progress to
							// the threshold value, times stepSpeed. At a stepSpeed of 1 the loop
							// below takes 61 frames; larger values take proportionally fewer.
							step = ((GlobalVariables.starValuesLevel1 [startLoopCounter + i] - pointsAlreadyCollectedForNextStar) / 60f) * stepSpeed;
							// The loop stops once progress passes the threshold value. Each frame
							// the fill is progress over the star's span between thresholds.
							while (GlobalVariables.starValuesLevel1 [startLoopCounter + i] >= pointsAlreadyCollectedForNextStar) 
								{
								LevelControler.Instance.levelFinishedStars [oldNumberOfStars + i - 1].fillAmount = (pointsAlreadyCollectedForNextStar) / (GlobalVariables.starValuesLevel1 [startLoopCounter + i] - GlobalVariables.starValuesLevel1 [startLoopCounter + i - 1]);
								pointsAlreadyCollectedForNextStar += step;
								// Waits for about one frame's duration per step, which is what
								// makes the fill visible as an animation.
								yield return new WaitForSeconds (Time.deltaTime);
								}
							// The finished star is forced to exactly full, its particles are
							// shown, it is tinted white like the earlier stars, and the win sound
							// plays.
							LevelControler.Instance.levelFinishedStars [oldNumberOfStars + i - 1].fillAmount = 1f;
							LevelControler.Instance.levelStarFinishParticles [oldNumberOfStars + i - 1].SetActive (true);
							LevelControler.Instance.levelFinishedStars [oldNumberOfStars + i - 1].color = Color.white;
							SoundManager.Instance.Play_WinStar ();
							}
						else
							{
							// Used when the level had no stars before. Progress is raw points
							// here, so it is compared with and divided by
							// starValuesLevel1[oldNumberOfStars] directly.
							step = ((GlobalVariables.starValuesLevel1 [oldNumberOfStars] - pointsAlreadyCollectedForNextStar) / 60f) * stepSpeed;
							while (GlobalVariables.starValuesLevel1 [oldNumberOfStars] >= pointsAlreadyCollectedForNextStar) 
								{
								LevelControler.Instance.levelFinishedStars [oldNumberOfStars + i - 1].fillAmount = (pointsAlreadyCollectedForNextStar) / GlobalVariables.starValuesLevel1 [oldNumberOfStars];
								pointsAlreadyCollectedForNextStar += step;
								yield return new WaitForSeconds (Time.deltaTime);
								}
							LevelControler.Instance.levelFinishedStars [oldNumberOfStars + i - 1].fillAmount = 1f;
							LevelControler.Instance.levelStarFinishParticles [oldNumberOfStars + i - 1].SetActive (true);
							LevelControler.Instance.levelFinishedStars [oldNumberOfStars + i - 1].color = Color.white;
							SoundManager.Instance.Play_WinStar ();
							}
							// Reset so the next earned star starts filling from empty.
							pointsAlreadyCollectedForNextStar = 0f;
						}
					else if (newNumberOfStars < 5)
						{
						// Final pass: the points left over past the last reached threshold fill
						// the next star partway. levelPoints still holds the pre-run total here,
						// which is why score is added explicitly. Example: 300 + 200 - 450 = 50.
						pointsAlreadyCollectedForNextStar = GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] + score - GlobalVariables.starValuesLevel1 [newNumberOfStars - 1];	
						float tempCounter = 0f;
						// The fill-star offer price shrinks in proportion to the part already
						// filled, and the subtraction is truncated to int. Example: a price of 50
						// at index 3 with 50 of a 250-point span gives 50 - (int)(50 * 50 / 250) =
						// 40.
						starFillPrice = GlobalVariables.fillStarPrices[newNumberOfStars] - (int)(pointsAlreadyCollectedForNextStar * GlobalVariables.fillStarPrices[newNumberOfStars] / (GlobalVariables.starValuesLevel1 [newNumberOfStars] - GlobalVariables.starValuesLevel1 [newNumberOfStars - 1]));
						// The step is sized so the partial fill takes about 60 steps at stepSpeed
						// 1. A leftover of 0 gives a zero step, and the loop below then does not
						// run at all.
						step = (pointsAlreadyCollectedForNextStar / 60f) * stepSpeed;
						while (tempCounter < pointsAlreadyCollectedForNextStar) 
							{
							// The fill rises from 0 toward leftover over span, 50 / 250 = 0.2 in
							// the example.
							LevelControler.Instance.levelFinishedStars [newNumberOfStars].fillAmount = tempCounter / (GlobalVariables.starValuesLevel1 [newNumberOfStars] - GlobalVariables.starValuesLevel1 [newNumberOfStars - 1]);
							tempCounter += step;
							yield return new WaitForSeconds (Time.deltaTime);
							}
						}
					else {pointsAlreadyCollectedForNextStar = 0f;}
					}
				}
				
				else 
				{
				// No new star: the meter animates inside the same star, from the old progress to
				// old progress plus score. The step is one sixtieth of the gap between the
				// threshold value and the current progress, times stepSpeed.
				step = ((GlobalVariables.starValuesLevel1 [oldNumberOfStars] - pointsAlreadyCollectedForNextStar) / 60f) * stepSpeed;
				// Offer price for topping up this star is the full price minus the share covered
				// by progress plus score. Example: price 40, progress 50, score 100 and span 200
				// give 40 - (int)(150 * 40 / 200) = 10.
				if (oldNumberOfStars > 0) {starFillPrice = GlobalVariables.fillStarPrices[oldNumberOfStars] - (int)((pointsAlreadyCollectedForNextStar + score) * GlobalVariables.fillStarPrices [oldNumberOfStars] / (GlobalVariables.starValuesLevel1 [oldNumberOfStars] - GlobalVariables.starValuesLevel1 [oldNumberOfStars - 1]));}
				else {starFillPrice = GlobalVariables.fillStarPrices[oldNumberOfStars] - (int)((pointsAlreadyCollectedForNextStar + score) * GlobalVariables.fillStarPrices [oldNumberOfStars] / GlobalVariables.starValuesLevel1 [oldNumberOfStars]);}
				// The counter starts at the old progress, so the fill picks up where the first
				// switch left it.
				float tempCounter = pointsAlreadyCollectedForNextStar;
				// Climbs until the counter passes progress plus score. In the example the fill
				// goes from 0.25 to about 0.75.
				while (pointsAlreadyCollectedForNextStar + score >= tempCounter || LevelControler.Instance.levelFinishedStars[oldNumberOfStars].fillAmount >= 1f) 
					{
					if (oldNumberOfStars > 0) 
						{
						LevelControler.Instance.levelFinishedStars [oldNumberOfStars].fillAmount = tempCounter / (GlobalVariables.starValuesLevel1[oldNumberOfStars] - GlobalVariables.starValuesLevel1[oldNumberOfStars - 1]);
						}
					else 
						{
						LevelControler.Instance.levelFinishedStars [oldNumberOfStars].fillAmount = tempCounter / GlobalVariables.starValuesLevel1[oldNumberOfStars];
						}
					tempCounter += step;
					yield return new WaitForSeconds (Time.deltaTime);
					}
				}
				
				// Score is added only after the animation, because every calculation above reads
				// levelPoints as the pre-run total.
				GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] += score;
				// The star count is stored only when it rose; otherwise the old count is written
				// back as it was.
				if (newNumberOfStars > oldNumberOfStars) 
				{
					GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] = newNumberOfStars;
					// Three stars is the bar for opening the next level in this world.
					if (newNumberOfStars >= 3) 
					{
					// Skipped on the world's last level, counted by the size of levelTypes for
					// this world, because no next index exists there.
					if (GlobalVariables.selectedLevel < GlobalVariables.levelTypes [GlobalVariables.selectedWorld].Count - 1) 
						{
						// -1 marks a locked level. It is set to 0, meaning open with no stars, and
						// worldLevelUnlock records the world and next-level indices. The unlock
						// event then passes one-based numbers: world + 1 and level + 2.
						if (GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel + 1] == -1) 
							{
							GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel + 1] = 0;
							GlobalVariables.worldLevelUnlock = GlobalVariables.selectedWorld.ToString() + "_0#" + (GlobalVariables.selectedLevel + 1).ToString() + "_1";
							GlobalVariables.globalVariables.LevelUnlockedFlurryEvent ("LevelUnlocked", (GlobalVariables.selectedWorld + 1).ToString(), (GlobalVariables.selectedLevel + 2).ToString());
							}
						}
					
					// Called after the new star count is stored and before totalPlayerStars is
					// compared below.
					SetNewTotalNumberOfStars ();	
					// The first world whose first level is still -1 is the next locked world. If
					// the value stays -1, no world is still locked.
					int nextWorldIndex = -1;
					// Check if next world is unlocked.
					for (int i = 0; i < GlobalVariables.levelStars.Length; i++) 
						{
						if (GlobalVariables.levelStars [i] [0] == -1) 
							{
							nextWorldIndex = i;
							break;
							}
						}
					if (nextWorldIndex != -1) 
						{
						// That world opens once totalPlayerStars reaches its entry in
						// worldRequirements. Its first level is set to 0, worldLevelUnlock records
						// it, and an event is reported with world number + 1 and level 1.
						if (GlobalVariables.totalPlayerStars >= GlobalVariables.worldRequirements [nextWorldIndex]) 
							{
							GlobalVariables.levelStars [nextWorldIndex] [0] = 0;
							GlobalVariables.worldLevelUnlock = nextWorldIndex.ToString() + "_1#0_1";
							GlobalVariables.globalVariables.LevelUnlockedFlurryEvent ("LevelUnlocked", (nextWorldIndex + 1).ToString(), "1");
							}
						}
				
					}
				
					else 
					{
					// Fewer than three stars: no next-level unlock, but the new stars can still
					// reach the next world's requirement, so the same world check runs.
					SetNewTotalNumberOfStars ();
					int nextWorldIndex = -1;
					for (int i = 0; i < GlobalVariables.levelStars.Length; i++) 
						{
						if (GlobalVariables.levelStars [i] [0] == -1) 
							{
							nextWorldIndex = i;
							break;
							}
						}
					if (nextWorldIndex != -1) 
						{
						if (GlobalVariables.totalPlayerStars >= GlobalVariables.worldRequirements [nextWorldIndex]) 
							{
							GlobalVariables.levelStars [nextWorldIndex] [0] = 0;
							GlobalVariables.worldLevelUnlock = nextWorldIndex.ToString() + "_1#0_1";
							GlobalVariables.globalVariables.LevelUnlockedFlurryEvent ("LevelUnlocked", (nextWorldIndex + 1).ToString(), "1");
							}
						}
					}
				}
				
				else 
				{
				// No star gained: the saved count is rewritten unchanged.
				GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] = oldNumberOfStars;
				}
				// Points and stars are persisted once per run here, whichever branch ran.
				GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs ();
				break;
				}
				
			// Same animation and saving as difficulty 0, using starValuesLevel2. The unlocks here
			// update GlobalVariables without reporting the unlock events.
			case 1: 
				{
				
				if (newNumberOfStars > oldNumberOfStars) 
				{
				int startLoopCounter = (oldNumberOfStars - 1);		
				// Same pass scheme as difficulty 0. Going from 0 to 2 stars gives three passes:
				// stars 0 and 1 fill, and pass 3 handles the partial star.
				for (int i = 1; i <= newNumberOfStars - oldNumberOfStars + 1; i++) 
					{
					if (i < newNumberOfStars - oldNumberOfStars + 1) 
						{
						if (oldNumberOfStars > 0)
							{
							step = ((GlobalVariables.starValuesLevel2 [startLoopCounter + i] - pointsAlreadyCollectedForNextStar) / 60f) * stepSpeed;
							while (GlobalVariables.starValuesLevel2 [startLoopCounter + i] >= pointsAlreadyCollectedForNextStar) 
								{
								LevelControler.Instance.levelFinishedStars [oldNumberOfStars + i - 1].fillAmount = (pointsAlreadyCollectedForNextStar) / (GlobalVariables.starValuesLevel2 [startLoopCounter + i] - GlobalVariables.starValuesLevel2 [startLoopCounter + i - 1]);
								pointsAlreadyCollectedForNextStar += step;
								yield return new WaitForSeconds (Time.deltaTime);
								}
							LevelControler.Instance.levelFinishedStars [oldNumberOfStars + i - 1].fillAmount = 1f;
							LevelControler.Instance.levelStarFinishParticles [oldNumberOfStars + i - 1].SetActive (true);
							LevelControler.Instance.levelFinishedStars [oldNumberOfStars + i - 1].color = Color.white;
							SoundManager.Instance.Play_WinStar ();
							}
						else
							{
							step = ((GlobalVariables.starValuesLevel2 [oldNumberOfStars] - pointsAlreadyCollectedForNextStar) / 60f) * stepSpeed;
							while (GlobalVariables.starValuesLevel2 [oldNumberOfStars] >= pointsAlreadyCollectedForNextStar) 
								{
								LevelControler.Instance.levelFinishedStars [oldNumberOfStars + i - 1].fillAmount = (pointsAlreadyCollectedForNextStar) / GlobalVariables.starValuesLevel2 [oldNumberOfStars];
								pointsAlreadyCollectedForNextStar += step;
								yield return new WaitForSeconds (Time.deltaTime);
								}
							LevelControler.Instance.levelFinishedStars [oldNumberOfStars + i - 1].fillAmount = 1f;
							LevelControler.Instance.levelStarFinishParticles [oldNumberOfStars + i - 1].SetActive (true);
							LevelControler.Instance.levelFinishedStars [oldNumberOfStars + i - 1].color = Color.white;
							SoundManager. Instance.Play_WinStar ();
							}
							pointsAlreadyCollectedForNextStar = 0f;
						}
					else if (newNumberOfStars < 5)
						{
						// Leftover into the next star, read before levelPoints gets the score.
						// Example: 400 stored + 120 score - 500 threshold = 20.
						pointsAlreadyCollectedForNextStar = GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] + score - GlobalVariables.starValuesLevel2 [newNumberOfStars - 1];	
						float tempCounter = 0f;
						// With the leftover of 20 on a 300-point span and a price of 60, the offer
						// is 60 - (int)(20 * 60 / 300) = 56.
						starFillPrice = GlobalVariables.fillStarPrices[newNumberOfStars] - (int)(pointsAlreadyCollectedForNextStar * GlobalVariables.fillStarPrices[newNumberOfStars] / (GlobalVariables.starValuesLevel2 [newNumberOfStars] - GlobalVariables.starValuesLevel2 [newNumberOfStars - 1]));
						step = (pointsAlreadyCollectedForNextStar / 60f) * stepSpeed;
						while (tempCounter < pointsAlreadyCollectedForNextStar) 
							{
							LevelControler.Instance.levelFinishedStars [newNumberOfStars].fillAmount = tempCounter / (GlobalVariables.starValuesLevel2 [newNumberOfStars] - GlobalVariables.starValuesLevel2 [newNumberOfStars - 1]);
							tempCounter += step;
							yield return new WaitForSeconds (Time.deltaTime);
							}
						}
					else {pointsAlreadyCollectedForNextStar = 0f;}
					}
				}
				
				else 
				{
				// Animation inside the current star against starValuesLevel2 when no new star was
				// earned.
				step = ((GlobalVariables.starValuesLevel2 [oldNumberOfStars] - pointsAlreadyCollectedForNextStar) / 60f) * stepSpeed;
				if (oldNumberOfStars > 0) {starFillPrice = GlobalVariables.fillStarPrices[oldNumberOfStars] - (int)((pointsAlreadyCollectedForNextStar + score) * GlobalVariables.fillStarPrices [oldNumberOfStars] / (GlobalVariables.starValuesLevel2 [oldNumberOfStars] - GlobalVariables.starValuesLevel2 [oldNumberOfStars - 1]));}
				else {starFillPrice = GlobalVariables.fillStarPrices[oldNumberOfStars] - (int)((pointsAlreadyCollectedForNextStar + score) * GlobalVariables.fillStarPrices [oldNumberOfStars] / GlobalVariables.starValuesLevel2 [oldNumberOfStars]);}
				float tempCounter = pointsAlreadyCollectedForNextStar;
				while (pointsAlreadyCollectedForNextStar + score >= tempCounter || LevelControler.Instance.levelFinishedStars[oldNumberOfStars].fillAmount >= 1f) 
					{
					if (oldNumberOfStars > 0) 
						{
						LevelControler.Instance.levelFinishedStars [oldNumberOfStars].fillAmount = tempCounter / (GlobalVariables.starValuesLevel2[oldNumberOfStars] - GlobalVariables.starValuesLevel2[oldNumberOfStars - 1]);
						}
					else 
						{
						LevelControler.Instance.levelFinishedStars [oldNumberOfStars].fillAmount = tempCounter / GlobalVariables.starValuesLevel2[oldNumberOfStars];
						}
					tempCounter += step;
					yield return new WaitForSeconds (Time.deltaTime);
					}
				}
				
				// Commits the score once the difficulty-1 animation has finished.
				GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] += score;
				if (newNumberOfStars > oldNumberOfStars) 
				{
					GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] = newNumberOfStars;
					if (newNumberOfStars >= 3) 
					{
					if (GlobalVariables.selectedLevel < GlobalVariables.levelTypes [GlobalVariables.selectedWorld].Count - 1) 
						{
						if (GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel + 1] == -1) 
							{
							GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel + 1] = 0;
							GlobalVariables.worldLevelUnlock = GlobalVariables.selectedWorld.ToString() + "_0#" + (GlobalVariables.selectedLevel + 1).ToString() + "_1";
							}
						}
					
					SetNewTotalNumberOfStars ();	
					int nextWorldIndex = -1;
					// Check if next world is unlocked.
					for (int i = 0; i < GlobalVariables.levelStars.Length; i++) 
						{
						if (GlobalVariables.levelStars [i] [0] == -1) 
							{
							nextWorldIndex = i;
							break;
							}
						}
					if (nextWorldIndex != -1) 
						{
						if (GlobalVariables.totalPlayerStars >= GlobalVariables.worldRequirements [nextWorldIndex]) 
							{
							GlobalVariables.levelStars [nextWorldIndex] [0] = 0;
							GlobalVariables.worldLevelUnlock = nextWorldIndex.ToString() + "_1#0_1";
							}
						}
				
					}
				
					else 
					{
					// Below three stars only the next-world check runs.
					SetNewTotalNumberOfStars ();
					int nextWorldIndex = -1;
					for (int i = 0; i < GlobalVariables.levelStars.Length; i++) 
						{
						if (GlobalVariables.levelStars [i] [0] == -1) 
							{
							nextWorldIndex = i;
							break;
							}
						}
					if (nextWorldIndex != -1) 
						{
						if (GlobalVariables.totalPlayerStars >= GlobalVariables.worldRequirements [nextWorldIndex]) 
							{
							GlobalVariables.levelStars [nextWorldIndex] [0] = 0;
							GlobalVariables.worldLevelUnlock = nextWorldIndex.ToString() + "_1#0_1";
							}
						}
					}
				}
				
				else 
				{
				GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] = oldNumberOfStars;
				}
				// Persists the difficulty-1 points and stars.
				GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs ();
				break;
				}
			
			// Same animation and saving as difficulty 0, using starValuesLevel3, with no unlock
			// events reported.
			case 2: 
				{
				
				if (newNumberOfStars > oldNumberOfStars) 
				{
				int startLoopCounter = (oldNumberOfStars - 1);		
				for (int i = 1; i <= newNumberOfStars - oldNumberOfStars + 1; i++) 
					{
					if (i < newNumberOfStars - oldNumberOfStars + 1) 
						{
						if (oldNumberOfStars > 0)
							{
							// Step is one sixtieth of the threshold-to-progress gap, times
							// stepSpeed, as for the other difficulties.
							step = ((GlobalVariables.starValuesLevel3 [startLoopCounter + i] - pointsAlreadyCollectedForNextStar) / 60f) * stepSpeed;
							while (GlobalVariables.starValuesLevel3 [startLoopCounter + i] >= pointsAlreadyCollectedForNextStar) 
								{
								LevelControler.Instance.levelFinishedStars [oldNumberOfStars + i - 1].fillAmount = (pointsAlreadyCollectedForNextStar) / (GlobalVariables.starValuesLevel3 [startLoopCounter + i] - GlobalVariables.starValuesLevel3 [startLoopCounter + i - 1]);
								pointsAlreadyCollectedForNextStar += step;
								yield return new WaitForSeconds (Time.deltaTime);
								}
							LevelControler.Instance.levelFinishedStars [oldNumberOfStars + i - 1].fillAmount = 1f;
							LevelControler.Instance.levelStarFinishParticles [oldNumberOfStars + i - 1].SetActive (true);
							LevelControler.Instance.levelFinishedStars [oldNumberOfStars + i - 1].color = Color.white;
							SoundManager.Instance.Play_WinStar ();
							}
						else
							{
							step = ((GlobalVariables.starValuesLevel3 [oldNumberOfStars] - pointsAlreadyCollectedForNextStar) / 60f) * stepSpeed;
							while (GlobalVariables.starValuesLevel3 [oldNumberOfStars] >= pointsAlreadyCollectedForNextStar) 
								{
								LevelControler.Instance.levelFinishedStars [oldNumberOfStars + i - 1].fillAmount = (pointsAlreadyCollectedForNextStar) / GlobalVariables.starValuesLevel3 [oldNumberOfStars];
								pointsAlreadyCollectedForNextStar += step;
								yield return new WaitForSeconds (Time.deltaTime);
								}
							LevelControler.Instance.levelFinishedStars [oldNumberOfStars + i - 1].fillAmount = 1f;
							LevelControler.Instance.levelStarFinishParticles [oldNumberOfStars + i - 1].SetActive (true);
							LevelControler.Instance.levelFinishedStars [oldNumberOfStars + i - 1].color = Color.white;
							SoundManager.Instance.Play_WinStar ();
							}
							pointsAlreadyCollectedForNextStar = 0f;
						}
					else if (newNumberOfStars < 5)
						{
						// Leftover past the last reached starValuesLevel3 threshold, using the
						// pre-run levelPoints plus score.
						pointsAlreadyCollectedForNextStar = GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] + score - GlobalVariables.starValuesLevel3 [newNumberOfStars - 1];	
						float tempCounter = 0f;
						// Offer price falls with the share of the next star already filled; for a
						// full price of 30 and half a span filled it is 30 - 15 = 15.
						starFillPrice = GlobalVariables.fillStarPrices[newNumberOfStars] - (int)(pointsAlreadyCollectedForNextStar * GlobalVariables.fillStarPrices[newNumberOfStars] / (GlobalVariables.starValuesLevel3 [newNumberOfStars] - GlobalVariables.starValuesLevel3 [newNumberOfStars - 1]));
						step = (pointsAlreadyCollectedForNextStar / 60f) * stepSpeed;
						while (tempCounter < pointsAlreadyCollectedForNextStar) 
							{
							LevelControler.Instance.levelFinishedStars [newNumberOfStars].fillAmount = tempCounter / (GlobalVariables.starValuesLevel3 [newNumberOfStars] - GlobalVariables.starValuesLevel3 [newNumberOfStars - 1]);
							tempCounter += step;
							yield return new WaitForSeconds (Time.deltaTime);
							}
						}
					else {pointsAlreadyCollectedForNextStar = 0f;}
					}
				}
				
				else 
				{
				// Animation inside the current star against starValuesLevel3 when no new star was
				// earned.
				step = ((GlobalVariables.starValuesLevel3 [oldNumberOfStars] - pointsAlreadyCollectedForNextStar) / 60f) * stepSpeed;
				if (oldNumberOfStars > 0) {starFillPrice = GlobalVariables.fillStarPrices[oldNumberOfStars] - (int)((pointsAlreadyCollectedForNextStar + score) * GlobalVariables.fillStarPrices [oldNumberOfStars] / (GlobalVariables.starValuesLevel3 [oldNumberOfStars] - GlobalVariables.starValuesLevel3 [oldNumberOfStars - 1]));}
				else {starFillPrice = GlobalVariables.fillStarPrices[oldNumberOfStars] - (int)((pointsAlreadyCollectedForNextStar + score) * GlobalVariables.fillStarPrices [oldNumberOfStars] / GlobalVariables.starValuesLevel3 [oldNumberOfStars]);}
				float tempCounter = pointsAlreadyCollectedForNextStar;
				while (pointsAlreadyCollectedForNextStar + score >= tempCounter || LevelControler.Instance.levelFinishedStars[oldNumberOfStars].fillAmount >= 1f) 
					{
					if (oldNumberOfStars > 0) 
						{
						LevelControler.Instance.levelFinishedStars [oldNumberOfStars].fillAmount = tempCounter / (GlobalVariables.starValuesLevel3[oldNumberOfStars] - GlobalVariables.starValuesLevel3[oldNumberOfStars - 1]);
						}
					else 
						{
						LevelControler.Instance.levelFinishedStars [oldNumberOfStars].fillAmount = tempCounter / GlobalVariables.starValuesLevel3[oldNumberOfStars];
						}
					tempCounter += step;
					yield return new WaitForSeconds (Time.deltaTime);
					}
				}
				
				// Commits the score once the difficulty-2 animation has finished.
				GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] += score;
				if (newNumberOfStars > oldNumberOfStars) 
				{
					GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] = newNumberOfStars;
					if (newNumberOfStars >= 3) 
					{
					if (GlobalVariables.selectedLevel < GlobalVariables.levelTypes [GlobalVariables.selectedWorld].Count - 1) 
						{
						if (GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel + 1] == -1) 
							{
							GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel + 1] = 0;
							GlobalVariables.worldLevelUnlock = GlobalVariables.selectedWorld.ToString() + "_0#" + (GlobalVariables.selectedLevel + 1).ToString() + "_1";
							}
						}
					
					SetNewTotalNumberOfStars ();	
					int nextWorldIndex = -1;
					// Check if next world is unlocked.
					for (int i = 0; i < GlobalVariables.levelStars.Length; i++) 
						{
						if (GlobalVariables.levelStars [i] [0] == -1) 
							{
							nextWorldIndex = i;
							break;
							}
						}
					if (nextWorldIndex != -1) 
						{
						if (GlobalVariables.totalPlayerStars >= GlobalVariables.worldRequirements [nextWorldIndex]) 
							{
							GlobalVariables.levelStars [nextWorldIndex] [0] = 0;
							GlobalVariables.worldLevelUnlock = nextWorldIndex.ToString() + "_1#0_1";
							}
						}
				
					}
				
					else 
					{
					// Below three stars only the next-world check runs.
					SetNewTotalNumberOfStars ();
					int nextWorldIndex = -1;
					for (int i = 0; i < GlobalVariables.levelStars.Length; i++) 
						{
						if (GlobalVariables.levelStars [i] [0] == -1) 
							{
							nextWorldIndex = i;
							break;
							}
						}
					if (nextWorldIndex != -1) 
						{
						if (GlobalVariables.totalPlayerStars >= GlobalVariables.worldRequirements [nextWorldIndex]) 
							{
							GlobalVariables.levelStars [nextWorldIndex] [0] = 0;
							GlobalVariables.worldLevelUnlock = nextWorldIndex.ToString() + "_1#0_1";
							}
						}
					}
				}
				
				else 
				{
				GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] = oldNumberOfStars;
				}
				// Persists the difficulty-2 points and stars.
				GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs ();
				break;
				}
						
			// Same animation and saving as difficulty 0, using starValuesLevel4, with no unlock
			// events reported.
			case 3: 
				{
				if (newNumberOfStars > oldNumberOfStars) 
				{
				int startLoopCounter = (oldNumberOfStars - 1);		
				for (int i = 1; i <= newNumberOfStars - oldNumberOfStars + 1; i++) 
					{
					if (i < newNumberOfStars - oldNumberOfStars + 1) 
						{
						if (oldNumberOfStars > 0)
							{
							// Step is one sixtieth of the threshold-to-progress gap, times
							// stepSpeed.
							step = ((GlobalVariables.starValuesLevel4 [startLoopCounter + i] - pointsAlreadyCollectedForNextStar) / 60f) * stepSpeed;
							while (GlobalVariables.starValuesLevel4 [startLoopCounter + i] >= pointsAlreadyCollectedForNextStar) 
								{
								LevelControler.Instance.levelFinishedStars [oldNumberOfStars + i - 1].fillAmount = (pointsAlreadyCollectedForNextStar) / (GlobalVariables.starValuesLevel4 [startLoopCounter + i] - GlobalVariables.starValuesLevel4 [startLoopCounter + i - 1]);
								pointsAlreadyCollectedForNextStar += step;
								yield return new WaitForSeconds (Time.deltaTime);
								}
							LevelControler.Instance.levelFinishedStars [oldNumberOfStars + i - 1].fillAmount = 1f;
							LevelControler.Instance.levelStarFinishParticles [oldNumberOfStars + i - 1].SetActive (true);
							LevelControler.Instance.levelFinishedStars [oldNumberOfStars + i - 1].color = Color.white;
							SoundManager.Instance.Play_WinStar ();
							}
						else
							{
							step = ((GlobalVariables.starValuesLevel4 [oldNumberOfStars] - pointsAlreadyCollectedForNextStar) / 60f) * stepSpeed;
							while (GlobalVariables.starValuesLevel4 [oldNumberOfStars] >= pointsAlreadyCollectedForNextStar) 
								{
								LevelControler.Instance.levelFinishedStars [oldNumberOfStars + i - 1].fillAmount = (pointsAlreadyCollectedForNextStar) / GlobalVariables.starValuesLevel4 [oldNumberOfStars];
								pointsAlreadyCollectedForNextStar += step;
								yield return new WaitForSeconds (Time.deltaTime);
								}
							LevelControler.Instance.levelFinishedStars [oldNumberOfStars + i - 1].fillAmount = 1f;
							LevelControler.Instance.levelStarFinishParticles [oldNumberOfStars + i - 1].SetActive (true);
							LevelControler.Instance.levelFinishedStars [oldNumberOfStars + i - 1].color = Color.white;
							SoundManager.Instance.Play_WinStar ();
							}
							pointsAlreadyCollectedForNextStar = 0f;
						}
					else if (newNumberOfStars < 5)
						{
						// Leftover past the last reached starValuesLevel4 threshold, using the
						// pre-run levelPoints plus score.
						pointsAlreadyCollectedForNextStar = GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] + score - GlobalVariables.starValuesLevel4 [newNumberOfStars - 1];	
						float tempCounter = 0f;
						// Offer price for the partly filled star, reduced by the filled share and
						// truncated to int.
						starFillPrice = GlobalVariables.fillStarPrices[newNumberOfStars] - (int)(pointsAlreadyCollectedForNextStar * GlobalVariables.fillStarPrices[newNumberOfStars] / (GlobalVariables.starValuesLevel4 [newNumberOfStars] - GlobalVariables.starValuesLevel4 [newNumberOfStars - 1]));
						step = (pointsAlreadyCollectedForNextStar / 60f) * stepSpeed;
						while (tempCounter < pointsAlreadyCollectedForNextStar) 
							{
							LevelControler.Instance.levelFinishedStars [newNumberOfStars].fillAmount = tempCounter / (GlobalVariables.starValuesLevel4 [newNumberOfStars] - GlobalVariables.starValuesLevel4 [newNumberOfStars - 1]);
							tempCounter += step;
							yield return new WaitForSeconds (Time.deltaTime);
							}
						}
					else {pointsAlreadyCollectedForNextStar = 0f;}
					}
				}
				
				else 
				{
				// Animation inside the current star against starValuesLevel4 when no new star was
				// earned.
				step = ((GlobalVariables.starValuesLevel4 [oldNumberOfStars] - pointsAlreadyCollectedForNextStar) / 60f) * stepSpeed;
				if (oldNumberOfStars > 0) {starFillPrice = GlobalVariables.fillStarPrices[oldNumberOfStars] - (int)((pointsAlreadyCollectedForNextStar + score) * GlobalVariables.fillStarPrices [oldNumberOfStars] / (GlobalVariables.starValuesLevel4 [oldNumberOfStars] - GlobalVariables.starValuesLevel4 [oldNumberOfStars - 1]));}
				else {starFillPrice = GlobalVariables.fillStarPrices[oldNumberOfStars] - (int)((pointsAlreadyCollectedForNextStar + score) * GlobalVariables.fillStarPrices [oldNumberOfStars] / GlobalVariables.starValuesLevel4 [oldNumberOfStars]);}
				float tempCounter = pointsAlreadyCollectedForNextStar;
				while (pointsAlreadyCollectedForNextStar + score >= tempCounter || LevelControler.Instance.levelFinishedStars[oldNumberOfStars].fillAmount >= 1f) 
					{
					if (oldNumberOfStars > 0) 
						{
						LevelControler.Instance.levelFinishedStars [oldNumberOfStars].fillAmount = tempCounter / (GlobalVariables.starValuesLevel4[oldNumberOfStars] - GlobalVariables.starValuesLevel4[oldNumberOfStars - 1]);
						}
					else 
						{
						LevelControler.Instance.levelFinishedStars [oldNumberOfStars].fillAmount = tempCounter / GlobalVariables.starValuesLevel4[oldNumberOfStars];
						}
					tempCounter += step;
					yield return new WaitForSeconds (Time.deltaTime);
					}
				}
				
				// Commits the score once the difficulty-3 animation has finished.
				GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] += score;
				if (newNumberOfStars > oldNumberOfStars) 
				{
					GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] = newNumberOfStars;
					if (newNumberOfStars >= 3) 
					{
					if (GlobalVariables.selectedLevel < GlobalVariables.levelTypes [GlobalVariables.selectedWorld].Count - 1) 
						{
						if (GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel + 1] == -1) 
							{
							GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel + 1] = 0;
							GlobalVariables.worldLevelUnlock = GlobalVariables.selectedWorld.ToString() + "_0#" + (GlobalVariables.selectedLevel + 1).ToString() + "_1";
							}
						}
					
					SetNewTotalNumberOfStars ();	
					int nextWorldIndex = -1;
					// Check if next world is unlocked.
					for (int i = 0; i < GlobalVariables.levelStars.Length; i++) 
						{
						if (GlobalVariables.levelStars [i] [0] == -1) 
							{
							nextWorldIndex = i;
							break;
							}
						}
					if (nextWorldIndex != -1) 
						{
						if (GlobalVariables.totalPlayerStars >= GlobalVariables.worldRequirements [nextWorldIndex]) 
							{
							GlobalVariables.levelStars [nextWorldIndex] [0] = 0;
							GlobalVariables.worldLevelUnlock = nextWorldIndex.ToString() + "_1#0_1";
							}
						}
				
					}
				
					else 
					{
					// Below three stars only the next-world check runs.
					SetNewTotalNumberOfStars ();
					int nextWorldIndex = -1;
					for (int i = 0; i < GlobalVariables.levelStars.Length; i++) 
						{
						if (GlobalVariables.levelStars [i] [0] == -1) 
							{
							nextWorldIndex = i;
							break;
							}
						}
					if (nextWorldIndex != -1) 
						{
						if (GlobalVariables.totalPlayerStars >= GlobalVariables.worldRequirements [nextWorldIndex]) 
							{
							GlobalVariables.levelStars [nextWorldIndex] [0] = 0;
							GlobalVariables.worldLevelUnlock = nextWorldIndex.ToString() + "_1#0_1";
							}
						}
					}
				}
				
				else 
				{
				GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] = oldNumberOfStars;
				}
				// Persists the difficulty-3 points and stars.
				GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs ();
				break;
				}
						
			// Same animation and saving as difficulty 0, using starValuesLevel5, with no unlock
			// events reported.
			case 4: 
				{
				if (newNumberOfStars > oldNumberOfStars) 
				{
				int startLoopCounter = (oldNumberOfStars - 1);		
				for (int i = 1; i <= newNumberOfStars - oldNumberOfStars + 1; i++) 
					{
					if (i < newNumberOfStars - oldNumberOfStars + 1) 
						{
						if (oldNumberOfStars > 0)
							{
							// Step is one sixtieth of the threshold-to-progress gap, times
							// stepSpeed.
							step = ((GlobalVariables.starValuesLevel5 [startLoopCounter + i] - pointsAlreadyCollectedForNextStar) / 60f) * stepSpeed;
							while (GlobalVariables.starValuesLevel5 [startLoopCounter + i] >= pointsAlreadyCollectedForNextStar) 
								{
								LevelControler.Instance.levelFinishedStars [oldNumberOfStars + i - 1].fillAmount = (pointsAlreadyCollectedForNextStar) / (GlobalVariables.starValuesLevel5 [startLoopCounter + i] - GlobalVariables.starValuesLevel5 [startLoopCounter + i - 1]);
								pointsAlreadyCollectedForNextStar += step;
								yield return new WaitForSeconds (Time.deltaTime);
								}
							LevelControler.Instance.levelFinishedStars [oldNumberOfStars + i - 1].fillAmount = 1f;
							LevelControler.Instance.levelStarFinishParticles [oldNumberOfStars + i - 1].SetActive (true);
							LevelControler.Instance.levelFinishedStars [oldNumberOfStars + i - 1].color = Color.white;
							SoundManager.Instance.Play_WinStar ();
							}
						else
							{
							step = ((GlobalVariables.starValuesLevel5 [oldNumberOfStars] - pointsAlreadyCollectedForNextStar) / 60f) * stepSpeed;
							while (GlobalVariables.starValuesLevel5 [oldNumberOfStars] >= pointsAlreadyCollectedForNextStar) 
								{
								LevelControler.Instance.levelFinishedStars [oldNumberOfStars + i - 1].fillAmount = (pointsAlreadyCollectedForNextStar) / GlobalVariables.starValuesLevel5 [oldNumberOfStars];
								pointsAlreadyCollectedForNextStar += step;
								yield return new WaitForSeconds (Time.deltaTime);
								}
							LevelControler.Instance.levelFinishedStars [oldNumberOfStars + i - 1].fillAmount = 1f;
							LevelControler.Instance.levelStarFinishParticles [oldNumberOfStars + i - 1].SetActive (true);
							LevelControler.Instance.levelFinishedStars [oldNumberOfStars + i - 1].color = Color.white;
							SoundManager.Instance.Play_WinStar ();
							}
							pointsAlreadyCollectedForNextStar = 0f;
						}
					else if (newNumberOfStars < 5)
						{
						// Leftover past the last reached starValuesLevel5 threshold, using the
						// pre-run levelPoints plus score.
						pointsAlreadyCollectedForNextStar = GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] + score - GlobalVariables.starValuesLevel5 [newNumberOfStars - 1];	
						float tempCounter = 0f;
						// Offer price for the partly filled star, reduced by the filled share and
						// truncated to int.
						starFillPrice = GlobalVariables.fillStarPrices[newNumberOfStars] - (int)(pointsAlreadyCollectedForNextStar * GlobalVariables.fillStarPrices[newNumberOfStars] / (GlobalVariables.starValuesLevel5 [newNumberOfStars] - GlobalVariables.starValuesLevel5 [newNumberOfStars - 1]));
						step = (pointsAlreadyCollectedForNextStar / 60f) * stepSpeed;
						while (tempCounter < pointsAlreadyCollectedForNextStar) 
							{
							LevelControler.Instance.levelFinishedStars [newNumberOfStars].fillAmount = tempCounter / (GlobalVariables.starValuesLevel5 [newNumberOfStars] - GlobalVariables.starValuesLevel5 [newNumberOfStars - 1]);
							tempCounter += step;
							yield return new WaitForSeconds (Time.deltaTime);
							}
						}
					else {pointsAlreadyCollectedForNextStar = 0f;}
					}
				}
				
				else 
				{
				// Animation inside the current star against starValuesLevel5 when no new star was
				// earned.
				step = ((GlobalVariables.starValuesLevel5 [oldNumberOfStars] - pointsAlreadyCollectedForNextStar) / 60f) * stepSpeed;
				if (oldNumberOfStars > 0) {starFillPrice = GlobalVariables.fillStarPrices[oldNumberOfStars] - (int)((pointsAlreadyCollectedForNextStar + score) * GlobalVariables.fillStarPrices [oldNumberOfStars] / (GlobalVariables.starValuesLevel5 [oldNumberOfStars] - GlobalVariables.starValuesLevel5 [oldNumberOfStars - 1]));}
				else {starFillPrice = GlobalVariables.fillStarPrices[oldNumberOfStars] - (int)((pointsAlreadyCollectedForNextStar + score) * GlobalVariables.fillStarPrices [oldNumberOfStars] / GlobalVariables.starValuesLevel5 [oldNumberOfStars]);}
				float tempCounter = pointsAlreadyCollectedForNextStar;
				while (pointsAlreadyCollectedForNextStar + score >= tempCounter || LevelControler.Instance.levelFinishedStars[oldNumberOfStars].fillAmount >= 1f) 
					{
					if (oldNumberOfStars > 0) 
						{
						LevelControler.Instance.levelFinishedStars [oldNumberOfStars].fillAmount = tempCounter / (GlobalVariables.starValuesLevel5[oldNumberOfStars] - GlobalVariables.starValuesLevel5[oldNumberOfStars - 1]);
						}
					else 
						{
						LevelControler.Instance.levelFinishedStars [oldNumberOfStars].fillAmount = tempCounter / GlobalVariables.starValuesLevel5[oldNumberOfStars];
						}
					tempCounter += step;
					yield return new WaitForSeconds (Time.deltaTime);
					}
				}
				
				// Commits the score once the difficulty-4 animation has finished.
				GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] += score;
				if (newNumberOfStars > oldNumberOfStars) 
				{
					GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] = newNumberOfStars;
					if (newNumberOfStars >= 3) 
					{
					if (GlobalVariables.selectedLevel < GlobalVariables.levelTypes [GlobalVariables.selectedWorld].Count - 1) 
						{
						if (GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel + 1] == -1) 
							{
							GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel + 1] = 0;
							GlobalVariables.worldLevelUnlock = GlobalVariables.selectedWorld.ToString() + "_0#" + (GlobalVariables.selectedLevel + 1).ToString() + "_1";
							}
						}
					
					SetNewTotalNumberOfStars ();	
					int nextWorldIndex = -1;
					// Check if next world is unlocked.
					for (int i = 0; i < GlobalVariables.levelStars.Length; i++) 
						{
						if (GlobalVariables.levelStars [i] [0] == -1) 
							{
							nextWorldIndex = i;
							break;
							}
						}
					if (nextWorldIndex != -1) 
						{
						if (GlobalVariables.totalPlayerStars >= GlobalVariables.worldRequirements [nextWorldIndex]) 
							{
							GlobalVariables.levelStars [nextWorldIndex] [0] = 0;
							GlobalVariables.worldLevelUnlock = nextWorldIndex.ToString() + "_1#0_1";
							}
						}
				
					}
				
					else 
					{
					// Below three stars only the next-world check runs.
					SetNewTotalNumberOfStars ();
					int nextWorldIndex = -1;
					for (int i = 0; i < GlobalVariables.levelStars.Length; i++) 
						{
						if (GlobalVariables.levelStars [i] [0] == -1) 
							{
							nextWorldIndex = i;
							break;
							}
						}
					if (nextWorldIndex != -1) 
						{
						if (GlobalVariables.totalPlayerStars >= GlobalVariables.worldRequirements [nextWorldIndex]) 
							{
							GlobalVariables.levelStars [nextWorldIndex] [0] = 0;
							GlobalVariables.worldLevelUnlock = nextWorldIndex.ToString() + "_1#0_1";
							}
						}
					}
				}
				
				else 
				{
				GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] = oldNumberOfStars;
				}
				// Persists the difficulty-4 points and stars.
				GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs ();
				break;
				}
				
					}
				
				}
		
		// Story runs also record story progress. The event names the completed story file through
		// StoryManager's xmlName.
		if (gameMode == (int)GameMode.STORY)
		{
		GlobalVariables.globalVariables.FlurryEvent("StoryEvents", "XmlCompleted", StoryManager.Instance.xmlName);
		// A non-empty next location is appended, together with its xml name, to the paired lists
		// storyLocations and choiceXmlNames, and both are saved. Adding to both at once keeps
		// their entries at matching indices.
		if (StoryManager.Instance.nextStoryLocation != string.Empty)
			{
			GlobalVariables.storyLocations.Add(StoryManager.Instance.nextStoryLocation);
			GlobalVariables.choiceXmlNames.Add(StoryManager.Instance.nextStoryXml);
			GlobalVariables.globalVariables.SaveStoryLocationsAndXmls();
			}
		// Conditions are saved only when this story run produced new ones.
		if (StoryManager.Instance.listOfNewConditions.Count > 0)
			{
			GlobalVariables.globalVariables.SaveStoryConditions();
			}
		// Remembers this level as the last story level played, both in memory and in PlayerPrefs.
		GlobalVariables.lastPlayedStoryWorld = GlobalVariables.selectedWorld;
		GlobalVariables.lastPlayedStoryLevel = GlobalVariables.selectedLevel;
		PlayerPrefs.SetInt("LastPlayedStoryWorld", GlobalVariables.lastPlayedStoryWorld);
		PlayerPrefs.SetInt("LastPlayedStoryLevel", GlobalVariables.lastPlayedStoryLevel);
		PlayerPrefs.Save();
		}
		
		// Coins earned this run are added and saved in every mode, after the star data.
		GlobalVariables.coins += coinsCollected;
		PlayerPrefs.SetInt ("Coins", GlobalVariables.coins);
		PlayerPrefs.Save ();
		// The double-coins offer shows once its rewarded video answers ready (VideoRewardStatus).
		ZenvirixCMS.Instance.IsVideoRewardAvailable (int.Parse (ZenvirixCMS.doubleCoinsVideoReward));
		
		if (!GlobalVariables.oneLevelFinished) 
		{
		// Set on the first finished level; later runs leave it true.
		GlobalVariables.oneLevelFinished = true;
		}
		
		// Stops the coroutine by name, which affects only a coroutine started with that same
		// string, so the spelling must match exactly.
		StopCoroutine ("PLayHintButtonAnimation");
		// Reports the finished level with the selected language in upper case.
		GlobalVariables.globalVariables.FlurryEvent ("LevelCompletedOnLanguage", "Language", LanguageManager.selectedLanguage.ToUpper());
		
		// Without in-app purchases, the fill-star offer needs a positive price and enough coins.
		// With them, a positive price is enough. A price of 0 or less leaves the offer inactive.
		if (!GlobalVariables.hasInapps)
			{			
			// Example: a price of 40 with 35 coins keeps the offer hidden in this branch.
			if (starFillPrice > 0 && GlobalVariables.coins >= starFillPrice) 
				{
				LevelControler.Instance.fillStarInterfaceHolder.SetActive (true);
				LevelControler.Instance.levelFinishedFillStarPriceText.text = starFillPrice.ToString ();
				}
			}
		else if (starFillPrice > 0) 
			{
			LevelControler.Instance.fillStarInterfaceHolder.SetActive (true);
			LevelControler.Instance.levelFinishedFillStarPriceText.text = starFillPrice.ToString ();
			}
		if (gameMode == (int)GameMode.STORY)
			{
			// Story mode shows continue and then home, 0.4 seconds apart, moved to fixed x
			// positions, with no replay button.
			LevelControler.Instance.finishContinueButton.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (48.1f, LevelControler.Instance.finishContinueButton.GetComponent<RectTransform> ().anchoredPosition.y);
			LevelControler.Instance.finishContinueButton.SetActive (true);
			yield return new WaitForSeconds (0.4f);
			LevelControler.Instance.finishHomeButton.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-92.8f, LevelControler.Instance.finishHomeButton.GetComponent<RectTransform> ().anchoredPosition.y);
			LevelControler.Instance.finishHomeButton.SetActive (true);
			}
		else
		if ((newNumberOfStars >= 3 || oldNumberOfStars >= 3) && GlobalVariables.selectedLevel < GlobalVariables.levelTypes [GlobalVariables.selectedWorld].Count - 1
		    ||
		    (newNumberOfStars >= 3 || oldNumberOfStars >= 3) && (GlobalVariables.selectedLevel == GlobalVariables.levelTypes [GlobalVariables.selectedWorld].Count - 1 
			&& 
			GlobalVariables.selectedWorld + 1 < GlobalVariables.levelTypes.Length 
			&& 
			GlobalVariables.totalPlayerStars >= GlobalVariables.worldRequirements[GlobalVariables.selectedWorld + 1]))
			{	
			// Continue needs at least three stars here, and either another level follows in this
			// world, or this is the last level and the next world exists with enough total stars.
			// Because && binds tighter than ||, both halves require the three stars. Continue,
			// home and replay then appear in turn, 0.4 seconds apart.
			LevelControler.Instance.finishContinueButton.SetActive (true);
			yield return new WaitForSeconds (0.4f);
			LevelControler.Instance.finishHomeButton.SetActive (true);
			yield return new WaitForSeconds (0.4f);
			LevelControler.Instance.finishReplayButton.SetActive (true);
			}
		else
			{
			// No way forward: only home and replay appear, placed at x 60 and -60.
			LevelControler.Instance.finishHomeButton.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (60f, LevelControler.Instance.finishHomeButton.GetComponent<RectTransform> ().anchoredPosition.y);
			LevelControler.Instance.finishHomeButton.SetActive (true);
			yield return new WaitForSeconds (0.4f);
			LevelControler.Instance.finishReplayButton.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-60f, LevelControler.Instance.finishReplayButton.GetComponent<RectTransform> ().anchoredPosition.y);
			LevelControler.Instance.finishReplayButton.SetActive (true);
			}
		
		// Runs in every mode, not only story, and saves the flag to PlayerPrefs the first time.
		if (!GlobalVariables.firstStoryCompleted) 
		{
		GlobalVariables.firstStoryCompleted = true;
		PlayerPrefs.SetInt ("FirstStoryCompleted", 1);
		PlayerPrefs.Save ();
		}
		
    }
}
