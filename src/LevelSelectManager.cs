using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// The main menu's script: starts the chosen level through the loading scene and shows the coins
/// the player receives on the menu.
/// </summary>
public class LevelSelectManager : MonoBehaviour
{
	public static LevelSelectManager levelSelectManager;

	[HideInInspector]
	public bool canSelectLevel = true;	//switched off by AnimationEvents while a menu animation runs

	void Awake ()
	{
		levelSelectManager = this;
	}

	public IEnumerator LoadLevelAfterDelay (float delay)
	{
		yield return new WaitForSeconds (delay);
		GlobalVariables.sceneToLoad = "Level";
		SceneManager.LoadScene ("LoadingScene");
	}

	/// <summary>
	/// Shows coinsForWatchedVideo with a plus sign for 1.6 seconds, as the level does.
	/// </summary>
	public IEnumerator ShowPlusCoinsAnimation ()
	{
		LevelSelectControler.Instance.plusCoinsHolder.SetActive (true);
		LevelSelectControler.Instance.plusCoinsNumberText.text = "+" + GlobalVariables.coinsForWatchedVideo.ToString ();
		LevelSelectControler.Instance.plusCoinsHolder.transform.GetChild (0).GetComponent<Animator> ().Play ("+Coins", 0, 0f);
		yield return new WaitForSeconds (1.6f);
		LevelSelectControler.Instance.plusCoinsHolder.SetActive (false);
	}
}
