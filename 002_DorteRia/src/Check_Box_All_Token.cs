/*
 * Token-popup counterpart of the lives "select all" box: isLived and the Img_Check_Mark renderer
 * mirror whether every Check_Box row in popup_AskForTokens_Scrollable.friendList is ticked.
 * Clicking pushes the toggled state to all rows, and CheckAll pulls the state back from them.
 */
using UnityEngine;

public class Check_Box_All_Token : MonoBehaviour {

	public bool isLived = false;
	
	public Popup_AskForTokens_Scrollable popup_AskForTokens_Scrollable;

	public void SetCheckBoxAllOn()
	{
		isLived = true;
		transform.FindChild("Img_Check_Mark").GetComponent<MeshRenderer>().enabled = true;
	}
	
	/// <summary>
	/// A ticked master drops to unticked on the first unticked row found. An unticked master is
	/// ticked only if the loop finds no unticked row, so an empty list ticks it.
	/// </summary>
	public void CheckAll()
	{
		if(isLived)
		{
			foreach(var item in popup_AskForTokens_Scrollable.friendList)
			{
				if(item.Value.transform.FindChild("Check_Box").GetComponent<Check_Box>().isLived == false)
				{
					isLived = false;
					transform.FindChild("Img_Check_Mark").GetComponent<MeshRenderer>().enabled = false;
					break;
				}
			}
		}
		else
		{
			foreach(var item in popup_AskForTokens_Scrollable.friendList)
			{
				if(item.Value.transform.FindChild("Check_Box").GetComponent<Check_Box>().isLived == false)
				{
					return;
				}
			}
			
			isLived = true;
			transform.FindChild("Img_Check_Mark").GetComponent<MeshRenderer>().enabled = true;
		}
	}
	
	/// <summary>
	/// Each row gets both its isLived field and its own Img_Check_Mark renderer set, because the
	/// field alone does not change what is drawn.
	/// </summary>
	void OnClick()
	{
		if(isLived)
		{
			isLived = false;
			transform.FindChild("Img_Check_Mark").GetComponent<MeshRenderer>().enabled = false;
			
			foreach(var item in popup_AskForTokens_Scrollable.friendList)
			{
				item.Value.transform.FindChild("Check_Box").GetComponent<Check_Box>().isLived = false;
				item.Value.transform.FindChild("Check_Box").transform.FindChild("Img_Check_Mark").GetComponent<MeshRenderer>().enabled = false;
			}
		}
		else
		{
			isLived = true;
			transform.FindChild("Img_Check_Mark").GetComponent<MeshRenderer>().enabled = true;
			
			foreach(var item in popup_AskForTokens_Scrollable.friendList)
			{
				item.Value.transform.FindChild("Check_Box").GetComponent<Check_Box>().isLived = true;
				item.Value.transform.FindChild("Check_Box").transform.FindChild("Img_Check_Mark").GetComponent<MeshRenderer>().enabled = true;
			}
		}
	}
}
