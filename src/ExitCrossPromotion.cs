/*
 * Fills the exit screen's grid with promoted apps. Awake copies each loaded entry's icon, name in
 * the selected language and link, then fills one child of appsHolder per entry and hides children
 * with an empty name. ItemClicked opens a link by position, and RefreshAppNames rewrites the
 * labels after a language change.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExitCrossPromotion : MonoBehaviour 
{
    private Texture2D[] icons;
    private string[] appNames;
    private string[] links;

    public Transform appsHolder;
    
    void Awake()
    {
        // Arrays are sized and copied once, so later changes to the list reach only the names,
        // through RefreshAppNames.
        icons = new Texture2D[CrossPromotion.Instance.crossPromotionData.Count];
        appNames = new string[CrossPromotion.Instance.crossPromotionData.Count];
        links = new string[CrossPromotion.Instance.crossPromotionData.Count];
        
        for (int i = 0; i < CrossPromotion.Instance.crossPromotionData.Count; i++)
        {
            icons[i] = CrossPromotion.Instance.crossPromotionData[i].appIcon;
            // The dictionary indexer throws if an entry has no name for the selected language.
            appNames[i] = CrossPromotion.Instance.crossPromotionData[i].appNameTranslations[LanguageManager.selectedLanguage];
            links[i] = CrossPromotion.Instance.crossPromotionData[i].link;
        }

        for (int i = 0; i < appsHolder.childCount; i++)
        {
            if (appNames[i] != string.Empty)
            {
                // Each child holds the label as its first child and the icon as its second.
                appsHolder.GetChild(i).GetChild(0).GetComponent<Text>().text = appNames[i];
                appsHolder.GetChild(i).GetChild(1).GetComponent<RawImage>().texture = icons[i];
            }
            else
            {
                appsHolder.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Index follows list order, which matches the child order set up in Awake.
    /// </summary>
    public void ItemClicked(int index)
    {
        Application.OpenURL(links[index]);
    }

    public void RefreshAppNames()
    {
        for (int i = 0; i < appsHolder.childCount; i++)
        {
            if (appNames[i] != string.Empty) 
            {
                appsHolder.GetChild(i).GetChild(0).GetComponent<Text>().text = CrossPromotion.Instance.crossPromotionData[i].appNameTranslations[LanguageManager.selectedLanguage];
            }
        }
    }
}
