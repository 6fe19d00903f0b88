/*
 * Runs the first-play tutorial for each game mode. It loads the mode's tutorial strings, types
 * them into a popup one at a time, and walks a per-mode step counter that moves a mask hole and
 * hand animations onto whatever the player must touch next. ShowTutorial copies GameplayManager
 * state into local fields, disables GameplayManager and rewires the hint button, so hits, hints
 * and scoring during the tutorial go through this class's Update and HintButtonPressed. Popup
 * taps, object hits, hint presses and the mode checks in Update each call NextStep, which
 * dispatches to a NextStep_ method for the current mode. When the counter reaches the mode's entry
 * in numberOfSteps_WholeTutorial, or the player skips, SkipTutorial copies state back, records
 * completion in PlayerPrefs and destroys this object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.EventSystems;

/// <summary>
/// Static fields are shared by all instances and keep their values from one instance to the next.
/// tutorialTexts is cleared on each parse, the zoom-state trio is refreshed by
/// CopyFromGameplayManager, and Start sets nextTutorialStepIsText only for flashlight, mosaic and
/// memory modes.
/// </summary>
public class TutorialManager : MonoBehaviour {

	/// <summary>
	/// Number of tutorial strings per game mode, indexed by the integer gameMode. One JSON array
	/// holds every mode's strings, so a mode's first string sits at the sum of the earlier entries.
	/// For mode index 5 that sum is 6+1+1+1+1 = 10, and strings 10, 11 and 12 are read.
	/// </summary>
	private int[] numberOfSteps_Text = {6, 1, 1, 1, 1, 3, 1, 1, 3, 3};
	/// <summary>
	/// Per mode, the step number that ends the tutorial. Each NextStep_ method increments
	/// currentStep and calls SkipTutorial once it is greater than or equal to this entry. Entries
	/// can exceed the text counts because some steps are interactive and show no string.
	/// </summary>
	private int[] numberOfSteps_WholeTutorial = {13, 2, 2, 2, 2, 6, 1, 1, 6, 6};

	/// <summary>
	/// Offset of this mode's first string in the JSON array, computed by
	/// ParseTutorialForAdequateGameplay.
	/// </summary>
	int startIndex = 0;
	/// <summary>
	/// Queue of strings still to show. TypeTutorialText always displays element 0 and removes it,
	/// so every typed step consumes one entry. NextStepOfTutorial closes the popup instead once the
	/// queue is empty.
	/// </summary>
	public static List<string>tutorialTexts = new List<string>();
	private int gameMode = 1;
	public Text textTutorial;
	private string chosenLanguage = "en";
	/// <summary>
	/// Seconds between typed characters. A 40-character string takes about 2 seconds, plus the 0.5
	/// s lead-in.
	/// </summary>
	private float pauseBetween2Letters = 0.05f;
	/// <summary>
	/// Set by a tap during typing; it makes TypeTutorialText stop typing and show the whole string.
	/// </summary>
	private bool showFullMsg = false;
	/// <summary>
	/// True only after a string has been fully shown. ShowFullTextForTutorial uses it to tell a tap
	/// that finishes typing from a tap that continues.
	/// </summary>
	private bool canTapToContinue = false;

	private Transform maskHoleHolder;
	private Transform canvas;

	/// <summary>
	/// Zoom permission flags raised during the regular tutorial's zoom steps; nothing in this class
	/// reads them.
	/// </summary>
	public static bool zoomAllowed = false;
	public static bool canZoomIn = false;
	public static bool canZoomOut = false;


	/// <summary>
	/// Copies of GameplayManager's zoom state taken in CopyFromGameplayManager. Update ignores
	/// object taps while isZooming or isMovingZoomedImage is true. isZoomedIn decides whether
	/// HintButtonPressed and CopyToGameplayManager zoom out first.
	/// </summary>
	public static bool isMovingZoomedImage = false;
	public static bool isZooming = false;
	public static bool isZoomedIn = false;
	/// <summary>
	/// The hidden-object lists, score, counters, pool and interface fields are filled by
	/// CopyFromGameplayManager. Both lists are assigned by reference, so changes made here also
	/// change GameplayManager's lists.
	/// </summary>
	private List<ObjectProperties> currentHiddenObjects = new List<ObjectProperties>();
	private int score = 0;
	private int basicPointsValue = 0;
	private int coinsCollected = 0;
	private GameObject[] hitGraphicsPool;
	private List<ObjectProperties> remainingHiddenObjectsList = new List<ObjectProperties>();
	/// <summary>
	/// Index into currentHiddenObjects of the hinted object, or -1 for none. ShowHint picks a
	/// random index when it is -1, and Update resets it to -1 when that object is found.
	/// </summary>
	private int hintedObjectIndex = 0;
	private GameObject hintHolder;
	private Transform  hiddenObjectsHolderInterface;

	/// <summary>
	/// Starts at 1 for the first popup string. Each NextStep_ method increments it before acting,
	/// so each switch case names the step being entered.
	/// </summary>
	private int currentStep  = 1;

    /// <summary>
    /// Gate for Update's hit test. MoveHighlight and flashlight step 4 open it, and a successful
    /// hit closes it so only one object counts per step.
    /// </summary>
    private bool canClickOnObjects = false;

    public GameObject handObjectHolder;

    public Transform flashLightHolder;
    public GameObject flashlightTutorialObject;

    /// <summary>
    /// When true, a continue tap leaves the popup open because the next step types another string
    /// straight away. When false, the popup closes so the player can act on the scene.
    /// </summary>
    public static bool nextTutorialStepIsText = false;

    public MosaicGameManager mosaicGameManager;
    public MosaicPartScript mosaicPart, secondMosaicPart;
    /// <summary>
    /// One-shot latch for Update's mosaic and memory checks, shared by both modes. It is set when a
    /// check fires so NextStep runs only once, and it is cleared again in step 4 so the next check
    /// can fire.
    /// </summary>
    public bool mosaicPartSelected = false;

    public MemoryGameManager memoryGameManager;
    public CardScript card1, card2;


	private static TutorialManager instance;
	/// <summary>
	/// Found with FindObjectOfType on first access and cached; returns null if the scene has no
	/// TutorialManager.
	/// </summary>
	public static TutorialManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(TutorialManager)) as TutorialManager;
			}

			return instance;
		}
	}
	
	/// <summary>
	/// Caches child transforms and the scene Canvas. The hand holder found here replaces any value
	/// assigned in the inspector.
	/// </summary>
	void Awake()
	{
		maskHoleHolder = transform.Find ("MaskHoleHolder");
        handObjectHolder = transform.Find("TutorialHands/TapHandAnimationHolder").gameObject;
		canvas = GameObject.Find ("Canvas").transform;
	}


	/// <summary>
	/// Mode and language are read from globals before parsing, because the resource name is built
	/// from chosenLanguage and the string range from gameMode. StickToHole runs first so the mask's
	/// side panels frame the hole before it is ever shown.
	/// </summary>
	void Start() 
	{
		gameMode = GlobalVariables.gameMode;
		chosenLanguage = LanguageManager.selectedLanguage;

		StickToHole ();

		ParseTutorialForAdequateGameplay(gameMode);

		// When GlobalVariables.isAmazon is set in regular mode, the hint starts fully charged and
		// usable, with hintValue 0. With the same flag in other modes, SkipTutorial restarts hint
		// charging instead.
		if (GlobalVariables.isAmazon && gameMode == (int)GameMode.REGULAR) 
		{
			GameplayManager.gameplayManager.hintReady = true;
			LevelControler.Instance.hintButtonIcon.color = Color.white;
			LevelControler.Instance.hintButtonBackground.fillAmount = 1;
			LevelControler.Instance.hintButtonAnimator.GetComponent<Button>().enabled = true;
			GameplayManager.gameplayManager.hintValue = 0;
		}
        if (gameMode == (int)GameMode.FLASHLIGHT)
        {
            // In flashlight mode, the first hidden object more than 1.7 world units from the
            // flashlight becomes the tutorial target, so the player has to drag the light to reach
            // it. If no object is that far away, flashlightTutorialObject keeps whatever value it
            // already had.
            flashLightHolder = GameObject.Find("ScenePrefab/FlashLightHolder/FlashLight").transform;
            foreach (ObjectProperties objectProperties in GameplayManager.gameplayManager.currentHiddenObjects) {
                float distance = Vector2.Distance(flashLightHolder.position, objectProperties.transform.position);
                if (distance > 1.7f) {
                    flashlightTutorialObject = objectProperties.gameObject;
                    break;
                }
            }
            // Hidden-object colliders are switched off here. Flashlight step 4 enables the
            // target's collider again, and Update's flashlight branch re-enables colliders after a
            // hit.
            foreach (ObjectProperties objectProperties in GameplayManager.gameplayManager.currentHiddenObjects)
            {
                if (objectProperties != flashlightTutorialObject)
                {
                    objectProperties.transform.Find("AnimationHolder/ObjectSprite").GetComponent<Collider2D>().enabled = false;
                }
            }
            SetObjectPositionToCanvasPosition(handObjectHolder, flashLightHolder.transform.position);
            currentHiddenObjects = GameplayManager.gameplayManager.currentHiddenObjects;
            // The flashlight stays frozen until step 3. nextTutorialStepIsText keeps the popup
            // open after the first tap, because step 2 types another string.
            flashLightHolder.GetComponent<FlashLightControler>().enabled = false;
            nextTutorialStepIsText = true;
        }
        // Mosaic and memory also go from one string straight to another, so the popup stays open
        // into step 2.
        if (gameMode == (int)GameMode.MOSAIC)
        {
            nextTutorialStepIsText = true;
            mosaicGameManager = GameObject.Find("MosaicGamePanel").GetComponent<MosaicGameManager>();
            mosaicPartSelected = false;
        }
        if (gameMode == (int)GameMode.MEMORY)
        {
            nextTutorialStepIsText = true;
            memoryGameManager = GameObject.Find("CardGame").GetComponent<MemoryGameManager>();
            mosaicPartSelected = false;
            // All card colliders start off. Steps 3 and 4 enable only the two cards of one pair,
            // and completion or SkipTutorial enables them all.
            for (int i = 0; i < memoryGameManager.cards.Count; i++)
            {
                memoryGameManager.cards[i].GetComponent<BoxCollider2D>().enabled = false;
            }
        }
        transform.Find("TutorialHolder/AnimationHolder/TextHolderTutorial/TextContinue").GetComponent<Text>().text = LanguageManager.tapToContinue;
        transform.Find("TutorialHolder/AnimationHolder/SkipButton/Text").GetComponent<Text>().text = LanguageManager.skip;
    }

	/// <summary>
	/// Moves the four side panels of the mask so each panel's inner edge meets one edge of the
	/// hole, leaving only the hole uncovered. Edges are centre ± half size. For a hole at x 0 with
	/// width 200, minHoleX is -100, so a left panel 1000 wide is centred at -600 and its right edge
	/// lands on -100. Each panel keeps its position on the other axis.
	/// </summary>
	private void StickToHole() 
	{
		Transform holeFrame = maskHoleHolder.Find ("MaskHole");

		float minHoleX = (holeFrame.GetComponent<RectTransform> ().anchoredPosition.x - holeFrame.GetComponent<RectTransform> ().sizeDelta.x / 2);
		float maxHoleX = (holeFrame.GetComponent<RectTransform> ().anchoredPosition.x + holeFrame.GetComponent<RectTransform> ().sizeDelta.x / 2);
		float maxHoleY = (holeFrame.GetComponent<RectTransform> ().anchoredPosition.y + holeFrame.GetComponent<RectTransform> ().sizeDelta.y / 2);
		float minHoleY = (holeFrame.GetComponent<RectTransform> ().anchoredPosition.y - holeFrame.GetComponent<RectTransform> ().sizeDelta.y / 2);


		// LEFT END
		Transform holeSide = maskHoleHolder.Find ("MaskHoleLeft");
		holeSide.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (minHoleX 
			- holeSide.GetComponent<RectTransform> ().sizeDelta.x / 2, holeSide.GetComponent<RectTransform> ().anchoredPosition.y);
		// RIGHT END
		holeSide = maskHoleHolder.Find ("MaskHoleRight");
		holeSide.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (maxHoleX 
			+ holeSide.GetComponent<RectTransform> ().sizeDelta.x / 2, holeSide.GetComponent<RectTransform> ().anchoredPosition.y);
		// UP END
		holeSide = maskHoleHolder.Find ("MaskHoleUp");
		holeSide.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (holeSide.GetComponent<RectTransform> ().anchoredPosition.x, 
			maxHoleY + holeSide.GetComponent<RectTransform> ().sizeDelta.y / 2);
		// DOWN END
		holeSide = maskHoleHolder.Find ("MaskHoleDown");
		holeSide.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (holeSide.GetComponent<RectTransform> ().anchoredPosition.x, 
			minHoleY - holeSide.GetComponent<RectTransform> ().sizeDelta.y / 2);
	}

	/// <summary>
	/// Sums numberOfSteps_Text over all modes before indexOfGameplay to get startIndex, then copies
	/// that mode's count of strings from the language file's "xml" array into tutorialTexts. For
	/// index 2 this gives startIndex 6+1 = 7 and one string, element 7. For a positive index,
	/// startIndex is added to rather than reset, so the method expects one call per instance.
	/// </summary>
	public void ParseTutorialForAdequateGameplay(int indexOfGameplay) 
	{
		if (indexOfGameplay > 0) 
		{
			for (int i = 0; i < indexOfGameplay; i++) 
			{
				startIndex += numberOfSteps_Text[i];
			}
		} 
		else
			startIndex = 0;

		if (tutorialTexts.Count > 0)
			tutorialTexts.Clear ();
		
		// The resource name depends on the language, for example Tutorials_en for the default
		// chosenLanguage. Every mode reads from this one file.
		TextAsset load = (TextAsset)Resources.Load ("Languages/Tutorials/Tutorials_" + chosenLanguage);
		
		JsonData dataInput = JsonMapper.ToObject(load.text);
		for (int i = startIndex; i < startIndex + numberOfSteps_Text[indexOfGameplay]; i++)
		{
			tutorialTexts.Add((string)dataInput["xml"][i]);
		}
	}

	/// <summary>
	/// Entry point for the tutorial. It takes over gameplay state and input first, then clears the
	/// text box so no old string flashes, and activates the holder. After a 0.2 s wait,
	/// StartTutorial opens the popup and types the first string.
	/// </summary>
	public void ShowTutorial() 
	{
        CopyFromGameplayManager();

        GameplayManager.gameplayManager.enabled = false;
	
		showFullMsg = false;
		textTutorial.text = string.Empty;
		
		transform.Find("TutorialHolder").gameObject.SetActive(true);

		Invoke("StartTutorial", 0.2f);
	}

	/// <summary>
	/// Called by name through Invoke. Opens the popup through MenuManager and starts typing step
	/// 1's string.
	/// </summary>
	private void StartTutorial() 
	{
		canvas.GetComponent<MenuManager>().ShowPopUpMenu(transform.Find("TutorialHolder").gameObject);

		StartCoroutine("TypeTutorialText");
	}

	/// <summary>
	/// Types the next queued string, or closes the popup when the queue is empty. The coroutine is
	/// started by name so that SkipTutorial can stop it with StopCoroutine using the same name.
	/// </summary>
	public void NextStepOfTutorial()
	{
		showFullMsg = false;
		
		if (tutorialTexts.Count > 0) 
		{
			StartCoroutine ("TypeTutorialText");
		} 
		else 
		{
			canvas.GetComponent<MenuManager>().ClosePopUpMenu(transform.Find("TutorialHolder").gameObject);
		}
	}
	
	/// <summary>
	/// Popup tap handler with two stages. While a string is typing, the tap only sets showFullMsg
	/// so the string appears in full. Once TypeTutorialText has set canTapToContinue, the tap
	/// clears that flag, closes the popup unless the next step is text, and advances. Clearing
	/// canTapToContinue first stops a double tap from advancing twice.
	/// </summary>
	public void ShowFullTextForTutorial()
	{
		if (canTapToContinue) 
		{
			canTapToContinue = false;

            if (!nextTutorialStepIsText)
                canvas.GetComponent<MenuManager>().ClosePopUpMenu(transform.Find("TutorialHolder").gameObject);

			NextStep();
		}
		else 
		{
			if (!showFullMsg)
				showFullMsg = true;
		}
	}

	/// <summary>
	/// Routes to the current mode's step method; any mode not listed is ignored.
	/// </summary>
	public void NextStep()
	{
		switch (gameMode) 
		{
		case (int)GameMode.REGULAR:
			NextStep_Regular();
			break;
			
		case (int)GameMode.TIMEATTACK:
			NextStep_TimeAttack();
			break;
			
		case (int)GameMode.PICTURES:
			NextStep_Pictures();
			break;
			
		case (int)GameMode.SILHOUETTES:
			NextStep_Silhouettes();
			break;
			
		case (int)GameMode.ANAGRAM:
			NextStep_Anagram();
			break;
			
		case (int)GameMode.FLASHLIGHT:
			NextStep_FlashLight();
			break;
			
		case (int)GameMode.SCENEPARTS:
			NextStep_SceneParts();
			break;
			
		case (int)GameMode.FINDDIFFS:
			NextStep_FindTheDifference();
			break;

        case (int)GameMode.MOSAIC:
			NextStep_MosaicGame();
			break;

        case (int)GameMode.MEMORY:
            NextStep_MemoryGame();
            break;
            
		}
	}

	/// <summary>
	/// After a 0.5 s pause, appends tutorialTexts[0] one character every pauseBetween2Letters,
	/// breaking out as soon as showFullMsg is set. It then writes the full string, resets
	/// showFullMsg, dequeues the string and allows a continue tap. The string is removed only at
	/// the end, so stopping the coroutine mid-typing leaves it in the queue. Callers need a
	/// non-empty queue; NextStepOfTutorial checks this.
	/// </summary>
	IEnumerator TypeTutorialText() 
	{
		yield return new WaitForSeconds(0.5f);

		textTutorial.text = string.Empty;
		for (int i = 0; i < tutorialTexts[0].Length; i++) 
		{
			if (!showFullMsg)
			{
				textTutorial.text += tutorialTexts[0][i];
				yield return new WaitForSeconds(pauseBetween2Letters);
			}
			else
			{
				break;
			}
		}
		textTutorial.text = tutorialTexts[0];
		showFullMsg = false;
		tutorialTexts.RemoveAt(0);

		canTapToContinue = true;
	}

	/// <summary>
	/// Ends the tutorial, both when the player presses skip and when a NextStep_ method passes the
	/// final step. It stops typing, closes the popup and hands state back to GameplayManager, which
	/// also schedules this object's destruction. It then records completion for the current mode in
	/// PlayerPrefs and GlobalVariables, and saves PlayerPrefs at the end.
	/// </summary>
	public void SkipTutorial() 
	{
		StopCoroutine ("TypeTutorialText");

		canvas.GetComponent<MenuManager>().ClosePopUpMenu(transform.Find("TutorialHolder").gameObject);

        CopyToGameplayManager();

        switch (gameMode)
        {
            case (int)GameMode.REGULAR:
                PlayerPrefs.SetInt("TutorialCompletedRegular", 1);
                GlobalVariables.tutorialCompletedRegular = true;
                break;
            case (int)GameMode.TIMEATTACK:
                PlayerPrefs.SetInt("TutorialCompletedTimeAttack", 1);
                GlobalVariables.tutorialCompletedTimeAttack = true;
                break;
            case (int)GameMode.PICTURES:
                PlayerPrefs.SetInt("TutorialCompletedPictures", 1);
                GlobalVariables.tutorialCompletedPictures = true;
                break;
            case (int)GameMode.SILHOUETTES:
                PlayerPrefs.SetInt("TutorialCompletedSilhouettes", 1);
                GlobalVariables.tutorialCompletedSilhouettes = true;
                break;
            case (int)GameMode.ANAGRAM:
                PlayerPrefs.SetInt("TutorialCompletedAnagram", 1);
                GlobalVariables.tutorialCompletedAnagram = true;
                break;
            case (int)GameMode.FLASHLIGHT:
                PlayerPrefs.SetInt("TutorialCompletedFlashlight", 1);
                GlobalVariables.tutorialCompletedFlashlight = true;
                break;
            case (int)GameMode.SCENEPARTS:
                PlayerPrefs.SetInt("TutorialCompletedSceneParts", 1);
                GlobalVariables.tutorialCompletedSceneParts = true;
                break;
            case (int)GameMode.FINDDIFFS:
                PlayerPrefs.SetInt("TutorialCompletedFindTheDifference", 1);
                GlobalVariables.tutorialCompletedFindTheDifference = true;
                break;

            case (int)GameMode.MOSAIC:
                PlayerPrefs.SetInt("TutorialCompletedMosaicGame", 1);
                GlobalVariables.tutorialCompletedMosaicGame = true;
                // Mosaic parts disabled in step 2 are re-enabled here, so skipping partway through
                // leaves the whole puzzle usable.
                for (int i = 0; i < mosaicGameManager.mosaicParts.Count; i++)
                    mosaicGameManager.mosaicParts[i].enabled = true;
                break;

            case (int)GameMode.MEMORY:
                PlayerPrefs.SetInt("TutorialCompletedMemoryGame", 1);
                GlobalVariables.tutorialCompletedMemoryGame = true;
                for (int i = 0; i < memoryGameManager.cards.Count; i++)
                    memoryGameManager.cards[i].GetComponent<BoxCollider2D>().enabled = true;
                break;
                
        }

		// With this flag set, modes other than regular start GameplayManager's hint charge from
		// the current time.
		if (GlobalVariables.isAmazon && gameMode != (int)GameMode.REGULAR)
		{
			GameplayManager.gameplayManager.hintFillStartTime = Time.time;
			GameplayManager.gameplayManager.StartCoroutine("HintProgressCoroutine");
		}

        PlayerPrefs.Save();
	}

    /// <summary>
    /// Treats a screen whose diagonal is at least 6 inches as a tablet, using pixel size divided by
    /// dpi. For 1536 x 2048 at 264 dpi the sides are about 5.8 and 7.8 inches and the diagonal
    /// about 9.7, so the result is true. A dpi of 0 makes the sizes infinite, which also returns
    /// true. A UnityException returns false.
    /// </summary>
    public static bool IsTablet()
    {
        try
        {
            float screenWidth = Screen.width / Screen.dpi;
            float screenHeight = Screen.height / Screen.dpi;
            double size = Mathf.Sqrt(Mathf.Pow(screenWidth, 2) + Mathf.Pow(screenHeight, 2));
            return size >= 6;
        }
        catch (UnityException)
        {
            return false;
        }
    }

	/// <summary>
	/// Regular mode alternates popup strings at steps 1, 3, 6, 8, 10 and 12 with guided actions.
	/// The player taps the first object at step 2, the hint button at step 4 and the hinted object
	/// at step 5, then meets zoom actions at steps 7, 9 and 11. Object hits reach this method from
	/// Update, the hint from ShowHint, and string steps from ShowFullTextForTutorial.
	/// </summary>
	void NextStep_Regular()
	{
        #region [TABLET]
        // On tablets, leaving step 5 jumps straight to 12 and drops the three strings for steps 6,
        // 8 and 10, which skips the zoom lessons. By then two of the six strings are used, so the
        // one left at the head is the string step 12 types.
        if (IsTablet() && currentStep == 5)
        {
            Transform handHolder = transform.Find("TutorialHands/TapHandAnimationHolder");
            handHolder.gameObject.SetActive(false);
            currentStep = 12;
            tutorialTexts.RemoveRange(0, 3);
        }
        else
        {
            currentStep++;
        }
        #endregion

		if (currentStep >= numberOfSteps_WholeTutorial [gameMode])
		{
			SkipTutorial();
			return;
		}
		switch (currentStep) 
		{
		// The hole first jumps to the first entry of the hidden-objects interface list, then after
		// 0.8 s slides to the first hidden object in the scene. MoveHighlight enables that
		// object's collider and the tap hand when the hole arrives.
		case 2:
			maskHoleHolder.gameObject.SetActive(true);
			maskHoleHolder.position = canvas.Find("GameplayPanel/HiddenObjectsHolder").GetChild(0).position;
			StartCoroutine(MoveHighlight(0.8f, GameplayManager.gameplayManager.currentHiddenObjects[0].objectPosition, 0));
			return;
		// Hides the mask and hand, reopens the popup and types the next string.
		case 3:
			maskHoleHolder.gameObject.SetActive(false);
			Transform handHolder = transform.Find("TutorialHands/TapHandAnimationHolder");
			handHolder.gameObject.SetActive(false);
			canvas.GetComponent<MenuManager>().ShowPopUpMenu(transform.Find("TutorialHolder").gameObject);
			NextStepOfTutorial();
			return;
		// Centres the hole and slides it onto the hint button. Pressing the button runs
		// HintButtonPressed, and its ShowHint advances to step 5.
		case 4:
			maskHoleHolder.gameObject.SetActive(true);
			StartCoroutine(MoveHighlightToHint(canvas.Find("GameplayPanel/HintButton").position));
			return;
		// ShowHint has already set hintedObjectIndex, so the hole goes straight to that object,
		// with no delay, and enables its collider on arrival.
		case 5:
			StartCoroutine(MoveHighlight(0.0f, GameplayManager.gameplayManager.currentHiddenObjects[hintedObjectIndex].objectPosition, hintedObjectIndex));
			return;
		case 6:
			maskHoleHolder.gameObject.SetActive(false);
			handHolder = transform.Find("TutorialHands/TapHandAnimationHolder");
			handHolder.gameObject.SetActive(false);
			canvas.GetComponent<MenuManager>().ShowPopUpMenu(transform.Find("TutorialHolder").gameObject);
			NextStepOfTutorial();
			return;
		// Centres the hole on screen, raises the zoom-in flags and plays the zoom-in hand there.
		// The text box is cleared because no popup string belongs to this step.
		case 7:
            maskHoleHolder.gameObject.SetActive(true);

            SetObjectPositionToCanvasPosition(maskHoleHolder.gameObject, Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0)));

            zoomAllowed = true;
            canZoomIn = true;

			Transform zoomHandHolder = transform.Find("TutorialHands/ZoomHand/zoomHandAnimationHolder");
			zoomHandHolder.position = maskHoleHolder.position;
			zoomHandHolder.gameObject.SetActive(true);
			zoomHandHolder.GetComponent <Animator>().Play("TutorialZoomInHand");

			textTutorial.text = string.Empty;

			return;
		case 8:
			zoomHandHolder = transform.Find("TutorialHands/ZoomHand/zoomHandAnimationHolder");
			zoomHandHolder.gameObject.SetActive(false);
			maskHoleHolder.gameObject.SetActive(false);

			canvas.GetComponent<MenuManager>().ShowPopUpMenu(transform.Find("TutorialHolder").gameObject);
			NextStepOfTutorial();

			return;
		// The hole reappears where step 7 placed it, and the tap hand plays its move animation
		// over it.
		case 9:
			maskHoleHolder.gameObject.SetActive(true);

			zoomAllowed = true;

			Transform handAnim = transform.Find("TutorialHands/TapHandAnimationHolder");
			handAnim.position = maskHoleHolder.position;
			handAnim.gameObject.SetActive(true);
			handAnim.GetComponent <Animator>().Play("TutorialMoveHand");

			textTutorial.text = string.Empty;

			return;
		case 10:
			maskHoleHolder.gameObject.SetActive(false);
			handHolder = transform.Find("TutorialHands/TapHandAnimationHolder");
			handHolder.gameObject.SetActive(false);
			canvas.GetComponent<MenuManager>().ShowPopUpMenu(transform.Find("TutorialHolder").gameObject);
			NextStepOfTutorial();
			return;
		// Works like step 7, but raises canZoomOut and plays the zoom-out hand animation.
		case 11:
			maskHoleHolder.gameObject.SetActive(true);

			zoomAllowed = true;
			canZoomOut = true;

			zoomHandHolder = transform.Find("TutorialHands/ZoomHand/zoomHandAnimationHolder");
			zoomHandHolder.position = maskHoleHolder.position;
			zoomHandHolder.gameObject.SetActive(true);
			zoomHandHolder.GetComponent <Animator>().Play("TutorialZoomOutHand");

			textTutorial.text = string.Empty;

			return;
		case 12:
			zoomHandHolder = transform.Find("TutorialHands/ZoomHand/zoomHandAnimationHolder");
			zoomHandHolder.gameObject.SetActive(false);
			maskHoleHolder.gameObject.SetActive(false);

			canvas.GetComponent<MenuManager>().ShowPopUpMenu(transform.Find("TutorialHolder").gameObject);
			NextStepOfTutorial();

			return;
		default:
			return;
		}
        
	}

	/// <summary>
	/// Modes without guided actions only count string steps. Each continue tap increments
	/// currentStep until it reaches the mode's total, and then SkipTutorial runs.
	/// </summary>
	void NextStep_TimeAttack()
	{
		currentStep++;
		
		if (currentStep >= numberOfSteps_WholeTutorial [gameMode])
			SkipTutorial();
	}

	/// <summary>
	/// Same string-only progression as NextStep_TimeAttack.
	/// </summary>
	void NextStep_Pictures()
	{
		currentStep++;
		
		if (currentStep >= numberOfSteps_WholeTutorial [gameMode])
			SkipTutorial();
	}

    /// <summary>
    /// Flashlight mode shows strings at steps 1 and 2. At step 3 the player drags the light while a
    /// hand demonstrates, at step 4 the player taps the now-lit target, and step 5 shows the last
    /// string. Update moves from 3 to 4 by distance and from 4 to 5 through the hit.
    /// </summary>
    void NextStep_FlashLight()
    {
        currentStep++;

        if (currentStep >= numberOfSteps_WholeTutorial[gameMode])
        {
            SkipTutorial();
            return;
        }
        switch (currentStep)
        {
            // Keeps the popup open for a second string. Clearing nextTutorialStepIsText makes the
            // next continue tap close the popup before step 3.
            case 2:
                #region [CLOSE 1st STEP POPUP]
                canvas.GetComponent<MenuManager>().ShowPopUpMenu(transform.Find("TutorialHolder").gameObject);
                nextTutorialStepIsText = false;
                NextStepOfTutorial();
                #endregion
                break;
            // Enables the flashlight and loops the hand demo from the light towards the target;
            // GameplayManager.gameStarted is set here too.
            case 3:
                #region [ALLOW PLAYER TO MOVE THE FLASHLIGHT]
                flashLightHolder.GetComponent<FlashLightControler>().enabled = true;
                handObjectHolder.SetActive(true);
                StartCoroutine("MoveHandObjectFromOnePointToAnother");
                GameplayManager.gameStarted = true;
                #endregion
                break;
            // Stops the demo and freezes the light, then places the tap hand 0.4 units below the
            // target. It opens the hit test with the target's collider enabled.
            // nextTutorialStepIsText is set so that the continue tap after step 5's string leaves
            // closing the popup to the next step.
            case 4:
                #region [SHOW THE CURSOR ON THE HIDDEN OBJECT]
                StopCoroutine("MoveHandObjectFromOnePointToAnother");
                flashLightHolder.GetComponent<FlashLightControler>().enabled = false;
                handObjectHolder.SetActive(true);
                handObjectHolder.GetComponent<Animator>().Play("TutorialTap");
                SetObjectPositionToCanvasPosition(handObjectHolder, flashlightTutorialObject.transform.position - new  Vector3(0, 0.4f, 0));
                nextTutorialStepIsText = true;
                canClickOnObjects = true;
                flashlightTutorialObject.transform.Find("AnimationHolder/ObjectSprite").GetComponent<Collider2D>().enabled = true;
                #endregion
                break;
            case 5:
                #region [CLOSE 2nd STEP POPUP]
                handObjectHolder.SetActive(false);
                canvas.GetComponent<MenuManager>().ShowPopUpMenu(transform.Find("TutorialHolder").gameObject);
                NextStepOfTutorial();
                #endregion
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Demo loop that places the hand 50 canvas units below the flashlight, plays the press and
    /// waits 1.2 s. It then moves the hand each frame toward a point 50 pixels below the target's
    /// screen position, at 2% of the starting distance per frame, so about 50 frames; a 500-pixel
    /// distance gives 10 per frame. Finally it plays the release, waits 1 s and starts itself again
    /// by name, which is why StopCoroutine with that name halts the whole loop.
    /// </summary>
    IEnumerator MoveHandObjectFromOnePointToAnother()
    {
        SetObjectPositionToCanvasPosition(handObjectHolder, flashLightHolder.position);
        handObjectHolder.GetComponent<RectTransform>().anchoredPosition = new Vector2(handObjectHolder.GetComponent<RectTransform>().anchoredPosition.x, handObjectHolder.GetComponent<RectTransform>().anchoredPosition.y - 50f);
        float distance = Vector2.Distance(handObjectHolder.transform.position, Camera.main.WorldToScreenPoint(flashlightTutorialObject.transform.position) - new Vector3(0, 50, 0));

        handObjectHolder.GetComponent<Animator>().Play("FlashlightTap", 0, 0);
        yield return new WaitForSeconds(1.2f);

        float speed = 0.02f * distance;
        while (distance > 0.2f)
        {
            handObjectHolder.transform.position = Vector3.MoveTowards(handObjectHolder.transform.position, Camera.main.WorldToScreenPoint(flashlightTutorialObject.transform.position) - new Vector3(0, 50, 0), speed);
            distance = Vector2.Distance(handObjectHolder.transform.position, Camera.main.WorldToScreenPoint(flashlightTutorialObject.transform.position) - new Vector3(0, 50, 0));
            yield return null;
        }
        handObjectHolder.GetComponent<Animator>().Play("FlashlightTapUp", 0, 0);
        yield return new WaitForSeconds(1.0f);
        StartCoroutine("MoveHandObjectFromOnePointToAnother");
    }

    /// <summary>
    /// Same string-only progression as the other plain modes.
    /// </summary>
    void NextStep_SceneParts()
    {
        currentStep++;
        
        if (currentStep >= numberOfSteps_WholeTutorial[gameMode])
            SkipTutorial();
    }

    /// <summary>
    /// Same string-only progression; the find-the-difference tutorial has no guided actions here.
    /// </summary>
    void NextStep_FindTheDifference()
    {
        currentStep++;

        if (currentStep >= numberOfSteps_WholeTutorial[gameMode])
            SkipTutorial();
    }

    /// <summary>
    /// Mosaic mode shows two strings, then asks the player to tap a misplaced part and swap it into
    /// its own slot, then shows a final string. Update moves from 3 to 4 when the mosaic manager
    /// reports a selected part, and from 4 to 5 when that part reaches its original index.
    /// </summary>
    void NextStep_MosaicGame()
    {
        currentStep++;

        if (currentStep >= numberOfSteps_WholeTutorial[gameMode])
        {
            SkipTutorial();
            return;
        }

        switch (currentStep)
        {
            // mosaicPart is the first part whose current slot differs from its original slot.
            // secondMosaicPart is the part now sitting in that original slot, so swapping the two
            // puts mosaicPart in place. For example, part A with original 3 and current 7, plus
            // part B with current 3, gives mosaicPart A and secondMosaicPart B.
            case 2:
                //FIND MOSAIC PART THAT MUST BE MOVED
                for (int i = 0; i < mosaicGameManager.mosaicParts.Count; i++)
                {
                    if (mosaicGameManager.mosaicParts[i].GetComponent<MosaicPartScript>().originalPositionIndex != mosaicGameManager.mosaicParts[i].GetComponent<MosaicPartScript>().currentPositionIndex)
                    {
                        mosaicPart = mosaicGameManager.mosaicParts[i];
                        break;
                    }
                }
                for (int i = 0; i < mosaicGameManager.mosaicParts.Count; i++)
                {
                    if (mosaicGameManager.mosaicParts[i].currentPositionIndex ==  mosaicPart.originalPositionIndex)
                    {
                        secondMosaicPart = mosaicGameManager.mosaicParts[i];
                        break;
                    }
                }
                //DISABLE ALL OTHER MOSAIC PARTS -> AND THEIR COLLIDERS
                for (int i = 0; i < mosaicGameManager.mosaicParts.Count; i++)
                {
                    // Every other part's script is disabled so only the two swap partners react.
                    // Step 5 and SkipTutorial enable them all again.
                    if (mosaicGameManager.mosaicParts[i] != mosaicPart && mosaicGameManager.mosaicParts[i] != secondMosaicPart)
                    {
                        mosaicGameManager.mosaicParts[i].enabled = false;
                    }
                }
                //SHOW POPUP 
                transform.Find("TutorialHolder").gameObject.SetActive(true);
                canvas.GetComponent<MenuManager>().ShowPopUpMenu(transform.Find("TutorialHolder").gameObject);
                //CLOSE
                nextTutorialStepIsText = false;
                NextStepOfTutorial();
                break;
            case 3:
                maskHoleHolder.gameObject.SetActive(true);
                // The part's anchored position is relative to its parent, so the parent's anchored
                // offset is added to place the hole in the mask's space.
                maskHoleHolder.GetComponent<RectTransform>().anchoredPosition = mosaicPart.GetComponent<RectTransform>().anchoredPosition + mosaicPart.transform.parent.GetComponent<RectTransform>().anchoredPosition;
                handObjectHolder.SetActive(true);
                handObjectHolder.GetComponent<Animator>().Play("TutorialTap");
                SetObjectPositionToCanvasPosition(handObjectHolder, mosaicPart.transform.position - new Vector3(0, 0.4f, 0));
                break;
            case 4:
                // mosaicPart is disabled during the slide, and MoveHighlight enables it again on
                // arrival so the player can drop it on the second part. Clearing
                // mosaicPartSelected lets Update's step 4 check fire.
                mosaicPart.enabled = false;
                mosaicPartSelected = false;
                handObjectHolder.SetActive(false);
                StartCoroutine(MoveHighlight(0.1f, secondMosaicPart.transform.position, -1));
                nextTutorialStepIsText = true;
                break;
            // Removes the highlights, types the last string and restores every part.
            case 5:
                #region [CURRENT]
                maskHoleHolder.gameObject.SetActive(false);
                handObjectHolder.SetActive(false);
                transform.Find("TutorialHolder").gameObject.SetActive(true);
                canvas.GetComponent<MenuManager>().ShowPopUpMenu(transform.Find("TutorialHolder").gameObject);
                NextStepOfTutorial();
                for (int i = 0; i < mosaicGameManager.mosaicParts.Count; i++)
                    mosaicGameManager.mosaicParts[i].enabled = true;
                break;
                #endregion
        }
    }

    /// <summary>
    /// Memory mode follows the mosaic pattern: two strings, then turning card 1, then turning its
    /// matching card, then a final string. Update advances steps 3 and 4 when the relevant card's
    /// turned flag becomes true, using the mosaicPartSelected latch shared with mosaic mode.
    /// </summary>
    void NextStep_MemoryGame()
    {
        currentStep++;

        // Completion re-enables every card collider before SkipTutorial, which enables them again.
        if (currentStep >= numberOfSteps_WholeTutorial[gameMode])
        {
            for (int i = 0; i < memoryGameManager.cards.Count; i++)
            {
                memoryGameManager.cards[i].GetComponent<BoxCollider2D>().enabled = true;
            }
            SkipTutorial();
            return;
        }

        switch (currentStep)
        {
            // card1 is always the first card. card2 is the first other card with the same index
            // value, its pair; if no such card exists, card2 keeps its previous value.
            case 2:
                card1 = memoryGameManager.cards[0];
                for (int i = 1; i < memoryGameManager.cards.Count; i++)
                {
                    if (memoryGameManager.cards[i].index == card1.index && memoryGameManager.cards[i] != card1)
                    {
                        card2 = memoryGameManager.cards[i];
                        break;
                    }
                }
                //SHOW POPUP 
                transform.Find("TutorialHolder").gameObject.SetActive(true);
                canvas.GetComponent<MenuManager>().ShowPopUpMenu(transform.Find("TutorialHolder").gameObject);
                nextTutorialStepIsText = false;
                NextStepOfTutorial();
                break;
            // Only card1's collider is enabled, so the first turn has to be that card.
            case 3:
                card1.GetComponent<BoxCollider2D>().enabled = true;
                maskHoleHolder.gameObject.SetActive(true);
                SetObjectPositionToCanvasPosition(maskHoleHolder.gameObject, card1.transform.position);
                handObjectHolder.SetActive(true);
                handObjectHolder.GetComponent<Animator>().Play("TutorialTap");
                SetObjectPositionToCanvasPosition(handObjectHolder, card1.transform.position - new Vector3(0, 0.4f, 0));
                break;
            // Adds card2's collider, leaves card1's enabled, and slides the highlight to card2.
            case 4:
                card2.GetComponent<BoxCollider2D>().enabled = true;
                mosaicPartSelected = false;
                handObjectHolder.SetActive(false);
                StartCoroutine(MoveHighlight(0.1f, card2.transform.position, -1));
                nextTutorialStepIsText = true;
                break;
            case 5:
                #region [CURRENT]
                maskHoleHolder.gameObject.SetActive(false);
                handObjectHolder.SetActive(false);
                transform.Find("TutorialHolder").gameObject.SetActive(true);
                canvas.GetComponent<MenuManager>().ShowPopUpMenu(transform.Find("TutorialHolder").gameObject);
                NextStepOfTutorial();
                break;
            #endregion
        }
    }

    /// <summary>
    /// Same string-only progression as the other plain modes.
    /// </summary>
    void NextStep_Silhouettes()
	{
		currentStep++;
		
		if (currentStep >= numberOfSteps_WholeTutorial [gameMode])
			SkipTutorial();
	}

	/// <summary>
	/// Same string-only progression; the anagram tutorial has no guided actions here.
	/// </summary>
	void NextStep_Anagram()
	{
		currentStep++;
		
		if (currentStep >= numberOfSteps_WholeTutorial [gameMode])
			SkipTutorial();
	}

	/// <summary>
	/// Converts the world target to canvas coordinates measured from the canvas centre, as viewport
	/// × size − half size; viewport (0.75, 0.5) on a 1920 × 1080 canvas gives (480, 0). The hole
	/// slides by a fixed step per frame, set from the first frame's deltaTime times the starting
	/// distance. The loop checks only the vertical gap, so a target on the same row is reached by
	/// the final snap.
	/// </summary>
	IEnumerator MoveHighlight(float initialDelay, Vector3 end, int index = -1)
	{
		yield return new WaitForSeconds (initialDelay);

		RectTransform canvasRect = canvas.GetComponent<RectTransform>();
		RectTransform holeRect = maskHoleHolder.GetComponent<RectTransform>();
		Vector2 ViewportPosition = Camera.main.WorldToViewportPoint(end);
		Vector2 worldObject_ScreenPosition = new Vector2 (
			((ViewportPosition.x * canvasRect.sizeDelta.x) - (canvasRect.sizeDelta.x * 0.5f)),
			((ViewportPosition.y * canvasRect.sizeDelta.y) - (canvasRect.sizeDelta.y * 0.5f)));

		float distance = Vector2.Distance (holeRect.anchoredPosition, worldObject_ScreenPosition);
		float speed = 1 * Time.deltaTime * distance;
		while (Mathf.Abs(holeRect.anchoredPosition.y - worldObject_ScreenPosition.y) > 1f) 
		{
			holeRect.anchoredPosition = Vector2.MoveTowards(holeRect.anchoredPosition, worldObject_ScreenPosition, speed);
			yield return null;
		}

		// After the snap and a 0.25 s pause, the method opens this step's interaction. It
		// re-enables mosaicPart if one is set, opens Update's hit test, enables the indexed
		// object's collider unless index is -1, and shows the tap hand.
		maskHoleHolder.GetComponent<RectTransform>().anchoredPosition = worldObject_ScreenPosition;
		yield return new WaitForSeconds (0.25f);

        if (mosaicPart != null)
            mosaicPart.enabled = true;

		canClickOnObjects = true;

        if (index != -1)
		    currentHiddenObjects [index].transform.Find("AnimationHolder/ObjectSprite").GetComponent<Collider2D>().enabled = true;
		ShowHandClickOnPosition(worldObject_ScreenPosition);

        textTutorial.text = string.Empty;
	}

	/// <summary>
	/// Starts the hole at screen centre and moves it in world space toward the hint button. The
	/// step per frame is fixed at 2.5 × starting distance × the first frame's deltaTime, and
	/// movement stops once the hole is within 1 unit vertically. Unlike MoveHighlight it neither
	/// snaps nor enables anything, because the hint button itself advances the tutorial.
	/// </summary>
	IEnumerator MoveHighlightToHint(Vector3 end)
	{
		SetObjectPositionToCanvasPosition(maskHoleHolder.gameObject, Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0)));

		float distance = Vector2.Distance (maskHoleHolder.position, end);
		float speed = Time.deltaTime * distance * 2.5f;
		while (Mathf.Abs(maskHoleHolder.position.y - end.y) > 1f) 
		{
			maskHoleHolder.position = Vector3.MoveTowards(maskHoleHolder.position, end, speed);
			yield return null;
		}
	}



	/// <summary>
	/// Places the tap hand 20 to the right of and 50 below the given canvas position, which uses
	/// the same space MoveHighlight computes.
	/// </summary>
	private void ShowHandClickOnPosition (Vector2 pos)
	{
		Transform handHolder = transform.Find ("TutorialHands/TapHandAnimationHolder");
		handHolder.GetComponent<RectTransform>().anchoredPosition = pos + new Vector2(20, -50);
		handHolder.gameObject.SetActive (true);
		handHolder.GetComponent <Animator>().Play("TutorialTap");
	}

	/// <summary>
	/// Casts a ray at the tap point and returns the first or second hit whose grandparent carries
	/// ObjectProperties, or null. Outside scene-parts mode the screen position is first converted
	/// to world space; in scene-parts mode the raw screen position is the ray origin. Only the
	/// first two hits are checked.
	/// </summary>
	private  Transform RaycastFunction2D(Vector3 pos, Camera cam) 
	{
		RaycastHit2D[] hits;
	    if (gameMode != (int)GameMode.SCENEPARTS)
	    	hits = Physics2D.RaycastAll(cam.ScreenToWorldPoint(pos), Vector2.zero);
	    else
	    	hits = Physics2D.RaycastAll(pos, Vector2.zero);

	    if (hits.Length > 0) 
	    {
	    	if (hits[0].transform.parent.parent.GetComponent<ObjectProperties>() != null) 
	    	{
	    		return hits[0].transform;
	    	}
	    	if (hits.Length > 1 && hits[1].transform.parent.parent.GetComponent<ObjectProperties>() != null) 
	    	{
	    		return hits[1].transform;
	    	}
	    }

		return null;
	}

	/// <summary>
	/// Adds to the tutorial's local score, which CopyToGameplayManager writes back to
	/// GameplayManager.
	/// </summary>
	public void AddPoints(int amount)
	{
		score += amount;
	}

	/// <summary>
	/// Uses the same viewport-to-centred-canvas conversion as MoveHighlight, applied at once to
	/// obj's anchoredPosition. The Canvas is looked up by name on each call.
	/// </summary>
	public void SetObjectPositionToCanvasPosition(GameObject obj, Vector3 worldPosition)
	{
		RectTransform canvasRect = GameObject.Find("Canvas").GetComponent<RectTransform>();
		Vector2 ViewportPosition = Camera.main.WorldToViewportPoint(worldPosition);
		Vector2 worldObject_ScreenPosition = new Vector2 (
			((ViewportPosition.x * canvasRect.sizeDelta.x) - (canvasRect.sizeDelta.x * 0.5f)),
			((ViewportPosition.y * canvasRect.sizeDelta.y) - (canvasRect.sizeDelta.y * 0.5f)));
		obj.GetComponent<RectTransform>().anchoredPosition = worldObject_ScreenPosition;
	}

	/// <summary>
	/// Shows a points popup at a world position using the first inactive object in the pool; if
	/// every pool object is active, nothing is shown. The multiplier text always reads "X 1", and
	/// the points shown come from basicPointsValue.
	/// </summary>
	public void ObjectHitAnimationPlay(Vector3 position, int pointsNumber)
	{
		for (int index = 0; index < hitGraphicsPool.Length; index++) 
		{
			if (!hitGraphicsPool [index].activeInHierarchy) 
			{
				hitGraphicsPool [index].SetActive(true);

				SetObjectPositionToCanvasPosition(hitGraphicsPool[index], position);
				hitGraphicsPool [index].transform.Find ("AnimationHolder/PointsTextHolder/XText").GetComponent<Text>().text = "X 1";
				string pointsNumberFormatString = string.Empty;
				// Formats points with dots as thousand separators. Example: 2,045,678 gives
				// "2.045.678 PTS".
				if (basicPointsValue >= 1000000) 
				{
					pointsNumberFormatString += (basicPointsValue / 1000000).ToString() + ".";
					pointsNumberFormatString += (basicPointsValue % 1000000 / 1000).ToString("000") + "." + (basicPointsValue % 1000).ToString("000") + " PTS";
				}
				else if (basicPointsValue >= 1000) 
				{
					pointsNumberFormatString += (basicPointsValue / 1000).ToString() + "." + (basicPointsValue % 1000).ToString("000") + " PTS";
				}
				else if (basicPointsValue < 1000) 
				{
					pointsNumberFormatString += basicPointsValue.ToString() + " PTS";
				}
				hitGraphicsPool [index].transform.Find ("AnimationHolder/PointsTextHolder/PointsText").GetComponent<Text>().text = pointsNumberFormatString;
				// Picks a direction from where the hit lies. Right means x ≥ 4, or x ≥ 0 with y
				// beyond ±4.17; left uses the mirrored tests; up or down follows the sign of y.
				// For example, (5, 1) and (1, 5) both play RightUp, (-5, -1) plays LeftDown, and
				// (1, 1) falls through to the plain animation. Branches are tested in order, so y
				// of exactly 0 counts as up.
				if (position.x >= 4f && position.y >= 0f || position.x >= 0f && position.y >= 4.17f)
				{
					hitGraphicsPool [index].transform.GetChild(0).GetComponent <Animator>().Play ("ObjectCorrectHitRightUp", 0, 0);
				}
				else if (position.x >= 4f && position.y <= 0f || position.x >= 0f && position.y <= -4.17f)
				{
					hitGraphicsPool [index].transform.GetChild(0).GetComponent <Animator>().Play ("ObjectCorrectHitRightDown", 0, 0);
				}
				else if (-4f >= position.x && position.y >= 0f || 0f >= position.x && position.y >= 4.17f)
				{
					hitGraphicsPool [index].transform.GetChild(0).GetComponent <Animator>().Play ("ObjectCorrectHitLeftUp", 0, 0);
				}
				else if (-4f >= position.x && position.y <= 0f || 0f >= position.x && position.y <= -4.17f)
				{
					hitGraphicsPool [index].transform.GetChild(0).GetComponent <Animator>().Play ("ObjectCorrectHitLeftDown", 0, 0);
				}
				else
				{
					hitGraphicsPool [index].transform.GetChild(0).GetComponent <Animator>().Play ("ObjectCorrectHit", 0, 0);
				}

				break;
			}
		}
	}

	/// <summary>
	/// Updates the interface slot of a found object. While objects remain to be offered, the slot
	/// showing the found object is relabelled with remainingHiddenObjectsList[0]. Once none remain,
	/// the slot plays its departing animation and is blanked. Depending on mode, slots are matched
	/// by translation text, anagram text, sprite, or, for scene parts, by both uvRect x and y.
	/// </summary>
	public void RefreshInterfaceOfferedHiddenObjects(ObjectProperties foundObjectProperties)
	{
		if (remainingHiddenObjectsList.Count > 0) 
		{
			switch (gameMode) 
			{
				case (int)GameMode.REGULAR:
					for (int i = 0; i < hiddenObjectsHolderInterface.childCount; i++) 
					{
						if (hiddenObjectsHolderInterface.GetChild(i).GetChild(1).GetComponent<Text>().text == foundObjectProperties.translation) 
						{
							hiddenObjectsHolderInterface.GetChild(i).GetChild(1).GetComponent<Text>().text = remainingHiddenObjectsList[0].translation;
							hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play ("HiddenObjectBump", 0, 0);
							break;
						}
					}
					break;
				case (int)GameMode.TIMEATTACK:
					// Time attack matches by text on difficulty 0 and by sprite on difficulties 1
					// and 2; any other difficulty leaves the interface unchanged.
					switch (GameplayManager.gameplayManager.GetDifficultyIndex())
					{
					case 0:			
						for (int i = 0; i < hiddenObjectsHolderInterface.childCount; i++) 
						{
							if (hiddenObjectsHolderInterface.GetChild(i).GetChild(1).GetComponent<Text>().text == foundObjectProperties.translation) 
							{
								hiddenObjectsHolderInterface.GetChild(i).GetChild(1).GetComponent<Text>().text = remainingHiddenObjectsList[0].translation;
								hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play ("HiddenObjectBump", 0, 0);
								break;
							}
						}
						break;
					case 1:
							for (int i = 0; i < hiddenObjectsHolderInterface.childCount; i++) 
						{
							if (hiddenObjectsHolderInterface.GetChild(i).Find("ImageMask/Image").GetComponent<Image>().sprite == foundObjectProperties.objectSprite) 
							{
								hiddenObjectsHolderInterface.GetChild(i).Find("ImageMask/Image").GetComponent<Image>().sprite = remainingHiddenObjectsList[0].objectSprite;
								hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play ("HiddenObjectBump", 0, 0);
								break;
							}
						}
						break;
					case 2:
						for (int i = 0; i < hiddenObjectsHolderInterface.childCount; i++) 
						{
							if (hiddenObjectsHolderInterface.GetChild(i).Find("ImageMask/Image").GetComponent<Image>().sprite == foundObjectProperties.objectSprite) 
							{
								hiddenObjectsHolderInterface.GetChild(i).Find("ImageMask/Image").GetComponent<Image>().sprite = remainingHiddenObjectsList[0].objectSprite;
								hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play ("HiddenObjectBump", 0, 0);
								break;
							}
						}
						break;
					default:
						break;
					}
					break;
				case (int)GameMode.PICTURES:
					for (int i = 0; i < hiddenObjectsHolderInterface.childCount; i++) 
					{
						if (hiddenObjectsHolderInterface.GetChild(i).Find("ImageMask/Image").GetComponent<Image>().sprite == foundObjectProperties.objectSprite) 
						{
							hiddenObjectsHolderInterface.GetChild(i).Find("ImageMask/Image").GetComponent<Image>().sprite = remainingHiddenObjectsList[0].objectSprite;
							hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play ("HiddenObjectBump", 0, 0);
							break;
						}
					}
					break;
				case (int)GameMode.SILHOUETTES:
					for (int i = 0; i < hiddenObjectsHolderInterface.childCount; i++) 
					{
						if (hiddenObjectsHolderInterface.GetChild(i).Find("ImageMask/Image").GetComponent<Image>().sprite == foundObjectProperties.objectSprite) 
						{
							hiddenObjectsHolderInterface.GetChild(i).Find("ImageMask/Image").GetComponent<Image>().sprite = remainingHiddenObjectsList[0].objectSprite;
							hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play ("HiddenObjectBump", 0, 0);
							break;
						}
					}
					break;
				case (int)GameMode.ANAGRAM:
					for (int i = 0; i < hiddenObjectsHolderInterface.childCount; i++) 
					{
						if (hiddenObjectsHolderInterface.GetChild(i).GetChild(1).GetComponent<Text>().text == foundObjectProperties.anagram) 
						{
							hiddenObjectsHolderInterface.GetChild(i).GetChild(1).GetComponent<Text>().text = remainingHiddenObjectsList[0].anagram;
							hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play ("HiddenObjectBump", 0, 0);
							break;
						}
					}
					break;
				case (int)GameMode.FLASHLIGHT:
					for (int i = 0; i < hiddenObjectsHolderInterface.childCount; i++) 
					{
						if (hiddenObjectsHolderInterface.GetChild(i).GetChild(1).GetComponent<Text>().text == foundObjectProperties.translation) 
						{
							hiddenObjectsHolderInterface.GetChild(i).GetChild(1).GetComponent<Text>().text = remainingHiddenObjectsList[0].translation;
							hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play ("HiddenObjectBump", 0, 0);
							break;
						}
					}
					break;
				// Scene parts have no sprite or text, so the found part's RawImage uvRect, two
				// children down, identifies which crop the slot shows.
				case (int)GameMode.SCENEPARTS:
					for (int i = 0; i < hiddenObjectsHolderInterface.childCount; i++) 
					{
						if (hiddenObjectsHolderInterface.GetChild(i).Find("ImageMask/Image").GetComponent<RawImage>().uvRect.x == foundObjectProperties.transform.GetChild(0).GetChild(0).GetComponent<RawImage>().uvRect.x) 
						{
							if (hiddenObjectsHolderInterface.GetChild(i).Find("ImageMask/Image").GetComponent<RawImage>().uvRect.y == foundObjectProperties.transform.GetChild(0).GetChild(0).GetComponent<RawImage>().uvRect.y) 
							{
								hiddenObjectsHolderInterface.GetChild(i).Find("ImageMask/Image").GetComponent<RawImage>().uvRect = remainingHiddenObjectsList[0].transform.GetChild(0).GetChild(0).GetComponent<RawImage>().uvRect;
								hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play ("HiddenObjectBump", 0, 0);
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
			switch (gameMode) 
			{
				case (int)GameMode.REGULAR:
					for (int i = 0; i < hiddenObjectsHolderInterface.childCount; i++) 
					{
						if (hiddenObjectsHolderInterface.GetChild(i).GetChild(1).GetComponent<Text>().text == foundObjectProperties.translation) 
						{
							hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play ("HiddenObjectDeparting", 0, 0);
							hiddenObjectsHolderInterface.GetChild(i).GetChild(1).GetComponent<Text>().text = string.Empty;
							break;
						}
					}
					break;
				// When no objects remain, time attack always matches by text and blanks both the
				// text and the sprite.
				case (int)GameMode.TIMEATTACK:
					for (int i = 0; i < hiddenObjectsHolderInterface.childCount; i++) 
					{
						if (hiddenObjectsHolderInterface.GetChild(i).GetChild(1).GetComponent<Text>().text == foundObjectProperties.translation) 
						{
							hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play ("HiddenObjectDeparting", 0, 0);
							hiddenObjectsHolderInterface.GetChild(i).GetChild(1).GetComponent<Text>().text = string.Empty;
							hiddenObjectsHolderInterface.GetChild(i).Find("ImageMask/Image").GetComponent<Image>().sprite = GameplayManager.gameplayManager.transparentSprite;
							break;
						}
					}
					break;
				case (int)GameMode.PICTURES:
					for (int i = 0; i < hiddenObjectsHolderInterface.childCount; i++) 
					{
						if (hiddenObjectsHolderInterface.GetChild(i).Find("ImageMask/Image").GetComponent<Image>().sprite == foundObjectProperties.objectSprite) 
						{
							hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play ("HiddenObjectDeparting", 0, 0);
							hiddenObjectsHolderInterface.GetChild(i).Find("ImageMask/Image").GetComponent<Image>().sprite = GameplayManager.gameplayManager.transparentSprite;
							break;
						}
					}
					break;
				case (int)GameMode.SILHOUETTES:
					for (int i = 0; i < hiddenObjectsHolderInterface.childCount; i++) 
					{
						if (hiddenObjectsHolderInterface.GetChild(i).Find("ImageMask/Image").GetComponent<Image>().sprite == foundObjectProperties.objectSprite) 
						{
							hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play ("HiddenObjectDeparting", 0, 0);
							hiddenObjectsHolderInterface.GetChild(i).Find("ImageMask/Image").GetComponent<Image>().sprite = GameplayManager.gameplayManager.transparentSprite;
							break;
						}
					}
					break;
				case (int)GameMode.ANAGRAM:
					for (int i = 0; i < hiddenObjectsHolderInterface.childCount; i++) 
					{
						if (hiddenObjectsHolderInterface.GetChild(i).GetChild(1).GetComponent<Text>().text == foundObjectProperties.anagram) 
						{
							hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play ("HiddenObjectDeparting", 0, 0);
							hiddenObjectsHolderInterface.GetChild(i).GetChild(1).GetComponent<Text>().text = string.Empty;
							break;
						}
					}
					break;
				case (int)GameMode.FLASHLIGHT:
					for (int i = 0; i < hiddenObjectsHolderInterface.childCount; i++) 
					{
						if (hiddenObjectsHolderInterface.GetChild(i).GetChild(1).GetComponent<Text>().text == foundObjectProperties.translation) 
						{
							hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play ("HiddenObjectDeparting", 0, 0);
							hiddenObjectsHolderInterface.GetChild(i).GetChild(1).GetComponent<Text>().text = string.Empty;
							break;
						}
					}
					break;
				// The slot is matched by uvRect as above; clearing its texture blanks the crop.
				case (int)GameMode.SCENEPARTS:
					for (int i = 0; i < hiddenObjectsHolderInterface.childCount; i++) 
					{
						if (hiddenObjectsHolderInterface.GetChild(i).Find("ImageMask/Image").GetComponent<RawImage>().uvRect.x == foundObjectProperties.transform.GetChild(0).GetChild(0).GetComponent<RawImage>().uvRect.x) 
						{
							if (hiddenObjectsHolderInterface.GetChild(i).Find("ImageMask/Image").GetComponent<RawImage>().uvRect.y == foundObjectProperties.transform.GetChild(0).GetChild(0).GetComponent<RawImage>().uvRect.y) 
							{
								hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play ("HiddenObjectDeparting", 0, 0);
								hiddenObjectsHolderInterface.GetChild(i).Find("ImageMask/Image").GetComponent<RawImage>().texture = null;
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
	/// Takes over gameplay. It copies zoom state, score and counters, shares the same hidden-object
	/// lists, pool and interface objects, and marks no object as hinted. The hint button is pointed
	/// at this class, and every hidden object's collider is turned off so later steps can enable
	/// only what they want tapped. CameraZoom is swapped for CameraZoom_Tut when present.
	/// </summary>
	private void CopyFromGameplayManager()
	{
		isMovingZoomedImage = GameplayManager.gameplayManager.isMovingZoomedImage;
		isZooming = GameplayManager.gameplayManager.isZooming;
		isZoomedIn = GameplayManager.gameplayManager.isZoomedIn;
		currentHiddenObjects = GameplayManager.gameplayManager.currentHiddenObjects;
		score = GameplayManager.gameplayManager.score;
		basicPointsValue = GameplayManager.gameplayManager.basicPointsValue;
		coinsCollected = GameplayManager.gameplayManager.coinsCollected;
		hitGraphicsPool = LevelControler.Instance.hitGraphicsPool;
		remainingHiddenObjectsList = GameplayManager.gameplayManager.remainingHiddenObjectsList;
		hintedObjectIndex = -1;
		hintHolder = LevelControler.Instance.hintHolder;
		hiddenObjectsHolderInterface = LevelControler.Instance.hiddenObjectsHolderInterface;

		// Listeners added at runtime are removed before this class's handler is added, so one
		// press calls only that handler.
		canvas.Find ("GameplayPanel/HintButton/HintButton").GetComponent<Button> ().onClick.RemoveAllListeners ();
		canvas.Find ("GameplayPanel/HintButton/HintButton").GetComponent<Button> ().onClick.AddListener (HintButtonPressed);

        for (int i = 0; i < currentHiddenObjects.Count; i++)
        {
            if (gameMode != (int)GameMode.SCENEPARTS)
                currentHiddenObjects[i].transform.Find("AnimationHolder/ObjectSprite").GetComponent<Collider2D>().enabled = false;
            else
                currentHiddenObjects[i].transform.Find("AnimationHolder/ScenePartImage").GetComponent<Collider2D>().enabled = false;
        }

		if (Camera.main.GetComponent<CameraZoom> () != null) 
		{
			Camera.main.GetComponent<CameraZoom> ().enabled = false;
			Camera.main.gameObject.AddComponent<CameraZoom_Tut> ();
		}
	}

	/// <summary>
	/// Reverses CopyFromGameplayManager. It re-enables GameplayManager, the flashlight in that mode
	/// and every hidden object's collider, then writes state back and restores the hint button to
	/// GameplayManager. It unpauses the game, marks it started, removes CameraZoom_Tut and
	/// re-enables CameraZoom only on non-tablet screens.
	/// </summary>
	private void CopyToGameplayManager()
	{
		GameplayManager.gameplayManager.enabled = true;
		GameplayManager.gameplayManager.isMovingZoomedImage = isMovingZoomedImage;
		GameplayManager.gameplayManager.isZooming = isZooming;
		GameplayManager.gameplayManager.isZoomedIn = isZoomedIn;
        if (gameMode == (int)GameMode.FLASHLIGHT)
            flashLightHolder.GetComponent<FlashLightControler>().enabled = true;
        for (int i = 0; i < currentHiddenObjects.Count; i++)
        {
            if (gameMode != (int)GameMode.SCENEPARTS)
                currentHiddenObjects[i].transform.Find("AnimationHolder/ObjectSprite").GetComponent<Collider2D>().enabled = true;
            else
                currentHiddenObjects[i].transform.Find("AnimationHolder/ScenePartImage").GetComponent<Collider2D>().enabled = true;
        }
		GameplayManager.gameplayManager.currentHiddenObjects = currentHiddenObjects;
		GameplayManager.gameplayManager.score = score;
		GameplayManager.gameplayManager.basicPointsValue = basicPointsValue;
		GameplayManager.gameplayManager.coinsCollected = coinsCollected;
		LevelControler.Instance.hitGraphicsPool = hitGraphicsPool;
		GameplayManager.gameplayManager.remainingHiddenObjectsList = remainingHiddenObjectsList;
		LevelControler.Instance.hintHolder = hintHolder;
		LevelControler.Instance.hiddenObjectsHolderInterface = hiddenObjectsHolderInterface;

		canvas.Find ("GameplayPanel/HintButton/HintButton").GetComponent<Button> ().onClick.RemoveAllListeners ();
		canvas.Find ("GameplayPanel/HintButton/HintButton").GetComponent<Button> ().onClick.AddListener (GameplayManager.gameplayManager.HintButtonPressed);

		GameplayManager.gameplayManager.gamePaused = false;
		GameplayManager.gameStarted = true;

		Destroy (Camera.main.GetComponent<CameraZoom_Tut> ());

		if (Camera.main.GetComponent<CameraZoom> () != null && !IsTablet())
		{
			Camera.main.GetComponent<CameraZoom>().enabled = true;
		}

		// Destruction is delayed by one second, so the remaining lines still run. If the tutorial
		// left the camera zoomed in, it zooms out with no callback.
		Destroy (this.gameObject, 1f);

		if (isZoomedIn)
		{
			Camera.main.GetComponent<CameraZoom>().StartZoomingOut(null);
		}
	}

	/// <summary>
	/// Ignored while the hint animator is already in its HintActive state, so repeated presses
	/// cannot advance the tutorial twice. When zoomed in, ShowHint waits for the zoom-out callback.
	/// </summary>
	public void HintButtonPressed()
	{
		if (!hintHolder.transform.GetChild(0).GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName ("HintActive")) 
		{
			if (isZoomedIn) 
			{
				Camera.main.GetComponent<CameraZoom>().StartZoomingOut(() => 
                {
                    ShowHint();
                });
			}
			else 
			{
                ShowHint();
			}
		}
	}

    /// <summary>
    /// Activates one random child of the hint holder and moves it to index 0, then deactivates
    /// children 1 onward, leaving only the chosen child visible; find-the-difference mode repeats
    /// the choice on its second holder. It keeps the current hinted object or picks a random one,
    /// moves the hint to that object's pivot, plays HintActive and advances the step, which in
    /// regular mode goes from 4 to 5.
    /// </summary>
    public void ShowHint()
    {
        int randomHintIndex = Random.Range(0, LevelControler.Instance.hintHolder.transform.childCount);
        LevelControler.Instance.hintHolder.transform.GetChild(randomHintIndex).gameObject.SetActive(true);
        LevelControler.Instance.hintHolder.transform.GetChild(randomHintIndex).SetAsFirstSibling();
        if (gameMode == (int)GameMode.FINDDIFFS)
        {
            LevelControler.Instance.findTheDifferenceHintHolder.transform.GetChild(randomHintIndex).gameObject.SetActive(true);
            LevelControler.Instance.findTheDifferenceHintHolder.transform.GetChild(randomHintIndex).SetAsFirstSibling();
        }
        for (int i = 1; i < LevelControler.Instance.hintHolder.transform.childCount; i++)
        {
            LevelControler.Instance.hintHolder.transform.GetChild(i).gameObject.SetActive(false);
        }

        if (hintedObjectIndex == -1)
        {
            // Integer Random.Range excludes its upper bound, so the index is valid for any
            // non-empty list.
            hintedObjectIndex = Random.Range(0, currentHiddenObjects.Count);
        }

        SetObjectPositionToCanvasPosition(hintHolder, currentHiddenObjects[hintedObjectIndex].transform.FindChild("AnimationHolder/Pivot").transform.position);

        hintHolder.transform.GetChild(0).GetComponent<Animator>().Play("HintActive", 0, 0);

        NextStep();
        SoundManager.Instance.Play_HintClicked();
    }

	/// <summary>
	/// Handles tutorial input each frame. This covers a released tap on a hidden object when the
	/// hit test is open, the flashlight demo's press and release, and the step checks for
	/// flashlight, mosaic and memory modes.
	/// </summary>
	private void Update()
	{
		// A tap counts only on release, only when no UI element is selected and no zoom or pan is
		// under way, and only after a step has opened the hit test.
		if (Input.GetMouseButtonUp (0) && EventSystem.current.currentSelectedGameObject == null && !isZooming && !isMovingZoomedImage && canClickOnObjects)
		{
            Transform hitObject = RaycastFunction2D(Input.mousePosition, Camera.main);
			// The hit sprite's grandparent holds the ObjectProperties, and it must be in
			// currentHiddenObjects, not just any hidden object.
			if (hitObject != null && currentHiddenObjects.Contains(hitObject.transform.parent.parent.GetComponent<ObjectProperties>())) 
			{
				hitObject.GetComponent<BoxCollider2D>().enabled = false;

                int iHitObject = currentHiddenObjects.IndexOf (hitObject.transform.parent.parent.GetComponent<ObjectProperties> ());
				AddPoints (basicPointsValue);
				coinsCollected++;
				ObjectHitAnimationPlay (hitObject.transform.parent.position, basicPointsValue);

				// Order matters here. The next remaining object is enabled and appended before the
				// interface refresh reads remainingHiddenObjectsList[0], and it is removed from
				// that list only afterwards. iHitObject was taken before the append, and appending
				// at the end keeps it valid until RemoveAt.
				if (remainingHiddenObjectsList.Count > 0) 
				{
					remainingHiddenObjectsList [0].transform.FindChild ("AnimationHolder/ObjectSprite").GetComponent<Collider2D>().enabled = true;
					currentHiddenObjects.Add (remainingHiddenObjectsList [0]);
				}
				RefreshInterfaceOfferedHiddenObjects (currentHiddenObjects [iHitObject]);

				if (hintedObjectIndex == iHitObject)
				{
					hintedObjectIndex = -1;
					// When the hinted object is found, the hint is cleared by moving its holder
					// off-screen to x -2200 and playing HintIdle.
					hintHolder.GetComponent<RectTransform>().anchoredPosition = new Vector2(-2200, 0);
					hintHolder.transform.GetChild(0).GetComponent<Animator>().Play("HintIdle", 0, 0);
				}

				if (remainingHiddenObjectsList.Count > 0)
					remainingHiddenObjectsList.RemoveAt(0);

                if (gameMode == (int)GameMode.FLASHLIGHT)
                {
                    foreach (ObjectProperties objectProperties in GameplayManager.gameplayManager.currentHiddenObjects)
                    {
                        if (objectProperties != flashlightTutorialObject)
                        {
                            objectProperties.transform.Find("AnimationHolder/ObjectSprite").GetComponent<Collider2D>().enabled = true;
                        }
                    }
                }

				currentHiddenObjects.RemoveAt (iHitObject);
				hitObject.transform.parent.GetComponent<Animator>().Play ("ObjectClicked", 0, 0);

				if (hitObject.transform.parent.FindChild("AudioHolder").GetComponent<AudioSource>() != null)
					hitObject.transform.parent.FindChild("AudioHolder").GetComponent<AudioSource>().Play();

				if (hitObject.transform.parent.FindChild("ParticlesHolder").GetComponent<ParticleSystem>() != null)
					hitObject.transform.parent.FindChild("ParticlesHolder").GetComponent<ParticleSystem>().Play();

				// Closes the hit test and disables the remaining colliders, so nothing else can be
				// tapped until the next step opens them.
				canClickOnObjects = false;

				for (int i = 0; i < currentHiddenObjects.Count; i++)
					currentHiddenObjects[i].transform.Find("AnimationHolder/ObjectSprite").GetComponent<Collider2D>().enabled = false;

				NextStep();
				SoundManager.Instance.Play_CorrectClick();
			}
		}
        // At flashlight step 3, pressing hides the demo hand and stops its loop while the player
        // drags, and releasing restarts it.
        if (gameMode == (int)GameMode.FLASHLIGHT && Input.GetMouseButtonDown(0))
        {
            if (currentStep == 3)
            {
                handObjectHolder.SetActive(false);
                StopCoroutine("MoveHandObjectFromOnePointToAnother");
            }
        }
        else if (gameMode == (int)GameMode.FLASHLIGHT && Input.GetMouseButtonUp(0))
        {
            if (currentStep == 3)
            {
                handObjectHolder.SetActive(true);
                StartCoroutine("MoveHandObjectFromOnePointToAnother");
            }
        }

        // Holding the press with the light within 0.4 units of the target advances to step 4. This
        // calls NextStep_FlashLight directly, the same method NextStep reaches in this mode.
        if (currentStep == 3 && gameMode == (int)GameMode.FLASHLIGHT && Input.GetMouseButton(0) && Vector2.Distance(flashLightHolder.position, flashlightTutorialObject.transform.position) < 0.4f)
        {
            NextStep_FlashLight();
        }


        // Mosaic step 3 ends as soon as the mosaic manager reports any selected part;
        // mosaicPartSelected stops it firing again before step 4 clears the latch.
        if (gameMode == (int)GameMode.MOSAIC && !mosaicPartSelected && currentStep == 3 && mosaicGameManager.selectedPart != null)
        {
            mosaicPartSelected = true;
            NextStep();
        }
        // Mosaic step 4 ends when mosaicPart is back at its original index.
        if (gameMode == (int)GameMode.MOSAIC && !mosaicPartSelected && currentStep == 4 && mosaicPart.currentPositionIndex == mosaicPart.originalPositionIndex)
        {
            mosaicPartSelected = true;
            NextStep();
        }

        // Memory steps 3 and 4 end when card1, and then card2, is turned.
        if (gameMode == (int)GameMode.MEMORY && !mosaicPartSelected && currentStep == 3 && card1.turned)
        {
            mosaicPartSelected = true;
            NextStep();
        }
        if (gameMode == (int)GameMode.MEMORY && !mosaicPartSelected && currentStep == 4 && card2.turned)
        {
            mosaicPartSelected = true;
            NextStep();
        }
	}
}
