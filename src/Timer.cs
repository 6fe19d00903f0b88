/*
 * Drives the on-screen mm:ss clock each frame unless the game is paused. In time-attack mode it
 * counts down and calls GameOver once the time runs out; otherwise it counts up. The miliseconds
 * field counts hundredths of a second, and each time it wraps it moves the seconds by one. AddTime
 * can move the clock either way.
 */
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour {

	public Text timer;
	public float minutes, seconds;
	private float miliseconds;
	public bool gameOver;
	private string secondsString, milisecondsString;
	public bool gameoverCalled, gamePaused;

	public static Timer instance;

	public bool countDownFiveSec;

	void Awake () {
		gameoverCalled = false;
		gamePaused = false;
		gameOver = false;
		countDownFiveSec = false;
		instance = this;
	}

	public void AddTime (float sec) {
		seconds += sec;
		if (seconds >= 60f) {
			minutes += Mathf.Floor(seconds / 60f);
			// Carries whole minutes: 50 s plus 20 s gives one more minute and 10 s.
			seconds = seconds % 60;
		} else if (seconds <= 0) {
			// Borrows whole minutes: 1 min 10 s less 20 s gives 50 s. A total below zero clears
			// the clock.
			float borrowed = Mathf.Floor(seconds / 60f);
			minutes += borrowed;
			seconds -= borrowed * 60f;
			if (minutes < 0f) {
				minutes = 0f;
				seconds = 0f;
			}
		}
	}

	void Update () {
		if (!GameplayManager.gameplayManager.gamePaused && GameplayManager.gameplayManager.gameMode == (int)GameMode.TIMEATTACK) {
			// Counting down: each time the hundredths run out, one second is taken off. At 1:00
			// this goes to 0:59, and at 0:00 minutes drop to -1, which triggers the game-over
			// branch below.
			if (miliseconds <= 0f) {
				if (seconds <= 0f) {
					minutes--;
					seconds = 59;
				} else if (seconds >= 0f) {
					seconds--;
				}
				miliseconds = 100;
			}
			miliseconds -= Time.deltaTime * 100f;
			if (seconds < 10) {
				secondsString = "0" + seconds.ToString ();
			} else {
				secondsString = seconds.ToString ();
			}

			// In the last five seconds the text turns red, and countDownFiveSec makes the bump
			// animation and warning sound fire only once.
			if (seconds < 5 && minutes < 1f) {
				Color newColor = timer.GetComponent <Text> ().color;
				newColor.r = 1f;
				newColor.g = 0f;
				newColor.b = 0f;
				timer.GetComponent <Text> ().color = newColor;
				if (!countDownFiveSec) {
					countDownFiveSec = true;
					timer.GetComponent<Animator>().Play("TimerBump", 0, 0f);
					SoundManager.Instance.Play_LastFiveSeconds ();
				}
			} else {
				Color newColor = timer.GetComponent <Text> ().color;
				newColor.r = 1f;
				newColor.g = 1f;
				newColor.b = 1f;
				timer.GetComponent <Text> ().color = newColor;
			}

			if (miliseconds < 10) {
				milisecondsString = "0" + ((int)miliseconds).ToString ();
			} else {
				milisecondsString = ((int)miliseconds).ToString ();
			}

			// A negative minute count shows 00:00, and gameoverCalled makes sure GameOver is only
			// called once.
			if (minutes >= 0) {
				if (minutes < 10) {
					timer.text = "0" + minutes.ToString () + ":" + secondsString;
				} else {
					timer.text = minutes.ToString () + ":" + secondsString;
				}
			} else {
				timer.text = "00:00";
				if (!gameoverCalled) {
					gameOver = true;
					timer.GetComponent <Animator>().StopPlayback ();
					GameplayManager.gameplayManager.GameOver ();
					gameoverCalled = true;
				}
			}
		} else if (!GameplayManager.gameplayManager.gamePaused && GameplayManager.gameplayManager.gameMode != (int)GameMode.TIMEATTACK){
			// Counting up: every 100 hundredths add one second, and after 59 the seconds reset to
			// 0 and a minute is added.
			if (miliseconds >= 100f) {
				if (seconds >= 59) {
					minutes++;
					seconds = 0;
				} else if (miliseconds >= 100) {
					seconds++;
				}
				miliseconds = 0;
			}
			miliseconds += Time.deltaTime * 100f;
			if (seconds < 10) {
				secondsString = "0" + seconds.ToString ();
			} else {
				secondsString = seconds.ToString ();
			}
			if (miliseconds < 10) {
				milisecondsString = "0" + ((int)miliseconds).ToString ();
			} else {
				milisecondsString = ((int)miliseconds).ToString ();
			}
			if (minutes < 10) {
				timer.text = "0" + minutes.ToString() + ":" + secondsString;
			} else {
				timer.text = minutes.ToString () + ":" + secondsString;
			}
		}
	}
}
