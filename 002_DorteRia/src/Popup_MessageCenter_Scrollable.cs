/*
 * Builds and drives a scrollable message popup. ManagedStart resets the view and clears
 * everything, then asks the server for messages. SetPopup then turns a JSON_Message into rows of
 * up to five friend avatars. Each gift message becomes one or more rows through SetDic_Logic, and
 * one invite row built by SetAllSendLivesDic always comes last. The row objects, the friend ids
 * behind each row, and the avatar slots are kept in the shared dictionaries, all keyed by the
 * shared index counter. An Accept or Send button on a row calls back with its row index. Accept
 * confirms received gifts with the server through Protocol_m_json_gift_get, while Send opens a
 * social app request to those friends. Every request callback closes all popups.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using Buggle2.GameStart;
using PathologicalGames;

public class Popup_MessageCenter_Scrollable : MonoBehaviour
{
        /// <summary>
        /// Parent of every spawned row. SetSingleUserImage hides it and ManagedStart shows it
        /// again.
        /// </summary>
        public Transform content;
        /// <summary>
        /// Its ContentLength is reset after each new row to 1.7 times the latest row index, so
        /// scrolling always reaches the last row.
        /// </summary>
        public tk2dUIScrollableArea scrollableArea;

		/// <summary>
		/// Number of the last row built. SetDictionary resets it to 0, and every new row increments
		/// it first, so rows are numbered from 1 upward and the invite row gets the highest number.
		/// </summary>
		private int index;

		/// <summary>
		/// Row index to spawned "Box_Messagebox" row. Its Count is what SetMessageCount saves as
		/// the message count, invite row included.
		/// </summary>
		public Dictionary<int,GameObject> totalDic = new Dictionary<int, GameObject> ();
		/// <summary>
		/// Per-type avatar slots. SetDic_Logic keys them by the running count (1 to N) of one
		/// message's senders, and ClearDic_Logic despawns them back to the pool.
		/// </summary>
		public Dictionary<int,GameObject> lifeReceiveDic = new Dictionary<int, GameObject> ();
		public Dictionary<int,GameObject> sendLivesDic = new Dictionary<int, GameObject> ();
		public Dictionary<int,GameObject> keyReceiveDic = new Dictionary<int, GameObject> ();
		public Dictionary<int,GameObject> sendKeyDic = new Dictionary<int, GameObject> ();
		public Dictionary<int,GameObject> ticketReceiveDic = new Dictionary<int, GameObject> ();
		public Dictionary<int,GameObject> sendTicketDic = new Dictionary<int, GameObject> ();

		/// <summary>
		/// Row index to (running count to friend id). The Accept and Send handlers read the ids
		/// back from here by the row index their button holds. For the invite row it holds every
		/// invitable friend, not just the five shown.
		/// </summary>
		public Dictionary<int,Dictionary<int,string>> totalDataDic = new Dictionary<int, Dictionary<int,string>> ();

		/// <summary>
		/// Selects which avatar dictionary ClearDic_Logic and SetDic_Logic work on. It is also
		/// handed to the row buttons so OnClickAccept and OnClickSend know which request to make.
		/// </summary>
		public enum DictionaryType
		{
				Type_lifeReceiveDic,
				Type_sendLivesDic,
				Type_keyReceiveDic,
				Type_sendKeyDic,
				Type_ticketReceiveDic,
				Type_sendTicketDic,
				Type_allSendLivesDic,
				Type_totalDic,
		}

		/// <summary>
		/// Avatar slots of the invite row, keyed 1 to 5 in display order, real friends first and
		/// then dummy pictures.
		/// </summary>
		public Dictionary<int,GameObject> allSendLivesDic = new Dictionary<int, GameObject> ();

		/// <summary>
		/// Overlay whose visibility follows the static StaticSet.IS_MESSAGE_LOADING flag through
		/// SetLoading.
		/// </summary>
		public GameObject loading;

		//.------------------------------loading setting
		public void TurnOnLoading ()
		{
				loading.SetActive (true);
		}

		public void TurnOffLoading ()
		{
				loading.SetActive (false);
		}

		/// <summary>
		/// Syncs the overlay with the global flag rather than toggling it. It is called again at
		/// each stage (ManagedStart, SetPopup, SetSingleUserImage) so the overlay reflects whatever
		/// the flag holds at that moment.
		/// </summary>
		public void SetLoading ()
		{
			if (StaticSet.IS_MESSAGE_LOADING) {
				TurnOnLoading ();
			}
			else{
					TurnOffLoading ();
			}

		}

        /// <summary>
        /// Handles an Accept button. It gathers every friend id stored for that row and sends them
        /// to the server as one receive request of the matching gift type. Hearts and tokens also
        /// play a fly-out effect from startPos. A row built by SetDic_Logic always holds at least
        /// one id, which the comma-joining helpers rely on.
        /// </summary>
        public void OnClickAccept(int dataDicNumber, DictionaryType type, Vector3 startPos)
        {
				if (StaticSet.IS_LOG) {
					Debug.Log ("OnClickAccept //" + dataDicNumber + " / " + type);
				}

				string[] users = new string[totalDataDic [dataDicNumber].Count]; // 보낼 유저 리스트

				int count = 0;
				foreach (var value in totalDataDic[dataDicNumber]) {
						users [count] = value.Value.ToString ();
						if (StaticSet.IS_LOG) {
							Debug.Log ("userStr[count] " + count + " / " + users [count]);
						}
						count = count + 1;
				}

				if (StaticSet.IS_LOG) {
					Debug.Log (" users // " + users);
				}
				for (int i = 0; i < users.Length; i++) {
					if (StaticSet.IS_LOG) {
						Debug.Log (" users[i] // " + users [i]);
					}
				}

                if (type == DictionaryType.Type_lifeReceiveDic)
                {
						// Number of heart effects to play. One or two senders give one or two
						// hearts, and anything from three up gives three. For example, 2 ids give
						// 2 hearts and 5 ids give 3.
						int callCount = users.Length;

						if (callCount >= 3 || callCount <= 0) {
							callCount = 3;
						}

						Core.sceneManager.worldMap.worldMapEffectManager.CreateUIEffect(startPos,WorldMapEffectManager.EffectType.EffectType_Heart,callCount);
                    CallAPI_AppRequest_LifeReceive(users);
                }
                else if (type == DictionaryType.Type_keyReceiveDic)
                {
                    CallAPI_AppRequest_KeyReceive(users);
                }
                else if (type == DictionaryType.Type_ticketReceiveDic)
                {
						// Tokens always play three effects, whatever the number of senders.
						Core.sceneManager.worldMap.worldMapEffectManager.CreateUIEffect(startPos,WorldMapEffectManager.EffectType.EffectType_Token,3);
						CallAPI_AppRequest_TokenReceive(users);
                }
        }
		/// <summary>
		/// Handles a Send button. It copies the row's friend ids into sendUids, then opens the app
		/// request for that row type. Only the invite path reads sendUids. The other paths pass the
		/// ids array directly.
		/// </summary>
		public void OnClickSend(int dataDicNumber, DictionaryType type)
		{
				if (StaticSet.IS_LOG) {
						Debug.Log ("OnClickSend //" + dataDicNumber + " / " + type);
				}

				// Restarting the batch offset at 0 makes a new invite begin from the first friend
				// even if an earlier invite chain stopped part way.
				Click_Send_Count = 0;

				if (sendUids == null) {
						sendUids = new List<string> ();
				} else {
						sendUids.Clear ();
				}

				string[] users = new string[totalDataDic [dataDicNumber].Count]; // 보낼 유저 리스트
				int count = 0;
				foreach (var value in totalDataDic[dataDicNumber]) {
						users [count] = value.Value.ToString ();
						if (StaticSet.IS_LOG) {
							Debug.Log ("userStr[count] " + count + " / " + users [count]);
						}
						count = count + 1;
				}

				for (int i = 0; i < users.Length; i++) {
						sendUids.Add (users [i]);
				}

				if (type == DictionaryType.Type_sendLivesDic)
				{
						CallAPI_AppRequest_SendLives(users);
				}
				else if (type == DictionaryType.Type_sendKeyDic)
				{
						CallAPI_AppRequest_SendKey(users);
				}
                else if (type == DictionaryType.Type_allSendLivesDic)
                {
                       // Invites work on sendUids, which for the invite row holds every invitable
                       // friend, in batches of 50.
                       CallAPI_AppRequest_InviteFriends();
                }
                else if (type == DictionaryType.Type_sendTicketDic)
                {
					if (StaticSet.IS_LOG_POPUP) {
							Debug.Log("Type_sendTicketDic");
					}

					CallAPI_AppRequest_SendTokens (users);
				}
		}
        #region Send Option

        /// <summary>
        /// Sends invites in batches of 50, starting at Click_Send_Count. While more than 50 ids are
        /// left, the request callback is this same method, so each finished request sends the next
        /// batch. The last batch uses the callback that closes the popups. Example with 120 ids: 0
        /// to 49, then 50 to 99 (120 &gt; 100), then the last 20 ids with the closing callback.
        /// With exactly 100 ids, the second call sends 50 to 99 as the last batch. With no ids,
        /// nothing is sent and no callback runs.
        /// </summary>
        private void CallAPI_AppRequest_InviteFriends()
        {
            if (sendUids.Count > Click_Send_Count+50)
            {
                string[] users = new string[50];
                int users_Count = 0;

                for (int j = Click_Send_Count; j < Click_Send_Count + 50; j++)
                {
                    users[users_Count] = sendUids[j];
                    users_Count = users_Count + 1;
                }
                // Advanced before the request is made, so when the callback runs again it picks up
                // the next 50.
                Click_Send_Count += 50;
                GameStart.Instance().mFacebookManager.CallAPI_AppRequest(users, "Invite your friends", "You know what they say, more the merrier! Come join in on the Buggletastic fun!", "CallAPI_AppRequest_Invitefriends", CallAPI_AppRequest_InviteFriends);
            }
            else if (sendUids.Count - Click_Send_Count > 0)
            {
                // Fewer than 51 ids are left, so they all go in one final array sized to the
                // remainder.
                string[] users = new string[sendUids.Count - Click_Send_Count];
                int users_Count = 0;

                for (int j = Click_Send_Count ; j < sendUids.Count; j++)
                {
                    users[users_Count] = sendUids[j];
                    users_Count = users_Count + 1;
                }

                GameStart.Instance().mFacebookManager.CallAPI_AppRequest(users,"Invite your friends", "You know what they say, more the merrier! Come join in on the Buggletastic fun!", "CallAPI_AppRequest_Invitefriends", CallAPI_AppRequest_InviteFriends_CallBack);
            }
        }

        /// <summary>
        /// Runs after the final invite batch and closes every open popup.
        /// </summary>
        public void CallAPI_AppRequest_InviteFriends_CallBack()
        {
            if (StaticSet.IS_LOG)
            {
                Debug.Log("In Btn_Invite_Invite / CallAPI_AppRequest_InviteFriends_CallBack");
            }
            Core.popupManager.TurnOffAll();
        }

        /// <summary>
        /// Gives a life to the row's friends through a social app request and closes all popups
        /// when it completes.
        /// </summary>
        private void CallAPI_AppRequest_SendLives(string[] users)
        {
            GameStart.Instance().mFacebookManager.CallAPI_AppRequest(users, "Send your friends a life", "Need some help? Let me give you a life to keep you going!", "CallAPI_AppRequest_SendLives", CallAPI_AppRequest_SendLives_CallBack);
        }

        public void CallAPI_AppRequest_SendLives_CallBack()
        {
            if (StaticSet.IS_LOG)
            {
                Debug.Log("CallAPI_AppRequest_SendLives_CallBack");
            }

            Core.popupManager.TurnOffAll();
        }

        /// <summary>
        /// Confirms received hearts with the server. The ids are joined into one comma-separated
        /// string.
        /// </summary>
        private void CallAPI_AppRequest_LifeReceive(string[] users)
        {
						StringBuilder toString = new StringBuilder ();
						string toData = null;

						for(int i =0 ; i < users.Length ; i++){
							toString.Append (users[i]);
							toString.Append (",");
						}

						// Drops the trailing comma. For example, "a,b,c," becomes "a,b,c". It
						// needs at least one id, because an empty builder would make the length
						// -1.
						toData = toString.ToString(0, toString.Length - 1);

			if (StaticSet.IS_LOG) {
				Debug.Log ("CallAPI_AppRequest_LifeReceive // toData // " + toData);
			}

			Debug.Log ("CallAPI_AppRequest_LifeReceive // toData // " + toData);

			// Receive action with the heart gift type. The key and token paths differ only in the
			// gift type constant.
			Protocol_m_json_gift_get.Request (toData, Protocol_m_json_gift_get.ActionType_Receive, Protocol_m_json_gift_get.SendType_Heart);
        }

		/// <summary>
		/// Closes every popup.
		/// </summary>
		public void CallAPI_AppRequest_LifeReceive_CallBack()
		{
			if (StaticSet.IS_LOG) {
				Debug.Log ("CallAPI_AppRequest_KeyReceive_CallBack ");
			}

			Core.popupManager.TurnOffAll ();
		}

        /// <summary>
        /// Sends keys to the row's friends through an app request and closes all popups when it
        /// completes.
        /// </summary>
        private void CallAPI_AppRequest_SendKey(string[] users)
        {
            GameStart.Instance().mFacebookManager.CallAPI_AppRequest(users, "Help your friends continue", "Let me help you continue your adventure", "CallAPI_AppRequest_SendKey", CallAPI_AppRequest_SendKey_CallBack);
        }

        public void CallAPI_AppRequest_SendKey_CallBack()
        {
			if (StaticSet.IS_LOG) {
					Debug.Log ("CallAPI_AppRequest_SendKey_CallBack ");
			}

			Core.popupManager.TurnOffAll ();
        }

		/// <summary>
		/// Same comma-joining as the heart path, but with at least one id needed, and it asks the
		/// server to receive keys.
		/// </summary>
		private void CallAPI_AppRequest_KeyReceive(string[] users)
		{
				StringBuilder toString = new StringBuilder ();
				string toData = null;

				for(int i =0 ; i < users.Length ; i++){
						toString.Append (users[i]);
						toString.Append (",");
				}

				toData = toString.ToString(0, toString.Length - 1);

				if (StaticSet.IS_LOG) {
						Debug.Log ("CallAPI_AppRequest_KeyReceive // toData" + toData);
				}

				Protocol_m_json_gift_get.Request (toData, Protocol_m_json_gift_get.ActionType_Receive, Protocol_m_json_gift_get.SendType_Key);
		}

		/// <summary>
		/// Sends tokens to the row's friends through an app request and closes all popups when it
		/// completes.
		/// </summary>
		private void CallAPI_AppRequest_SendTokens(string[] users)
		{
				GameStart.Instance().mFacebookManager.CallAPI_AppRequest(users, "Send your friends tokens", "I'm on your side! Here are some Tokens for you.", "CallAPI_AppRequest_SendTokens", CallAPI_AppRequest_SendTokens_CallBack);
		}

		public void CallAPI_AppRequest_SendTokens_CallBack()
		{
				if (StaticSet.IS_LOG) {
						Debug.Log ("CallAPI_AppRequest_SendTokens_CallBack ");
				}

				Core.popupManager.TurnOffAll ();
		}

		/// <summary>
		/// Same comma-joining as the heart path, and it asks the server to receive the ticket gift
		/// type, which is shown to the player as tokens.
		/// </summary>
		private void CallAPI_AppRequest_TokenReceive(string[] users)
		{
				StringBuilder toString = new StringBuilder ();
				string toData = null;

				for(int i =0 ; i < users.Length ; i++){
						toString.Append (users[i]);
						toString.Append (",");
				}

				toData = toString.ToString(0, toString.Length - 1);

				if (StaticSet.IS_LOG) {
						Debug.Log ("CallAPI_AppRequest_TokenReceive // toData" + toData);
				}

				Protocol_m_json_gift_get.Request (toData, Protocol_m_json_gift_get.ActionType_Receive, Protocol_m_json_gift_get.SendType_Ticket);
		}

		/// <summary>
		/// Closes every popup.
		/// </summary>
		public void CallAPI_AppRequest_KeyReceive_CallBack()
		{
				if (StaticSet.IS_LOG) {
						Debug.Log ("CallAPI_AppRequest_KeyReceive_CallBack ");
				}

				Core.popupManager.TurnOffAll ();
		}



        #endregion

		#region Popup

		/// <summary>
		/// Sorts each server message into a row type by its action and gift type. A "req" action
		/// means a friend asked for something, so it becomes a Send row. A "send" action means a
		/// friend gave something, so it becomes an Accept row. Any unknown action or type is
		/// skipped without a row. Messages are handled in array order, and that order decides their
		/// row order on screen.
		/// </summary>
		private void SetDictionary (JSON_Message json_message)
		{
				// Row numbering starts again for each new message list. ClearDictionary must
				// already have emptied the index-keyed dictionaries, or Add would throw on
				// duplicate keys.
				index = 0;

				for (int i = 0; i < json_message.msg.Length; i++) {
						switch (json_message.msg [i].action) {
						// Requests from friends: hearts, keys and tickets each map to the matching
						// send dictionary type.
						case "req":
								switch (json_message.msg [i].type) {
								case "heart":
										if (StaticSet.IS_LOG_MESSAGE_CENTER) {
											Debug.Log ("send heart");
										}
										SetDic_Logic (json_message.msg [i], DictionaryType.Type_sendLivesDic);
										break;
								case "key":
										if (StaticSet.IS_LOG_MESSAGE_CENTER) {
											Debug.Log ("send key");
										}
										SetDic_Logic (json_message.msg [i], DictionaryType.Type_sendKeyDic);
										break;
								case "ticket":
										if (StaticSet.IS_LOG_MESSAGE_CENTER) {
											Debug.Log ("send ticket");
										}
										SetDic_Logic (json_message.msg [i], DictionaryType.Type_sendTicketDic);
										break;		
								}
								break;	
						// Gifts from friends: each maps to the matching receive type, which gives
						// the row an Accept button.
						case "send":
								switch (json_message.msg [i].type) {
								case "heart":
										if (StaticSet.IS_LOG_MESSAGE_CENTER) {
											Debug.Log ("rev heart");
										}
										SetDic_Logic (json_message.msg [i], DictionaryType.Type_lifeReceiveDic);
										break;
								case "key":
										if (StaticSet.IS_LOG_MESSAGE_CENTER) {
											Debug.Log ("rev key");
										}
										SetDic_Logic (json_message.msg [i], DictionaryType.Type_keyReceiveDic);
										break;
								case "ticket":
										if (StaticSet.IS_LOG_MESSAGE_CENTER) {
											Debug.Log ("rev ticket");
										}
										SetDic_Logic (json_message.msg [i], DictionaryType.Type_ticketReceiveDic);
										break;		
								}
								break;

						}
				}
		}

        #endregion


	
		/// <summary>
		/// Passes the login button press on to the world map.
		/// </summary>
		private void OnClickFacebookLoginForWorldMap()
		{	
				if (StaticSet.IS_LOG) {
						Debug.Log ("Popup_MessageCenter_Scrollable / OnClickFacebookLoginForWorldMap");
				}

				Core.sceneManager.worldMap.OnClickFacebookLoginForWorldMap ();
		}

		/// <summary>
		/// Shows the invite image in place of the message list.
		/// </summary>
		public void SetSingleUserImage()
		{
				if (StaticSet.IS_LOG) {
						Debug.Log ("Popup_MessageCenter_Scrollable / SetSingleUserImage");
				}

				SetLoading ();

				transform.FindChild ("Invite_Img").gameObject.SetActive (true);
				content.gameObject.SetActive (false);
		}

        #region Action

        /// <summary>
        /// Opens the popup: shows the list, drops the rows of any earlier opening, and requests
        /// messages from the server. SetPopup is the method that renders a JSON_Message into rows.
        /// </summary>
        public void ManagedStart()
        {
				SetLoading ();

                transform.FindChild("Invite_Img").gameObject.SetActive(false);
                content.gameObject.SetActive(true);

                ClearDictionary();

                Protocol_m_json_message.Request();
        }

        /// <summary>
        /// Rebuilds the whole list from one server message list. Clearing first empties the
        /// dictionaries. Message rows are then built, the invite row is added after them, and last
        /// the saved message count and badge are updated from the final row count.
        /// </summary>
        public void SetPopup(JSON_Message json_message)
        {
				if (StaticSet.IS_LOG_TEMP) {
						Debug.Log ("Popup_MessageCenter_Scrollable / SetMessageCenterList");
				}

				SetLoading ();

            ClearDictionary();
            SetDictionary(json_message);

            // Must run after SetDictionary, because it continues the same index and places the
            // invite row below the last message row.
            SetAllSendLivesDic();
			// Must run last, because it counts every row in totalDic.
			SetMessageCount();
        }
				
		/// <summary>
		/// Adds the final row, which invites friends and sends them lives. It lists every invitable
		/// friend id for the Send button but shows only five avatars. Avatars are friends chosen by
		/// random positions in the invitable-friends dictionary, and dummy pictures fill any
		/// remaining slots up to five.
		/// </summary>
		public void SetAllSendLivesDic()
		{
				int localIndex = 0;

				// Takes the next row number after the message rows. When there are no messages
				// this is 1.
				index = index + 1;

				GameObject totalDic_Quotient = PoolManager.Pools ["PoolManager"].Spawn ("Box_Messagebox").gameObject;

						totalDic_Quotient.transform.parent = content;
						// Rows sit 1.7 units apart going down. For example, row 1 is at y -0.7 and
						// row 3 is at y -4.1.
						totalDic_Quotient.transform.localPosition = new Vector3 (1.38f, 1f + -1.7f * index, -3f);
						totalDic_Quotient.transform.localScale = new Vector3 (1f, 1f, 1f);

						scrollableArea.ContentLength = 1.7f * index;

						totalDic_Quotient.transform.FindChild ("Text_name").GetComponent<tk2dTextMesh> ().text = "Send them \nsome extra lives!!";
						totalDic_Quotient.transform.FindChild ("Img_").FindChild ("Img_Accept").gameObject.SetActive (true);
						totalDic_Quotient.transform.FindChild ("Img_").FindChild ("Img_Key").gameObject.SetActive (false);
						totalDic_Quotient.transform.FindChild ("Img_").FindChild ("Img_Token").gameObject.SetActive(false);
						totalDic_Quotient.transform.FindChild ("Btn_Accept").gameObject.SetActive (false);
						totalDic_Quotient.transform.FindChild ("Btn_Send").gameObject.SetActive (true);
						// The Send button keeps this row number and the all-send-lives type, so
						// OnClickSend will read this row's ids and start the invite chain.
						totalDic_Quotient.transform.FindChild ("Btn_Send").GetComponent<Btn_SendInMessageCenter> ().SetDataDicNumber (index);
						totalDic_Quotient.transform.FindChild ("Btn_Send").GetComponent<Btn_SendInMessageCenter> ().SetType (DictionaryType.Type_allSendLivesDic);

				Dictionary<int,string> totalDataDic_Quotient = new Dictionary<int, string> ();
				totalDataDic.Add (index, totalDataDic_Quotient);
				totalDic.Add (index, totalDic_Quotient);

				// Local save of invitable friends, keyed by the same key that Load_FB_PICTURE uses
				// for their pictures.
				DorteRia.LocalData.FB_INVITABLE_FRIENDS fb_iventable = DorteRia.LocalData.LocalDataManager.Load_FB_INVITABLE_FRIENDS ();

				int totalDicCount = -1;


				//-------일단 랜덤 숫자 5개 생성
				int showCount = 0;
				int[] rdNum = new int[5];

				for(int i =0 ; i < 5; i++){
						
						// Each draw is a position from 0 to Count-1. With an empty friend list the
						// range collapses to 0 and no avatar matches.
						rdNum[i] = Random.Range(0,fb_iventable.FB_INVITABLE_FRIENDS_Dic.Count);
				}
				//-------그리고 오름차순으로 정렬합니다.
				int itemp = 0;
				// Sorting ascending lets a single forward pass over the dictionary match the
				// positions in order through showCount.
				for(int i = 0; i < 5; i++){
						for(int j = i; j < 5; j++){
							if(rdNum[i] > rdNum[j])
							{
									itemp = rdNum[i];
									rdNum[i] = rdNum[j];
									rdNum[j] = itemp;
							}
						}
				}


				//------------이렇게 FB_INVITABLE_FRIENDS_Dic 를 돕니다...
				foreach (KeyValuePair<string, DorteRia.LocalData.FB_INVITABLE_FRIENDS_ITEM> fb in fb_iventable.FB_INVITABLE_FRIENDS_Dic) {
					// totalDicCount is this friend's 0-based position in the enumeration.
					totalDicCount = totalDicCount + 1;
					// Every friend id is recorded before the random filter, so Send invites all of
					// them, not just those shown.
					totalDataDic [index].Add (totalDicCount, fb.Value.id);
					// Shows a friend only when its position equals the next wanted random
					// position. If the same position is drawn twice, it can match only once, so
					// fewer real avatars appear and the padding loop fills the rest.
					if (showCount < 5) {
						if(rdNum[showCount] != totalDicCount){
							continue;
						}
					} else {continue;}
					showCount++;
					if (localIndex < 5) {
						GameObject imgSlot = PoolManager.Pools ["PoolManager"].Spawn ("PictureSlot").gameObject;
						// Pooled slots can come back still holding the previous image, so old
						// children are destroyed before the new picture is attached.
						if (imgSlot.transform.childCount > 0) {
							for (int i = 0; i < imgSlot.transform.childCount; i++) {
								Destroy (imgSlot.transform.GetChild (i).gameObject);	
							}
						}
						Texture2D getPicture = DorteRia.LocalData.LocalDataManager.Load_FB_PICTURE (fb.Key);
						
						DorteRia.LocalData.LocalDataManager.CreateImg (getPicture, imgSlot, 1, 1.3f, Vector3.zero, "Default");

						if (StaticSet.IS_LOG) {
								Debug.Log ("imgSlot / " + imgSlot);
						}

						if (StaticSet.IS_LOG) {
								Debug.Log ("totalDic[index] / " + totalDic [index]);
						}

						// localIndex 0 to 4 selects the child slots "Friendbox_01" to
						// "Friendbox_05" of this row.
						imgSlot.transform.parent = totalDic [index].transform.FindChild ("Friendbox").FindChild ("Friendbox_0" + (localIndex % 5 + 1)).gameObject.transform;

						if (StaticSet.IS_LOG) {
								Debug.Log (" imgSlot.transform.parent // " + imgSlot.transform.parent);
						}

						imgSlot.transform.localPosition = Vector3.zero;
						imgSlot.transform.localScale = new Vector3 (1, 1, 1);

						// Incremented before the Add, so keys run from 1 to 5.
						localIndex = localIndex + 1;
						allSendLivesDic.Add (localIndex, imgSlot);

					}


				}

				if (StaticSet.IS_LOG) {
						Debug.Log ("localIndex 1 / " + localIndex);
				}

				// Pads the row to five avatars with the dummy picture. With 2 real friends shown,
				// 3 dummies fill slots 03 to 05.
				if(localIndex < 5)
				{
					int dummyAvatarCount = 5 - localIndex;
					for (int i = 0; i < dummyAvatarCount; i++) {
							GameObject imgSlot = PoolManager.Pools ["PoolManager"].Spawn ("PictureSlot").gameObject;
							if (imgSlot.transform.childCount > 0) {
									for (int j = 0; j < imgSlot.transform.childCount; j++) {
											Destroy (imgSlot.transform.GetChild (j).gameObject);	
									}
							}
						
							Texture2D getPicture = DorteRia.LocalData.LocalDataManager.Load_DUMMY_FRIEND_PICTURE ();
						
							DorteRia.LocalData.LocalDataManager.CreateImg (getPicture, imgSlot, 1, 1.3f, Vector3.zero, "Default");

							if (StaticSet.IS_LOG) {
								Debug.Log ("imgSlot / " + imgSlot);
							}

							if (StaticSet.IS_LOG) {
								Debug.Log ("totalDic[index] / " + totalDic [index]);
							}

							imgSlot.transform.parent = totalDic [index].transform.FindChild ("Friendbox").FindChild ("Friendbox_0" + (localIndex % 5 + 1)).gameObject.transform;
						
							if (StaticSet.IS_LOG) {
								Debug.Log (" imgSlot.transform.parent // " + imgSlot.transform.parent);
							}

							imgSlot.transform.localPosition = Vector3.zero;
							imgSlot.transform.localScale = new Vector3 (1, 1, 1);

						localIndex = localIndex + 1;

						if (StaticSet.IS_LOG) {
							Debug.Log ("localIndex 2 / " + localIndex);
						}



						allSendLivesDic.Add (localIndex, imgSlot);
					}
				}
			
			if (StaticSet.IS_LOG) {
				Debug.Log ("SetAllSendLivesDic / totalDic.Keys // " + totalDic.Keys + " / totalDic.Count // " + totalDic.Count);
			}

			if (StaticSet.IS_LOG) {
					Debug.Log ("SetAllSendLivesDic / AllSendLivesDic.Keys // " + allSendLivesDic.Keys + " / AllSendLivesDic.Count // " + allSendLivesDic.Count);
			}

		}
		/// <summary>
		/// Saves the row count as the unread-message count in the local user info, then refreshes
		/// the world map badge, but only when the world map is the current scene. For example, two
		/// message rows plus the invite row save "3".
		/// </summary>
		public void SetMessageCount()
		{
				DorteRia.LocalData.USER_INFO user_info = DorteRia.LocalData.LocalDataManager.Load_USER_INFO ();
				user_info.message = totalDic.Count.ToString ();
				DorteRia.LocalData.LocalDataManager.Save_USER_INFO (user_info);	

				if (Core.sceneManager.currentSceneType == SceneManager.SceneType.WorldMap) {
						Core.sceneManager.worldMap.SetBadgeCount ();
				}
		}

        #endregion

        #region Dictionary

        /// <summary>
        /// Despawns every object in the dictionary for the given type back to the pool and empties
        /// it. Types without a case here do nothing.
        /// </summary>
        private void ClearDic_Logic(DictionaryType type)
        {
            Dictionary<int, GameObject> goDic = null;

            switch (type)
            {
				case DictionaryType.Type_totalDic:
						goDic = totalDic;
						break;
                case DictionaryType.Type_lifeReceiveDic:
                    goDic = lifeReceiveDic;
                    break;
                case DictionaryType.Type_sendLivesDic:
                    goDic = sendLivesDic;
                    break;
                case DictionaryType.Type_keyReceiveDic:
                    goDic = keyReceiveDic;
                    break;
                case DictionaryType.Type_sendKeyDic:
                    goDic = sendKeyDic;
                    break;
                case DictionaryType.Type_ticketReceiveDic:
                    goDic = ticketReceiveDic;
                    break;
                case DictionaryType.Type_sendTicketDic:
                    goDic = sendTicketDic;
                    break;
				case DictionaryType.Type_allSendLivesDic:
						goDic = allSendLivesDic;
						break;						
            }
            if (goDic == null)
            {
                goDic = new Dictionary<int, GameObject>();
            }
            else
            {
                if (goDic.Count > 0)
                {
                    foreach (KeyValuePair<int, GameObject> item in goDic)
                    {
                        PoolManager.Pools["PoolManager"].Despawn(item.Value.transform);
                    }
                }
                goDic.Clear();
            }
        }
        private void ClearTotalDataDic()
        {
            totalDataDic.Clear();
        }

        /// <summary>
        /// Empties the id map first, then each avatar dictionary, and the rows in totalDic last.
        /// </summary>
        private void ClearDictionary()
        {
            ClearTotalDataDic();
            ClearLifeReceiveDic();
            ClearSendLivesDic();
            ClearKeyReceiveDic();
            ClearSendKeyDic();
            ClearTicketReceiveDic();
            ClearSendTicketDic();
			ClearAllSendLivesDic ();
			ClearTotalDic ();
        }

		public void ClearTotalDic()
		{
				ClearDic_Logic (DictionaryType.Type_totalDic);
		}

		public void ClearAllSendLivesDic()
		{
				ClearDic_Logic (DictionaryType.Type_allSendLivesDic);
		}

        public void ClearLifeReceiveDic()
        {
            ClearDic_Logic(DictionaryType.Type_lifeReceiveDic);
        }

        public void ClearSendLivesDic()
        {
            ClearDic_Logic(DictionaryType.Type_sendLivesDic);
        }

        public void ClearKeyReceiveDic()
        {
            ClearDic_Logic(DictionaryType.Type_keyReceiveDic);
        }

        public void ClearSendKeyDic()
        {
            ClearDic_Logic(DictionaryType.Type_sendKeyDic);
        }
		
	
        public void ClearTicketReceiveDic()
        {
            ClearDic_Logic(DictionaryType.Type_ticketReceiveDic);
        }
	
        public void ClearSendTicketDic()
        {
            ClearDic_Logic(DictionaryType.Type_sendTicketDic);
        }

  

        /// <summary>
        /// Builds rows for one message, five senders per row. A new row is spawned on every fifth
        /// sender (i = 0, 5, 10, ...), gets the next index, and has its text, icon and single
        /// Accept or Send button set for the type. Each sender's picture then goes into slot
        /// "Friendbox_0" + (i % 5 + 1) of the current row. For example, 7 senders make two rows:
        /// five avatars, then two.
        /// </summary>
        public void SetDic_Logic(JSON_Message_Msg msg, DictionaryType type)
        {
            // Runs across all rows of this message, so the second row's ids are keyed 6 to 10 and
            // not again from 1; it starts after the five slots of every row already built, so a
            // second message of the same type does not repeat the keys of the first.
            int count = index * 5;

            for (int i = 0; i < msg.send_uid.Length; i++)
            {
                if (i % 5 == 0)
                {
                    index = index + 1;

                        GameObject totalDic_Quotient = PoolManager.Pools["PoolManager"].Spawn("Box_Messagebox").gameObject;
						totalDic_Quotient.transform.parent = content;
						// Same 1.7-unit spacing and content length as the invite row, so all rows
						// share one column.
						totalDic_Quotient.transform.localPosition = new Vector3(1.38f, 1f + -1.7f * index, -3f);
						totalDic_Quotient.transform.localScale = new Vector3(1f,1f,1f);

						scrollableArea.ContentLength = 1.7f * index;

						// Receive types show Accept and hide Send, and request types do the
						// reverse. Each button stores this row index and the type for its click
						// handler.
						switch(type){
								case DictionaryType.Type_keyReceiveDic :
										totalDic_Quotient.transform.FindChild("Text_name").GetComponent<tk2dTextMesh>().text = "Your friends sent \nyou keys!";
										totalDic_Quotient.transform.FindChild("Img_").FindChild("Img_Accept").gameObject.SetActive(false);
										totalDic_Quotient.transform.FindChild("Img_").FindChild("Img_Key").gameObject.SetActive(true);
										totalDic_Quotient.transform.FindChild("Img_").FindChild("Img_Token").gameObject.SetActive(false);
										totalDic_Quotient.transform.FindChild("Btn_Accept").gameObject.SetActive(true);
										totalDic_Quotient.transform.FindChild("Btn_Accept").GetComponent<Btn_AcceptInMessageCenter>().SetDataDicNumber(index);
										totalDic_Quotient.transform.FindChild("Btn_Accept").GetComponent<Btn_AcceptInMessageCenter>().SetType(DictionaryType.Type_keyReceiveDic);
										totalDic_Quotient.transform.FindChild("Btn_Send").gameObject.SetActive(false);
										break;
								case DictionaryType.Type_lifeReceiveDic :
										totalDic_Quotient.transform.FindChild("Text_name").GetComponent<tk2dTextMesh>().text = "Thank your friends \nfor the help!";
										totalDic_Quotient.transform.FindChild("Img_").FindChild("Img_Accept").gameObject.SetActive(true);
										totalDic_Quotient.transform.FindChild("Img_").FindChild("Img_Key").gameObject.SetActive(false);
										totalDic_Quotient.transform.FindChild("Img_").FindChild("Img_Token").gameObject.SetActive(false);
										totalDic_Quotient.transform.FindChild("Btn_Accept").gameObject.SetActive(true);
										totalDic_Quotient.transform.FindChild("Btn_Accept").GetComponent<Btn_AcceptInMessageCenter>().SetDataDicNumber(index);
										totalDic_Quotient.transform.FindChild("Btn_Accept").GetComponent<Btn_AcceptInMessageCenter>().SetType(DictionaryType.Type_lifeReceiveDic);
										totalDic_Quotient.transform.FindChild("Btn_Send").gameObject.SetActive(false);
										break;
								case DictionaryType.Type_ticketReceiveDic :
										totalDic_Quotient.transform.FindChild("Text_name").GetComponent<tk2dTextMesh>().text = "You've got TOKEN!";
										totalDic_Quotient.transform.FindChild("Img_").FindChild("Img_Accept").gameObject.SetActive(false);
										totalDic_Quotient.transform.FindChild("Img_").FindChild("Img_Key").gameObject.SetActive(false);
										totalDic_Quotient.transform.FindChild("Img_").FindChild("Img_Token").gameObject.SetActive(true);
										totalDic_Quotient.transform.FindChild("Btn_Accept").gameObject.SetActive(true);
										totalDic_Quotient.transform.FindChild("Btn_Accept").GetComponent<Btn_AcceptInMessageCenter>().SetDataDicNumber(index);
										totalDic_Quotient.transform.FindChild("Btn_Accept").GetComponent<Btn_AcceptInMessageCenter>().SetType(DictionaryType.Type_ticketReceiveDic);
										totalDic_Quotient.transform.FindChild("Btn_Send").gameObject.SetActive(false);
										break;
								case DictionaryType.Type_sendKeyDic :
										totalDic_Quotient.transform.FindChild("Text_name").GetComponent<tk2dTextMesh>().text = "Your friends need \nyour help to continue!";
										totalDic_Quotient.transform.FindChild("Img_").FindChild("Img_Accept").gameObject.SetActive(false);
										totalDic_Quotient.transform.FindChild("Img_").FindChild("Img_Key").gameObject.SetActive(true);
										totalDic_Quotient.transform.FindChild("Img_").FindChild("Img_Token").gameObject.SetActive(false);
										totalDic_Quotient.transform.FindChild("Btn_Accept").gameObject.SetActive(false);
										totalDic_Quotient.transform.FindChild("Btn_Send").gameObject.SetActive(true);
										totalDic_Quotient.transform.FindChild("Btn_Send").GetComponent<Btn_SendInMessageCenter>().SetDataDicNumber(index);
										totalDic_Quotient.transform.FindChild("Btn_Send").GetComponent<Btn_SendInMessageCenter>().SetType(DictionaryType.Type_sendKeyDic);
										break;
								case DictionaryType.Type_sendLivesDic :
										totalDic_Quotient.transform.FindChild("Text_name").GetComponent<tk2dTextMesh>().text = "Send them  \nsome extra lives!";
										totalDic_Quotient.transform.FindChild("Img_").FindChild("Img_Accept").gameObject.SetActive(true);
										totalDic_Quotient.transform.FindChild("Img_").FindChild("Img_Key").gameObject.SetActive(false);
										totalDic_Quotient.transform.FindChild("Img_").FindChild("Img_Token").gameObject.SetActive(false);
										totalDic_Quotient.transform.FindChild("Btn_Accept").gameObject.SetActive(false);
										totalDic_Quotient.transform.FindChild("Btn_Send").gameObject.SetActive(true);
										totalDic_Quotient.transform.FindChild("Btn_Send").GetComponent<Btn_SendInMessageCenter>().SetDataDicNumber(index);
										totalDic_Quotient.transform.FindChild("Btn_Send").GetComponent<Btn_SendInMessageCenter>().SetType(DictionaryType.Type_sendLivesDic);
										break;
								case DictionaryType.Type_sendTicketDic :
										totalDic_Quotient.transform.FindChild("Text_name").GetComponent<tk2dTextMesh>().text = "Help your friends!";
										totalDic_Quotient.transform.FindChild("Img_").FindChild("Img_Accept").gameObject.SetActive(false);
										totalDic_Quotient.transform.FindChild("Img_").FindChild("Img_Key").gameObject.SetActive(false);
										totalDic_Quotient.transform.FindChild("Img_").FindChild("Img_Token").gameObject.SetActive(true);
										totalDic_Quotient.transform.FindChild("Btn_Accept").gameObject.SetActive(false);
										totalDic_Quotient.transform.FindChild("Btn_Send").gameObject.SetActive(true);
										totalDic_Quotient.transform.FindChild("Btn_Send").GetComponent<Btn_SendInMessageCenter>().SetDataDicNumber(index);
										totalDic_Quotient.transform.FindChild("Btn_Send").GetComponent<Btn_SendInMessageCenter>().SetType(DictionaryType.Type_sendTicketDic);
										break;
						}
						 

                    // A fresh id map is registered under the new row index, together with the row
                    // itself. Later senders in the same row reuse both through totalDic[index] and
                    // totalDataDic[index].
                    Dictionary<int,string> totalDataDic_Quotient = new Dictionary<int, string>();

                    totalDataDic.Add(index, totalDataDic_Quotient);
                    totalDic.Add(index, totalDic_Quotient);
                }

					GameObject imgSlot = PoolManager.Pools["PoolManager"].Spawn("PictureSlot").gameObject as GameObject;

                    // Pooled slots can keep the previous image, so old children are removed before
                    // CreateImg attaches the new picture.
                    if (imgSlot.transform.childCount > 0)
                    {
                        for (int j = 0; j < imgSlot.transform.childCount; j++)
                        {
                            Destroy(imgSlot.transform.GetChild(j).gameObject);
                        }
                    }
	
						Texture2D getPicture = DorteRia.LocalData.LocalDataManager.Load_FB_PICTURE(msg.send_uid[i]);
                        DorteRia.LocalData.LocalDataManager.CreateImg(getPicture, imgSlot, 1, 1.3f, Vector3.zero, "Default");

                        if (StaticSet.IS_LOG) {
                                Debug.Log ("imgSlot / " + imgSlot);
                        }

                        if (StaticSet.IS_LOG) {
                                Debug.Log ("totalDic[index] / " + totalDic[index]);
                        }

                        imgSlot.transform.parent = totalDic[index].transform.FindChild("Friendbox").FindChild("Friendbox_0" + (i % 5 + 1)).gameObject.transform;
                        imgSlot.transform.localPosition = Vector3.zero;
                        imgSlot.transform.localScale = new Vector3(1, 1, 1);

                        count = count + 1;

                        // The row's id map feeds OnClickAccept and OnClickSend, which send every
                        // id stored for the clicked row index.
                        totalDataDic[index].Add(count, msg.send_uid[i]);
                    switch (type)
                    {
                        case DictionaryType.Type_keyReceiveDic:
                            keyReceiveDic.Add(count, imgSlot);
                            break;
                        case DictionaryType.Type_lifeReceiveDic:
                            lifeReceiveDic.Add(count, imgSlot);
                            break;
                        case DictionaryType.Type_sendKeyDic:
                            sendKeyDic.Add(count, imgSlot);
                            break;
                        case DictionaryType.Type_sendLivesDic:
                            sendLivesDic.Add(count, imgSlot);
                            break;
                        case DictionaryType.Type_ticketReceiveDic:
                            ticketReceiveDic.Add(count, imgSlot);
                            break;
                        case DictionaryType.Type_sendTicketDic:
                            sendTicketDic.Add(count, imgSlot);
                            break;
                    }
					

            }

				if (StaticSet.IS_LOG) {
						Debug.Log ("SetDic_Logic / totalDic.Keys // " + totalDic.Keys + " / totalDic.Count // " + totalDic.Count);
				}

				if (StaticSet.IS_LOG) {
						Debug.Log ("SetDic_Logic / lifeReceiveDic.Keys // " + lifeReceiveDic.Keys + " / lifeReceiveDic.Count // " + lifeReceiveDic.Count);
				}

        }

        #endregion

	/// <summary>
	/// Ids for the current send action. OnClickSend refills it, and only the invite batching reads
	/// it.
	/// </summary>
	private List<string> sendUids;
	/// <summary>
	/// Offset of the next invite batch within sendUids. OnClickSend resets it, and each full batch
	/// of 50 advances it.
	/// </summary>
	private int Click_Send_Count;
}
