using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Level interface.
/// </summary>

public class LevelInterface : MonoBehaviour
{
	/// <summary>
	/// Only one of the unlocked and locked holders is meant to be active for a level, chosen by the
	/// player's star count.
	/// </summary>
	public GameObject unlockedHolder;	//Holder for unlocked elements of the level shown when they have enough stars

	public GameObject lockedHolder;		//Holder for locked elements of the level shown when they don't have enough stars

	public Image lockedThumbnailHolder;	//Holder for locked thumbnail image
	public Image unlockedThumbnailHolder;	//Holder for unlocked thumbnail image

	public Text collectedStarsNumberText;	//Text where number of collected stars

	/// <summary>
	/// Five separate fill images, one per star, rather than an array, so each must be assigned by
	/// hand in the prefab.
	/// </summary>
	public Image star1FillImage;	//First star fill image
	public Image star2FillImage;	//Second star fill image
	public Image star3FillImage;	//Third star fill image
	public Image star4FillImage;	//Fourth star fill image
	public Image star5FillImage;	//Fifth star fill image


	//Points to next star
	public GameObject pointsToNextStarHolder;	//Holder for points to next star
	/// <summary>
	/// Shown in place of pointsToNextStarHolder, so a level shows either its star count or the
	/// points still needed.
	/// </summary>
	public GameObject numberOfColledtedStarsHolder;	//Holder for number of collected stars
	public GameObject starsObjectsHolder;	//Holder for number of star object in level
	/// <summary>
	/// Holds the label, while the next field holds only the number, so the label can be translated
	/// without rebuilding the figure.
	/// </summary>
	public Text remainingPointsToNextStarText;	//Text where number of remaining points to next star is
	public Text remainingPointsToNextStarNumberText;	//Number of remaining points to next star


	public GameObject levelRequirementsHolder;	//Holder for what need to be done to get access to this level

	//Language content
	public Text levelLockedHeaderText;		//Text with locked header
	public Text levelUnlockedHeaderText;	//Text with unlocked header
	/// <summary>
	/// The unlock label says three stars; the star count actually needed is decided by the code
	/// that fills this text.
	/// </summary>
	public Text youNeed3StarsText;			//Text with you need 3 stars to unlock
    #region Play
    //Play
    public Text playButtonText;     //Text with play
    public GameObject playButtonGameObject; //Play button
    #endregion
}	//End of LevelInterface class
