/*
 * Fills a vertical scroll list with one level's friend ranking from locally saved data, and
 * switches the popup between its loading, need-friends, invite-prompt and ranking views.
 * SetRankList loads the saved rank and friend data and returns the pooled objects from the
 * previous fill through the three Clear methods. It then spawns one box per entry, with a divider
 * between neighbouring boxes. Friend actions may first request a Facebook permission: its
 * callback, After_GetPermission, fetches the friend list, and After_GetFriendList then refills the
 * invite popup.
 */
using UnityEngine;

using System.Collections.Generic;

using DorteRia.LocalData;
using DorteRia.LocalData.Serializer;
using Facebook.Unity;
using PathologicalGames;


public class Popup_Rankbox_Scrollable_Vertical :MonoBehaviour {
	/// <summary>
	/// Keys come from the rank data, so they are unique after ClearRankList empties the dictionary;
	/// each value is a pooled box that ClearRankList despawns.
	/// </summary>
	public Dictionary<string, GameObject> rankList; // 각각의 랭크 오브젝트 

	/// <summary>
	/// Keyed by rank_Num after its increment, so the first slot is stored under "2".
	/// </summary>
	public Dictionary<string, GameObject> rankImgSlotList; //각각의 이미지 슬롯  
	public Transform content;
	public tk2dUIScrollableArea scrollableArea;
	public GameObject topScore;
	public GameObject loading;
	public GameObject needFriendsImg;

	/// <summary>
	/// Dividers spawned between rank boxes and returned to the pool by ClearPartition.
	/// </summary>
	public List<GameObject> partitionList; 
	

	/// <summary>
	/// Closes all popups first. When the network is verified and the user is logged in with friends
	/// permission, the invite list is filled at once. Without that permission, a login is requested
	/// and After_GetPermission runs afterwards. When not logged in, the invite popup opens with a
	/// single user image. When the network is not verified, the connection-lost popup opens
	/// instead.
	/// </summary>
	void  OnClickInvite (){
		Debug.Log ("OnClickInvite");
		Core.popupManager.TurnOffAll (); 
		if(Buggle2.GameStart.GameStart.Instance().mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified)
		{

			if (FB.IsLoggedIn) {
				if (GameObject.Find ("FacebookManager").GetComponent<FacebookManager> ().Permission_User_Friends) {
					((Popup_Invite_Scrollable)GameObject.Find("PopupManager").GetComponent<PopupManager> ().invitePopup_Scrollable.GetComponent<Popup_Invite_Scrollable>()).SetFriendList();	
				}else{
					GameObject.Find ("FacebookManager").GetComponent<FacebookManager> ().LF_CB = new FacebookManager.LF_CB_DEL(After_GetPermission);
					GameObject.Find ("FacebookManager").GetComponent<FacebookManager> ().CallFBLogin_UserFriends ();
				} 
			} else {
				GameObject.Find ("PopupManager").GetComponent<PopupManager> ().TurnOn (PopupManager.PopupType.Invite_Scrollable);
				((Popup_Invite_Scrollable)GameObject.Find("PopupManager").GetComponent<PopupManager> ().invitePopup_Scrollable.GetComponent<Popup_Invite_Scrollable>()).SetSingleUserImage ();
			}
		}
		else{
			Core.popupManager.TurnOn (PopupManager.PopupType.ConnectLost);
			((Popup_Connectlost)Core.popupManager.connectlostPopup.GetComponent<Popup_Connectlost>()).SetPopup ();
		}
	}
	public void  TurnOnLoading (){
		loading.SetActive (true);
	}
	public void  TurnOffLoading (){
		loading.SetActive (false);
	}
	/// <summary>
	/// Shows the spinner only while ranking data is loading and the network is verified, so offline
	/// play never leaves it spinning.
	/// </summary>
	public void  SetLoading (){
		if (StaticSet.IS_RANKING_LOADING && Buggle2.GameStart.GameStart.Instance().mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified) {
			TurnOnLoading ();
		} else {
			TurnOffLoading ();
		}
	}
	void  OnClickFacebookLoginForWorldMap (){
		if (StaticSet.IS_LOG) {
			Debug.Log ("Popup_Rankbox_Scrollable_Vertical / OnClickFacebookLoginForWorldMap");
		}
		Core.sceneManager.worldMap.OnClickFacebookLoginForWorldMap ();
	}
	/// <summary>
	/// Shows only the "Playwith" child and hides the ranking, top score and need-friends views.
	/// </summary>
	public void  SetSingleUserImage (){
		if (StaticSet.IS_LOG) {
			Debug.Log ("Popup_Rankbox_Scrollable_Vertical / SetSingleUserImage");
		}
		
		SetLoading ();
		needFriendsImg.SetActive (false);
		transform.FindChild ("Playwith").gameObject.SetActive (true);
		content.gameObject.SetActive (false);		
		topScore.SetActive (false);

	}
	/// <summary>
	/// Second step of the permission chain: it hands After_GetFriendList to the manager as the
	/// callback for the friend-list request.
	/// </summary>
	public void  After_GetPermission (){
		GameObject.Find ("FacebookManager").GetComponent<FacebookManager> ().get_friendList = new FacebookManager.GetFriendList(After_GetFriendList);
		GameObject.Find ("FacebookManager").GetComponent<FacebookManager> ().CallAPI_friends_List ();
	}
	public void  After_GetFriendList (){ 
		((Popup_Invite_Scrollable)GameObject.Find("PopupManager").GetComponent<PopupManager> ().invitePopup_Scrollable.GetComponent<Popup_Invite_Scrollable>()).SetFriendList();	
	}
	/// <summary>
	/// Draws up to 100 ranks in dictionary order. Each rank takes one box, plus a divider before it
	/// unless it is the last entry.
	/// </summary>
	public void  SetRankList (){

		GAME_RANK dList = LocalDataManager.Load_GAME_RANK (GameStartDatas.readyToPlayLevel);
		FB_FRIENDS myFriendList = LocalDataManager.Load_FB_FRIENDS ();


		// Missing rank data or an empty friend list shows no ranking; the need-friends image
		// appears only once loading has finished.
		if (dList == null || myFriendList.FB_FRIENDS_Dic.Count == 0) {
			SetLoading ();
			if (!StaticSet.IS_RANKING_LOADING) {
				transform.FindChild ("Playwith").gameObject.SetActive (false);

				content.gameObject.SetActive (false);
				topScore.SetActive (false);
				needFriendsImg.SetActive (true);
			}else{
				transform.FindChild ("Playwith").gameObject.SetActive (false);

				content.gameObject.SetActive (false);
				topScore.SetActive (false);
				needFriendsImg.SetActive (false);
			}
		} else {
			// A missing friends permission is requested first, and this call returns before
			// anything is drawn.
			if(Buggle2.GameStart.GameStart.Instance().mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified && FB.IsLoggedIn && !GameObject.Find ("FacebookManager").GetComponent<FacebookManager> ().Permission_User_Friends){
				GameObject.Find ("FacebookManager").GetComponent<FacebookManager> ().LF_CB = new FacebookManager.LF_CB_DEL(After_GetPermission);
				GameObject.Find ("FacebookManager").GetComponent<FacebookManager> ().CallFBLogin_UserFriends ();
				return;
			}

			transform.FindChild ("Playwith").gameObject.SetActive (false);

			content.gameObject.SetActive (true);
			topScore.SetActive (true);
			needFriendsImg.SetActive (false);
			
			SetLoading ();
			
			if (StaticSet.IS_LOG) {
				Debug.Log ("Popup_Rankbox_Scrollable_Vertical / SetRankList ");
			}

			// Pooled objects from the previous fill must go back before new ones spawn, or old
			// boxes would stay under content.
			ClearRankImgSlotList ();
			ClearRankList ();
			ClearPartition ();

			int rank_Num = 1;
			foreach(KeyValuePair<string, GAME_RANK_ITEM> iter in dList.GAME_RANK_Dic) {		

				// Example with 3 entries: dividers are placed for rank_Num 1 and 2 at y -0.6 and
				// -1.8, between boxes at 0, -1.2 and -2.4.
				if(rank_Num < dList.GAME_RANK_Dic.Count){
					GameObject item = PoolManager.Pools ["PoolManager"].Spawn ("Popup_Partition_Vertical").gameObject; 
					item.transform.parent = content;
					item.transform.localScale = new Vector3 (1, 1, 1);
					item.transform.localPosition = new Vector3 (0.78f, -1.2f * rank_Num + 0.6f, -3f);
					Quaternion newQ;
					newQ = new Quaternion ();
					newQ.eulerAngles = new Vector3 (0, 0, 90);
					item.transform.localRotation = newQ; 
					
					scrollableArea.ContentLength = 1.8f * (rank_Num - 1);
					partitionList.Add (item);
				} 

				GameObject rank = PoolManager.Pools["PoolManager"].Spawn ("Box_Rankbox_Vertical").gameObject;  
				rank.transform.parent = content;
				rank.transform.localScale = new Vector3 (1, 1, 1);
				float temp = rank_Num-1;
				// Rank 3 sits at y = -1.2 × 2 = -2.4, and the following line sets the scroll
				// length to 3.6.
				rank.transform.localPosition = new Vector3 (0.3f, -1.2f * temp, -3f);
				scrollableArea.ContentLength = 1.2f * rank_Num;

				//랭크 슬롯 생성 
				GAME_RANK_ITEM rankItem = iter.Value;
				//이름 표시 
				if(myFriendList.FB_FRIENDS_Dic.ContainsKey(iter.Key)){
					((tk2dTextMesh)rank.transform.FindChild ("Text_Name").GetComponent<tk2dTextMesh> ()).text = myFriendList.FB_FRIENDS_Dic[iter.Key].first_name;
				}else{
					((tk2dTextMesh)rank.transform.FindChild ("Text_Name").GetComponent<tk2dTextMesh> ()).text = FacebookManager.FBName;
				}

				//순위 표시
				((tk2dTextMesh)rank.transform.FindChild ("Text_Rank").GetComponent<tk2dTextMesh> ()).text = rank_Num.ToString();
				// Incremented after the rank text is set, so the displayed rank starts at 1, while
				// the slot key and the 100 limit see the next number.
				rank_Num++;

				//스코어 표시
				string tempScoreString = GameUtils.InsertComma(iter.Value.score);

				((tk2dTextMesh)rank.transform.FindChild ("Text_Score").GetComponent<tk2dTextMesh> ()).text = tempScoreString;
				//친구 이미지 
				
				GameObject image = PoolManager.Pools["PoolManager"].Spawn("PictureSlot").gameObject;
				
				//자식 오브젝트를 모두 삭제 
				if(image.transform.childCount > 0 ){
					// Destroy is deferred to the end of the frame, so childCount stays the same
					// while the loop runs.
					for(var  i = 0; i < image.transform.childCount ; i++){
						Destroy(image.transform.GetChild(i).gameObject);
					}
				}
				
				Texture2D getTexture = LocalDataManager.Load_FB_PICTURE (iter.Key);
				LocalDataManager.CreateImg (getTexture, image, 1,1.3f, Vector3.zero, "Default");
				image.transform.parent = rank.transform.FindChild ("Friendbox").gameObject.transform;
				image.transform.localPosition = Vector3.zero;
				image.transform.localScale = new Vector3 (1, 1, 1);
				rankImgSlotList.Add(rank_Num.ToString(),image);
				
				//각각의 오브젝트를  랭크 오브젝드 리스트에 추가한다. 
				rankList.Add ( iter.Key , rank);
				
				//상위 100위까지만 표시한다. 
				if (rank_Num > 100) {
					// rank_Num reaches 101 right after the 100th box is added, so at most 100
					// boxes are shown.
					break;
				}
			}
		}
	}	

	/// <summary>
	/// All three Clear methods create the collection when it is null; otherwise they despawn each
	/// pooled object before emptying the collection.
	/// </summary>
	public void  ClearPartition (){
		if(partitionList == null){
			partitionList = new List<GameObject>();
		}else{			
			if(partitionList.Count > 0) { 		
				foreach (GameObject iter in partitionList) { 						
					PoolManager.Pools["PoolManager"].Despawn(iter.transform);
				}	
			}
			partitionList.Clear ();
		}
	}

	public void  ClearRankImgSlotList (){
		if(rankImgSlotList == null){
			rankImgSlotList = new Dictionary<string,GameObject>();
		}else{
			
			if(rankImgSlotList.Count > 0) {			
				foreach (KeyValuePair<string, GameObject> iter in rankImgSlotList) {					
					PoolManager.Pools["PoolManager"].Despawn(iter.Value.transform);
				}	
			}
			rankImgSlotList.Clear ();
		}
	}
	public void  ClearRankList (){
		if(rankList == null){
			rankList = new Dictionary<string,GameObject>();
		}else{
			
			if(rankList.Count > 0) {			
				foreach (KeyValuePair<string, GameObject> iter in rankList) {					
					PoolManager.Pools["PoolManager"].Despawn(iter.Value.transform);
				}	
			}
			rankList.Clear ();
		}
	}
	
}
