/*
 * Plays the click and choice-selected sounds through a static instance set in Awake, each only
 * when its source is assigned, SoundManager.soundOn equals 1 and forceTurnOff is false.
 */
using UnityEngine;

public class StorySoundManager : MonoBehaviour
{
	public AudioSource clickSound;
	public AudioSource choiceSelectedSound;
	public static StorySoundManager storySoundManager;
	
	void Awake()
	{
		storySoundManager=this;
	}
	
	public void Play_ClickSound()
	{
		if(clickSound!=null && SoundManager.soundOn==1 && !SoundManager.forceTurnOff)
		{
			clickSound.Play();
		}
	}
	
	public void Play_ChoiceSelectedSound()
	{
		if(choiceSelectedSound!=null && SoundManager.soundOn==1 && !SoundManager.forceTurnOff)
		{
			choiceSelectedSound.Play();
		}
	}
}
