/*
 * Fills the invite popup with invitable Facebook friends and loads more as the player scrolls.
 * SetFriendList first opens a Facebook app request; its result handler forwards the chosen ids to
 * the Facebook manager. It then reloads the stored friend list into reservedFriendList and spawns
 * pooled rows for the first 50 friends. Update calls ResetFriendList near the bottom of the scroll
 * to spawn the next 50. The Clear methods despawn rows and pictures and reset the dictionaries;
 * friendList and pictureList must exist before rows are added.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;
using Facebook.Unity;
using DorteRia.LocalData;

public class Popup_Invite_Scrollable : MonoBehaviour {

	/// <summary>
	/// Spawned rows keyed by friend id; Add throws if the same id is added twice.
	/// </summary>
	public Dictionary<string, GameObject> friendList;
	public Dictionary<string, GameObject> pictureList;

	public Transform content;
	public tk2dUIScrollableArea scrollableArea;
	public GameObject inviteBtn;
	public GameObject checkAll;
	/// <summary>
	/// Index in reservedFriendList of the next friend to spawn; it equals the count once everything
	/// is loaded.
	/// </summary>
	public int loadStartIndex;

	/// <summary>
	/// Friends keyed 0 to n-1 in the enumeration order of the stored dictionary, so index i maps to
	/// row i.
	/// </summary>
	public Dictionary <int, FB_INVITABLE_FRIENDS_ITEM> reservedFriendList;

	private void OnClickFacebookLoginForWorldMap() {
		if (StaticSet.IS_LOG) {
			Debug.Log ("Popup_Invite_Scrollable / OnClickFacebookLoginForWorldMap");
		}
		Core.sceneManager.worldMap.OnClickFacebookLoginForWorldMap ();
	}

	/// <summary>
	/// Shows only the invite image, hiding the button, select-all box and list.
	/// </summary>
	public void SetSingleUserImage() {
		transform.FindChild ("Invite_Img").gameObject.SetActive (true);
		inviteBtn.SetActive (false);
		checkAll.SetActive (false);
		content.gameObject.SetActive (false);
	}

	/// <summary>
	/// On success it splits the "to" entry on commas and sends those ids to the Facebook manager;
	/// cancelled or empty results are only logged.
	/// </summary>
	protected void HandleResult(IResult result) {
		if (result == null) {
			Debug.Log("Null Response\n");
			return;
		}

		if (result.Cancelled) {
			Debug.Log ("Cancelled");
		} else if (!string.IsNullOrEmpty (result.RawResult)) {
			Debug.Log ("Success - Check : " + result.RawResult);
			string [] str = ((string)result.ResultDictionary["to"]).Split(',');
			foreach (string item in str) {
				Debug.LogFormat ("{0}", item);
			}
			Buggle2.GameStart.GameStart.Instance ().mFacebookManager.CallAPI_AppRequest (str, "Invite your friends", "You know what they say, more the merrier! Come join in on the Buggletastic fun!", "CallAPI_AppRequest_Invitefriends", CallAPI_AppRequest_InviteFriends_CallBack);
		
		} else {
			Debug.Log ("Empty Response log");
		}
	}


	public void CallAPI_AppRequest_InviteFriends_CallBack() {
		Debug.Log ("CallAPI_AppRequest_InviteFriends_CallBack success");
	}

	/// <summary>
	/// friendList and pictureList are not created here, so ClearFriendList and ClearPictureList
	/// must have run first, or Add throws.
	/// </summary>
	public void SetFriendList() {
		string title = "Invite Buggle2!";
		var filters = new List<object> {"app_non_users"};
		FB.AppRequest(message: title, filters: filters, title: "Buggle2 Invitation", callback: HandleResult);

		// The stored friend list is loaded, saved again with the true flag, and then loaded once
		// more before use.
		LocalDataManager.Save_FB_INVITABLE_FRIENDS (LocalDataManager.Load_FB_INVITABLE_FRIENDS (), true);
		FB_INVITABLE_FRIENDS fb_invitable_friends = LocalDataManager.Load_FB_INVITABLE_FRIENDS ();
		reservedFriendList = new Dictionary <int, FB_INVITABLE_FRIENDS_ITEM> ();
		int cnt = 0;		
		foreach(KeyValuePair<string, FB_INVITABLE_FRIENDS_ITEM> p in fb_invitable_friends.FB_INVITABLE_FRIENDS_Dic) {
			reservedFriendList.Add (cnt, fb_invitable_friends.FB_INVITABLE_FRIENDS_Dic [p.Key]);
			cnt++;
		}

		//set first fifty item
		for (int i = 0; i < reservedFriendList.Count; i++) {
			// With more than 50 friends the first call stops at index 50, leaving the rest for
			// scrolling.
			if (i >= 50) {
				loadStartIndex = 50;
				return;
			}

			GameObject obj = PoolManager.Pools ["PoolManager"].Spawn ("Box_Friendbox").gameObject;
			obj.transform.parent = content;
			// Rows are spaced 0.94 apart downward: row 0 sits at y -0.84 and row 2 at y -2.72.
			obj.transform.localPosition = new Vector3 (1.38f, -0.84f + (-0.94f) * (i), -3f);
			obj.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
			obj.transform.FindChild ("Text_name").GetComponent<tk2dTextMesh> ().text =  reservedFriendList[i].first_name;

			GameObject pictureObj = PoolManager.Pools ["PoolManager"].Spawn ("PictureSlot").gameObject;
			// A pooled slot may still hold an image from earlier use, so its children are
			// destroyed before the new picture is created.
			if (pictureObj.transform.childCount > 0) {
				for (int j = 0; j < pictureObj.transform.childCount; j++) {
					Destroy (pictureObj.transform.GetChild (j).gameObject);
				}
			}

			Texture2D texture = LocalDataManager.Load_FB_PICTURE(reservedFriendList[i].name);
			LocalDataManager.CreateImg (texture, pictureObj, 1, 1.3f, Vector3.zero, "Default");


			pictureObj.transform.parent = obj.transform.FindChild ("Friendbox").gameObject.transform;
			pictureObj.transform.localPosition = Vector3.zero;
			pictureObj.transform.localScale = new Vector3 (1f, 1f, 1f);

			// New rows copy the select-all state, so rows loaded after a select-all are ticked
			// too.
			if (checkAll.transform.FindChild ("Check_Box 1").GetComponent<Check_Box_All> ().isLived) {
				obj.transform.FindChild ("Check_Box").GetComponent<Check_Box> ().SetCheckBoxOn ();
			} else {
				obj.transform.FindChild ("Check_Box").GetComponent<Check_Box> ().SetCheckBoxOff ();
			}


			// Pictures are keyed by row index, while rows are keyed by friend id.
			pictureList.Add (i.ToString (), pictureObj);
			friendList.Add (reservedFriendList[i].id, obj);

			// The length grows with each row; after 50 rows it is 0.34 + 0.94 × 50 = 47.34.
			scrollableArea.ContentLength = 0.34f + 0.94f * (i + 1);
		}
		// Reached only with 50 or fewer friends, so every friend is now loaded.
		loadStartIndex = reservedFriendList.Count;

	}

	/// <summary>
	/// Spawns the next batch of up to 50 rows, with the same layout and state rules as
	/// SetFriendList.
	/// </summary>
	private void ResetFriendList() {

		if (StaticSet.IS_LOG_POPUP) {
			Debug.Log ("ResetFriendList / loadedIndex // " + loadStartIndex);
		}

		// Once everything is loaded, further calls from Update do nothing.
		if (loadStartIndex == reservedFriendList.Count) {
			return;
		}
		for (int i = loadStartIndex; i < reservedFriendList.Count; i++) {
			// For example, with 120 friends, calls load 50–99 (index becomes 100), then 100–119
			// (index becomes 120).
			if (i >= loadStartIndex + 50) {
				loadStartIndex = loadStartIndex + 50;
				return;
			}

			GameObject obj = PoolManager.Pools ["PoolManager"].Spawn ("Box_Friendbox").gameObject;
			obj.transform.parent = content;
			obj.transform.localPosition = new Vector3 (1.38f, -0.84f + (-0.94f) * (i), -3f);
			obj.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
			obj.transform.FindChild ("Text_name").GetComponent<tk2dTextMesh> ().text =  reservedFriendList[i].first_name;

			GameObject pictureObj = PoolManager.Pools ["PoolManager"].Spawn ("PictureSlot").gameObject;
			if (pictureObj.transform.childCount > 0) {
				for (int j = 0; j < pictureObj.transform.childCount; j++) {
					Destroy (pictureObj.transform.GetChild (j).gameObject);
				}
			}

			Texture2D texture = LocalDataManager.Load_FB_PICTURE(reservedFriendList[i].name);
			LocalDataManager.CreateImg (texture, pictureObj, 1, 1.3f, Vector3.zero, "Default");


			pictureObj.transform.parent = obj.transform.FindChild ("Friendbox").gameObject.transform;
			pictureObj.transform.localPosition = Vector3.zero;
			pictureObj.transform.localScale = new Vector3 (1f, 1f, 1f);

			if (checkAll.transform.FindChild ("Check_Box 1").GetComponent<Check_Box_All> ().isLived) {
				obj.transform.FindChild ("Check_Box").GetComponent<Check_Box> ().SetCheckBoxOn ();
			} else {
				obj.transform.FindChild ("Check_Box").GetComponent<Check_Box> ().SetCheckBoxOff ();
			}


			pictureList.Add (i.ToString (), pictureObj);
			friendList.Add (reservedFriendList[i].id, obj);

			scrollableArea.ContentLength = 0.34f + 0.94f * (i + 1);

		}
		loadStartIndex = reservedFriendList.Count;
	}

	/// <summary>
	/// Nothing loads while the player is logged out of Facebook.
	/// </summary>
	void Update() {
		if (!FB.IsLoggedIn) {
			return;
		}

		// Content shorter than the visible area plus 5 never triggers loading.
		if (scrollableArea.ContentLength - scrollableArea.VisibleAreaLength < 5f) {
			return;
		}
		// Loading begins within 5 units of the end of the scroll; with length 47.34 and a visible
		// length of 5, it begins at y 37.34.
		if (content.localPosition.y >= scrollableArea.ContentLength - scrollableArea.VisibleAreaLength - 5f) {
			ResetFriendList ();
		}
	}



	/// <summary>
	/// Creates the dictionary on first use; otherwise it destroys each slot's images, returns the
	/// slots to the pool, and empties the dictionary.
	/// </summary>
	public void ClearPictureList() {
		if (pictureList == null) {
			pictureList = new Dictionary<string, GameObject> ();
		} else {
			if (pictureList.Count > 0) {
				foreach (KeyValuePair<string, GameObject> n in pictureList) {
					if (n.Value.transform.childCount > 0) {
						for (int i = 0; i < n.Value.transform.childCount; i++) {
							Destroy (n.Value.transform.GetChild (i).gameObject);
						}
					}
					PoolManager.Pools ["PoolManager"].Despawn (n.Value.transform);
				}
			}
			pictureList.Clear ();
		}
	}

	/// <summary>
	/// Creates the dictionary on first use; otherwise it returns every row to the pool and empties
	/// it.
	/// </summary>
	public void ClearFriendList() {
		if (friendList == null) {
			friendList = new Dictionary<string, GameObject> ();
		} else {
			if (friendList.Count > 0) {

				foreach (KeyValuePair<string, GameObject> n in friendList) {
					PoolManager.Pools ["PoolManager"].Despawn (n.Value.transform);
				}
			}
			friendList.Clear ();
		}
	}

	/// <summary>
	/// Creates the dictionary on first use, or empties it.
	/// </summary>
	public void ClearReservedFriendList() {
		if (reservedFriendList == null) {
			reservedFriendList = new Dictionary<int, FB_INVITABLE_FRIENDS_ITEM> ();
		} else {
			reservedFriendList.Clear ();
		}
	}
}
