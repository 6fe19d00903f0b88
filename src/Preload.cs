/*
 * Splash preloader that mirrors CrossPromotion.progress on a bar, then shows the start
 * interstitial if ZenvirixCMS has one ready, otherwise loads MainMenu with the fake loading flag
 * set.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Preload : MonoBehaviour
{
	private AsyncOperation progress;
	private Image progressBar;
	private float progressFill;

	void Start ()
	{
		progressBar = GameObject.Find ("ProgressBar").GetComponent<Image> ();
		StartCoroutine ("LoadScene");
	}

	void LoadLevel ()
	{
		Application.LoadLevel ("CrossPromotionTest");
	}

	IEnumerator LoadScene ()
	{
		yield return new WaitForSeconds (0.5f);
		
		float timeLoading = 0f;
		while (CrossPromotion.progress < 1) {
			progressBar.fillAmount = CrossPromotion.progress;
			timeLoading += Time.deltaTime;
			// Yielding a non-wait value resumes next frame, so timeLoading sums the frame times.
			yield return timeLoading;
		}
		
		// If content finished within a second, the bar is replayed from empty at 0.02 per frame,
		// taking about 50 frames.
		if (timeLoading < 1 && CrossPromotion.loadingFinished) {
			progressBar.fillAmount = 0f;
			while (progressBar.fillAmount < 1) {
				progressBar.fillAmount += 0.02f;
				yield return Time.deltaTime;
			}
		}
		
		progressBar.fillAmount = 1;
		yield return new WaitForSeconds (0.2f);
		
		if (ZenvirixCMS.startInterstitialReady) {
			ZenvirixCMS.Instance.ShowStartInterstitial (ZenvirixCMS.START_INTERSTITIAL_ID);
		} else {
			LoadSceneSetFakeLoading ();
		}
	}

	private void LoadSceneSetFakeLoading ()
	{
		FakeLoading.showFakeLoading = true;
		ZenvirixCMS.Instance.CMSLoadingHidden ();
		ZenvirixCMS.Instance.StartInterstitialBeforeSplashFinished ();
		Application.LoadLevel ("MainMenu");
	}
}
