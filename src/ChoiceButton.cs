using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// This is a hold-to-select choice. Pressing fills the image, and if the fill completes, the
/// response is picked.
/// </summary>
public class ChoiceButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler 
{
	[HideInInspector]
	public int responseIndex;

	[HideInInspector]
	public Image responseFillImage;

	[HideInInspector]
	public Text choicePrice;

	void Awake()
	{
		// Requires these child paths to exist, or Awake throws.
		responseFillImage = transform.Find("ChoiceBackground/ChoiceFillImage").GetComponent<Image>();
		choicePrice = transform.Find("PriceHolder/Text").GetComponent<Text>();
	}

	// Set price, if its more than 0. 0 = response wont cost a single tear!
	public void SetPrice(int price)
	{
		// Zero or a negative price hides the price holder.
		if(price > 0)
		{
			choicePrice.text = price.ToString();
			choicePrice.transform.parent.gameObject.SetActive(true);
		}
		else
			choicePrice.transform.parent.gameObject.SetActive(false);
	}

	// If this object is pressed, start filling it. If its not released fast enough - select response. 
	public virtual void OnPointerDown(PointerEventData eventData)
	{
		if(!StoryManager.responseSelected) 
		{
			// The string form is needed so the string-based StopCoroutine can stop a running fill
			// or empty.
			StopCoroutine("EmptyImage");
			StartCoroutine("FillImage");
		}
	}

	// If before filling this object is released, cancel selection (fill image needs to be empty).
	public virtual void OnPointerUp(PointerEventData eventData) //should get called every time the button is released even if the object is not the same where the mouse was pressed
	{
		if(!StoryManager.responseSelected) 
		{
			StopCoroutine("FillImage");
			StartCoroutine("EmptyImage");
		}
	}

	// IEnumarator used to fill image animation
	IEnumerator FillImage()
	{
		// Animate image to fill.	
		responseFillImage.fillAmount = 0;
		// Ten steps of 0.1, one per fixedDeltaTime wait. With the default 0.02 that is about 0.2
		// seconds of holding.
		while (responseFillImage.fillAmount < 1) 
		{
			responseFillImage.fillAmount += 0.1f;
			yield return new WaitForSeconds (Time.fixedDeltaTime);
		}

		// Set right away so that further presses and releases on any button are ignored.
		StoryManager.responseSelected = true;

		// Make image completely filled, play animation, sound and call for story clip to load.
		responseFillImage.fillAmount = 1;
		StorySoundManager.storySoundManager.Play_ChoiceSelectedSound();
		GetComponent<Animator> ().Play ("ChoiceSelected", 0, 0);
		yield return new WaitForSeconds (0.8f);
	
		// Waits 0.8 seconds for the selection animation before loading the response.
		StoryManager.selectedChoiceResponseIndex = responseIndex;
		StoryManager.Instance.LoadResponseStoryItem(responseIndex);
		yield return new WaitForSeconds(1f);
		responseFillImage.fillAmount = 0;
	}

	// IEnumarator used to empty image animation
	IEnumerator EmptyImage()
	{
		while (responseFillImage.fillAmount > 0) 
		{
			// A step of 0.12 empties faster than the 0.1 fill step.
			responseFillImage.fillAmount -= 0.12f;
			yield return new WaitForSeconds (Time.fixedDeltaTime);
		}
		// Make image completely empty
		responseFillImage.fillAmount = 0;
	}
}
