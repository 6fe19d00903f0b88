using UnityEngine;
using System.Collections.Generic;
using LitJson;


/// <summary>
/// Persists across scenes and loads the interface text and word list for one language from JSON
/// files under Resources.
/// </summary>
public class LanguageManager : MonoBehaviour {

	/// <summary>
	/// Static so screens can read it without a reference; its default of "en" only lasts until
	/// Awake runs.
	/// </summary>
	public static string selectedLanguage = "en";				// variable that holds codename for the selected language

	/// <summary>
	/// This field and the next one are not used.
	/// </summary>
	UnityEngine.UI.Text 			selectedLanguageText;		// Text component for Select Language button
	int 							index;						// integer that hold option selected from Dropdown
	/// <summary>
	/// Filled in file order; SetInterfaceWords reads it by fixed index, so the order of entries in
	/// every interface file must match.
	/// </summary>
	private List<string> 			interfaceContent;			//Content of words for the interface
	private List<string> 			currentTutorial;
	/// <summary>
	/// Hidden from the Inspector but still serialized, so Unity creates this list and
	/// ParseJSON_Words can clear it without first creating it.
	/// </summary>
	[HideInInspector]
	public List<string> 			words;						//Words for the selected language
	#region Names of words at interface
	//Main menu
	public static string hiddenObjects;
	public static string start;
	public static string freeSimilarGames;
	public static string youNeed35StarsToUnlockNextWorld;
	public static string play;
	public static string pointsToNextStar;
	public static string youNeed3StarsToUnlockThisLevel;
	//Select language
	public static string english;
	public static string french;
	public static string german;
	public static string russian;
	public static string italian;
	public static string spanish;
	public static string portuguese;
	public static string arabic;
	public static string turkish;
	public static string polish;
	public static string serbian;
	public static string selectYourLanguage;
	//Settings
	public static string settings;
	public static string language;
	//Back button
	public static string doYouWantToLeaveThisGame;
	//Yes
	public static string yes;
	//No
	public static string no;
	//Locked
	public static string locked;
	//You won all stars
	public static string youWonAllStars;
	//Pause
	public static string pause;
	//Hint
	public static string hint;
	//You don't have enough coins
	public static string youDontHaveEnoughCoins;
	//Watch video
	public static string watchVideo;
	//Resume
	public static string resume;
	//Quit
	public static string quit;
	//Continue
	public static string continue_;
	//Ready
	public static string ready;
	//Go
	public static string go;
	//High score
	public static string highScore;
	//Points won
	public static string pointsWon;
	//Coins reward 
	public static string coinsReward20;
	//Points to next star
	public static string pts10000;
	//Watch video to get more coins
	public static string watchVideoToGetMoreCoins;
	//Video not available
	public static string videoNotAvailable;
	//Danish
	public static string danish;
	//Dutch
	public static string dutch;
	//Finnish
	public static string finnish;
	//Greek
	public static string greek;
	//Norwegian
	public static string norwegian;
	//Swedish
	public static string swedish;
	//Indonesian
	public static string indonesian;
	//Japanese
	public static string japanese;
	//Korean
	public static string korean;
	//Malay
	public static string malay;
	//Thai
	public static string thai;
	//Vietnamese
	public static string vietnamese;
	//Chinese
	public static string chinese;
	//Please take a moment to review
	public static string pleaseTakeMomentToReview;
	//Rate
	public static string rate;
	//Later
	public static string later;
	//Thank you for rating
	public static string thankYouForRating;
	//Log in
	public static string logIn;
	//Log out
	public static string logOut;
	//Login with facebook
	public static string loginWithFacebook;
	//Please turn on internet connection
	public static string pleaseTurnOnInternetConnection;
	//Turn on network
	public static string turnOnNetwork;
	//Loading
	public static string loading;
	//Downloading
	public static string downloading;
	//Find all the hidden objects
	public static string findAllHiddenObjects;
	//One hint equals 50 coins
	public static string oneHintEquals50Coins;
	//Find 17 more objects in 30 s
	public static string findAsManuObjectsIn30s;
	//Internet is needed to download new levels
	public static string internetIsNeededToDownloadNewLevels;
	//Please turn on Wifi or e mobile data transfer
	public static string pleaseTurnOnWifiOrMobileDataTransfer;
	//There was an error
	public static string ThereWasAnError;
	//Please try again later
	public static string pleaseTryAgainLater;
	//Share
	public static string share;
	//Like
	public static string like;
	//You have succesfully logged in to facebook
	public static string youHaveSuccessfullyLoggedInToFacebook;
    //Skip
    public static string skip;
    //Tap to continue
    public static string tapToContinue;
    //You need 1 star to unlock next world
    public static string youNeed1StarToUnlockNextWorld;
    //You need 1 star to unlock this level
    public static string youNeed1StarToUnlockThisLevel;
    //Hi you need 1 more star to unlock next world
    public static string hiYouNeed1Star;
    //Hello you need 2 stars to unlock next world
    public static string helloYouNeed2Stars;
    //Hi you collected 35 stars
    public static string hiYouCollected35Stars;
    //Are you ready for new games
    public static string areYouReadyForOurNewGames;
    //More similar games with the same characters
    public static string moreSimilarGames;
    //Name of the application
    public static string nameOfApplication;
    //Ukrainian
    public static string ukrainian;
    //Notifications ON
    public static string notificationsON;
    //Notifications OFF
    public static string notificationsOFF;
    //No internet connection
    public static string noInternetConnection;
    //Ok
    public static string ok;
    //World
    public static string world;
    //Classic
    public static string classic;
    //TimeAttack
    public static string timeAttack;
    //Connection problems
    public static string connectionProblems;
    //Downloading content for new world
    public static string downloadingContentForNewWorld;
    //Install now
    public static string installNow;
    //Hidden pictures
    public static string hiddenPictures;
    //Silhouettes
    public static string silhouettes;
    //Jumbled words
    public static string jumbledWords;
    //FLashlight
    public static string flashlight;
    //Scene Parts
    public static string sceneParts;
    //Find the difference
    public static string findTheDifference;
    //Mosaic
    public static string mosaic;
    //Memory game
    public static string memoryGame;
    //Story
    public static string story;
    //Reset all tutorials
    public static string resetAllTutorials;
    //Fill star
    public static string fillStar;
    //Double coins
    public static string doubleCoins;
    //Please update game
    public static string pleaseUpdateGame;
    //Buy
    public static string buy;
    //Restore
    public static string restore;
    //Shop
    public static string shop;
    //Daily reward
    public static string dailyReward;
    //Reset progress
    public static string resetProgress;
    //Are you sure you want to reset progress
    public static string areYouSureYouWantToResetProgress;
    #endregion

    /// <summary>
    /// Any second LanguageManager, for example one in another scene, also survives scene loads;
    /// this property returns whichever one is found first.
    /// </summary>
    private static LanguageManager instance;	//Variable that hols an instance of this class
    public static LanguageManager Instance 										//Property that returns an instance of this class
	{
		get 
		{
			// Lazily found with FindObjectOfType; it returns null if no LanguageManager has been
			// loaded yet.
			if(instance == null)
				instance = FindObjectOfType(typeof(LanguageManager)) as LanguageManager;
			return instance;
		}
	}

	/* * * * * * * * * *
	* Awake
	* - runs at first before any other method 
	* is called
	* * * * * * * * * */
	void Awake()
	{
		// Must run before the language loads, so the strings and word list stay alive when scenes
		// change.
		DontDestroyOnLoad(this.gameObject);

        // Lists are created here, not in their field declarations, so ChangeLanguage below must
        // only run after Awake.
        interfaceContent = new List<string>();          //Create new list of words
        currentTutorial = new List<string>();
		// A saved choice always beats the device language, so a language the player picks stays
		// through restarts.
		if(PlayerPrefs.HasKey("SelectedLanguage"))			// If game has already SelectedLanguage defined from the begining
		{
			selectedLanguage = PlayerPrefs.GetString("SelectedLanguage");	// change selectedLanguage text to match it
		}
		else
		{
			// Only these system languages map to a code; every other one, including ones listed
			// among the language strings like Arabic or Polish, falls back to English.
			switch(Application.systemLanguage)
			{
			case SystemLanguage.Danish:
				selectedLanguage = "da";
				break;
			case SystemLanguage.German:
				selectedLanguage = "de";
				break;
			case SystemLanguage.Spanish:
				selectedLanguage = "es";
				break;
			case SystemLanguage.Finnish:
				selectedLanguage = "fi";
				break;
			case SystemLanguage.French:
				selectedLanguage = "fr";
				break;
			case SystemLanguage.Indonesian:
				// Uses "in" rather than "id" for Indonesian, so the JSON file names must use the
				// same code.
				selectedLanguage = "in";
				break;
			case SystemLanguage.Italian:
				selectedLanguage = "it";
				break;
			case SystemLanguage.Dutch:
				selectedLanguage = "nl";
				break;
			case SystemLanguage.Portuguese:
				selectedLanguage = "pt";
				break;
			case SystemLanguage.Russian:
				selectedLanguage = "ru";
				break;
			case SystemLanguage.Serbian:
				selectedLanguage = "sr";
				break;
			case SystemLanguage.Swedish:
				selectedLanguage = "sv";
				break;
			case SystemLanguage.Turkish:
				selectedLanguage = "tr";
				break;
			case SystemLanguage.Ukrainian:
				selectedLanguage = "uk";
				break;
			default:
				selectedLanguage = "en";
				break;

			}
			// Saved right away so this detection runs only on the first launch.
			PlayerPrefs.SetString("SelectedLanguage",selectedLanguage);		// set SelectedLanguage to match value of selectedLanguage variable
			PlayerPrefs.Save();					// save PlayerPrefs		
		}

		// Each code needs an Interface_ file and a Language_ file in Resources; a missing file
		// makes loadJSON null and throws when its text is read.
		ChangeLanguage(selectedLanguage);		// Change language using selectedLanguage variable

	}	// End of Awake


	void Start(){		//Start is called before the first frame update

	}	// End of Start

	/* * * * * * * * * *
	* ChangeLanguage
	* - Changing language to newLanguage value
	* choosed by player in select language scene
	* * * * * * * * * */
	public void ChangeLanguage(string newLanguage) 
	{
		selectedLanguage = newLanguage;	// Set selectedLanguage based on newLanguage 

		// Resources.Load returns null for a missing asset, so an unknown code fails on the next
		// line rather than falling back to English.
		TextAsset loadJSON = Resources.Load("Languages/Interface/Interface_"+selectedLanguage) as TextAsset;	// load JSON file for the selectedLanguage
		// The file must have an "xml" key holding an array of strings; any other shape throws
		// while the entries are read or cast.
		JsonData result = JsonMapper.ToObject(loadJSON.text);	// get JSON file as nodes
		
		// Cleared rather than replaced, so every change of language rebuilds the list in place.
		if(interfaceContent.Count > 0)	// If interfaceContent contains something
		{
			interfaceContent.Clear();	// Clear interfaceContent from something
		}
			
		// Count is read again on every pass; entries go in by position, which fixes each one's
		// index.
		for (int i = 0; i < result["xml"].Count ; ++i)			// For each one of "row" in JSON file
		{
            interfaceContent.Add((string)result["xml"][i]);
        }

            // The code is saved before the file is read in full, but it is saved every time,
            // including when the same language is reloaded.
            PlayerPrefs.SetString("SelectedLanguage",selectedLanguage);	// Save selectedLanguage in SelectedLanguage preffs
		PlayerPrefs.Save();									// save PlayerPrefs

		// Must follow the fill above, since it reads interfaceContent by index and throws if the
		// file has fewer than 116 entries.
		SetInterfaceWords();								// Set interface words

		// Called after the interface words so that both the word list and the interface words
		// switch to the same language.
		ParseJSON_Words();
    }	// End of ChangeLanguage

	/// <summary>
	/// Replaces the word list with entries from Language_&lt;code&gt;, which has the same "xml"
	/// array shape as the interface file.
	/// </summary>
	public void ParseJSON_Words()
	{
		// Uses the static selectedLanguage, so calling this on its own reloads whatever language
		// was set last.
		TextAsset loadJSON = Resources.Load("Languages/Words/Language_"+selectedLanguage) as TextAsset;	// load JSON file for the selectedLanguage
		JsonData result = JsonMapper.ToObject(loadJSON.text);	// get JSON file as nodes
		
		// words is never created in this code, so it relies on Unity's serialization to supply it;
		// otherwise reading Count throws.
		if(words.Count > 0)	// If words contains something
		{
			words.Clear();	// Clear words from something
		}

		for (int i = 0; i < result["xml"].Count ; ++i)			// For each one of "row" in JSON file
		{
			words.Add((string)result["xml"][i]);
		}
	}

	/* * * * * * * * * *
	* SetInterfaceWords
	* - Setting words for the interface
	* * * * * * * * * */
	public void SetInterfaceWords(){
        //hiddenobjects
        hiddenObjects = interfaceContent[0];

        //start
        start = interfaceContent[1];

        //freeSimilarGames
        freeSimilarGames = interfaceContent[2];

        //youNeed 35 starts to unlock next world
        youNeed35StarsToUnlockNextWorld = interfaceContent[3];

        //play
        play = interfaceContent[4];

        //points to next star
        pointsToNextStar = interfaceContent[5];

        //You need 3 stars to unlock this world
        youNeed3StarsToUnlockThisLevel = interfaceContent[6];

        //english
        english = interfaceContent[7];

        //french
        french = interfaceContent[8];

        //german
        german = interfaceContent[9];

        //russian
        russian = interfaceContent[10];

        //italian
        italian = interfaceContent[11];

        //spanish
        spanish = interfaceContent[12];

        //portuguese
        portuguese = interfaceContent[13];

        //arabic
        arabic = interfaceContent[14];

        //turkish
        turkish = interfaceContent[15];

        //polish
        polish = interfaceContent[16];

        //serbian
        serbian = interfaceContent[17];

        //selectYourLanguage
        selectYourLanguage = interfaceContent[18];

        //settings
        settings = interfaceContent[19];

        //language
        language = interfaceContent[20];

        //do you want to leave this game
        doYouWantToLeaveThisGame = interfaceContent[21];

        //yes
        yes = interfaceContent[22];

        //no
        no = interfaceContent[23];

        //locked
        locked = interfaceContent[24];

        //you won all stars
        youWonAllStars = interfaceContent[25];

        //pause
        pause = interfaceContent[26];

        //hint
        hint = interfaceContent[27];

        //you don't have enough coins
        youDontHaveEnoughCoins = interfaceContent[28];

        //watch video
        watchVideo = interfaceContent[29];

        //resume
        resume = interfaceContent[31];

        //quit
        quit = interfaceContent[32];

        //continue
        continue_ = interfaceContent[33];

        //ready
        ready = interfaceContent[34];

        //go
        go = interfaceContent[35];

        //high score
        highScore = interfaceContent[36];

        //points won
        pointsWon = interfaceContent[37];

        //coins reward
        coinsReward20 = interfaceContent[38];

        //points to next star
        //10000 pts to next star
        pts10000 = interfaceContent[39];

        //watch video to get more coins
        watchVideoToGetMoreCoins = interfaceContent[40];

        //video not available
        videoNotAvailable = interfaceContent[41];

        //danish
        danish = interfaceContent[42];

        //dutch
        dutch = interfaceContent[43];

        //finnish
        finnish = interfaceContent[44];

        //greek
        greek = interfaceContent[45];

        //norwegian
        norwegian = interfaceContent[46];

        //swedish
        swedish = interfaceContent[47];

        //indonesian
        indonesian = interfaceContent[48];

        //japanese
        japanese = interfaceContent[49];

        //korean
        korean = interfaceContent[50];

        //malay
        malay = interfaceContent[51];

        //thai
        thai = interfaceContent[52];

        //vietnamese
        vietnamese = interfaceContent[53];

        //chinese
        chinese = interfaceContent[54];

        //please take moment
        pleaseTakeMomentToReview = interfaceContent[55];

        //rate
        rate = interfaceContent[56];

        //later
        later = interfaceContent[57];

        //thank you for rating
        thankYouForRating = interfaceContent[58];

        //log in
        logIn = interfaceContent[59];

        //log out
        logOut = interfaceContent[60];

        //login with facebook
        loginWithFacebook = interfaceContent[61];

        //turn on internet connection
        pleaseTurnOnInternetConnection = interfaceContent[62];

        //turn on network
        turnOnNetwork = interfaceContent[63];

        //loading
        loading = interfaceContent[64];

        //downloading
        downloading = interfaceContent[65];

        //find all the hidden objects
        findAllHiddenObjects = interfaceContent[66];

        //one hint equals 50 coins
        oneHintEquals50Coins = interfaceContent[67];

        //find as many objects in 30 s
        findAsManuObjectsIn30s = interfaceContent[68];

        //internet is needed to download new levels
        internetIsNeededToDownloadNewLevels = interfaceContent[69];

        //please turn on wifi or mobile data transfer
        pleaseTurnOnWifiOrMobileDataTransfer = interfaceContent[70];

        //there was an error
        ThereWasAnError = interfaceContent[71];

        //please try again later
        pleaseTryAgainLater = interfaceContent[72];

        //share
        share = interfaceContent[73];

        //like
        like = interfaceContent[74];

        //you have succesfully logged in to facebook
        youHaveSuccessfullyLoggedInToFacebook = interfaceContent[75];

        //skip
        skip = interfaceContent[76];

        //tap to continue
        tapToContinue = interfaceContent[77];

        //You need 1 star to unlock next world
        youNeed1StarToUnlockNextWorld = interfaceContent[78];

        //You need 1 star to unlock this world
        youNeed1StarToUnlockThisLevel = interfaceContent[79];

        //Hi you need 1 more star to unlock next world
        hiYouNeed1Star = interfaceContent[80];

        //Hello you need 2 stars to unlock next world
        helloYouNeed2Stars = interfaceContent[81];

        //Hi you collected 35 stars
        hiYouCollected35Stars = interfaceContent[82];

        //Are you ready for our new games
        areYouReadyForOurNewGames = interfaceContent[83];

        //More similar games with the same characters
        moreSimilarGames = interfaceContent[84];

        //Name of the application
        nameOfApplication = interfaceContent[85];

        //ukrainian
        ukrainian = interfaceContent[86];

        //Notifications ON
        notificationsON = interfaceContent[87];

        //Notifications OFF
        notificationsOFF = interfaceContent[88];

        //No internet connection
        noInternetConnection = interfaceContent[89];

        //Ok
        ok = interfaceContent[90];

        //World
        world = interfaceContent[91];

        //Classic
        classic = interfaceContent[92];

        //TimeAttack
        timeAttack = interfaceContent[93];

        //Connection problems
        connectionProblems = interfaceContent[94];

        //Downloading content for new world
        downloadingContentForNewWorld = interfaceContent[95];

        //Install now
        installNow = interfaceContent[96];

        //Hidden pictures
        hiddenPictures = interfaceContent[97];

        //Silhouettes
        silhouettes = interfaceContent[98];

        //Jumbled words
        jumbledWords = interfaceContent[99];

        //Flashlight
        flashlight = interfaceContent[100];

        //Scene parts
        sceneParts = interfaceContent[101];

        //Find the differece
        findTheDifference = interfaceContent[102];

        //Mosaic
        mosaic = interfaceContent[103];

        //Memory game
        memoryGame = interfaceContent[104];

        //Reset all tutorials
        resetAllTutorials = interfaceContent[105];

        //Fill star
        fillStar = interfaceContent[106];

        //Double coins
        doubleCoins = interfaceContent[107];

        //Update game
        pleaseUpdateGame = interfaceContent[108];

        //Buy
        buy = interfaceContent[109];

        //Restore
        restore = interfaceContent[110];

        //Shop
        shop = interfaceContent[111];

        //Daily reward
        dailyReward = interfaceContent[112];

        //Story
        story = interfaceContent[113];

        //Reset progress
        resetProgress = interfaceContent[114];

        //Are you sure you want to reset progress
        areYouSureYouWantToResetProgress = interfaceContent[115];
    }	// End of SetInterfaceWords
}	// End of LanguageManger class
