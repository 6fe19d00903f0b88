/*
 * Plays the first-play tutorials of each game mode through menu clicks, taps and gestures,
 * checking the popup texts, the highlighted objects, the input locked during each step and the
 * completion flags saved afterwards. Open boots the game and walks from the main menu into a level
 * of world 0 until the tutorial holder shows. Start first saves star progress so the later levels
 * are unlocked. Read is the common step: it waits for the typed text, taps once to finish it and
 * taps again to go on. Each test ends by checking that the tutorial object is gone and normal play
 * runs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The first-play tutorials of the game modes, played by taps, clicks and gestures.
public class TutorialTests
{
	/// <summary>
	/// Paths below append child names to this prefix under the level canvas.
	/// </summary>
	const string Tutorial = LevelTests.Canvas + "Tutorial/";

	static TutorialManager Manager { get { return TutorialManager.Instance; } }
	static Text TextTutorial { get { return Manager.textTutorial; } }

	// Starts level `level` of world 0 from the menu and waits for its tutorial.
	static void Open(string data, int level)
	{
		TestGame.Boot(data);
		TestGame.ToMainMenu();
		LevelTests.Click("Canvas/LevelSelect/Worlds/World0");
		LevelTests.Click("Canvas/LevelSelect/Levels/World0/Level" + level);
		// FindAny comes first so that Require runs only once the holder exists.
		TestGame.Until(() => TestGame.Scene == "Level" && Engine.FindAny(Tutorial + "TutorialHolder") != null && Engine.Require(Tutorial + "TutorialHolder").activeSelf);
	}

	// A fresh start with the levels of world 0 unlocked, no tutorial done yet.
	static void Start(int level)
	{
		string data = TestGame.NewData();
		TestGame.Boot(data);
		// The prefs are saved under this data folder before Open boots again on the same folder,
		// so that boot reads world 0's levels as unlocked.
		PlayerPrefs.SetString("LevelStars_World0", "5,5,5,5,5,5,5,5,5,5,5,0");
		PlayerPrefs.Save();
		Open(data, level);
	}

	// Waits for the popup's text to begin, taps to show it whole and taps again to go on.
	static void Read(string text)
	{
		// While the text is still typing, it is a non-empty prefix of the expected text. The first
		// tap shows it whole, checked 0.2 s later, and the second tap moves on.
		TestGame.Until(() => TextTutorial.text != "" && text.StartsWith(TextTutorial.text) && Engine.Require(Tutorial + "TutorialHolder").activeSelf);
		LevelTests.Click(Tutorial + "TutorialHolder");
		Engine.Run(0.2f);
		Assert.Equal(text, TextTutorial.text);
		LevelTests.Click(Tutorial + "TutorialHolder");
	}

	// Two fingers around the screen's centre, from one distance apart to another.
	static void Pinch(float from, float to) { Engine.Move(new[] { new Vector2(960 - from / 2, 540), new Vector2(960 + from / 2, 540) }, new[] { new Vector2(960 - to / 2, 540), new Vector2(960 + to / 2, 540) }, 0.5f); }

	/// <summary>
	/// Tests read this collider's enabled flag to tell which objects are open to taps during a
	/// tutorial step.
	/// </summary>
	static BoxCollider2D Sprite(ObjectProperties o) { return o.transform.Find("AnimationHolder/ObjectSprite").GetComponent<BoxCollider2D>(); }

	static Vector2 OnCanvas(Vector3 world)
	{
		Vector3 viewport = Camera.main.WorldToViewportPoint(world);
		return new Vector2(viewport.x * 1920 - 960, viewport.y * 1080 - 540);
	}

	// The classic tutorial's first steps: the first object in the mask hole, then the free hint's.
	static void FindTheFirstAndTheHinted(GameplayManager gm)
	{
		Read("Find the objects from the list in the picture. Tap the highlighted one!");
		// The first object is held before the tap, because tapping removes it from the list.
		ObjectProperties first = gm.currentHiddenObjects[0];
		TestGame.Until(() => Sprite(first).enabled);
		Assert.True(Engine.Require(Tutorial + "MaskHoleHolder").activeSelf);
		Assert.Equal(OnCanvas(first.objectPosition), Engine.Require(Tutorial + "MaskHoleHolder").GetComponent<RectTransform>().anchoredPosition);
		Assert.True(Engine.Require(Tutorial + "TutorialHands/TapHandAnimationHolder").activeSelf);
		// Only the highlighted object is enabled, so a tap elsewhere cannot find anything.
		Assert.All(gm.currentHiddenObjects.Skip(1), o => Assert.False(Sprite(o).enabled));
		LevelTests.Tap(first);
		Assert.DoesNotContain(first, gm.currentHiddenObjects);

		Read("Well done! Stuck? The hint button shows you an object.");
		int coins = GlobalVariables.coins;
		LevelTests.Click(LevelTests.Canvas + "GameplayPanel/HintButton/HintButton");
		Assert.True(LevelControler.Instance.hintHolder.transform.GetChild(0).GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("HintActive"));
		// The hint used in the tutorial costs no coins.
		Assert.Equal(coins, GlobalVariables.coins);
		TestGame.Until(() => gm.currentHiddenObjects.Any(o => Sprite(o).enabled));
		// Single requires exactly one enabled object, the one the hint revealed.
		ObjectProperties hinted = gm.currentHiddenObjects.Single(o => Sprite(o).enabled);
		LevelTests.Tap(hinted);
		Assert.DoesNotContain(hinted, gm.currentHiddenObjects);
	}

	[Fact]
	public void TheClassicTutorialTeachesFindingTheHintAndTheGesturesThenTheLevelGoesOn()
	{
		string data = TestGame.NewData();
		Open(data, 0);
		GameplayManager gm = GameplayManager.gameplayManager;
		Camera camera = Camera.main;
		// While the tutorial runs, gameplay is switched off and the camera is driven by
		// CameraZoom_Tut instead of CameraZoom.
		Assert.False(gm.enabled);
		Assert.False(camera.GetComponent<CameraZoom>().enabled);
		Assert.NotNull(camera.GetComponent<CameraZoom_Tut>());

		// the text types in letter by letter
		string first = "Find the objects from the list in the picture. Tap the highlighted one!";
		TestGame.Until(() => TextTutorial.text.Length > 3);
		// This catches the text part-way through typing: it is longer than three letters but not
		// yet whole.
		Assert.True(first.StartsWith(TextTutorial.text) && TextTutorial.text.Length < first.Length);
		FindTheFirstAndTheHinted(gm);

		// pinch in, pan and pinch out each move on once done
		Read("Spread two fingers to zoom in.");
		Assert.True(Engine.Require(Tutorial + "TutorialHands/ZoomHand/zoomHandAnimationHolder").activeSelf);
		// Pinch(200, 600) starts the fingers at x = 860 and 1060 and ends them at 660 and 1260.
		// Spreading them zooms in to an orthographic size of 2.5, and Pinch(600, 200) zooms back
		// out to 5.
		Pinch(200, 600);
		Engine.Run(1f);
		Assert.Equal(2.5f, camera.orthographicSize);
		Read("Drag with one finger to move the picture.");
		Vector3 before = camera.transform.position;
		Engine.Move(new[] { new Vector2(960, 540) }, new[] { new Vector2(1300, 540) }, 0.5f);
		Assert.NotEqual(before, camera.transform.position);
		Read("Pinch two fingers to zoom out.");
		Pinch(600, 200);
		Engine.Run(1f);
		Assert.Equal(5f, camera.orthographicSize);
		Read("Great! Now find the rest of the objects.");

		// the level goes on with the tutorial's finds and score
		Engine.Run(1.5f);
		Assert.Null(Engine.FindAny(LevelTests.Canvas + "Tutorial"));
		Assert.True(gm.enabled && GameplayManager.gameStarted && !gm.gamePaused);
		Assert.Null(camera.GetComponent<CameraZoom_Tut>());
		Assert.True(camera.GetComponent<CameraZoom>().enabled);
		// The two finds made in the tutorial count toward the level, one coin and basicPointsValue
		// each, so the next find brings coins to 3.
		Assert.Equal(2 * GlobalVariables.basicPointsValue, gm.score);
		Assert.Equal(2, gm.coinsCollected);
		Assert.Equal(1, PlayerPrefs.GetInt("TutorialCompletedRegular"));
		ObjectProperties next = gm.currentHiddenObjects[0];
		LevelTests.Tap(next);
		Assert.DoesNotContain(next, gm.currentHiddenObjects);
		Assert.Equal(3, gm.coinsCollected);
		TestGame.NoExceptions();

		// the next classic level has no tutorial
		TestGame.Boot(data);
		TestGame.ToMainMenu();
		LevelTests.Click("Canvas/LevelSelect/Worlds/World0");
		LevelTests.Click("Canvas/LevelSelect/Levels/World0/Level0");
		TestGame.Until(() => TestGame.Scene == "Level" && GameplayManager.gameStarted);
		Assert.Null(Engine.FindAny(LevelTests.Canvas + "Tutorial"));
	}

	[Fact]
	public void SkipEndsTheTutorialAtOnceZoomsBackOutAndGivesTheLevelBack()
	{
		Open(TestGame.NewData(), 0);
		GameplayManager gm = GameplayManager.gameplayManager;
		FindTheFirstAndTheHinted(gm);
		Read("Spread two fingers to zoom in.");
		Pinch(200, 600);
		Engine.Run(1f);
		Assert.Equal(2.5f, Camera.main.orthographicSize);

		// skipped while the next text types, the camera left zoomed in
		LevelTests.Click(Tutorial + "TutorialHolder/AnimationHolder/SkipButton");
		Assert.False(Engine.Require(Tutorial + "TutorialHolder").activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("TutorialCompletedRegular"));
		Assert.True(GlobalVariables.tutorialCompletedRegular);
		Assert.True(gm.enabled && GameplayManager.gameStarted && !gm.gamePaused);
		Assert.All(gm.currentHiddenObjects, o => Assert.True(Sprite(o).enabled));
		Engine.Run(1.5f);
		Assert.Null(Engine.FindAny(LevelTests.Canvas + "Tutorial"));
		// After the skip the camera eases out to 5.1, not to the 5 that the full tutorial ends on.
		Assert.Equal(5.1f, Camera.main.orthographicSize);
		Assert.True(Camera.main.GetComponent<CameraZoom>().enabled);
		TestGame.NoExceptions();
		ObjectProperties next = gm.currentHiddenObjects[0];
		LevelTests.Tap(next);
		// 3 × basicPointsValue: the two tutorial finds plus this tap.
		Assert.Equal(3 * GlobalVariables.basicPointsValue, gm.score);
	}

	[Fact]
	public void TheOneTextTutorialsShowTheirTextAndEndAndTheLevelGoesOn()
	{
		// Each entry is a level of world 0, the mode name used in its PlayerPrefs completion key,
		// and that tutorial's only text. The level number also equals GlobalVariables.gameMode.
		var modes = new[]
		{
			(1, "TimeAttack", "Find as many objects as you can before time runs out!"),
			(2, "Pictures", "Find the objects shown as pictures in the list."),
			(3, "Silhouettes", "Find the objects by their silhouettes in the list."),
			(4, "Anagram", "The names are jumbled. Work out each word and find the object!"),
			(6, "SceneParts", "Find where each part of the scene belongs and tap it there."),
			(7, "FindTheDifference", "Find the differences between the two pictures and tap them."),
		};
		foreach (var (level, name, text) in modes)
		{
			// Each mode gets a fresh data folder, so no completion flag carries over from an
			// earlier loop.
			Start(level);
			Assert.Equal(level, GlobalVariables.gameMode);
			GameplayManager gm = GameplayManager.gameplayManager;
			Assert.False(gm.enabled);
			Read(text);
			Assert.False(Engine.Require(Tutorial + "TutorialHolder").activeSelf);
			Assert.True(gm.enabled && GameplayManager.gameStarted && !gm.gamePaused);
			Assert.Equal(1, PlayerPrefs.GetInt("TutorialCompleted" + name));
			Engine.Run(1.5f);
			Assert.Null(Engine.FindAny(LevelTests.Canvas + "Tutorial"));
			TestGame.NoExceptions();
		}
	}

	[Fact]
	public void TheMosaicTutorialHasAMisplacedPartSelectedAndSwappedHome()
	{
		Start(8);
		Read("The picture is mixed up. Put it back together!");
		Read("Tap a piece, then tap the piece in its place to swap them.");
		TutorialManager tutorial = Manager;
		MosaicGameManager mosaic = tutorial.mosaicGameManager;
		MosaicPartScript part = tutorial.mosaicPart, home = tutorial.secondMosaicPart;
		// The part sits off its own slot, and home sits on that slot, so swapping the two puts the
		// part back where it belongs.
		Assert.NotEqual(part.originalPositionIndex, part.currentPositionIndex);
		Assert.Equal(part.originalPositionIndex, home.currentPositionIndex);
		// All other parts are disabled, so only these two can be chosen.
		Assert.All(mosaic.mosaicParts.Where(p => p != part && p != home), p => Assert.False(p.enabled));
		Assert.True(Engine.Require(Tutorial + "MaskHoleHolder").activeSelf);
		Assert.True(Engine.Require(Tutorial + "TutorialHands/TapHandAnimationHolder").activeSelf);

		// The first click selects the part. The test then waits for the part to be enabled before
		// clicking home, which performs the swap.
		UI.Click(part.gameObject);
		Engine.Frame();
		Assert.Same(part, mosaic.selectedPart);
		TestGame.Until(() => part.enabled);
		UI.Click(home.gameObject);
		Engine.Frame();
		Assert.Equal(part.originalPositionIndex, part.currentPositionIndex);

		Read("Well done! Now finish the picture.");
		Engine.Run(1.5f);
		Assert.Null(Engine.FindAny(LevelTests.Canvas + "Tutorial"));
		Assert.All(mosaic.mosaicParts, p => Assert.True(p.enabled));
		Assert.Equal(1, PlayerPrefs.GetInt("TutorialCompletedMosaicGame"));
		Assert.True(GameplayManager.gameplayManager.enabled && MosaicGameManager.gameStarted);
		TestGame.NoExceptions();
	}

	[Fact]
	public void TheMemoryTutorialHasTheTwoMatchingCardsTurned()
	{
		Start(9);
		Read("Turn the cards over and find the matching pairs!");
		Read("Tap two cards with the same object.");
		TutorialManager tutorial = Manager;
		MemoryGameManager memory = tutorial.memoryGameManager;
		CardScript first = tutorial.card1, second = tutorial.card2;
		// Cards with the same index form a pair.
		Assert.Equal(first.index, second.index);
		// At first only the first card takes taps. The second card's collider is enabled only
		// after the first card is turned.
		Assert.All(memory.cards.Where(c => c != first), c => Assert.False(c.GetComponent<BoxCollider2D>().enabled));
		Assert.True(Engine.Require(Tutorial + "MaskHoleHolder").activeSelf);

		Engine.Tap(first.gameObject);
		Assert.True(first.turned);
		TestGame.Until(() => second.GetComponent<BoxCollider2D>().enabled);
		Engine.Tap(second.gameObject);
		// The second card is flipped over time, so the test waits for it. Both cards are then
		// marked done together.
		TestGame.Until(() => second.done);
		Assert.True(first.done);

		Read("Great! Now find all the other pairs.");
		Engine.Run(1.5f);
		Assert.Null(Engine.FindAny(LevelTests.Canvas + "Tutorial"));
		// Once the tutorial ends, every card takes taps again.
		Assert.All(memory.cards, c => Assert.True(c.GetComponent<BoxCollider2D>().enabled));
		Assert.Equal(1, PlayerPrefs.GetInt("TutorialCompletedMemoryGame"));
		Assert.True(GameplayManager.gameplayManager.enabled && GameplayManager.gameStarted);
		TestGame.NoExceptions();
	}

	[Fact]
	public void TheFlashlightTutorialHasTheLightDraggedOntoAnObjectAndTheObjectTapped()
	{
		Start(5);
		GameplayManager gm = GameplayManager.gameplayManager;
		Read("It's dark here! Use the flashlight to look around.");
		Read("Drag the light over the object, then tap it.");
		TutorialManager tutorial = Manager;
		ObjectProperties target = tutorial.flashlightTutorialObject.GetComponent<ObjectProperties>();
		FlashLightControler light = tutorial.flashLightHolder.GetComponent<FlashLightControler>();
		// The light starts more than 1.7 units from the target, so the drag has to move it there.
		Assert.True(Vector2.Distance(light.transform.position, target.transform.position) > 1.7f);
		Assert.True(light.enabled);
		Assert.True(Engine.Require(Tutorial + "TutorialHands/TapHandAnimationHolder").activeSelf);
		Assert.All(gm.currentHiddenObjects, o => Assert.False(Sprite(o).enabled));

		// a finger held a fifth of the screen under the object brings the light onto it
		Vector2 finger = Camera.main.WorldToScreenPoint(target.transform.position) - new Vector3(0, Screen.height / 5, 0);
		// The same start and end point makes a two-second hold. Afterwards the light is within 0.4
		// units of the object, the light's control is switched off and the target opens to taps.
		Engine.Move(new[] { finger }, new[] { finger }, 2f);
		Assert.True(Vector2.Distance(light.transform.position, target.transform.position) < 0.4f);
		Assert.False(light.enabled);
		Assert.True(Sprite(target).enabled);
		LevelTests.Tap(target);
		Assert.DoesNotContain(target, gm.currentHiddenObjects);

		Read("Well done! Find the rest in the dark.");
		Engine.Run(1.5f);
		Assert.Null(Engine.FindAny(LevelTests.Canvas + "Tutorial"));
		// The light is back under the player's control, and the score holds only the one find made
		// in the tutorial.
		Assert.True(light.enabled);
		Assert.Equal(GlobalVariables.basicPointsValue, gm.score);
		Assert.Equal(1, PlayerPrefs.GetInt("TutorialCompletedFlashlight"));
		Assert.True(gm.enabled && GameplayManager.gameStarted);
		TestGame.NoExceptions();
	}
}
