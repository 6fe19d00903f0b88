/*
 * Panel whose open state lives in its Animator's IsOpen bool, with helpers to hide itself or an
 * active object found by name.
 */
using UnityEngine;
using UnityEngine.Events;

public class Menu : MonoBehaviour
{

	private Animator _animtor;
	public bool IsOpen {
		get { return _animtor.GetBool ("IsOpen"); }
		set { _animtor.SetBool ("IsOpen", value);}
	}

	public void Awake ()
	{
		_animtor = GetComponent<Animator> ();
		RectTransform rectTransform = GetComponent<RectTransform> ();
		// Zero offsets put the rect's edges exactly on its anchors.
		rectTransform.offsetMin = rectTransform.offsetMax = new Vector2 (0, 0);
	}

	public void ResetObject ()
	{
		gameObject.SetActive (false);
	}

	public void DisableObject (string gameObjectName)
	{
		GameObject objectToSetInvisible = GameObject.Find (gameObjectName);
		if (objectToSetInvisible != null) {
			if (objectToSetInvisible.activeSelf == true) {
				objectToSetInvisible.SetActive (false);
			}
		}
	}


}
