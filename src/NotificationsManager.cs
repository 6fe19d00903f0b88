using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System;

public class NotificationsManager : MonoBehaviour
{

	[HideInInspector]
	public List<int> listOfTimes;
	[HideInInspector]
	public List<string> listOfNotificationTexts;
	
	private int startNotificationID;
	
	void Awake ()
	{
		startNotificationID = 11223310;
		ChangeNotificationsAccordingToLanguage ();
		for (int i = 0; i < listOfTimes.Count; i++) {
			CancelNottificationWithID (startNotificationID + i);
		}
	}
	
	public void ChangeNotificationsAccordingToLanguage ()
	{
		listOfTimes.Clear ();
		listOfNotificationTexts.Clear ();
		TextAsset notificationsAsset = (TextAsset)Resources.Load ("Languages/Notifications/Notifications");
		
		XmlDocument doc = new XmlDocument ();
		doc.LoadXml (notificationsAsset.text);
		
		XmlNodeList nodeList = doc.SelectNodes ("xml/language");
		
		listOfTimes = new List<int> ();
		listOfNotificationTexts = new List<string> ();
		
		foreach (XmlNode node in nodeList) {
			if (node.Attributes ["id"].Value == LanguageManager.selectedLanguage) {
				foreach (XmlNode item in node.ChildNodes) {
					listOfTimes.Add (Int32.Parse (item.Attributes ["time"].Value));
					listOfNotificationTexts.Add (item.InnerText);
				}
				break;
			}
		}
	}
	
	public void SetNottification (int timeOffset, string title, string message, int id)
	{
		#if UNITY_ANDROID && !UNITY_EDITOR		
		try {
			using (AndroidJavaClass unityPlayerClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject activity = unityPlayerClass.GetStatic<AndroidJavaObject> ("currentActivity")) {
					activity.Call ("SendNotification", new System.Object[]{timeOffset.ToString (),message,id});
				}
			}
		} catch (Exception) {
			Debug.Log ("Nema native set notif!");	
		}		
		#endif
	}
	
	public void CancelAllNotifications ()
	{
	}
	
	public void CancelNottificationWithID (int id)
	{
		#if UNITY_ANDROID && !UNITY_EDITOR		
		try {
			using (AndroidJavaClass unityPlayerClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject activity = unityPlayerClass.GetStatic<AndroidJavaObject> ("currentActivity")) {
					activity.Call ("CancelNotification", new System.Object[]{id});
				}
			}
		} catch (Exception) {

			Debug.Log ("Nema native cancel notif!");	
		}		
		#endif
	}
	
	public void RegisterForLocalNottifications ()
	{
	}
	
	void OnApplicationPause (bool pause)
	{
		if (pause) {//kada se app spusti u pozadinu - podesi se sistemski notification		
			if (GlobalVariables.notificationsOn)
				for (int i = 0; i < listOfTimes.Count; i++) {
			SetNottification (listOfTimes [i], LanguageManager.nameOfApplication, listOfNotificationTexts [i], startNotificationID + i);
				}
		}
		else {
			for (int i = 0; i < listOfTimes.Count; i++) {
			CancelNottificationWithID (startNotificationID + i);
			}
		}
	}
	
	void OnApplicationQuit ()
	{
		if (GlobalVariables.notificationsOn)
			for (int i = 0; i < listOfTimes.Count; i++) {
			SetNottification (listOfTimes [i], LanguageManager.nameOfApplication, listOfNotificationTexts [i], startNotificationID + i);
			}
	}
	
	public void CancelAllNotificationsLocaly ()
	{
		for (int i = 0; i < listOfTimes.Count; i++) {
			CancelNottificationWithID (startNotificationID + i);
		}
	}
	
}
