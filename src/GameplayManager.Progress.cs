/*
 * Keeps the hidden-object list UI, the hint button's refill bar and the bonus-time bar in step
 * with play, and freezes those timers when the game is paused. When an object is found, the list
 * slot showing it is matched by the field the current game mode displays and is then refilled from
 * remainingHiddenObjectsList or emptied. Each timer stores a start time read from Time.time, and
 * its coroutine turns the time left into an image fillAmount. PauseGame stops the coroutines and
 * writes the time left into the *TimeLeftWhenPaused fields. The *AfterPause coroutines then
 * restart from a fresh start time with that amount left.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

// GameplayManager is responsible for main game logic
// it also handles hidden objects list update, hints and bonus time users got
public partial class GameplayManager : MonoBehaviour
{
	// Remove discovered object from remaining objects list and update user interface
	public void RefreshInterfaceOfferedHiddenObjects(ObjectProperties foundObjectProperties)
	{
		// A non-empty list means a replacement exists, so the matched slot is refilled and bumped.
		// An empty list sends control to the else branch, which only plays the departing animation
		// and blanks the slot.
		if(remainingHiddenObjectsList.Count > 0)
		{
			switch(gameMode)
			{
				case (int)GameMode.REGULAR:
					// In text modes a slot is matched by exact string equality with the found
					// object's translation, so two objects sharing a translation would resolve to
					// the first matching slot.
					for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++)
					{
						if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectText.text == foundObjectProperties.translation)
						{
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectText.text = remainingHiddenObjectsList[0].translation;
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play("HiddenObjectBump", 0, 0f);
							break;
						}
					}
					break;
				case (int)GameMode.TIMEATTACK:
					for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++)
					{
						if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectText.text == foundObjectProperties.translation)
						{
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectText.text = remainingHiddenObjectsList[0].translation;
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play("HiddenObjectBump", 0, 0f);
							break;
						}
					}
					break;
				case (int)GameMode.PICTURES:
					for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++)
					{
						// Picture modes match by sprite reference rather than by text.
						if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectImage.sprite == foundObjectProperties.objectSprite)
						{
							// Wide, short sprites get a shorter slot. For example, a 60x40 texture
							// rect passes both tests and the slot height becomes 45, while a 40x60
							// rect fails and gets 80. The slot's width is kept from its current
							// sizeDelta.
							if(remainingHiddenObjectsList[0].objectSprite.textureRect.height < 50f && remainingHiddenObjectsList[0].objectSprite.textureRect.width > 55f)
							{
								LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectImage.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectImage.gameObject.GetComponent<RectTransform>().sizeDelta.x, 45f);
							}
							else
							{
								LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectImage.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectImage.gameObject.GetComponent<RectTransform>().sizeDelta.x, 80f);
							}

							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectImage.sprite = remainingHiddenObjectsList[0].objectSprite;
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play("HiddenObjectBump", 0, 0f);
							break;
						}
					}
					break;
				case (int)GameMode.SILHOUETTES:
					for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++)
					{
						if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectImage.sprite == foundObjectProperties.objectSprite)
						{
							if(remainingHiddenObjectsList[0].objectSprite.textureRect.height < 50f && remainingHiddenObjectsList[0].objectSprite.textureRect.width > 55f)
							{
								LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectImage.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectImage.gameObject.GetComponent<RectTransform>().sizeDelta.x, 45f);
							}
							else
							{
								LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectImage.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectImage.gameObject.GetComponent<RectTransform>().sizeDelta.x, 80f);
							}

							// Sets the sprite through the Image component on the same GameObject
							// that hiddenObjectImage refers to.
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectImage.gameObject.GetComponent<Image>().sprite = remainingHiddenObjectsList[0].objectSprite;
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play("HiddenObjectBump", 0, 0f);
							break;
						}
					}
					break;
				case (int)GameMode.ANAGRAM:
					for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++)
					{
						// An anagram slot can show either the scrambled anagram or the plain
						// translation, so both texts are checked. Either match refills the slot
						// with the next object's anagram.
						if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectText.text == foundObjectProperties.anagram)
						{
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectText.text = remainingHiddenObjectsList[0].anagram;
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play("HiddenObjectBump", 0, 0f);

							// if hinted object name changes also change hint holder to clear invalid hint
							if(hintedObjectIndex != -1 && hintedObjectIndex == currentHiddenObjects.IndexOf(foundObjectProperties))
							{
								hintedObjectIndex = -1;
								LevelControler.Instance.hintHolder.GetComponent<RectTransform>().anchoredPosition = new Vector3(-2200f, 0, 0);
								LevelControler.Instance.hintHolder.transform.GetChild(0).GetComponent<Animator>().Play("HintIdle", 0, 0f);
							}
							break;
						}
						else if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectText.text == foundObjectProperties.translation)
						{
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectText.text = remainingHiddenObjectsList[0].anagram;
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play("HiddenObjectBump", 0, 0f);

							// if hinted object name changes also change hint holder to clear invalid hint
							if(hintedObjectIndex != -1 && hintedObjectIndex == currentHiddenObjects.IndexOf(foundObjectProperties))
							{
								hintedObjectIndex = -1;
								LevelControler.Instance.hintHolder.GetComponent<RectTransform>().anchoredPosition = new Vector3(-2200f, 0, 0);
								LevelControler.Instance.hintHolder.transform.GetChild(0).GetComponent<Animator>().Play("HintIdle", 0, 0f);
							}
							break;
						}
					}
					break;
				case (int)GameMode.FLASHLIGHT:
					for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++)
					{
						if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectText.text == foundObjectProperties.translation)
						{
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectText.text = remainingHiddenObjectsList[0].translation;
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play("HiddenObjectBump", 0, 0f);
							break;
						}
					}
					break;
				case (int)GameMode.SCENEPARTS:
					for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++)
					{
						// Scene-part slots are identified by the uvRect offset of a RawImage two
						// levels under the found object, at child 0 of child 0. Both x and y must
						// compare exactly equal as floats before the slot is treated as a match.
						if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectRawImage.uvRect.x == foundObjectProperties.transform.GetChild(0).GetChild(0).GetComponent<RawImage>().uvRect.x)
						{
							if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectRawImage.uvRect.y == foundObjectProperties.transform.GetChild(0).GetChild(0).GetComponent<RawImage>().uvRect.y)
							{
								// Copies the whole uvRect of the next object's RawImage, so the
								// slot shows that object's region of the shared texture.
								LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectRawImage.uvRect = remainingHiddenObjectsList[0].transform.GetChild(0).GetChild(0).GetComponent<RawImage>().uvRect;
								LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play("HiddenObjectBump", 0, 0f);
								break;
							}
						}
					}
					break;
				default:
					break;
			}
		}
		else
		{
			// With nothing left to offer, the matched slot departs instead of being refilled.
			switch(gameMode)
			{
				case (int)GameMode.REGULAR:
					for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++)
					{
						if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectText.text == foundObjectProperties.translation)
						{
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play("HiddenObjectDeparting", 0, 0f);
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectText.text = string.Empty;
							break;
						}
					}
					break;
				case (int)GameMode.TIMEATTACK:
					for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++)
					{
						if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectText.text == foundObjectProperties.translation)
						{
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play("HiddenObjectDeparting", 0, 0f);
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectText.text = string.Empty;
							// Time attack also swaps the slot's image for transparentSprite, in
							// addition to clearing its text.
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectImage.sprite = transparentSprite;
							break;
						}
					}
					break;
				case (int)GameMode.PICTURES:
					for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++)
					{
						if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectImage.sprite == foundObjectProperties.objectSprite)
						{
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play("HiddenObjectDeparting", 0, 0f);
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectImage.sprite = transparentSprite;
							break;
						}
					}
					break;
				case (int)GameMode.SILHOUETTES:
					for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++)
					{
						if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectImage.sprite == foundObjectProperties.objectSprite)
						{
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play("HiddenObjectDeparting", 0, 0f);
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectImage.sprite = transparentSprite;
							break;
						}
					}
					break;
				case (int)GameMode.ANAGRAM:
					for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++)
					{
						if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectText.text == foundObjectProperties.anagram)
						{
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play("HiddenObjectDeparting", 0, 0f);
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectText.text = string.Empty;
							break;
						}
						else if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectText.text == foundObjectProperties.translation)
						{
							// When the slot shows the plain translation, it is cleared only if the
							// found object is the hinted one.
							// currentHiddenObjects[hintedObjectIndex] is read only after the -1
							// check, so an unset hint never indexes the list.
							if (hintedObjectIndex != -1)
							{
								if (foundObjectProperties == currentHiddenObjects[hintedObjectIndex])
								{
									LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play("HiddenObjectDeparting", 0, 0f);
									LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectText.text = string.Empty;
									break;
								}
							}
						}
					}
					break;
				case (int)GameMode.FLASHLIGHT:
					for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++)
					{
						if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectText.text == foundObjectProperties.translation)
						{
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play("HiddenObjectDeparting", 0, 0f);
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectText.text = string.Empty;
							break;
						}
					}
					break;
				case (int)GameMode.SCENEPARTS:
					for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++)
					{
						if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectRawImage.uvRect.x == foundObjectProperties.transform.GetChild(0).GetChild(0).GetComponent<RawImage>().uvRect.x)
						{
							if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectRawImage.uvRect.y == foundObjectProperties.transform.GetChild(0).GetChild(0).GetComponent<RawImage>().uvRect.y)
							{
								// Scene parts only play the departing animation; the slot's uvRect
								// is left as it was.
								LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play("HiddenObjectDeparting", 0, 0f);
								break;
							}
						}
					}
					break;
				default:
					break;
			}
		}
	}

    /// <summary>
    /// Adds amount directly to score with no bounds check, so a negative amount lowers the score.
    /// </summary>
    public void AddPoints(int amount)
	{
		score += amount;
	}

	// PlayHintButtonAnimation starts only when the protgress bar is full and the button can be used
	IEnumerator PLayHintButtonAnimation()
	{
		// Waits hintCountDownTime before replaying the ready animation and sound. A fill
		// completion can start this coroutine by name, and PauseGame stops it by that name.
		yield return new WaitForSeconds(hintCountDownTime);

		// play ready button animation every time bar fills
		LevelControler.Instance.hintButtonAnimator.Play("HintButtonActive", 0, 0f);
		SoundManager.Instance.Play_HintInactive();
	}

	// coroutine to change fill image in hint button so user knows when it's ready to hint
	IEnumerator HintProgressCoroutine()
	{
		if (hintValue == 0)
		{
			// Each pass waits about one frame, because it waits Time.deltaTime seconds. A pause
			// breaks the loop and leaves the fill where it stopped, so the after-pause coroutine
			// can continue from that point.
			while (hintFillStartTime + 6f > Time.time)
			{
				if(gamePaused)
				{
					break;
				}

				// The fill is elapsed time over duration. For example, with a start of 100 and the
				// time now 103, the fill is 1 - (106 - 103) / 6 = 0.5.
				LevelControler.Instance.hintProgressImage.fillAmount = 1f - ((hintFillStartTime + 6f) - Time.time) / 6f;
				yield return new WaitForSeconds(Time.deltaTime);
			}
			yield return new WaitForSeconds(Time.deltaTime);

			// Checked again after the final wait, so a pause that lands in that last frame does
			// not mark the hint as ready.
			if(gamePaused)
			{
				yield break;
			}

			// Moves to the next, longer duration band. The final branch has no increment, so
			// hintValue stops rising once it is past 1.
			hintValue += 1;
			LevelControler.Instance.hintProgressImage.fillAmount = 1f;
			// Completing the fill sets hintReady, whitens the icon, plays the active animation,
			// starts the delayed replay and enables the button.
			hintReady = true;
			LevelControler.Instance.hintButtonIcon.color = Color.white;
			LevelControler.Instance.hintButtonAnimator.Play("HintButtonActive", 0, 0f);
			StartCoroutine("PLayHintButtonAnimation");
			LevelControler.Instance.hintButton.enabled = true;
		}
		else if (hintValue == 1)
		{
			while (hintFillStartTime + 10f > Time.time)
			{
				if (gamePaused)
				{
					break;
				}

				LevelControler.Instance.hintProgressImage.fillAmount = 1f - ((hintFillStartTime + 10f) - Time.time) / 10f;
				yield return new WaitForSeconds(Time.deltaTime);
			}
			yield return new WaitForSeconds(Time.deltaTime);

			if (gamePaused)
			{
				yield break;
			}

			hintValue += 1;
			LevelControler.Instance.hintProgressImage.fillAmount = 1f;
			hintReady = true;
			LevelControler.Instance.hintButtonIcon.color = Color.white;
			LevelControler.Instance.hintButtonAnimator.Play("HintButtonActive", 0, 0f);
			StartCoroutine("PLayHintButtonAnimation");
			LevelControler.Instance.hintButton.enabled = true;
		}
		else
		{
			// from the third hint on it becomes 15 seconds timer between hints
			while (hintFillStartTime + 15f > Time.time)
			{
				if (gamePaused)
				{
					break;
				}
				LevelControler.Instance.hintProgressImage.fillAmount = 1f - ((hintFillStartTime + 15f) - Time.time) / 15f;
				yield return new WaitForSeconds(Time.deltaTime);
			}
			yield return new WaitForSeconds(Time.deltaTime);

			if (gamePaused)
			{
				yield break;
			}

			LevelControler.Instance.hintProgressImage.fillAmount = 1f;
			hintReady = true;
			LevelControler.Instance.hintButtonIcon.color = Color.white;
			LevelControler.Instance.hintButtonAnimator.Play("HintButtonActive", 0, 0f);
			StartCoroutine("PLayHintButtonAnimation");
			LevelControler.Instance.hintButton.enabled = true;
		}
	}

	// when user pressed pause button, we save bonus time and hint button fill start time 
	// so it can be resumed from exact time he left the game
	IEnumerator HintProgressAfterPauseCoroutine()
	{
		if (hintValue == 0)
		{
			hintFillStartTime = Time.time;
			while (hintTimeLeftWhenPaused + hintFillStartTime > Time.time)
			{
				if (gamePaused)
				{
					break;
				}
				// Divides by the full band duration rather than by the time left, so the bar
				// continues from where it froze. For example, with 3 of 6 seconds left, the fill
				// restarts at 1 - 3 / 6 = 0.5.
				LevelControler.Instance.hintProgressImage.fillAmount = 1f - ((hintTimeLeftWhenPaused + hintFillStartTime) - Time.time) / 6f;
				yield return new WaitForSeconds(Time.deltaTime);
			}
			yield return new WaitForSeconds(Time.deltaTime);

			if (gamePaused)
			{
				yield break;
			}

			LevelControler.Instance.hintProgressImage.fillAmount = 1f;
			// Clears the saved time and sets the start to -6. With that start, 6 + start = 0,
			// which is below any positive Time.time, so the next pause reads this timer as already
			// finished.
			hintTimeLeftWhenPaused = 0f;
			hintFillStartTime = -6f;
			hintValue += 1;
			LevelControler.Instance.hintButtonIcon.color = Color.white;
			LevelControler.Instance.hintButtonAnimator.Play("HintButtonActive", 0, 0f);
			StartCoroutine("PLayHintButtonAnimation");
			LevelControler.Instance.hintButton.enabled = true;
		}
		else if (hintValue == 1)
		{
			hintFillStartTime = Time.time;
			while (hintTimeLeftWhenPaused + hintFillStartTime > Time.time)
			{
				if (gamePaused)
				{
					break;
				}

				LevelControler.Instance.hintProgressImage.fillAmount = 1f - ((hintTimeLeftWhenPaused + hintFillStartTime) - Time.time) / 10f;
				yield return new WaitForSeconds(Time.deltaTime);
			}
			yield return new WaitForSeconds(Time.deltaTime);

			if (gamePaused)
			{
				yield break;
			}

			LevelControler.Instance.hintProgressImage.fillAmount = 1f;
			hintTimeLeftWhenPaused = 0f;
			// Same reset as the first band, using -10 so that 10 + start also comes to 0.
			hintFillStartTime = -10f;
			hintValue += 1;
			LevelControler.Instance.hintButtonIcon.color = Color.white;
			LevelControler.Instance.hintButtonAnimator.Play("HintButtonActive", 0, 0f);
			StartCoroutine("PLayHintButtonAnimation");
			LevelControler.Instance.hintButton.enabled = true;
		}
		else
		{
			// from the third hint on it becomes 15 seconds timer between hints
			hintFillStartTime = Time.time;
			while (hintTimeLeftWhenPaused + hintFillStartTime > Time.time)
			{
				if (gamePaused)
				{
					break;
				}
				LevelControler.Instance.hintProgressImage.fillAmount = 1f - ((hintTimeLeftWhenPaused + hintFillStartTime) - Time.time) / 15f;
				yield return new WaitForSeconds(Time.deltaTime);
			}
			yield return new WaitForSeconds(Time.deltaTime);

			if (gamePaused)
			{
				yield break;
			}

			LevelControler.Instance.hintProgressImage.fillAmount = 1f;
			hintTimeLeftWhenPaused = 0f;
			// Same reset using -15; hintValue is not raised here, matching the unpaused coroutine.
			hintFillStartTime = -15f;
			LevelControler.Instance.hintButtonIcon.color = Color.white;
			LevelControler.Instance.hintButtonAnimator.Play("HintButtonActive", 0, 0f);
			StartCoroutine("PLayHintButtonAnimation");
			LevelControler.Instance.hintButton.enabled = true;
		}
	}

	// coroutine to change fill image in bonus time progress bar
	IEnumerator BonusProgresBarCoroutine()
	{
		while (bonusTime + bonusTimerStartTime > Time.time)
		{
			if (gamePaused)
			{
				break;
			}
			// The fill is time left over total time. For example, with a bonusTime of 10, a start
			// of 50 and the time now 54, the fill is (60 - 54) / 10 = 0.6.
			LevelControler.Instance.bonusPointsTimeBar.fillAmount = ((bonusTime + bonusTimerStartTime) - Time.time) / bonusTime;
			yield return new WaitForSeconds(Time.deltaTime);
		}
		yield return new WaitForSeconds(Time.deltaTime);

		if (gamePaused)
		{
			yield break;
		}

		// Reached only if the timer ran out without a pause, and forces the bar to exactly empty.
		LevelControler.Instance.bonusPointsTimeBar.fillAmount = 0f;
	}

	// when user pressed pause button, we save bonus time and hint button fill start time 
	// so it can be resumed from exact time he left the game
	IEnumerator BonusProgresBarCoroutineAfterPause()
	{
		// Restarts the clock at the moment of resume, so bonusTimeLeftWhenPaused becomes the time
		// left measured from now.
		bonusTimerStartTime = Time.time;
		while (bonusTimeLeftWhenPaused + bonusTimerStartTime > Time.time)
		{
			if (gamePaused)
			{
				break;
			}
			// Dividing by the full bonusTime keeps the bar at the level it had frozen at, rather
			// than refilling it to 1.
			LevelControler.Instance.bonusPointsTimeBar.fillAmount = ((bonusTimeLeftWhenPaused + bonusTimerStartTime) - Time.time) / bonusTime;
			yield return new WaitForSeconds(Time.deltaTime);
		}
		yield return new WaitForSeconds(Time.deltaTime);

		if (gamePaused)
		{
			yield break;
		}

		LevelControler.Instance.bonusPointsTimeBar.fillAmount = 0f;
		bonusTimeLeftWhenPaused = 0f;
		// A start of -bonusTime makes bonusTime + start equal 0, so a later pause sees the bonus
		// timer as already expired.
		bonusTimerStartTime = -bonusTime;
	}
	
	// when user presses pause button in the game show the pause popup and save bonus and hint timers
	// so play can resume from the exact time user left it when pressed pause
	public void PauseGame()
	{
		// Ignored before the game starts, while already paused, or while another popup is open, so
		// a second press cannot save the timers twice.
		if(gameStarted && !gamePaused &&!menuManager.popupOpened)
		{
			gamePaused = true;
			// Resets the click-timeout tracking, so counting starts again from the pause moment.
			clicksTimeoutStartTime = Time.time;
			clicksTimeoutCounter = 0;

			menuManager.ShowPopUpMenu(LevelControler.Instance.pausePanel);
			LevelControler.Instance.pauseCounterText.text = string.Empty;
			LevelControler.Instance.pauseButtonsHolder.SetActive(true);

			// The ad holder on the pause panel either loads an ad or hides both ads, depending on
			// whether ad removal was bought.
			if(!GlobalVariables.removeAdsBought)
			{
				LevelControler.Instance.pausePanel.transform.Find("PauseNativeAdHolder").GetComponent<FacebookNativeAd>().LoadAd();
			}
			else
			{
				LevelControler.Instance.pausePanel.transform.Find("PauseNativeAdHolder").GetComponent<FacebookNativeAd>().HideBothAds();
			}

			// Stopping by string affects only coroutines that were started by the same string
			// name.
			StopCoroutine("BonusProgresBarCoroutine");

			// The hint refill coroutine is stopped, and its time left saved, only when the
			// GlobalVariables flag checked here is set. Otherwise the hint fill keeps running
			// during the pause.
			if(GlobalVariables.isAmazon)
			{
				StopCoroutine("HintProgressCoroutine");
			}

			// The first branch applies while the original bonus timer is still running and nothing
			// has been saved: it stores end time minus now. Otherwise, after a resume has reset
			// the start, left + start - now gives the new time left.
			if (bonusTime + bonusTimerStartTime > Time.time && bonusTimeLeftWhenPaused <= 0)
			{
				bonusTimeLeftWhenPaused = (bonusTime + bonusTimerStartTime) - Time.time;
			}
			else
			{
				bonusTimeLeftWhenPaused = bonusTimeLeftWhenPaused + bonusTimerStartTime - Time.time;
			}

			if(GlobalVariables.isAmazon)
			{
				if (hintValue == 0)
				{
					// Same rule as the bonus timer, using the current band's duration. For
					// example, with a start of 100, the time now 104 and hintValue at 0, the time
					// saved is 106 - 104 = 2.
					if (6f + hintFillStartTime > Time.time && hintTimeLeftWhenPaused <= 0)
					{
						hintTimeLeftWhenPaused = (6f + hintFillStartTime) - Time.time;
					}
					else
					{
						hintTimeLeftWhenPaused = hintTimeLeftWhenPaused + hintFillStartTime - Time.time;
					}
				}
				else if (hintValue == 1)
				{
					if (10f + hintFillStartTime > Time.time && hintTimeLeftWhenPaused <= 0)
					{
						hintTimeLeftWhenPaused = (10f + hintFillStartTime) - Time.time;
					}
					else
					{
						hintTimeLeftWhenPaused = hintTimeLeftWhenPaused + hintFillStartTime - Time.time;
					}
				}
				else
				{
					if (15f + hintFillStartTime > Time.time && hintTimeLeftWhenPaused <= 0)
					{
						hintTimeLeftWhenPaused = (15f + hintFillStartTime) - Time.time;
					}
					else
					{
						hintTimeLeftWhenPaused = hintTimeLeftWhenPaused + hintFillStartTime - Time.time;
					}
				}
			}

			// Stops the delayed ready replay, so it cannot play over the pause popup.
			StopCoroutine("PLayHintButtonAnimation");

			// The pause interstitial is requested only when that same GlobalVariables flag is not
			// set.
			if(!GlobalVariables.isAmazon)
			{
				ZenvirixCMS.Instance.ShowInterstitial(ZenvirixCMS.pauseInterstitial);
			}

			SoundManager.Instance.Play_ButtonClick();
		}
	}
}
