/*
 * Sends Facebook app requests asking for tokens to every friend whose row check box is ticked in
 * the tokens popup, at most 50 recipients per request. OnClick rebuilds sendUids from
 * popup_AskForTokens_Scrollable.friendList and resets the Click_Send_Count cursor.
 * CallAPI_AppRequest_RequestTokens then sends the next batch and passes itself as the callback, so
 * each run of that callback sends the following batch. The last batch passes
 * CallAPI_AppRequest_RequestTokens_CallBack instead, which closes all popups. With 120 ticked
 * friends the batches are 50, 50 and 20.
 */
using UnityEngine;
using System.Collections.Generic;
using DorteRia.LocalData;

public class Btn_AskForTokens_Send : MonoBehaviour {
	
	public Popup_AskForTokens_Scrollable popup_AskForTokens_Scrollable;

	private List<string> sendUids = null;

	/// <summary>
	/// Index in sendUids of the first UID not yet sent. It is reset to 0 on each click, so a new
	/// send starts from the beginning.
	/// </summary>
	int Click_Send_Count = 0;
	
	void OnClick()
	{
		AudioPlay_Manager.Btn_Click();
		
		Click_Send_Count = 0;
		
		if(sendUids == null)
		{
			sendUids = new List<string>();
		}
		else
		{
			sendUids.Clear();
		}
		
		
		
		List<string> tempCheckBoxList = new List<string>();
		foreach(var item in popup_AskForTokens_Scrollable.friendList)
		{
			// friendList keys are the Facebook UIDs, so the key of each ticked row is a recipient.
			if(item.Value.transform.FindChild("Check_Box").GetComponent<Check_Box>().isLived)
			{
				tempCheckBoxList.Add(item.Key.ToString());
			}
		}
		
		for(int i = 0 ; i < tempCheckBoxList.Count ; i++)
		{
			sendUids.Add(tempCheckBoxList[i]);
		}
		
		CallAPI_AppRequest_RequestTokens();
	}
	
	void CallAPI_AppRequest_RequestTokens()
	{
		// The test is strictly greater, so exactly 50 remaining UIDs go out through the final
		// branch with the closing callback. With nothing ticked, neither branch runs and no popup
		// is closed.
		if(sendUids.Count > Click_Send_Count+50)
		{
			string[] tempToken_strings = new string[50];
			
			int j = 0;
			
			for(int i = Click_Send_Count ; i < Click_Send_Count+50 ; i++)
			{
				tempToken_strings[j] = sendUids[i];
				j++;
			}
			
			Click_Send_Count = Click_Send_Count+50;
			
			Buggle2.GameStart.GameStart.Instance().mFacebookManager.CallAPI_AppRequest(tempToken_strings,
			                                                                            "Ask your friends for Tokens",
			                                                                            "Will you send me tokens and help me?",
			                                                                            "CallAPI_AppRequest_RequestTokens",
			                                                                            CallAPI_AppRequest_RequestTokens
			                                                                            );
		}
		else if(sendUids.Count - Click_Send_Count > 0)
		{
			string[] tempToken_strings = new string[sendUids.Count - Click_Send_Count];
			
			int j = 0;
			
			for(int i = Click_Send_Count ; i < sendUids.Count ; i++)
			{
				tempToken_strings[j] = sendUids[i];
				j++;
			}
			
			Buggle2.GameStart.GameStart.Instance().mFacebookManager.CallAPI_AppRequest(tempToken_strings,
			                                                                            "Ask your friends for a Tokens",
			                                                                            "Will you send me tokens and help me?",
			                                                                            "CallAPI_AppRequest_RequestTokens",
			                                                                            CallAPI_AppRequest_RequestTokens_CallBack
			                                                                            );
		}
	}
	
	public void CallAPI_AppRequest_RequestTokens_CallBack()
	{
		Core.popupManager.TurnOffAll();
	}
}
