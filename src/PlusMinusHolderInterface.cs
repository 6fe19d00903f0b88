using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Plus minus holder interface.
/// </summary>

public class PlusMinusHolderInterface : MonoBehaviour 
{

	public Text plusMinusTextHolder;	//Holder for text+ and text- that can show during gameplay

	/// <summary>
	/// Sets the plus minus text.
	/// </summary>
	/// <param name="text">Text.</param>
	public void SetPlusMinusText(string text)
	{
		plusMinusTextHolder.text = text;
	}

}	//End of PlusMinusHolderInterface class
