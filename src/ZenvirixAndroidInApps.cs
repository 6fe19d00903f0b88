/*
 * Connects the game's purchases to the native Android activity. BuyInApp and RestoreInapps call
 * Java methods on UnityPlayer's current activity, and answers arrive as '#'- and '!'-delimited
 * strings passed to the one-string methods. A successful purchase adds to GlobalVariables.coins,
 * saves it with PlayerPrefs, plays a coin animation and updates the shop controls of whichever
 * controller owns the active scene. Price messages overwrite the static price strings, and bought
 * flags in the full price list restore the ad-removal state. Failure paths write into dialog texts
 * that OnLevelFinishedLoading binds after each scene load, so a scene must finish loading before a
 * failure can be shown.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ZenvirixAndroidInApps : MonoBehaviour
{
    //InApp Prices
    public static string coins600Price = "1.99$";
    /// <summary>
    /// The price strings are display text that keeps these defaults until PriceInApp or
    /// PriceForAllInApps overwrites it; the Value ints are the coin amounts added when a purchase
    /// succeeds.
    /// </summary>
    public static int coins600Value = 600;
    public static string coins1500Price = "3.99$";
    public static int coins1500Value = 1500;
    public static string coins2500Price = "5.99$";
    public static int coins2500Value = 2500;
    public static string removeAdsPrice = "1.99$";

    /// <summary>
    /// Set in Awake and by the lazy getter; because the object is kept across scenes, this
    /// reference outlives the scene that created it.
    /// </summary>
    private static ZenvirixAndroidInApps instance;
    public static bool canBuyInApp;
	public GameObject dialogPopup;
	public Text dialogMessage;
	public Text dialogTitle;

    /// <summary>
    /// Falls back to a scene search only while no instance is stored, so callers that run before
    /// Awake still get the component if it exists in the scene.
    /// </summary>
    public static ZenvirixAndroidInApps Instance
    {
        get
        {
            if(instance == null)
            {
                instance = FindObjectOfType(typeof(ZenvirixAndroidInApps)) as ZenvirixAndroidInApps;
            }
            return instance;
        }
    }
    /// <summary>
    /// canBuyInApp starts true on every Awake; if a second copy wakes up later, its Awake
    /// overwrites instance, so the newest copy wins.
    /// </summary>
    void Awake()
    {
        canBuyInApp = true;

		instance = this;
		internetOn = false;
        // Giving the object a fixed name means anything that looks it up or messages it by object
        // name finds it under the same name in every project.
        this.transform.name = "ZenvirixAndroidInApps";           //Zaradi imena za objektot - so ovoj nacin e isklucitelno istoo za site, pa vo slucaj da go koristis
                                                                //exekutirajkdo.na(); bez potreba da go menuvas imeto.
        DontDestroyOnLoad(this.gameObject);
    }

	/// <summary>
	/// Only InternetConnectionOn and Awake write this flag; nothing in this class reads it.
	/// </summary>
	public static bool internetOn;
    /// <summary>
    /// Only the exact string "true" turns the flag on; any other text, including "True" or an empty
    /// string, turns it off.
    /// </summary>
    private void InternetConnectionOn(string message)
    {
        if (message == "true")
        {
			internetOn = true;
            
        }
        else
        {
			internetOn = false;

        }
    }

	/// <summary>
	/// Runs after every scene load because the object persists. Splash and LoadingScene are
	/// skipped; every other scene must contain an active object named PopupDialog with both child
	/// paths, or the Find chain throws before the fields are set.
	/// </summary>
	void OnLevelFinishedLoading(Scene scene,LoadSceneMode mode)
	{
		//Sva logika za povrzuvanje na ulovi
		if(scene.name != "Splash" && scene.name != "LoadingScene"){
			// These references are scene objects that are destroyed on the next load, so they must
			// be fetched again for every scene.
			dialogPopup = GameObject.Find("PopupDialog");
			dialogMessage = dialogPopup.transform.Find ("AnimationHolder/RatePopup/TextHolder/Text").GetComponent<Text>();
			dialogTitle = dialogPopup.transform.Find ("AnimationHolder/RatePopup/Header/TextLevel").GetComponent<Text>();
		}	
	}

	/// <summary>
	/// The object is kept across loads, so this subscription stays in place while the object stays
	/// enabled, and one handler serves all later scenes.
	/// </summary>
	void OnEnable()
	{
		//Tell our 'OnLevelFinishedLoading' function to start listening for a scene change as soon as this script is enabled. 
		SceneManager.sceneLoaded += OnLevelFinishedLoading;
	}
	void OnDisable()
	{
		//Tell our 'OnLevelFinishedLoading' function to stop listening for a scene change as soon as this script is disabled. Remember to always have an unsubscription for every delegate you subscribe to!
		SceneManager.sceneLoaded -= OnLevelFinishedLoading;
	}

    /// <summary>
    /// Expects "name#bought", for example "1#false", which sets canBuyInApp to true. Only the first
    /// field is used, but the message still needs a '#', or reading index 1 throws.
    /// </summary>
    void OnInAppLoad(string fullsg)
    {
        string[] inappData = fullsg.Split('#');
        string name = inappData[0];
        string bought = inappData[1];
        if (name.Equals("1"))
        {
			canBuyInApp = true;
        }

    }

    /// <summary>
    /// Expects "name#status". Status "0" credits the product named in the first field, and any
    /// other status shows the failure dialog. For example, "coins600#0" with 100 coins in hand
    /// leaves 700 coins saved under the "Coins" key. A message without '#' throws when index 1 is
    /// read.
    /// </summary>
    void InAppBought(string message)
    {
        string[] inappData = message.Split('#');
        string name = inappData[0];
        string status = inappData[1];


        // Product names that are not matched fall to the default case, so a successful status for
        // an unknown name changes nothing and shows nothing.
        if (status == "0") //Uspesna kupovina
        {
            switch (name)
            {
                case "coins600":
                    
                    
					// The coin total is saved straight away, before the animation or the event
					// call, so a later exception in those steps does not lose the credit.
					GlobalVariables.coins += coins600Value;
					PlayerPrefs.SetInt("Coins", GlobalVariables.coins);
					PlayerPrefs.Save();
					StartCoroutine(ShowAddCoinsAnimationCoroutine(ZenvirixAndroidInApps.coins600Value));
					GlobalVariables.globalVariables.InappBoughtFlurryEvent(name);
					SoundManager.Instance.Play_AddCoins();

					// The first purchase sets the "AnyInappBought" key once; later purchases skip
					// the write because the in-memory flag is already true.
					if(!GlobalVariables.anyInappBought){
				
						GlobalVariables.anyInappBought = true;
						PlayerPrefs.SetString("AnyInappBought","jeste");
						PlayerPrefs.Save();
						
					}

                    break;
                case "coins1500":
                    

					GlobalVariables.coins += coins1500Value;
					PlayerPrefs.SetInt("Coins", GlobalVariables.coins);
					PlayerPrefs.Save();
					StartCoroutine(ShowAddCoinsAnimationCoroutine(ZenvirixAndroidInApps.coins1500Value));
					GlobalVariables.globalVariables.InappBoughtFlurryEvent(name);
					SoundManager.Instance.Play_AddCoins();

					if(!GlobalVariables.anyInappBought){
						
						GlobalVariables.anyInappBought = true;
						PlayerPrefs.SetString("AnyInappBought","jeste");
						PlayerPrefs.Save();
						
					}
					
                    break;
                case "coins1500ads":

					// The bundle credits the same 1500 coins as the plain pack and also removes
					// ads.
					GlobalVariables.coins += ZenvirixAndroidInApps.coins1500Value;
					PlayerPrefs.SetInt("Coins", GlobalVariables.coins);
					PlayerPrefs.Save();
					StartCoroutine(ShowAddCoinsAnimationCoroutine(ZenvirixAndroidInApps.coins1500Value));
					GlobalVariables.globalVariables.InappBoughtFlurryEvent(name);
					SoundManager.Instance.Play_AddCoins();

                    // The RemoveAds key gets the number 17 and the in-memory flag is set, but
                    // PlayerPrefs.Save is not called in this step; the key reaches disk on a later
                    // Save, such as the one in the first-purchase block.
                    PlayerPrefs.SetInt("RemoveAds", 17);
                    GlobalVariables.removeAdsBought = true;

                    // Shop controls are updated only in the scene named exactly "MainMenu" or in a
                    // scene whose name contains "Level", such as "Level3". In any other scene only
                    // the stored state changes.
                    if (SceneManager.GetActiveScene().name == "MainMenu")
                    {
                        LevelSelectControler.Instance.removeAdsButton.interactable = false;
                        LevelSelectControler.Instance.removeAdsIconGameObject.SetActive(false);
                        LevelSelectControler.Instance.removeAdsBoughtIconGameObject.SetActive(true);
                        LevelSelectControler.Instance.restoreInappsHolder.SetActive(false);
						LevelSelectControler.Instance.coinsPack2PlusRemoveAdsHolder.SetActive(false);
						LevelSelectControler.Instance.coinsPack3PlusRemoveAdsHolder.SetActive(false);
						LevelSelectControler.Instance.coinsPack2Holder.SetActive(true);
						LevelSelectControler.Instance.coinsPack3Holder.SetActive(true);
                    }
                    else if (SceneManager.GetActiveScene().name.Contains("Level"))
                    {
                        // The in-level shop popup is reached through fixed child paths, so
                        // renaming anything under AnimationHolder makes Find return null and this
                        // line throw.
                        LevelControler.Instance.shopPopup.transform.Find("AnimationHolder/BuyRemoveAdsHolder/BuyRemoveAdsBtn").GetComponent<Button>().interactable = false;
                        LevelControler.Instance.shopPopup.transform.Find("AnimationHolder/BuyRemoveAdsHolder/RemoveAdsIcon").gameObject.SetActive(false);
                        LevelControler.Instance.shopPopup.transform.Find("AnimationHolder/BuyRemoveAdsHolder/RemoveAdsIconBought").gameObject.SetActive(true);
                        LevelControler.Instance.shopPopup.transform.Find("AnimationHolder/RestoreInappsHolder").gameObject.SetActive(false);
						LevelControler.Instance.coinsPack2PlusRemoveAdsHolder.SetActive(false);
						LevelControler.Instance.coinsPack3PlusRemoveAdsHolder.SetActive(false);
						LevelControler.Instance.coinsPack2Holder.SetActive(true);
						LevelControler.Instance.coinsPack3Holder.SetActive(true);
                    }
					if(!GlobalVariables.anyInappBought){
						
						GlobalVariables.anyInappBought = true;
						PlayerPrefs.SetString("AnyInappBought","jeste");
						PlayerPrefs.Save();
						
					}
                    break;
                case "coins2500":
                    
					GlobalVariables.coins += ZenvirixAndroidInApps.coins2500Value;
					PlayerPrefs.SetInt("Coins", GlobalVariables.coins);
					PlayerPrefs.Save();
					StartCoroutine(ShowAddCoinsAnimationCoroutine(ZenvirixAndroidInApps.coins2500Value));
					GlobalVariables.globalVariables.InappBoughtFlurryEvent(name);
					SoundManager.Instance.Play_AddCoins();
					GlobalVariables.globalVariables.InappBoughtFlurryEvent(name);
					
					if(!GlobalVariables.anyInappBought){
						
						GlobalVariables.anyInappBought = true;
						PlayerPrefs.SetString("AnyInappBought","jeste");
						PlayerPrefs.Save();
						
					}
					
                    break;


                // Same steps as coins1500ads with the 2500 amount, except that
                // InappBoughtFlurryEvent is also called again after the UI update.
                case "coins2500ads":

					GlobalVariables.coins += ZenvirixAndroidInApps.coins2500Value;
					PlayerPrefs.SetInt("Coins", GlobalVariables.coins);
					PlayerPrefs.Save();
					StartCoroutine(ShowAddCoinsAnimationCoroutine(ZenvirixAndroidInApps.coins2500Value));
					GlobalVariables.globalVariables.InappBoughtFlurryEvent(name);
					SoundManager.Instance.Play_AddCoins();

                    PlayerPrefs.SetInt("RemoveAds", 17);
                    GlobalVariables.removeAdsBought = true;

                    if (SceneManager.GetActiveScene().name == "MainMenu")
                    {
                        LevelSelectControler.Instance.removeAdsButton.interactable = false;
                        LevelSelectControler.Instance.removeAdsIconGameObject.SetActive(false);
                        LevelSelectControler.Instance.removeAdsBoughtIconGameObject.SetActive(true);
                        LevelSelectControler.Instance.restoreInappsHolder.SetActive(false);
						LevelSelectControler.Instance.coinsPack2PlusRemoveAdsHolder.SetActive(false);
						LevelSelectControler.Instance.coinsPack3PlusRemoveAdsHolder.SetActive(false);
						LevelSelectControler.Instance.coinsPack2Holder.SetActive(true);
						LevelSelectControler.Instance.coinsPack3Holder.SetActive(true);
                    }
                    else if (SceneManager.GetActiveScene().name.Contains("Level"))
                    {
                        LevelControler.Instance.shopPopup.transform.Find("AnimationHolder/BuyRemoveAdsHolder/BuyRemoveAdsBtn").GetComponent<Button>().interactable = false;
                        LevelControler.Instance.shopPopup.transform.Find("AnimationHolder/BuyRemoveAdsHolder/RemoveAdsIcon").gameObject.SetActive(false);
                        LevelControler.Instance.shopPopup.transform.Find("AnimationHolder/BuyRemoveAdsHolder/RemoveAdsIconBought").gameObject.SetActive(true);
                        LevelControler.Instance.shopPopup.transform.Find("AnimationHolder/RestoreInappsHolder").gameObject.SetActive(false);
						LevelControler.Instance.coinsPack2PlusRemoveAdsHolder.SetActive(false);
						LevelControler.Instance.coinsPack3PlusRemoveAdsHolder.SetActive(false);
						LevelControler.Instance.coinsPack2Holder.SetActive(true);
						LevelControler.Instance.coinsPack3Holder.SetActive(true);
                    }
					GlobalVariables.globalVariables.InappBoughtFlurryEvent(name);

					if(!GlobalVariables.anyInappBought){
						
						GlobalVariables.anyInappBought = true;
						PlayerPrefs.SetString("AnyInappBought","jeste");
						PlayerPrefs.Save();
						
					}
                    break;
                // Removing ads adds no coins and starts no animation; only the ad flag, the shop
                // controls and the first-purchase flag change.
                case "remove_ads":
                    PlayerPrefs.SetInt("RemoveAds", 17);
                    GlobalVariables.removeAdsBought = true;

                    if (SceneManager.GetActiveScene().name == "MainMenu")
                    {
                        LevelSelectControler.Instance.removeAdsButton.interactable = false;
                        LevelSelectControler.Instance.removeAdsIconGameObject.SetActive(false);
                        LevelSelectControler.Instance.removeAdsBoughtIconGameObject.SetActive(true);
                        LevelSelectControler.Instance.restoreInappsHolder.SetActive(false);
						LevelSelectControler.Instance.coinsPack2PlusRemoveAdsHolder.SetActive(false);
						LevelSelectControler.Instance.coinsPack3PlusRemoveAdsHolder.SetActive(false);
						LevelSelectControler.Instance.coinsPack2Holder.SetActive(true);
						LevelSelectControler.Instance.coinsPack3Holder.SetActive(true);
                    }
                    else if (SceneManager.GetActiveScene().name.Contains("Level"))
                    {
                        LevelControler.Instance.shopPopup.transform.Find("AnimationHolder/BuyRemoveAdsHolder/BuyRemoveAdsBtn").GetComponent<Button>().interactable = false;
                        LevelControler.Instance.shopPopup.transform.Find("AnimationHolder/BuyRemoveAdsHolder/RemoveAdsIcon").gameObject.SetActive(false);
                        LevelControler.Instance.shopPopup.transform.Find("AnimationHolder/BuyRemoveAdsHolder/RemoveAdsIconBought").gameObject.SetActive(true);
                        LevelControler.Instance.shopPopup.transform.Find("AnimationHolder/RestoreInappsHolder").gameObject.SetActive(false);
						LevelControler.Instance.coinsPack2PlusRemoveAdsHolder.SetActive(false);
						LevelControler.Instance.coinsPack3PlusRemoveAdsHolder.SetActive(false);
						LevelControler.Instance.coinsPack2Holder.SetActive(true);
						LevelControler.Instance.coinsPack3Holder.SetActive(true);
                    }
					GlobalVariables.globalVariables.InappBoughtFlurryEvent(name);

					if(!GlobalVariables.anyInappBought){
						
						GlobalVariables.anyInappBought = true;
						PlayerPrefs.SetString("AnyInappBought","jeste");
						PlayerPrefs.Save();
						
					}
                    break;
                default:
                    break;
            }



        }
        else
        {
			// Status "-1" is the connection case that BuyInApp's catch block produces; "1" and
			// every other non-zero status show the same cancel text.
			switch(status){
			case "-1":
				dialogTitle.text = "Connection problem!";
				dialogMessage.text = "No internet, please connect to internet and try again!";
				break;
			case "1":
				dialogTitle.text = "Purchase canceled!";
				dialogMessage.text = "Your purchase has been canceled!";
				break;
			default:               
				dialogTitle.text = "Purchase canceled!";
				dialogMessage.text = "Your purchase has been canceled!";
				break;
			}
			// Uses the dialog texts bound by OnLevelFinishedLoading. In Splash or LoadingScene
			// those fields still point to objects from an earlier scene or are unset, and the
			// scene must have a "Canvas" object with a MenuManager.
			GameObject.Find("Canvas").GetComponent<MenuManager> ().ShowPopUpMenu(dialogPopup);
        }

    }

    /// <summary>
    /// Shows "+" and the amount, for example "+1500", on a holder object for 2.5 seconds and then
    /// hides it. It also plays the add-coins sound, which the caller has already played.
    /// </summary>
    IEnumerator ShowAddCoinsAnimationCoroutine(int coinsValue)
    {
        GameObject coinsAnimationHolder;
		// The holder is chosen by build index: index 1 uses the path under Shop, and every other
		// index uses the path under ScenePrefab/Canvas.
		if(Application.loadedLevel == 1){//Samo ako e MainMenu ke ne e null
			coinsAnimationHolder = GameObject.Find("Shop/AnimationHolder/+CoinsHolder");
		}else{
			coinsAnimationHolder = GameObject.Find("ScenePrefab/Canvas/+CoinsHolder");
		}


       
        coinsAnimationHolder.SetActive(true);
        // The menu coin label is refreshed only at build index 1; in other scenes the new total
        // appears only when something else redraws it.
        coinsAnimationHolder.transform.Find("AnimationHolder/TextNumber").GetComponent<Text>().text = "+" + coinsValue.ToString();
		if(Application.loadedLevel == 1)
        LevelSelectControler.Instance.coinsNumber.text = GlobalVariables.coins.ToString();

        
        SoundManager.Instance.Play_AddCoins();
        // Holding the coroutine here keeps the holder visible. If the scene unloads before the
        // wait ends, this object survives but the holder does not, so the last line works on a
        // destroyed object.
        yield return new WaitForSeconds(2.5f);
        coinsAnimationHolder.SetActive(false);
    }

    /// <summary>
    /// Expects segments joined by '!', each "name#price#bought". For example,
    /// "coins600#0.99#false!remove_ads#1.99#true" sets coins600Price to "0.99", sets removeAdsPrice
    /// to "1.99" and restores ad removal. Every segment, including an empty one left by a trailing
    /// '!', must have three fields, or the indexing throws.
    /// </summary>
    void PriceForAllInApps(string fullmsg)
    {
        string[] fullmessage = fullmsg.Split('!');
        for (int i = 0; i<fullmessage.Length; i++)
        {
            string[] inapps = fullmessage[i].Split('#');
            string inAppName = inapps[0];
            string inAppPrice = inapps[1];
            string inAppBought = inapps[2];

            switch (inAppName)
            {
                case "coins600":
                    ZenvirixAndroidInApps.coins600Price = inAppPrice;
                    break;
                case "coins1500":
                    ZenvirixAndroidInApps.coins1500Price = inAppPrice;
                    break;
                // The ads bundles write the same price fields as the plain packs, so whichever
                // segment comes later in the message sets the shown price.
                case "coins1500ads":
                    ZenvirixAndroidInApps.coins1500Price = inAppPrice;
                    // A bought bundle restores only ad removal. Coins are not added again, so
                    // restoring cannot credit coins twice.
                    if (inAppBought == "true")
                    {
                        PlayerPrefs.SetInt("RemoveAds", 17);
                        GlobalVariables.removeAdsBought = true;


						if(!GlobalVariables.anyInappBought){
							
							GlobalVariables.anyInappBought = true;
							PlayerPrefs.SetString("AnyInappBought","jeste");
							PlayerPrefs.Save();
							
						}
                    }
                      
                    break;
                case "coins2500":
                    ZenvirixAndroidInApps.coins2500Price = inAppPrice;
                    break;
                case "coins2500ads":
                    ZenvirixAndroidInApps.coins2500Price = inAppPrice;
                    if (inAppBought == "true")
                    {
                        PlayerPrefs.SetInt("RemoveAds", 17);
                        GlobalVariables.removeAdsBought = true;


						if(!GlobalVariables.anyInappBought){
							
							GlobalVariables.anyInappBought = true;
							PlayerPrefs.SetString("AnyInappBought","jeste");
							PlayerPrefs.Save();
							
						}
                    }
                    break;
                case "remove_ads":
                    ZenvirixAndroidInApps.removeAdsPrice = inAppPrice;
                    if (inAppBought == "true")
                    {
                        PlayerPrefs.SetInt("RemoveAds", 17);
                        GlobalVariables.removeAdsBought = true;

						if(!GlobalVariables.anyInappBought){
							
							GlobalVariables.anyInappBought = true;
							PlayerPrefs.SetString("AnyInappBought","jeste");
							PlayerPrefs.Save();
							
						}
                    }
                    break;
                default:
                    
                    break;
            }

        }
    }


    /// <summary>
    /// Shows the not-available title and message through the Canvas MenuManager, a different popup
    /// path from the dialogPopup used by BuyInApp.
    /// </summary>
    private void CantBuyPopUp()
    {
        GameObject.Find("Canvas").GetComponent<MenuManager>().ShowPopUpDialogTitleText("InApp Currently Not Available");
        GameObject.Find("Canvas").GetComponent<MenuManager>().ShowPopUpDialogCustomMessageText("This InApp purchase is not available at this moment. Thank you for understanding.");

    }

	/// <summary>
	/// If canBuyInApp is true, BuyInApp passes the product ID to the Java activity method
	/// "BuyInApp"; otherwise it shows the service-unavailable dialog. The result is not returned
	/// here; it comes back later as a message for InAppBought.
	/// </summary>
	public void BuyInApp(string ID){
		
		if(canBuyInApp){
			try
			{
				// The using blocks release both Java references once the call returns, whether or
				// not it throws.
				using (AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					
					using (AndroidJavaObject obj_Activity = javaClass.GetStatic<AndroidJavaObject>("currentActivity"))
					{
						obj_Activity.Call("BuyInApp",ID.ToString());
						
					}
				}
			}
			catch
			{
                // Any exception from the Java side becomes a "-1" status, so the user sees the
                // connection-problem dialog through the same path the store reply would take.
                InAppBought(ID + "#-1"); //Zaradi neodkogo ne mozam da zovnam metod od android.
				Debug.Log("Error Contacting Android - BuyInApp! " + ID);
			}
		}
		else{
			// Writes into the scene-bound dialog texts, so this branch needs
			// OnLevelFinishedLoading to have run for the current scene.
			dialogMessage.text = "Service unavailable, please try again later!";
			dialogTitle.text = "Connection error!";
			GameObject.Find ("Canvas").GetComponent<MenuManager> ().ShowPopUpMenu(dialogPopup);
			Debug.Log ("Can't buy in-app! " + ID);
		}
	}



    /// <summary>
    /// Turns on all five coin-pack buttons of the menu controller; each button is checked on its
    /// own, so a missing or destroyed one is skipped. LevelSelectControler.Instance must exist, or
    /// the first check throws.
    /// </summary>
    public void EnableInappClicks(string messages)
    {
        if (LevelSelectControler.Instance.coins600Button != null)
        {
            LevelSelectControler.Instance.coins600Button.interactable = true;
        }
        if (LevelSelectControler.Instance.coins1500Button != null)
        {
            LevelSelectControler.Instance.coins1500Button.interactable = true;
        }
        if (LevelSelectControler.Instance.coins2500Button != null)
        {
            LevelSelectControler.Instance.coins2500Button.interactable = true;
        }
        if (LevelSelectControler.Instance.coins1500RAButton != null)
        {
            LevelSelectControler.Instance.coins1500RAButton.interactable = true;
        }
        if (LevelSelectControler.Instance.coins2500RAButton != null)
        {
            LevelSelectControler.Instance.coins2500RAButton.interactable = true;
        }

    }

    /// <summary>
    /// Mirror of EnableInappClicks: it turns off the same five buttons under the same null checks
    /// and needs the menu controller in the same way.
    /// </summary>
    public void DisableInappClicks()
    {
        if (LevelSelectControler.Instance.coins600Button != null)
        {
            LevelSelectControler.Instance.coins600Button.interactable = false;
        }
        if (LevelSelectControler.Instance.coins1500Button != null)
        {
            LevelSelectControler.Instance.coins1500Button.interactable = false;
        }
        if (LevelSelectControler.Instance.coins2500Button != null)
        {
            LevelSelectControler.Instance.coins2500Button.interactable = false;
        }
        if (LevelSelectControler.Instance.coins1500RAButton != null)
        {
            LevelSelectControler.Instance.coins1500RAButton.interactable = false;
        }
        if (LevelSelectControler.Instance.coins2500RAButton != null)
        {
            LevelSelectControler.Instance.coins2500RAButton.interactable = false;
        }

    }

    /// <summary>
    /// Expects "name#price", for example "coins2500#4.99", which sets coins2500Price to "4.99".
    /// Only four names are matched; other names, including the ads bundles, change nothing.
    /// </summary>
    void PriceInApp(string message)
    {
        string[] inappData = message.Split('#');
        string name = inappData[0];
        string price = inappData[1];

        switch (name)
        {
            case "coins600":
                coins600Price = price;
                break;
            case "coins1500":
                coins1500Price = price;
                break;
            case "coins2500":
                coins2500Price = price;
                break;
            case "remove_ads":
                removeAdsPrice = price;
                break;
        }
        
    }


    /// <summary>
    /// Asks the Java activity to start a restore; this method returns nothing and changes no state
    /// by itself.
    /// </summary>
    public void RestoreInapps()
    {
        // The store answers with PriceForAllInApps, whose bought flags restore what was bought.
        try
        {
            using (AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject obj_Activity = javaClass.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    obj_Activity.Call("RestoreInapps");
                }
            }
        }
        catch
        {
            // Unlike BuyInApp, a failed restore is only logged; no dialog is shown and no state
            // changes.
            Debug.Log("Error Contacting Android - RestoreInapps!");
        }
    }
}
