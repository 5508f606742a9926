/*
 * Lets the player pick friends from the ask-for-lives list and sends them life requests through
 * the Facebook manager, in batches of up to 50. OnClick gathers the keys of the friend entries
 * whose Check_Box has isLived set, resets the offset and starts sending. Each full batch passes
 * CallAPI_AppRequest_RequestLives as its own callback, so every call of that callback sends the
 * next slice. The last batch passes the callback that swaps this popup for the life store. If no
 * friend is selected, no request is sent and the popup stays open.
 */
using UnityEngine;
using System.Collections.Generic;
using Buggle2.GameStart;

public class Btn_AskForLives_Send : MonoBehaviour {

	public Popup_AskForLives_Scrollable popup_AskForLives_Scrollable;
	List<string> sendUids;

	/// <summary>
	/// Index into sendUids of the first friend not yet sent; it persists between the chained
	/// callback calls.
	/// </summary>
	int Click_Send_Count;

	void OnClick(){
		AudioPlay_Manager.Btn_Click ();
			Click_Send_Count = 0;
			
			if ( sendUids == null )
				sendUids = new List<string>();
			else
				sendUids.Clear();

		List<string> count = new List<string>(); 


		foreach (KeyValuePair<string, GameObject> Pair in popup_AskForLives_Scrollable.friendList)
		{
			if (Pair.Value.transform.FindChild("Check_Box").GetComponent<Check_Box>().isLived == true) {
				count.Add(Pair.Key.ToString());
			}
		}
		 
		for (int i = 0; i < count.Count; i++) {

				sendUids.Add(count[i]);
			
		}
		
			CallAPI_AppRequest_RequestLives();
	}

	void CallAPI_AppRequest_RequestLives()
	{
			// 친구 초대
			if ( sendUids.Count > (Click_Send_Count + 50) )
			{
				// Exactly 50 remaining also takes the final branch, because the test needs more
				// than 50. For example, 120 friends go out as 0–49, then 50–99, then the 20 left
				// with the closing callback.
				string[] lstInviteIDs = new string[50];
						int num = 0;
						for (int i = Click_Send_Count; i < (Click_Send_Count + 50); i++) {
								lstInviteIDs [num] = sendUids [i];
								num++;
						}
				Click_Send_Count += 50;
				GameStart.Instance ().mFacebookManager.CallAPI_AppRequest (lstInviteIDs, "Ask your friends for a life", "I ran out of life! Will you send me a life and help me?", "CallAPI_AppRequest_RequestLives",
					CallAPI_AppRequest_RequestLives);
			}else if( sendUids.Count - Click_Send_Count > 0 )
			{
						string[] lstInviteIDs = new string[sendUids.Count-Click_Send_Count];
						int num = 0;
						for (int i = Click_Send_Count; i < sendUids.Count; i++) {
								lstInviteIDs [num] = sendUids [i];
								num++;
						}
					
					GameStart.Instance().mFacebookManager.CallAPI_AppRequest (lstInviteIDs, "Ask your friends for a life", "I ran out of life! Will you send me a life and help me?", "CallAPI_AppRequest_RequestLives",
					                                                          CallAPI_AppRequest_RequestLives_CallBack);

			}
	}

	/// <summary>
	/// Runs after the final batch only: it closes the friend-selection popup and opens the life
	/// store.
	/// </summary>
	public void CallAPI_AppRequest_RequestLives_CallBack(){
		GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOff(PopupManager.PopupType.AskForLives_Scrollable);
		Core.popupManager.TurnOn( PopupManager.PopupType.LifeStore , null );
	}
}
