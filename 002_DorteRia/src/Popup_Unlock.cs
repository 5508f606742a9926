/*
 * Shows the prices for unlocking the key stage and the ways to pay, read from zone data keyed by
 * the headmost stage for a key. OnEnable fills the key and token price texts and then calls
 * SetButtons, which also stores the parsed token price that OnClickBuyByToken checks. The buy
 * handlers recheck the network and send an exchange request by token or by key price, showing a
 * connect-lost popup when offline; the ask handlers open the ask-for-tokens popup or send a friend
 * request. PrintTextKeyProcessTime formats a remaining time for display.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DorteRia.LocalData;
using Buggle2.GameStart;

public class Popup_Unlock : MonoBehaviour
{
	public tk2dTextMesh keyProcessTime_TextMesh = null;

	public tk2dTextMesh keyPrice_TextMesh = null;
	public tk2dTextMesh tokenPrice_TextMesh = null;

	public GameObject askFriendsBtn = null;
	public GameObject fbLoginBtn = null;
	public GameObject buyBtn = null;
	public GameObject tokenBtn = null;

	/// <summary>
	/// Starts at 1 and only changes when SetButtons finds zone data for the stage, so a missing
	/// entry keeps the last parsed price.
	/// </summary>
	private int tokenPrice = 1;



	private void OnEnable()
	{
		if(StaticSet.IS_LOG_TEMP)
		{
			Debug.Log("Popup_Unlock / OnEnable");
		}
        
		SPEC_GAME_ZONE sPEC_GAME_ZONE_guestUser = LocalDataManager.Load_SPEC_GAME_ZONE();
		USER_INFO userInfo = LocalDataManager.Load_USER_INFO();

		int headmostStage = 1;
		headmostStage = GameUtilsForWorldMap.GetHeadmostStageForKey();

		// When the stage has no entry the price texts keep whatever they showed before.
		if(sPEC_GAME_ZONE_guestUser != null && sPEC_GAME_ZONE_guestUser.SPEC_GAME_ZONE_Dic.ContainsKey(headmostStage))
		{
			keyPrice_TextMesh.text = sPEC_GAME_ZONE_guestUser.SPEC_GAME_ZONE_Dic[headmostStage].key_price;
			tokenPrice_TextMesh.text = sPEC_GAME_ZONE_guestUser.SPEC_GAME_ZONE_Dic[headmostStage].key_t_price;
		}

		this.SetButtons();
	}

	public void SetButtons()
	{
		if(StaticSet.IS_LOG)
		{
			Debug.Log("Popup_Congratulations / SetButton");
		}

		bool isEnoughToken = false;

		USER_INFO userInfo = LocalDataManager.Load_USER_INFO();
		int ticket = userInfo.ticket;

		int headmostStage = 1;
		headmostStage = GameUtilsForWorldMap.GetHeadmostStageForKey();

		SPEC_GAME_ZONE sPEC_GAME_ZONE_guestUser = LocalDataManager.Load_SPEC_GAME_ZONE();

		if(sPEC_GAME_ZONE_guestUser != null && sPEC_GAME_ZONE_guestUser.SPEC_GAME_ZONE_Dic.ContainsKey(headmostStage))
		{
			// Int32.Parse throws on text that is not a whole number, so this zone field must hold
			// digits.
			tokenPrice = Int32.Parse(sPEC_GAME_ZONE_guestUser.SPEC_GAME_ZONE_Dic[headmostStage].key_t_price);
		}

		// Example: 4 tokens against a price of 5 shows the ask-friends button instead of the token
		// button.
		if(ticket < tokenPrice)
		{
			if(StaticSet.IS_LOG_WORKING)
			{
				Debug.Log("ask set");
			}

			isEnoughToken = false;
		}
		else
		{
			if(StaticSet.IS_LOG_WORKING)
			{
				Debug.Log("buy set");
			}

			isEnoughToken = true;
		}

		// Both connection states give the same layout: login button hidden, buy button shown, and
		// the token or ask-friends button chosen by the balance.
		if(GameStart.Instance().mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified)
		{
			fbLoginBtn.SetActive(false);

			if(isEnoughToken)
			{
				tokenBtn.SetActive(true);
				askFriendsBtn.SetActive(false);
			}
			else
			{
				tokenBtn.SetActive(false);
				askFriendsBtn.SetActive(true);
			}

			buyBtn.SetActive(true);
		}
		else
		{
			fbLoginBtn.SetActive(false);

			if(isEnoughToken)
			{
				tokenBtn.SetActive(true);
				askFriendsBtn.SetActive(false);
			}
			else
			{
				tokenBtn.SetActive(false);
				askFriendsBtn.SetActive(true);
			}

			buyBtn.SetActive(true);
		}
	}

	private void OnClickFbLogin()
	{
		if(StaticSet.IS_LOG)
		{
			Debug.Log("Popup_Congratulations / OnClickFbLogin");
		}

        Core.sceneManager.worldMap.OnClickFacebookLoginForWorldMap();
    }

	private void OnClickBuyByToken()
	{
		USER_INFO userInfo = LocalDataManager.Load_USER_INFO();
		int ticket = userInfo.ticket;

		// Compares against the price stored by the last SetButtons, not a fresh read of zone data.
		if(ticket < tokenPrice)
		{
			if(StaticSet.IS_LOG_WORKING)
			{
				Debug.Log("OnClickBuyByToken / short of money exception");
			}
		}
		else
		{
			if(StaticSet.IS_LOG_WORKING)
			{
				Debug.Log("buy by token");
			}

			string headmostStage_string = GameUtilsForWorldMap.GetHeadmostStageForKey().ToString();

			if(StaticSet.IS_LOG_TEMP)
			{
				Debug.Log("Popup_Unlock / OnClickBuyByToken");
			}
			
			if(StaticSet.IS_LOG)
			{
				Debug.Log("Popup_Unlock / OnClickBuyByToken / headmostStage // " + headmostStage_string);
			}

			if(StaticSet.IS_LOG)
			{
				Debug.Log("GameStart.Instance ().mIRVManager.CurrentNetStatus // " + GameStart.Instance ().mIRVManager.CurrentNetStatus);
			}

			// The status is refreshed before it is read, so a connection lost since the popup
			// opened is caught here.
			GameStart.Instance ().mIRVManager.CheckCurrentNetStatus ();

			if(GameStart.Instance().mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified)
			{
				// The loading screen is left up; nothing in this class hides it after the request.
				Core.sceneManager.ShowLoadingScene();
				Protocol_m_json_exchange_ticket.Request ("key", headmostStage_string, string.Empty);
			}
			else
			{
				Core.sceneManager.HideLoadingScene();

				Core.popupManager.TurnOffAll ();
				Core.popupManager.TurnOn (PopupManager.PopupType.ConnectLost, null);
				Core.popupManager.connectlostPopup.GetComponent<Popup_Connectlost>().SetPopup();
			}
		}
	}

	private void OnClickAskFriendsToken()
	{
		AudioPlay_Manager.Lobby_Play_ShowPopup ();

		// Unlike the purchase handlers, this reads the last known status without refreshing it
		// first.
		if (GameStart.Instance ().mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified)
		{
			if(StaticSet.IS_LOG)
			{
				Debug.Log("OnClickAskFriendsToken / OnClick");
			}

			AudioPlay_Manager.Btn_Click();

			GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOffAll();
			GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOn(PopupManager.PopupType.AskForTokens_Scrollable, null);

			if(Facebook.Unity.FB.IsLoggedIn)
			{
				GameObject.Find("PopupManager").GetComponent<PopupManager>().askForTokensPopup_Scrollable.GetComponent<Popup_AskForTokens_Scrollable>().SetFriendList();
			}
			else
			{
				GameObject.Find ("PopupManager").GetComponent<PopupManager>().askForTokensPopup_Scrollable.GetComponent<Popup_AskForTokens_Scrollable>().SetSingleUserImage();
			}
		}
		else
		{
			Core.sceneManager.HideLoadingScene();

			Core.popupManager.TurnOffAll ();
			Core.popupManager.TurnOn (PopupManager.PopupType.ConnectLost, null);
			Core.popupManager.connectlostPopup.GetComponent<Popup_Connectlost>().SetPopup();
		}
	}
	
	private void OnClickAskFriends()
	{
		if(StaticSet.IS_LOG_TEMP)
		{
			Debug.Log("Popup_Unlock / OnClickAskFriends");
		}

		FB_FRIENDS fb_FRIENDS = LocalDataManager.Load_FB_FRIENDS ();

		// At most 50 friends are asked: with 80 saved friends the array holds 50 IDs, taken in
		// dictionary order.
		string[] userList = new string[Math.Min(fb_FRIENDS.FB_FRIENDS_Dic.Count, 50)];

		int i = 0;

		foreach (KeyValuePair<string, FB_FRIENDS_ITEM> kv in fb_FRIENDS.FB_FRIENDS_Dic)
		{
			userList[i] = kv.Key;

			i ++;

			if (i >= 50)
			{
				break;
			}
		}

		CallAPI_AppRequest_RequestKey (userList);
	}

	private void CallAPI_AppRequest_RequestKey(string[] users)
	{
		GameStart.Instance ().mFacebookManager.CallAPI_AppRequest(	users, 
																	"Ask your friends for a key", 
																	"I need your help to continue my adventurel Won't you send me a key?", 
																	"CallAPI_AppRequest_RequestKey", 
																	CallAPI_AppRequest_RequestKey_CallBack);
	}

	public void CallAPI_AppRequest_RequestKey_CallBack()
	{
		// Closes every popup when the friend request reports back.
		Core.popupManager.TurnOffAll ();
	}

	private void OnClickBuy()
	{
		string headmostStage_string = GameUtilsForWorldMap.GetHeadmostStageForKey().ToString();

		if(StaticSet.IS_LOG_TEMP)
		{
			Debug.Log("Popup_Unlock / OnClickBuy");
		}
		
		if(StaticSet.IS_LOG)
		{
			Debug.Log("Popup_Unlock / OnClickBuy / headmostStage // " + headmostStage_string);
		}

		if(StaticSet.IS_LOG)
		{
			Debug.Log("GameStart.Instance ().mIRVManager.CurrentNetStatus // " + GameStart.Instance ().mIRVManager.CurrentNetStatus);
		}

		GameStart.Instance ().mIRVManager.CheckCurrentNetStatus ();

		if(GameStart.Instance().mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified)
		{
			Core.sceneManager.ShowLoadingScene();

			int price = 0;
			// The key price is read back from the text set in OnEnable; if it does not parse,
			// TryParse leaves price at 0.
			Int32.TryParse(keyPrice_TextMesh.text, out price);

			Protocol_m_json_exchange_honey.Request (price, "key", headmostStage_string, string.Empty, string.Empty);
		}
		else
		{
			Core.sceneManager.HideLoadingScene();

			Core.popupManager.TurnOffAll ();
			Core.popupManager.TurnOn (PopupManager.PopupType.ConnectLost, null);
			Core.popupManager.connectlostPopup.GetComponent<Popup_Connectlost>().SetPopup();
		}
	}

	public void PrintTextKeyProcessTime(int nKeyProcessTime)
	{
		// Skips formatting while the popup is not active in the hierarchy.
		if (!gameObject.activeInHierarchy)
		{
			return;
		}

		// Example: 3725 seconds gives 1 hour, 2 minutes and 5 seconds, shown as 01 : 02 : 05;
		// hours are not capped, so 360000 seconds shows 100 hours.
		int hours = (int)(nKeyProcessTime / (60 * 60));
		int minutes = (int) (nKeyProcessTime % (60 * 60) / 60);
		int seconds = (int) ((nKeyProcessTime % 60) % 60);

		string strHours = hours.ToString();
		
		if(strHours.Length < 2)
		{
			strHours = "0" + strHours;
		}

		string strMinutes = minutes.ToString();
		
		if(strMinutes.Length < 2)
		{
			strMinutes =  "0" + strMinutes;
		}
		
		string strSeconds = seconds.ToString();
		
		if(strSeconds.Length < 2)
		{
			strSeconds =  "0" + strSeconds;
		}

		keyProcessTime_TextMesh.text = strHours + " : " + strMinutes + " : " + strSeconds;
	}
}
