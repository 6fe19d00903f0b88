using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Controler for level scene.
/// </summary>

public class LevelControler : MonoBehaviour 
{
	/// <summary>
	/// Cached lazily on first access, so the getter only finds an instance once a LevelControler
	/// exists in the loaded scene.
	/// </summary>
	private static LevelControler instance;
    /// <summary>
    /// Returns null when no LevelControler is in the scene, so callers outside the level scene must
    /// check before use.
    /// </summary>
    public static LevelControler Instance
	{
		get 
		{
			// A destroyed Unity object compares equal to null, so after a scene reload the cache
			// is looked up again instead of returning the old one.
			if(instance == null)
				instance = FindObjectOfType(typeof(LevelControler)) as LevelControler;
			return instance;
		}
	}
	#region Interface
	/// <summary>
	/// All fields here are plain Inspector references with no logic, so each one must be assigned
	/// in the scene or code that uses it will hit a null reference.
	/// </summary>
	public Image bonusPointsTimeBar;	//Bonus points time bar that countdowns
	public GameObject pausePanel;	//Holder for pause panel that is shown when user pause a level
	public Text pauseCounterText;	//Counter automatically starts counting until some number and unpause the level 
	public GameObject pauseButtonsHolder;	//Holder for buttons shown in pause panel

	public GameObject continueButtonHolder;	//Holder for continue button shown when user uses trigger to complete a level

	public Animator hintButtonAnimator;	//Animator used to play flicker animation when user can use a hint

	public Image hintButtonIcon;	//Holder for hint icon shown when user can use hint
	public Image hintButtonBackground;	//Background sprite for hint button

	public GameObject hintHolder;	//Holder for gameplay option "hidden pictures"
	public GameObject findTheDifferenceHintHolder;	//Holder for gameplay option "find the difference"
	public GameObject gameOverPanel;	//Holder for game over panel

	public Text gameOverScoreText;	//Text shown where the score from completed level is

	public GameObject finishContinueButton;	//Holder for game finish continue button
	public GameObject finishReplayButton;	//Holder for game finish replay button
	public GameObject finishHomeButton;	//Holder for game finish home button

	public Text gameOverStarsCollectedText;	//Text shown at end of the game if user collected X number of stars
	public Text collectedCoinsText;	//Text shown at end of the game if user collected X number of coins

	public Timer timeAttackTimerHolder;	//Holder for time attack countdown timer

	public GameObject timerHolder;	//Holder for timer

	/// <summary>
	/// Hit graphics are kept in a pool so markers can be reused instead of instantiated on every
	/// find.
	/// </summary>
	public GameObject[] hitGraphicsPool;	//Holder for tall graphics that is shown when a user successfully find hidden object

	public GameObject[] missGraphicsPool;	//Holder for tall graphics that is shown when user miss finding the object

	/// <summary>
	/// This pool is separate from the hit pool because find the difference shows six numbers
	/// instead of three.
	/// </summary>
	public GameObject[] findTheDifferencePool;	//Holder for tall graphics that is shown when a user successfully find hidden object for gameplay option find the difference that has 6 numbers instead of 3

    /// <summary>
    /// Each star image lines up by index with the particle object of the same index in
    /// levelStarFinishParticles, so both arrays should keep the same length and order.
    /// </summary>
    public Image[] levelFinishedStars;	//Stars that can show when user completes level

    public GameObject[] levelStarFinishParticles;	//Particle graphics that will be played when user collects star

    public Text pointsLeftForNextStar;	//Text shown in level completed interface before receiving star or when user collects star

    public GameObject loadingHolder;	//Holder for loading graphic

	public GameObject soundOffIcon;	//Button icon for turning sound effects off
	public GameObject musicOffIcon;	//Button icon for tuning music off

	public GameObject watchVideoPanel;	//Panel holder shown for panel to watch video
	public GameObject videoNotAvailablePanel;	//Panel holder shown for panel that video is not available

	public Text readyText;	//Text shown when level is about to start
	public Text goText;	//Text show when level begin

	public GameObject plusCoinsHolder;	//Holder for text when user received coins during gameplay
	public GameObject minusCoinsHolder;	//Holder for text when user lost coins during gameplay

	public Text plusCoinsTextHolder;	//Text when user received coins during gameplay
	public Text minusCoinsTextHolder;	//Text when user lost coins during gameplay

	public Text findTheDifferenceText;	//Text shown in find the difference tutorial at beginning of the level


	public GameObject mosaicGamePanelHolder;	//Main holder for mosaic gameplay option
	public Sprite mosaicGameHintIcon;	//Holder for hint image for mosaic gampelay

	public GameObject memoryGameInterfaceHolder;	//Main holder for memory gameplay option

	public GameObject cardGamePanelHolder;	//Main holder for card gameplay option

	public GameObject scenePartPrefab;	// Prefab for image used in scene part gameplay option

	public GameObject fillStarInterfaceHolder;	//Holder for fill star option
	public GameObject doubleCoinsInterfaceHolder;	//Holder for double coins option

	public Image hintProgressImage;	//Image for progress bar that indicate how far user is from receiving hint

	public GameObject shopPopup;	//Holder for shop popup

	/// <summary>
	/// Regular packs and packs that also remove ads come in two pairs, so the code showing one
	/// holder of a pair is expected to hide the other.
	/// </summary>
	public GameObject coinsPack2PlusRemoveAdsHolder;	//Holder for remove ads coin pack 2
	public GameObject coinsPack3PlusRemoveAdsHolder;	//Holder for remove ads coin pack 3
	public GameObject coinsPack2Holder;	//Holder for reguler coin pack 2
	public GameObject coinsPack3Holder;	//Holder for reguler coin pack 3

	public GameObject storyCanvas;	//Canvas for story popup

	public Button hintButton;	//Button for hints

	/// <summary>
	/// Price texts are separate from amount texts so a store price can be filled in without
	/// touching the coin count.
	/// </summary>
	public Text coins600PriceText;	//Text for coin pack with 600 coins price
	public Text coins1500PriceText;	//Text for coin pack with 1500 coins price
	public Text coins2500PriceText;	//Text for coin pack with 2500 coins price
	public Text coins1500RAPriceText;	//Text for coin pack with 1500 coins plus remove ads in one pack price
	public Text coins2500RAPriceText;	//Text for coin pack with 2500 coins plus remove ads in one pack price
	public Text removeAdsPriceText;		//Text for remove ads price

	public Text coins600AmountText;		//Text for coins amount in coin pack with 600 coins price
	public Text coins1500AmountText;	//Text for coins amount in coin pack with 1500 coins price
	public Text coins2500AmountText;	//Text for coins amount in coin pack with 2500 coins price
	public Text coins1500RAAmountText;	//Text for coins amount in coin pack with 1500 coins plus remove ads in one pack price
	public Text coins2500RAAmountText;	//Text for coins amount in coin pack with 2500 coins plus remove ads in one pack price


	public Button removeAdsButton;	//Button for remove ads

	/// <summary>
	/// Exactly one of these two icons is meant to show, depending on whether remove ads was bought.
	/// </summary>
	public GameObject removeAdsIcon;	//GameObject that holds icon that is shown if user haven't purchased remove ads option
	public GameObject removeAdsBoughtIcon;	//GameObject that holds icon that is shown if user purchased remove ads option

	public GameObject restoreInappsHolder;	//Holder for button that restore purchase

	public GameObject findTheDifferenceFrameHolder;	//Background image for hint icon for finding the difference gameplay option

	public Image findTheDifferenceBonusProgressImage;	//Image for progress bar on top of hint that indicate how far user is from receiving hint for finding the difference gameplay option

	public GameObject bonusProgressHolder;	//Background image of a progress bar that indicate how far user is from receiving hint for hidden pictures gameplay option
	public GameObject bonusProgressFindTheDifferenceHolder;	//Background image of a progress bar that indicate how far user is from receiving hint for finding the difference gameplay option

	public Transform hiddenObjectsHolderInterface;	//Transform component that will hold all hidden object interface holder instantated
	/// <summary>
	/// Instantiated once per hidden object under hiddenObjectsHolderInterface, and carries a
	/// HiddenObjectInterface component.
	/// </summary>
	public GameObject hiddenObjectInterfacePrefab;	//Prefab for hidden object interface prefab
	#region Language
	/// <summary>
	/// Kept as a GameObject rather than a Text so it can be turned off entirely for a language.
	/// </summary>
	public GameObject pauseButton;	//pause button included for language so it can be turned off
	public GameObject pointsToNextStarHolder;	//points to next star holder included for language
	public GameObject allStarsCollectedHolder;	//all stars collected holder included for language
	public Text pauseText;	//Text with pause
	public Text pauseContinueText;	//Text with continue
	public Text pauseResumeText;	//Text with resume
	public Text pauseQuitText;	//Text with quit

	//game finished interface
	public Text levelFinishedCoinsRewardText;	//Text with coins reward at end of level
	public Text levelFinishedPointsToNextStarText;	//Text with points to next star at end of level
	public Text levelFinishedContinueText;	//Text with continue at end of level
	public Text levelFinishedFillStarText;	//Text fill star option at end of level
	public Text levelFinishedFillStarPriceText;	//Text with star fill star price at end of level
	public Text levelFinishedDoubleCoinsText;	//Text with double coins option at end of level
	public Text levelFinishedPointsWonText;	//Text with points won bonus play at end of level

	//Watch video
	public Text videoAvailableWatchVideoToGetMoreCoinsText;	//Text with watch video to get more coins
	public Text videoAvailableWatchVideoText;	//Text with watch video to header
	public Text videoAvailableYesText;	//Text with yes
	public Text videoAvailableNoText;		//Text with no

	public Text videoUnavailableVideoNotAvailableText;	//Text with video not available
	public Text videoUnavailableWatchVideoText;	//Text with watch video header
	public Text videoUnavailableOkText;	//Text with ok

	//Shop popup
	public Text shopRestoreText;	//Text with restore (shop)
	public Text shopWatchVideoText;	//Text with watch video (shop)
	public Text shopShopText;	//Text with shop header 
	public Text shopCoins600BuyText;	//Text with buy (600 coins shop option)
    public Text shopCoins1500BuyText;	//Text with buy (1500 coins shop option)
    public Text shopCoins2500BuyText;	//Text with buy (2500 coins shop option)
    public Text shopCoins1500RABuyText;	//Text with buy (1500 coins + remove ads shop option)
    public Text shopCoins2500RABuyText;	//Text with buy (2500 coins + remove ads shop option)
    public Text removeAdsBuyText;	//Text with buy (Remove ads option)
    #endregion

    //fill Star
    public Button fillStarButton;	//Fill star button

	//Downloading
	public Image downloadProgressBarImage;	//Download progress bar
	public Text downloadProgressText;	//Text with downloading
    public GameObject downloadingPopup;	//Holder for downloading popup

	#region Choosen language
	public Text downloadingText;	//Text with downloading
    public Text downloadingContentText;	//Text with download this content to play
	#endregion

	//Stars
	public GameObject coinsAndStarsHolder;	//Holder for coins and stars holder
    public GameObject starsHolder;	//Holder for stars
	public GameObject starsNumberHolder;	//Holder for stars number holder
	public GameObject storyGameplayTrophyHolder;	//Holder for starss gameplay option

	public MenuManager menuManager;	//Reference to Menu Manager

	public GameObject ratePopup;	//Panel holder for rate popup
	/// <summary>
	/// Ordered from one star to five; the index plus one equals the rating that star stands for.
	/// </summary>
	public Image[] rateStarImagesFrom1to5;	//Array reference to stars at end of the game
												//for ratings


	//Language
	public Text rateHeaderText;	//Text with rate header
	public Text rateTakeMomentToReviewText;		//Text with please take a moment to review
	public Text rateButtonText;	//Text with rate
	public Text rateLaterButtonText;	//Text with later
	#endregion

}	//End of LevelController class
