/*
 * Wraps the Facebook SDK for the game: it initialises the SDK, runs the sign-in flow, checks
 * granted permissions, caches the player's first name, stores friend and invitable-friend lists
 * locally and sends in-app requests whose recipients are then reported to the game server. Login
 * runs as a callback chain: read-permission login, a permission check, an optional
 * publish-permission login, a second check, and finally Login_All_OK, which updates the title or
 * world-map scene. Login state, the access token, the first name and the two permission flags live
 * in fields that these callbacks update and other game code reads. CallFBInit does nothing until
 * SetIsCallInit has been called and the network is verified.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using Facebook.MiniJSON;

using JsonFx.Json;

using Facebook.Unity;

using DorteRia.LocalData;


using Buggle2.GameStart;

public class FacebookManager : MonoBehaviour
{
	/// <summary>
	/// Signature for a one-shot callback run when the friend list has been processed; the field
	/// holding it is cleared after each use.
	/// </summary>
	public delegate void GetFriendList ();
	/// <summary>
	/// Mirrors FB.IsLoggedIn at init and after a login; it is reset to false on logout.
	/// </summary>
	[HideInInspector]public bool IsLogin = false;
	[HideInInspector]public bool IsCallLogin = false;

	/// <summary>
	/// Set only by OnInitComplete; until then OnApplicationPause does nothing.
	/// </summary>
	[HideInInspector]public bool IsInit = false;
	/// <summary>
	/// Gate for CallFBInit; it stays false until SetIsCallInit is called.
	/// </summary>
	private bool IsCallInit = false;
	
	/// <summary>
	/// Static token string from the current access token, set on init with an existing session or
	/// after a full login, and nulled on logout.
	/// </summary>
	public static string AccessToken = null;

	/// <summary>
	/// Both flags become true only when the permissions response holds the exact granted fragment;
	/// they are never set back to false except in Awake and logout.
	/// </summary>
	public bool Permission_Publish_Actions = false;
	public bool Permission_User_Friends = false;

	public GameObject pictureDepot = null;

	/// <summary>
	/// Static first name, filled from the PlayerPrefs cache or from the Graph API first_name reply
	/// for the current user.
	/// </summary>
	public static string FBName = string.Empty;

	bool RequestHeartAppRequest_NotYet = false;
	bool ShowAppRequest_SendAll_NotYet = false;

	/// <summary>
	/// Invoked once by CallBack_friends_List after a successful reply and then set to null, so the
	/// caller must assign it again before each request.
	/// </summary>
	public GetFriendList get_friendList;

	public delegate void LF_CB_DEL ();
	
	/// <summary>
	/// Invoked once by the reply in CheckPermissions_CallFBLogin_Friends and then cleared.
	/// </summary>
	public LF_CB_DEL LF_CB;


	/// <summary>
	/// Resets all login and permission state, then initialises the SDK if needed and logs an app
	/// activation.
	/// </summary>
	public void Awake() 
	{

		Permission_Publish_Actions = false;
		Permission_User_Friends = false;
		
		IsCallInit = false;
		
		IsLogin = false;
		IsInit = false;

		AccessToken = null;

	
		// FB.Init here has no completion handler other than ActivateApp, so IsInit stays false
		// until CallFBInit's OnInitComplete runs.
		if (FB.IsInitialized) 
		{
			FB.ActivateApp();
		} else 
		{
			FB.Init( delegate() {
				FB.ActivateApp();
			});
		}

	}
	

	
	/// <summary>
	/// Logs an app activation each time the game resumes, which is when pauseStatus is false.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) 
	{
		// Skips the activation until the full init path has completed once.
		if(!IsInit)return;


		if (!pauseStatus) 
		{ 
			if (FB.IsInitialized) 
			{
				FB.ActivateApp();
			} else 
			{
				FB.Init( delegate() {
					FB.ActivateApp();
				});
			}
		}
	}




	public void SetIsCallInit()
	{
		IsCallInit = true;
	}

	/// <summary>
	/// Starts the init whose completion handler reads the login state; both the SetIsCallInit flag
	/// and a NetVerified network status are required, otherwise the call does nothing.
	/// </summary>
	public void CallFBInit()
	{				
		if(StaticSet.IS_LOG_FB)Debug.Log("FaceBookManager / CallFBInit()");

		if (IsCallInit && Buggle2.GameStart.GameStart.Instance ().mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified) {
			FB.Init(OnInitComplete, OnHideUnity);
		}
	}


	/// <summary>
	/// Runs after CallFBInit's FB.Init and restores a saved session: with a session it checks
	/// permissions, stores the token and switches the local user ID; without one it sets the
	/// title's connect button by network state and hides the loading scene.
	/// </summary>
	private void OnInitComplete() 
	{

		if(StaticSet.IS_LOG_FB)Debug.Log("FaceBookManager / OnInitComplete()");

		IsInit = true;



		// FB.IsLoggedIn is true here when the SDK already holds a session from an earlier run.
		IsLogin = FB.IsLoggedIn;
		if(StaticSet.IS_LOG_FB)Debug.Log ("FaceBookManager / FB.IsLoggedIn = " + FB.IsLoggedIn);
		{

			if (IsLogin){
				
				if(StaticSet.IS_LOG_FB)Debug.Log ("IsLogin = true");

				// Refreshes the permission flags and the first name; this runs without waiting for
				// the replies.
				CheckPermissions_Init ();
				

				AccessToken = Facebook.Unity.AccessToken.CurrentAccessToken.TokenString;
				if(StaticSet.IS_LOG_FB)print("FB.AccessToke = " + Facebook.Unity.AccessToken.CurrentAccessToken.TokenString);
				

				// The local data manager is keyed by the hash of the Facebook user ID string, not
				// by the ID itself.
				Buggle2.GameStart.GameStart.Instance().mLocalDataManager.ChangeUserID (Facebook.Unity.AccessToken.CurrentAccessToken.UserId.GetHashCode ());


				GameObject.Find ("Title").GetComponent<Title> ().SetConnectButtonShowingLogout ();
				
			}else{

				IsLogin = false;
				
				if(StaticSet.IS_LOG_FB)Debug.Log ("IsLogin = false");
				
				// The connect button is touched only on the title scene; elsewhere only the
				// loading scene is hidden.
				if (Core.sceneManager.currentSceneType == SceneManager.SceneType.Title) {
					if (Buggle2.GameStart.GameStart.Instance ().mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified) {
						GameObject.Find ("Title").GetComponent<Title> ().SetConnectButtonShowingConnect ();
					} else {
						GameObject.Find ("Title").GetComponent<Title> ().SetConnectButtonHide ();
					}
				}
				Core.sceneManager.HideLoadingScene();
			}
		}
		
		
	
	}
	
	private void OnHideUnity(bool isGameShown) 
	{

	}


	/// <summary>
	/// Final step of a successful login chain: it stores the token, switches local data to the
	/// Facebook user and then either updates the title screen or re-authenticates and reloads the
	/// world map.
	/// </summary>
	void Login_All_OK()
	{
		AccessToken = Facebook.Unity.AccessToken.CurrentAccessToken.TokenString;
		if(StaticSet.IS_LOG_FB)print("FB.AccessToken = " + AccessToken);
		if(StaticSet.IS_LOG_FB)print("Facebook.Unity.AccessToken.CurrentAccessToken.UserId = " + Facebook.Unity.AccessToken.CurrentAccessToken.UserId);
		
		Buggle2.GameStart.GameStart.Instance().mLocalDataManager.ChangeUserID (Facebook.Unity.AccessToken.CurrentAccessToken.UserId.GetHashCode ());
		
		// On the title scene the loading scene opened by CallFBLogin is hidden here; on the world
		// map it is not hidden here, and the map is loaded again instead.
		if(Buggle2.GameStart.GameStart.Instance().sceneManager.currentSceneType == SceneManager.SceneType.Title)
		{
			FacebookAppEventManager.AppEvent_FirstLogin(2, "첫 타이틀 페이스북 로그인");
			
			
			if(StaticSet.IS_LOG_FB)Debug.Log("SetButtonWhenLoginOK");
			Core.sceneManager.title.SetConnectButtonShowingLogout ();
			Core.sceneManager.HideLoadingScene ();
		}
		else if(Core.sceneManager.currentSceneType == SceneManager.SceneType.WorldMap)
		{
			Protocol_m_json_mobile_auth.Request(false,true);
			
			// When the login happens under the Congratulations popup, the reloaded map opens in
			// the gate-opened state; otherwise it opens idle.
			if(Core.popupManager.currentPopupType == PopupManager.PopupType.Congratulations)
			{
				GameStartDatas.currentWorldMapState = WorldMapState.STATE_GATE_OPENED;
			}
			else
			{
				GameStartDatas.currentWorldMapState = WorldMapState.IDLE;
			}
			GameObject.Find("SceneManager").GetComponent<SceneManager>().LoadScene(SceneManager.SceneType.WorldMap);	
		}
	}


	/// <summary>
	/// Permission check after the read-permission login: if publish_actions is already granted the
	/// login ends, otherwise a publish-permission login is started. When the reply has an error,
	/// the loading scene is hidden and nothing further runs.
	/// </summary>
	void CheckPermissions_CallFBLogin ()
	{
		if(StaticSet.IS_LOG_FB)Debug.Log("CheckPermissions_CallFBLogin()");
		FB.API("/me/permissions", HttpMethod.GET, delegate(IGraphResult response) {
			                 
			if (response.Error == null) 
			{
				if(StaticSet.IS_LOG && StaticSet.IS_LOG)print("response.Text = " + response.RawResult);


				// Plain substring match on the raw JSON, so it only counts when the reply contains
				// this exact fragment with this key order and no spaces.
				if(response.RawResult.Contains("{\"permission\":\"publish_actions\",\"status\":\"granted\"}"))
				{
					if(StaticSet.IS_LOG)print("Permission_Publish_Actions OK");
					
					Permission_Publish_Actions = true;
				}
				
				if(response.RawResult.Contains("{\"permission\":\"user_friends\",\"status\":\"granted\"}"))
				{
					if(StaticSet.IS_LOG)print("Permission_User_Friends OK");
					
					Permission_User_Friends = true;
				} 
				


				if(Permission_Publish_Actions)
				{
					Login_All_OK();
				}
				else
				{
					CallFBLogin_Publish();
				}
			}                 
			else
			{
				Core.sceneManager.HideLoadingScene();
			}
		}                 
		);
		
		// The first-name lookup is issued at once, alongside the permission request, not from its
		// reply.
		CallAPI_GetUserName(Facebook.Unity.AccessToken.CurrentAccessToken.UserId, CallAPI_GetUserNameCallBack);
	}


	/// <summary>
	/// Permission check after the publish login; unlike CheckPermissions_CallFBLogin, it ends the
	/// login even when publish_actions was refused or the reply had an error.
	/// </summary>
	void CheckPermissions_CallFBLogin_Publish ()
	{
		if(StaticSet.IS_LOG_FB)Debug.Log("CheckPermissions_CallFBLogin()");
		FB.API("/me/permissions", HttpMethod.GET, delegate(IGraphResult response) {
			
			if (response.Error == null) 
			{
				if(StaticSet.IS_LOG)print("response.Text = " + response.RawResult);
				
				
				if(response.RawResult.Contains("{\"permission\":\"publish_actions\",\"status\":\"granted\"}"))
				{
					if(StaticSet.IS_LOG)print("Permission_Publish_Actions OK");
					
					Permission_Publish_Actions = true;
				}
				
				if(response.RawResult.Contains("{\"permission\":\"user_friends\",\"status\":\"granted\"}"))
				{
					if(StaticSet.IS_LOG)print("Permission_User_Friends OK");
					
					Permission_User_Friends = true;
				} 
				
				
			}  
			
			// Runs for every reply, error or not, so a declined publish prompt still completes the
			// sign-in.
			Login_All_OK();
		}                 
		);
		
		CallAPI_GetUserName(Facebook.Unity.AccessToken.CurrentAccessToken.UserId, CallAPI_GetUserNameCallBack);
	}

	/// <summary>
	/// Permission check after the user_friends login; it only refreshes the flags and does not
	/// continue the login chain.
	/// </summary>
	void CheckPermissions_CallFBLogin_Friends ()
	{
		if(StaticSet.IS_LOG_FB)Debug.Log("CheckPermissions_CallFBLogin()");
		FB.API("/me/permissions", HttpMethod.GET, delegate(IGraphResult response) {
			
			if (response.Error == null) 
			{
				if(StaticSet.IS_LOG)print("response.Text = " + response.RawResult);
				
				
				if(response.RawResult.Contains("{\"permission\":\"publish_actions\",\"status\":\"granted\"}"))
				{
					if(StaticSet.IS_LOG)print("Permission_Publish_Actions OK");
					
					Permission_Publish_Actions = true;
				}
				
				if(response.RawResult.Contains("{\"permission\":\"user_friends\",\"status\":\"granted\"}"))
				{
					if(StaticSet.IS_LOG)print("Permission_User_Friends OK");
					
					Permission_User_Friends = true;
				} 

			}

			// LF_CB runs from the reply, once the flags show the new answer; it is then cleared so
			// it runs once.
			LF_CB();
			LF_CB = null;
		}                 
		);
	}

	/// <summary>
	/// Used when a session already exists at init: it refreshes the flags and the name without
	/// changing any scene.
	/// </summary>
	void CheckPermissions_Init ()
	{
		if(StaticSet.IS_LOG_FB)Debug.Log("CheckPermissions_Init()");
		FB.API("/me/permissions", HttpMethod.GET, delegate(IGraphResult response) {
			
			if (response.Error == null) 
			{
				if(StaticSet.IS_LOG)print("response.Text = " + response.RawResult);


				if(response.RawResult.Contains("{\"permission\":\"publish_actions\",\"status\":\"granted\"}"))
				{
					if(StaticSet.IS_LOG)print("Permission_Publish_Actions OK");

					Permission_Publish_Actions = true;
				}

				if(response.RawResult.Contains("{\"permission\":\"user_friends\",\"status\":\"granted\"}"))
				{
					if(StaticSet.IS_LOG)print("Permission_User_Friends OK");
					
					Permission_User_Friends = true;
				} 



			}  
			                 
		}                 
		);

		CallAPI_GetUserName(Facebook.Unity.AccessToken.CurrentAccessToken.UserId, CallAPI_GetUserNameCallBack);
	}




	/// <summary>
	/// Logs out of the SDK, clears the token, login flag and permission flags, and moves local data
	/// back to the local user ID before showing the connect button.
	/// </summary>
	public void CallFBLogout () 
	{
		if(StaticSet.IS_LOG_FB)Debug.Log("FaceBookManager / CallFBLogout()");
		
		FB.LogOut();

		Permission_Publish_Actions = false;
		Permission_User_Friends = false;

		IsLogin = false;
		AccessToken = null;
		


		Buggle2.GameStart.GameStart.Instance().mLocalDataManager.SetLocalUserID();
		Core.sceneManager.title.SetConnectButtonShowingConnect();
	}
	


	/// <summary>
	/// Asks for publish_actions; its reply always goes through CheckPermissions_CallFBLogin_Publish
	/// and then Login_All_OK.
	/// </summary>
	public void CallFBLogin_Publish () 
	{
		if(StaticSet.IS_LOG_FB)Debug.Log("FaceBookManager / CallFBLogin_Publish()");
		FB.LogInWithPublishPermissions(new List<string>() {"publish_actions"}, CallFBLogin_PublishCallback);
	}



	/// <summary>
	/// Asks again for user_friends; the reply refreshes the flags and then runs LF_CB.
	/// </summary>
	public void CallFBLogin_UserFriends () 
	{
		if(StaticSet.IS_LOG_FB)Debug.Log("FaceBookManager / CallFBLogin_Publish()");
		FB.LogInWithReadPermissions(new List<string>() {"user_friends"}, CallFBLogin_UserFriendsCallback);
	}


	/// <summary>
	/// Entry point for a user-started login; the loading scene shown here is hidden by every path
	/// through LoginCallback except success, where Login_All_OK or the scene change takes over.
	/// </summary>
	public void CallFBLogin () 
	{
		if(StaticSet.IS_LOG_FB)Debug.Log("FaceBookManager / CallFBLogin()");

		Core.sceneManager.ShowLoadingScene ();
		FB.LogInWithReadPermissions(new List<string>() {"user_friends"}, LoginCallback);
	}


	void CallFBLogin_PublishCallback (ILoginResult result)
	{
		if(StaticSet.IS_LOG_FB)Debug.Log("FaceBookManager / CallFBLogin_PublishCallback() / " + result.RawResult);
		CheckPermissions_CallFBLogin_Publish();
	}



	void CallFBLogin_UserFriendsCallback (ILoginResult result)
	{
		if(StaticSet.IS_LOG_FB)Debug.Log("FaceBookManager / CallFBLogin_PublishCallback() / " + result.RawResult);
		CheckPermissions_CallFBLogin_Friends();
	}

	/// <summary>
	/// First reply of the login chain: it hides the loading scene on an SDK error, an error key in
	/// the JSON or a cancel, and goes on to the permission check only when a session exists.
	/// </summary>
	void LoginCallback(ILoginResult result) {

		if(StaticSet.IS_LOG_FB)Debug.Log("FaceBookManager / LoginCallback() / " + result.RawResult);

		if (result.Error == null) 
		{

			Dictionary<string, object> json_res = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
			// A cancelled login is reported in the raw JSON, not through result.Error, so these
			// keys must be checked as well.
			if(json_res.ContainsKey("error_code") || json_res.ContainsKey("cancelled") || json_res.ContainsKey("error"))
			{
				Core.sceneManager.HideLoadingScene();
				return;
			}


			IsLogin = FB.IsLoggedIn;
			
			if(IsLogin)
			{
				if(StaticSet.IS_LOG_FB)Debug.Log("Login Success");
							
				CheckPermissions_CallFBLogin();
			}else
			{
				if(StaticSet.IS_LOG_FB)Debug.Log("Login fail");

				Core.sceneManager.HideLoadingScene();
			}
		}else
		{
			Core.sceneManager.HideLoadingScene();
		}
	}


	/// <summary>
	/// Returns the cached first name at once, or an empty string when none is cached, in which case
	/// it also requests the name from the Graph API and passes the reply to _callBack. For example,
	/// for id "123" the cache key is "123_FirstName".
	/// </summary>
	public string CallAPI_GetUserName(string fbID, FacebookDelegate<IGraphResult> _callBack){
		
		string result = null;
		
		// FBName is overwritten here even for another user's ID, and becomes empty when that ID
		// has no cached name.
		FBName = result = PlayerPrefs.GetString(fbID + "_FirstName", string.Empty);
		if(StaticSet.IS_LOG_FB)Debug.Log ("CallAPI_GetUserName / FBName // " + FBName);
		if(result.Equals(string.Empty))
		{
			if(StaticSet.IS_LOG_NETWORK)print("CallAPI_GetUserName /" + fbID + "?fields=first_name");
			FB.API("/" + fbID + "?fields=first_name", HttpMethod.GET, _callBack);
		}
		
		return result;
		
	}
	
	/// <summary>
	/// Stores the first name under "&lt;id&gt;_FirstName" so later lookups skip the API, and
	/// updates FBName only when the reply is for the logged-in user.
	/// </summary>
	private void CallAPI_GetUserNameCallBack(IGraphResult result) {

		if(StaticSet.IS_LOG_NETWORK)print("CallAPI_GetUserNameCallBack / result.RawResult = " + result.RawResult);

		Dictionary<string, object> json_res = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
		
		
		// Reads the fields requested by ?fields=first_name; Graph API replies also carry "id",
		// which names the cache key.
		string userName = json_res["first_name"] as string;
		string id = json_res["id"] as string;
		
		
		PlayerPrefs.SetString(id + "_FirstName", userName);
				
		if(StaticSet.IS_LOG_FB)Debug.Log("id // " + id + " / userName // " + userName );

		// Keeps FBName tied to the current user when names of other users are fetched through the
		// same callback.
		if(id.Equals(Facebook.Unity.AccessToken.CurrentAccessToken.UserId))
		{
			FBName = userName;
		}
	}










	/// <summary>
	/// Fetches up to 1000 friends with name and picture, saves them locally and then asks the game
	/// server for their game info.
	/// </summary>
	public void CallAPI_friends_ForGameInfo () {

		if(StaticSet.IS_LOG_FB)Debug.Log("CallAPI_friends_ForGameInfo");
		
		FB.API("/me/friends?fields=id,name,first_name,picture&offset=0&limit=1000", HttpMethod.GET, CallBack_friends_ForGameInfo);
	}
	
	/// <summary>
	/// Parses the friend list, rebuilds the local friend store, saves pictures and sends the
	/// comma-joined friend IDs to the game-info protocol; on any error nothing is saved or sent.
	/// </summary>
	private void CallBack_friends_ForGameInfo(IResult result) {

		if(StaticSet.IS_LOG_FB)Debug.Log ("CallBack_friends_ForGameInfo : result :" + result);
		if (result != null){
			
			if (result.Error != null){
			}
			else
			{
				Dictionary<string, object> json_res = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
				if(json_res.ContainsKey("error_code") || json_res.ContainsKey("cancelled") || json_res.ContainsKey("error"))
				{
				}
				else
				{

					if(StaticSet.IS_LOG_FB)Debug.Log(" CallBack_friends_ForGameInfo / result.Text : " + result.RawResult);
					
					FB_FRIENDS    fb_FRIENDS = new FB_FRIENDS();
					fb_FRIENDS.FB_FRIENDS_Dic = new Dictionary< string, FB_FRIENDS_ITEM>();
					
					// The typed JsonFx parse is done on the same raw text that was checked above
					// for error keys with MiniJSON.
					FB_Friends fb_friends = JsonReader.Deserialize<FB_Friends>(result.RawResult);
					
					// Collects IDs as "id," pairs; the last comma is removed when the string is
					// sent.
					System.Text.StringBuilder toData =  new System.Text.StringBuilder();


					for (int i = 0; i < fb_friends.data.Length; i++) 
					{

					
						
						toData.Append(fb_friends.data[i].id);
						toData.Append(",");
						
						FB_FRIENDS_ITEM friendsItem = new FB_FRIENDS_ITEM();

						
						friendsItem.id = fb_friends.data[i].id;
						friendsItem.name = fb_friends.data[i].name;
						friendsItem.first_name = fb_friends.data[i].first_name;
						// Each entry is expected to carry picture.data.url, since the request asks
						// for the picture field.
						friendsItem.url = fb_friends.data[i].picture.data.url;
						
						fb_FRIENDS.FB_FRIENDS_Dic.Add(friendsItem.id, friendsItem);
					}


					
					// The friend store is replaced as a whole by the newly built dictionary, then
					// all friend pictures and the player's picture are saved.
					LocalDataManager.Save_FB_FRIENDS( fb_FRIENDS );
					Core.localDataManager.Save_FB_PICTURES_ALL ();
					Core.localDataManager.Save_FB_PLAYER_PICTURE ();
					
					if(fb_friends.data.Length >0)
					{
						// For IDs "11" and "22" the builder holds "11,22," and the request gets
						// "11,22".
						Protocol_m_json_gameinfo.Request ( toData.ToString(0, toData.Length-1) );
					}
					else
					{
						// With no friends the server still gets a game-info request, with an empty
						// ID list.
						Protocol_m_json_gameinfo.Request ( string.Empty );
					}

				}

			}
		} else {
			
		}
	}



	//친구 리스트 받아오기
	public void CallAPI_friends_List () {

		if(StaticSet.IS_LOG_FB)Debug.Log(" CallAPI_friends_ForGameInfo");
		
		FB.API("/me/friends?fields=id,name,first_name,picture&offset=0&limit=1000", HttpMethod.GET, this.CallBack_friends_List);
		
	}
	
	/// <summary>
	/// Same parsing and saving as CallBack_friends_ForGameInfo but without the game-info request;
	/// it then runs the one-shot get_friendList callback.
	/// </summary>
	private void CallBack_friends_List(IResult result) {

		if(StaticSet.IS_LOG_FB)Debug.Log("CallBack_friends_ForGameInfo : result :" + result);
		if (result != null) {
			
			if (result.Error != null) {

			} else {
				
				Dictionary<string, object> json_res = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
				if(json_res.ContainsKey("error_code") || json_res.ContainsKey("cancelled") || json_res.ContainsKey("error"))
				{
				}
				else
				{
					if(StaticSet.IS_LOG_FB)Debug.Log("CallBack_friends_ForGameInfo / result.Text : " + result.RawResult);
				
					FB_FRIENDS    fb_FRIENDS = new FB_FRIENDS();
					fb_FRIENDS.FB_FRIENDS_Dic = new Dictionary< string, FB_FRIENDS_ITEM>();
					
					FB_Friends fb_friends = JsonReader.Deserialize<FB_Friends>(result.RawResult);
					
					System.Text.StringBuilder toData =  new System.Text.StringBuilder();
					
					for (int i = 0; i < fb_friends.data.Length; i++) 
					{
						
						toData.Append(fb_friends.data[i].id);
						toData.Append(",");
						
						FB_FRIENDS_ITEM friendsItem = new FB_FRIENDS_ITEM();
						
						
						friendsItem.id = fb_friends.data[i].id;
						friendsItem.name = fb_friends.data[i].name;
						friendsItem.first_name = fb_friends.data[i].first_name;
						friendsItem.url = fb_friends.data[i].picture.data.url;
						
						fb_FRIENDS.FB_FRIENDS_Dic.Add(friendsItem.id, friendsItem);
					}
					
					
					
					LocalDataManager.Save_FB_FRIENDS( fb_FRIENDS );
					Core.localDataManager.Save_FB_PICTURES_ALL ();
					Core.localDataManager.Save_FB_PLAYER_PICTURE ();
					
				}
				
				// Runs after a successful parse and also after an error-keyed reply, but not when
				// result.Error is set or the result is null.
				get_friendList();
				get_friendList = null;
				
			}
		} else {
			
		}
	}
	//친구 리스트 받아오기 -------------------------------------------------------------






	public void CallAPI_invitable_friends () {

		if(StaticSet.IS_LOG_FB)Debug.Log("CallAPI_invitable_friends");
		
		
		
		
		string apiStr = "/me/invitable_friends?fields=id,name,first_name,picture&offset=0&limit=1000";
		if(Application.platform == RuntimePlatform.IPhonePlayer && StaticSet.IS_LOG)
		{
			print ("CallAPI_invitable_friends / iOS / " + apiStr);
		}
		
		FB.API(apiStr, Facebook.Unity.HttpMethod.GET, CallBack_invitable_friends);

	}
	
	/// <summary>
	/// Rebuilds the local invitable-friend store from up to 1000 entries and saves their pictures;
	/// on an SDK error or an error key it returns without saving.
	/// </summary>
	private void CallBack_invitable_friends(IResult result) {

		if(StaticSet.IS_LOG)print("CallBack_invitable_friends / " + result.RawResult);

		if (result != null) {
			
			if (result.Error != null) {
				
				return;
			} else {

				Dictionary<string, object> json_res = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
				if(json_res.ContainsKey("error_code") || json_res.ContainsKey("cancelled") || json_res.ContainsKey("error"))
				{
					return;
				}
				else
				{


					FB_INVITABLE_FRIENDS    fb_invitable_friends = new FB_INVITABLE_FRIENDS();
					fb_invitable_friends.FB_INVITABLE_FRIENDS_Dic = new Dictionary< string, FB_INVITABLE_FRIENDS_ITEM>();


					
					
					// Invitable friends share the FB_Friends shape used for friend replies.
					FB_Friends fb_invitable_friends_server = JsonReader.Deserialize<FB_Friends>(result.RawResult);


					for (int i = 0; i < fb_invitable_friends_server.data.Length; i++) 
					{
						
						FB_INVITABLE_FRIENDS_ITEM friendsItem = new FB_INVITABLE_FRIENDS_ITEM();
						
						
						friendsItem.id = fb_invitable_friends_server.data[i].id;
						friendsItem.name = fb_invitable_friends_server.data[i].name;
						friendsItem.first_name = fb_invitable_friends_server.data[i].first_name;
						friendsItem.url = fb_invitable_friends_server.data[i].picture.data.url;



						if(StaticSet.IS_LOG_FB)Debug.Log("friendsItem.name // " + friendsItem.name);
						// Entries are keyed by display name, so when two friends share a name the
						// later one replaces the earlier; for "Ann"(id a) then "Ann"(id b) only id
						// b is kept.
						if(fb_invitable_friends.FB_INVITABLE_FRIENDS_Dic.ContainsKey(friendsItem.name))
						{
							fb_invitable_friends.FB_INVITABLE_FRIENDS_Dic.Remove(friendsItem.name);
						}
						fb_invitable_friends.FB_INVITABLE_FRIENDS_Dic.Add(friendsItem.name, friendsItem);
						
					}

					// The saved store replaces the previous one, then all invitable pictures are
					// saved.
					LocalDataManager.Save_FB_INVITABLE_FRIENDS( fb_invitable_friends );
					Core.localDataManager.Save_FB_INVITABLE_PICTURES_ALL ();

				}

					


			}





		} else {
			
		}
	}







	/// <summary>
	/// Both fields keep the state of the last AppRequest until its reply; a second call before the
	/// first reply arrives replaces them.
	/// </summary>
	private Action CallAPI_AppRequest_CallBack;

	private string CallAPI_AppRequest_SendType;
	
	/// <summary>
	/// Opens the SDK request dialog for the given recipients and remembers the send type and
	/// callback for CallBack_CallAPI_AppRequest.
	/// </summary>
	public void CallAPI_AppRequest (string[] friends, string _title, string msg, string _sendType, Action _callAPI_AppRequest_CallBack) {

		CallAPI_AppRequest_CallBack = _callAPI_AppRequest_CallBack;
		CallAPI_AppRequest_SendType = _sendType;
		if(StaticSet.IS_LOG_FB)Debug.Log("ShowAppRequest_SendAll " + friends.Length);
		
		FB.AppRequest(   
		              message: msg,   
		              to: friends,   
		              filters: null,   
		              excludeIds: null,    
		              maxRecipients: null,   
		              data: null,  
		              title: _title,   
		              callback:CallBack_CallAPI_AppRequest 
		              );
	}

	/// <summary>
	/// Turns the dialog's reply into a comma-joined recipient list, sends it to the server protocol
	/// chosen by the remembered send type and then runs the stored callback. Errors and cancels
	/// return without calling either.
	/// </summary>
	private void CallBack_CallAPI_AppRequest(IResult result) {

		if(StaticSet.IS_LOG_FB)print("CallBack_CallAPI_AppRequest / result.RawResult // " + result.RawResult);
		if(StaticSet.IS_LOG_FB)print("CallBack_CallAPI_AppRequest / result // " + result);

		if (result != null) {
			
			if (result.Error != null) {
				if(StaticSet.IS_LOG)print("Error()");
			} else {

				Dictionary<string, object> json_res = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
				if(json_res.ContainsKey("error_code") || json_res.ContainsKey("cancelled") || json_res.ContainsKey("error"))
				{
					if(StaticSet.IS_LOG_FB)Debug.Log("Error()");
					return;
				}
				else
				{
				
				
				

				if(StaticSet.IS_LOG_FB)
				{
					print("CallBack_CallAPI_AppRequest / good");
				}

				System.Text.StringBuilder toDataSb = new System.Text.StringBuilder();
				string toData = null;
				// On iOS the reply's "to" is an array that is joined here; other platforms give
				// "to" as a string that is used as it is.
				if(Application.platform == RuntimePlatform.IPhonePlayer)
				{
					FB_Request_iOS 	req  = JsonReader.Deserialize<FB_Request_iOS>(result.RawResult);

					for(int i = 0; i < req.to.Length; i++)
					{
						toDataSb.Append(req.to[i]);
						
						toDataSb.Append(",");
					}
					 
					 // Recipients ["11","22"] become "11,22,", and the trailing comma is cut to
					 // give "11,22".
					 toData = toDataSb.ToString(0, toDataSb.Length-1);
				}
				else
				{
					FB_Request 	req  = JsonReader.Deserialize<FB_Request>(result.RawResult);
					toData = req.to;
				}


				if(StaticSet.IS_LOG_FB)Debug.Log("CallBack_CallAPI_AppRequest / toData / "+ toData);

				// Each send type string maps to a gift action (request or send) and an item
				// (heart, key or ticket), or to an invite; unknown or null types send nothing to
				// the server.
				if(CallAPI_AppRequest_SendType != null)
				{
					if(CallAPI_AppRequest_SendType.Equals ("CallAPI_AppRequest_RequestLives"))
					{
						// An empty recipient list skips the server call, and the stored callback
						// still runs below.
						if(toData.Length>0)
							Protocol_m_json_gift_send.Request( toData, Protocol_m_json_gift_send.ActionType_Request, Protocol_m_json_gift_send.SendType_Heart);
					}
					else if(CallAPI_AppRequest_SendType.Equals ("CallAPI_AppRequest_SendLives"))
					{
						if(toData.Length>0)
							Protocol_m_json_gift_send.Request( toData, Protocol_m_json_gift_send.ActionType_Send, Protocol_m_json_gift_send.SendType_Heart);
					}
					else if(CallAPI_AppRequest_SendType.Equals ("CallAPI_AppRequest_RequestKey"))
					{
						if(toData.Length>0)
							Protocol_m_json_gift_send.Request( toData, Protocol_m_json_gift_send.ActionType_Request, Protocol_m_json_gift_send.SendType_Key);
					}
					else if(CallAPI_AppRequest_SendType.Equals ("CallAPI_AppRequest_SendKey"))
					{
						if(toData.Length>0)
							Protocol_m_json_gift_send.Request( toData, Protocol_m_json_gift_send.ActionType_Send, Protocol_m_json_gift_send.SendType_Key);
					}
					else if(CallAPI_AppRequest_SendType.Equals ("CallAPI_AppRequest_Invitefriends"))
					{
						if(StaticSet.IS_LOG_PROTOCOL)
						{
							Debug.Log("CallAPI_AppRequest_Invitefriends");
						}

						if(toData.Length>0)	Protocol_m_json_invite.Request((toData));
					}
					else if(CallAPI_AppRequest_SendType.Equals ("CallAPI_AppRequest_RequestTokens"))
					{
						if(toData.Length>0)
							Protocol_m_json_gift_send.Request( toData, Protocol_m_json_gift_send.ActionType_Request, Protocol_m_json_gift_send.SendType_Ticket);
					}
					else if(CallAPI_AppRequest_SendType.Equals ("CallAPI_AppRequest_SendTokens"))
					{
						if(toData.Length>0)
							Protocol_m_json_gift_send.Request( toData, Protocol_m_json_gift_send.ActionType_Send, Protocol_m_json_gift_send.SendType_Ticket);
					}
				}
				

				// Reached only on a successful, non-cancelled reply.
				if(CallAPI_AppRequest_CallBack != null)
				{				
					CallAPI_AppRequest_CallBack();
				}

				}

			}
			
		} else {
			if(StaticSet.IS_LOG_FB)print("CallBack_CallAPI_AppRequest / result == null");

		}
	
	}
}
