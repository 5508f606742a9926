/*
 * Shows the friend list for asking lives, built from the locally cached Facebook friends.
 * SetFriendList clears old rows, copies the friends into reservedFriendList under keys 0 to n-1
 * and builds the first page. ResetFriendList builds at most 50 rows per call from loadStartIndex,
 * and Update calls it again once the content is scrolled near its end. Rows and picture slots are
 * spawned from and despawned to the "PoolManager" pool, and friendList, keyed by Facebook id, is
 * what Check_Box_All_Life reads. OnClickInvite hands off to the invite popup.
 */
using UnityEngine;
using System.Collections.Generic;
using DorteRia.LocalData;
using Facebook.Unity;
using PathologicalGames;

public class Popup_AskForLives_Scrollable : MonoBehaviour {

	public Dictionary<string, GameObject> friendList = null;//FB UID 이다
	public Dictionary<string, GameObject> pictureList = null;//index string 이다.
	public Transform content = null;
	public tk2dUIScrollableArea scrollableArea = null;
	public GameObject sendBtn = null;
	public GameObject checkAll = null;
	public GameObject needFriendsImg = null;

	void OnClickFacebookLoginForWorldMap()
	{
		Core.sceneManager.worldMap.OnClickFacebookLoginForWorldMap();
	}

	public void SetSingleUserImage()
	{
		transform.FindChild("Invite_Img").gameObject.SetActive(true);
		sendBtn.SetActive(false);
		checkAll.SetActive(false);
		content.gameObject.SetActive(false);
		needFriendsImg.SetActive(false);
	}

	/// <summary>
	/// Online and logged in, a missing friends permission is requested first, with
	/// After_GetPermission as the callback. That fetches the friend list and calls
	/// After_GetFriendList to fill the invite popup. Without login the invite popup shows the
	/// single-user image, and offline the connection-lost popup appears.
	/// </summary>
	void OnClickInvite()
	{
		Core.popupManager.TurnOffAll();

		if(Buggle2.GameStart.GameStart.Instance().mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified)
		{
			Core.popupManager.SetBeforePopupTypeByForce(PopupManager.PopupType.LifeStore);

			if(FB.IsLoggedIn)
			{
				if(!GameObject.Find("FacebookManager").GetComponent<FacebookManager>().Permission_User_Friends)
				{
					GameObject.Find("FacebookManager").GetComponent<FacebookManager>().LF_CB = After_GetPermission;
					GameObject.Find("FacebookManager").GetComponent<FacebookManager>().CallFBLogin_UserFriends();
				}
				else
				{
					GameObject.Find("PopupManager").GetComponent<PopupManager>().invitePopup_Scrollable.GetComponent<Popup_Invite_Scrollable>().SetFriendList();
				}
			}
			else
			{
				GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOn(PopupManager.PopupType.Invite_Scrollable);
				GameObject.Find("PopupManager").GetComponent<PopupManager>().invitePopup_Scrollable.GetComponent<Popup_Invite_Scrollable>().SetSingleUserImage();
			}
		}
		else
		{
			Core.popupManager.TurnOn(PopupManager.PopupType.ConnectLost);
			Core.popupManager.connectlostPopup.GetComponent<Popup_Connectlost>().SetPopup();
		}

	}
	public void After_GetPermission()
	{ 
		GameObject.Find("FacebookManager").GetComponent<FacebookManager>().get_friendList = After_GetFriendList;
		GameObject.Find("FacebookManager").GetComponent<FacebookManager>().CallAPI_friends_List();
	}
	public void After_GetFriendList()
	{
		GameObject.Find("PopupManager").GetComponent<PopupManager>().invitePopup_Scrollable.GetComponent<Popup_Invite_Scrollable>().SetFriendList();
	}

	public void SetFriendList()
	{
		FB_FRIENDS fb_Friends = LocalDataManager.Load_FB_FRIENDS();

		// With no cached friends, only needFriendsImg is shown.
		if(fb_Friends.FB_FRIENDS_Dic.Count <= 0)
		{
			transform.FindChild("Invite_Img").gameObject.SetActive(false);
			sendBtn.SetActive(false);
			checkAll.SetActive(false);
			content.gameObject.SetActive(false);
			needFriendsImg.SetActive(true);
		}
		else
		{
			if(StaticSet.IS_LOG_POPUP)
				Debug.Log("SetFriendList");

			needFriendsImg.SetActive(false);
			transform.FindChild("Invite_Img").gameObject.SetActive(false);
			sendBtn.SetActive(true);
			checkAll.SetActive(true);
			content.gameObject.SetActive(true);
			// Each rebuild starts with the master box ticked, so every new row starts ticked.
			checkAll.transform.FindChild("Check_Box 1").GetComponent<Check_Box_All_Life>().SetCheckBoxAllOn();

			ClearPictureList();
			ClearFriendList();
			ClearReservedFriendList();

			int tempInt = 0;
			foreach(var item in fb_Friends.FB_FRIENDS_Dic)
			{
				FB_FRIENDS_ITEM fb_Friends_Item = item.Value;
				reservedFriendList.Add(tempInt, fb_Friends_Item);
				tempInt++;
			}

			loadStartIndex = 0;
			ResetFriendList();
		}
	}

	/// <summary>
	/// Index of the next reservedFriendList entry without a row; it equals the count once all rows
	/// are built.
	/// </summary>
	public int loadStartIndex = 0;
	public Dictionary<int, FB_FRIENDS_ITEM> reservedFriendList = null;

	void ResetFriendList()
	{
		if(StaticSet.IS_LOG_POPUP)
			Debug.Log("ResetFriendList / loadedIndex // " + loadStartIndex);

		// This also stops Update from spawning anything once every friend has a row.
		if(loadStartIndex == reservedFriendList.Count) return;

		for(int i = loadStartIndex ; i < reservedFriendList.Count ; i++)
		{
			// Page end: with 120 friends, the calls build rows 0-49, 50-99 and 100-119, leaving
			// loadStartIndex at 50, 100 and then 120.
			if(i >= loadStartIndex+50)
			{
				loadStartIndex = loadStartIndex + 50;
				return;
			}
			
			GameObject Box_Friendbox_Life = PoolManager.Pools["PoolManager"].Spawn("Box_Friendbox_Life").gameObject;

			Box_Friendbox_Life.transform.parent = content;
			// Rows are stacked 0.94 apart downward: row 0 is at y -0.84 and row 2 at -2.72.
			Box_Friendbox_Life.transform.localPosition = new Vector3(1.38f, -0.84f + (-0.94f * i), -3.0f);
			Box_Friendbox_Life.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			
			Box_Friendbox_Life.transform.FindChild("Text_name").GetComponent<tk2dTextMesh>().text = reservedFriendList[i].first_name;
			
			GameObject pictureSlot = PoolManager.Pools["PoolManager"].Spawn("PictureSlot").gameObject;
			// A pooled slot can still carry the image from earlier use. Destroy takes effect at
			// the end of the frame, so childCount stays fixed during this loop.
			if(pictureSlot.transform.childCount > 0)
			{	
				for(int j = 0 ; j < pictureSlot.transform.childCount ; j++)
				{
					Destroy(pictureSlot.transform.GetChild(j).gameObject);
				}
			}
			
			Texture2D reTexture = LocalDataManager.Load_FB_PICTURE(reservedFriendList[i].id);
			LocalDataManager.CreateImg(reTexture, pictureSlot, 1, 1.3f, Vector3.zero, "Default");
			
			pictureSlot.transform.parent = Box_Friendbox_Life.transform.FindChild("Friendbox").gameObject.transform;
			pictureSlot.transform.localPosition = Vector3.zero;
			pictureSlot.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			
			// Rows follow the master box, not earlier per-row choices, so a page loaded later by
			// scrolling takes the current select-all state.
			if(checkAll.transform.FindChild("Check_Box 1").GetComponent<Check_Box_All_Life>().isLived)
			{
				Box_Friendbox_Life.transform.FindChild("Check_Box").GetComponent<Check_Box>().SetCheckBoxOn();
			}
			else
			{
				Box_Friendbox_Life.transform.FindChild("Check_Box").GetComponent<Check_Box>().SetCheckBoxOff();
			}
			
			pictureList.Add(i.ToString(), pictureSlot);
			friendList.Add(reservedFriendList[i].id, Box_Friendbox_Life);
			
			// Grows with each row; after 50 rows the length is 0.74 + 0.94 * 50 = 47.74.
			scrollableArea.ContentLength = 0.74f + (0.94f*(i+1));
		}

		loadStartIndex = reservedFriendList.Count;
		
		if(StaticSet.IS_LOG_POPUP)
			Debug.Log("friendList / " + friendList.Count);
	}

	void Update()
	{
		if(!FB.IsLoggedIn)
			return;

		// No paging happens while the content exceeds the visible area by less than 5.
		if(scrollableArea.ContentLength - scrollableArea.VisibleAreaLength < 5f)
			return;

		// Loads the next page once the content's y position is within 5 of ContentLength minus
		// VisibleAreaLength.
		if(content.localPosition.y >= scrollableArea.ContentLength - scrollableArea.VisibleAreaLength - 5f)
		{
			ResetFriendList();
		}
	}



	
	/// <summary>
	/// Destroys the images under each slot before despawning it, so reused slots come back empty. A
	/// null list is simply created.
	/// </summary>
	public void ClearPictureList()
	{
		if(pictureList == null)
		{
			pictureList = new Dictionary<string, GameObject>();
		}
		else
		{
			if(pictureList.Count > 0)
			{
				foreach(var item in pictureList)
				{
					if(item.Value.transform.childCount > 0)
					{	
						for(int i = 0 ; i < item.Value.transform.childCount ; i++)
						{
							Destroy(item.Value.transform.GetChild(i).gameObject);
						}
					}
					
					PoolManager.Pools["PoolManager"].Despawn(item.Value.transform);
				}
			}
			pictureList.Clear();
		}
	}
	
	public void ClearFriendList()
	{
		if(friendList == null)
		{
			friendList = new Dictionary<string, GameObject>();
		}
		else
		{
			if(friendList.Count > 0)
			{
				foreach(var item in friendList)
				{
					PoolManager.Pools["PoolManager"].Despawn(item.Value.transform);
				}
			}
			friendList.Clear();
		}
	}

	/// <summary>
	/// This list holds data only, so nothing is despawned.
	/// </summary>
	public void ClearReservedFriendList()
	{
		if(reservedFriendList == null)
		{
			reservedFriendList = new Dictionary<int, FB_FRIENDS_ITEM>();
		}
		else
		{
			reservedFriendList.Clear();
		}
	}
}
