/*
 * Central audio player that outlives scene loads and is reached through the static Instance
 * lookup. The on and off switches for music and sounds live in static ints mirrored to
 * PlayerPrefs: Awake reads them or writes defaults, and the toggle methods flip them and save.
 * Music is started and stopped with the FadeIn and FadeOut coroutines on one randomly chosen
 * track. Each Play_ method checks that its source is assigned, that soundOn is 1 and that
 * forceTurnOff is false. The Stop_ methods check only musicOn, not forceTurnOff.
 */
using UnityEngine;
using System.Collections;

// Sound manager that plays commands when needed. If UI sound element is called, play it here.
public class SoundManager : MonoBehaviour 
{
	/// <summary>
	/// Cached reference, filled on first use of Instance rather than in Awake.
	/// </summary>
	private static SoundManager instance;
	
	public static SoundManager Instance
	{
		get
		{
			// Searches the loaded scenes only while the cache is null, so later calls just return
			// the stored object; if no SoundManager exists it stays null and is searched again
			// next time.
			if(instance == null) instance = FindObjectOfType(typeof(SoundManager)) as SoundManager;
			return instance;
		}
	}

	/// <summary>
	/// When true, blocks every Play_ method and every music start, but not the Stop_ methods.
	/// </summary>
	public static bool forceTurnOff = false;
	/// <summary>
	/// 1 means on, 0 means off; ints so they can be stored with PlayerPrefs.SetInt and compared
	/// directly with the saved value.
	/// </summary>
	public static int musicOn = 1;
	public static int soundOn = 1;

	/// <summary>
	/// One track from this array is picked at random each time menu music starts.
	/// </summary>
	public AudioSource[] menuMusic;
	public AudioSource[] gameplayMusic;

	/// <summary>
	/// Sources are assigned in the inspector; an unassigned one makes its Play_ method do nothing.
	/// </summary>
	public AudioSource soundButtonClick;
	public AudioSource soundCorrect;
	public AudioSource soundEyeBlink;
	public AudioSource soundFinishMenuCoinsReward;
	public AudioSource soundFinishMenuNextStar;
	public AudioSource soundFinishMenuPointsWon;
	public AudioSource soundFinishMenuStarsWon;
	public AudioSource soundFinishScreen;
	public AudioSource soundHintClicked;
	public AudioSource soundHintInactive;
	public AudioSource soundLevelFinished;
	public AudioSource soundLevelUnlock;
	public AudioSource soundLockedWorldClick;
	public AudioSource soundLogo;
	public AudioSource soundMenuScroll;				
	public AudioSource soundPeopleInFinishMenu;
	public AudioSource soundReadyGoCountdown;
	public AudioSource soundShowMenuAnimation;
	public AudioSource soundShowStartButton;
	public AudioSource soundWinStar;
	public AudioSource soundWrong;
	public AudioSource soundLevelSelected;
	public AudioSource soundLoadingScreenArrive;
	public AudioSource soundLoadingScreenDepart;
	public AudioSource soundLoadingScreenTipsArrive;	
	public AudioSource soundAddCoins;
	public AudioSource soundLastFiveSeconds;

	public AudioSource soundMosaicPartsSwap;
	public AudioSource soundMosaicPartCorrect;
	public AudioSource soundMosaicPartSelected;
	public AudioSource soundMosaicGameFinish;

	public AudioSource soundCardTurnedFront;
	public AudioSource soundWrongCardsSelected;
	public AudioSource soundCorrectCardsSelected;	

	void Awake() 
	{
		// Keeps this object, and so the cached instance and its sources, alive across scene
		// changes.
		DontDestroyOnLoad(gameObject);
		name = GetType().ToString();
		
		// Only the SoundOn key is tested; both keys are written together in the else branch, so
		// the presence of one stands for both.
		if (PlayerPrefs.HasKey("SoundOn"))
		{
			musicOn = PlayerPrefs.GetInt("MusicOn");
			soundOn = PlayerPrefs.GetInt("SoundOn");
		} else
		{
			// First run: store the default value 1 for each so later launches take the read
			// branch.
			PlayerPrefs.SetInt("MusicOn", musicOn);
			PlayerPrefs.SetInt("SoundOn", soundOn);
			PlayerPrefs.Save();
			
		}
	}

	public void SoundOnOff()
	{
		// Flips between 1 and 0 and saves at once, so the choice survives a restart.
		if (soundOn == 1) 
		{
			soundOn = 0;
		} else 
		{
			// Set first: Play_ButtonClick plays nothing while soundOn is 0.
			soundOn = 1;
			Instance.Play_ButtonClick();
		}

		PlayerPrefs.SetInt("SoundOn", soundOn);
		PlayerPrefs.Save();
	}

	public void MusicOnOff()
	{
		if (musicOn == 1) 
		{
			// Stop_MenuMusic acts only while musicOn is 1, so it must run before musicOn is
			// cleared or the playing track would keep going.
			Instance.Stop_MenuMusic();
			musicOn = 0;
		} else 
		{
			musicOn = 1;
			// This click still obeys soundOn, so with sounds off turning music on is silent apart
			// from the music itself.
			Instance.Play_ButtonClick();
			Instance.Play_MenuMusic();
		}
		
		PlayerPrefs.SetInt("MusicOn", musicOn);
		PlayerPrefs.Save();
	}

	public IEnumerator FadeOut(AudioSource sound, float time) 
	{
		// Kept so the source can be reset after fading; FadeIn later fades up to whatever volume
		// the source holds when it starts.
		float originalVolume = sound.volume;
		// time is the largest volume step per frame, not seconds; MoveTowards lands exactly on 0,
		// so the loop ends. Example: volume 0.8 and time 0.5 give 0.3, then 0, two frames.
		while (sound.volume != 0) 
		{
			sound.volume = Mathf.MoveTowards(sound.volume, 0, time);
			yield return null;
		}
		// Stopping before restoring the volume means the restored level is never heard on this
		// play.
		sound.Stop();
		sound.volume = originalVolume;
	}

	public IEnumerator FadeIn(AudioSource sound, float time) 
	{
		float originalVolume = sound.volume;
		sound.volume = 0;
		// Starts playback at a random point in the clip, between 0 and its length, so the track
		// does not always begin from the start; needs an assigned clip.
		sound.time = Random.Range(0f,sound.clip.length);
		sound.Play();
		// Steps up from 0 by at most time a frame, as FadeOut steps down, back to the volume it had.
		while (sound.volume != originalVolume) 
		{
			sound.volume = Mathf.MoveTowards(sound.volume, originalVolume, time);
			yield return null;
		}
		sound.volume = originalVolume;
	}

	// Play menu music range
	public void Play_MenuMusic() 
	{
		if(menuMusic!=null)
			if(musicOn==1)
				if(!forceTurnOff)
		{
			// The integer Range excludes its upper bound, so with 3 tracks the index is 0, 1 or 2.
			int index = Random.Range(0,menuMusic.Length);
			StartCoroutine(FadeIn(menuMusic[index],0.5f));
		}
	}

	// Play gameplay music
	public void Play_GameplayMusic()
	{
		// In story mode a scene object's own theme takes priority; the shared gameplay tracks are
		// the fallback when that object is absent or has no clip.
		if(gameplayMusic!=null)
			if(musicOn==1)
				if(!forceTurnOff) 
		{
			// If gameMode is 10 then we play location theme song
			if(GlobalVariables.gameMode==(int)GameMode.STORY) 
			{
				// if gameplay soundtrack exist, use it
				if(GameObject.Find("SceneHolder/LocationThemeMusic") != null && GameObject.Find("SceneHolder/LocationThemeMusic").GetComponent<AudioSource>().clip != null)
					StartCoroutine(FadeIn(GameObject.Find("SceneHolder/LocationThemeMusic").GetComponent<AudioSource>(),0.5f));
				else
				{
					int index = Random.Range(0,gameplayMusic.Length);
					StartCoroutine(FadeIn(gameplayMusic[index],0.5f));
				}
			}
			else
			{
				int index = Random.Range(0,gameplayMusic.Length);
				StartCoroutine(FadeIn(gameplayMusic[index],0.5f));
			}
		}
	}

	// Stop menu music
	public void Stop_MenuMusic()  
	{
		// Fades out only the first playing track it finds; the Play_ methods start one track at a
		// time, so one is expected to be playing.
		if(menuMusic!=null)
			if(musicOn==1) 
		{
			for (int i = 0; i<menuMusic.Length; i++) 
			{
				if(menuMusic[i].isPlaying)
				{
					StartCoroutine(FadeOut(menuMusic[i],0.5f));
					break;
				}
			}
		}
	}

	// Stop gameplay music
	public void Stop_GameplayMusic()  
	{
		if(gameplayMusic!=null)
			if(musicOn==1)
		{
			// Mirrors the choice made in Play_GameplayMusic, so the same source that was started
			// is the one faded out.
			if(GlobalVariables.gameMode==(int)GameMode.STORY) 
			{
				// If gameplay soundtrack exist, stop it
				if(GameObject.Find("SceneHolder/LocationThemeMusic") != null && GameObject.Find("SceneHolder/LocationThemeMusic").GetComponent<AudioSource>().clip != null)
					StartCoroutine(FadeOut(GameObject.Find("SceneHolder/LocationThemeMusic").GetComponent<AudioSource>(),0.5f));
				else
					for (int i = 0; i<gameplayMusic.Length; i++) 
				    {
						if(gameplayMusic[i].isPlaying)
						{
							StartCoroutine(FadeOut(gameplayMusic[i],0.5f));
							break;
						}
					}
			} 
			else
			{
				for (int i = 0; i<gameplayMusic.Length; i++) 
				{
		  	        if(gameplayMusic[i].isPlaying)
				    {
						StartCoroutine(FadeOut(gameplayMusic[i],0.5f));
					    break;
				    }
				}
			}
		}
	}



	// Play sounds

	// Play buttonClick
	public void Play_ButtonClick()
	{
		// Each gate fails quietly: a missing source, sounds switched off or forceTurnOff all skip
		// the call without an error.
		if(soundButtonClick!=null)
			if(soundOn==1)
				if(!forceTurnOff)
					soundButtonClick.Play();
	}

	// Play correct
	public void Play_CorrectClick()
	{
		if(soundCorrect!=null)
			if(soundOn==1)
				if(!forceTurnOff)
					soundCorrect.Play();
	}

	// Play eyeBlink
	public void Play_ButtonEyeBlink()
	{
		if(soundEyeBlink!=null)
			if(soundOn==1)
				if(!forceTurnOff)
					soundEyeBlink.Play();
	}

	// Play FinishMenuNextStar
	public void Play_FinishMenuNextStar()
	{
		if(soundFinishMenuNextStar!=null)
			if(soundOn==1)
				if(!forceTurnOff)
					soundFinishMenuNextStar.Play();
	}

	// Play FinishMenuPointsWon
	public void Play_FinishMenuPointsWon()
	{
		if(soundFinishMenuPointsWon!=null)
			if(soundOn==1)
				if(!forceTurnOff)
					soundFinishMenuPointsWon.Play();
	}

	// Play FinishMenuStarsWon
	public void Play_FinishMenuStarsWon()
	{
		if(soundFinishMenuStarsWon!=null)
			if(soundOn==1)
				if(!forceTurnOff)
					soundFinishMenuStarsWon.Play();
	}

	// Play FinishScreen
	public void Play_FinishScreen()
	{
		if(soundFinishScreen!=null)
			if(soundOn==1)
				if(!forceTurnOff)
					soundFinishScreen.Play();
	}

	// Play HintClicked
	public void Play_HintClicked()
	{
		if(soundHintClicked!=null)
			if(soundOn==1)
				if(!forceTurnOff)
					soundHintClicked.Play();
	}

	// Play HintInactive
	public void Play_HintInactive()
	{
		if(soundHintInactive!=null)
			if(soundOn==1)
				if(!forceTurnOff)
					soundHintInactive.Play();
	}

	// Play LevelFinished
	public void Play_LevelFinished()
	{
		if(soundLevelFinished!=null)
			if(soundOn==1)
				if(!forceTurnOff)
					soundLevelFinished.Play();
	}

	// Play LevelUnlock
	public void Play_LevelUnlock()
	{
		if(soundLevelUnlock!=null)
			if(soundOn==1)
				if(!forceTurnOff)
					soundLevelUnlock.Play();
	}
	
	// Play LockedWorldClick
	public void Play_LockedWorldClick()
	{
		if(soundLockedWorldClick!=null)
			if(soundOn==1)
				if(!forceTurnOff)
					soundLockedWorldClick.Play();
	}

	// Play Logo
	public void Play_Logo()
	{
		if(soundLogo!=null)
			if(soundOn==1)
				if(!forceTurnOff)
					soundLogo.Play();
	}

	// Play MenuScroll
	public void Play_MenuScroll()
	{
		if(soundMenuScroll!=null)
			if(soundOn==1)
				if(!forceTurnOff)
					soundMenuScroll.Play();
	}

	// Play PeopleInFinishMenu
	public void Play_PeopleInFinishMenu()
	{
		if(soundPeopleInFinishMenu!=null)
			if(soundOn==1)
				if(!forceTurnOff)
					soundPeopleInFinishMenu.Play();
	}

	// Play ReadyGoCountdown
	public void Play_ReadyGoCountdown()
	{
		if(soundReadyGoCountdown!=null)
			if(soundOn==1)
				if(!forceTurnOff)
					soundReadyGoCountdown.Play();
	}

	// Play ShowMenuAnimation
	public void Play_ShowMenuAnimation()
	{
		if(soundShowMenuAnimation!=null)
			if(soundOn==1)
				if(!forceTurnOff)
					soundShowMenuAnimation.Play();
	}

	// Play ShowStartButton
	public void Play_ShowStartButton()
	{
		if(soundShowStartButton!=null)
			if(soundOn==1)
				if(!forceTurnOff)
					soundShowStartButton.Play();
	}

	// Play WinStar
	public void Play_WinStar()
	{
		if(soundWinStar!=null)
			if(soundOn==1)
				if(!forceTurnOff)
					soundWinStar.Play();
	}

	// Play Wrong
	public void Play_Wrong()
	{
		if(soundWrong!=null)
			if(soundOn==1)
				if(!forceTurnOff)
					soundWrong.Play();
	}

	// Play LevelSelected
	public void Play_LevelSelected()
	{
		if(soundLevelSelected!=null)
			if(soundOn==1)
				if(!forceTurnOff)
					soundLevelSelected.Play();
	}

	// Play LoadingScreenArrive
	public void Play_LoadingScreenArrive()
	{
		if(soundLoadingScreenArrive!=null)
			if(soundOn==1)
				if(!forceTurnOff)
					soundLoadingScreenArrive.Play();
	}

	// Play LoadingScreenDepart
	public void Play_LoadingScreenDepart()
	{
		if(soundLoadingScreenDepart!=null)
			if(soundOn==1)
				if(!forceTurnOff)
					soundLoadingScreenDepart.Play();
	}

	// Play LoadingScreenTipsArrive
	public void Play_LoadingScreenTipsArrive()
	{
		if(soundLoadingScreenTipsArrive!=null)
			if(soundOn==1)
				if(!forceTurnOff)
					soundLoadingScreenTipsArrive.Play();
	}

	// Play AddCoins
	public void Play_AddCoins()
	{
		if(soundAddCoins!=null)
			if(soundOn==1)
				if(!forceTurnOff)
					soundAddCoins.Play();
	}

	// Play LastFiveSeconds
	public void Play_LastFiveSeconds()
	{
		// Play restarts a source already playing, so quick repeated calls cut the earlier play
		// short rather than layering it.
		if(soundLastFiveSeconds!=null)
			if(soundOn==1)
				if(!forceTurnOff)
					soundLastFiveSeconds.Play();
	}

	// Mosaic sounds

	// Play PartsSwap
	public void Play_MosaicPartsSwap()
	{
		if(soundMosaicPartsSwap!=null)
			if(soundOn==1)
				if(!forceTurnOff)
					soundMosaicPartsSwap.Play();
	}

	// Play MosaicPartsCorrect
	public void Play_MosaicPartCorrect()
	{
		if(soundMosaicPartCorrect!=null)
			if(soundOn==1)
				if(!forceTurnOff)
					soundMosaicPartCorrect.Play();
	}

	// Play MosaicPartSelected
	public void Play_MosaicPartSelected()
	{
		if(soundMosaicPartSelected!=null)
			if(soundOn==1)
				if(!forceTurnOff)
					soundMosaicPartSelected.Play();
	}

	// Play MosaicGameFinish
	public void Play_MosaicGameFinish()
	{
		if(soundMosaicGameFinish!=null)
			if(soundOn==1)
				if(!forceTurnOff)
					soundMosaicGameFinish.Play();
	}

	// Word Matching sounds

	// Play CardTurnedFront
	public void Play_CardTurnedFront()
	{
		if(soundCardTurnedFront!=null)
			if(soundOn==1)
				if(!forceTurnOff)
					soundCardTurnedFront.Play();
	}

	// Play WrongCardsSelected
	public void Play_WrongCardsSelected()
	{
		if(soundWrongCardsSelected!=null)
			if(soundOn==1)
				if(!forceTurnOff)
					soundWrongCardsSelected.Play();
	}

	// Play CorrectCardsSelected
	public void Play_CorrectCardsSelected()
	{
		if(soundCorrectCardsSelected!=null)
			if(soundOn==1)
				if(!forceTurnOff)
					soundCorrectCardsSelected.Play();
	}

	// Play back sound, that we define while playing
	public void Play_Sound(AudioSource sound)
	{
		// Same three gates as the named sounds, applied to any source the caller passes, such as
		// one on a scene object.
		if(sound!=null)
			if(soundOn==1)
				if(!forceTurnOff)
					sound.Play();
	}
}
