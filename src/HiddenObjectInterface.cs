/*
 * Holds UI references for one hidden-object entry; callers push a sprite or string into the
 * assigned Image and Text through these setters.
 */
using UnityEngine;
using UnityEngine.UI;

public class HiddenObjectInterface : MonoBehaviour 
{
    public Image hiddenObjectImage;
    public RawImage hiddenObjectRawImage;
    public Text hiddenObjectText;
    public GameObject imagesGameplayHolder;
    public GameObject textsGameplayHolder;

    public void SetImage(Sprite image)
    {
        hiddenObjectImage.sprite = image;
    }
    public void SetText(string text)
    {
        hiddenObjectText.text = text;
    }

    /// <summary>
    /// Replaces the stored RawImage reference itself; the component assigned before keeps its
    /// texture untouched.
    /// </summary>
    public void SetRawImage(RawImage ri)
    {
        hiddenObjectRawImage = ri;
    }
}
