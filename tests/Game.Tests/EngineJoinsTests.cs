using UnityEngine;
using Xunit;

// First-commit scripts run as the engine runs them.
public class EngineJoinsTests
{
	[Fact]
	public void SoundAndMusicSwitchesAreSavedAndHonouredAtTheNextStart()
	{
		string data = TestGame.NewData();
		TestGame.Boot(data);
		Engine.Frame();
		SoundManager.Instance.SoundOnOff();
		SoundManager.Instance.MusicOnOff();
		Assert.Equal(0, PlayerPrefs.GetInt("SoundOn", 1));
		Assert.Equal(0, PlayerPrefs.GetInt("MusicOn", 1));

		TestGame.Boot(data);
		Assert.Equal(0, SoundManager.soundOn);
		Assert.Equal(0, SoundManager.musicOn);
		SoundManager.Instance.MusicOnOff();
		Assert.Equal(1, PlayerPrefs.GetInt("MusicOn"));
		Assert.True(SoundManager.Instance.menuMusic[0].isPlaying);
	}

	[Fact]
	public void ObjectSoundPlaysEveryDelayUntilStopped()
	{
		TestGame.Boot();
		var go = new GameObject("Idle");
		go.SetActive(false);
		var source = go.AddComponent<AudioSource>();
		source.clip = new AudioClip();
		var sound = go.AddComponent<ObjectSound>();
		sound.timeDelay = 1f;
		go.SetActive(true);

		Engine.Run(0.9f);
		Assert.False(source.isPlaying);
		Engine.Run(0.2f);
		Assert.True(source.isPlaying);

		sound.StopInvokingPlayAudioSound();
		Engine.Run(2.5f);
		Assert.False(source.isPlaying);
	}

	[Fact]
	public void MenuManagerOpensPanelsThroughTheMenusAnimator()
	{
		TestGame.Boot();
		var canvas = new GameObject("Canvas", typeof(MenuManager));
		var panel = new GameObject("Panel");
		panel.SetActive(false);
		panel.transform.SetParent(canvas.transform);
		panel.AddComponent<Animator>();
		var menu = panel.AddComponent<Menu>();
		var manager = canvas.GetComponent<MenuManager>();

		manager.ShowPopUpMenu(panel);
		Assert.True(panel.activeSelf);
		Assert.True(menu.IsOpen);
		Assert.True(panel.GetComponent<Animator>().GetBool("IsOpen"));
		Assert.True(manager.popupOpened);

		manager.ClosePopUpMenu(panel);
		Assert.False(panel.activeSelf);
		Assert.False(manager.popupOpened);
	}
}
