using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Object hit holder interface.
/// </summary>

public class ObjectHitHolderInterface : MonoBehaviour 
{
	public Text pointsNumberTextHolder; //Holder for text with points addition

	public Text XTextHolder;	//Holder for text with amount of multiplicator

	/// <summary>
	/// Sets the points number text.
	/// </summary>
	/// <param name="text">Text.</param>
	public void SetPointsNumberText(string text)
	{
		pointsNumberTextHolder.text = text;
	}

	/// <summary>
	/// Sets the x text.
	/// </summary>
	/// <param name="text">Text.</param>
	public void SetXText(string text)
	{
		XTextHolder.text = text;
	}
}
