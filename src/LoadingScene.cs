/*
 * Shows a tip and a timed progress bar while the scene named by GlobalVariables.sceneToLoad loads
 * in the background, held from activating until the delay and the departing animation finish.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;

public class LoadingScene : MonoBehaviour
{
	public Text tipsTextHolder;
	public Animator loadingAnimator;
	public Image fakeLoadingProgressBar;
	public Text percentageText;

	private AsyncOperation async;

	void Awake ()
	{
		tipsTextHolder.text = GlobalVariables.globalVariables.GetComponent<TipsManager> ().GetTip ();
		loadingAnimator.Play ("LoadingTransitionTipsArriving", 0, 0);
		StartCoroutine (LoadLevelAfterDelay (3.4f));
	}

	IEnumerator Start ()
	{
		async = Application.LoadLevelAsync (GlobalVariables.sceneToLoad);
		// Held until LoadLevelAfterDelay sets it true; Start runs before that wait ends, so async
		// exists by then.
		async.allowSceneActivation = false;
		yield return async;
	}

	IEnumerator LoadLevelAfterDelay (float delay)
	{
		StartCoroutine ("FakeProgressBarFill");//pocni fake podizanje progresa
		yield return new WaitForSeconds (delay);
		// Stopping by name works because it was started by name.
		StopCoroutine ("FakeProgressBarFill");
		fakeLoadingProgressBar.fillAmount = 1f;
		percentageText.text = "100%";
		loadingAnimator.Play ("LoadingTransitionTipsDeparting", 0, 0);
		yield return new WaitForSeconds (0.8f);//vreme da se izvrsi animacija pre iskljucivanja scene
		async.allowSceneActivation = true;
	}

	IEnumerator FakeProgressBarFill ()
	{
		while (fakeLoadingProgressBar.fillAmount < 1f) {
			fakeLoadingProgressBar.fillAmount += 0.02f;
			percentageText.text = ((int)(fakeLoadingProgressBar.fillAmount * 100f)).ToString () + "%";
			// 0.02 per 0.05 seconds fills the bar in about 2.5 seconds, within the 3.4-second
			// delay.
			yield return new WaitForSeconds (3.0f / 60f);
			
		}
		fakeLoadingProgressBar.fillAmount = 1f;
		percentageText.text = "100%";
	}
	
}
