/*
 * Runs the card matching mode. When GlobalVariables.gameMode is 9, Awake resets the static state
 * and starts a delayed setup. That setup reads the level's difficulty, takes sprites from the
 * scene's hidden objects, builds a shuffled list of pair numbers and writes them onto the cards.
 * Difficulty sets the pair count (5, 8 or 12), whether a layout prefab is used, and how many of
 * the prepared cards are destroyed. ShowHint picks the pair to flash from clickedCards and
 * hintCards. FinishedGame sets score and coins on GameplayManager before calling its GameOver.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class MemoryGameManager : MonoBehaviour {

	public List<CardScript> cards; /// list of all possible cards
	public List<Sprite> listOfAllSprites; /// list of all possible sprites (from the hidden objects)
	public List<Sprite> selectedSprites;  /// list of the chosen sprites for the game

	/// <summary>
	/// Static, so it keeps its value across scene loads; Awake resets it to 0.
	/// </summary>
	public static int hits;
	public int numberOfPairs;

	/// <summary>
	/// After RandomizeIndices it holds numberOfPairs * 2 entries, with each pair number appearing
	/// twice in random order. Entry i is the pair given to card i.
	/// </summary>
	public List<int> randomizedIndices = new List<int> ();

	public static bool gamePaused;

	public int difficulty; /// 0-easy, 1-medium, 2-hard

	public Transform configHolder;
	public GameObject[] easyConfigs;
	public GameObject[] mediumConfigs;
	public GameObject configObject;
	/// hard configs
	private int[] config1 ;
	private int[] config2 ;
	private int[] config3;

	public Text numberOfHitsTextHolder;

	public List<CardScript> hintCards; /// list of the 2 cards to be hinted (easy and medium only)

	public static MemoryGameManager memoryGameManager;

	/// <summary>
	/// Static, so it outlives scene reloads, which is why Awake clears it. ShowHint chooses its
	/// branch from how many cards it holds.
	/// </summary>
	public static List<CardScript> clickedCards = new List<CardScript> ();

	void Awake(){
		gamePaused = false;

		/// hard configs
		config1 = new int[]{8,9,14,15,20,21}; /// indices of the cards to destroy for config 1
		// Each set lists six card positions in ascending order. Hard mode must be left with 24
		// cards for its 12 pairs, so cards.Count minus six has to equal 24.
		config2 = new int[]{2,3,12,17,26,27}; /// indices of the cards to destroy for config 2
		config3 = new int[]{6,11,12,17,18,23}; /// indices of the cards to destroy for config 3

		hits = 0;

		memoryGameManager = this;

		hintCards = new List<CardScript> ();

		clickedCards.Clear ();

		// Only gameMode 9 starts setup here; in other modes StartGame has to be called from
		// elsewhere.
		if (GlobalVariables.gameMode == (int)GameMode.MEMORY) {
			StartGame ();
		}
	}

	public void SelectSpritesForGame(){

		/// build the list of all possible sprites from the hidden objects
		foreach (Transform hiddenObjectTransform in GameplayManager.gameplayManager.hiddenObjectsHolder.transform) {
			// Keeps only children that carry ObjectProperties with a sprite. Sprites are appended
			// to listOfAllSprites, which is not cleared first.
			if (hiddenObjectTransform.GetComponent<ObjectProperties> () != null && hiddenObjectTransform.GetComponent<ObjectProperties>().objectSprite != null) {
				listOfAllSprites.Add (hiddenObjectTransform.GetComponent<ObjectProperties> ().objectSprite);
			} 
		}

		/// get rid of the hidden objects holder
		Destroy(GameplayManager.gameplayManager.hiddenObjectsHolder);

		/// get rid of the scene holder (we also get rid of all the sprites there that shouldn't be in the memory game)
		Destroy(GameObject.Find("SceneHolder/BackgroundHolder"));

		/// select sprites for the game (based on how many pairs of cards we have in this difficulty)
		int r;
		// Easy and medium instantiate a random layout prefab whose children give card positions
		// and scales. Hard uses no prefab, so its cards keep their own placement.
		switch (difficulty) {
		case 0: /// easy
			
			/// get random config
			r = Random.Range(0,easyConfigs.Length);
			configObject = Instantiate (easyConfigs[r],Vector2.zero,easyConfigs[r].transform.rotation);
			configObject.transform.position = Vector3.zero; 
			configObject.transform.localScale = Vector3.one;

			numberOfPairs = 5;
			break;
		case 1: /// medium
			
			/// get random config
			r = Random.Range(0,mediumConfigs.Length);
			configObject = Instantiate (mediumConfigs[r],Vector2.zero,mediumConfigs[r].transform.rotation);
			configObject.transform.position = Vector3.zero; 
			configObject.transform.localScale = Vector3.one;

			numberOfPairs = 8;
			break;
		case 2: /// hard


			numberOfPairs = 12;
			break;
		default:
			break;

		}

		// For example, easy starts the counter at "0 / 5".
		numberOfHitsTextHolder.text = "0 / " + numberOfPairs.ToString ();

		/// choose sprites (get one of each / half of needed)
		while (selectedSprites.Count < numberOfPairs) {
			// Draws without replacement, so selectedSprites gets numberOfPairs distinct entries.
			// listOfAllSprites needs at least that many sprites, for example 12 on hard.
			r = Random.Range (0, listOfAllSprites.Count); 
			selectedSprites.Add (listOfAllSprites [r]);
			listOfAllSprites.Remove (listOfAllSprites [r]);

		} 
	}

	public void PauseGame(){
		gamePaused = GameplayManager.gameStarted;
	}

	public void UnpauseGame(){
		gamePaused = GameplayManager.gameStarted;
	}

	private void RandomizeIndices(){

		/// copy each indices to be a pair
		List<int> originalIndices = new List<int> ();
		// Produces 0,0,1,1,…; with 5 pairs that is ten entries.
		for (int i = 0; i < numberOfPairs; i++) {
			originalIndices.Add (i);
			originalIndices.Add (i);
		} 

		while (randomizedIndices.Count < numberOfPairs * 2) {
			// Picking a random entry and removing it shuffles the list. Remove drops the first
			// equal value rather than index r, which gives the same result because equal values
			// are interchangeable.
			int r = Random.Range (0, originalIndices.Count);
			 randomizedIndices.Add (originalIndices[r]);
			originalIndices.Remove (originalIndices [r]);
		}


	}

	public void SetSpritesAndIndicesToCards(){
		
		// laps is fixed before any removal. The loop therefore removes cards.Count minus 10 cards
		// on easy, or minus 16 on medium, leaving exactly two cards per pair. For example, 30
		// cards on easy lose 20 at random.
		int laps = cards.Count; 

		switch (difficulty) {
		case 0:
			for (int i = 10; i < laps; i++) {
				int r = Random.Range (0, cards.Count);
				GameObject objectToDestroy = cards [r].gameObject;
				cards.RemoveAt (r);
				Destroy (objectToDestroy);
			}

			/// set sprites
			for (int i = 0; i < randomizedIndices.Count; i++) {
				// Card i takes pair randomizedIndices[i], that pair's sprite, and the scale and
				// position of layout child i. The prefab therefore needs at least as many children
				// as there are cards left.
				if (cards [i].gameObject.activeInHierarchy) {
					cards [i].index = randomizedIndices [i];
					cards [i].image = selectedSprites [randomizedIndices [i]];
					cards [i].transform.GetChild (0).GetChild (2).GetChild (0).GetComponent<SpriteRenderer> ().sprite = selectedSprites [randomizedIndices [i]];
					cards [i].transform.localScale = configObject.transform.GetChild (i).transform.localScale;
					cards [i].transform.position = configObject.transform.GetChild (i).transform.position;
				}
			}

			break;
		case 1:
			for (int i = 16; i < laps; i++) {
				int r = Random.Range (0, cards.Count);
				GameObject objectToDestroy = cards [r].gameObject;
				cards.RemoveAt (r);
				Destroy (objectToDestroy);
			}
			for (int i = 0; i < randomizedIndices.Count; i++) {
				if (cards [i].gameObject.activeInHierarchy) {
					cards [i].index = randomizedIndices [i];
					cards [i].image = selectedSprites [randomizedIndices [i]];
					cards [i].transform.GetChild (0).GetChild (2).GetChild (0).GetComponent<SpriteRenderer> ().sprite = selectedSprites [randomizedIndices [i]];
					cards [i].transform.localScale = configObject.transform.GetChild (i).transform.localScale;
					cards [i].transform.position = configObject.transform.GetChild (i).transform.position;
				}
			}
			break;
		case 2:

			// Picks one of the three hole patterns at random.
			int randomConfig = Random.Range (0, 3);
			switch (randomConfig) {
			case 0:
				for (int i = 0; i < config1.Length; i++) {
					// Walks the set from last to first. For config1 that removes positions 21, 20,
					// 15, 14, 9 and 8, so earlier removals never shift the positions still to
					// come.
					GameObject objectToDestroy = cards [config1 [config1.Length - 1 - i]].gameObject;
					cards.RemoveAt (config1 [config1.Length - 1 - i]);
					Destroy (objectToDestroy);
				}

				break;
			case 1:
				for (int i = 0; i < config2.Length; i++) {
					GameObject objectToDestroy = cards [config2 [config2.Length - 1 - i]].gameObject;
					cards.RemoveAt (config2 [config2.Length - 1 - i]);
					Destroy (objectToDestroy);
				}
				break;
			case 2:
				for (int i = 0; i < config3.Length; i++) {
					GameObject objectToDestroy = cards [config3 [config3.Length - 1 - i]].gameObject;
					cards.RemoveAt (config3 [config3.Length - 1 - i]);
					Destroy (objectToDestroy);
				}
				break;
			default:
				break;
			}

			// On hard, only the index and sprite are set; positions and scales stay as placed.
			for (int i = 0; i < randomizedIndices.Count; i++) {
				if (cards [i].gameObject.activeInHierarchy) {
					cards [i].index = randomizedIndices [i];
					cards [i].image = selectedSprites [randomizedIndices [i]];
					cards [i].transform.GetChild (0).GetChild (2).GetChild (0).GetComponent<SpriteRenderer> ().sprite = selectedSprites [randomizedIndices [i]];

				}
			}
			break;
		default:
			break;

		}

	}

	public void FinishedGame(){
		
		GameplayManager.gameStarted = false;

		// The score uses only the pair count: numberOfPairs * basicPointsValue * 3. For example, 8
		// pairs with a basic value of 10 give 240.
		GameplayManager.gameplayManager.score = numberOfPairs * GlobalVariables.basicPointsValue * 3; 

		// Coins equal the pair count at each difficulty.
		switch (difficulty) {
		case 0:
			GameplayManager.gameplayManager.coinsCollected = 5;
			break;
		case 1:
			GameplayManager.gameplayManager.coinsCollected = 8;
			break;
		case 2:
			GameplayManager.gameplayManager.coinsCollected = 12;
			break;
		default:
			break;
		}

		GameplayManager.gameplayManager.GameOver ();

	}

	public void StartGame(){
		// The coroutine is started by its name string, so renaming StartGameCoroutine breaks this
		// call without a compile error.
		StartCoroutine ("StartGameCoroutine");
	}

	IEnumerator StartGameCoroutine(){
		yield return new WaitForSeconds (.04f);

		GameplayManager.gameplayManager.GetNumberOfHiddenObjects ();
		// The entries are strings. int.Parse throws on a non-numeric entry, and only 0, 1 and 2
		// match a layout case.
		difficulty = int.Parse(GameplayManager.gameplayManager.difficultiesByLevels [GlobalVariables.selectedLevel]);

		// The order matters. SelectSpritesForGame sets numberOfPairs, RandomizeIndices uses it,
		// and SetSpritesAndIndicesToCards needs both selectedSprites and randomizedIndices.
		SelectSpritesForGame ();
		RandomizeIndices ();
		SetSpritesAndIndicesToCards ();
	}

	public void ShowHint(){
		
		// With nothing clicked, a random unfinished card and its partner are chosen once. Later
		// calls replay the same pair until hintCards is cleared.
		if (clickedCards.Count == 0) {
			if (hintCards.Count == 0) {
				bool cardFound = false;
				while (!cardFound) {
					int cardIndex = UnityEngine.Random.Range (0, cards.Count);
					// Keeps drawing random indices until it finds a card whose done flag is false.
					if (!cards [cardIndex].done) {
						hintCards.Add (cards [cardIndex]);
						cardFound = true;
						break;

					} 
				}

				/// get the 2nd same card
				for (int i = 0; i < cards.Count; i++) {
					// The partner is the other card with the same pair index.
					if (cards [i].index == hintCards[0].index && cards[i] != hintCards[0]) { 
						hintCards.Add (cards [i]);
						break;
					}
				}

				for (int i = 0; i < hintCards.Count; i++) {

					hintCards[i].transform.GetChild (0).GetComponent<Animator> ().Play ("CardHintedAnimation", 0, 0f);  
				} 
			} else {
				/// hintCards are previously chosen
				for (int i = 0; i < hintCards.Count; i++) {
					hintCards [i].transform.GetChild (0).GetComponent<Animator> ().Play ("CardHintedAnimation", 0, 0f); 
				} 
			}
		} else if (clickedCards.Count == 1) {
			// With one card clicked, the hint switches to that card's pair. Child 0 of its first
			// child is hidden and child 2 shown, and only the partner plays the hint animation.
			// With two or more clicked, nothing happens.
			hintCards.Clear ();
			hintCards.Add (clickedCards [0]);
			hintCards [0].transform.GetChild (0).GetChild(0).gameObject.SetActive (false);
			hintCards [0].transform.GetChild (0).GetChild(2).gameObject.SetActive (true);
			for (int i = 0; i < cards.Count; i++) { 
				if (cards [i].index == hintCards [0].index && cards [i] != hintCards [0]) {
					hintCards.Add (cards [i]);
					break;
				}
			}

			hintCards [1].transform.GetChild (0).GetComponent<Animator> ().Play ("CardHintedAnimation", 0, 0f); 
		}
	}
}
