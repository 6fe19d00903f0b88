/*
 * Sets up one round of play when the scene starts, driven by the mode stored in GlobalVariables.
 * It copies the round settings into fields, finds the holder of searchable objects, and, through a
 * switch on the mode, shows a first-time tutorial and destroys the cameras, panels and canvases
 * that mode does not use. It then collects ambient and idle sound sources and chooses which
 * objects must be found, using different pools for different modes. Next it moves a random subset
 * into currentHiddenObjects and creates a list entry for each one. For the mosaic, memory and
 * story modes it chooses no objects here.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public partial class GameplayManager : MonoBehaviour {

    void Start ()
    {
        // Every later branch tests this cached copy or GlobalVariables.gameMode directly; both
        // hold the same value for the rest of Start.
        gameMode = GlobalVariables.gameMode;
        hiddenObjectsNumber = GetNumberOfHiddenObjects ();
        numberOfOfferedObjectsForSearching = GlobalVariables.numberOfOfferedObjectsForSearching;
        hintCountDownTime = GlobalVariables.hintCountDownTime;
        timeAttackModeTime = GlobalVariables.timeAttackModeTime;
        basicPointsValue = GlobalVariables.basicPointsValue;
        maxBonusPointsMultiplier = GlobalVariables.maxBonusMultiplier;
        bonusTime = GlobalVariables.bonusTime;
        // The zoom and drag flags start false, so a round never begins zoomed in or mid-drag.
        coinsCollected = 0;
        isMovingZoomedImage = false;
        isZooming = false;
        isZoomedIn = false;

        // In scene-parts mode the searchable objects are image tiles built below inside a UI
        // panel, so the holder comes from the canvas instead of the scene. Every other mode uses
        // the scene's ObjectsHolder.
        if (gameMode != (int)GameMode.SCENEPARTS)
        {
            hiddenObjectsHolder = GameObject.Find("SceneHolder/ObjectsHolder");
        }
        else
        {
            hiddenObjectsHolder = GameObject.Find("ScenePrefab/Canvas/GameplayPanel/ScenePartsHolder");
        }

        // Screens wider than 2:1 get a fixed orthographic size. Other aspect ratios keep the size
        // the camera already has.
        if(Camera.main.aspect > 2)
        {
            Camera.main.orthographicSize = 4.98f;
        }

        // Each case destroys the objects that belong to other modes and keeps its own. Flashlight
        // keeps flashLightHolder, find-the-difference keeps its second camera and frame, scene
        // parts and mosaic keep textureRenderCamera, mosaic keeps its panel, memory keeps the card
        // panel and memory interface, and story keeps storyCanvas. Destroy is deferred to the end
        // of the frame, so objects passed to it stay usable for the rest of Start.
        switch(gameMode)
        {
            case (int)GameMode.REGULAR:
                // The tutorial is shown only until the per-mode completion flag is set. That flag
                // is read here, not written.
                if(!GlobalVariables.tutorialCompletedRegular)
                {
                    tutorialObject = Instantiate (tutorialPrefab).transform;
                    tutorialObject.name = tutorialPrefab.name;
                    // SetParent keeps the world transform by default, so the local scale is reset
                    // to one below. The zero offsets make the rect's edges sit exactly on its
                    // anchors inside the menu.
                    tutorialObject.SetParent (menuManager.transform);
                    RectTransform tutorialRectTransform = tutorialObject.GetComponent<RectTransform> ();
                    tutorialRectTransform.offsetMin = Vector2.zero;
                    tutorialRectTransform.offsetMax = Vector2.zero;
                    tutorialObject.localScale = Vector3.one;
                }
                // Every mode except story turns off the main camera's Animator.
                Camera.main.GetComponent<Animator> ().enabled = false;
                Destroy (flashLightHolder);
                Destroy (findTheDifferenceCamera);
                Destroy (LevelControler.Instance.findTheDifferenceFrameHolder);
                Destroy (LevelControler.Instance.mosaicGamePanelHolder.transform.parent.gameObject);
                Destroy (cardGamePanelHolder);
                Destroy (LevelControler.Instance.memoryGameInterfaceHolder);
                Destroy (textureRenderCamera);
                Destroy (LevelControler.Instance.storyCanvas);
                break;
            case (int)GameMode.TIMEATTACK:
                if(!GlobalVariables.tutorialCompletedTimeAttack)
                {
                    tutorialObject = Instantiate (tutorialPrefab).transform;
                    tutorialObject.name = tutorialPrefab.name;
                    tutorialObject.SetParent (menuManager.transform);
                    RectTransform tutorialRectTransform = tutorialObject.GetComponent<RectTransform> ();
                    tutorialRectTransform.offsetMin = Vector2.zero;
                    tutorialRectTransform.offsetMax = Vector2.zero;
                    tutorialObject.localScale = Vector3.one;
                }
                Camera.main.GetComponent<Animator> ().enabled = false;
                Destroy (flashLightHolder);
                Destroy (findTheDifferenceCamera);
                Destroy (LevelControler.Instance.findTheDifferenceFrameHolder);
                // The cast binds to timeAttackModeTime before the division, so the minutes come
                // from integer division. For example, 150 gives 2 minutes and 30 seconds.
                LevelControler.Instance.timeAttackTimerHolder.minutes = (int) timeAttackModeTime / 60;
                LevelControler.Instance.timeAttackTimerHolder.seconds = timeAttackModeTime % 60;
                Destroy (LevelControler.Instance.mosaicGamePanelHolder.transform.parent.gameObject);
                Destroy (cardGamePanelHolder);
                Destroy (LevelControler.Instance.memoryGameInterfaceHolder);
                Destroy (textureRenderCamera);
                Destroy (LevelControler.Instance.storyCanvas);
                break;
            case (int)GameMode.PICTURES:
                if(!GlobalVariables.tutorialCompletedPictures)
                {
                    tutorialObject = Instantiate (tutorialPrefab).transform;
                    tutorialObject.name = tutorialPrefab.name;
                    tutorialObject.SetParent (menuManager.transform);
                    RectTransform tutorialRectTransform = tutorialObject.GetComponent<RectTransform> ();
                    tutorialRectTransform.offsetMin = Vector2.zero;
                    tutorialRectTransform.offsetMax = Vector2.zero;
                    tutorialObject.localScale = Vector3.one;
                }
                Camera.main.GetComponent<Animator> ().enabled = false;
                Destroy (flashLightHolder);
                Destroy (findTheDifferenceCamera);
                Destroy (LevelControler.Instance.findTheDifferenceFrameHolder);
                Destroy (LevelControler.Instance.mosaicGamePanelHolder.transform.parent.gameObject);
                Destroy (cardGamePanelHolder);
                Destroy (LevelControler.Instance.memoryGameInterfaceHolder);
                Destroy (textureRenderCamera);
                Destroy (LevelControler.Instance.storyCanvas);
                break;
            case (int)GameMode.SILHOUETTES:
                if(!GlobalVariables.tutorialCompletedSilhouettes)
                {
                    tutorialObject = Instantiate (tutorialPrefab).transform;
                    tutorialObject.name = tutorialPrefab.name;
                    tutorialObject.SetParent (menuManager.transform);
                    RectTransform tutorialRectTransform = tutorialObject.GetComponent<RectTransform> ();
                    tutorialRectTransform.offsetMin = Vector2.zero;
                    tutorialRectTransform.offsetMax = Vector2.zero;
                    tutorialObject.localScale = Vector3.one;
                }
                Camera.main.GetComponent<Animator> ().enabled = false;
                Destroy (flashLightHolder);
                Destroy (findTheDifferenceCamera);
                Destroy (LevelControler.Instance.findTheDifferenceFrameHolder);
                Destroy (LevelControler.Instance.mosaicGamePanelHolder.transform.parent.gameObject);
                Destroy (cardGamePanelHolder);
                Destroy (LevelControler.Instance.memoryGameInterfaceHolder);
                Destroy (textureRenderCamera);
                Destroy (LevelControler.Instance.storyCanvas);
                break;
            case (int)GameMode.ANAGRAM:
                if(!GlobalVariables.tutorialCompletedAnagram)
                {
                    tutorialObject = Instantiate (tutorialPrefab).transform;
                    tutorialObject.name = tutorialPrefab.name;
                    tutorialObject.SetParent (menuManager.transform);
                    RectTransform tutorialRectTransform = tutorialObject.GetComponent<RectTransform> ();
                    tutorialRectTransform.offsetMin = Vector2.zero;
                    tutorialRectTransform.offsetMax = Vector2.zero;
                    tutorialObject.localScale = Vector3.one;
                }
                Camera.main.GetComponent<Animator> ().enabled = false;
                Destroy (flashLightHolder);
                Destroy (findTheDifferenceCamera);
                Destroy (LevelControler.Instance.findTheDifferenceFrameHolder);
                Destroy (LevelControler.Instance.mosaicGamePanelHolder.transform.parent.gameObject);
                Destroy (cardGamePanelHolder);
                Destroy (LevelControler.Instance.memoryGameInterfaceHolder);
                Destroy (textureRenderCamera);
                Destroy (LevelControler.Instance.storyCanvas);
                break;
            case (int)GameMode.FLASHLIGHT:
                if(!GlobalVariables.tutorialCompletedFlashlight)
                {
                    tutorialObject = Instantiate (tutorialPrefab).transform;
                    tutorialObject.name = tutorialPrefab.name;
                    tutorialObject.SetParent (menuManager.transform);
                    RectTransform tutorialRectTransform = tutorialObject.GetComponent<RectTransform> ();
                    tutorialRectTransform.offsetMin = Vector2.zero;
                    tutorialRectTransform.offsetMax = Vector2.zero;
                    tutorialObject.localScale = Vector3.one;
                }
                Camera.main.GetComponent<Animator> ().enabled = false;
                Destroy (findTheDifferenceCamera);
                Destroy (LevelControler.Instance.findTheDifferenceFrameHolder);
                Destroy (LevelControler.Instance.mosaicGamePanelHolder.transform.parent.gameObject);
                Destroy (cardGamePanelHolder);
                Destroy (LevelControler.Instance.memoryGameInterfaceHolder);
                Destroy (textureRenderCamera);
                Destroy (LevelControler.Instance.storyCanvas);
                break;
            case (int)GameMode.SCENEPARTS:
                if(!GlobalVariables.tutorialCompletedSceneParts)
                {
                    tutorialObject = Instantiate (tutorialPrefab).transform;
                    tutorialObject.name = tutorialPrefab.name;
                    tutorialObject.SetParent (menuManager.transform);
                    RectTransform tutorialRectTransform = tutorialObject.GetComponent<RectTransform> ();
                    tutorialRectTransform.offsetMin = Vector2.zero;
                    tutorialRectTransform.offsetMax = Vector2.zero;
                    tutorialObject.localScale = Vector3.one;
                }

                Camera.main.GetComponent<Animator> ().enabled = false;
                Destroy (flashLightHolder);
                Destroy (findTheDifferenceCamera);
                Destroy (LevelControler.Instance.findTheDifferenceFrameHolder);

                // Clean up the pre-existing stuff.
                Destroy (GameObject.Find ("SceneHolder/ObjectsHolder").gameObject);
                Destroy (Camera.main.GetComponent<CameraZoom> ());

                // Estimated height and width ratios for an image tile.
                float imageHeightRatio = 0.428f;
                float imageWidthRatio = 0.07704f;

                // Creates hiddenObjectsNumber tiles, named Part1, Part2 and so on. Each tile shows
                // a random window of the texture rendered by textureRenderCamera. These tiles
                // become the children that the selection code further down draws from.
                for(int i = 0; i < hiddenObjectsNumber; i++)
                {
                    GameObject newObject = Instantiate (LevelControler.Instance.scenePartPrefab, Vector3.zero, Quaternion.identity);
                    // Assigning parent keeps world position, so the local scale and position are
                    // reset right after.
                    newObject.transform.parent = hiddenObjectsHolder.transform;
                    newObject.transform.localScale = Vector3.one;
                    newObject.transform.localPosition = Vector3.zero;

                    // The ObjectProperties added here lets the tile pass through the same lists
                    // and name matching as a scene object.
                    newObject.AddComponent<ObjectProperties>();
                    newObject.GetComponent<ObjectProperties>().objectName = "Part" + (i + 1).ToString();
                    newObject.name = "Part" + (i + 1).ToString();
                    newObject.GetComponent<ObjectProperties>().objectPosition = Vector3.zero;

                    // Generate a width and height in a normalised form (from 0 to 1) for the starting point of tiles.
                    float imageHeightStartPoint = UnityEngine.Random.Range (0f, 0.580f);
                    float imageWidthStartPoint = UnityEngine.Random.Range (0.16f, 0.910f);

                    // Get the raw image component and assign it.
                    newObject.transform.GetChild (0).GetChild (0).GetComponent<RawImage> ().texture = textureRenderCamera.GetComponent<Camera> ().targetTexture;

                    // Assign the UV rect.
                    newObject.transform.GetChild (0).GetChild (0).GetComponent<RawImage> ().uvRect = new Rect(imageHeightStartPoint,
                                                                                                                imageWidthStartPoint,
                                                                                                                imageHeightRatio,
                                                                                                                imageWidthRatio);

                    // Adjust the raw image position on screen.
                    newObject.transform.localPosition = new Vector2 (1080f * (imageHeightStartPoint + imageHeightRatio / 2) - 540f,
                                                                     1080f * (imageWidthStartPoint + imageWidthRatio / 2) - 540f);

                }

                // Scales the whole tile holder by 1.778 divided by the screen aspect. A 1.778
                // screen keeps a scale of 1, and a 2.0 screen shrinks the tiles to 0.889.
                float adjustRatio = 1.778f / Camera.main.aspect;
                hiddenObjectsHolder.transform.localScale = new Vector3 (adjustRatio, adjustRatio, 1);

                Destroy (LevelControler.Instance.mosaicGamePanelHolder.transform.parent.gameObject);
                Destroy (cardGamePanelHolder);
                Destroy (LevelControler.Instance.memoryGameInterfaceHolder);
                Destroy (LevelControler.Instance.storyCanvas);
                break;
            case (int)GameMode.FINDDIFFS:
                if(!GlobalVariables.tutorialCompletedFindTheDifference)
                {
                    tutorialObject = Instantiate (tutorialPrefab).transform;
                    tutorialObject.name = tutorialPrefab.name;
                    tutorialObject.SetParent (menuManager.transform);
                    RectTransform tutorialRectTransform = tutorialObject.GetComponent<RectTransform> ();
                    tutorialRectTransform.offsetMin = Vector2.zero;
                    tutorialRectTransform.offsetMax = Vector2.zero;
                    tutorialObject.localScale = Vector3.one;
                }
                Camera.main.GetComponent<Animator> ().enabled = false;
                Destroy (flashLightHolder);

                // The main camera now draws only the left half of the screen, as a viewport from x
                // 0 to 0.5 over the full height.
                Camera.main.rect = new Rect (new Vector2 (0, 0), new Vector2 (0.5f, 1));

                Destroy (Camera.main.GetComponent<CameraZoom> ());
                // Both cameras move to the same random horizontal offset of up to
                // halfScreenWidth/2, to the left or right with equal chance. Selection below
                // depends on this position, so these moves must come before objects are picked.
                float xOffset =  UnityEngine.Random.Range(0f, halfScreenWidth / 2);
                int randomPosition = UnityEngine.Random.Range(0, 2);
                if(randomPosition == 0)
                {
                    Camera.main.transform.position = new Vector3(-xOffset, 0, -10);
                    findTheDifferenceCamera.transform.position = new Vector3(-xOffset, 0, -10);
                }
                else
                {
                    Camera.main.transform.position = new Vector3(xOffset, 0, -10);
                    findTheDifferenceCamera.transform.position = new Vector3(xOffset, 0, -10);
                }

                // The normal bonus bar is disabled and its holder hidden. The shared reference is
                // then pointed at the find-the-difference progress image, so the fill reset at the
                // end of Start and later bonus updates act on that image.
                LevelControler.Instance.bonusPointsTimeBar.enabled = false;
                LevelControler.Instance.bonusProgressHolder.SetActive(false);
                LevelControler.Instance.bonusPointsTimeBar = LevelControler.Instance.findTheDifferenceBonusProgressImage;
                // The counter starts as "0 / N", where N is hiddenObjectsNumber.
                LevelControler.Instance.findTheDifferenceText.text = "0 / " + hiddenObjectsNumber.ToString();
                Destroy (LevelControler.Instance.mosaicGamePanelHolder.transform.parent.gameObject);
                Destroy (cardGamePanelHolder);
                Destroy (LevelControler.Instance.memoryGameInterfaceHolder);
                Destroy (textureRenderCamera);
                Destroy (LevelControler.Instance.storyCanvas);
                break;
            case (int)GameMode.MOSAIC:
                if(!GlobalVariables.tutorialCompletedMosaicGame)
                {
                    tutorialObject = Instantiate (tutorialPrefab).transform;
                    tutorialObject.name = tutorialPrefab.name;
                    tutorialObject.SetParent (menuManager.transform);
                    RectTransform tutorialRectTransform = tutorialObject.GetComponent<RectTransform> ();
                    tutorialRectTransform.offsetMin = Vector2.zero;
                    tutorialRectTransform.offsetMax = Vector2.zero;
                    tutorialObject.localScale = Vector3.one;
                }
                Camera.main.GetComponent<Animator> ().enabled = false;
                Destroy (flashLightHolder);
                Destroy (findTheDifferenceCamera);
                Destroy (LevelControler.Instance.findTheDifferenceFrameHolder);

                LevelControler.Instance.bonusPointsTimeBar.enabled = false;
                LevelControler.Instance.bonusProgressHolder.SetActive(false);

                Destroy (Camera.main.GetComponent<CameraZoom> ());
                LevelControler.Instance.hintButtonIcon.sprite = LevelControler.Instance.mosaicGameHintIcon;
                // The holder is only marked for destruction. Its children are still walked by the
                // idle-sound loop below during this frame.
                Destroy (hiddenObjectsHolder);
                Destroy (cardGamePanelHolder);
                Destroy (LevelControler.Instance.memoryGameInterfaceHolder);
                Destroy (LevelControler.Instance.storyCanvas);
                break;
            case (int)GameMode.MEMORY:
                if(!GlobalVariables.tutorialCompletedMemoryGame)
                {
                    tutorialObject = Instantiate (tutorialPrefab).transform;
                    tutorialObject.name = tutorialPrefab.name;
                    tutorialObject.SetParent (menuManager.transform);
                    RectTransform tutorialRectTransform = tutorialObject.GetComponent<RectTransform> ();
                    tutorialRectTransform.offsetMin = Vector2.zero;
                    tutorialRectTransform.offsetMax = Vector2.zero;
                    tutorialObject.localScale = Vector3.one;
                }
                Camera.main.GetComponent<Animator> ().enabled = false;
                Destroy (flashLightHolder);
                Destroy (findTheDifferenceCamera);
                Destroy (LevelControler.Instance.findTheDifferenceFrameHolder);

                LevelControler.Instance.bonusPointsTimeBar.enabled = false;
                LevelControler.Instance.bonusProgressHolder.SetActive(false);

                Destroy (Camera.main.GetComponent<CameraZoom> ());
                Destroy (LevelControler.Instance.mosaicGamePanelHolder.transform.parent.gameObject);
                Destroy (textureRenderCamera);
                Destroy (LevelControler.Instance.storyCanvas);
                break;
            case (int)GameMode.STORY:
                // Story mode hides the search list and hint button and removes the pause button
                // and timer. Because no selection branch below covers story, its lists stay empty.
                LevelControler.Instance.hiddenObjectsHolderInterface.gameObject.SetActive(false);
                LevelControler.Instance.hintButtonAnimator.gameObject.SetActive(false);
                Destroy (GameObject.Find ("GameplayPanel/PauseButton"));
                Destroy (GameObject.Find ("SceneHolder/ObjectsHolder").gameObject);
                Destroy (Camera.main.GetComponent<CameraZoom> ());
                Destroy (flashLightHolder);
                Destroy (findTheDifferenceCamera);
                Destroy (LevelControler.Instance.findTheDifferenceFrameHolder);
                LevelControler.Instance.bonusPointsTimeBar.enabled = false;
                LevelControler.Instance.bonusProgressHolder.SetActive(false);
                Destroy (LevelControler.Instance.timerHolder);
                Destroy (LevelControler.Instance.mosaicGamePanelHolder.transform.parent.gameObject);
                Destroy (cardGamePanelHolder);
                Destroy (LevelControler.Instance.memoryGameInterfaceHolder);
                Destroy (textureRenderCamera);
                break;
        }
        // The lists are created fresh on every Start, so nothing carries over from an earlier
        // round in memory. Only what GlobalVariables holds carries over.
        remainingHiddenObjectsList = new List<ObjectProperties> ();
        currentHiddenObjects = new List<ObjectProperties> ();
        ambientAndIdleSounds = new List<AudioSource> ();

        // Each direct child of AmbientSoundsHolder adds its AudioSource. Without that holder only
        // idle sounds are collected.
        if (GameObject.Find ("AmbientSoundsHolder") != null)
        {
            GameObject ambientSoundsHolderObject = GameObject.Find ("AmbientSoundsHolder");
            foreach(Transform child in ambientSoundsHolderObject.transform)
            {
                ambientAndIdleSounds.Add (child.GetComponent<AudioSource> ());
            }
        }
        // Every child of the holder must carry ObjectProperties. Those with an idle sound add the
        // AudioSource found at AnimationHolder/AudioHolder.
        foreach(Transform child in hiddenObjectsHolder.transform)
        {
            if (child.GetComponent<ObjectProperties> ().soundIdle != null)
            {
                ambientAndIdleSounds.Add (child.Find ("AnimationHolder/AudioHolder").GetComponent<AudioSource> ());
            }
        }

        // The hint index starts at -1, a value no list position can have.
        hintedObjectIndex = -1;

        remainingHiddenObjectsList.Clear ();
        currentHiddenObjects.Clear ();

        // Only the regular, pictures, silhouettes, anagram, flashlight, scene-parts and
        // find-the-difference modes choose objects in this branch. Time attack has its own branch
        // below, and mosaic, memory and story choose none here.
        if(GlobalVariables.gameMode != (int)GameMode.TIMEATTACK && GlobalVariables.gameMode != (int)GameMode.MOSAIC && GlobalVariables.gameMode != (int)GameMode.MEMORY && GlobalVariables.gameMode != (int)GameMode.STORY)
        {
            // i counts the objects placed in remainingHiddenObjectsList. Every filling loop below
            // stops once it reaches hiddenObjectsNumber.
            int i = 0;
            if(gameMode != (int)GameMode.FINDDIFFS && gameMode != (int)GameMode.PICTURES && gameMode != (int)GameMode.SILHOUETTES)
            {
                // When the same level is replayed, the two objects chosen first last time are put
                // in the list again. The saved string must hold two names separated by a comma, or
                // savedObjectNames[1] is out of range.
                if(GlobalVariables.lastPlayedWorld == GlobalVariables.selectedWorld &&
                    GlobalVariables.lastPlayedLevel == GlobalVariables.selectedLevel &&
                    GlobalVariables.lastTwoObjects != string.Empty)
                {
                    // Entry 0 and entry 1 are the names to look for.
                    string[] savedObjectNames = GlobalVariables.lastTwoObjects.Split (char.Parse (","));
                    for(int j = 0; j < hiddenObjectsHolder.transform.childCount; j++)
                    {
                        if(hiddenObjectsHolder.transform.GetChild (j).GetComponent<ObjectProperties> ().objectName == savedObjectNames [0] ||
                            hiddenObjectsHolder.transform.GetChild (j).GetComponent<ObjectProperties> ().objectName == savedObjectNames [1])
                        {
                            remainingHiddenObjectsList.Add (hiddenObjectsHolder.transform.GetChild (j).GetComponent<ObjectProperties> ());
                            i++;
                            // The saved pair is cleared only once both names have been matched.
                            // That lets the save step after the shuffle record a new pair. If
                            // fewer than two match, the old pair stays saved.
                            if(i == 2)
                            {
                                GlobalVariables.lastTwoObjects = string.Empty;
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                // These three modes never seed from the saved pair. Clearing it means a new pair
                // is always saved for them below.
                GlobalVariables.lastTwoObjects = string.Empty;
            }
            if(gameMode != (int)GameMode.FINDDIFFS)
            {
                if(gameMode != (int)GameMode.PICTURES && gameMode != (int)GameMode.SILHOUETTES)
                {
                    // Draws random children and skips any already listed, until
                    // hiddenObjectsNumber distinct objects are collected. The holder needs at
                    // least that many children for this loop to end. Objects seeded from the saved
                    // pair count toward the total.
                    while(i < hiddenObjectsNumber)
                    {
                        int newRandom = UnityEngine.Random.Range (0,hiddenObjectsHolder.transform.childCount);
                        if(!remainingHiddenObjectsList.Contains(hiddenObjectsHolder.transform.GetChild(newRandom).GetComponent<ObjectProperties>()))
                        {
                            remainingHiddenObjectsList.Add (hiddenObjectsHolder.transform.GetChild (newRandom).GetComponent<ObjectProperties>());
                            i++;
                        }
                    }
                }
                else if(gameMode == (int)GameMode.PICTURES)
                {
                    // Pictures mode draws only from objects that have a sprite, because each list
                    // entry shows that sprite instead of a word. At least hiddenObjectsNumber such
                    // objects are needed.
                    List<ObjectProperties> objectsWithSpriteList = new List<ObjectProperties> ();
                    for(int j = 0; j < hiddenObjectsHolder.transform.childCount; j++)
                    {
                        // If object has an image.
                        if(hiddenObjectsHolder.transform.GetChild (j).GetComponent<ObjectProperties> ().objectSprite != null)
                        {
                            objectsWithSpriteList.Add (hiddenObjectsHolder.transform.GetChild (j).GetComponent<ObjectProperties> ());
                        }
                    }
                    while(i < hiddenObjectsNumber)
                    {
                        int newRandom = UnityEngine.Random.Range (0,objectsWithSpriteList.Count);
                        if(!remainingHiddenObjectsList.Contains(objectsWithSpriteList [newRandom]))
                        {
                            remainingHiddenObjectsList.Add (objectsWithSpriteList [newRandom]);
                            i++;
                        }
                    }
                }
                else if(gameMode == (int)GameMode.SILHOUETTES)
                {
                    // Silhouette mode narrows the pool to objects that both have a sprite and are
                    // flagged isSilhouette.
                    List<ObjectProperties> silhouetteObjectsList = new List<ObjectProperties> ();
                    for(int j = 0; j < hiddenObjectsHolder.transform.childCount; j++)
                    {
                        // If object has an image and is a silhouette.
                        if(hiddenObjectsHolder.transform.GetChild (j).GetComponent<ObjectProperties> ().objectSprite != null && hiddenObjectsHolder.transform.GetChild (j).GetComponent<ObjectProperties> ().isSilhouette)
                        {
                            silhouetteObjectsList.Add (hiddenObjectsHolder.transform.GetChild (j).GetComponent<ObjectProperties> ());
                        }
                    }
                    while(i < hiddenObjectsNumber)
                    {
                        int newRandom = UnityEngine.Random.Range (0,silhouetteObjectsList.Count);
                        if(!remainingHiddenObjectsList.Contains(silhouetteObjectsList [newRandom]))
                        {
                            remainingHiddenObjectsList.Add (silhouetteObjectsList [newRandom]);
                            i++;
                        }
                    }
                }
            }
            else
            {
                // Find-the-difference draws only from objects near the camera position set
                // earlier. For example, a halfScreenWidth of 4 accepts objects whose x lies within
                // 1.7 of the camera's x.
                List<ObjectProperties> objectsInCameraList = new List<ObjectProperties> ();
                for(int j = 0; j < hiddenObjectsHolder.transform.childCount; j++)
                {
                    // If the x distance is smaller than halfscreenwidth/2 - 0.3, then is visible on screen.
                    float distance = Mathf.Abs (hiddenObjectsHolder.transform.GetChild (j).position.x - Camera.main.transform.position.x);
                    if(distance <= halfScreenWidth/2 - 0.3f)
                    {
                        objectsInCameraList.Add (hiddenObjectsHolder.transform.GetChild (j).GetComponent<ObjectProperties>());
                    }
                }
                while(i < hiddenObjectsNumber)
                {
                    int newRandom = UnityEngine.Random.Range (0,objectsInCameraList.Count);
                    if(!remainingHiddenObjectsList.Contains(objectsInCameraList [newRandom]))
                    {
                        remainingHiddenObjectsList.Add (objectsInCameraList [newRandom]);
                        i++;
                    }
                }

            }

            //shuffle the list of hidden objects to be found
            ShuffleListElements (remainingHiddenObjectsList);
            // Recording the world and level here lets the next Start recognise a replay of the
            // same level.
            GlobalVariables.lastPlayedWorld = GlobalVariables.selectedWorld;
            GlobalVariables.lastPlayedLevel = GlobalVariables.selectedLevel;
            if(GlobalVariables.lastTwoObjects == string.Empty)
            {
                // This needs at least two entries in the list. The line runs only when the pair
                // was cleared above or was never set.
                GlobalVariables.lastTwoObjects = remainingHiddenObjectsList [0].objectName + "," + remainingHiddenObjectsList [1].objectName;
            }

            // i is reused to count the list entries created for the player.
            i = 0;
            if(gameMode != (int)GameMode.FINDDIFFS)
            {
                // Each pass moves one random object from the remaining list to
                // currentHiddenObjects and creates its list entry. The remaining list starts with
                // exactly hiddenObjectsNumber objects, so the break at that count stops the loop
                // before it could draw from an empty list. For example, with 3 hidden objects and
                // 5 offered, only 3 entries are made.
                while(i < numberOfOfferedObjectsForSearching)
                {
                    int newRandom = UnityEngine.Random.Range (0,remainingHiddenObjectsList.Count);
                    GameObject newObject = Instantiate (LevelControler.Instance.hiddenObjectInterfacePrefab, Vector3.zero, LevelControler.Instance.hiddenObjectInterfacePrefab.transform.rotation);
                    // SetParent keeps the world scale, so the local scale is reset to one to match
                    // the list layout.
                    newObject.transform.SetParent (LevelControler.Instance.hiddenObjectsHolderInterface);
                    newObject.transform.localScale = Vector3.one;
                    // Only objects moved into the offered set get their collider enabled here.
                    // Scene-part tiles keep theirs on ScenePartImage, while scene objects keep
                    // theirs on ObjectSprite.
                    if(gameMode != (int)GameMode.SCENEPARTS)
                    {
                        remainingHiddenObjectsList [newRandom].transform.FindChild ("AnimationHolder/ObjectSprite").GetComponent<Collider2D> ().enabled = true;
                    }
                    else
                    {
                        remainingHiddenObjectsList [newRandom].transform.FindChild ("AnimationHolder/ScenePartImage").GetComponent<Collider2D> ().enabled = true;
                    }
                    currentHiddenObjects.Add (remainingHiddenObjectsList [newRandom]);
                    remainingHiddenObjectsList.RemoveAt (newRandom);

                    switch(gameMode)
                    {
                        case (int)GameMode.REGULAR:
                            // Regular game mode
                            newObject.GetComponent<HiddenObjectInterface> ().imagesGameplayHolder.SetActive (false);
                            // The last element of currentHiddenObjects is always the object added
                            // in this pass.
                            newObject.GetComponent<HiddenObjectInterface> ().hiddenObjectText.text = currentHiddenObjects [currentHiddenObjects.Count -1].translation;
                            break;
                        case (int)GameMode.TIMEATTACK:
                            // Time attack mode
                            newObject.GetComponent<HiddenObjectInterface> ().imagesGameplayHolder.SetActive (false);
                            newObject.GetComponent<HiddenObjectInterface> ().hiddenObjectText.text = currentHiddenObjects [currentHiddenObjects.Count -1].translation;
                            break;
                        case (int)GameMode.PICTURES:
                            // Pictures mode
                            newObject.GetComponent<HiddenObjectInterface> ().textsGameplayHolder.SetActive (false);
                            newObject.GetComponent<HiddenObjectInterface> ().hiddenObjectImage.sprite = currentHiddenObjects [currentHiddenObjects.Count - 1].objectSprite;
                            // Sprites shorter than 50 px and wider than 55 px get a 45-unit-high
                            // image, and all others get 80. The width is kept in both cases. For
                            // example, a 100×40 sprite gets 45, and a 40×40 sprite gets 80.
                            if(currentHiddenObjects [currentHiddenObjects.Count - 1].objectSprite.textureRect.height < 50 && currentHiddenObjects [currentHiddenObjects.Count - 1].objectSprite.textureRect.width > 55)
                            {
                                newObject.GetComponent<HiddenObjectInterface> ().hiddenObjectImage.GetComponent<RectTransform> ().sizeDelta = new Vector2 (newObject.GetComponent<HiddenObjectInterface> ().hiddenObjectImage.GetComponent<RectTransform> ().sizeDelta.x, 45f);
                            }
                            else
                            {
                                newObject.GetComponent<HiddenObjectInterface> ().hiddenObjectImage.GetComponent<RectTransform> ().sizeDelta = new Vector2 (newObject.GetComponent<HiddenObjectInterface> ().hiddenObjectImage.GetComponent<RectTransform> ().sizeDelta.x, 80f);
                            }
                            break;
                        case (int)GameMode.SILHOUETTES:
                            // Silhouette mode
                            newObject.GetComponent<HiddenObjectInterface> ().textsGameplayHolder.SetActive (false);
                            newObject.GetComponent<HiddenObjectInterface> ().hiddenObjectImage.sprite = currentHiddenObjects [currentHiddenObjects.Count - 1].objectSprite;
                            // Tinting the image black turns every opaque pixel of the sprite
                            // black, which draws its outline only.
                            newObject.GetComponent<HiddenObjectInterface> ().hiddenObjectImage.color = Color.black;
                            if(currentHiddenObjects [currentHiddenObjects.Count - 1].objectSprite.textureRect.height < 50 && currentHiddenObjects [currentHiddenObjects.Count - 1].objectSprite.textureRect.width > 55)
                            {
                                newObject.GetComponent<HiddenObjectInterface> ().hiddenObjectImage.GetComponent<RectTransform> ().sizeDelta = new Vector2 (newObject.GetComponent<HiddenObjectInterface> ().hiddenObjectImage.GetComponent<RectTransform> ().sizeDelta.x, 45f);
                            }
                            else
                            {
                                newObject.GetComponent<HiddenObjectInterface> ().hiddenObjectImage.GetComponent<RectTransform> ().sizeDelta = new Vector2 (newObject.GetComponent<HiddenObjectInterface> ().hiddenObjectImage.GetComponent<RectTransform> ().sizeDelta.x, 80f);
                            }
                            break;
                        case (int)GameMode.ANAGRAM:
                            // Anagram mode
                            newObject.GetComponent<HiddenObjectInterface> ().imagesGameplayHolder.SetActive (false);
                            // Anagram mode shows the object's anagram string where other text
                            // modes show its translation.
                            newObject.GetComponent<HiddenObjectInterface> ().hiddenObjectText.text = currentHiddenObjects [currentHiddenObjects.Count -1].anagram;
                            break;
                        case (int)GameMode.FLASHLIGHT:
                            // Flashlight mode
                            newObject.GetComponent<HiddenObjectInterface> ().imagesGameplayHolder.SetActive (false);
                            newObject.GetComponent<HiddenObjectInterface> ().hiddenObjectText.text = currentHiddenObjects [currentHiddenObjects.Count -1].translation;
                            break;
                        case (int)GameMode.SCENEPARTS:
                            // Scene parts mode
                            newObject.GetComponent<HiddenObjectInterface> ().textsGameplayHolder.SetActive (false);
                            GameObject automaticallyGeneratedRawImage = newObject.GetComponent<HiddenObjectInterface>().hiddenObjectImage.gameObject;
                            // A GameObject can carry only one Graphic component. The Image must be
                            // gone at once, which Destroy would not do, before the RawImage can be
                            // added.
                            DestroyImmediate (automaticallyGeneratedRawImage.GetComponent<Image> ());
                            // The entry copies the tile's texture and UV window, so it shows the
                            // same patch of the render texture as the tile in the scene.
                            automaticallyGeneratedRawImage.AddComponent<RawImage> ().texture = currentHiddenObjects [currentHiddenObjects.Count -1].transform.GetChild (0).GetChild (0).GetComponent<RawImage> ().texture;
                            automaticallyGeneratedRawImage.GetComponent<RawImage> ().uvRect = currentHiddenObjects [currentHiddenObjects.Count -1].transform.GetChild (0).GetChild (0).GetComponent<RawImage> ().uvRect;
                            newObject.GetComponent<HiddenObjectInterface> ().SetRawImage (automaticallyGeneratedRawImage.GetComponent<RawImage>());
                            break;
                    }
                    i++;
                    if(i == hiddenObjectsNumber)
                    {
                        break;
                    }
                }
            }
            else
            {
                // Find-the-difference puts every selected object in play at once and enables each
                // one's collider. The remaining list is then cleared, leaving no queue of later
                // objects.
                for(int j = 0; j < remainingHiddenObjectsList.Count; j++)
                {
                    currentHiddenObjects.Add (remainingHiddenObjectsList [j]);
                    remainingHiddenObjectsList [j].transform.FindChild ("AnimationHolder/ObjectSprite").GetComponent<Collider2D> ().enabled = true;
                    // Each object is randomly given layer 9 or layer 10, split evenly by chance. A
                    // camera draws an object only if its culling mask includes that object's
                    // layer.
                    int distributionValue = UnityEngine.Random.Range (0,2);
                    if(distributionValue == 0)
                    {
                        // Direct children and grandchildren with a SpriteRenderer get the layer.
                        // Deeper descendants and children without a SpriteRenderer keep theirs.
                        foreach(Transform child in remainingHiddenObjectsList [j].transform.Find ("AnimationHolder"))
                        {
                            if(child.GetComponent<SpriteRenderer> () != null)
                            {
                                child.gameObject.layer = 9;
                                if(child.childCount > 0)
                                {
                                    foreach(Transform grandchild in child)
                                    {
                                        if(grandchild.GetComponent<SpriteRenderer> () != null)
                                        {
                                            grandchild.gameObject.layer = 9;
                                        }
                                    }
                                }
                            }
                        }
                        // Every child of ParticlesHolder gets the same layer, whether or not it
                        // has a SpriteRenderer.
                        foreach(Transform child in remainingHiddenObjectsList [j].transform.Find ("AnimationHolder/ParticlesHolder"))
                        {
                            child.gameObject.layer = 9;
                        }
                    }
                    else
                    {
                        foreach(Transform child in remainingHiddenObjectsList [j].transform.Find ("AnimationHolder"))
                        {
                            if(child.GetComponent<SpriteRenderer> () != null)
                            {
                                child.gameObject.layer = 10;
                                if(child.childCount > 0)
                                {
                                    foreach(Transform grandchild in child)
                                    {
                                        if(grandchild.GetComponent<SpriteRenderer> () != null)
                                        {
                                            grandchild.gameObject.layer = 10;
                                        }
                                    }
                                }
                            }
                        }
                        foreach(Transform child in remainingHiddenObjectsList [j].transform.Find ("AnimationHolder/ParticlesHolder"))
                        {
                            child.gameObject.layer = 10;
                        }
                    }
                }
                remainingHiddenObjectsList.Clear ();
            }
        }
        else if(GlobalVariables.gameMode == (int)GameMode.TIMEATTACK)
        {
            // Time attack takes every child of the holder, with no duplicate check and no saved
            // pair. It leaves lastTwoObjects unchanged.
            for(int j = 0; j < hiddenObjectsHolder.transform.childCount; j++)
            {
                remainingHiddenObjectsList.Add (hiddenObjectsHolder.transform.GetChild (j).GetComponent<ObjectProperties> ());
            }

            ShuffleListElements (remainingHiddenObjectsList);
            GlobalVariables.lastPlayedWorld = GlobalVariables.selectedWorld;
            GlobalVariables.lastPlayedLevel = GlobalVariables.selectedLevel;

            // Moves numberOfOfferedObjectsForSearching random objects into play. The holder needs
            // at least that many children.
            for(int j = 0; j < numberOfOfferedObjectsForSearching; j++)
            {
                int newRandom = UnityEngine.Random.Range (0, remainingHiddenObjectsList.Count);
                GameObject newObject = Instantiate (LevelControler.Instance.hiddenObjectInterfacePrefab, Vector3.zero, LevelControler.Instance.hiddenObjectInterfacePrefab.transform.rotation);
                newObject.transform.SetParent (LevelControler.Instance.hiddenObjectsHolderInterface);
                newObject.transform.localScale = Vector3.one;
                remainingHiddenObjectsList [newRandom].transform.FindChild ("AnimationHolder/ObjectSprite").GetComponent<Collider2D> ().enabled = true;
                currentHiddenObjects.Add (remainingHiddenObjectsList [newRandom]);
                remainingHiddenObjectsList.RemoveAt (newRandom);

                // This branch reaches into the entry prefab by child index: child 0 is hidden and
                // child 1's Text gets the translation. Reordering the prefab's children breaks
                // this branch.
                newObject.transform.GetChild (0).gameObject.SetActive (false);
                newObject.transform.GetChild (1).GetComponent<Text> ().text = currentHiddenObjects [currentHiddenObjects.Count -1].translation;
            }
        }

        // This runs after the find-the-difference case has swapped in its own image, so the reset
        // applies to whichever bar is current.
        LevelControler.Instance.bonusPointsTimeBar.fillAmount = 0.0f;

        // The reference is set only after every list and list entry above exists.
        gameplayManager = this;
    }
}
