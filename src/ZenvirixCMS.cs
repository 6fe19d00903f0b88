/*
 * Connects the game to the Android activity in both directions. Each outgoing request, such as
 * ads, banners, server values or loading state, fetches UnityPlayer.currentActivity and calls a
 * Java method by name with string arguments, logging instead of throwing on failure. Incoming
 * messages arrive as strings on the private handlers, most encoded as 'status#id'. They update
 * static flags, the player's coins in PlayerPrefs, or scene UI, choosing the level select
 * controllers for scene build index 1 and the gameplay ones for any other scene. Some handlers
 * call back out, for example showing a coins video as soon as it reports ready.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


/**
 * WARNING! : Please do not change the name of this class. If you do, the plugin will fail!
 **/
public class ZenvirixCMS : MonoBehaviour 
{
   
    /// <summary>
    /// Ad slot IDs that are sent to the activity as strings. Because these are static fields and
    /// not constants, they can't be case labels, so InterstitialStatus compares exitInterstitial
    /// through ToString.
    /// </summary>
    public static int gameOverInterstitial = 2,pauseInterstitial=3, forcePauseInterstitial = 4, exitInterstitial = 5,startButtonInterstitial=8, pauseBanner=7;
    /// <summary>
    /// Stays -1 until SetStartInterstitialAvailability receives a positive number. A later zero or
    /// negative message clears startInterstitialReady but leaves the last positive ID here.
    /// </summary>
    public static int START_INTERSTITIAL_ID = -1;

    /// <summary>
    /// These are const so VideoRewardStatus can use them as case labels against the ID part of a
    /// message; ShowVideoReward gets the int form of the coins ID through int.Parse.
    /// </summary>
    public const string coinsVideoReward = "6";
    public const string doubleCoinsVideoReward = "9";

    /// <summary>
    /// Held as text for GetValueFromServerByButton; both stay null until SetOptionIDByButton and
    /// SetFieldIDByButton are called.
    /// </summary>
    private string  optionID=null,fieldID=null;
	/// <summary>
	/// Written only by OnCMSReady.
	/// </summary>
	public static bool CMSinitialized = false; 

    void Awake()
    {
        // Reset to "0" whenever Awake runs, so any value set in the inspector is replaced.
        bannerHeight = "0";
        // Renaming the object to the class name 'ZenvirixCMS' lets messages addressed to a
        // GameObject by name reach the handlers below, which are invoked by method name.
        gameObject.name = GetType().Name;
        // Keeps this receiver alive across scene loads, so messages still find it after the scene
        // changes.
        DontDestroyOnLoad(gameObject);
    }
	
	// Use this for initialization
	void Start () {
	}

    /// <summary>
    /// Joins the three values with '#', so ("Win", "level", "3") becomes "Win#level#3", and passes
    /// that single string to the activity method of the same name.
    /// </summary>
    public void FlurryEvent(string eventName,string key,string parameter)
    {
        try
        {
            // The using blocks dispose of the Java class and activity references as soon as the
            // call returns. Every outgoing method below repeats this pattern with its own Java
            // method name.
            using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    obj_Activity.Call("FlurryEvent", eventName+"#"+key+"#"+parameter);
                }
            }

        }
        catch
        {
        }
    }

    // *************************** PORUKE STIGLE IZ ANDROID APLIKACIJE *****************************

    void OnCMSReady(string msg)
    {
        // Only the exact strings "true" and "false" change CMSinitialized; any other text is
        // logged and leaves the flag as it was.
        switch (msg)
        {
            case "true":
                Debug.Log("CMS je inicijalizovan :)");
                CMSinitialized = true;
                break;
            case "false":
                Debug.Log("Doslo je do greske, CMS jos uvek nije inicijalizovan!");
                CMSinitialized = false;
                break;
            default:
                Debug.Log("GRESKA. Lose prosledjena poruka f-ji OnCMSReady");
                break;
        }
    }

    void ShowMessage(string msg)
    {
        Debug.Log("showMessage " + msg);
    }

    
    void ReturnedValueFromServer(string msg)
    {
       
        string[] splitString;
        // Expects 'value#optionID#fieldID', so "42#10#83" gives value "42", option "10" and field
        // "83". Fewer than three parts makes the indexing throw, and a '#' inside the value shifts
        // every later part.
        splitString = msg.Split('#');
        string serverValue = splitString[0];
        string serverValueOptionID = splitString[1];
        string serverValueFieldID = splitString[2];

        // Only option "10" with field "83" is recognised, and even then the value is only logged,
        // not stored.
        switch (serverValueOptionID)
        {
            case "10": //10 predstvlja OPTION_ID - ovo je fiksni ID koji se koristi za pozajmljivanje vrednosti iz servera

                switch (serverValueFieldID)
                {
                    case "83": //procitavamo vrednost sa servera - FIELD_ID = 83 - 83 je postavljeno na serveru
                        Debug.Log("Procitana vrednost sa servera je: " + serverValue + " , za optionID: " + serverValueOptionID + " , za fieldID: " + serverValueFieldID);
                        break;
                    default:
                        Debug.Log("GRESKA. Lose prosledjena field_ID f-ji ReturnedValueFromServer iz Native dela");
                        break;
                }
                break;
            default:
                Debug.Log("GRESKA. Lose prosledjena option_ID f-ji ReturnedValueFromServer iz Native dela");
                break;
        }


    }

    public static bool bannerReady = false;
    public static bool bannerVisible = false;

    /// <summary>
    /// Set to "0" in Awake; no method here reads it.
    /// </summary>
    public string bannerHeight;
    /// <summary>
    /// Records that FakeLoadingStatus has seen its first "Ready". Nothing here clears it, so every
    /// later "Ready" sends the start interstitial message again.
    /// </summary>
    public bool fakeLoadingReady = false;
    void BannerStatus(string message)
    {
        // "Ready" sets the static bannerReady, but "NotReady" only logs, so this handler never
        // sets the flag back to false.
        switch (message)
        {
            case "Ready":
                Debug.Log("BANNER READY");
                bannerReady = true;
                break;
            case "NotReady":
                Debug.Log("BANNER UNAVAILABLE");
                break;
            default:
                Debug.Log("GRESKA. Lose prosledjena poruka f-ji BannerStatus");
                break;
        }// KRAJ SWITCH-a
    }

    //OVU F-JU KORISTITE ISKLJUCIVO ZA VIDEO POD NAGRADOM!!! AKO NE POSTOJI VIDEO POD NAGRADOM, NIJE VAM POTREBNA OVA F-JA!!!
    public void VideoRewardStatus(string fullMessage)
    {
        string[] splitMessage;
        // Messages take the form 'status#videoID', such as "Reward#6". A message without '#'
        // throws on the index before any switch runs. ShowVideoReward also feeds "NotReady#ID"
        // into this method when its Java call fails.
        splitMessage = fullMessage.Split('#');
        string message = splitMessage[0];
        string rewardedVideoID = splitMessage[1];

        // The outer switch picks the video by ID and the inner one picks the status; IDs other
        // than "6" and "9" are only logged.
        switch (rewardedVideoID)
        {
            case coinsVideoReward:
               
                switch (message)
                {
                    case "Ready":
                        Debug.Log("VIDEO IS READY ID " + rewardedVideoID);
                        // For the coins video, a "Ready" report starts playback at once through
                        // ShowVideoReward rather than only recording readiness.
                        ShowVideoReward(int.Parse(coinsVideoReward));
                        break;
                    case "NotReady":
                        // Build index 1 is treated as level select and every other scene as
                        // gameplay, so the matching singleton for the active scene must exist when
                        // this runs.
                        if (SceneManager.GetActiveScene().buildIndex == 1)
                        {
                            LevelSelectControler.Instance.menuManager.ClosePopUpMenu(LevelSelectControler.Instance.watchVideoPopup);
                        }
                        else
                        {
                            GameplayManager.gameplayManager.menuManager.ClosePopUpMenu(LevelControler.Instance.watchVideoPanel);
                        }
                        // The not-available popup opens through a coroutine 0.2 s after the
                        // watch-video popup is closed here.
                        StartCoroutine(ShowAppropriateVideoNotAvailablePopup());
                        Debug.Log("VIDEO IS NOT READY ID " + rewardedVideoID);
                        break;
                    case "Started":
                        Debug.Log("VIDEO AD STARTED");
                        
                        break;
                    case "Ended":
                        Debug.Log("VIDEO AD ENDED");
                        break;
                    case "Reward":
                        Debug.Log("VIDEO AD REWARD");
                        
                        // Adds the fixed coinsForWatchedVideo amount and saves the new total under
                        // the "Coins" key at once, instead of waiting for a later save.
                        GlobalVariables.coins += GlobalVariables.coinsForWatchedVideo;
                        PlayerPrefs.SetInt("Coins", GlobalVariables.coins);
                        PlayerPrefs.Save();

                        if (SceneManager.GetActiveScene().buildIndex == 1)
                        {
                            LevelSelectControler.Instance.menuManager.ClosePopUpMenu(LevelSelectControler.Instance.watchVideoPopup);
                            LevelSelectControler.Instance.coinsNumber.text = GlobalVariables.coins.ToString();
                            StartCoroutine(LevelSelectManager.levelSelectManager.ShowPlusCoinsAnimation());
                        }
                        else
                        {
                            GameplayManager.gameplayManager.menuManager.ClosePopUpMenu(LevelControler.Instance.watchVideoPanel);
                            StartCoroutine(GameplayManager.gameplayManager.ShowPlusCoinsAnimation());
                            // Outside level select, the reward also clears gamePaused after
                            // closing the watch-video panel.
                            GameplayManager.gameplayManager.gamePaused = false;
                        }


                        GlobalVariables.globalVariables.FlurryEvent("VideoRewardClicked");
                        SoundManager.Instance.Play_AddCoins();
                        break;
                    default:
                        Debug.Log("Losa poruka prosledjena VideoADAlert-u za ID: " + rewardedVideoID);
                        break;
                
                }// KRAJ MESSAGE

                break;

            case doubleCoinsVideoReward:

                switch (message)
                {
                    case "Ready":
                        Debug.Log("VIDEO IS READY ID " + rewardedVideoID);
                        // For the double coins video, "Ready" only reveals the button holder;
                        // unlike the coins video, it does not start playback here.
                        LevelControler.Instance.doubleCoinsInterfaceHolder.SetActive(true);
                        break;
                    case "NotReady":
                        Debug.Log("VIDEO IS NOT READY ID " + rewardedVideoID);
                        break;
                    case "Started":
                        Debug.Log("VIDEO AD STARTED");
                        
                        break;
                    case "Ended":
                        Debug.Log("VIDEO AD ENDED");
                        break;
                    case "Reward":
                        Debug.Log("VIDEO AD REWARD");

                        // Adds coinsCollected once to the saved total, while both texts show twice
                        // that amount. For example, 15 collected adds 15 to coins and displays
                        // "+30" and "30".
                        GlobalVariables.coins += GameplayManager.gameplayManager.coinsCollected;
                        PlayerPrefs.SetInt("Coins", GlobalVariables.coins);
                        PlayerPrefs.Save();

                        // Plays the departure animation from its start (layer 0, normalized time
                        // 0) and disables the button so it can't be clicked again on this panel.
                        LevelControler.Instance.doubleCoinsInterfaceHolder.GetComponent<Animator>().Play("DoubleCoinsButtonDepart",0,0.0f);
                        LevelControler.Instance.doubleCoinsInterfaceHolder.GetComponentInChildren<Button>().interactable = false;
                        LevelControler.Instance.plusCoinsHolder.SetActive(true);
                        LevelControler.Instance.plusCoinsTextHolder.text = "+" + (GameplayManager.gameplayManager.coinsCollected*2).ToString();

                        LevelControler.Instance.levelFinishedCoinsRewardText.text = (GameplayManager.gameplayManager.coinsCollected*2).ToString();

                        GlobalVariables.globalVariables.FlurryEvent("DoubleCoinsVideoRewardClicked");

                        SoundManager.Instance.Play_AddCoins();
                        break;
                    default:
                        Debug.Log("Losa poruka prosledjena VideoADAlert-u za ID: " + rewardedVideoID);
                        break;

                }// KRAJ MESSAGE

                break;
            default:
                Debug.Log("Lose prosledjen ID "+rewardedVideoID+" VideoADAlert-u");
                break;

        }// KRAJ SWITCH-a       

    }//KRAJ FUNKCIJE

    /// <summary>
    /// Shows "+N" over the scene, so 50 displays "+50", and hides it again after 2.5 s. The holder
    /// is found by a fixed hierarchy path that depends on whether build index 1 is active.
    /// </summary>
    IEnumerator ShowAddCoinsAnimationCoroutine(int coinsValue)
    {
        
        GameObject coinsAnimationHolder;

        if (SceneManager.GetActiveScene().buildIndex == 1)
        {
            // GameObject.Find returns null when no active object matches this path, and the next
            // line would then throw.
            coinsAnimationHolder = GameObject.Find("LevelSelect/AnimationHolder/+CoinsHolder");
        }
        else
        {
            coinsAnimationHolder = GameObject.Find("ScenePrefab/Canvas/+CoinsHolder");
        }

        coinsAnimationHolder.SetActive(true);
        coinsAnimationHolder.transform.Find("AnimationHolder/TextNumber").GetComponent<Text>().text = "+" + coinsValue.ToString();

        if (SceneManager.GetActiveScene().buildIndex == 1)
        {
            LevelSelectControler.Instance.coinsNumber.text = GlobalVariables.coins.ToString();
        }

        SoundManager.Instance.Play_AddCoins();

        // WaitForSeconds uses scaled time, so while RegulateMusic has set Time.timeScale to 0 this
        // wait does not advance.
        yield return new WaitForSeconds(2.5f);

        coinsAnimationHolder.SetActive(false);
        
    }//KRAJ COROUTINE
   
    IEnumerator ShowAppropriateVideoNotAvailablePopup()
    {
        // Also runs on scaled time; after RegulateMusic("off") the popup waits until "on" restores
        // Time.timeScale.
        yield return new WaitForSeconds(0.2f);

        if (SceneManager.GetActiveScene().buildIndex == 1)
        {
            LevelSelectControler.Instance.menuManager.ShowPopUpMenu(LevelSelectControler.Instance.videoNotAvailablePopup);
        }
        else {
            GameplayManager.gameplayManager.menuManager.ShowPopUpMenu(LevelControler.Instance.videoNotAvailablePanel);
        }

    }//KRAJ COROUTINE
   


	public void RewardPlayerAfterVideoWatched(string id) {
	}//KRAJ FUNKCIJE


    public static GameObject itemForUnlocking;

    // PROMENLJIVA KOJA SE KORISTI ZA proveru vrednosti startInterstitialReady
    public static bool startInterstitialReady=false;

    public string videoRewardedMessage;

    void ADstatus(string fullMessage)
    {
        string[] splitMessage;
        splitMessage = fullMessage.Split('#');
        string message = splitMessage[0];
        string appropriateADid = splitMessage[1];

        switch (message)
        {
            case "Ready":
                Debug.Log("Reklama sa ID: " + appropriateADid + " je spremna");
                break;
            case "NotReady":
                Debug.Log("Reklama sa ID: " + appropriateADid + " nije spremna");
                break;
            default:
                Debug.Log("GRESKA. Lose prosledjena poruka f-ji ADstatus");
                break;
        }

    }//KRAJ FUNKCIJE

    void InterstitialStatus(string fullMessage)
    {
        string[] splitMessage;
        splitMessage = fullMessage.Split('#');
        string message = splitMessage[0];
        string appropriateADid = splitMessage[1];

        // "Ready" only logs; nothing stores interstitial availability here.
        switch (message)
        {
            case "Ready":

                Debug.Log("Interstitial sa ID-jem: " + appropriateADid + " je dostupan");

                break;
            case "NotReady":
                
                // A "NotReady" report for the exit slot ("5") quits the application immediately
                // instead of waiting for that ad.
                if (appropriateADid == exitInterstitial.ToString())
                {
                    Application.Quit();
                }
                Debug.Log("Interstitial sa ID-jem: " + appropriateADid + " nije dostupan");

                break;
            default:
                Debug.Log("GRESKA. Lose prosledjena poruka f-ji InterstitialStatus");
                break;
        }
        
    }//KRAJ FUNKCIJE

    void StickeeStatus(string fullMessage)
    {
        string[] splitMessage;
        splitMessage = fullMessage.Split('#');
        string message = splitMessage[0];
        string appropriateADid = splitMessage[1];

        switch (message)
        {
            case "Ready":
                Debug.Log("StickeeAd sa ID-jem: " + appropriateADid + " je dostupan");
                // A "Ready" report calls ShowStickeeAds with the same ID straight away; int.Parse
                // throws if the ID part is not a number.
                ShowStickeeAds(int.Parse(appropriateADid));
                break;
            case "NotReady":
                Debug.Log("StickeeAd sa ID-jem: " + appropriateADid + " nije dostupan");
                break;
            default:
                Debug.Log("GRESKA. Lose prosledjena poruka f-ji InterstitialStatus");
                break;
        }

    }//KRAJ FUNKCIJE

    void CurrentTime(string date)
    {
        // The time arrives as an unparsed string and is only logged.
        Debug.Log("Trenutno vreme na serveru je: " + date);
    }

 
	public void IsBannerAvailable(int ID)
	{
		try{
			using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					// IDs cross to Java only as decimal strings, so 7 is sent as "7"; the same
					// applies to every ID-taking method below.
					obj_Activity.Call("IsBannerAvailable",ID.ToString());
				}
			}
		} 
		catch{
			Debug.Log("Error Contacting Android!");
		}
	}//KRAJ FUNKCIJE

	public void ShowBanner(int ID)
	{
		try{
			using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					obj_Activity.Call("ShowBanner",ID.ToString());
				}
			}
		} 
		catch{
			Debug.Log("Error Contacting Android!");
		}
	}//KRAJ FUNKCIJE

       
	/// <summary>
	/// Unlike ShowBanner, this takes no ID and calls the Java method with no arguments.
	/// </summary>
	public void HideBanner()
	{
		try{
			using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					obj_Activity.Call("HideBanner");
				}
			}
		} 
		catch{
			Debug.Log("Error Contacting Android!");
		}
	}//KRAJ FUNKCIJE

    public void IsInterstitialAvailable(int ID)
    {
        try
        {
            using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    obj_Activity.Call("IsInterstitialAvailable", ID.ToString());
                }
            }
        }
        catch
        {
            // On failure this logs the ID instead of an error text, as ShowInterstitial and
            // ShowStartInterstitial also do.
            Debug.Log("IsInterstitialAvailable:   " + ID);
        }
    }//KRAJ FUNKCIJE

	public void ShowInterstitial(int ID)
	{
		try{
			using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					obj_Activity.Call("ShowInterstitial",ID.ToString());
				}
			}
			
		} 
		catch{           
            Debug.Log("ShowInterstitial:   " + ID);
		}
	}//KRAJ FUNKCIJE

    public void ShowStartInterstitial(int ID)
    {
        try
        {
            using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    obj_Activity.Call("ShowStartInterstitial", ID.ToString());
                }
            }

        }
        catch
        {
            Debug.Log("ShowStartInterstitial:   " + ID);
        }
    }//KRAJ FUNKCIJE

    public void ShowExitInterstitial(int ID)
    {
        try
        {
            using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    obj_Activity.Call("ShowExitInterstitial", ID.ToString());
                }
            }

        }
        catch
        {
            Debug.Log("Error Contacting Android!");
        }
    }//KRAJ FUNKCIJE


	public void IsVideoRewardAvailable(int ID)
	{
		try{
			using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					obj_Activity.Call("IsVideoRewardAvailable",ID.ToString());
				}
			}
			
		} 
		catch{
			Debug.Log("Error Contacting Android!");
		}
	}//KRAJ FUNKCIJE
	

	public void ShowVideoReward(int ID)
	{
		try{
			using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					// Called directly from VideoRewardStatus when the coins video reports "Ready".
					obj_Activity.Call("ShowVideoReward",ID.ToString());
				}
			}          
			
		} 
		catch{
            // When Android cannot be reached, the video asked for counts as not ready: no reward.
            VideoRewardStatus("NotReady#"+ID);
            Debug.Log("Error Contacting Android!");
        }
	}//KRAJ FUNKCIJE
    
    public void ShowStickeeAds(int ID)
    {
        try
        {
            using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    // Also reached from StickeeStatus whenever an ID reports "Ready".
                    obj_Activity.Call("ShowStickeeAds", ID.ToString());
                }
            }

        }
        catch
        {
            Debug.Log("Error Contacting Android!");
        }
    }//KRAJ FUNKCIJE

    public void HideStickeeAds(int ID)
    {
        try
        {
            using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    obj_Activity.Call("HideStickeeAds", ID.ToString());
                }
            }

        }
        catch
        {
            Debug.Log("Error Contacting Android!");
        }
    }//KRAJ FUNKCIJE

    public void IsStickeeAdsAvailable(int ID)
    {
        try
        {
            using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    obj_Activity.Call("IsStickeeAdsAvailable", ID.ToString());
                }
            }

        }
        catch
        {
            Debug.Log("Error Contacting Android!");
        }
    }//KRAJ FUNKCIJE

    public void GetCurrentTimeFromServer()
    {
        try
        {
            using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    obj_Activity.Call("GetCurrentTimeFromServer");
                }
            }

        }
        catch
        {
            Debug.Log("Error Contacting Android!");
        }
    }//KRAJ FUNKCIJE

    public void GetValueFromServer(int serverOptionID, int serverFieldID)
    {
        try
        {
            using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    // The Java method name starts with a lowercase 'g', unlike this C# method, and
                    // must match the activity's method exactly. Both IDs go as strings, so (10,
                    // 83) becomes "10" and "83", the pair ReturnedValueFromServer recognises.
                    obj_Activity.Call("getValueFromServer", serverOptionID.ToString(), serverFieldID.ToString());
                }
            }

        }
        catch
        {
            Debug.Log("Error Contacting Android!");
        }
    }//KRAJ FUNKCIJE

    //Ovu f-ju pozivajte iz OnClick dogadjaja dugmeta preko klase koja poziva f-ju
    public void GetValueFromServerByButton()
    {
        try
        {
            using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    // SetOptionIDByButton and SetFieldIDByButton must be called first. If either
                    // field is still null, ToString throws inside the try and only the log line
                    // runs.
                    obj_Activity.Call("getValueFromServer", optionID.ToString(), fieldID.ToString());
                }
            }

        }
        catch
        {
            Debug.Log("Error Contacting Android!");
        }
    }//KRAJ FUNKCIJE


    //Ovu f-ju pozivajte iz OnClick dogadjaja dugmeta preko klase koja poziva f-ju. Ne brisati! Kod C# dela aplikacije!
    public void SetOptionIDByButton(int option_ID)
    {
        // Stored as text, so 10 becomes "10", for the next GetValueFromServerByButton call.
        optionID = option_ID.ToString();
    }//KRAJ FUNKCIJE

    //Ovu f-ju pozivajte iz OnClick dogadjaja dugmeta preko klase koja poziva f-ju. Ne brisati! Kod C# dela aplikacije!
    public void SetFieldIDByButton(int field_ID)
    {
        // Stored as text, so 83 becomes "83"; it keeps its value until the next call replaces it.
        fieldID = field_ID.ToString();

    }//KRAJ FUNKCIJE

    public void IsADreadyForActionForID(int ID)
    {
        try
        {
            using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    obj_Activity.Call("IsADreadyForActionForID", ID.ToString());
                }
            }

        }
        catch
        {
            Debug.Log("Error Contacting Android!");
        }
    }//KRAJ FUNKCIJE

    public void ShowChartboostAd()
    {
        try
        {
            using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    // A parameterless call; no ID is passed.
                    obj_Activity.Call("ShowChartboostAd");
                }
            }

        }
        catch
        {
            Debug.Log("Error Contacting Android!");
        }
    }//KRAJ FUNKCIJE



    void FakeLoadingStatus(string message)
    {
        // Acts only on the second and later "Ready" messages: the first one just sets
        // fakeLoadingReady, and any other message is ignored.
        if (message.Equals("Ready"))
        {
            if (fakeLoadingReady)
            {
                // This request goes through ZenvirixCMSBinding.sendMessage as one '#'-joined
                // string, not through ShowStartInterstitial's direct Java call.
                ZenvirixCMSBinding.sendMessage("ShowStartInterstitial###1");
            }
            else
            {
                fakeLoadingReady = true;
            }
        }
    }//KRAJ FUNKCIJE


    public static ZenvirixCMS Instance
    {
        get
        {
            if (instance == null)
            {
                // Falls back to a scene search when nothing has assigned the instance; result is
                // null if no ZenvirixCMS exists.
                instance = FindObjectOfType(typeof(ZenvirixCMS)) as ZenvirixCMS;
            }

            return instance;
        }
    }//KRAJ FUNKCIJE

    /// <summary>
    /// Filled only by the Instance getter. Awake does not set it, so the first read of Instance
    /// does the scene search.
    /// </summary>
    private static ZenvirixCMS instance;


    public void RegulateMusic(string status)
    {
        // Only "off" and "on" have an effect; any other status is ignored. Scenes whose names
        // match neither "MainMenu" nor "Level" get no music change but still have their time scale
        // set.
        if (status == "off")
        {

            if (SceneManager.GetActiveScene().name == "MainMenu")
            {
                SoundManager.Instance.Stop_MenuMusic();
            }
            else if (SceneManager.GetActiveScene().name.Contains("Level"))
            {
                SoundManager.Instance.Stop_GameplayMusic();
            }

            // The time scale is frozen after the music stops, so scaled-time waits and animations
            // pause until "on" arrives.
            Time.timeScale = 0;
        }
        else if (status == "on")
        {
            // The time scale is restored before the music resumes, which also lets pending
            // WaitForSeconds coroutines continue.
            Time.timeScale = 1;

            if (SceneManager.GetActiveScene().name == "MainMenu")
            {
                SoundManager.Instance.Play_MenuMusic();
            }
            else if (SceneManager.GetActiveScene().name.Contains("Level"))
            {
                SoundManager.Instance.Play_GameplayMusic();
            }

        }

    }//KRAJ FUNKCIJE

    public void CMSLoadingStarted()
    {
        try
        {
            using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    // A parameterless notification to the activity; any failure is only logged.
                    obj_Activity.Call("CMSLoadingStarted");
                }
            }

        }
        catch
        {
            Debug.Log("Error Contacting Android!");
        }
    }//KRAJ FUNKCIJE

    public void CMSLoadingHidden()
    {
        try
        {
            using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    obj_Activity.Call("CMSLoadingHidden");
                }
            }

        }
        catch
        {
            Debug.Log("Error Contacting Android!");
        }
    }//KRAJ FUNKCIJE


    public void SetStartInterstitialAvailability(string message)
    {

        // The message must be an integer string; int.Parse throws otherwise and nothing here
        // catches it. For example, "3" sets START_INTERSTITIAL_ID to 3 and the flag to true, while
        // "0" or "-1" only clears the flag.
        if (int.Parse(message) > 0)
        {
            START_INTERSTITIAL_ID = int.Parse(message);
            startInterstitialReady = true;
        }
        else
        {
            startInterstitialReady = false;
        }
    }//KRAJ FUNKCIJE

    public void StartInterstitialBeforeSplashFinished()
    {
        try
        {
            using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    // A parameterless call; unlike ShowStartInterstitial, it passes no ID and does
                    // not use START_INTERSTITIAL_ID.
                    obj_Activity.Call("StartInterstitialBeforeSplashFinished");
                }
            }
        }
        catch
        {
            Debug.Log("Error Contacting Android!");
        }
    }//KRAJ FUNKCIJE

}//KRAJ KLASE
