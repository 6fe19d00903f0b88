/*
 * Loads the list of promoted apps for this game from a remote XML feed when it has a newer
 * version. It falls back to a copy kept on the device, or else to an XML file and icons bundled in
 * Resources. Start reads the stored feed version and runs CheckAssetsAtPath, which builds the feed
 * address and then runs GetCrossPromotionData alongside the CheckTime countdown. Every loader
 * skips entries whose link contains this game's application ID and fills the shared
 * crossPromotionData list. Each one then sets loadingFinished, forces progress to 1 and sends one
 * of two binding messages.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

public class CrossPromotion : MonoBehaviour
{
    /// <summary>
    /// Cached scene instance; Instance fills it on first use by searching the scene, and returns
    /// null if no CrossPromotion exists.
    /// </summary>
    private static CrossPromotion instance;

    public static CrossPromotion Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(CrossPromotion)) as CrossPromotion;
            }
            return instance;
        }
    }

    /// <summary>
    /// Size of a full list: the remote feed must offer at least this many apps for other games, and
    /// the remote and cache loaders stop adding entries once the list holds this many.
    /// </summary>
    int numberOfApplications = 10;

    public static string testURL = "https://www.google.com/";
    public static string assetsPathXML = "https://www.content.example/content/ZenvirixHiddenObjectsV2/AssetbundlesPath.xml";

    public static string xmlURL;
    /// <summary>
    /// Feed version kept in PlayerPrefs; it stays 0 on a first run. When it equals the feed's
    /// version attribute, the kept copy is used instead of downloading icons.
    /// </summary>
    public static int version;

    public static float timeToDownloadXML = 2;
    /// <summary>
    /// Seconds allowed for the remote load, counted down per frame by CheckTime. It is static and
    /// not reset here, so a second load in the same session starts with whatever time is left.
    /// </summary>
    public static float timeToDownloadIcons = 15;

    /// <summary>
    /// Set by the remote and cache loaders only; LoadFromResources leaves it unchanged.
    /// </summary>
    public static bool crossPromotionLoaded;
    /// <summary>
    /// Set by every loader; it also ends the CheckTime loop early.
    /// </summary>
    public static bool loadingFinished;

    /// <summary>
    /// Runs from 0 to 1: each loaded icon adds progressStep, and each loader forces it to 1.0 when
    /// done.
    /// </summary>
    public static float progress;
    float progressStep;

    void Awake()
    {
        // Keeps the object, its list and its running coroutines alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    // Use this for initialization
    void Start ()
    {
        if (PlayerPrefs.HasKey("CrossPromotionVersion"))
        {
            version = PlayerPrefs.GetInt("CrossPromotionVersion");
        }
        else
        {
            PlayerPrefs.SetInt("CrossPromotionVersion", version);
            PlayerPrefs.Save();
        }
        // Started by name so the coroutines it chains can also be stopped by name.
        StartCoroutine("CheckAssetsAtPath");
    }

    IEnumerator CheckTime()
    {
        while (timeToDownloadIcons > 0 && !loadingFinished)
        {
            timeToDownloadIcons -= Time.deltaTime;
            yield return null;
        }

        if (!loadingFinished)
        {
            // The download that ran out of time is dropped, so the data loads once.
            StopCoroutine("GetCrossPromotionData");
            StartCoroutine("LoadCrossPromotionDataFromCache");
        }
    }

    IEnumerator CheckAssetsAtPath()
    {
        WWW www = new WWW(assetsPathXML);
        // Polls once per frame until the request ends, whether it succeeded or failed.
        while (!www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }

        if (www.error == null && www.isDone)
        {
            string xmlAsset = www.text;
            XElement xmlRoot = XElement.Parse(xmlAsset);
            IEnumerable<XElement> elements = xmlRoot.Elements();

            // Only the first child element is read, and it must be named "path". Its value is a
            // base address, so a base of "X/" with ID "abc" gives
            // "X/Android/abc/CrossPromotionData.xml".
            if (elements.ElementAt(0).Name.ToString().Equals("path"))
            {
                xmlURL = elements.ElementAt(0).Value;
                xmlURL = xmlURL + "Android/" + GlobalVariables.applicationID + "/CrossPromotionData.xml";
            }
        }

        // With no path file there is no address to ask, so the kept copy, else Resources, loads at once.
        if (xmlURL == null)
        {
            StartCoroutine("LoadCrossPromotionDataFromCache");
            yield break;
        }
        // Both run side by side; they are started by name because CheckTime stops the download
        // with StopCoroutine("GetCrossPromotionData").
        StartCoroutine("GetCrossPromotionData");
        StartCoroutine("CheckTime");
    }

    IEnumerator GetCrossPromotionData()
    {
        // A fresh list, so entries from an earlier load are not mixed into the new one.
        crossPromotionData = new List<CrossPromotionData>();

        WWW www = new WWW(xmlURL);
        yield return www;
        
        if (string.IsNullOrEmpty(www.error)) //STEP 1
        {
            string xmlAsset = www.text;
            XmlDocument xml = new XmlDocument();
            // With no resolver, external DTDs and entities named in the feed are not fetched while
            // loading.
            xml.XmlResolver = null;
            xml.LoadXml(xmlAsset);

            // Version comes from the root <xml> element; int.Parse throws if the attribute is not
            // an integer.
            int xmlVersion = int.Parse(xml.SelectSingleNode("xml").Attributes["version"].Value);
            if (version == xmlVersion) // STEP 1 PASSED ==> XML is up to date
            {
                StartCoroutine("LoadCrossPromotionDataFromCache");
                yield break;
            }
            else // NEW AVAILABLE DATA : STEP 2
            {
                string iconFolderPath = xml.SelectSingleNode("xml").Attributes["icon_path"].Value;

                XmlNodeList appNodes = xml.SelectNodes("/xml/app");

                // A feed with fewer than 10 app nodes switches straight to the bundled list,
                // skipping the kept copy.
                if (appNodes.Count < numberOfApplications)
                {
                    LoadFromResources();
                    yield break;
                }

                // With 10 apps each icon adds 0.1, so ten icons bring progress to 1.0.
                progressStep = 1.0f / numberOfApplications;

                // Check if we have enough CrossPromotions = 10
                int countOfValidApplications = 0;
                // First pass only counts entries for other games before any icon is fetched. A
                // feed of 10 apps that includes this game gives 9, which falls back to Resources.
                for (int i = 0; i < appNodes.Count; i++)
                {
                    XmlNode node = appNodes[i];

                    CrossPromotionData data = new CrossPromotionData();
                    data.link = node.SelectSingleNode("link_android").InnerText;
                    string[] linkParts = data.link.Split('?');
                    // App ID is the query after the first '?', minus its first three characters:
                    // "details?id=com.game.one" gives "id=com.game.one", then "com.game.one". A
                    // link with no '?' throws here.
                    string xmlAppID = linkParts[1].Substring(3);
                    if (!xmlAppID.Contains(GlobalVariables.applicationID))
                    {
                        countOfValidApplications++;
                    }
                }

                if (countOfValidApplications < numberOfApplications)
                {
                    LoadFromResources();
                    yield break;
                }

                // Second pass builds the entries; any icon failure or timeout abandons what was
                // built and switches to the kept copy.
                for (int i = 0; i < appNodes.Count; i++)
                {
                    CrossPromotionData currentData = new CrossPromotionData();
                    currentData.appNameTranslations = new Dictionary<string, string>();

                    XmlNode node = appNodes[i];

                    string iconName = node.SelectSingleNode("icon").InnerText;
                    currentData.link = node.SelectSingleNode("link_android").InnerText;

                    string iconPath = iconFolderPath + "Android/" + iconName + ".png";
                    
                    string[] split = currentData.link.Split('?');
                    string xmlAppID = split[1].Substring(3);

                    if (xmlAppID.Contains(GlobalVariables.applicationID))
                    {
                        continue;
                    }

                    // An icon name that resolves outside the Icons folder, such as one containing
                    // "../", ends the remote load.
                    if (!IsIconInsideIconsFolder(iconName))
                    {
                        StartCoroutine("LoadCrossPromotionDataFromCache");
                        yield break;
                    }

                    // An icon saved by an earlier run is read from disk instead of downloaded,
                    // even when the feed version changed.
                    if (!System.IO.File.Exists(Application.persistentDataPath + "/Icons/" + iconName + ".png"))
                    {
                        WWW wwwIcon = new WWW(System.Uri.EscapeUriString(iconPath));
                        // The download is awaited only while time remains; if the budget ran out
                        // meanwhile, the check below switches to the kept copy.
                        if(timeToDownloadIcons > 0)
                            yield return wwwIcon;

                        if (timeToDownloadIcons <= 0)
                        {
                            StartCoroutine("LoadCrossPromotionDataFromCache");
                            yield break;
                        }

                        if (string.IsNullOrEmpty(wwwIcon.error))
                        {
                            currentData.appIcon = wwwIcon.texture;
                            progress += progressStep;
                        }
                        else
                        {
                            StartCoroutine("LoadCrossPromotionDataFromCache");
                            yield break;
                        }

                        // Write App icon to persistant memory
                        if (!System.IO.Directory.Exists(Application.persistentDataPath + "/Icons"))
                        {
                            System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/Icons");
                        }
                        // Saved under its icon name so later runs and the cache loader find it by
                        // the name in the XML.
                        System.IO.File.WriteAllBytes(Application.persistentDataPath + "/Icons/" + iconName + ".png", wwwIcon.bytes);
                    }
                    else
                    {
                        byte[] fileData = System.IO.File.ReadAllBytes(Application.persistentDataPath + "/Icons/" + iconName + ".png");
                        // The 2x2 size is only a starting point; LoadImage resizes the texture to
                        // the image's own dimensions.
                        Texture2D texture = new Texture2D(2, 2);
                        texture.LoadImage(fileData);
                        currentData.appIcon = texture;
                        progress += progressStep;
                    }

                    XmlNodeList languageNodes = node.SelectNodes("gameTitle/language");
                    for (int j = 0; j < languageNodes.Count; j++)
                    {
                        XmlNode languageNode = languageNodes[j];
                        // Keyed by the language id attribute; a duplicate id in one app throws
                        // from Add.
                        currentData.appNameTranslations.Add(languageNode.Attributes["id"].Value, languageNode.InnerText);
                    }

                    // Check if we have enough CrossPromotions
                    if (crossPromotionData.Count < numberOfApplications)
                    {
                        // Entries past the limit are dropped, though their icons were still
                        // fetched and saved.
                        crossPromotionData.Add(currentData);
                    }
                }
            }

            // Write XML to file
            if (!System.IO.Directory.Exists(Application.persistentDataPath + "/DataXML"))
            {
                System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/DataXML");
            }
            // The feed is written only after every entry's icon is on disk, so the kept copy
            // always pairs with saved icons.
            System.IO.File.WriteAllBytes(Application.persistentDataPath + "/DataXML/CrossPromotionData.xml", www.bytes);
            
            // Stored last, so a run that failed earlier leaves the old version and retries the
            // download on the next launch.
            PlayerPrefs.SetInt("CrossPromotionVersion", xmlVersion);
            PlayerPrefs.Save();

            crossPromotionLoaded = true;
            loadingFinished = true;
            progress = 1.0f;
            if (ZenvirixCMS.Instance.fakeLoadingReady)
            {
                ZenvirixCMSBinding.sendMessage("ShowStartInterstitial###1");
            }
            else
            {
                ZenvirixCMSBinding.sendMessage("HideLoading");
            }
        }
        else
        {
            StartCoroutine("LoadCrossPromotionDataFromCache");
        }
    }

    IEnumerator LoadCrossPromotionDataFromCache()
    {
        // Without a kept feed file, the bundled list is used.
        if (System.IO.File.Exists(Application.persistentDataPath + "/DataXML/CrossPromotionData.xml"))
        {
            crossPromotionData.Clear();

            string xmlAsset = System.IO.File.ReadAllText(Application.persistentDataPath + "/DataXML/CrossPromotionData.xml");
            XmlDocument xml = new XmlDocument();
            xml.XmlResolver = null;
            xml.LoadXml(xmlAsset);

            XmlNodeList appNodes = xml.SelectNodes("/xml/app");

            progressStep = 1.0f / numberOfApplications;

            for (int i = 0; i < appNodes.Count; i++)
            {
                CrossPromotionData currentData = new CrossPromotionData();
                currentData.appNameTranslations = new Dictionary<string, string>();

                XmlNode node = appNodes[i];

                currentData.link = node.SelectSingleNode("link_android").InnerText;
                // Skips on the whole link containing the application ID, not just the query part
                // that the remote loader checks.
                if (currentData.link.Contains(GlobalVariables.applicationID))
                {
                    continue;
                }
                string iconName = node.SelectSingleNode("icon").InnerText;

                // One missing or misplaced icon abandons the kept copy entirely for the bundled
                // list.
                if (IsIconInsideIconsFolder(iconName) && System.IO.File.Exists(Application.persistentDataPath + "/Icons/" + iconName + ".png"))
                {
                    byte[] fileData = System.IO.File.ReadAllBytes(Application.persistentDataPath + "/Icons/" + iconName + ".png");
                    Texture2D texture = new Texture2D(2, 2);
                    texture.LoadImage(fileData);
                    currentData.appIcon = texture;
                    progress += progressStep;
                }
                else
                {
                    LoadFromResources();
                    yield break;
                }
                
                XmlNodeList languageNodes = node.SelectNodes("gameTitle/language");
                for (int j = 0; j < languageNodes.Count; j++)
                {
                    XmlNode languageNode = languageNodes[j];
                    currentData.appNameTranslations.Add(languageNode.Attributes["id"].Value, languageNode.InnerText);
                }

                // Check if we have enough CrossPromotions
                if (crossPromotionData.Count < numberOfApplications)
                {
                    crossPromotionData.Add(currentData);
                }
            }
            crossPromotionLoaded = true;
            loadingFinished = true;
            progress = 1.0f;
            if (ZenvirixCMS.Instance.fakeLoadingReady)
            {
                ZenvirixCMSBinding.sendMessage("ShowStartInterstitial###1");
            }
            else
            {
                ZenvirixCMSBinding.sendMessage("HideLoading");
            }
        }
        else
        {
            LoadFromResources();
        }

        // Yields once at the end so the method can run as a coroutine started by name.
        yield return null;
    }

    private void LoadFromResources()
    {
        crossPromotionData.Clear();

        // Bundled feed lives at Resources/CrossPromotion/CrossPromotionData, with icons under
        // CrossPromotion/OfflineIcons named as in the XML.
        TextAsset xmlAsset = Resources.Load("CrossPromotion/CrossPromotionData") as TextAsset;
        XmlDocument xml = new XmlDocument();
        xml.LoadXml(xmlAsset.text);

        XmlNodeList appNodes = xml.SelectNodes("/xml/app");

        // Step divides by every node, including this game's own skipped entry, so progress may
        // stop short of 1 until it is forced there below.
        progressStep = 1.0f / appNodes.Count;

        for (int i = 0; i < appNodes.Count; i++)
        {
            CrossPromotionData currentData = new CrossPromotionData();
            currentData.appNameTranslations = new Dictionary<string, string>();

            XmlNode node = appNodes[i];

            currentData.link = node.SelectSingleNode("link_android").InnerText;
            if (currentData.link.Contains(GlobalVariables.applicationID))
            {
                continue;
            }

            string iconName = node.SelectSingleNode("icon").InnerText;
            currentData.appIcon = Resources.Load("CrossPromotion/OfflineIcons/" + iconName) as Texture2D;
            XmlNodeList languageNodes = node.SelectNodes("gameTitle/language");
            for (int j = 0; j < languageNodes.Count; j++)
            {
                XmlNode languageNode = languageNodes[j];
                currentData.appNameTranslations.Add(languageNode.Attributes["id"].Value, languageNode.InnerText);
            }

            // No cap here: every bundled app except this game's own entry is added.
            crossPromotionData.Add(currentData);
            progress += progressStep;
        }
        
        loadingFinished = true;
        progress = 1.0f;
        if (ZenvirixCMS.Instance.fakeLoadingReady)
        {
            ZenvirixCMSBinding.sendMessage("ShowStartInterstitial###1");
        }
        else
        {
            ZenvirixCMSBinding.sendMessage("HideLoading");
        }
    }

    /// <summary>
    /// Compares full paths with an ordinal prefix test, so a name that climbs out of Icons fails. A
    /// name that makes GetFullPath throw also returns false.
    /// </summary>
    private static bool IsIconInsideIconsFolder(string iconName)
    {
        try
        {
            string iconsFolder = System.IO.Path.GetFullPath(Application.persistentDataPath + "/Icons/");
            string iconFile = System.IO.Path.GetFullPath(Application.persistentDataPath + "/Icons/" + iconName + ".png");
            return iconFile.StartsWith(iconsFolder, System.StringComparison.Ordinal);
        }
        catch (System.Exception)
        {
            return false;
        }
    }

    public List<CrossPromotionData> crossPromotionData;
    public static string appleID;
}
