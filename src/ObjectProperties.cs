/*
 * Sets up a hidden-object item. On Awake it loads the translated name by index, builds a shuffled
 * anagram in anagram mode, records the world position and renames the GameObject. If an idle clip
 * is set, it starts a loop that plays the child audio source after every delay while sound is on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ObjectProperties : MonoBehaviour {

	public string objectName;
	public int translationIndex;
	public string translation;
	public string anagram;
	public Vector3 objectPosition;
	public Animator animator;
	public AudioClip soundIdle, soundClick;
	public ParticleSystem particleIdle, particleClick;
	public Sprite objectSprite;
	public bool isSilhouette;
	public float idleSoundPlayTimeDelay;

	void Awake () {
		translation = LanguageManager.Instance.words [translationIndex];
		if (GlobalVariables.gameMode == (int)GameMode.ANAGRAM) {
			anagram = MakeAnagram (translation);
			// Reshuffles until the anagram differs from the word, while a word of it has two
			// different letters to swap; one with no other order, such as a single letter, stays.
			while (anagram.Equals (translation) && translation.Split (' ').Any (word => word.Distinct ().Count () > 1)) {
				anagram = MakeAnagram (translation);
			}
		}

		objectPosition = transform.position;

		if (soundIdle != null) {
			PlayIdleSound ();
		}
		name = objectName;
	}

	public void PlayIdleSound () {
		StartCoroutine ("PlayIdleSoundCoroutine");
	}

	public void StopIdleSoundCoroutine () {
		StopCoroutine ("PlayIdleSoundCoroutine");
	}

	/// <summary>
	/// The loop continues because each run starts a fresh copy of itself after playing.
	/// StopIdleSoundCoroutine ends the loop by stopping coroutines started under this name.
	/// </summary>
	public IEnumerator PlayIdleSoundCoroutine () {
		yield return new WaitForSeconds (idleSoundPlayTimeDelay);
		if (SoundManager.soundOn == 1) {
			transform.Find ("AnimationHolder/AudioHolder").GetComponent<AudioSource> ().Play ();
		}
		StartCoroutine ("PlayIdleSoundCoroutine");
	}

	/// <summary>
	/// Works word by word on single spaces. The first letter of each word is upper-cased, then
	/// letters are drawn at random without replacement, so the capital can land anywhere in the
	/// word. For example, "cat" may become "tCa". The letters list is emptied by the draw loop
	/// before the next word starts.
	/// </summary>
	public string MakeAnagram (string s) {
		string[] words = s.Split(new char[] { ' ' });
		string anagram = string.Empty;
		List<string> letters = new List<string>();
		List<string> randomLetters = new List<string>();
		for (int j = 0; j < words.Length; j++)
		{
			for (int i = 0; i < words[j].Length; i++)
			{
				if (i == 0)
				{
					letters.Add(words[j][i].ToString().ToUpper());
				}
				else
				{
					letters.Add(words[j][i].ToString());
				}
			}

			while (letters.Count > 0)
			{
				int randomIndex = Random.Range(0, letters.Count);
				anagram += letters[randomIndex];
				letters.RemoveAt(randomIndex);
			}
			if (j < words.Length - 1)
			{
				anagram += " ";
			}
		}
		return anagram;
	}

}
