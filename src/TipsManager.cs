/*
 * Hands out tips at random without repeats from a JSON list chosen by the selected language;
 * GetTip removes each tip it returns and reloads the list once it is emptied.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class TipsManager : MonoBehaviour 
{
	private List<string> tips=new List<string>();
	private string tip;
	// Use this for initialization
	void Start () 
	{
		ParseTips();
	}
	
	
	public void ParseTips()
	{
		if(tips.Count>0)
		{
			tips.Clear();
		}
		TextAsset textFile=(TextAsset)Resources.Load("Tips/Tips_"+LanguageManager.selectedLanguage);
		JsonData jsonvale = JsonMapper.ToObject(textFile.text);
		
		for(int i=0;i<jsonvale["xml"].Count;++i)     
		{
			tips.Add((string)jsonvale["xml"][i]);
			
		}
		if(GlobalVariables.isTablet)
		{
			// On tablets the third entry is dropped after loading, so the file must hold at least
			// three tips.
			tips.RemoveAt(2);
		}
	}
	
	public string GetTip()
	{
		if(tips.Count>0)
		{
			int index=UnityEngine.Random.Range(0,tips.Count);
			tip=tips[index];
			tips.RemoveAt(index);
			return tip;
		}
		else
		{
			ParseTips();
			return GetTip();
		}
	}
	
}
