using UnityEngine;

/// <summary>
/// The native ad of the pause panel, on "PauseNativeAdHolder"; its children are the ad view. A
/// load is answered by the ad network on a later frame; a load cancelled before then never shows.
/// </summary>
public class FacebookNativeAd : MonoBehaviour
{
	private bool adLoading;

	public void LoadAd ()
	{
		adLoading = true;
		Invoke ("AdLoaded", 0.5f);
	}

	void AdLoaded ()
	{
		if (adLoading) {
			adLoading = false;
			SetAdViewActive (true);
		}
	}

	public void CancelLoading ()
	{
		adLoading = false;
		CancelInvoke ("AdLoaded");
	}

	public void HideNativeAd ()
	{
		SetAdViewActive (false);
	}

	public void HideBothAds ()
	{
		HideNativeAd ();
		ZenvirixCMS.Instance.HideBanner ();
	}

	void SetAdViewActive (bool active)
	{
		foreach (Transform child in transform) {
			child.gameObject.SetActive (active);
		}
	}
}
