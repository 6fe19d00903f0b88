using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Sits on "Canvas". Opens and closes panels and popups: a panel is activated or deactivated, and
/// a panel that carries a Menu also has its IsOpen set. popupOpened stays true while any popup
/// is open.
/// </summary>
public class MenuManager : MonoBehaviour
{
	[HideInInspector]
	public bool popupOpened;

	private List<GameObject> openPopups = new List<GameObject> ();

	public void ShowMenu (GameObject menu)
	{
		menu.SetActive (true);
		if (menu.GetComponent<Menu> () != null) {
			menu.GetComponent<Menu> ().IsOpen = true;
		}
	}

	public void CloseMenu (GameObject menu)
	{
		// Menu sets up its Animator in Awake, which has not run for a panel that was never shown.
		if (menu.activeInHierarchy && menu.GetComponent<Menu> () != null) {
			menu.GetComponent<Menu> ().IsOpen = false;
		}
		menu.SetActive (false);
	}

	public void ShowPopUpMenu (GameObject popup)
	{
		ShowMenu (popup);
		if (!openPopups.Contains (popup)) {
			openPopups.Add (popup);
		}
		popupOpened = true;
	}

	public void ClosePopUpMenu (GameObject popup)
	{
		CloseMenu (popup);
		openPopups.Remove (popup);
		popupOpened = openPopups.Count > 0;
	}

	public void ShowPopUpDialogTitleText (string title)
	{
		PopupDialogText ("Header/TextLevel").text = title;
		ShowPopUpMenu (transform.Find ("PopupDialog").gameObject);
	}

	public void ShowPopUpDialogCustomMessageText (string message)
	{
		PopupDialogText ("TextHolder/Text").text = message;
		ShowPopUpMenu (transform.Find ("PopupDialog").gameObject);
	}

	Text PopupDialogText (string path)
	{
		return transform.Find ("PopupDialog/AnimationHolder/RatePopup/" + path).GetComponent<Text> ();
	}
}
