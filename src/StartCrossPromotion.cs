/*
 * Drives one button that cycles through the promoted apps. Awake copies the icons, names and
 * links, then repeatedly shows the next app; a click opens the link currently shown.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class StartCrossPromotion : MonoBehaviour
{
    int index = 0;

    private Texture2D[] icons;
    private string[] appNames;
    private string[] links;

    public Text currentText;
    public RawImage currentIcon;
    private string currentLink;
    
    public float refreshDataTime = 2;

    void Awake()
    {
        // The listener is added in code, which is why the Button component is required.
        GetComponent<Button>().onClick.AddListener(() => { Clicked(); });

        icons = new Texture2D[CrossPromotion.Instance.crossPromotionData.Count];
        appNames = new string[CrossPromotion.Instance.crossPromotionData.Count];
        links = new string[CrossPromotion.Instance.crossPromotionData.Count];
        
        for (int i = 0; i < CrossPromotion.Instance.crossPromotionData.Count; i++)
        {
            icons[i] = CrossPromotion.Instance.crossPromotionData[i].appIcon;
            appNames[i] = CrossPromotion.Instance.crossPromotionData[i].appNameTranslations[LanguageManager.selectedLanguage];
            links[i] = CrossPromotion.Instance.crossPromotionData[i].link;
        }
        
        // First change happens at once, then every refreshDataTime seconds.
        InvokeRepeating("ChangeData", 0, refreshDataTime);
    }

    void ChangeData()
    {
        currentText.text = appNames[index];
        currentIcon.texture = icons[index];
        currentLink = links[index];

        // Wraps to the start: with three apps, index runs 0, 1, 2, 0.
        index = index == appNames.Length - 1 ? 0 : index + 1;
    }

    public void Clicked()
    {
        Debug.Log("CLICKED: " + currentLink);
        // Opens the link of the app on display, set by the last ChangeData call.
        Application.OpenURL(currentLink);
    }

    /// <summary>
    /// Only the cached names change; the label shows the new language at the next ChangeData tick.
    /// </summary>
    public void RefreshAppNames()
    {
        for (int i = 0; i < CrossPromotion.Instance.crossPromotionData.Count; i++)
        {
            appNames[i] = CrossPromotion.Instance.crossPromotionData[i].appNameTranslations[LanguageManager.selectedLanguage];
        }
    }
}
