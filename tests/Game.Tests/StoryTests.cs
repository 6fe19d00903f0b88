using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Story mode (10): a story level from the menu, its lines, a question and its answers, the results,
// and the progress the chosen answer leads to.
public class StoryTests
{
	const string Story = "ScenePrefab/StoryCanvas/";
	// both story levels of worlds 0 and 1 open
	static readonly string[] StoryLevelsOpen = { "LevelStars_World0=5,5,5,5,5,5,5,5,5,5,0,-1", "LevelStars_World1=5,5,5,5,5,5,5,5,5,5,0,-1" };

	static StoryManager Manager { get { return StoryManager.Instance; } }

	static void Tap() { LevelTests.Click(Story + "TransparentBackground"); }

	// The next tap that goes on, once the line being typed is complete.
	static void Next()
	{
		TestGame.Until(() => Manager.canTapToContinue);
		Tap();
	}

	static void Hold(GameObject choice, float seconds)
	{
		UI.Press(choice);
		Engine.Run(seconds);
		UI.Release(choice);
		Engine.Frame();
	}

	// From the first line of scene_0001 to its results, holding the answer given.
	static void PlayFirstStory(int answer)
	{
		TestGame.Until(() => Manager.middleCharacterText.text != "");
		Next();
		Next();
		Next();
		Next();
		TestGame.Until(() => Manager.rightCharacterChoicesHolder.childCount == 3);
		// the answers are all Choice(Clone): the host's path names which one
		Hold(Engine.Require(Story + "RightChoices/ChoicesPanel/ChoicesHolder/Choice(Clone)[" + answer + "]"), 0.5f);
		Next();
		TestGame.Until(() => LevelControler.Instance.finishHomeButton.activeSelf);
	}

	[Fact]
	public void AStoryLevelTypesItsLinesAsksAndEndsWithTheStoryScore()
	{
		GameplayManager gm = LevelTests.Play(0, 10, StoryLevelsOpen);
		Animator camera = Camera.main.GetComponent<Animator>();
		TestGame.Until(() => camera.GetCurrentAnimatorStateInfo(0).IsName("StoryBeginningAnimation"));

		// the narrator's line, letter by letter; a tap completes it, the next goes on
		Text middle = Manager.middleCharacterText;
		TestGame.Until(() => middle.text.Length > 3);
		Assert.StartsWith(middle.text, "The morning ferry brings you to the old harbour town.");
		Assert.Equal("Narator", Manager.middleCharacterNameHolder.text);
		Assert.True(Manager.middleCharacterHolder.transform.GetChild(0).gameObject.activeSelf);
		Tap();
		TestGame.Until(() => Manager.canTapToContinue, 0.2f);
		Assert.Equal("The morning ferry brings you to the old harbour town.", middle.text);
		Tap();

		// Mia on the left, the player's name in her line
		TestGame.Until(() => Manager.leftCharacterText.text != "");
		Assert.Equal("Mia", Manager.leftCharacterNameHolder.text);
		StoryCharacter mia = Manager.leftCharacterHolder.GetComponentInChildren<StoryCharacter>();
		Assert.Equal("Mia", mia.name);
		Assert.True(mia.transform.GetChild(0).GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Happy"));
		Assert.False(Manager.middleCharacterHolder.transform.GetChild(0).gameObject.activeSelf);
		TestGame.Until(() => Manager.canTapToContinue);
		Assert.Equal("Alex! You came at last. Grandpa's house is full of lost things.", Manager.leftCharacterText.text);
		Tap();

		// the player answers on the right, then asks; the next tap shows the answers under the question
		TestGame.Until(() => Manager.rightCharacterText.text == "Then let's find them.");
		Assert.Equal("Me", Manager.rightCharacterNameHolder.text);
		Assert.True(camera.GetCurrentAnimatorStateInfo(0).IsName("LeftToRight"));
		Next();
		Next();
		Transform choices = Manager.rightCharacterChoicesHolder;
		TestGame.Until(() => choices.childCount == 3);
		Assert.Equal("The harbour", choices.GetChild(0).Find("Text").GetComponent<Text>().text);
		Assert.Equal("The lighthouse", choices.GetChild(1).Find("Text").GetComponent<Text>().text);
		Assert.Equal("Where do we start?", choices.GetChild(2).Find("Text").GetComponent<Text>().text);
		Assert.True(choices.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowChoices"));

		// a short press empties again and picks nothing; holding fills and picks
		ChoiceButton lighthouse = choices.GetChild(1).GetComponent<ChoiceButton>();
		Hold(lighthouse.gameObject, 0.1f);
		Engine.Run(0.5f);
		Assert.Equal(0f, lighthouse.responseFillImage.fillAmount);
		Assert.False(StoryManager.responseSelected);
		Hold(lighthouse.gameObject, 0.5f);
		Assert.True(StoryManager.responseSelected);
		Assert.True(lighthouse.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ChoiceSelected"));
		TestGame.Until(() => Manager.leftCharacterText.text == "Up to the lighthouse, then!");
		Assert.True(choices.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("HideChoices"));

		// the last tap ends the level through the results, with the story's full score
		Next();
		TestGame.Until(() => LevelControler.Instance.finishHomeButton.activeSelf);
		Assert.Equal(GlobalVariables.starValuesLevel1[4], gm.score);
		Assert.Equal(gm.score.ToString(), LevelControler.Instance.gameOverScoreText.text);
		Assert.True(LevelControler.Instance.storyGameplayTrophyHolder.activeSelf);
		Assert.True(LevelControler.Instance.finishContinueButton.activeSelf);
		Assert.False(LevelControler.Instance.finishReplayButton.activeSelf);
		TestGame.NoExceptions();
	}

	[Fact]
	public void TheChosenAnswerIsSavedAndPicksTheNextStoryAndItsLocation()
	{
		string[] scenes = { "scene_0002a", "scene_0002b" };
		string[] conditions = { "Harbour", "Lighthouse" };
		string[] firstLines = { "Nets and crates hide a hundred things at the harbour.", "The lighthouse stairs wind up into the fog." };
		for (int answer = 0; answer < 2; answer++)
		{
			LevelTests.Play(0, 10, StoryLevelsOpen);
			PlayFirstStory(answer);
			Assert.Equal("1," + (answer + 2), PlayerPrefs.GetString("StoryLocations"));
			Assert.Equal("scene_0001.xml," + scenes[answer] + ".xml", PlayerPrefs.GetString("StoryXmls"));
			Assert.Equal(conditions[answer], PlayerPrefs.GetString("StoryConditions"));
			Assert.Equal(0, PlayerPrefs.GetInt("LastPlayedStoryWorld"));
			Assert.Equal(10, PlayerPrefs.GetInt("LastPlayedStoryLevel"));
			Assert.Equal(1, PlayerPrefs.GetInt("FirstStoryCompleted"));

			// the next start loads it again, and world 1's story level plays the chosen scene there
			TestGame.Boot(Application.persistentDataPath);
			TestGame.ToMainMenu();
			Assert.Equal(new[] { "1", (answer + 2).ToString() }, GlobalVariables.storyLocations.ToArray());
			Assert.Equal(new[] { conditions[answer] }, GlobalVariables.listOfConditions.ToArray());
			Assert.Equal(10, GlobalVariables.lastPlayedStoryLevel);
			Assert.True(GlobalVariables.firstStoryCompleted);
			LevelTests.Click("Canvas/LevelSelect/Worlds/World1");
			LevelTests.Click("Canvas/LevelSelect/Levels/World1/Level10");
			TestGame.Until(() => TestGame.Scene == "Level" && GameplayManager.gameStarted);
			Assert.Equal(scenes[answer], Manager.xmlName);
			Assert.Equal(answer + 2, GlobalVariables.locationIndex);
			TestGame.Until(() => Manager.middleCharacterText.text.Length > 3);
			Assert.StartsWith(Manager.middleCharacterText.text, firstLines[answer]);
			TestGame.NoExceptions();
		}
	}
}
