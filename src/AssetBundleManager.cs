/*
 * Persistent singleton that finds where level bundles live and keeps them in Unity's cache.
 * LoadAssetsPathXML reads a path file to build serverPath. LoadLevelsAndVersions then fills
 * levelsAndVersions from LevelsVersion.xml. AssetBundleDownloadSceneCheck is the entry point: for
 * locations from minNumberForAssetBundles up it calls StartDownloadScene, which runs
 * DownloadAndCache; lower locations load at once. From the main menu it also prefetches the next
 * bundle through DownloadOnly. PlayerPrefs keys "LevelN" + "Downloaded" record the cached version
 * of each level, and every UI step branches on whether the active scene is MainMenu or Level.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

using System.Xml.Linq;
using UnityEngine.UI;

public class AssetBundleManager : MonoBehaviour {

	/// <summary>
	/// StartDownloadScene sets this, and DownloadAndCache uses it to build the "Downloaded" key;
	/// LoadScene overwrites it with the scene name found in the bundle.
	/// </summary>
	string sceneNameToLoad;

	/// <summary>
	/// Stays empty until the path file loads, and empty means "not yet known". When the first
	/// element is "X/" and applicationID is "abc", the value becomes "X/Android/abc/".
	/// </summary>
	public string serverPath = "";
	string BundleURL = "";
	string BundleURLinAdvance = "";
	/// <summary>
	/// Copied from serverPath only while empty, so the first base used for a download stays fixed
	/// even if serverPath later changes.
	/// </summary>
	string linkForLevelDownloading = "";
	string assetsPathXML = "https://content.example/content/HiddenObjectsV2/AssetbundlesPath.xml";
	
	/// <summary>
	/// The foreground download and the background prefetch each keep their own request, so one
	/// never replaces the other's.
	/// </summary>
	WWW loader;
	WWW loaderDownloadOnly;
	[HideInInspector]
	public AssetBundle loadedAssetBundle = new AssetBundle();
	AssetBundle assetBundleDownloadOnly = new AssetBundle ();
	[HideInInspector]
	public float downloadingProgress = 0.0f;
	int version = 1;
	/// <summary>
	/// Set only by CheckInternetConnection. DownloadAndCache shows its own error popup only while
	/// this is true, because on a failed check CheckInternetConnection has already handled the UI.
	/// </summary>
	bool hasConnection = true;
	
	/// <summary>
	/// Maps the name attribute, such as "Level5", to its version number, read from
	/// LevelsVersion.xml.
	/// </summary>
	public Dictionary<string,int> levelsAndVersions;

	//UI elements on level select//
	Image progressBar;
	Text percentageText;
	
	/// <summary>
	/// True only when a level needs downloading before serverPath is known. It makes the XML
	/// loaders either continue into AssetBundleDownloadSceneCheck or report the failure.
	/// </summary>
	bool setServerPathAtRuntime;

	/// <summary>
	/// Locations below this index ship with the game; from this index up they come from bundles.
	/// The prefetch counter is seeded with 3, one below it.
	/// </summary>
	public static int minNumberForAssetBundles = 4;

	/// <summary>
	/// Runs once per install, guarded by "CacheCleared". It empties Unity's cache and deletes the
	/// download markers for indices 4 through levelStars.Length inclusive, so no marker claims a
	/// bundle the cache no longer holds.
	/// </summary>
	void Awake()
	{
		if (!PlayerPrefs.HasKey ("CacheCleared")) {
			Caching.CleanCache ();
			for (int i = minNumberForAssetBundles; i <= GlobalVariables.levelStars.Length; i++) {
				if (PlayerPrefs.HasKey ("Level" + i + "Downloaded")) {
					PlayerPrefs.DeleteKey ("Level" + i + "Downloaded");
				}
			}
			PlayerPrefs.SetInt("CacheCleared",1);
			PlayerPrefs.Save();
		}

		// The object survives the switch between MainMenu and Level, which its coroutines check by
		// name.
		DontDestroyOnLoad(gameObject);
	}

	// Use this for initialization
	void Start () 
	{		
		// Created here rather than at declaration, so it is null before Start runs.
		levelsAndVersions = new Dictionary<string, int>();
		StartCoroutine ("LoadAssetsPathXML");
	}
	
	private static AssetBundleManager instance;
	/// <summary>
	/// Found lazily with FindObjectOfType and then kept; it is null when no AssetBundleManager is
	/// loaded.
	/// </summary>
	public static AssetBundleManager Instance
	{
		get
		{
			if (instance == null)
				instance = FindObjectOfType(typeof (AssetBundleManager)) as AssetBundleManager;
				
			return instance;
		}
	}
	
	/// <summary>
	/// Polls once per frame until the request ends, then reads only the first child of the root,
	/// and only if that child is named "path".
	/// </summary>
	IEnumerator LoadAssetsPathXML()
	{
		WWW www = new WWW (assetsPathXML);
		while (!www.isDone) 
		{
			yield return new WaitForEndOfFrame();
		}

		if ((www.error == null) && www.isDone) 
		{
			XElement rootElement = XElement.Parse (www.text);
			IEnumerable<XElement> levels = rootElement.Elements ();
			
			if (levels.ElementAt (0).Name.ToString ().Equals ("path")) {
				serverPath = levels.ElementAt (0).Value;
				serverPath = serverPath + "Android/" + GlobalVariables.applicationID + "/";
				StartCoroutine ("LoadLevelsAndVersions");
			}
		}
		else if(setServerPathAtRuntime)
		{
			if(SceneManager.GetActiveScene().name == "MainMenu")
			{
				LevelSelectControler.Instance.noInternetConnectionText.text = LanguageManager.noInternetConnection;
				LevelSelectControler.Instance.pleaseTurnOnInternetConnectionText.text = LanguageManager.pleaseTurnOnInternetConnection;
				LevelSelectControler.Instance.menuManager.ShowPopUpMenu(LevelSelectControler.Instance.noConnectionPopup);
				LevelSelectControler.Instance.clickBlocker.SetActive(false);
			}
			else if(SceneManager.GetActiveScene().name == "Level")
			{
				GameplayManager.gameplayManager.BackToMainMenu();
			}
		}
	}
	
	/// <summary>
	/// Any error from a request to a fixed external page counts as having no connection. The result
	/// then picks the popup for the active scene, or sends the player from Level back to the main
	/// menu.
	/// </summary>
	IEnumerator CheckInternetConnection()
	{
		WWW www = new WWW ("https://www.google.com");
		yield return www;
		if (!string.IsNullOrEmpty(www.error)) 
		{
			hasConnection = false;
		}
		else 
		{
			hasConnection = true;
		}
		
		if (SceneManager.GetActiveScene().name == "MainMenu") 
		{
			progressBar = LevelSelectControler.Instance.downloadProgressBarImage;
			percentageText = LevelSelectControler.Instance.downloadProgressText;
			if(!hasConnection)
			{
				LevelSelectControler.Instance.noInternetConnectionText.text = LanguageManager.noInternetConnection;
				LevelSelectControler.Instance.pleaseTurnOnInternetConnectionText.text = LanguageManager.pleaseTurnOnInternetConnection;
				LevelSelectControler.Instance.menuManager.ShowPopUpMenu(LevelSelectControler.Instance.noConnectionPopup);
				LevelSelectControler.Instance.clickBlocker.SetActive(false);
			}
			else
			{
				LevelSelectControler.Instance.menuManager.ShowPopUpMenu(LevelSelectControler.Instance.downloadingPopup);
			}
		}
		else if (SceneManager.GetActiveScene().name == "Level") 
		{
			progressBar = LevelControler.Instance.downloadProgressBarImage;
			percentageText = LevelControler.Instance.downloadProgressText;
			if(!hasConnection)
			{				
				GameplayManager.gameplayManager.BackToMainMenu();
			}
			else
			{
				GameplayManager.gameplayManager.menuManager.ShowPopUpMenu(LevelControler.Instance.downloadingPopup);				
			}
		}		
	}
		
	/// <summary>
	/// Reads the child elements named "Level", taking their name and version attributes, then the
	/// root's GameVersion attribute. A duplicate name makes Add throw, which ends the coroutine
	/// before GameVersion is read.
	/// </summary>
	IEnumerator LoadLevelsAndVersions() {	
		WWW www = new WWW(serverPath + "LevelsVersion.xml");
		
		while (!www.isDone) {
			yield return new WaitForEndOfFrame();
		}
		
		if ((www.error == null) && www.isDone) {
			XElement rootElement = XElement.Parse(www.text);
			IEnumerable<XElement> levels=rootElement.Elements();
			
			int elementsCount=levels.Count();
			
			// The old entries are dropped only when the response has children, so an empty list
			// keeps the previous map.
			if(elementsCount>0){
				levelsAndVersions.Clear();
			}
			for(int i=0;i<elementsCount;i++){
				if(levels.ElementAt(i).Name.ToString().Equals("Level")){
					string levelName=levels.ElementAt(i).Attribute("name").Value;
					int version=int.Parse(levels.ElementAt(i).Attribute("version").Value);
					levelsAndVersions.Add(levelName,version);

				}
			}
			
			GlobalVariables.gameVersionFromXML = int.Parse(rootElement.Attribute("GameVersion").Value);
		} else {
			// A value of 0 marks a failed fetch; OnApplicationPause retries when it sees it.
			GlobalVariables.gameVersionFromXML = 0;
		}
		// With no server path, AssetBundleDownloadSceneCheck would only start another path
		// request, so the runtime flag is cleared instead.
		if (serverPath.Equals (string.Empty)) {
			setServerPathAtRuntime = false;
		}
		if (setServerPathAtRuntime) {
			// Used once: a later fetch of the versions, as on resume, starts no download.
			setServerPathAtRuntime = false;
			AssetBundleDownloadSceneCheck ();
		}
	}
	
	
	// Update is called once per frame
	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.P))
		{
			ClearAllCache();
		}
	}
	
	/// <summary>
	/// Unloads the current bundle together with the objects loaded from it, then empties the cache;
	/// CleanCache returns false while the cache is in use. Then it deletes the "Downloaded" markers
	/// of the locations in levelLocations, so no marker claims a bundle the cache no longer holds.
	/// </summary>
	public void ClearAllCache()
	{
		if (loadedAssetBundle != null)
			loadedAssetBundle.Unload(true);
		
		if (Caching.CleanCache())
			Debug.LogWarning("Successfully cleaned all caches.");
		else
			Debug.LogWarning("Cache was in use.");
		foreach (List<int> locations in GlobalVariables.levelLocations) {
			foreach (int location in locations) {
				PlayerPrefs.DeleteKey ("Level" + location + "Downloaded");
			}
		}
		PlayerPrefs.Save();
	}
	
	public void StartDownloadScene(string sceneToDownload,int versionToCheck)
	{
		if (linkForLevelDownloading == string.Empty) {
			linkForLevelDownloading = serverPath;
		}
		// For example, "Level5" gives the URL linkForLevelDownloading + "Level5".
		BundleURL = linkForLevelDownloading + sceneToDownload;
		
		version = versionToCheck;
		sceneNameToLoad = sceneToDownload;
		StartCoroutine(DownloadAndCache(versionToCheck));
	}
	
	
	/// <summary>
	/// A level counts as new when its marker is missing or differs from the requested version; for
	/// example, a stored 2 against an XML version of 3 means it must be downloaded again. Only a
	/// new level gets the connection check and progress UI; otherwise the bundle comes from the
	/// cache with no UI.
	/// </summary>
	IEnumerator DownloadAndCache(int versionToCheck)
	{
		bool newLevel = false;
		downloadingProgress = 0.0f;
		// Wait for the Caching system to be ready
		while (!Caching.ready) 
		{
			yield return null;
		} 
		
		
		float startDownloadTime = Time.realtimeSinceStartup;
		
		// Free the memory you used before, by unloading the previous asset bundle (we do not need it anymore)
		if (loadedAssetBundle != null)
		{
			loadedAssetBundle.Unload(true);
		}
		
		
		if (!PlayerPrefs.HasKey(sceneNameToLoad+"Downloaded") || PlayerPrefs.GetInt(sceneNameToLoad+"Downloaded") != versionToCheck) 
		{
			newLevel = true;
			// Waiting for this check matters because it binds progressBar and percentageText,
			// which the loop below writes.
			yield return StartCoroutine("CheckInternetConnection");
			// With no connection the check has already shown the failure; nothing is loaded.
			if (!hasConnection)
				yield break;
		}

		// The cached copy is used when this URL is cached at this version; otherwise the bundle is
		// downloaded and stored.
		loader = WWW.LoadFromCacheOrDownload(BundleURL, versionToCheck);
		bool breakWhile = false;

		// The timer restarts here, so waiting for the cache and for the connection check does not
		// count toward the stall limit.
		startDownloadTime = Time.realtimeSinceStartup;		
		while (!loader.isDone && !breakWhile) 
		{	
			downloadingProgress = loader.progress;
			if(newLevel)
			{
				progressBar.fillAmount = downloadingProgress;
				percentageText.text = (int)(downloadingProgress*100.0f)+"%";
			}
			
			// Stall rule: the download is abandoned when progress is below 10% after 10 seconds.
			// For example, 0.05 at 11 s aborts, while 0.2 at 30 s keeps waiting.
			if(downloadingProgress < 0.1f && Time.realtimeSinceStartup - startDownloadTime > 10.0f)
			{
				loader.Dispose();
				if(SceneManager.GetActiveScene().name == "MainMenu")
				{
					if (LevelSelectControler.Instance.downloadingPopup.activeInHierarchy) {
						LevelSelectControler.Instance.menuManager.ClosePopUpMenu (LevelSelectControler.Instance.downloadingPopup);
						yield return new WaitForSeconds (0.75f);
					}
					LevelSelectControler.Instance.noConnectionHeaderText.text = LanguageManager.connectionProblems;
					LevelSelectControler.Instance.noConnectionText.text = LanguageManager.ThereWasAnError;
					LevelSelectControler.Instance.menuManager.ShowPopUpMenu(LevelSelectControler.Instance.noConnectionPopup);
					LevelSelectControler.Instance.clickBlocker.SetActive(false);
					
				}
				else if(SceneManager.GetActiveScene().name == "Level")
				{
					if (LevelControler.Instance.downloadingPopup.activeInHierarchy) {
						GameplayManager.gameplayManager.menuManager.ClosePopUpMenu (LevelControler.Instance.downloadingPopup);
						yield return new WaitForSeconds (0.75f);
					}
					GameplayManager.gameplayManager.BackToMainMenu();
				}
				yield break;
			}
			// An error ends the loop without waiting for isDone; the error is handled after the
			// loop.
			if(loader.error != null)
			{
				breakWhile = true;
			}
			
			yield return null;
		}

		if (loader.error != null && hasConnection) 
		{
			loader.Dispose();
			if(SceneManager.GetActiveScene().name == "MainMenu")
			{
				if (LevelSelectControler.Instance.downloadingPopup.activeInHierarchy) {
					LevelSelectControler.Instance.menuManager.ClosePopUpMenu (LevelSelectControler.Instance.downloadingPopup);
					yield return new WaitForSeconds (0.75f);
				}
				LevelSelectControler.Instance.noConnectionHeaderText.text = LanguageManager.connectionProblems;
				LevelSelectControler.Instance.noConnectionText.text = LanguageManager.ThereWasAnError;
				LevelSelectControler.Instance.menuManager.ShowPopUpMenu(LevelSelectControler.Instance.noConnectionPopup);
				LevelSelectControler.Instance.clickBlocker.SetActive(false);
				
			}
			else if(SceneManager.GetActiveScene().name == "Level")
			{
				if (LevelControler.Instance.downloadingPopup.activeInHierarchy) {
					GameplayManager.gameplayManager.menuManager.ClosePopUpMenu (LevelControler.Instance.downloadingPopup);
					yield return new WaitForSeconds (0.75f);
				}
				GameplayManager.gameplayManager.BackToMainMenu();
			}
			yield break;
		}
		
		// Assign the downloaded AssetBundle as our current AssetBundle
		if (loader.error == null) 
		{
			loadedAssetBundle = loader.assetBundle;
		}
		
		
		if (loadedAssetBundle != null) 
		{
			// The key is built from locationIndex rather than sceneNameToLoad. The two agree when
			// the call comes from AssetBundleDownloadSceneCheck, which names the scene "Level" +
			// locationIndex.
			PlayerPrefs.SetInt ("Level" + GlobalVariables.locationIndex + "Downloaded", versionToCheck);
			PlayerPrefs.Save();
			GlobalVariables.sceneToLoad = "Level";
			// GetInt returns 0 when the key is missing. This makes LastDownloadedAssetBundle only
			// ever increase on this path.
			if (GlobalVariables.locationIndex > PlayerPrefs.GetInt ("LastDownloadedAssetBundle")) {
				GlobalVariables.assetBundleToDownloadIndex = GlobalVariables.locationIndex;
				PlayerPrefs.SetInt ("LastDownloadedAssetBundle", GlobalVariables.assetBundleToDownloadIndex);
			}
			if(SceneManager.GetActiveScene().name == "MainMenu")
			{
				StartCoroutine(LevelSelectManager.levelSelectManager.LoadLevelAfterDelay(1.5f));
			}
			else if(SceneManager.GetActiveScene().name == "Level")
			{
				GameplayManager.gameplayManager.ReplayLevel ();
			}
			
			// The request is released here on success, and on a stall or an error above.
			loader.Dispose();
			loader = null;
		}
	}
	
	/// <summary>
	/// After scene is downloaded load it
	/// </summary>
	public void LoadScene()
	{
		string[] scenePaths = loadedAssetBundle.GetAllScenePaths();
		sceneNameToLoad = Path.GetFileNameWithoutExtension(scenePaths[0]);	
		Application.LoadLevelAsync(sceneNameToLoad);
	}

	/// <summary>
	/// Any marker for the scene skips the prefetch, whatever version it records.
	/// </summary>
	public void DownloadLevelInAdvance(string sceneToDownload,int versionToCheck)
	{
		// Check if we need to download the file, by checking whether it is recorded in PlayerPrefs
		if (!PlayerPrefs.HasKey(sceneToDownload + "Downloaded")) 
		{
			if (linkForLevelDownloading == string.Empty) {
				linkForLevelDownloading = serverPath;
			}
			BundleURLinAdvance = linkForLevelDownloading + sceneToDownload;

			version = versionToCheck;
			StartCoroutine (DownloadOnly (versionToCheck));
		} 
		
	}

	/// <summary>
	/// Fills the cache in the background with the same stall rule, but a stall or an error exits
	/// without any UI. After success it writes the marker for the assetBundleToDownloadIndex it
	/// started with, resets that index to -1 and unloads the bundle; the download itself stays in
	/// the cache.
	/// </summary>
	IEnumerator DownloadOnly(int versionToCheck)
	{
		// The index of the level asked for, kept: another check may change the shared one meanwhile.
		int indexToDownload = GlobalVariables.assetBundleToDownloadIndex;
		downloadingProgress = 0.0f;
		
		float startDownloadTime = Time.realtimeSinceStartup;
		
		loaderDownloadOnly = WWW.LoadFromCacheOrDownload(BundleURLinAdvance, versionToCheck);
		startDownloadTime = Time.realtimeSinceStartup;
		
		// Wait for download to complete
		while(!loaderDownloadOnly.isDone)
		{
			downloadingProgress = loaderDownloadOnly.progress;
			
			if(downloadingProgress < 0.1f && Time.realtimeSinceStartup - startDownloadTime > 10.0f)
			{
				loaderDownloadOnly.Dispose();
				yield break;
			}
			yield return null;
		}
		if (loaderDownloadOnly.error != null) {
			loaderDownloadOnly.Dispose();
			yield break;
		}
		assetBundleDownloadOnly = loaderDownloadOnly.assetBundle;


		
		PlayerPrefs.SetInt  ("Level" + indexToDownload.ToString() + "Downloaded", versionToCheck);
		PlayerPrefs.SetInt ("LastDownloadedAssetBundle", indexToDownload);
		PlayerPrefs.Save ();


		GlobalVariables.assetBundleToDownloadIndex = -1;
		loaderDownloadOnly.Dispose();
		loaderDownloadOnly = null;
		
		assetBundleDownloadOnly.Unload(true);

	}
	/// <summary>
	/// A locationIndex of 0 is replaced by the last entry of storyLocations. The version used is
	/// the XML value, then the stored marker, then 1. For example, location 6 with an empty
	/// serverPath and no Level6 marker triggers a runtime fetch of the path file, which calls this
	/// method again.
	/// </summary>
	public void AssetBundleDownloadSceneCheck()
	{
		string nextScene = "";
		if (GlobalVariables.locationIndex == 0) {
			GlobalVariables.locationIndex = int.Parse (GlobalVariables.storyLocations [GlobalVariables.storyLocations.Count - 1]);
		}
		if (GlobalVariables.locationIndex >= minNumberForAssetBundles) {
			if (serverPath.Equals (string.Empty) && !PlayerPrefs.HasKey ("Level" + GlobalVariables.locationIndex.ToString () + "Downloaded")) {
				setServerPathAtRuntime = true;
				StartCoroutine ("LoadAssetsPathXML");
			} else {
				nextScene = "Level" + GlobalVariables.locationIndex.ToString ();
				int versionToCheck = 1;
				if (Instance.levelsAndVersions.ContainsKey (nextScene)) {
					versionToCheck = Instance.levelsAndVersions [nextScene];
				} else if (PlayerPrefs.HasKey (nextScene + "Downloaded")) {
					versionToCheck = PlayerPrefs.GetInt (nextScene + "Downloaded");
				}				
				Instance.StartDownloadScene (nextScene, versionToCheck);
			}
		} else {
			if (SceneManager.GetActiveScene().name == "MainMenu") {
				StartCoroutine (LevelSelectManager.levelSelectManager.LoadLevelAfterDelay (1.5f));
			} else if (SceneManager.GetActiveScene().name == "Level") {
				GameplayManager.gameplayManager.ReplayLevel ();
			}
		}
		// Picks the level to prefetch. On first use the counter is seeded with 3, so index 4 comes
		// next. Otherwise the next index is the counter + 1 while levelsAndVersions.Count is
		// greater than that: with Count 10 and a counter of 7 it picks 8, and with Count 8 it
		// gives -1. An empty map, as after a failed fetch, always gives -1.
		if (!PlayerPrefs.HasKey ("LastDownloadedAssetBundle")) {			
			PlayerPrefs.SetInt ("LastDownloadedAssetBundle", 3);
			PlayerPrefs.Save ();
			GlobalVariables.assetBundleToDownloadIndex = PlayerPrefs.GetInt ("LastDownloadedAssetBundle") + 1;
		} else if (Instance.levelsAndVersions.Count > (PlayerPrefs.GetInt ("LastDownloadedAssetBundle") + 1)) {
			GlobalVariables.assetBundleToDownloadIndex = PlayerPrefs.GetInt ("LastDownloadedAssetBundle") + 1;
		} else {
			GlobalVariables.assetBundleToDownloadIndex = -1;
		}
		// Prefetching starts only from the main menu, and only for an index that has no marker
		// yet.
		if (SceneManager.GetActiveScene().name == "MainMenu") {
			if (GlobalVariables.assetBundleToDownloadIndex != -1 && !PlayerPrefs.HasKey ("Level" + GlobalVariables.assetBundleToDownloadIndex + "Downloaded")) {
				nextScene = "Level" + GlobalVariables.assetBundleToDownloadIndex.ToString ();
				int versionToCheck = 1;
				if (Instance.levelsAndVersions.ContainsKey (nextScene)) {
					versionToCheck = Instance.levelsAndVersions [nextScene];
				}
				Instance.DownloadLevelInAdvance (nextScene, versionToCheck);
			}				
		}
	}
	
	void OnApplicationPause(bool paused)
	{
		// On resume, a gameVersionFromXML of 0, as set after a failed fetch, starts another fetch
		// of the level versions.
		if (!paused && GlobalVariables.gameVersionFromXML == 0) {
			StartCoroutine ("LoadLevelsAndVersions");
		}
	}
}
