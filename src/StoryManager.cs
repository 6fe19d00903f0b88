/*
 * Runs a branching dialogue scene scripted in XML, but only when the game is in story mode. Awake
 * picks and parses the scene's XML and starts the camera intro. After a fixed delay, LoadStoryItem
 * reads the current storyItem into Line, Choices and Answer objects. TypeText then runs the line's
 * queued actions through DoTheAction, moves the speaker into the left, right or middle holder with
 * show/hide animations, and types the text letter by letter. ShowFullText is the tap handler: it
 * either skips the typing or advances through ShowNextLine or LoadStoryItem, or builds choice
 * buttons, and LoadResponseStoryItem plays a nested branch chosen by position. Shared fields such
 * as currentStoryItemIndex, currentStoryLineIndex, lastCharacterName, activeCharacterPosition and
 * canTapToContinue carry state between these steps, and the last item ends the level through
 * GameplayManager.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Linq;
using System.Text.RegularExpressions;

using UnityEngine;
using UnityEngine.UI;

using LitJson;

//The StoryManager is the class that handles all of the communication between different other scripts from ScoreManager, OutfitManager, SoundManager to GameplayManager.
//It parses the xml, it's in charge of animations for characters, level progress, callbacks between action inside story to the level that story is attached to, etc...
public class StoryManager : MonoBehaviour
{
    //GameObjects that hold the characters on the left, right and middle positions
    public GameObject leftCharacterHolder;
    public GameObject rightCharacterHolder;
    public GameObject middleCharacterHolder;
    //Text components that the story writing is shown thorugh.(normal text)
    public Text leftCharacterText;
    public Text rightCharacterText;
    public Text middleCharacterText;
    //Text components that the story writing is shown thorugh.(cloud text)
    public Text leftCharacterCloudText;
    public Text rightCharacterCloudText;
    //Text components for name tags
    public Text leftCharacterNameHolder;
    public Text rightCharacterNameHolder;
    public Text middleCharacterNameHolder;
    //Parents for instantiated elements for choice buttons
    public Transform leftCharacterChoicesHolder;
    public Transform rightCharacterChoicesHolder;
    public Transform middleCharacterChoicesHolder;

    //Bool that is used for checking if the character that is main is thinking or speeking
    public bool mainCharacterIsThinking;

    //Variables for loaded xml and current indexes from a story that is playing
    public XmlDocument xml;
    /// <summary>
    /// Position of the current storyItem among the xml/storyItem nodes. ShowFullText increments it
    /// after the last line of an item and compares it with the node count to detect the end of the
    /// scene.
    /// </summary>
    public int currentStoryItemIndex;
    /// <summary>
    /// Index of the next line to play within storyLineItem. TypeText increments it after each line
    /// finishes typing, so once the first line is done it is 1, which is the value ShowFullText
    /// waits for before building choice buttons.
    /// </summary>
    public int currentStoryLineIndex;
    /// <summary>
    /// Holds either "StoryLine" or "Choices" and picks the branch ShowFullText takes on a tap.
    /// Narator items are stored as "StoryLine" too, because they share the same line structure.
    /// </summary>
    public string currentStoryLineType;
    //Story line is an object that is always created when a new batch of lines is loaded from xml
    public StoryLine storyLineItem;
    //Choices is an object that is always created when a new batch of choices is loaded from xml. Choice are the type of lines that witch user must pick from theoffered options
    public Choices choicesItem;
    //Bool that is fliped when user taps on a screen when a character is talking. It skips the letter typing for that part of the story.
    public bool showFullMessage;
    //Prevent the user from tapping too fast while the character is talking(without this the showFullMessage bool would get flipped an "skip" will happen to the next line of text)
    public bool canTapToContinue;

    //Characters that are loaded from the Resources/ folder with Resources.Load()
    public List<StoryCharacter> listOfCharacters;
    /// <summary>
    /// Index into listOfCharacters of the current speaker, set by TypeText. It picks which
    /// character plays the emotion animation and whose own TextHolder receives SMS text.
    /// </summary>
    public int currentCharacterIndex;
    /// <summary>
    /// Name of the previous speaker. An empty value means nobody has spoken yet, which TypeText
    /// treats as a first appearance. Any other value is compared with the next speaker to decide
    /// whether a holder swap and a camera move are needed.
    /// </summary>
    public string lastCharacterName;
    /// <summary>
    /// Holds "left" or "right". TypeText flips it on each change of side speaker, and ShowFullText
    /// uses it to choose which choices panel and text bubble to animate.
    /// </summary>
    public string activeCharacterPosition;
    public Animator transparentBackgroundAnimator;

    //Prefabs for showing of questions and answers to user
    public GameObject choicePrefab;
    public GameObject questionPrefab;
    //All of the responces in one story is stored in this var, the progress in story depends on the response index
    public static int selectedChoiceResponseIndex;
    //Every time an answer in "question" type of story is  shown, this bool prevents users double tap
    public static bool responseSelected;

    //Variables for taking align animations that will happen when the coresponding line is typed
    public List<string> listOfActions;
    /// <summary>
    /// Seconds TypeText waits after each action. DoTheAction sets it to zero for every action value
    /// except Bell, which leaves the previous value in place.
    /// </summary>
    public float currentActionLenght;
    /// <summary>
    /// True only while the speaker is exactly "Me". Together with mainCharacterIsThinking it routes
    /// text into the cloud bubble instead of the normal bubble.
    /// </summary>
    public bool mainCharacterActive;
    /// <summary>
    /// Set when a Narator, Note or SMS speaker takes the middle holder. The next side speaker then
    /// hides the middle holder instead of a side holder, and clears this flag.
    /// </summary>
    public bool naratorActive;

    //All of these vars are used for determening what file to play when the scene is loadded from scene_select
    public string nextStoryLocation;
    /// <summary>
    /// Set by a NextScene action to a "scene_XXXX.xml" file name, or cleared to empty when no level
    /// entry matches. nextStoryLocation is filled in alongside it.
    /// </summary>
    public string nextStoryXml;
    /// <summary>
    /// Resource name of the loaded XML without its extension. DoTheAction compares it with fixed
    /// scene names to resolve NextScene_Check.
    /// </summary>
    public string xmlName;

    //New conditions that are collected while the story is playing
    public List<string> listOfNewConditions;

    //Private instance of the StoryManager
    private static StoryManager instance;

    //Public getter of the instance, it's more likely used as a "singleton" object(in this game only used as this)
    public static StoryManager Instance
    {
        get
        {
            if (instance == null)
            {
                // Finds the first active StoryManager in the scene the first time the property is
                // read, if Awake has not set the field yet. Later reads reuse the cached
                // reference.
                instance = FindObjectOfType(typeof(StoryManager)) as StoryManager;
            }

            // Returns null when the field was never set and no active StoryManager exists in the
            // scene.
            return instance;
        }
    }


    //Awake is called right before Start(), order of execution is very important
    void Awake()
    {
        //If the game mode in GlobalVariables.cs is switched to story mode
        if (GlobalVariables.gameMode == (int)GameMode.STORY)
        {
            //Turn off the "multitouch"
            Input.multiTouchEnabled = false;
            // Picks which XML to load. If the level entry for the selected world and level
            // contains '!', it lists several alternative scenes, and the most recent name in
            // choiceXmlNames is used. Otherwise the entry itself names the scene.
            TextAsset xmlContent;
            //if the story that is triggered is from the Scene_Select narior, if there exsists more than one!
            if (GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel].Split('!').Length > 1)
            {
                // Split('.')[0] drops the extension because Resources.Load takes a path without
                // one. For example, "scene_0081.xml" becomes "Story/<language>/scene_0081". If no
                // asset exists at that path, xmlContent is null and reading its text below throws.
                xmlContent = (TextAsset)Resources.Load("Story/" + LanguageManager.selectedLanguage + "/" + GlobalVariables.choiceXmlNames[GlobalVariables.choiceXmlNames.Count - 1].Split('.')[0]);
                Debug.Log(GlobalVariables.choiceXmlNames[GlobalVariables.choiceXmlNames.Count - 1].Split('.')[0]);
                xmlName = GlobalVariables.choiceXmlNames[GlobalVariables.choiceXmlNames.Count - 1].Split('.')[0];
            }
            		//else if the story is singular
            else
            {
                // The single-scene case builds the same kind of path directly from the level
                // entry, and keeps the same bare name in xmlName.
                xmlContent = (TextAsset)Resources.Load("Story/" + LanguageManager.selectedLanguage + "/" + GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel].Split('.')[0]);
                Debug.Log(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel].Split('.')[0]);
                xmlName = GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel].Split('.')[0];
            }
                        //Initalize important variables and create a new XmlDocument that will be used for parsing xml
            xml = new XmlDocument();
            // Expects a root element named xml whose storyItem children carry a type attribute.
            // LoadXml throws on malformed text before any of the fields below are reset.
            xml.LoadXml(xmlContent.text);
            // Both tap flags start false, so no tap counts as "continue" before the first line has
            // finished typing.
            showFullMessage = false;
            canTapToContinue = false;
            // responseSelected and selectedChoiceResponseIndex are static, so they would otherwise
            // carry values over from a previous scene. The value -1 means no choice response is
            // pending.
            responseSelected = false;
            mainCharacterIsThinking = false;
            listOfActions = new List<string>();
            listOfNewConditions = new List<string>();
            // Both indexes start at zero, so the first storyItem and its first line play first.
            currentStoryItemIndex = 0;
            currentStoryLineIndex = 0;
            // Empty next-scene values mean no NextScene action has run yet in this scene.
            nextStoryLocation = string.Empty;
            nextStoryXml = string.Empty;
            selectedChoiceResponseIndex = -1;
            // An empty lastCharacterName sends the first speaker down the first-appearance path in
            // TypeText. Right after this, the camera intro is invoked at 0.5 s and a coroutine
            // loads the first item, so playback starts about 4.5 s after Awake.
            lastCharacterName = string.Empty;
            //Invoke the "intro" for playing the beggining of the story from game "camera", this is the first animation the user sees when the story is loaded
            Invoke("PlayCameraAnimation", 0.5f);
            //Corutine for loading the first item from xml
            StartCoroutine("LoadFirstStoryItem");
        }
        //Set the instance
        instance = this;
    }

    //Voids that handle the story elements logic, loading, commands between them, "align" animations
    #region Methods

    //This play the intro camer animation, for more info check the Animator_Controller/StoryBeginning...
    public void PlayCameraAnimation()
    {
        // Restarts the intro state from its first frame on the main camera's Animator. TypeText
        // later plays its MiddleToLeft, LeftToRight and RightToLeft moves on the same Animator.
        Camera.main.GetComponent<Animator>().Play("StoryBeginningAnimation", 0, 0f);
    }

    /// <summary>
    /// Waits 4 s for the camera intro, plays the background Show animation, waits another 0.5 s,
    /// then loads storyItem currentStoryItemIndex, which is 0 after Awake. A tap during this wait
    /// sets showFullMessage, which is not reset before typing, so the first line then appears in
    /// full at once.
    /// </summary>
    private IEnumerator LoadFirstStoryItem()
    {
        //Wait for the animation that is playing(intro) for the end before loading first interaction from the xml
        yield return new WaitForSeconds(4f);
        //Animartor reference for showing the text holder and character are that are hidden at the start of the story
        transparentBackgroundAnimator.Play("Show", 0, 0f);
        yield return new WaitForSeconds(0.5f);
        //Finally start the story
        LoadStoryItem(currentStoryItemIndex);
    }

    //This void handle the loading of story items from story xml files
    public void LoadStoryItem(int storyItemIndex)
    {
        //Reset line index every time a new "intereaction" is loaded from the xml
        currentStoryLineIndex = 0;

        //if the type of interaction is story line or narration they share the same xml sturcture so they have almost the same logic for retreving of values
        if (xml.SelectNodes("xml/storyItem").Item(storyItemIndex).Attributes["type"].Value == "StoryLine" ||
            xml.SelectNodes("xml/storyItem").Item(storyItemIndex).Attributes["type"].Value == "Narator")
        {
            //Set the type of story line
            currentStoryLineType = "StoryLine";
            //Create temp list of line objects that will hold the series of lines
            List<Line> tempLineList = new List<Line>();
            //Itterate through the nodes of inner xml
            foreach (XmlNode storyLineNode in xml.SelectNodes("xml/storyItem").Item(storyItemIndex))
            {
                //Check if values are not empty - this way invisible characters are not shown!
                if (!(storyLineNode.Attributes["actor"].Value.Contains("Empty")))
                {
                    // Each remaining child element becomes one Line. The actor and emotion
                    // attributes are required, since reading .Value on a missing attribute throws
                    // a NullReferenceException. The action attribute is optional and defaults to
                    // an empty string.
                    Line tempLineObject;
                    if (storyLineNode.Attributes["action"] != null)
                    {
                        tempLineObject = new Line(storyLineNode.Attributes["actor"].Value, storyLineNode.Attributes["emotion"].Value, storyLineNode.InnerText, storyLineNode.Attributes["action"].Value);
                    }
                    else
                    {
                        tempLineObject = new Line(storyLineNode.Attributes["actor"].Value, storyLineNode.Attributes["emotion"].Value, storyLineNode.InnerText);

                    }
                    tempLineList.Add(tempLineObject);

                    //Save character to the store list of characters
                    bool isStored = false;
                    // Checks whether a character with this actor's name is already loaded. The
                    // scan does not stop at a match, but only the flag is used.
                    for (int i = 0; i < listOfCharacters.Count; i++)
                    {
                        if (tempLineObject.actor == listOfCharacters[i].name)
                        {
                            isStored = true;
                        }
                    }

                    // The first appearance of an actor loads the prefab at
                    // Resources/Characters/<actor>/Character, so every actor named in the XML
                    // needs that folder. Narator and SMS actors start under the middle holder and
                    // everyone else under the left holder; TypeText reparents them later as
                    // speakers change.
                    if (!isStored)
                    {
                        GameObject newCharacter = Instantiate(Resources.Load("Characters/" + tempLineObject.actor + "/Character")) as GameObject;
                        if (tempLineObject.actor.Contains("Narator")||tempLineObject.actor.Contains("SMS"))
                        {
                            newCharacter.transform.parent = middleCharacterHolder.transform;
                        }
                        else
                        {
                            newCharacter.transform.parent = leftCharacterHolder.transform;
                        }
                        // Assigning transform.parent keeps the world transform, so the scale is
                        // reset to the character's scaleOnScene and the anchored position is
                        // zeroed to sit at the holder's origin.
                        newCharacter.transform.localScale = newCharacter.GetComponent<StoryCharacter>().scaleOnScene;
                        newCharacter.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                        listOfCharacters.Add(newCharacter.GetComponent<StoryCharacter>());

                        // Characters are stored inactive. TypeText activates only the current
                        // speaker.
                        newCharacter.SetActive(false);
                    }

                }
            }
            //Either update or create a new story line(depends if there is a prior created story line object
            if (storyLineItem == null)
            {
                // The first load wraps this list directly. Later loads clear and refill the same
                // StoryLine object, so anything that reads storyLineItem sees the new lines.
                storyLineItem = new StoryLine(tempLineList);
            }
            else
            {
                storyLineItem.ClearAllLines();
                storyLineItem.AddLinesToList(tempLineList);
            }

            //Check if the line has any actions
            if (tempLineList[currentStoryLineIndex].action.Length > 1)
            {
                //Update list of actions
                listOfActions.AddRange(tempLineList[currentStoryLineIndex].action.Split('#').ToList<string>());

            }
            //Start the corutine for letter by letter writing of story text
            StartCoroutine(TypeText(tempLineList[currentStoryLineIndex].actor, tempLineList[currentStoryLineIndex].emotion, tempLineList[currentStoryLineIndex].text));

        }
        //if the story type is players option or question they share the same xml sturcture so they have almost the same logic for retreving of values
        else if (xml.SelectNodes("xml/storyItem").Item(storyItemIndex).Attributes["type"].Value == "Choices" ||
            xml.SelectNodes("xml/storyItem").Item(storyItemIndex).Attributes["type"].Value == "ChoicesHairClothes")
        {
            //Set current story type
            currentStoryLineType = "Choices";
            //Construct a story line object that holds the question that is displayed to the user
            Line questionLine = new Line(xml.SelectNodes("xml/storyItem").Item(storyItemIndex).ChildNodes.Item(0).Attributes["actor"].Value, xml.SelectNodes("xml/storyItem").Item(storyItemIndex).ChildNodes.Item(0).Attributes["emotion"].Value, xml.SelectNodes("xml/storyItem").Item(storyItemIndex).ChildNodes.Item(0).InnerText);
            //Read the question's action when it has one, as for the story lines
            if (xml.SelectNodes("xml/storyItem").Item(storyItemIndex).ChildNodes.Item(0).Attributes["action"] != null)
                questionLine.action = xml.SelectNodes("xml/storyItem").Item(storyItemIndex).ChildNodes.Item(0).Attributes["action"].Value;
            //Select the xml nodes that holds the answer values
            XmlNodeList answerNodes = xml.SelectNodes("xml/storyItem").Item(storyItemIndex).SelectNodes("answer");
            //Create a list of answer objects that are then index and used to lead the the next "interaction" inside the stroy item
            List<Answer> answerLineList = new List<Answer>();

            //Save main character to the store list of characters
            bool isStored = false;
            // Choices and ChoicesHairClothes items share this path. The first child is the
            // question line, typed like any other line, and the answer children become the buttons
            // ShowFullText builds once the question has been typed. Only the question's actor is
            // loaded here, and it is placed under the left holder whatever its name.
            for (int i = 0; i < listOfCharacters.Count; i++)
            {
                if (questionLine.actor == listOfCharacters[i].name)
                {
                    isStored = true;
                }
            }

            if (!isStored)
            {
                // Same prefab path rule as for story lines: Resources/Characters/<actor>/Character
                // must exist.
                GameObject newCharacter = Instantiate(Resources.Load("Characters/" + questionLine.actor + "/Character")) as GameObject;
                newCharacter.transform.parent = leftCharacterHolder.transform;
                newCharacter.transform.localScale = newCharacter.GetComponent<StoryCharacter>().scaleOnScene;
                newCharacter.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                listOfCharacters.Add(newCharacter.GetComponent<StoryCharacter>());

                newCharacter.SetActive(false);
            }
            //Itterate throught the nodes
            foreach (XmlNode answerNode in answerNodes)
            {
                //if the answer has a price attribute, construct a new answer object that has a price tag included, this way HAIR_CLOTHES type of interaction is not needed!
                Answer tempAnswerObject;
                // idResponse must parse as an integer, or int.Parse throws a FormatException. The
                // value is copied onto each ChoiceButton's responseIndex, and
                // LoadResponseStoryItem treats its argument as a position among nested storyItem
                // children. Answers without a price attribute get price 0.
                if (answerNode.Attributes["price"] == null)
                {
                    tempAnswerObject = new Answer(int.Parse(answerNode.Attributes["idResponse"].Value), answerNode.InnerText);
                }
                else
                {
                    tempAnswerObject = new Answer(int.Parse(answerNode.Attributes["idResponse"].Value), answerNode.InnerText, int.Parse(answerNode.Attributes["price"].Value));
                }
                //Add to list of answers
                answerLineList.Add(tempAnswerObject);
            }
            //Uptdate err create a new story line object(same logic as story line)
            if (choicesItem == null)
            {
                // As with storyLineItem, later loads reuse the same Choices object, replacing its
                // question and refilling its answer list.
                choicesItem = new Choices(questionLine, answerLineList);
            }
            else
            {
                choicesItem.ClearAllAnswers();
                choicesItem.question = questionLine;
                choicesItem.AddAnswersToList(answerLineList);
            }
            //Check if the "Question" has any actions included
            if (questionLine.action.Length > 1)
            {
                //Update list of actions
                listOfActions.AddRange(questionLine.action.Split('#').ToList<string>());
            }
            //Start the type text corutine for the line
            StartCoroutine(TypeText(questionLine.actor, questionLine.emotion, questionLine.text));
        }
    }
    //This method is exacly like the LoadStoryItem the only difference is that it handles the xml node sturcture that is a bit more nested(it's used for the Choices type of "interactions" that inclues story lines in nodes
    public void LoadResponseStoryItem(int responseIndex)
    {
        //Hide choice holders for the seleted position
        if (activeCharacterPosition == "left")
        {
            // Hides the choices panel on the side that showed it: first the background found by
            // name two levels up (ChoicesTransparentBG), then the panel itself. If
            // activeCharacterPosition is neither left nor right, nothing is hidden.
            leftCharacterChoicesHolder.parent.parent.Find("ChoicesTransparentBG").GetComponent<Animator>().Play("BGHide", 0, 0f);
            leftCharacterChoicesHolder.parent.GetComponent<Animator>().Play("HideChoices", 0, 0f);
        }
        else if (activeCharacterPosition == "right")
        {
            rightCharacterChoicesHolder.parent.parent.Find("ChoicesTransparentBG").GetComponent<Animator>().Play("BGHide", 0, 0f);
            rightCharacterChoicesHolder.parent.GetComponent<Animator>().Play("HideChoices", 0, 0f);
        }

        //Reset line index
        currentStoryLineIndex = 0;

        //Retrieve wanted xml story line node based on (int)idResponse, this way the progress in story is determed
        XmlNode storyItemResult = xml.SelectNodes("xml/storyItem").Item(currentStoryItemIndex).SelectNodes("storyItem").Item(responseIndex);

        //Handles logic in the same was as LoadStoryItem method
        currentStoryLineType = "StoryLine";
        // The branch is the responseIndex-th storyItem nested inside the current Choices item; for
        // example, responseIndex 1 picks the second nested storyItem, whatever attributes it has.
        // An index past the end gives null and the loop throws. The type switches to StoryLine,
        // and currentStoryItemIndex is left unchanged, so after the branch's last line
        // ShowFullText moves on to the next top-level item.
        List<Line> tempLineList = new List<Line>();
        foreach (XmlNode storyLineNode in storyItemResult)
        {
            //Check if values are not empty - this way invisible characters are not shown!
            if (!(storyLineNode.Attributes["actor"].Value.Contains("Empty")))
            {
                Line tempLineObject;
                // Lines are built exactly as in LoadStoryItem: actor and emotion are required,
                // action is optional.
                if (storyLineNode.Attributes["action"] != null)
                {
                    tempLineObject = new Line(storyLineNode.Attributes["actor"].Value, storyLineNode.Attributes["emotion"].Value, storyLineNode.InnerText, storyLineNode.Attributes["action"].Value);
                }
                else
                {
                    tempLineObject = new Line(storyLineNode.Attributes["actor"].Value, storyLineNode.Attributes["emotion"].Value, storyLineNode.InnerText);

                }
                tempLineList.Add(tempLineObject);

                //Save character to the store list of characters
                bool isStored = false;
                // Same duplicate check as in LoadStoryItem, so a character already loaded for an
                // earlier item is reused.
                for (int i = 0; i < listOfCharacters.Count; i++)
                {
                    if (tempLineObject.actor == listOfCharacters[i].name)
                    {
                        isStored = true;
                    }
                }

                if (!isStored)
                {
                    // Same prefab path and placement rule as in LoadStoryItem: Narator and SMS go
                    // under the middle holder, all others under the left holder.
                    GameObject newCharacter = Instantiate(Resources.Load("Characters/" + tempLineObject.actor + "/Character")) as GameObject;
                    if (tempLineObject.actor.Contains("Narator") || tempLineObject.actor.Contains("SMS"))
                    {
                        newCharacter.transform.parent = middleCharacterHolder.transform;
                    }
                    else
                    {
                        newCharacter.transform.parent = leftCharacterHolder.transform;
                    }
                    newCharacter.transform.localScale = newCharacter.GetComponent<StoryCharacter>().scaleOnScene;
                    newCharacter.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                    listOfCharacters.Add(newCharacter.GetComponent<StoryCharacter>());

                    newCharacter.SetActive(false);
                }
                
            }
        }
        //Either update or create a new story line
        if (storyLineItem == null)
        {
            storyLineItem = new StoryLine(tempLineList);
        }
        else
        {
            storyLineItem.ClearAllLines();
            storyLineItem.AddLinesToList(tempLineList);
        }

        //Check if the line has any actions
        if (tempLineList[currentStoryLineIndex].action.Length > 1)
        {
            //Update list of actions
            listOfActions.AddRange(tempLineList[currentStoryLineIndex].action.Split('#').ToList<string>());

        }
        //Type text corutine
        StartCoroutine(TypeText(tempLineList[currentStoryLineIndex].actor, tempLineList[currentStoryLineIndex].emotion, tempLineList[currentStoryLineIndex].text));
    }

    //Corutine that handles the letter by letter typing of lines, based on the (string)actor var for determening if it's left | right | middle text holder positions!
    private IEnumerator TypeText(string characterName, string characterEmotion, string text)
    {
        if (currentStoryLineIndex > 0)
        {
            selectedChoiceResponseIndex = -1;
        }

        // Only the exact name "Me" counts as the main character. This flag, together with
        // mainCharacterIsThinking, selects the cloud bubble.
        if (characterName == "Me")
        {
            mainCharacterActive = true;
        }
        else
        {
            mainCharacterActive = false;
        }

        // Every "****" in the text is replaced with the player's chosen name; for example, "Hi
        // ****!" becomes "Hi <name>!".
        text = text.Replace("****", GlobalVariables.mainCharacterName);

        //if there are any actions assigned to the line, do them before the line is typed
        if (listOfActions.Count > 0)
        {
            // Runs the actions in list order before anything is shown, each followed by a wait of
            // currentActionLenght seconds and one end-of-frame wait. Because of this order,
            // SelfCloud and SelfCloudStop already change the bubble for this same line. The list
            // is cleared afterwards so each action fires once.
            for (int i = 0; i < listOfActions.Count; i++)
            {
                DoTheAction(listOfActions[i]);
                yield return new WaitForSeconds(currentActionLenght);
                yield return new WaitForEndOfFrame();
            }
            listOfActions.Clear();
        }

        // Side characters. The first speaker of the scene appears on the left after a MiddleToLeft
        // camera move. A new speaker takes the side opposite the current one. A speaker who talks
        // again stays on the same side and only switches between the cloud and normal bubble when
        // needed.
        if (!characterName.Contains("Narator") && !characterName.Contains("SMS") && !characterName.Contains("Note") && !characterName.Contains("Empty"))
        {
            //if it's the first time one character is presented on the screen
            if (lastCharacterName == string.Empty)
            {
                //set left
                activeCharacterPosition = "left";
                //setup active character index, base for other methods
                for (int i = 0; i < listOfCharacters.Count; i++)
                {
                    // Activates the speaker's stored character and records its index. It is
                    // already under the left holder, where side actors are placed when loaded.
                    if (listOfCharacters[i].name == characterName)
                    {
                        listOfCharacters[i].gameObject.SetActive(true);
                        currentCharacterIndex = i;
                        break;
                    }
                }

                //camera animation for the sense of fluid flow
                Camera.main.GetComponent<Animator>().Play("MiddleToLeft", 0, 0f);
                //set the name of character that is speeking
                leftCharacterNameHolder.text = characterName;
                //play intro for left character text holder is it's not left|right|middle not named _Me | _Empty | _SMS | _Narator
                leftCharacterHolder.transform.parent.GetComponent<Animator>().Play("Show", 0, 0f);
                //if the thinking bool(is changed with story line)
                if (mainCharacterIsThinking && mainCharacterActive && text != string.Empty)
                {
                    // Empty text shows no bubble at all. Otherwise the cloud is used only when the
                    // speaker is Me and a SelfCloud action is in effect.
                    leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("ShowText", 0, 0f);
                }
                else if (text != string.Empty)
                {
                    leftCharacterText.transform.parent.parent.GetComponent<Animator>().Play("ShowText", 0, 0f);
                }
            }
            else if (lastCharacterName != characterName)
            {
                //this way the first line after the existing text in a text holder can be shown
                rightCharacterText.text = string.Empty;
                // Both sides' bubbles are blanked before the swap, so neither side still shows the
                // previous line when its bubble is shown again.
                rightCharacterCloudText.text = string.Empty;
                leftCharacterText.text = string.Empty;
                leftCharacterCloudText.text = string.Empty;

                // When the current side is left, the new speaker moves to the right holder, and
                // the branch below does the reverse; for example, speakers A, B, A appear left,
                // right, left. SetParent keeps the world transform, so scale and anchored position
                // are reset afterwards.
                if (activeCharacterPosition == "left")
                {
                    //setup active character index
                    for (int i = 0; i < listOfCharacters.Count; i++)
                    {
                        if (listOfCharacters[i].name == characterName)
                        {
                            listOfCharacters[i].gameObject.SetActive(true);
                            listOfCharacters[i].transform.SetParent(rightCharacterHolder.transform);
                            listOfCharacters[i].transform.localScale = listOfCharacters[i].GetComponent<StoryCharacter>().scaleOnScene;
                            listOfCharacters[i].transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                            currentCharacterIndex = i;
                            break;
                        }
                    }
                    //if narratator tag is active
                    if (naratorActive)
                    {
                        // If a middle-holder speaker came before, the middle holder is hidden
                        // instead of the left one. Its text bubble is hidden too unless that
                        // speaker was SMS, which types into its own TextHolder rather than the
                        // middle text.
                        naratorActive = false;
                        middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Hide", 0, 0f);
                        //if it's not sms _Empty | _SMS | _Narator
                        if (!lastCharacterName.Contains("SMS"))
                        {
                            middleCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0f);
                        }
                    }
                    else
                    {
                        leftCharacterHolder.transform.parent.GetComponent<Animator>().Play("Hide", 0, 0f);
                        // HideText plays only on bubbles that are currently in their ShowText
                        // state, so a bubble that is already hidden is not animated again.
                        if (leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                        {
                            leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0f);
                        }
                        if (leftCharacterText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                        {
                            leftCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0f);
                        }
                    }

                    Camera.main.GetComponent<Animator>().Play("LeftToRight", 0, 0f);
                    // The 0.4 s pause lets the hide animations and the camera move play before the
                    // new side is shown.
                    yield return new WaitForSeconds(.4f);
                    rightCharacterText.text = string.Empty;
                    rightCharacterNameHolder.text = characterName;
                    rightCharacterHolder.transform.parent.GetComponent<Animator>().Play("Show", 0, 0f);
                    if (mainCharacterIsThinking && mainCharacterActive && text != string.Empty)
                    {
                        rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("ShowText", 0, 0f);
                    }
                    else if (text != string.Empty)
                    {
                        rightCharacterText.transform.parent.parent.GetComponent<Animator>().Play("ShowText", 0, 0f);
                    }
                    // Recording the new side makes the next speaker change go the other way.
                    activeCharacterPosition = "right";
                }
                else if (activeCharacterPosition == "right")
                {
                    //setup active character index
                    for (int i = 0; i < listOfCharacters.Count; i++)
                    {
                        if (listOfCharacters[i].name == characterName)
                        {
                            listOfCharacters[i].gameObject.SetActive(true);
                            listOfCharacters[i].transform.SetParent(leftCharacterHolder.transform);
                            listOfCharacters[i].transform.localScale = listOfCharacters[i].GetComponent<StoryCharacter>().scaleOnScene;
                            listOfCharacters[i].transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                            currentCharacterIndex = i;
                            break;
                        }
                    }

                    //if narratator tag is active
                    if (naratorActive)
                    {
                        // Mirror of the left-side case: a middle-holder speaker before this one
                        // hides the middle holder instead of the right holder.
                        naratorActive = false;
                        middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Hide", 0, 0f);
                        //if it's not sms _Empty | _SMS | _Narator
                        if (!lastCharacterName.Contains("SMS"))
                        {
                            middleCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0f);
                        }
                    }
                    else
                    {
                        rightCharacterHolder.transform.parent.GetComponent<Animator>().Play("Hide", 0, 0f);
                        if (rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                        {
                            rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0f);
                        }
                        if (rightCharacterText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                        {
                            rightCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0f);
                        }
                    }

                    // The RightToLeft camera move and the 0.4 s pause mirror the left-to-right
                    // case above.
                    Camera.main.GetComponent<Animator>().Play("RightToLeft", 0, 0f);
                    yield return new WaitForSeconds(.4f);
                    leftCharacterText.text = string.Empty;
                    leftCharacterNameHolder.text = characterName;
                    leftCharacterHolder.transform.parent.GetComponent<Animator>().Play("Show", 0, 0f);
                    if (mainCharacterIsThinking && mainCharacterActive && text != string.Empty)
                    {
                        leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("ShowText", 0, 0f);
                    }
                    else if (text != string.Empty)
                    {
                        leftCharacterText.transform.parent.parent.GetComponent<Animator>().Play("ShowText", 0, 0f);
                    }
                    activeCharacterPosition = "left";
                }
            }
            else if (activeCharacterPosition == "left" && !leftCharacterText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText") ||
                activeCharacterPosition == "left" && !leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
            {
                // The same speaker continues on the left. If Me is now thinking and the cloud is
                // not showing, the normal bubble is hidden and the cloud shows after 0.5 s.
                // Otherwise, if the normal bubble is not showing, a visible cloud is hidden once
                // Me has stopped thinking, and the normal bubble shows after 0.5 s if the cloud is
                // no longer in ShowText.
                if (mainCharacterIsThinking && mainCharacterActive && !leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                {
                    if (leftCharacterText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                    {
                        leftCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0f);
                    }
                    yield return new WaitForSeconds(.5f);
                    if (text != string.Empty)
                    {
                        leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("ShowText", 0, 0f);
                    }
                }
                else if (!leftCharacterText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                {
                    if (mainCharacterActive && !mainCharacterIsThinking)
                    {
                        if (leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                        {
                            leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0f);
                            yield return new WaitForEndOfFrame();
                        }
                    }
                    if (!leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                    {
                        yield return new WaitForSeconds(.5f);
                        if (text != string.Empty)
                        {
                            leftCharacterText.transform.parent.parent.GetComponent<Animator>().Play("ShowText", 0, 0f);
                        }
                    }
                }
            }
            else if (activeCharacterPosition == "right" && !rightCharacterText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText") ||
                activeCharacterPosition == "right" && !rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
            {
                // Mirror of the left-side logic for a speaker who stays on the right.
                if (mainCharacterIsThinking && mainCharacterActive && !rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                {
                    if (rightCharacterText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                    {
                        rightCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0f);
                    }
                    yield return new WaitForSeconds(.5f);
                    if (text != string.Empty)
                    {
                        rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("ShowText", 0, 0f);
                    }
                }
                else if (!rightCharacterText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                {
                    if (mainCharacterActive && !mainCharacterIsThinking)
                    {
                        if (rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                        {
                            rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0f);
                            yield return new WaitForEndOfFrame();
                        }
                    }
                    if (!rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                    {
                        yield return new WaitForSeconds(.5f);
                        if (text != string.Empty)
                        {
                            rightCharacterText.transform.parent.parent.GetComponent<Animator>().Play("ShowText", 0, 0f);
                        }
                    }
                }
            }

            // A change of speaker is recorded and followed by a 0.5 s pause. Repeated lines by the
            // same speaker skip this pause.
            if (characterName != lastCharacterName)
            {
                lastCharacterName = characterName;
                yield return new WaitForSeconds(.5f);
            }

            //Hiding of other characters that are not too the status quo
            for (int i = 0; i < listOfCharacters.Count; i++)
            {
                // Deactivates every other stored character, so only the current speaker can remain
                // active.
                if (listOfCharacters[i].name != characterName)
                {
                    listOfCharacters[i].gameObject.SetActive(false);
                }
            }

            // The emotion attribute is used directly as a state name on the Animator of the
            // speaker's first child; speakers whose name contains Phone skip this.
            // currentCharacterIndex points at this speaker only if a lookup above found the name
            // in listOfCharacters.
            if (!characterName.Contains("Phone"))
            {
                listOfCharacters[currentCharacterIndex].transform.GetChild(0).GetComponent<Animator>().Play(characterEmotion, 0, 0f);
            }

            // Types one character every 0.04 s, so a 50-character line takes about 2 s. When a tap
            // sets showFullMessage, the loop breaks and the full text is written at once. A
            // position other than left or right types nothing and leaves canTapToContinue false.
            switch (activeCharacterPosition)
            {
                case "left":
                    leftCharacterText.text = string.Empty;
                    leftCharacterCloudText.text = string.Empty;
                    for (int i = 0; i < text.Length; i++)
                    {
                        if (!showFullMessage)
                        {
                            if (mainCharacterActive && mainCharacterIsThinking)
                            {
                                leftCharacterCloudText.text += text[i];
                            }
                            else
                            {
                                leftCharacterText.text += text[i];
                            }
                            yield return new WaitForSeconds(0.04f);
                        }
                        else
                        {
                            break;
                        }
                    }
                    // The full text is assigned after the loop whether it ended normally or by a
                    // skip, so the bubble ends with the complete line in both cases.
                    if (mainCharacterActive && mainCharacterIsThinking)
                    {
                        leftCharacterCloudText.text = text;
                    }
                    else
                    {
                        leftCharacterText.text = text;
                    }
					
					// Clearing showFullMessage here stops a skip on this line from cutting the
					// next line short. canTapToContinue is set last, after the index has moved on.
					showFullMessage = false;
                    currentStoryLineIndex++;
                    canTapToContinue = true;

                    break;
                // Right-side typing mirrors the left case, using the right bubbles.
                case "right":
                    rightCharacterText.text = string.Empty;
                    rightCharacterCloudText.text = string.Empty;
                    for (int i = 0; i < text.Length; i++)
                    {
                        if (!showFullMessage)
                        {
                            if (mainCharacterActive && mainCharacterIsThinking)
                            {
                                rightCharacterCloudText.text += text[i];
                            }
                            else
                            {
                                rightCharacterText.text += text[i];
                            }
                            yield return new WaitForSeconds(0.04f);
                        }
                        else
                        {
                            break;
                        }
                    }
                    if (mainCharacterActive && mainCharacterIsThinking)
                    {
                        rightCharacterCloudText.text = text;
                    }
                    else
                    {
                        rightCharacterText.text = text;
                    }
					showFullMessage = false;
                    currentStoryLineIndex++;
                    canTapToContinue = true;

                    break;
                default:
                    break;
            }
        }
        else if (characterName.Contains("Narator") || characterName.Contains("Note"))
        {
            // Narator and Note speakers use the middle holder and show only the part of the name
            // before the first underscore; for example, "Narator_1" shows as "Narator".
            // naratorActive tells the next side speaker to hide the middle holder.
            naratorActive = true;
            if (lastCharacterName == string.Empty)
            {
                //setup active character index
                activeCharacterPosition = "right";
                // When the scene opens with a narrator, activeCharacterPosition is set to right.
                // The first side character who speaks afterwards therefore takes the right-to-left
                // path and appears on the left.
                for (int i = 0; i < listOfCharacters.Count; i++)
                {
                    if (listOfCharacters[i].name == characterName)
                    {
                        listOfCharacters[i].gameObject.SetActive(true);
                        currentCharacterIndex = i;
                        break;
                    }
                }

                middleCharacterNameHolder.text = characterName.Split('_')[0];

                middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Show", 0, 0f);
                if (text != string.Empty)
                {
                    middleCharacterText.transform.parent.parent.GetComponent<Animator>().Play("ShowText", 0, 0f);
                }
            }
            else if (lastCharacterName != characterName)
            {

                // Coming from a side character, that side is hidden and, after 0.4 s, the narrator
                // takes the middle holder. activeCharacterPosition is left unchanged, so the next
                // side speaker takes the side opposite the last side speaker.
                if (!lastCharacterName.Contains("Narator") && !lastCharacterName.Contains("SMS") && !lastCharacterName.Contains("Note"))
                {
                    if (activeCharacterPosition == "left")
                    {
                        for (int i = 0; i < listOfCharacters.Count; i++)
                        {
                            if (listOfCharacters[i].name == characterName)
                            {
                                listOfCharacters[i].gameObject.SetActive(true);
                                listOfCharacters[i].transform.SetParent(middleCharacterHolder.transform);
                                listOfCharacters[i].transform.localScale = listOfCharacters[i].GetComponent<StoryCharacter>().scaleOnScene;
                                listOfCharacters[i].transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                                currentCharacterIndex = i;
                                break;
                            }
                        }
                        leftCharacterHolder.transform.parent.GetComponent<Animator>().Play("Hide", 0, 0f);
                        if (leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                        {
                            leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0f);
                        }
                        if (leftCharacterText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                        {
                            leftCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0f);
                        }
                        yield return new WaitForSeconds(.4f);
                        middleCharacterText.text = string.Empty;
                        middleCharacterNameHolder.text = characterName.Split('_')[0];
                        middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Show", 0, 0f);
                        if (text != string.Empty)
                        {
                            middleCharacterText.transform.parent.parent.GetComponent<Animator>().Play("ShowText", 0, 0f);
                        }
                    }
                    else if (activeCharacterPosition == "right")
                    {
                        for (int i = 0; i < listOfCharacters.Count; i++)
                        {
                            if (listOfCharacters[i].name == characterName)
                            {
                                listOfCharacters[i].gameObject.SetActive(true);
                                listOfCharacters[i].transform.SetParent(middleCharacterHolder.transform);
                                listOfCharacters[i].transform.localScale = listOfCharacters[i].GetComponent<StoryCharacter>().scaleOnScene;
                                listOfCharacters[i].transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                                currentCharacterIndex = i;
                                break;
                            }
                        }
                        rightCharacterHolder.transform.parent.GetComponent<Animator>().Play("Hide", 0, 0f);
                        if (rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                        {
                            rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0f);
                        }
                        if (rightCharacterText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                        {
                            rightCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0f);
                        }
                        yield return new WaitForSeconds(.4f);
                        middleCharacterText.text = string.Empty;
                        middleCharacterNameHolder.text = characterName.Split('_')[0];
                        middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Show", 0, 0f);
                        if (text != string.Empty)
                        {
                            middleCharacterText.transform.parent.parent.GetComponent<Animator>().Play("ShowText", 0, 0f);
                        }
                    }
                }
                else
                {
                    // Coming from another middle speaker (a different Narator, Note or SMS name),
                    // the middle holder and its text are hidden first. Then the new speaker is
                    // reparented under the holder and all others are deactivated before the holder
                    // shows again.
                    middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Hide", 0, 0f);
                    middleCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0f);
                    yield return new WaitForSeconds(.4f);
                    for (int i = 0; i < listOfCharacters.Count; i++)
                    {
                        if (listOfCharacters[i].name == characterName)
                        {
                            listOfCharacters[i].gameObject.SetActive(true);
                            listOfCharacters[i].transform.SetParent(middleCharacterHolder.transform);
                            listOfCharacters[i].transform.localScale = listOfCharacters[i].GetComponent<StoryCharacter>().scaleOnScene;
                            listOfCharacters[i].transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                            currentCharacterIndex = i;
                            // continue skips the deactivation below only for the matching
                            // character; the loop still visits the whole list.
                            continue;
                        }
                        listOfCharacters[i].gameObject.SetActive(false);
                    }
                    middleCharacterText.text = string.Empty;
                    middleCharacterNameHolder.text = characterName.Split('_')[0];
                    middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Show", 0, 0f);
                    if (text != string.Empty)
                    {
                        middleCharacterText.transform.parent.parent.GetComponent<Animator>().Play("ShowText", 0, 0f);
                    }
                }
            }

            // A new middle speaker is recorded and followed by the same 0.5 s pause as side
            // speakers.
            if (characterName != lastCharacterName)
            {
                Debug.Log("Setovanje karaktera na Narator");
                lastCharacterName = characterName;
                yield return new WaitForSeconds(.5f);
            }

            //Hiding of other characters that are not too the status quo
            for (int i = 0; i < listOfCharacters.Count; i++)
            {
                if (listOfCharacters[i].name != characterName)
                {
                    listOfCharacters[i].gameObject.SetActive(false);
                }
            }
            // Narrator text is typed into the middle text at the same 0.04 s pace, with the same
            // skip, finish and index rules as side speakers.
            middleCharacterText.text = string.Empty;
            for (int i = 0; i < text.Length; i++)
            {
                if (!showFullMessage)
                {
                    middleCharacterText.text += text[i];
                    yield return new WaitForSeconds(0.04f);
                }
                else
                {
                    break;
                }
            }
            middleCharacterText.text = text;

            showFullMessage = false;
            currentStoryLineIndex += 1;
            canTapToContinue = true;
        }
        else if (characterName.Contains("SMS"))
        {
            // SMS speakers also take the middle holder, but their text is typed into the
            // character's own TextHolder/CharacterTextHolder/Text and name tag. The SMS path never
            // plays ShowText on the middle text bubble.
            naratorActive = true;
            if (lastCharacterName == string.Empty)
            {
                //setup active character index
                activeCharacterPosition = "right";
                for (int i = 0; i < listOfCharacters.Count; i++)
                {
                    if (listOfCharacters[i].name == characterName)
                    {
                        listOfCharacters[i].gameObject.SetActive(true);
                        currentCharacterIndex = i;
                        break;
                    }
                }

                middleCharacterNameHolder.text = characterName.Split('_')[0];

                // Opening the scene with SMS shows only the middle holder; the message appears
                // inside the character's own TextHolder.
                middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Show", 0, 0f);
            }
            else if (lastCharacterName != characterName)
            {

                if (!lastCharacterName.Contains("Narator") && !lastCharacterName.Contains("SMS") && !lastCharacterName.Contains("Note"))
                {
                    if (activeCharacterPosition == "left")
                    {
                        for (int i = 0; i < listOfCharacters.Count; i++)
                        {
                            if (listOfCharacters[i].name == characterName)
                            {
                                listOfCharacters[i].gameObject.SetActive(true);
                                listOfCharacters[i].transform.SetParent(middleCharacterHolder.transform);
                                listOfCharacters[i].transform.localScale = listOfCharacters[i].GetComponent<StoryCharacter>().scaleOnScene;
                                listOfCharacters[i].transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                                currentCharacterIndex = i;
                                break;
                            }
                        }
                        leftCharacterHolder.transform.parent.GetComponent<Animator>().Play("Hide", 0, 0f);
                        if (leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                        {
                            leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0f);
                        }
                        if (leftCharacterText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                        {
                            leftCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0f);
                        }
                        yield return new WaitForSeconds(.4f);
                        middleCharacterText.text = string.Empty;
                        middleCharacterNameHolder.text = characterName.Split('_')[0];
                        middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Show", 0, 0f);
                    }
                    else if (activeCharacterPosition == "right")
                    {
                        for (int i = 0; i < listOfCharacters.Count; i++)
                        {
                            if (listOfCharacters[i].name == characterName)
                            {
                                listOfCharacters[i].gameObject.SetActive(true);
                                listOfCharacters[i].transform.SetParent(middleCharacterHolder.transform);
                                listOfCharacters[i].transform.localScale = listOfCharacters[i].GetComponent<StoryCharacter>().scaleOnScene;
                                listOfCharacters[i].transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                                currentCharacterIndex = i;
                                break;
                            }
                        }
                        rightCharacterHolder.transform.parent.GetComponent<Animator>().Play("Hide", 0, 0f);
                        if (rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                        {
                            rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0f);
                        }
                        if (rightCharacterText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                        {
                            rightCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0f);
                        }
                        yield return new WaitForSeconds(.4f);
                        middleCharacterText.text = string.Empty;
                        middleCharacterNameHolder.text = characterName.Split('_')[0];
                        middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Show", 0, 0f);
                    }
                }
                else if (lastCharacterName.Contains("Narator") || lastCharacterName.Contains("Note"))
                {
                    // Coming from a Narator or Note, both the middle holder and its text bubble
                    // are hidden. Coming from a different SMS name (the else below), only the
                    // holder is hidden, because SMS does not use the middle bubble.
                    middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Hide", 0, 0f);
                    middleCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0f);
                    yield return new WaitForSeconds(.4f);
                    for (int i = 0; i < listOfCharacters.Count; i++)
                    {
                        if (listOfCharacters[i].name == characterName)
                        {
                            listOfCharacters[i].gameObject.SetActive(true);
                            listOfCharacters[i].transform.SetParent(middleCharacterHolder.transform);
                            listOfCharacters[i].transform.localScale = listOfCharacters[i].GetComponent<StoryCharacter>().scaleOnScene;
                            listOfCharacters[i].transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                            currentCharacterIndex = i;
                            continue;
                        }
                        listOfCharacters[i].gameObject.SetActive(false);
                    }
                    middleCharacterText.text = string.Empty;
                    middleCharacterNameHolder.text = characterName.Split('_')[0];
                    middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Show", 0, 0f);
                }
                else
                {
                    middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Hide", 0, 0f);
                    yield return new WaitForSeconds(.4f);
                    for (int i = 0; i < listOfCharacters.Count; i++)
                    {
                        if (listOfCharacters[i].name == characterName)
                        {
                            listOfCharacters[i].gameObject.SetActive(true);
                            listOfCharacters[i].transform.SetParent(middleCharacterHolder.transform);
                            listOfCharacters[i].transform.localScale = listOfCharacters[i].GetComponent<StoryCharacter>().scaleOnScene;
                            listOfCharacters[i].transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                            currentCharacterIndex = i;
                            continue;
                        }
                        listOfCharacters[i].gameObject.SetActive(false);
                    }
                    middleCharacterText.text = string.Empty;
                    middleCharacterNameHolder.text = characterName.Split('_')[0];
                    middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Show", 0, 0f);
                }
            }
            else if(listOfCharacters[currentCharacterIndex].transform.Find("TextHolder").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("SMSDefault"))
            {
                // The same SMS speaker again: if its TextHolder is still in the SMSDefault state,
                // OpenSMS plays and the line waits 1 s for it before typing.
                listOfCharacters[currentCharacterIndex].transform.Find("TextHolder").GetComponent<Animator>().Play("OpenSMS", 0, 0f);
                yield return new WaitForSeconds(1f);
            }

            if (characterName != lastCharacterName)
            {
                lastCharacterName = characterName;
                yield return new WaitForSeconds(.5f);
            }

            //Hiding of other characters that are not too the status quo
            for (int i = 0; i < listOfCharacters.Count; i++)
            {
                if (listOfCharacters[i].name != characterName)
                {
                    listOfCharacters[i].gameObject.SetActive(false);
                }
            }
            // These child paths must exist in the SMS character prefab. A missing child makes Find
            // return null, and the following GetComponent call throws.
            Text currentCharacterText = listOfCharacters[currentCharacterIndex].transform.Find("TextHolder/CharacterTextHolder/Text").GetComponent<Text>();

            currentCharacterText.text = string.Empty;
            for (int i = 0; i < text.Length; i++)
            {
                if (!showFullMessage)
                {
                    currentCharacterText.text += text[i];
                    yield return new WaitForSeconds(0.04f);
                }
                else
                {
                    break;
                }
            }
            currentCharacterText.text = text;

            // The name tag shows the name up to the first underscore, as for the middle name
            // holder.
            listOfCharacters[currentCharacterIndex].transform.Find("TextHolder/NameTagHolder/Text").GetComponent<Text>().text = characterName.Split('_')[0];

            // The middle text also receives the full SMS text, although the SMS path does not play
            // ShowText on that bubble.
            middleCharacterText.text = text;

            showFullMessage = false;
            currentStoryLineIndex += 1;
            canTapToContinue = true;
        }
        else if (characterName.Contains("Empty"))
        {
            // An Empty speaker shows nothing and goes straight to the line at
            // currentStoryLineIndex, without incrementing it or enabling taps.
            ShowNextLine();
        }
    }

    //void that handles the story line of type story line
    public void ShowNextLine()
    {
        //with every new line distinct action(if there are any) is called or a shot after the line is finished
        if (storyLineItem.lines[currentStoryLineIndex].action.Length > 1)
        {
            //Update list of actions
            listOfActions.AddRange(storyLineItem.lines[currentStoryLineIndex].action.Split('#').ToList<string>());

        }
        // Plays the line at currentStoryLineIndex, which TypeText has already moved past the line
        // just finished. The line's '#'-separated actions are queued first, so TypeText runs them
        // before the text appears. The caller must already have checked that the index is below
        // lines.Count; ShowFullText does.
        StartCoroutine(TypeText(storyLineItem.lines[currentStoryLineIndex].actor, storyLineItem.lines[currentStoryLineIndex].emotion, storyLineItem.lines[currentStoryLineIndex].text));
    }

    //When user taps the text screen if the text is still typed out, skip onto the next line or finish the off with a beautiful finally onto a next "interaction"
    public void ShowFullText()
    {
        // Tap handler. While a line is still typing (canTapToContinue false), a tap sets
        // showFullMessage so TypeText finishes the line at once. Once a line is done, a tap clears
        // canTapToContinue, so later taps count only as skips until the next line completes, and
        // the scene advances according to currentStoryLineType.
        if (canTapToContinue)
        {
            StorySoundManager.storySoundManager.Play_ClickSound();
            canTapToContinue = false;

            switch (currentStoryLineType)
            {
                case "StoryLine":
                    // All lines of the item have played once the index reaches lines.Count; for
                    // example, 3 lines end at index 3. The next storyItem then loads if one is
                    // left, and after the last item the scene ends.
                    if (currentStoryLineIndex >= storyLineItem.lines.Count)
                    { 
                        if (currentStoryItemIndex < xml.SelectNodes("xml/storyItem").Count - 1)
                        { 
                            currentStoryItemIndex++;
                            LoadStoryItem(currentStoryItemIndex);
                        }
                        else
                        {
                            //hide animations
                            if (!lastCharacterName.Contains("Narator") && !lastCharacterName.Contains("SMS") && !lastCharacterName.Contains("Note"))
                            {
                                // Ending: the last speaker's side holder is hidden together with
                                // whichever bubble it used, or the middle holder and text for
                                // Narator, SMS and Note speakers, and then the shared background
                                // is hidden.
                                if (activeCharacterPosition == "left")
                                {
                                    leftCharacterHolder.transform.parent.GetComponent<Animator>().Play("Hide", 0, 0f);
                                    if (mainCharacterIsThinking && mainCharacterActive)
                                    {
                                        leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0f);

                                    }
                                    else
                                    {
                                        leftCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0f);
                                    }
                                }
                                else if (activeCharacterPosition == "right")
                                {
                                    rightCharacterHolder.transform.parent.GetComponent<Animator>().Play("Hide", 0, 0f);
                                    if (mainCharacterIsThinking && mainCharacterActive)
                                    {
                                        rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0f);
                                    }
                                    else
                                    {
                                        rightCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0f);
                                    }
                                }
                            }
                            else
                            {
                                middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Hide", 0, 0f);
                                middleCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0f);
                            }
                            transparentBackgroundAnimator.Play("Hide", 0, 0f);
                            //the story is finished, give the full score for the level
                            switch (GlobalVariables.levelStarsDifficulty[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel])
                            {
                                case 0:
                                    // The score is set to element 4 of the star-value table chosen
                                    // by the level's difficulty (0 to 4). Any other difficulty
                                    // leaves the score unchanged before GameOver is called.
                                    GameplayManager.gameplayManager.score = GlobalVariables.starValuesLevel1[4];
                                    break;
                                case 1:
                                    GameplayManager.gameplayManager.score = GlobalVariables.starValuesLevel2[4];
                                    break;
                                case 2:
                                    GameplayManager.gameplayManager.score = GlobalVariables.starValuesLevel3[4];
                                    break;
                                case 3:
                                    GameplayManager.gameplayManager.score = GlobalVariables.starValuesLevel4[4];
                                    break;
                                case 4:
                                    GameplayManager.gameplayManager.score = GlobalVariables.starValuesLevel5[4];
                                    break;
                                default:
                                    break;
                            }
                            // GameOver is called right after the hide animations start; nothing
                            // here waits for them to finish.
                            GameplayManager.gameplayManager.GameOver();

                        }
                    }
                    else
                    {
                        ShowNextLine();
                    }
                    break;
                case "Choices":
                    // Choices are built on the tap after the question line has typed, when
                    // TypeText has moved the index from 0 to 1. The question prefab was the last
                    // child added to a holder, so it is destroyed first, and then buttons beyond
                    // the new answer count are removed.
                    if (currentStoryLineIndex == 1)
                    {
                        //Destroy choices that don't have a text tag
                        if (activeCharacterPosition == "left")
                        {
                            if (leftCharacterChoicesHolder.childCount > 0)
                            {
                                // Destroy takes effect at the end of the frame, so childCount
                                // below still includes the question being destroyed. For example,
                                // with 3 old buttons plus the question (childCount 4) and 2 new
                                // answers, child 3 is destroyed, the trim loop destroys children 3
                                // and 2, and children 0 and 1 are reused.
                                Destroy(leftCharacterChoicesHolder.GetChild(leftCharacterChoicesHolder.childCount - 1).gameObject);
                            }
                            if (choicesItem.answers.Count < leftCharacterChoicesHolder.childCount)
                            {
                                for (int i = leftCharacterChoicesHolder.childCount - 1; i > choicesItem.answers.Count - 1; i--)
                                {
                                    Destroy(leftCharacterChoicesHolder.GetChild(i).gameObject);
                                }
                            }
                        }
                        if (activeCharacterPosition == "right")
                        {
                            if (rightCharacterChoicesHolder.childCount > 0)
                            {
                                Destroy(rightCharacterChoicesHolder.GetChild(rightCharacterChoicesHolder.childCount - 1).gameObject);
                            }
                            if (choicesItem.answers.Count < rightCharacterChoicesHolder.childCount)
                            {
                                for (int i = rightCharacterChoicesHolder.childCount - 1; i > choicesItem.answers.Count - 1; i--)
                                {
                                    Destroy(rightCharacterChoicesHolder.GetChild(i).gameObject);
                                }
                            }
                        }



                        for (int i = 0; i < choicesItem.answers.Count; i++)
                        {
                            //instantiate new choice buttons and fill in the question answers
                            if (activeCharacterPosition == "left")
                            {
                                // The -2 allows for the question object, which is still counted.
                                // With childCount 4 and 4 answers, children 0 to 2 are refilled
                                // and answer 3 gets a new button; with an empty holder (childCount
                                // 0), every answer gets a new button.
                                if (i > leftCharacterChoicesHolder.childCount - 2)
                                {
                                    GameObject newChoice = Instantiate(choicePrefab, leftCharacterChoicesHolder);
                                    newChoice.transform.localScale = Vector3.one;
                                    newChoice.transform.Find("Text").GetComponent<Text>().text = choicesItem.answers[i].text;
                                    // Each button gets the answer's idResponse and price, and
                                    // responseSelected is reset so the new set of buttons starts
                                    // unpicked.
                                    newChoice.GetComponent<ChoiceButton>().responseIndex = choicesItem.answers[i].idResponse;
                                    newChoice.GetComponent<ChoiceButton>().SetPrice(choicesItem.answers[i].price);
                                    responseSelected = false;
                                }
                                else
                                {
                                    leftCharacterChoicesHolder.GetChild(i).transform.Find("Text").GetComponent<Text>().text = choicesItem.answers[i].text;
                                    leftCharacterChoicesHolder.GetChild(i).GetComponent<ChoiceButton>().responseIndex = choicesItem.answers[i].idResponse;
                                    leftCharacterChoicesHolder.GetChild(i).GetComponent<ChoiceButton>().SetPrice(choicesItem.answers[i].price);
                                    responseSelected = false;
                                }
                            }
                            else if (activeCharacterPosition == "right")
                            {
                                if (i > rightCharacterChoicesHolder.childCount - 2)
                                {
                                    GameObject newChoice = Instantiate(choicePrefab, rightCharacterChoicesHolder);
                                    newChoice.transform.localScale = Vector3.one;
                                    newChoice.transform.Find("Text").GetComponent<Text>().text = choicesItem.answers[i].text;
                                    // The right holder follows the same create-or-reuse rule as
                                    // the left one.
                                    newChoice.GetComponent<ChoiceButton>().responseIndex = choicesItem.answers[i].idResponse;
                                    newChoice.GetComponent<ChoiceButton>().SetPrice(choicesItem.answers[i].price);
                                    responseSelected = false;
                                }
                                else
                                {
                                    rightCharacterChoicesHolder.GetChild(i).transform.Find("Text").GetComponent<Text>().text = choicesItem.answers[i].text;
                                    rightCharacterChoicesHolder.GetChild(i).GetComponent<ChoiceButton>().responseIndex = choicesItem.answers[i].idResponse;
                                    rightCharacterChoicesHolder.GetChild(i).GetComponent<ChoiceButton>().SetPrice(choicesItem.answers[i].price);
                                    responseSelected = false;
                                }
                            }
                        }
                        //instantiate question prefab seperetly!
                        if (activeCharacterPosition == "left")
                        {
                            // The question is added after the buttons, which makes it the last
                            // child, and the cleanup above relies on that the next time. Its text
                            // gets the same **** name substitution as spoken lines.
                            GameObject newQuestion = Instantiate(questionPrefab, leftCharacterChoicesHolder);
                            newQuestion.transform.localScale = Vector3.one;
                            newQuestion.transform.Find("Text").GetComponent<Text>().text = choicesItem.question.text.Replace("****", GlobalVariables.mainCharacterName);
                        }
                        else if (activeCharacterPosition == "right")
                        {
                            GameObject newQuestion = Instantiate(questionPrefab, rightCharacterChoicesHolder);
                            newQuestion.transform.localScale = Vector3.one;
                            newQuestion.transform.Find("Text").GetComponent<Text>().text = choicesItem.question.text.Replace("****", GlobalVariables.mainCharacterName);
                        }
                        //Check if Narrator text was visible and change with the first character
                        //Show main character on the scene(text holder at least)
                        bool narratorIsVisible = false;
                        // If a narrator spoke last, no side holder is showing, so the narrator is
                        // hidden and Me is shown on the current side. lastCharacterName becomes
                        // Me, so a first branch line spoken by Me counts as the same speaker. Me
                        // is loaded first if it was never loaded.
                        if (lastCharacterName.Contains("Narator"))
                        {
                            narratorIsVisible = true;
                            naratorActive = false;
                            middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Hide", 0, 0f);
                            middleCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0f);
                            mainCharacterActive = true;
                            //Fake the system to nieve it that was the active character
                            lastCharacterName = "Me";
                            //recreate showing of one of the main character avatars
                            if (activeCharacterPosition == "left")
                            {
                                bool isStored = false;
                                for (int i = 0; i < listOfCharacters.Count; i++)
                                {
                                    if (listOfCharacters[i].name == "Me")
                                    {
                                        isStored = true;
                                    }
                                }

                                if (!isStored)
                                {
                                    // Me is loaded under the left holder here and then placed by
                                    // the loop below, which looks up lastCharacterName, now Me.
                                    GameObject newCharacter = Instantiate(Resources.Load("Characters/Me/Character")) as GameObject;
                                    newCharacter.transform.parent = leftCharacterHolder.transform;
                                    newCharacter.transform.localScale = newCharacter.GetComponent<StoryCharacter>().scaleOnScene;
                                    newCharacter.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                                    listOfCharacters.Add(newCharacter.GetComponent<StoryCharacter>());

                                    newCharacter.SetActive(false);
                                }

                                for (int i = 0; i < listOfCharacters.Count; i++)
                                {
                                    if (listOfCharacters[i].name == lastCharacterName)
                                    {
                                        listOfCharacters[i].gameObject.SetActive(true);
                                        listOfCharacters[i].transform.SetParent(leftCharacterHolder.transform);
                                        listOfCharacters[i].transform.localScale = listOfCharacters[i].GetComponent<StoryCharacter>().scaleOnScene;
                                        listOfCharacters[i].transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                                        currentCharacterIndex = i;
                                        break;
                                    }
                                }
                                leftCharacterHolder.transform.parent.GetComponent<Animator>().Play("Show", 0, 0f);
                            }
                            else if (activeCharacterPosition == "right")
                            {
                                bool isStored = false;
                                for (int i = 0; i < listOfCharacters.Count; i++)
                                {
                                    if (listOfCharacters[i].name == "Me")
                                    {
                                        isStored = true;
                                    }
                                }

                                if (!isStored)
                                {
                                    // On the right side, Me is loaded under the right holder and
                                    // then placed by the same lookup by name.
                                    GameObject newCharacter = Instantiate(Resources.Load("Characters/Me/Character")) as GameObject;
                                    newCharacter.transform.parent = rightCharacterHolder.transform;
                                    newCharacter.transform.localScale = newCharacter.GetComponent<StoryCharacter>().scaleOnScene;
                                    newCharacter.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                                    listOfCharacters.Add(newCharacter.GetComponent<StoryCharacter>());

                                    newCharacter.SetActive(false);
                                }

                                for (int i = 0; i < listOfCharacters.Count; i++)
                                {
                                    if (listOfCharacters[i].name == lastCharacterName)
                                    {
                                        listOfCharacters[i].gameObject.SetActive(true);
                                        listOfCharacters[i].transform.SetParent(rightCharacterHolder.transform);
                                        listOfCharacters[i].transform.localScale = listOfCharacters[i].GetComponent<StoryCharacter>().scaleOnScene;
                                        listOfCharacters[i].transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                                        currentCharacterIndex = i;
                                        break;
                                    }
                                }
                                rightCharacterHolder.transform.parent.GetComponent<Animator>().Play("Show", 0, 0f);
                            }

                        }

                        //Show choice holders for the seleted position
                        if (activeCharacterPosition == "left")
                        {
                            // Shows the background and the panel for the current side. The
                            // speaker's bubble is hidden first unless the last speaker was a
                            // narrator, whose text was already hidden above.
                            leftCharacterChoicesHolder.parent.parent.Find("ChoicesTransparentBG").GetComponent<Animator>().Play("BGShow", 0, 0f);
                            if (!narratorIsVisible)
                            {
                                if (mainCharacterIsThinking && mainCharacterActive)
                                {
                                    leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0f);
                                }
                                else
                                {
                                    leftCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0f);
                                }
                            }
                            leftCharacterChoicesHolder.parent.GetComponent<Animator>().Play("ShowChoices", 0, 0f);
                        }
                        else if (activeCharacterPosition == "right")
                        {
                            rightCharacterChoicesHolder.parent.parent.Find("ChoicesTransparentBG").GetComponent<Animator>().Play("BGShow", 0, 0f);
                            if (!narratorIsVisible)
                            {
                                if (mainCharacterIsThinking && mainCharacterActive)
                                {
                                    rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0f);
                                }
                                else
                                {
                                    rightCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0f);
                                }
                            }
                            rightCharacterChoicesHolder.parent.GetComponent<Animator>().Play("ShowChoices", 0, 0f);
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        else
        {
            // While a line is typing or transitioning, only the first tap sets showFullMessage and
            // plays the click sound; further taps before the line ends do nothing.
            if (!showFullMessage)
            {
                StorySoundManager.storySoundManager.Play_ClickSound();
                showFullMessage = true;
            }
        }
    }

    /// <summary>
    /// Runs one action string of the form Type_Value, taken from a line's '#'-separated action
    /// attribute; for example, "Condition_X" has type Condition and value X. The value is checked
    /// first for bubble and timing effects, then the type picks the main effect. A string without
    /// an underscore makes Split('_')[1] throw IndexOutOfRangeException.
    /// </summary>
    public void DoTheAction(string action)
    {
        string actionType = action.Split('_')[0];
        string variables = action.Split('_')[1];
        // SelfCloud turns on the thought cloud for Me's following lines and SelfCloudStop turns it
        // off. Every value except Bell sets the post-action wait to 0.
        switch (variables)
        {
            case "SelfCloud":
                currentActionLenght = 0f;
                mainCharacterIsThinking = true;
                break;
            case "SelfCloudStop":
                currentActionLenght = 0f;
                mainCharacterIsThinking = false;
                break;
            case "Bell":
                break;
            default:
                currentActionLenght = 0f;
                break;
        }

        switch (actionType)
        {
            case "NextScene":
                //Pick the next scene depending on the stored conditions
                if (variables == "Check")
                {
                    // NextScene_Check replaces the value with a scene number for six specific
                    // scenes, chosen from the stored conditions; when both conditions are stored,
                    // the first one checked wins. If neither is stored, or the scene is not one of
                    // these six, the value stays "Check" and is padded and looked up like any
                    // other value, becoming "0000Check".
                    if (xmlName == "scene_0081")
                    {
                        if (GlobalVariables.listOfConditions.Contains("Duncan"))
                        {
                            variables = "82a";
                        }
                        else if (GlobalVariables.listOfConditions.Contains("Jason"))
                        {
                            variables = "82b";
                        }
                    }
                    if (xmlName == "scene_0085")
                    {
                        if (GlobalVariables.listOfConditions.Contains("Duncan"))
                        {
                            variables = "86a";
                        }
                        else if (GlobalVariables.listOfConditions.Contains("Jason"))
                        {
                            variables = "86b";
                        }
                    }
                    if (xmlName == "scene_0093")
                    {
                        if (GlobalVariables.listOfConditions.Contains("Duncan"))
                        {
                            variables = "94a";
                        }
                        else if (GlobalVariables.listOfConditions.Contains("Jason"))
                        {
                            variables = "94b";
                        }
                    }
                    if (xmlName == "scene_0115")
                    {
                        if (GlobalVariables.listOfConditions.Contains("Duncan"))
                        {
                            variables = "116a";
                        }
                        else if (GlobalVariables.listOfConditions.Contains("Jason"))
                        {
                            variables = "116b";
                        }
                    }
                    if (xmlName == "scene_0121")
                    {
                        if (GlobalVariables.listOfConditions.Contains("Duncan"))
                        {
                            variables = "122a";
                        }
                        else if (GlobalVariables.listOfConditions.Contains("Jason"))
                        {
                            variables = "122b";
                        }
                    }
                    if (xmlName == "scene_0123")
                    {
                        if (GlobalVariables.listOfConditions.Contains("Duncan"))
                        {
                            variables = "124a";
                        }
                        else if (GlobalVariables.listOfConditions.Contains("Jason"))
                        {
                            variables = "124b";
                        }
                    }
                }

                //Padding with 0 between numbers is kind of a "must keep"
                int letterCount = Regex.Matches(variables, "[a-zA-Z]").Count;
                // Zero-pads the non-letter part of the value to four characters. "82a" has 1
                // letter and 2 other characters, so 2 zeros give "0082a" and the file name
                // scene_0082a.xml. "116b" gets one zero, and values with four or more non-letter
                // characters are left unchanged.
                if (variables.Length - letterCount < 4)
                {
                    string tempVariables = variables;
                    for (int i = 0; i < 4 - (variables.Length - letterCount); i++)
                    {
                        tempVariables = "0" + tempVariables;
                    }
                    variables = tempVariables;
                }

                // If a choice response is pending on an item's first line, it picks the location
                // directly. The entry of possibleStoryLocationsFromXml at index
                // storyLocations.Count is split on '!', and the response index selects the part,
                // provided it is within range.
                if (selectedChoiceResponseIndex != -1 && currentStoryLineIndex == 0 && selectedChoiceResponseIndex < GlobalVariables.possibleStoryLocationsFromXml[GlobalVariables.storyLocations.Count].Split('!').Length)
                {
                    nextStoryXml = "scene_" + variables + ".xml";
                    nextStoryLocation = GlobalVariables.possibleStoryLocationsFromXml[GlobalVariables.storyLocations.Count].Split('!')[selectedChoiceResponseIndex];
                }
                else
                {

                    // Otherwise every '!'-separated level entry is searched for the scene file.
                    // Its position k inside the first entry that contains it picks the location
                    // part at the same position. The breaks at each loop level keep that first
                    // match.
                    nextStoryXml = "scene_" + variables + ".xml";
                    bool found = false;
                    int choiceIndex = -1;
                    for (int j = 0; j < GlobalVariables.storyLevelXmls.Length; j++)
                    {
                        for (int i = 0; i < GlobalVariables.storyLevelXmls[j].Count; i++)
                        {
                            if (!found && GlobalVariables.storyLevelXmls[j][i].Split('!').Length > 1)
                            {
                                string[] values = GlobalVariables.storyLevelXmls[j][i].Split('!');
                                for (int k = 0; k < values.Length; k++)
                                {
                                    if (values[k] == nextStoryXml)
                                    {
                                        choiceIndex = k;
                                        found = true;
                                        break;

                                    }
                                }
                            }
                            else if (!found && GlobalVariables.storyLevelXmls[j][i] == nextStoryXml && GlobalVariables.storyLevelXmls[j][i] == "0")
                            {
                                nextStoryLocation = string.Empty;
                                nextStoryXml = string.Empty;
                                found = true;
                                break;
                            }

                            if (found)
                            {
                                break;
                            }

                        }
                        if (found)
                        {
                            break;
                        }
                    }

                    if (found)
                    {
                        // The location list entry at index storyLocations.Count must have at least
                        // choiceIndex + 1 parts, or this indexing throws.
                        nextStoryLocation = GlobalVariables.possibleStoryLocationsFromXml[GlobalVariables.storyLocations.Count].Split('!')[choiceIndex];
                    }
                    else
                    {
                        // With no match, both next-scene fields are cleared, as if no NextScene
                        // action had run.
                        nextStoryLocation = string.Empty;
                        nextStoryXml = string.Empty;
                    }
                }
                break;
            case "Condition":
                // A condition is queued only if it is not already stored globally. Repeats within
                // this scene are not filtered, so the same value can be added more than once.
                if (!GlobalVariables.listOfConditions.Contains(variables))
                {
                    listOfNewConditions.Add(variables);
                }
                break;
            case "Finished":
                // Finished_13 runs the same branch as NextScene_Check. Any other Finished value
                // has no effect here.
                if (variables == "13")
                {
                    DoTheAction("NextScene_Check");
                }

                break;
            case "SoundOn":
                break;
            default:
                break;
        }
    }
    #endregion

    #region StoryClasses
    //class that stores list of lines witch are playing withing one chain
    public class StoryLine
    {
        /// <summary>
        /// Lines of the current item in play order; currentStoryLineIndex indexes into this list.
        /// The list-taking constructor keeps the caller's list rather than copying it, so
        /// ClearAllLines later clears that same list.
        /// </summary>
        public List<Line> lines;

        public StoryLine()
        {
            lines = new List<Line>();
        }
        public StoryLine(List<Line> lines)
        {
            this.lines = lines;
        }

        public void ClearAllLines()
        {
            this.lines.Clear();
        }

        public void AddLinesToList(List<Line> newLines)
        {
            this.lines.AddRange(newLines);
        }
    }
    //class that store a single line, witch has too store an acor to specify a possition witch to show text on,
    //has to hold the emotion value that is played as animation on a sprite character under rect with a mask,
    //has to hold the text tofollow with the emotion, if the text is "empty" no animation is played, skipped to
    //the next line while the animation is still playing out
    public class Line
    {
        /// <summary>
        /// actor selects the holder and character in TypeText by its name rules, emotion is an
        /// Animator state name, and action holds '#'-separated Type_Value commands.
        /// </summary>
        public string actor;
        public string emotion;
        public string text;
        public string action;

        public Line(string actor, string emotion, string text)
        {
            this.actor = actor;
            this.emotion = emotion;
            this.text = text;
            // The empty action lets callers test action.Length without a null check. Lengths of 0
            // or 1 are treated as no action.
            this.action = string.Empty;
        }

        public Line(string actor, string emotion, string text, string action)
        {
            this.actor = actor;
            this.emotion = emotion;
            this.text = text;
            this.action = action;
        }
    }
    //class that hold the question item, with a list of answers
    //the answers are used for getting the idResopon, and form there branch out the story lines
    //by copying an element named storyItem from the xml and added an attribut receptiveResopon
    public class Choices
    {
        /// <summary>
        /// The question is typed like a spoken line and the answers become the choice buttons. Like
        /// StoryLine, the constructor keeps the given list, and later items reuse it through
        /// ClearAllAnswers and AddAnswersToList.
        /// </summary>
        public Line question;
        public List<Answer> answers;

        public Choices(Line question, List<Answer> answers)
        {
            this.question = question;
            this.answers = answers;
        }
        public void ClearAllAnswers()
        {
            this.answers.Clear();
        }

        public void AddAnswersToList(List<Answer> answers)
        {
            this.answers.AddRange(answers);
        }
    }
    //class that store an answer options for the choice, the way to next item istory item
    //player is able to tap off one of the answers and affect on progression in the story
    public class Answer
    {
        /// <summary>
        /// idResponse is copied to the button's response index. price is passed to
        /// ChoiceButton.SetPrice and is 0 when the XML has no price attribute.
        /// </summary>
        public int idResponse;
        public string text;
        public int price;

        public Answer(int idResponce, string text)
        {
            this.idResponse = idResponce;
            this.text = text;
            this.price = 0;
        }

        public Answer(int idResponce, string text, int price)
        {
            this.idResponse = idResponce;
            this.text = text;
            this.price = price;
        }
    }
    #endregion
}
