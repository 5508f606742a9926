/*
 * Handles an options button click. It returns at once on iOS; on Android, when signed in to Google
 * Play, it loads the locally stored user info.
 */
using UnityEngine;
using DorteRia;

public class Btn_Option_GameCenter : MonoBehaviour
{
	void OnClick()
	{
		//ios
		if(Application.platform == RuntimePlatform.IPhonePlayer) return;

		//android
		else if(Application.platform == RuntimePlatform.Android)
		{
			if(StaticSet.IS_LOG_WORLDMAP) Debug.Log("## Android");
			if(DorteRiaAndroidManager.IsGooglePlayLogin)
			{
				DorteRia.LocalData.USER_INFO user_info = DorteRia.LocalData.LocalDataManager.Load_USER_INFO();
			}
		}
	}
}
