/*
 * Plays this object's AudioSource clip every timeDelay seconds, starting from Awake, but only
 * while sound is on; stopping cancels the repeat and halts the clip.
 */
using UnityEngine;

public class ObjectSound : MonoBehaviour {

	private AudioSource audioSource;
	public float timeDelay;

	void Awake () {
		if (GetComponent<AudioSource> () != null) {
			audioSource = GetComponent<AudioSource> ();
		}
		StartInvokingPlayAudioSound ();
	}

	public void PlayAudioAfterDelay () {
		if (audioSource != null && audioSource.clip != null && SoundManager.soundOn == 1) {
			audioSource.Play ();
		}
	}

	public void StartInvokingPlayAudioSound () {
		// The first play comes after one timeDelay and then repeats at that interval.
		InvokeRepeating ("PlayAudioAfterDelay", timeDelay, timeDelay);
	}

	public void StopInvokingPlayAudioSound () {
		CancelInvoke ("PlayAudioAfterDelay");
		if (audioSource != null && audioSource.clip) {
			audioSource.Stop ();
		}
	}
}
