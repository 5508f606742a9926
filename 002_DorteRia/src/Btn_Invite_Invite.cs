/*
 * Sends Facebook invites to the friends ticked in the invite popup. OnClick collects the ids of
 * the checked rows. CallAPI_AppRequest_InviteFriends then sends them to the Facebook manager in
 * chunks of at most 50. Each full chunk passes the method itself as the callback, so the next
 * chunk follows that request. The last chunk instead passes a callback that closes all popups.
 * OnGUI draws debug invite buttons only when showTestInviteButtons is set.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;

public class Btn_Invite_Invite : MonoBehaviour {

	public Popup_Invite_Scrollable popup_invite_scrolllable;
	/// <summary>
	/// The friend ids selected by the last click, in the order the popup's friendList enumerated
	/// them.
	/// </summary>
	private List<string> sendUids;
	/// <summary>
	/// Index in sendUids of the first id not yet sent; it advances by 50 after each full chunk.
	/// </summary>
	private int Click_Send_Count;
	/// <summary>
	/// When false, OnGUI returns at once and no debug buttons are drawn.
	/// </summary>
	private bool showTestInviteButtons = false;

	void Awake() {		

	}

	/// <summary>
	/// Only logs the outcome: null, cancelled, a non-empty raw result, or an empty one.
	/// </summary>
	protected void HandleResult(IResult result) {
		if (result == null) {
			Debug.Log("Null Response\n");
			return;
		}

		if (result.Cancelled) {
			Debug.Log ("Cancelledn");
		} else if (!string.IsNullOrEmpty (result.RawResult)) {
			Debug.Log ("Success - Check log");
		} else {
			Debug.Log ("Empty Response log");
		}
	}

	void OnGUI() {
		if (!showTestInviteButtons) {
			return;
		}
		if (GUI.Button(new Rect(100, 100, 100, 100), "app_non_users")) {
			string title = "Invite Buggle2!";
			var filters = new List<object> {"app_non_users"};
			FB.AppRequest(message: title, filters: filters, title: "Buggle2 Invitation", callback: HandleResult);
		}
		if (GUI.Button(new Rect (200, 100, 100, 100), "app_users")) {
			
			string title = "Invite Buggle2!";
			var filters = new List<object> {"app_users"};
			FB.AppRequest(message: title, filters: filters, title: "Buggle2 Invitation", callback: HandleResult);
		}

		if (GUI.Button(new Rect (300, 100, 100, 100), "iOS Invite")) {
			FacebookDelegate<IAppInviteResult> callback = HandleResult;
			FB.Mobile.AppInvite(new System.Uri("https://fb.me/APP_LINK_ID"), null, callback: callback);
		}


		if (GUI.Button(new Rect (400, 100, 100, 100), "iOS Invite With Custom Image")) {
			FacebookDelegate<IAppInviteResult> callback = HandleResult;
			FB.Mobile.AppInvite(new System.Uri("https://fb.me/APP_LINK_ID"), new System.Uri("http://i.imgur.com/zkYlB.jpg"), callback);
		}

	}

	void OnClick() {
		if (StaticSet.IS_LOG) {
			Debug.Log ("Btn_Invite_Invite");
		}		
		AudioPlay_Manager.Btn_Click ();

		// The counter and the list are reset on every click, so earlier selections are never sent
		// again.
		Click_Send_Count = 0;
		if (sendUids == null) {
			sendUids = new List<string> ();
		} else {
			sendUids.Clear ();
		}
		List<string> arr = new List<string> ();
		// Only rows already spawned into the popup's friendList can be selected, so friends that
		// have not been loaded by scrolling are not included.
		foreach (KeyValuePair<string, GameObject> n in popup_invite_scrolllable.friendList) {
			if (n.Value.transform.FindChild ("Check_Box").GetComponent<Check_Box> ().isLived) {
				arr.Add (n.Key.ToString ());
			}
		}
		for (int i = 0; i < arr.Count; i++) {
			sendUids.Add (arr [i]);
		}

		CallAPI_AppRequest_InviteFriends ();
	}

	void CallAPI_AppRequest_InviteFriends() {
		// Strict greater-than keeps the final chunk at 50 or fewer. For example, 120 ids are sent
		// as 0–49 and 50–99 here, and the remaining 20 go in the else branch; exactly 100 ids go
		// as 0–49 here and 50–99 in the else branch.
		if (sendUids.Count > Click_Send_Count + 50) {
			string [] sendTo = new string[50];
			int cnt = 0;
			for (int i = Click_Send_Count; i < Click_Send_Count + 50; i++) {
				sendTo[cnt] = sendUids[i];
				cnt++;
			}
			Click_Send_Count = Click_Send_Count + 50;
			Buggle2.GameStart.GameStart.Instance ().mFacebookManager.CallAPI_AppRequest (sendTo, "Invite your friends", "You know what they say, more the merrier! Come join in on the Buggletastic fun!", "CallAPI_AppRequest_Invitefriends", CallAPI_AppRequest_InviteFriends);
		} else {
			// With nothing left to send, including a click with no boxes ticked, no request is
			// made and the popups stay open.
			if (sendUids.Count - Click_Send_Count > 0) {
				string [] sendTo = new string[sendUids.Count - Click_Send_Count];
				int cnt = 0;
				for (int i = Click_Send_Count; i < sendUids.Count; i++) {
					sendTo[cnt] = sendUids[i];
					cnt++;
				}
				// Only the last chunk gets the closing callback.
				Buggle2.GameStart.GameStart.Instance ().mFacebookManager.CallAPI_AppRequest (sendTo, "Invite your friends", "You know what they say, more the merrier! Come join in on the Buggletastic fun!", "CallAPI_AppRequest_Invitefriends", CallAPI_AppRequest_InviteFriends_CallBack);
			}
		}

	}

	/// <summary>
	/// Closes every popup once the final chunk's request has been handed back.
	/// </summary>
	public void CallAPI_AppRequest_InviteFriends_CallBack() {
		Core.popupManager.TurnOffAll ();
	}
}
