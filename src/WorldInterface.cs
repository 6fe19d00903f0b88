using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// World interface.
/// </summary>

public class WorldInterface : MonoBehaviour 
{
	/// <summary>
	/// Only one of the locked and unlocked holders is meant to be active for a world at a time.
	/// </summary>
	public GameObject lockedElementsHolder;	//Holder for locked elements shown when player don't have enough stars to unlock the world

	public GameObject unlockedElementsHolder;	//Holder for unlocked elements shown when player have enough stars to unlock the world

	public Image lockedThumbnailHolder;	//Locked image for the world shown when player don't have enough stars to unclock the world

	public Image unlockedThumbnailHolder;	//Unlocked image for the world show when player have enough stars to unlock the world

	public Text collectedStarsNumberText;	//Text where is info about amount of collected stars

    /// <summary>
    /// Kept apart from the collected count so the required number can be shown next to it on its
    /// own.
    /// </summary>
    public Text collectedStarsRequiredStars; //Text where is info about required collected stars

    #region Language   
    public Text worldLockedHeaderText; //Text of world title shown when world is locked (main menu)
    public Text worldUnlockedHeaderText; //Text of world title shown when world is unlocked (main menu)
    #endregion

}	//End of WorldInterface class
