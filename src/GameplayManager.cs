using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;

public partial class GameplayManager : MonoBehaviour
{
    #region Gameplay Manager variables
    [HideInInspector]
    public int gameMode;
    [HideInInspector]
    public int numberOfOfferedObjectsForSearching;
    [HideInInspector]
    public bool gamePaused;

    [HideInInspector]
    public RaycastHit2D rayHit;

    #region REGULAR GAME MODE PROPERTIES
    [HideInInspector]
    public int hiddenObjectsNumber; //variable, on how many objects should the player find
    [HideInInspector]
    public GameObject hiddenObjectsHolder; //is the main holder object, defined on start - used for easier access, nomatter where the game is. When are we going to use it. For example to add script to the object
    [HideInInspector]
    public List<ObjectProperties> remainingHiddenObjectsList; //list with the objects that are defined, but not yet found

    [HideInInspector]
    public List<ObjectProperties> currentHiddenObjects;

    [HideInInspector]
    public int numberOfHits;
    #endregion

    #region TIME ATTACK GAME MODE PROPERTIES
    [HideInInspector]
    public int basicPointsValue; //basic points value for each successful click reward
    [HideInInspector]
    int currentBonusPointsMultiplier;
    [HideInInspector]
    public int maxBonusPointsMultiplier; //max value multiply succesfull hit betuse for time attack timer game mode; * 100 for bonus points
    [HideInInspector]
    public int score;
    [HideInInspector]
    public int bonusTime; //how bonus time are collected per successfull click in time attack time game mode
    [HideInInspector]
    public float bonusTimerStartTime;
    [HideInInspector]
    public float bonusTimeLeftWhenPaused; //the bonus time that is left when the game stops
    public int clicksTimeoutMaxClicks;
    [HideInInspector]
    public int clicksTimeoutCounter;
    [HideInInspector]
    public float clicksTimeoutStartTime;
    public float clicksTimeoutTime;
    public float pauseCounterTime;
    #endregion

    #region HINT CONTROLER
    [HideInInspector]
    public float hintCountDownTime; //for how much time the background switched between image and hmmm
    [HideInInspector]
    public float firstUnsuccessfullClickTime; //this should be reseted everytime player taps on active objects(or inactive(red marked))
    public int hintedObjectIndex; //var for current hinted object, so when the timers expired hint the object only once and not continiously 
    [HideInInspector]
    public ObjectProperties hintedGameObject; //var for current hinted object, so when the timers expired hint the object only once and not continiously 
    #endregion

    #region TIME ATTACK MODE PROPERTIES
    [HideInInspector]
    public float timeAttackModeTime;
    #endregion
    public MenuManager menuManager; //this is originaly peicesOfObjectsPanel
    public Sprite transparentSprite;
    public bool isMovingZoomedImage; //this var should be defined when the image is moved - so the quickcast on it stops
    public bool isZooming; //this var should be defined when the image is zooming - so the quickcast on it stops
    public bool isZoomedIn; //this var should be defined when the image is isZoomedIn - so the quickcast on it stops
    public string[] difficultiesByLevels;

    public float stepSpeed;

    [HideInInspector]
    public int coinsCollected;

    public List<AudioSource> ambientAndIdleSounds;

    public static bool gameStarted;
    public GameObject tutorialPrefab;
    public Transform tutorialObject;
    #endregion

    public static GameplayManager gameplayManager;

    public static bool isTap;

    public GameObject flashLightHolder;
    public GameObject findTheDifferenceCamera;
    public float halfScreenWidth;

    public GameObject objectPrefab;
    public RuntimeAnimatorController defaultObjectAnimatorController;
    public GameObject cardGamePanelHolder;
    public GameObject textureRenderCamera;

    private string[] listOfGameplays;

    public int starFillPrice;

    [HideInInspector]
    public bool hintReady;
    [HideInInspector]
    public int hintValue;
    [HideInInspector]
    public float hintFillStartTime;
    [HideInInspector]
    public float hintTimeLeftWhenPaused;
    [HideInInspector]
    public bool toLevelFinishedPanel;
    
    void Awake()
    {
        // Scene content comes from the loaded asset bundle when the location index is at or above
        // the bundle threshold, and from Resources otherwise. Index 0 also takes this branch but
        // instantiates nothing here.
        if (GlobalVariables.locationIndex >= AssetBundleManager.minNumberForAssetBundles || GlobalVariables.locationIndex == 0)
        {
            if (GlobalVariables.locationIndex != 0)
            {
                GameObject sceneHolderPrefab = AssetBundleManager.Instance.loadedAssetBundle.LoadAsset("SceneHolder.prefab") as GameObject;
                GameObject sceneHolder = Instantiate(sceneHolderPrefab);
                // The instance is renamed so that lookups by the path "SceneHolder/..." find it
                // instead of the "(Clone)" name Unity gives it.
                sceneHolder.name = "SceneHolder";
                // A flip value of 1 for the selected world and level mirrors the whole scene
                // horizontally. Any other value leaves it unmirrored.
                if (GlobalVariables.levelFlipes[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == 1)
                {
                    sceneHolder.transform.localScale = new Vector3(-1, 1, 1);
                }
            }
        }
        else
        {
            // The Resources path is built from the location index, e.g. index 3 loads
            // "Level3/SceneHolder".
            GameObject sceneHolder = Instantiate(Resources.Load("Level" + GlobalVariables.locationIndex + "/SceneHolder")) as GameObject;
            sceneHolder.name = "SceneHolder";
            if (GlobalVariables.levelFlipes[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == 1)
            {
                sceneHolder.transform.localScale = new Vector3(-1, 1, 1);
            }
        }

        // The coroutine is started by name, so renaming the method breaks it silently. Its first
        // frame runs now, before the rest of Awake.
        StartCoroutine("ShowLoadingAndReadyGoAnimations");        
        #region SETTING SOUND ICONS ON OFF
        if (SoundManager.soundOn == 0)
        {
            LevelControler.Instance.soundOffIcon.SetActive(true);
        }
        if (SoundManager.musicOn == 0)
        {
            LevelControler.Instance.musicOffIcon.SetActive(true);
        }
        #endregion

        listOfGameplays = new string[]
        {
            "Classic",
            "Time attack",
            "Picture Search",
            "Silhouettes",
            "Scrambled Words",
            "Night Mode",
            "Picture Parts",
            "Find The Difference",
            "Mosaic",
            "Memory Game",
            "Story"
        };

        // This is static, so it is reset on every level load. A value from a previous level would
        // otherwise carry over.
        gameStarted = false;

        isTap = false;
        // This runs after the scene holder is created above, since Find only sees active objects
        // already in the scene. With no holder it returns null and this line throws.
        GameObject.Find("SceneHolder/BackgroundHolder/BackgroundImage").transform.position = new Vector3(0, 0, 10);

        // This is half the visible world width of the orthographic camera. For example, size 5 on
        // a 1920x1080 screen gives 5 * 1920 / 1080, about 8.89 units. Integer width and height are
        // multiplied by a float first, so the ratio is not truncated.
        halfScreenWidth = Camera.main.orthographicSize * Screen.width / Screen.height;
        // The hint button lives on the level controller and keeps its listeners. Clearing them
        // before adding stops repeated loads from stacking several HintButtonPressed calls per
        // click.
        LevelControler.Instance.hintButton.onClick.RemoveAllListeners();
        LevelControler.Instance.hintButton.onClick.AddListener(HintButtonPressed);

        // -1 marks that no star fill price has been set yet.
        starFillPrice = -1;

        SetTextsTranslations();        
        //initialize hint variables
        if (GlobalVariables.isAmazon)
        {
            // On this platform the hint starts ready with a full button and a zero hint value. The
            // other branch only shows a full, enabled button and leaves hintReady and hintValue
            // untouched.
            hintReady = true;
            LevelControler.Instance.hintButtonIcon.color = Color.white;
            LevelControler.Instance.hintButtonBackground.fillAmount = 1;
            LevelControler.Instance.hintButtonAnimator.GetComponent<Button>().enabled = true;
            hintValue = 0;
        }
        else
        {
            LevelControler.Instance.hintButtonIcon.color = Color.white;
            LevelControler.Instance.hintButtonBackground.fillAmount = 1;
            LevelControler.Instance.hintButton.enabled = true;
        }

        LevelControler.Instance.coins600PriceText.text = ZenvirixAndroidInApps.coins600Price;
        LevelControler.Instance.coins1500PriceText.text = ZenvirixAndroidInApps.coins1500Price;
        LevelControler.Instance.coins2500PriceText.text = ZenvirixAndroidInApps.coins2500Price;

        // The coin-plus-remove-ads packs reuse the plain pack prices and, below, the amounts at
        // indexes 1 and 2.
        LevelControler.Instance.coins1500RAPriceText.text = ZenvirixAndroidInApps.coins1500Price;
        LevelControler.Instance.coins2500RAPriceText.text = ZenvirixAndroidInApps.coins2500Price;


        // The amounts need coinsInappValues to hold at least three entries, in the order 600,
        // 1500, 2500 packs.
        LevelControler.Instance.coins600AmountText.text = GlobalVariables.coinsInappValues[0].ToString();
        LevelControler.Instance.coins1500AmountText.text = GlobalVariables.coinsInappValues[1].ToString();
        LevelControler.Instance.coins2500AmountText.text = GlobalVariables.coinsInappValues[2].ToString();

        LevelControler.Instance.coins1500RAAmountText.text = GlobalVariables.coinsInappValues[1].ToString();
        LevelControler.Instance.coins2500RAAmountText.text = GlobalVariables.coinsInappValues[2].ToString();


        LevelControler.Instance.removeAdsPriceText.text = ZenvirixAndroidInApps.removeAdsPrice;

        // Once ads are removed, the remove-ads combos and restore option are hidden and the plain
        // packs 2 and 3 are shown in their place.
        if (GlobalVariables.removeAdsBought)
        {
            LevelControler.Instance.removeAdsButton.interactable = false;
            LevelControler.Instance.removeAdsIcon.SetActive(false);
            LevelControler.Instance.removeAdsBoughtIcon.SetActive(true);

            LevelControler.Instance.restoreInappsHolder.SetActive(false);
            LevelControler.Instance.coinsPack2PlusRemoveAdsHolder.SetActive(false);
            LevelControler.Instance.coinsPack3PlusRemoveAdsHolder.SetActive(false);
            LevelControler.Instance.coinsPack2Holder.SetActive(true);
            LevelControler.Instance.coinsPack3Holder.SetActive(true);
        }

        toLevelFinishedPanel = false;
        
        SoundManager.Instance.Play_GameplayMusic();
    }


    IEnumerator ShowLoadingAndReadyGoAnimations()
    {
        LevelControler.Instance.loadingHolder.SetActive(true);
        // Game mode 10 uses the "Main" variant of the departing transition. The clip is restarted
        // from time 0 on layer 0.
        if (GlobalVariables.gameMode != (int)GameMode.STORY)
        {
            LevelControler.Instance.loadingHolder.transform.GetChild(0).GetComponent<Animator>().Play("LoadingTransitionDeparting", 0, 0);
        }
        else
        {
            LevelControler.Instance.loadingHolder.transform.GetChild(0).GetComponent<Animator>().Play("LoadingTransitionDepartingMain", 0, 0);
        }
        // The 2.9 second wait is tied to the transition's length. Gameplay starts only after the
        // loading holder is hidden.
        yield return new WaitForSeconds(2.9f);
        LevelControler.Instance.loadingHolder.SetActive(false);
        StartGame();
    }
}
