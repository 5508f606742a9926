/*
 * Handles the rating prompt's two buttons. Both close the popups and save a flag marking the
 * prompt as answered. OK opens a store page chosen by runtime platform and build type; Not Now
 * opens a support request page.
 */
using UnityEngine;
using DorteRia.LocalData;
using Buggle2.GameStart;
using Buggle2.Scene;

public class Popup_RateMe : MonoBehaviour {

	void  OnClickOK (){
		Core.popupManager.TurnOffAll(); 
		
		ES2.Save (1, StaticSet.WAS_RATE);
		GameStartDatas.isRate = true;	

		// An Android build of any other platform type opens no page.
		if (Application.platform == RuntimePlatform.Android) {
			if(BuildSet.CurrentPlatformType == BuildSet.PlatformType.android)
				Application.OpenURL("https://play.google.com/store/apps/details?id=com.dorteria.buggle2m");	
			else if(BuildSet.CurrentPlatformType == BuildSet.PlatformType.amazon)
					Application.OpenURL("amzn://apps/android?p=com.dorteria.buggle2m");	
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			Application.OpenURL("https://itunes.apple.com/us/app/buggle2/id1052664288");	
		}else{
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.dorteria.buggle2m");	
		}

	}

	void  OnClickNotNow (){
		Core.popupManager.TurnOffAll(); 
		
		ES2.Save (1, StaticSet.WAS_RATE); 
		GameStartDatas.isRate = true;	

		Application.OpenURL("https://support.example/hc/en-us/requests/new");			

	}
	
	
}
