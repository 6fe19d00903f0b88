/*
 * Runs a tile-swap mosaic puzzle: it lays the tiles out in three rows sized by the level's
 * difficulty, shuffles them by random swaps, tracks when every tile is back in its home slot, and
 * then plays the finish sequence. Start grabs the background texture and starts SetGameParameters.
 * That coroutine does the layout and only at its end publishes this object through the static
 * mosaicGameManager. StartGame, triggered from outside, shuffles and then sets the static
 * gameStarted flag, and tiles ignore input until it is set. Tiles call SwapElements and
 * CheckIfAllElementsAreSet while playing and call GameFinished once every tile is home.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class MosaicGameManager : MonoBehaviour {

	/// <summary>
	/// Static and shared with every MosaicPartScript, which checks it before handling any press or
	/// release.
	/// </summary>
	public static bool gameStarted;
	public int mixNumber;
	public Transform mosaicPartsHolder, mosaicDarkPartsHolder, mosaicLightPartsHolder;
	/// <summary>
	/// Static handle the tiles use to reach this manager; it is assigned only after the layout in
	/// SetGameParameters finishes.
	/// </summary>
	public static MosaicGameManager mosaicGameManager;
	public List<MosaicPartScript> mosaicParts;
	public GameObject mosaicPartPrefab;
	public float partSizeX, partSizeY;
	public float partOnTextureSizeX, partOnTextureSizeY;
	public float yOffset;
	public GameObject levelFinishedParticleObject;

	public Texture2D levelTexture;

	public MosaicPartScript selectedPart;

	// Use this for initialization
	void Start () {
		gameStarted = false;
		levelTexture = GameObject.Find ("SceneHolder/BackgroundHolder/BackgroundImage").GetComponent <SpriteRenderer> ().sprite.texture;
		mosaicParts = new List<MosaicPartScript> ();
		StartCoroutine ("SetGameParameters");
	}

	/// <summary>
	/// Waits briefly, then reads the level's difficulty, which sets the tile count and the row
	/// pattern. Difficulty 0 gives 7 tiles in rows of 2, 3 and 2, difficulty 1 gives 10 tiles in
	/// rows of 3, 4 and 3, and difficulty 2 gives 13 tiles in rows of 4, 5 and 4. Each new row
	/// starts half a tile further left or right so the rows stay centred. Any other difficulty
	/// leaves mosaicParts empty.
	/// </summary>
	public IEnumerator SetGameParameters () {
		yield return new WaitForSeconds (0.04f);
		GameplayManager.gameplayManager.GetNumberOfHiddenObjects ();
		// The difficulty is stored as text per level; int.Parse throws if the entry is not a whole
		// number.
		int difficulty = int.Parse(GameplayManager.gameplayManager.difficultiesByLevels [GlobalVariables.selectedLevel]);
		switch (difficulty) {
		case 0:
			// Case 0 trace with width w and height h: the top row sits at y = h + yOffset and x =
			// -w/2 and w/2, the middle row at y = yOffset and x = -w, 0 and w, and the bottom row
			// at y = -h + yOffset and x = -w/2 and w/2.
			float startXPos = -partSizeX / 2, startYPos = partSizeY + yOffset, textureStartPosX = 0.3f, textureStartPosY = 0.553f;
			for (int i = 0; i < 7; i++) {
				// The three holders are assumed to list their children in the same order, so child
				// i of each holder is stacked on the same spot; each holder needs at least as many
				// children as the case's loop count.
				mosaicPartsHolder.GetChild (i).localPosition = new Vector3 (startXPos, startYPos, 0f);
				mosaicDarkPartsHolder.GetChild (i).localPosition = new Vector3 (startXPos, startYPos, 0f);
				mosaicLightPartsHolder.GetChild (i).localPosition = new Vector3 (startXPos, startYPos, 0f);
				// The texture window shown by each tile moves 0.2 in u per column, and the rows
				// use v = 0.553, 0.4 and 0.247. This way each tile shows the part of the image
				// matching its home slot.
				Rect newRect = mosaicPartsHolder.GetChild (i).transform.Find ("MaskHolder/ScenePartHolder").GetComponent<RawImage> ().uvRect;
				newRect.x = textureStartPosX;
				newRect.y = textureStartPosY;
				mosaicPartsHolder.GetChild (i).transform.Find ("MaskHolder/ScenePartHolder").GetComponent<RawImage> ().uvRect = newRect;
				startXPos += partSizeX;
				textureStartPosX += 0.2f;
				if (i == 1) {
					startXPos = -partSizeX;
					startYPos -= partSizeY;
					textureStartPosX = 0.2f;
					textureStartPosY = 0.4f;
				} else if (i == 4) {
					startXPos = -partSizeX / 2;
					startYPos -= partSizeY;
					textureStartPosX = 0.3f;
					textureStartPosY = 0.247f;
				}
				mosaicParts.Add (mosaicPartsHolder.GetChild (i).GetComponent<MosaicPartScript> ());
			}
			break;
		case 1:
			startXPos = -partSizeX;
			startYPos = partSizeY + yOffset;
			textureStartPosX = 0.3f;
			textureStartPosY = 0.553f;
			for (int i = 0; i < 10; i++) {
				mosaicPartsHolder.GetChild (i).transform.localPosition = new Vector3 (startXPos, startYPos, 0f);
				mosaicDarkPartsHolder.GetChild (i).localPosition = new Vector3 (startXPos, startYPos, 0f);
				mosaicLightPartsHolder.GetChild (i).localPosition = new Vector3 (startXPos, startYPos, 0f);
				Rect newRect = mosaicPartsHolder.GetChild (i).transform.Find ("MaskHolder/ScenePartHolder").GetComponent<RawImage> ().uvRect;
				newRect.x = textureStartPosX;
				newRect.y = textureStartPosY;
				mosaicPartsHolder.GetChild (i).transform.Find ("MaskHolder/ScenePartHolder").GetComponent<RawImage> ().uvRect = newRect;
				startXPos += partSizeX;
				textureStartPosX += 0.2f;
				if (i == 2) {
					startXPos = -partSizeX - partSizeX / 2;
					startYPos -= partSizeY;
					textureStartPosX = 0.2f;
					textureStartPosY = 0.4f;
				} else if (i == 6) {
					startXPos = -partSizeX;
					startYPos -= partSizeY;
					textureStartPosX = 0.3f;
					textureStartPosY = 0.247f;
				}
				mosaicParts.Add (mosaicPartsHolder.GetChild (i).GetComponent<MosaicPartScript> ());
			}
			break;
		case 2:
			startXPos = -partSizeX - partSizeX / 2;
			startYPos = partSizeY + yOffset;
			for (int i = 0; i < 13; i++) {
				mosaicPartsHolder.GetChild (i).transform.localPosition = new Vector3 (startXPos, startYPos, 0f);
				mosaicDarkPartsHolder.GetChild (i).localPosition = new Vector3 (startXPos, startYPos, 0f);
				mosaicLightPartsHolder.GetChild (i).localPosition = new Vector3 (startXPos, startYPos, 0f);
				startXPos += partSizeX;
				if (i == 3) {
					startXPos = -partSizeX * 2;
					startYPos -= partSizeY;
				} else if (i == 8) {
					startXPos = -partSizeX - partSizeX / 2;
					startYPos -= partSizeY;
				}
				mosaicParts.Add (mosaicPartsHolder.GetChild (i).GetComponent<MosaicPartScript> ());
			}
			break;
		}
		selectedPart = null;
		mosaicGameManager = this;

	}

	public void StartGame () {
		StartCoroutine ("StartGameCoroutine");
	}

	/// <summary>
	/// Turns off the manager's Animator first, then does mixNumber random swaps. The tiles glide to
	/// their new slots in their own Update.
	/// </summary>
	IEnumerator StartGameCoroutine () {
		yield return new WaitForSeconds (0.1f);
		GetComponent<Animator> ().enabled = false;
		for (int i = 0; i < mixNumber; i++) {
			int randomIndex1 = Random.Range (0, mosaicParts.Count);
			int randomIndex2 = Random.Range (0, mosaicParts.Count);
			// Draws again until the two indices differ, so this loop only ends when the list holds
			// at least two tiles.
			while (randomIndex1 == randomIndex2) {
				randomIndex2 = Random.Range (0, mosaicParts.Count);
			}
			SwapElements (mosaicParts [randomIndex1], mosaicParts [randomIndex2]);


			// Spreads the shuffle over about two seconds in total: with mixNumber 20, each swap
			// waits 0.1 s. With mixNumber 0 the loop body never runs.
			yield return new WaitForSeconds (2f / mixNumber);
		}
		// After shuffling, tiles already in their home slot are shown at full brightness and the
		// rest are dimmed to 0.7 grey.
		for (int i = 0; i < mosaicParts.Count; i++) {
			if (mosaicParts [i].currentPositionIndex == mosaicParts [i].originalPositionIndex) {
				mosaicParts [i].transform.GetChild (0).GetChild (0).GetComponent <RawImage> ().color = new Color (1f, 1f, 1f);
			} else {
				mosaicParts [i].transform.GetChild (0).GetChild (0).GetComponent <RawImage> ().color = new Color (0.7f, 0.7f, 0.7f);
			}

		}
		if (GameplayManager.gameplayManager.tutorialObject != null) {
			GameplayManager.gameplayManager.tutorialObject.GetComponent<TutorialManager> ().ShowTutorial ();
		}
		gameStarted = true;
	}


	/// <summary>
	/// Swaps both the slot index and the resting position of the two tiles and sets both gliding.
	/// The move itself happens in each tile's Update, which also retints the tile and checks for a
	/// finished puzzle once it arrives. Any pending tap selection is cleared.
	/// </summary>
	public void SwapElements (MosaicPartScript element1, MosaicPartScript element2) {
		int tempPositionIndex = element1.currentPositionIndex;
		element1.currentPositionIndex = element2.currentPositionIndex;
		element2.currentPositionIndex = tempPositionIndex;
		Vector3 tempStartPosition = element1.startPosition;
		element1.startPosition = element2.startPosition;
		element2.startPosition = tempStartPosition;
		element1.returningToStartPosition = true;
		element2.returningToStartPosition = true;
		selectedPart = null;
		SoundManager.Instance.Play_MosaicPartsSwap ();
	}

	/// <summary>
	/// The puzzle counts as solved only when every tile's current index matches its original one
	/// and no tile is being held down. An empty list counts as solved.
	/// </summary>
	public bool CheckIfAllElementsAreSet () {
		for (int i = 0; i < mosaicParts.Count; i++) {
			if (mosaicParts [i].currentPositionIndex != mosaicParts [i].originalPositionIndex || mosaicParts [i].isHoldingItem) {
				return false;
			}
		}
		return true;
	}

	public void GameFinished () {
		gameStarted = false;
		GameplayManager.gameStarted = false;
		for (int i = 0; i < mosaicParts.Count; i++) {
			mosaicParts [i].transform.GetChild (0).GetChild (0).GetComponent <RawImage> ().color = new Color (1, 1, 1);
		}
		// Score grows with tile count: 7 tiles give 21 times basicPointsValue.
		GameplayManager.gameplayManager.score = mosaicParts.Count * GlobalVariables.basicPointsValue * 3;
		StartCoroutine ("GameFinishedCoroutine");
	}

	/// <summary>
	/// The Animators on the tiles are destroyed before the background departure plays. Particles
	/// follow after 0.7 + 0.5 s, and GameOver is called 3.6 s after GameFinished.
	/// </summary>
	IEnumerator GameFinishedCoroutine () {
		yield return new WaitForSeconds (0.7f);
		GetComponent<Animator> ().enabled = true;
		for (int i = 0; i < mosaicParts.Count; i++) {
			Destroy (mosaicParts [i].GetComponent<Animator> ());
		}
		GetComponent<Animator> ().Play ("MosaicBackgroundDepart", 0, 0);
		SoundManager.Instance.Play_MosaicGameFinish ();
		// Coins are fixed per layout size: 7 tiles give 5, 10 give 7 and 13 give 9. Any other
		// count leaves coinsCollected unchanged.
		switch (mosaicParts.Count) {
		case 7:
			GameplayManager.gameplayManager.coinsCollected = 5;
			break;
		case 10:
			GameplayManager.gameplayManager.coinsCollected = 7;
			break;
		case 13:
			GameplayManager.gameplayManager.coinsCollected = 9;
			break;
		}
		yield return new WaitForSeconds (0.5f);
		levelFinishedParticleObject.SetActive (true);
		yield return new WaitForSeconds (2.4f);
		GameplayManager.gameplayManager.GameOver ();
	}

	/// <summary>
	/// Takes the first misplaced tile, then looks further down the list for the tile sitting in
	/// that tile's home slot and swaps the two, so at least the first tile lands home. If no tile
	/// is misplaced, nothing happens.
	/// </summary>
	public void ShowHint () {
		MosaicPartScript element1 = null;
		for (int i = 0; i < mosaicParts.Count; i++) {
			if (element1 == null && mosaicParts[i].GetComponent<MosaicPartScript> ().currentPositionIndex != mosaicParts[i].GetComponent<MosaicPartScript> ().originalPositionIndex) {
				element1 = mosaicParts[i].GetComponent<MosaicPartScript> ();
			} 
			else if (element1 != null && mosaicParts[i].GetComponent<MosaicPartScript> ().currentPositionIndex == element1.originalPositionIndex) {
				SwapElements (mosaicParts[i].GetComponent<MosaicPartScript> (), element1);
				break;
			}
		}
	}

}
