/*
 * Holds the data for one promoted app: its icon, its link and a dictionary of app-name
 * translations keyed by string.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrossPromotionData
{
    public Texture2D appIcon;
    public string link;

    public Dictionary<string, string> appNameTranslations;
}
