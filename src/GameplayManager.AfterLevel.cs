/*
 * Handles what happens after a level ends: spending coins on an extra star, re-placing UI markers
 * over scene points, reading and raising the stored difficulty of each level, switching ambient
 * sounds, and leaving for the menu, a replay or the next level. Almost all state is shared through
 * GlobalVariables arrays indexed by selectedWorld and selectedLevel, and through the UI references
 * on LevelControler.Instance. FillStarClicked starts the FillStar coroutine, which changes stars,
 * points, coins and unlocks together and then animates the star. The difficultiesByLevels array is
 * loaded by the two getters and reused by the setter, so a getter must run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public partial class GameplayManager : MonoBehaviour {

    /// <summary>
    /// Entry point for the fill-star button. The coroutine only runs after the button is disabled
    /// and its departure animation is started, so a second tap cannot start it twice.
    /// </summary>
    public void FillStarClicked() {
        // Without the hasInapps flag the coin check is skipped and the coroutine starts at once.
        // Otherwise the price must be positive and covered by the coin balance; a zero price or
        // too few coins falls through to the shop.
        if (!GlobalVariables.hasInapps)
        {
            LevelControler.Instance.fillStarButton.enabled = false;
            LevelControler.Instance.fillStarInterfaceHolder.GetComponent<Animator>().Play("FillStarButtonDepart", 0, 0f);
            StartCoroutine("FillStar");
        }
        else if (starFillPrice > 0 && GlobalVariables.coins >= starFillPrice)
        {
            LevelControler.Instance.fillStarButton.enabled = false;
            LevelControler.Instance.fillStarInterfaceHolder.GetComponent<Animator>().Play("FillStarButtonDepart", 0, 0f);
            StartCoroutine("FillStar");
        }
        else {
            // Marks that the shop was opened from the level-finished screen, so
            // CloseShopLevelScene returns to the game-over panel instead of resuming play.
            toLevelFinishedPanel = true;
            menuManager.ShowMenu(LevelControler.Instance.shopPopup);
        }
    }

    /// <summary>
    /// Closes the shop and goes back to wherever it was opened from. The flag is not cleared here,
    /// so once set it keeps sending later shop closes to the game-over panel.
    /// </summary>
    public void CloseShopLevelScene() {
        if (toLevelFinishedPanel)
        {
            menuManager.CloseMenu(LevelControler.Instance.shopPopup);
            menuManager.ShowMenu(LevelControler.Instance.gameOverPanel);
        }
        else
        {
            UnpauseGame();
            menuManager.CloseMenu(LevelControler.Instance.shopPopup);
        }
    }

    /// <summary>
    /// Awards one extra star on the current level, saves coins and progress, unlocks the next level
    /// or world when the new totals allow it, and then animates the new star's fill from the old
    /// point total up to its threshold. starsCollectedForThisLevel is read before the increment, so
    /// it is both the index of the star being filled and the index into the star threshold tables.
    /// </summary>
    IEnumerator FillStar() {
        // Points shown inside the star being filled. In the zero-star branch they start at the raw
        // level points; in the other branch they start at the points above the previous threshold.
        float pointsAlreadyCollectedForNextStar = 0;
        // Both values are read before anything below changes them, because the animation needs the
        // totals from before the purchase.
        float pointsCollectedForThisLevel = GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel];
        int starsCollectedForThisLevel = GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel];
		// Fill increment per animation tick; each difficulty case below overwrites it.
		float step = 1;

        // Coins are deducted and saved at once, before any animation, so closing the app during
        // the animation still keeps the purchase.
        GlobalVariables.coins -= starFillPrice;
        PlayerPrefs.SetInt("Coins", GlobalVariables.coins);
        PlayerPrefs.Save();

        // Shows the floating minus-coins label. TextNumber gets the price, for example "-50" for a
        // price of 50.
        GameObject minusCoinsStarAnimationHolder = LevelControler.Instance.minusCoinsHolder.gameObject;
        minusCoinsStarAnimationHolder.SetActive(true);
        minusCoinsStarAnimationHolder.transform.Find("AnimationHolder/TextNumber").GetComponent<Text>().text = "-" + starFillPrice.ToString();
        minusCoinsStarAnimationHolder.transform.GetChild(0).GetComponent<Animator>().Play("-Coins", 0, 0f);

        //animacja minusiku na monetki
        SoundManager.Instance.Play_AddCoins();

        // The increment comes first; the unlock checks, the star counter text and the under-5
        // tests below all read the new count.
        GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel]++;
        // Sends two analytics events: the new star count, and the gameplay name looked up in
        // listOfGameplays by the current game mode.
        GlobalVariables.globalVariables.FlurryEvent("FillStarEvents", "StarFilled", GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel].ToString());
        GlobalVariables.globalVariables.FlurryEvent("FillStarEvents", "Gameplay", listOfGameplays[GlobalVariables.gameMode]);

        // Example: going from 2 to 3 stars shows "3/5".
        LevelControler.Instance.gameOverStarsCollectedText.text = GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel].ToString() + "/5";

        // -1 marks a locked level here. Reaching 3 stars opens the next level in the same world,
        // but only if one exists and it is still locked, so an already opened level keeps its
        // stars.
        if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] >= 3 &&
            GlobalVariables.selectedLevel < GlobalVariables.levelTypes[GlobalVariables.selectedWorld].Count - 1 &&
            GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel + 1] == -1)
        {
            // Setting 0 stars is what makes the level playable.
            GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel + 1] = 0;
            // Example: world 2, level 4 gives "2_0#5_1". A world unlock further down overwrites
            // this string.
            GlobalVariables.worldLevelUnlock = GlobalVariables.selectedWorld.ToString() + "_0#" + (GlobalVariables.selectedLevel + 1).ToString() + "_1";
        }

        // Recounts totalPlayerStars so the world check below already counts the star just bought.
        SetNewTotalNumberOfStars();

        // Index of the first world whose first level is still locked, or -1 when every world is
        // open.
        int firstLockedWorldIndex = -1;

        // Stops at the first locked world, so one purchase can open at most one world.
        for (int x = 0; x < GlobalVariables.levelStars.Length; x++)
        {
            if (GlobalVariables.levelStars[x][0] == -1)
            {
                firstLockedWorldIndex = x;
                break;
            }
        }
        // The new total is compared against that world's requirement. For example, if world 3
        // needs 40 stars and the total rises from 39 to 40, world 3 opens.
        if (firstLockedWorldIndex != -1 && GlobalVariables.totalPlayerStars >= GlobalVariables.worldRequirements[firstLockedWorldIndex])
        {
            GlobalVariables.levelStars[firstLockedWorldIndex][0] = 0;
            // Example: world 3 gives "3_1#0_1".
            GlobalVariables.worldLevelUnlock = firstLockedWorldIndex.ToString() + "_1#0_1";
        }

        // With no earlier stars there is no previous threshold to subtract, so this branch fills
        // the first star from zero. The else branch measures progress from the previous threshold.
        if (starsCollectedForThisLevel == 0)
        {
            // The level's raw points so far are the starting fill.
            pointsAlreadyCollectedForNextStar = pointsCollectedForThisLevel;

            // levelStarsDifficulty picks one of five threshold tables; the five cases do the same
            // work on different tables. A value outside 0 to 4 matches no case, so nothing is
            // saved or animated, but the star is still finished below.
            switch (GlobalVariables.levelStarsDifficulty[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel])
            {
                case 0:
                    // Stored points jump to the threshold of the star just bought, so the saved
                    // points and star count stay consistent.
                    GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] =  GlobalVariables.starValuesLevel1[starsCollectedForThisLevel];
                    if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] < 5)
                    {
                        // While fewer than 5 stars are held, shows the gap to the following star.
                        // Example: thresholds 100 and 250 show "150". This reads one entry past
                        // the current index, so each table needs that entry.
                        LevelControler.Instance.pointsLeftForNextStar.text = (GlobalVariables.starValuesLevel1[starsCollectedForThisLevel + 1] - GlobalVariables.starValuesLevel1[starsCollectedForThisLevel]).ToString();
                    }
                    GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs();
					// Spreads the remaining distance over 60 ticks at stepSpeed 1. Example:
					// threshold 100, starting points 40, stepSpeed 1 gives a step of 1, so about
					// 60 frames.
					step =  (GlobalVariables.starValuesLevel1[starsCollectedForThisLevel] - pointsAlreadyCollectedForNextStar) / 60 * stepSpeed;
                    // Uses >= so the last pass can reach a fill of exactly 1 before stopping; the
                    // final fill is set to 1 after the switch anyway.
                    while (GlobalVariables.starValuesLevel1[starsCollectedForThisLevel] >= pointsAlreadyCollectedForNextStar)
                    {
                        // fillAmount is the progress divided by the threshold: 40 of 100 draws 0.4
                        // of the star.
                        LevelControler.Instance.levelFinishedStars[starsCollectedForThisLevel].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel1[starsCollectedForThisLevel];
						pointsAlreadyCollectedForNextStar+=step;
                        // Waiting Time.deltaTime seconds gives about one tick per frame, so the
                        // animation speed follows the frame rate.
                        yield return new WaitForSeconds(Time.deltaTime);
                    }
                    break;
                // Same steps as case 0, using the second threshold table.
                case 1:
                    GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel2[starsCollectedForThisLevel];
                    if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] < 5)
                    {
                        LevelControler.Instance.pointsLeftForNextStar.text = (GlobalVariables.starValuesLevel2[starsCollectedForThisLevel + 1] - GlobalVariables.starValuesLevel2[starsCollectedForThisLevel]).ToString();
                    }
                    GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs();
					step = (GlobalVariables.starValuesLevel2[starsCollectedForThisLevel] - pointsAlreadyCollectedForNextStar) / 60 * stepSpeed;
                    while (GlobalVariables.starValuesLevel2[starsCollectedForThisLevel] >= pointsAlreadyCollectedForNextStar)
                    {
                        LevelControler.Instance.levelFinishedStars[starsCollectedForThisLevel].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel2[starsCollectedForThisLevel];
						pointsAlreadyCollectedForNextStar+=step;
                        yield return new WaitForSeconds(Time.deltaTime);
                    }
                    break;
                case 2:
                    GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel3[starsCollectedForThisLevel];
                    if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] < 5)
                    {
                        LevelControler.Instance.pointsLeftForNextStar.text = (GlobalVariables.starValuesLevel3[starsCollectedForThisLevel + 1] - GlobalVariables.starValuesLevel3[starsCollectedForThisLevel]).ToString();
                    }
                    GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs();
					step = (GlobalVariables.starValuesLevel3[starsCollectedForThisLevel] - pointsAlreadyCollectedForNextStar) / 60 * stepSpeed;
                    while (GlobalVariables.starValuesLevel3[starsCollectedForThisLevel] >= pointsAlreadyCollectedForNextStar)
                    {
                        LevelControler.Instance.levelFinishedStars[starsCollectedForThisLevel].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel3[starsCollectedForThisLevel];
						pointsAlreadyCollectedForNextStar+=step;
                        yield return new WaitForSeconds(Time.deltaTime);
                    }
                    break;
                case 3:
                    GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel4[starsCollectedForThisLevel];
                    if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] < 5)
                    {
                        LevelControler.Instance.pointsLeftForNextStar.text = (GlobalVariables.starValuesLevel4[starsCollectedForThisLevel + 1] - GlobalVariables.starValuesLevel4[starsCollectedForThisLevel]).ToString();
                    }
                    GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs();
					step = (GlobalVariables.starValuesLevel4[starsCollectedForThisLevel] - pointsAlreadyCollectedForNextStar) / 60 * stepSpeed;
                    while (GlobalVariables.starValuesLevel4[starsCollectedForThisLevel] >= pointsAlreadyCollectedForNextStar)
                    {
						LevelControler.Instance.levelFinishedStars[starsCollectedForThisLevel].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel4[starsCollectedForThisLevel];
						pointsAlreadyCollectedForNextStar+=step;
                        yield return new WaitForSeconds(Time.deltaTime);
                    }
                    break;
                case 4:
                    GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel5[starsCollectedForThisLevel];
                    if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] < 5)
                    {
                        LevelControler.Instance.pointsLeftForNextStar.text = (GlobalVariables.starValuesLevel5[starsCollectedForThisLevel + 1] - GlobalVariables.starValuesLevel5[starsCollectedForThisLevel]).ToString();
                    }
                    GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs();
					step = (GlobalVariables.starValuesLevel5[starsCollectedForThisLevel] - pointsAlreadyCollectedForNextStar) / 60 * stepSpeed;
                    while (GlobalVariables.starValuesLevel5[starsCollectedForThisLevel] >= pointsAlreadyCollectedForNextStar)
                    {
                        LevelControler.Instance.levelFinishedStars[starsCollectedForThisLevel].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel5[starsCollectedForThisLevel];
						pointsAlreadyCollectedForNextStar+=step;
                        yield return new WaitForSeconds(Time.deltaTime);
                    }
                    break;
            }
        }
        else {
            // When the star being filled is the fifth (index 4), the points-to-next-star label is
            // swapped for the all-stars label.
            if (starsCollectedForThisLevel == 4)
            {
                LevelControler.Instance.pointsToNextStarHolder.SetActive(false);
                LevelControler.Instance.allStarsCollectedHolder.SetActive(true);
            }
            // Checks the new count, so this runs only on the purchase that moves the level from 2
            // to 3 stars, when continuing becomes possible.
            if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == 3)
            {
                // Continuing is possible when a later level exists in this world, or, on the last
                // level, when a next world exists and the total stars meet its requirement.
                if (
                    GlobalVariables.selectedLevel < GlobalVariables.levelTypes[GlobalVariables.selectedWorld].Count - 1 || 
                    (GlobalVariables.selectedLevel == GlobalVariables.levelTypes[GlobalVariables.selectedWorld].Count - 1 && GlobalVariables.selectedWorld + 1 < GlobalVariables.levelTypes.Length && GlobalVariables.totalPlayerStars >= GlobalVariables.worldRequirements[GlobalVariables.selectedWorld + 1])
                    )
                {
                    // The buttons are hidden and moved first, so the arrival animations start from
                    // the new layout.
                    LevelControler.Instance.finishContinueButton.SetActive(false);
                    LevelControler.Instance.finishHomeButton.SetActive(false);
                    LevelControler.Instance.finishReplayButton.SetActive(false);
                    // Only x changes; each button keeps its current y.
                    LevelControler.Instance.finishContinueButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(95.2f, LevelControler.Instance.finishContinueButton.GetComponent<RectTransform>().anchoredPosition.y);
                    LevelControler.Instance.finishHomeButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(-45.7f, LevelControler.Instance.finishHomeButton.GetComponent<RectTransform>().anchoredPosition.y);
                    LevelControler.Instance.finishReplayButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(-140, LevelControler.Instance.finishReplayButton.GetComponent<RectTransform>().anchoredPosition.y);

                    // The three buttons arrive in order, 0.4 s apart, and this happens before the
                    // fill animation below starts.
                    LevelControler.Instance.finishContinueButton.GetComponent<Animator>().Play("FinishPopupContinueButtonArriving",0,0);
                    LevelControler.Instance.finishContinueButton.SetActive(true);
                    yield return new WaitForSeconds(0.4f);
                    LevelControler.Instance.finishHomeButton.GetComponent<Animator>().Play("FinishPopupRetryButtonArriving",0,0);
                    LevelControler.Instance.finishHomeButton.SetActive(true);
                    yield return new WaitForSeconds(0.4f);
                    LevelControler.Instance.finishReplayButton.GetComponent<Animator>().Play("FinishPopupRetryButtonArriving",0,0);
                    LevelControler.Instance.finishReplayButton.SetActive(true);
                }
            }

            // Same five-table structure as the zero-star branch; here progress starts above the
            // previous threshold.
            switch (GlobalVariables.levelStarsDifficulty[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel])
            {
                case 0:
                    // Example: previous threshold 100 and 180 level points give 80 points toward
                    // the next star.
                    pointsAlreadyCollectedForNextStar = pointsCollectedForThisLevel - GlobalVariables.starValuesLevel1[starsCollectedForThisLevel - 1];
                    // Stored points are raised to the bought star's threshold, as in the zero-star
                    // branch.
                    GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel1[starsCollectedForThisLevel];
                    if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] < 5)
                    {
                        LevelControler.Instance.pointsLeftForNextStar.text = (GlobalVariables.starValuesLevel1[starsCollectedForThisLevel + 1] - GlobalVariables.starValuesLevel1[starsCollectedForThisLevel]).ToString();
                    }
                    GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs();
					step = (GlobalVariables.starValuesLevel1[starsCollectedForThisLevel] - pointsAlreadyCollectedForNextStar) / 60 * stepSpeed;
                    while (GlobalVariables.starValuesLevel1[starsCollectedForThisLevel] >= pointsAlreadyCollectedForNextStar)
                    {
                        LevelControler.Instance.levelFinishedStars[starsCollectedForThisLevel].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel1[starsCollectedForThisLevel];
						pointsAlreadyCollectedForNextStar+=step;
                        yield return new WaitForSeconds(Time.deltaTime);
                    }
                    break;
                case 1:
                    pointsAlreadyCollectedForNextStar = pointsCollectedForThisLevel - GlobalVariables.starValuesLevel2[starsCollectedForThisLevel - 1];
                    GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel2[starsCollectedForThisLevel];
                    if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] < 5)
                    {
                        LevelControler.Instance.pointsLeftForNextStar.text = (GlobalVariables.starValuesLevel2[starsCollectedForThisLevel + 1] - GlobalVariables.starValuesLevel2[starsCollectedForThisLevel]).ToString();
                    }
                    GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs();
					step = (GlobalVariables.starValuesLevel2[starsCollectedForThisLevel] - pointsAlreadyCollectedForNextStar) / 60 * stepSpeed;
                    while (GlobalVariables.starValuesLevel2[starsCollectedForThisLevel] >= pointsAlreadyCollectedForNextStar)
                    {
						LevelControler.Instance.levelFinishedStars[starsCollectedForThisLevel].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel2[starsCollectedForThisLevel];
						pointsAlreadyCollectedForNextStar+=step;
                        yield return new WaitForSeconds(Time.deltaTime);
                    }
                    break;
                case 2:
                    pointsAlreadyCollectedForNextStar = pointsCollectedForThisLevel - GlobalVariables.starValuesLevel3[starsCollectedForThisLevel - 1];
                    GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel3[starsCollectedForThisLevel];
                    if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] < 5)
                    {
                        LevelControler.Instance.pointsLeftForNextStar.text = (GlobalVariables.starValuesLevel3[starsCollectedForThisLevel + 1] - GlobalVariables.starValuesLevel3[starsCollectedForThisLevel]).ToString();
                    }
                    GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs();
					step = (GlobalVariables.starValuesLevel3[starsCollectedForThisLevel] - pointsAlreadyCollectedForNextStar) / 60 * stepSpeed;
                    while (GlobalVariables.starValuesLevel3[starsCollectedForThisLevel] >= pointsAlreadyCollectedForNextStar)
                    {
                        LevelControler.Instance.levelFinishedStars[starsCollectedForThisLevel].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel3[starsCollectedForThisLevel];
						pointsAlreadyCollectedForNextStar+=step;
                        yield return new WaitForSeconds(Time.deltaTime);
                    }
                    break;
                case 3:
                    pointsAlreadyCollectedForNextStar = pointsCollectedForThisLevel - GlobalVariables.starValuesLevel4[starsCollectedForThisLevel - 1];
                    GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel4[starsCollectedForThisLevel];
                    if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] < 5)
                    {
                        LevelControler.Instance.pointsLeftForNextStar.text = (GlobalVariables.starValuesLevel4[starsCollectedForThisLevel + 1] - GlobalVariables.starValuesLevel4[starsCollectedForThisLevel]).ToString();
                    }
                    GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs();
					step = (GlobalVariables.starValuesLevel4[starsCollectedForThisLevel] - pointsAlreadyCollectedForNextStar) / 60 * stepSpeed;
                    while (GlobalVariables.starValuesLevel4[starsCollectedForThisLevel] >= pointsAlreadyCollectedForNextStar)
                    {
						LevelControler.Instance.levelFinishedStars[starsCollectedForThisLevel].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel4[starsCollectedForThisLevel];
						pointsAlreadyCollectedForNextStar+=step;
                        yield return new WaitForSeconds(Time.deltaTime);
                    }
                    break;
                case 4:
                    pointsAlreadyCollectedForNextStar = pointsCollectedForThisLevel - GlobalVariables.starValuesLevel5[starsCollectedForThisLevel - 1];
                    GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel5[starsCollectedForThisLevel];
                    if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] < 5)
                    {
                        LevelControler.Instance.pointsLeftForNextStar.text = (GlobalVariables.starValuesLevel5[starsCollectedForThisLevel + 1] - GlobalVariables.starValuesLevel5[starsCollectedForThisLevel]).ToString();
                    }
                    GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs();
					step = (GlobalVariables.starValuesLevel5[starsCollectedForThisLevel] - pointsAlreadyCollectedForNextStar) / 60 * stepSpeed;
                    while (GlobalVariables.starValuesLevel5[starsCollectedForThisLevel] >= pointsAlreadyCollectedForNextStar)
                    {
						LevelControler.Instance.levelFinishedStars[starsCollectedForThisLevel].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel5[starsCollectedForThisLevel];
						pointsAlreadyCollectedForNextStar+=step;
                        yield return new WaitForSeconds(Time.deltaTime);
                    }
                    break;
            }
        }
        // Runs in both branches after the fill loop: shows particles, sets full colour, forces a
        // full fill in case the last step stopped below 1, and plays the win sound.
        LevelControler.Instance.levelStarFinishParticles[starsCollectedForThisLevel].SetActive(true);
        LevelControler.Instance.levelFinishedStars[starsCollectedForThisLevel].color = Color.white;
        LevelControler.Instance.levelFinishedStars[starsCollectedForThisLevel].fillAmount = 1;
        SoundManager.Instance.Play_WinStar();
    }

    /// <summary>
    /// Only starts a rewarded video; nothing in this method changes the coin count.
    /// </summary>
    public void DoubleCoinsButtonClicked() {
        ZenvirixCMS.Instance.ShowVideoReward(int.Parse(ZenvirixCMS.doubleCoinsVideoReward));
    }

    /// <summary>
    /// Moves a UI element over a point in the scene by turning the point into canvas units measured
    /// from the canvas centre. The branch depends on the gameMode field of this class, not
    /// GlobalVariables.gameMode.
    /// </summary>
    public void SetObjectPositionToCanvasPosition(GameObject uiElement, Vector3 worldPosition) {
        // Looks up the canvas by the name "Canvas" on every call, so the scene needs exactly that
        // object name.
        RectTransform CanvasRect = GameObject.Find("Canvas").GetComponent<RectTransform>();
        // Viewport coordinates run from 0 to 1 across the camera; converting to Vector2 drops the
        // depth.
        Vector2 ViewportPosition = Camera.main.WorldToViewportPoint(worldPosition);
        Vector2 WorldObject_ScreenPosition;
        // Default mapping: viewport × canvas size − half canvas size. Example: on a 1080×1920
        // canvas, viewport (0.75, 0.5) gives (270, 0).
        if (gameMode != (int)GameMode.FINDDIFFS && gameMode != (int)GameMode.SCENEPARTS)
        {
            WorldObject_ScreenPosition = new Vector2(ViewportPosition.x * CanvasRect.sizeDelta.x - CanvasRect.sizeDelta.x * 0.5f, ViewportPosition.y * CanvasRect.sizeDelta.y - CanvasRect.sizeDelta.y * 0.5f);
        }
        else if(gameMode == (int)GameMode.SCENEPARTS)
        {
            // In mode 6 only the miss marker is given a world position. Every other object is
            // given a screen position, which is turned into a world point and then into a viewport
            // point.
            if (uiElement.name == "ObjectMissHolder")
            {
                WorldObject_ScreenPosition = new Vector2(ViewportPosition.x * CanvasRect.sizeDelta.x - CanvasRect.sizeDelta.x * 0.5f, ViewportPosition.y * CanvasRect.sizeDelta.y - CanvasRect.sizeDelta.y * 0.5f);
            }
            else
            {
                // Uses the main camera; the screen z value decides the depth of the world point it
                // returns.
                Vector2 newWorldPosition = Camera.main.ScreenToWorldPoint(worldPosition);
                ViewportPosition = Camera.main.WorldToViewportPoint(newWorldPosition);
                WorldObject_ScreenPosition = new Vector2(ViewportPosition.x * CanvasRect.sizeDelta.x - CanvasRect.sizeDelta.x * 0.5f, ViewportPosition.y * CanvasRect.sizeDelta.y - CanvasRect.sizeDelta.y * 0.5f);
            }
        }
        else
        {
            // Halving viewport x maps the whole camera width onto the left half of the canvas.
            // Example: on a 1080-wide canvas, x 0.5 gives 0.25 × 1080 − 540 = −270.
            WorldObject_ScreenPosition = new Vector2(ViewportPosition.x/2 * CanvasRect.sizeDelta.x - CanvasRect.sizeDelta.x * 0.5f, ViewportPosition.y * CanvasRect.sizeDelta.y - CanvasRect.sizeDelta.y * 0.5f);
        }
        //now you can set the position of the ui element
        uiElement.GetComponent<RectTransform>().anchoredPosition = WorldObject_ScreenPosition;
    }

    /// <summary>
    /// Returns how many hidden objects the current level uses, based on the stored difficulty index
    /// of that level.
    /// </summary>
    public int GetNumberOfHiddenObjects()
    {
        // The per-world prefs string holds one comma-separated difficulty per level, e.g. "0,2,1".
        // Keeping the split array in the field lets SetPrefsForDifficultiesForSelectedWorld reuse
        // it later.
        difficultiesByLevels = PlayerPrefs.GetString("Difficulties_World" + GlobalVariables.selectedWorld).Split(',');
        int difficultyIndex = int.Parse(difficultiesByLevels[GlobalVariables.selectedLevel]);
        if (gameMode != (int)GameMode.FINDDIFFS)
        {
            return GlobalVariables.hiddenObjectsByDifficulty[difficultyIndex];
        }
        else
        {
            // Mode 7 ignores the shared table and uses fixed counts of 4, 6 and 8; any other index
            // falls back to 4.
            switch (difficultyIndex)
            {
                case 0:
                    return 4;
                case 1:
                    return 6;
                case 2:
                    return 8;
                default:
                    return 4;
            }
        }
    }

    /// <summary>
    /// Same lookup as above without the count. It also refreshes the cached difficultiesByLevels
    /// array.
    /// </summary>
    public int GetDifficultyIndex()
    {
        difficultiesByLevels = PlayerPrefs.GetString("Difficulties_World" + GlobalVariables.selectedWorld).Split(',');
        return int.Parse(difficultiesByLevels[GlobalVariables.selectedLevel]);
    }

    /// <summary>
    /// Raises the current level's difficulty by one, up to 2, and writes the whole list back. It
    /// uses the cached array, so one of the two getters must have run for this world.
    /// </summary>
    public void SetPrefsForDifficultiesForSelectedWorld()
    {
        // The element is parsed from the cached array, not re-read from prefs.
        int difficulty = int.Parse(difficultiesByLevels[GlobalVariables.selectedLevel]);
        // Difficulty stops at 2; at 2 nothing is written.
        if (difficulty < 2)
        {
            difficulty++;
            difficultiesByLevels[GlobalVariables.selectedLevel] = difficulty.ToString();
            // Example: "0,2,1" on level 0 becomes "1,2,1". No PlayerPrefs.Save call follows here.
            PlayerPrefs.SetString("Difficulties_World" + GlobalVariables.selectedWorld.ToString(), string.Join(",", difficultiesByLevels));
        }
    }



    /// <summary>
    /// Stops the repeating playback on every registered ambient or idle sound object. Each entry
    /// must carry an ObjectSound component, or GetComponent returns null and the call throws.
    /// </summary>
    public void StopAllAmbientAndIdleSounds()
    {
        if (ambientAndIdleSounds.Count > 0)
        {
            for (int x = 0; x < ambientAndIdleSounds.Count; x++)
            {
                ambientAndIdleSounds[x].GetComponent<ObjectSound>().StopInvokingPlayAudioSound();
            }
        }
    }

    /// <summary>
    /// Restarts the repeating playback on the same objects.
    /// </summary>
    public void PlayAllAmbientAndIdleSounds()
    {
        if (ambientAndIdleSounds.Count > 0)
        {
            for (int x = 0; x < ambientAndIdleSounds.Count; x++)
            {
                ambientAndIdleSounds[x].GetComponent<ObjectSound>().StartInvokingPlayAudioSound();
            }
        }
    }

    /// <summary>
    /// Leaves the level for the main menu through the loading transition.
    /// </summary>
    public void BackToMainMenu()
    {
        // An active loading holder means a transition has already started, so further taps do
        // nothing.
        if (!LevelControler.Instance.loadingHolder.activeInHierarchy)
        {
            // Disables all three finish buttons so no other exit can start during the transition.
            LevelControler.Instance.finishHomeButton.GetComponent<Button>().enabled = false;
            LevelControler.Instance.finishReplayButton.GetComponent<Button>().enabled = false;
            LevelControler.Instance.finishContinueButton.GetComponent<Button>().enabled = false;
            StartCoroutine(BackToMainMenuCoroutine());
            SoundManager.Instance.Play_ButtonClick();
            SoundManager.Instance.Stop_GameplayMusic();
            // Both paths cancel any native ad still loading on the pause panel. Without remove-ads
            // only the native ad is hidden; with it, HideBothAds is called.
            if (!GlobalVariables.removeAdsBought)
            {
                LevelControler.Instance.pausePanel.transform.Find("PauseNativeAdHolder").GetComponent<FacebookNativeAd>().CancelLoading();
                LevelControler.Instance.pausePanel.transform.Find("PauseNativeAdHolder").GetComponent<FacebookNativeAd>().HideNativeAd();
            }
            else
            {
                LevelControler.Instance.pausePanel.transform.Find("PauseNativeAdHolder").GetComponent<FacebookNativeAd>().CancelLoading();
                LevelControler.Instance.pausePanel.transform.Find("PauseNativeAdHolder").GetComponent<FacebookNativeAd>().HideBothAds();
            }
            // An interstitial is shown only when leaving from the game-over panel and the isAmazon
            // flag is false.
            if (LevelControler.Instance.gameOverPanel.activeInHierarchy && !GlobalVariables.isAmazon)
            {
                ZenvirixCMS.Instance.ShowInterstitial(ZenvirixCMS.gameOverInterstitial);
            }
        }
    }

    /// <summary>
    /// Sets the next-scene flags, plays the loading animation, waits, then loads the loading scene.
    /// </summary>
    private IEnumerator BackToMainMenuCoroutine()
    {
        // Both values are set before the scene changes, so they are in place when LoadingScene
        // starts.
        GlobalVariables.playLoadingDepartAnimation = true;
        GlobalVariables.sceneToLoad = "MainMenu";
        LevelControler.Instance.loadingHolder.SetActive(true);
        LevelControler.Instance.loadingHolder.transform.GetChild(0).GetComponent<Animator>().Play("LoadingTransitionArriving", 0, 0);
        // The 1.1 s wait lets the arrival animation play out before the scene switch.
        yield return new WaitForSeconds(1.1f); //loadong sceny po zaznaczeniu flagi(1.1s)
        // Goes through LoadingScene rather than loading MainMenu directly; sceneToLoad above names
        // the target.
        Application.LoadLevel("LoadingScene");
    }

    /// <summary>
    /// Same guard, button lock and music stop as BackToMainMenu, but it starts ReplayLevelCoroutine
    /// and does not touch the pause-panel ads.
    /// </summary>
    public void ReplayLevel()
    {
        // An active loading holder means a transition is running; the call then does nothing.
        if (!LevelControler.Instance.loadingHolder.activeInHierarchy)
        {
            LevelControler.Instance.finishHomeButton.GetComponent<Button>().enabled = false;
            LevelControler.Instance.finishReplayButton.GetComponent<Button>().enabled = false;
            LevelControler.Instance.finishContinueButton.GetComponent<Button>().enabled = false;
            StartCoroutine(ReplayLevelCoroutine());
            SoundManager.Instance.Play_ButtonClick();
            SoundManager.Instance.Stop_GameplayMusic();
            if (LevelControler.Instance.gameOverPanel.activeInHierarchy && !GlobalVariables.isAmazon)
            {
                ZenvirixCMS.Instance.ShowInterstitial(ZenvirixCMS.gameOverInterstitial);
            }
        }
    }

    /// <summary>
    /// Advances the selection to the next playable level and starts loading it. Unlike the other
    /// exits, it has no loading-holder guard.
    /// </summary>
    public void ContinueToNextLevel()
    {
        // Moves one level forward, or to level 0 of the next world after the last level. It keeps
        // moving while the level type is 10 and its star count is anything but 0. Example: with 5
        // levels in world 0, level 4 leads to world 1 level 0.
        do
        {
            if (GlobalVariables.selectedLevel < GlobalVariables.levelTypes[GlobalVariables.selectedWorld].Count - 1)
            {
                GlobalVariables.selectedLevel++;
            }
            else
            {
                GlobalVariables.selectedWorld++;
                GlobalVariables.selectedLevel = 0;
            }
        }
        while (GlobalVariables.levelTypes[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == (int)GameMode.STORY && GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] != 0);

        // Clears the unlock marker that FillStar may have set, so it does not carry into the next
        // level.
        GlobalVariables.worldLevelUnlock = string.Empty;
        // Game mode and location are taken from the new selection.
        GlobalVariables.gameMode = GlobalVariables.levelTypes[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel];
        GlobalVariables.locationIndex = GlobalVariables.levelLocations[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel];
        // A location of 0 is replaced by the last entry of storyLocations, parsed as an int.
        if (GlobalVariables.locationIndex == 0)
        {
            GlobalVariables.locationIndex = int.Parse(GlobalVariables.storyLocations[GlobalVariables.storyLocations.Count - 1]);
        }
        // Buttons are disabled before any popup or load, so a second tap cannot advance twice.
        LevelControler.Instance.finishHomeButton.GetComponent<Button>().enabled = false;
        LevelControler.Instance.finishReplayButton.GetComponent<Button>().enabled = false;
        LevelControler.Instance.finishContinueButton.GetComponent<Button>().enabled = false;
        SoundManager.Instance.Stop_GameplayMusic();
        // Exactly one of three paths runs. The rate popup shows at most once, on entering world 1
        // level 0, unless the prefs markers are already set, and then no load starts here.
        // Otherwise, locations at or above the asset bundle minimum go through the bundle download
        // check. All other locations start the replay coroutine, which now loads the new
        // selection.
        if (GlobalVariables.selectedWorld == 1 && GlobalVariables.selectedLevel == 0 && PlayerPrefs.GetInt("Rate2") != 27 && PlayerPrefs.GetInt("AlreadyRated") != 7) {
            LevelControler.Instance.menuManager.ShowPopUpMenu(LevelControler.Instance.ratePopup);
            PlayerPrefs.SetInt("Rate2", 27);
            PlayerPrefs.Save();
        }else if (GlobalVariables.locationIndex >= AssetBundleManager.minNumberForAssetBundles)
        {
            AssetBundleManager.Instance.AssetBundleDownloadSceneCheck();
        }
        else
        {
            // The coroutine is started by name, which works because ReplayLevelCoroutine returns
            // IEnumerator.
            StartCoroutine("ReplayLevelCoroutine");
        }
    }
}
