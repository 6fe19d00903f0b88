using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Level select control for level select scene.
/// </summary>

public class LevelSelectControler : MonoBehaviour 
{    
	/// <summary>
	/// Same lazy lookup as LevelControler: found with FindObjectOfType on first use and looked up
	/// again once the cached object is destroyed.
	/// </summary>
	private static LevelSelectControler instance;
    /// <summary>
    /// Returns null outside the level select scene, so callers must check before use.
    /// </summary>
    public static LevelSelectControler Instance
	{
		get 
		{
			if(instance == null)
				instance = FindObjectOfType(typeof(LevelSelectControler)) as LevelSelectControler;
			return instance;
		}
	}

    #region Interface
    public GameObject worldsScrollRectHolder;	//Holder for Scroll rect that show worlds

    public GameObject levelsScrollRectsHolder;	//Holder for scroll rect that show levels

	/// <summary>
	/// Covers the screen under a popup so taps cannot reach the buttons behind it while the popup
	/// is open.
	/// </summary>
	public GameObject clickBlocker;	//Holder for invisible button used to block click when popup is shown

	public Animator worldLevelAnimator;	//Animator component for interface elements

	public GameObject loadingHolder;	//Holder for loading graphic

	public GameObject soundOffIcon;	//Button icon for turning sound effects off
	public GameObject musicOffIcon;	//Button icon for tuning music off
    public GameObject downloadingPopup; //Holder for downloading popup
    public GameObject noConnectionPopup;    //Holder for no connection popup
    public GameObject crossPromotionPanel;  //Holder for cross promotion panel
	public GameObject ratePopup;	//Holder for panel that represent rate popup

	public GameObject watchVideoPopup;	//Holder for watch video popup
	public GameObject videoNotAvailablePopup;	//Holder for video not available popup
    public GameObject notificationsButton;  //Holder for notifications button

    public GameObject plusCoinsHolder;  //Holder for plus coins text and icon
    public Text plusCoinsNumberText;    //Text with plus coins number

    /// <summary>
    /// Kept in one holder so these buttons can be switched off together while the scroll rect shows
    /// the language buttons, and switched back on afterwards.
    /// </summary>
    public GameObject languageButtonsHolder;    //Holder for button interface elements so they can be disabled 
												//while scroll rect is showing language buttons


	public MenuManager menuManager; //Reference to Menu Manager

    public Text coinsNumber;	//Text with number of coins that indicate amount of coins player have

	/// <summary>
	/// The field name stays as declared, since the Inspector keeps its assigned sprites under it.
	/// </summary>
	public Sprite[] ListaThumbnailovaZaLokacije;	//Holder for locations thumbnails

	/// <summary>
	/// The same applies to this name; it holds world and chapter thumbnails apart from the location
	/// ones.
	/// </summary>
	public Sprite[] ListaThumbnailovaZaSvetoveIChaptere;	//Holder for worlds and chapters thumbnails

    public GameObject shopPopup; //Holder for shop popup

	//Coin packs
    public GameObject coinsPack2PlusRemoveAdsHolder; //Holder for coin pack 2 plus remove ads
    public GameObject coinsPack3PlusRemoveAdsHolder; //Holder for coin pack 3 plus remove ads

    public GameObject coinsPack2Holder; //Holder for coin pack 2
    public GameObject coinsPack3Holder; //Holder for coin pack 3
    #region Language
    #region General
    //General
    public Text hiddenObjectsMainText; //Text hidden objects on main menu
    #endregion
    #region Select Language popup
    //Select laguage popup
    public Text nameOfTheApplicationText;   //Text with name of the application at menu main
    public Text startButtonText;    //Text with start (main menu)
    public Text moreSimilarGamesCharactersCrossText; //Text with characters cross promotion

    //Languages
    public Text englishLanguageText; //Text with english language
    public Text frenchLanguageText; //Text with french language
    public Text russianLanguageText; //Text with russian language
    public Text germanLanguageText; //Text about german language
	public Text italianLanguageText; //Text about italian language
	public Text spanishLanguageText; //Text about spanish language
	public Text portugeseLanguageText; //Text about portugese language
	public Text turkishLanguageText; //Text about turkish language
	public Text dutchLanguageText; //Text about dutch language
	public Text danishLanguageText; //Text about danish language
	public Text finnishLanguageText; //Text about finnish language
	public Text swedishLanguageText; //Text the swedish langue
	public Text serbianLanguageText; //Text about serbian language
    public Text indonesianLanguageText; //Text about indonesian language
    public Text ukranianLanguageText;   //Text about ukranian language

    //Text change language
    public Text selectYourLanguageText; //Text with "Select your language"
    #endregion

    #region Settings popup
    //Settings popup
    //First row of elements
    public Text likeButtonText; //Text of like button;

    //Second row of elements
    public Text settingsText; //Text with settings
    public Text notificationsOnText; //Text with notifications ON
    public Text notificationsOffText; //Text with notifications OFF
    public Text resetAllTutorialsButtonText; //Text reset all tutorials button
    #endregion

    #region Download popup
    //Download popup
    public Text areYouReadyForOurNewGamesText; //Text with are you ready for new games
    public Text crosspromotionCharacterYesButtonText; //Text with yes
    public Text crosspromotionCharacterNoButtonText; //Text with no
    public Text moreSimilarGamesCrossPromoText; //Text with play more similar games cross promotion
    #endregion

    #region Rate popup
    //Rate popup
    public Text rateHeaderText; //Text with rate header
    public Text rateTakeMomentToReviewText; //Text with please take moment to review
    public Text rateButtonText; //Text with rate
    public Text rateLaterButtonText; //Text with later
    #endregion

    #region Internet connection popup
    //Internet connection popup
    public Text pleaseTurnOnInternetConnectionText; //Text with Please turn on internet connection
    public Text noInternetConnectionText; //Text with No internet connection
    public Text noInternetConnectionOkText; //Text with Ok
    #endregion

    #region No connection 2 popup
    //No connection 2 popup
    public Text noConnectionHeaderText; //Text with No connection
    public Text noConnectionText; //Text with please turn on wifi
    public Text noConnectionOkText; //Text with ok

    //Downloading popup
    public Text downloadingContentForNewWorldText; //Text with downloading more content 
    public Text downloadingText; //Text with downloading
    #endregion

    #region Watch video to get more coins popup
    //Watch video to get more coins
    public Text watchVideoToGetMoreCoinsText; //Text with watch video to get more coins
    public Text watchVideoHeaderText; //Text with watch video
    public Text watchVideoYesText; //Text with yes
    public Text watchVideoNoText; //Text with no

    //Video not available
    public Text videoNotAvailableText; //Text with video not available
    public Text videoNotAvailableWatchVideoHeaderText; //Text with watch video
    public Text videoNotAvailableOkText;    //Text with ok
    #endregion

    #region Shop popup
    //Shop popup
    public Text restorInappsButtonText; //Text with restore
    public Text watchVideoShopButtonText; //Text with watch video (Shop popup)
	public Text shopPopupShopText; //Text with shop
	public Text coins600BuyText;	//Text with buy (600 coins shop option)
	public Text coins1500BuyText; //Text with buy (1500 coins shop option)
	public Text coins2500BuyText; //Text with buy (2500 coins shop option)
	public Text coins1500BuyRemoveAdsText; //Text with buy (1500 coins + remove ads shop option)
	public Text coins2500BuyRemoveAdsText; //Text with buy (2500 coins + remove ads shop option)
	public Text removeAdsBuyText; //Text with buy (Remove ads option)
    #endregion

    #region Update game popup
    //Update game popup
    public Text pleaseUpdateGameText; //Text with please update game
    public Text pleaseUpdateGameYesButtnText; //Text with yes
    #endregion

    #region Daily reward
    public Text dailyRewardHeaderText;
    #endregion

    #region Shop prices
    //Coin packs 
	public Text coins600PriceText; //Text of a coins pack with 600 coins price
	public Text coins1500PriceText; //Text of a coins pack with 1500 coins price
	public Text coins2500PriceText; //Text of a coins pack with 2500 coins price
	public Text coins1500RAPriceText; //Text of a coins pack with 1500 coins and remove ads price
	public Text coins2500RAPriceText; //Text of a coins pack with 2500 coins and remove ads price
	public Text removeAdsPriceText;	//Text of a remove ads price

	public Text coins600AmountText; //Text of a number of coins in 600 coins pack
	public Text coins1500AmountText; //Text of a number of coins in 1500 coins pack
	public Text coins2500AmountText; //Text of a number of coins in 2500 coins pack
	public Text coins1500RAAmountText; //Text of a number of coins in 1500 coins and remove ads pack
	public Text coins2500RAAmountText; //Text of a number of coins in 2500 coins and remove ads pack

	/// <summary>
	/// Buttons sit beside their price texts so a pack can be disabled, for example when its price
	/// is not loaded.
	/// </summary>
	public Button coins600Button; //Button that buy 600 coins
	public Button coins1500Button; //Button that buys 1500 coins
	public Button coins2500Button; //Button that buys 2500 coins
	public Button coins1500RAButton; //Button that buys 1500 coins plus remove ads
	public Button coins2500RAButton; //Button that buys 2500 coins and remove ads
	public Button removeAdsButton; //Button that removes ads

	/// <summary>
	/// Hidden and shown as a pair with the next field after remove ads is bought.
	/// </summary>
	public GameObject removeAdsIconGameObject; //Holder that we hide after user purchased Remove Ads
	public GameObject removeAdsBoughtIconGameObject; //Holder that we show after user purchased Remove Ads

	public GameObject restoreInappsHolder; //Holder for restore button
    #endregion
    #endregion

    public GameObject facebookLikeButton; //Holder for facebook like button

    public Text facebookLikeCoinsAndText; //Text about "25 coins and like"
    public Text facebookLikeText; //Text about "like"

    public GameObject startCrossPromotionHolder; //Holder for crosspromotion at start

    public Text startCrossPromotionHeaderText; //Header for cross promotion at start
    #region Language
    /// <summary>
    /// Shows a symbol for the current language instead of a full name, so it stays short on the
    /// button.
    /// </summary>
    public Text languageSelectButtonText; //Text with symbol that shows which language is selected

    //Downloading bar
    public Image downloadProgressBarImage; //Downloading progress bar img
    public Text downloadProgressText; //Text with downloading
    #endregion

	/// <summary>
	/// The first N images are turned on for a rating of N, so the order must run from one to five.
	/// </summary>
	public Image[] rateStarImagesFrom1to5;	//5 stars shown in rate popup that are enabled
											//depending on how many stars user selected


    #region Update game
    public GameObject pleaseUpdateGamePopup;	//Holder for update game popup
    #endregion
    #region Reset progress
    /// <summary>
    /// Its header, content and button texts below belong to this popup and are translated with the
    /// rest of the interface.
    /// </summary>
    public GameObject resetProgressPopup;	//Holder for reset progress popup

    public Text resetProgressHeaderText;	//Text with reset progress

    public Text resetProgressContentText;	//Text with are you sure you want to reset progress

    public Text resetProgressYesButtonText;	//Text with yes

    public Text resetProgressNoButtonText;	//Text with no

    public Text resetProgressSettingsButtonText;	//Text with reset progress
    #endregion

    #endregion
}	//End of LevelSelectControler class
