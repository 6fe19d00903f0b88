using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The main menu's buttons, clicked as the player clicks them.
public class MainMenuTests
{
	static void Click(string path) { UI.Click(Engine.Require(path)); Engine.Frame(); }

	[Fact]
	public void ChoosingTheFirstLevelGoesThroughLoadingToTheLevel()
	{
		TestGame.Boot();
		TestGame.ToMainMenu();
		Click("Canvas/LevelSelect/Worlds/World0");
		Click("Canvas/LevelSelect/Levels/World0/Level0");
		Assert.True(LevelSelectControler.Instance.clickBlocker.activeSelf);
		Assert.Equal("MainMenu", TestGame.Scene);
		TestGame.Until(() => TestGame.Scene == "LoadingScene");
		Assert.Equal("Level", GlobalVariables.sceneToLoad);
		TestGame.Until(() => TestGame.Scene == "Level");
		Assert.Equal(0, GlobalVariables.selectedWorld);
		Assert.Equal(0, GlobalVariables.selectedLevel);
		Assert.Equal(GlobalVariables.levelTypes[0][0], GlobalVariables.gameMode);
		Assert.Equal(GlobalVariables.levelLocations[0][0], GlobalVariables.locationIndex);
	}

	[Fact]
	public void LockedLevelsLockedWorldsAndABusyMenuRefuseTheChoice()
	{
		TestGame.Boot();
		TestGame.ToMainMenu();
		Click("Canvas/LevelSelect/Worlds/World1");
		Assert.False(Engine.Require("Canvas/LevelSelect/Levels").activeSelf);

		Click("Canvas/LevelSelect/Worlds/World0");
		Assert.True(Engine.Require("Canvas/LevelSelect/Levels").activeSelf);
		Click("Canvas/LevelSelect/Levels/World0/Level1");
		Assert.True(LevelSelectManager.levelSelectManager.canSelectLevel);

		Engine.Call("Canvas/LevelSelect", "AnimationEvents.SetCanClickOnLevelFalse", null);
		Click("Canvas/LevelSelect/Levels/World0/Level0");
		Engine.Run(5f);
		Assert.Equal("MainMenu", TestGame.Scene);
		Assert.False(Engine.Require("Canvas/ClickBlocker").activeSelf);
	}

	[Fact]
	public void SoundMusicAndLanguageButtonsWorkAsFromCode()
	{
		TestGame.Boot();
		TestGame.ToMainMenu();
		Click("Canvas/Settings/SoundButton");
		Click("Canvas/Settings/MusicButton");
		Assert.Equal(0, SoundManager.soundOn);
		Assert.Equal(0, PlayerPrefs.GetInt("MusicOn", 1));
		Click("Canvas/Languages/de");
		Assert.Equal("de", PlayerPrefs.GetString("SelectedLanguage"));
		Assert.Equal("Regenschirm", LanguageManager.Instance.words[0]);
	}
}
