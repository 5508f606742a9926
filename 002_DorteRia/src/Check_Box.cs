/*
 * A toggleable checkbox whose isLived flag and check-mark renderer are kept in step. The
 * OnClickFor variants toggle the box and then ask the matching popup's select-all box to recompute
 * its own state.
 */
using UnityEngine;

public class Check_Box : MonoBehaviour {
	
	/// <summary>
	/// True when the box is ticked; the invite sender and the select-all box read this flag
	/// directly.
	/// </summary>
	public bool isLived;

	public void SetCheckBoxOn() {
		isLived = true;
		transform.FindChild ("Img_Check_Mark").GetComponent<MeshRenderer> ().enabled = true;
	}

	public void SetCheckBoxOff() {
		isLived = false;
		transform.FindChild ("Img_Check_Mark").GetComponent<MeshRenderer> ().enabled = false;
	}

	/// <summary>
	/// The toggle must run before CheckAll so the select-all box sees the new state.
	/// </summary>
	void OnClickForInvite() {
		OnClick ();
		Core.popupManager.invitePopup_Scrollable.GetComponent<Popup_Invite_Scrollable> ().checkAll.transform.FindChild ("Check_Box 1").GetComponent<Check_Box_All> ().CheckAll ();
	}

	void OnClickForAxkForLives() {
		OnClick ();
		Core.popupManager.askForLivesPopup_Scrollable.GetComponent<Popup_AskForLives_Scrollable> ().checkAll.transform.FindChild ("Check_Box 1").GetComponent<Check_Box_All_Life> ().CheckAll ();
	}

	void OnClickForAskForTokens() {
		OnClick ();
		Core.popupManager.askForTokensPopup_Scrollable.GetComponent<Popup_AskForTokens_Scrollable> ().checkAll.transform.FindChild ("Check_Box 1").GetComponent<Check_Box_All_Token> ().CheckAll ();
	}

	//checkbox의 on / off 처리
	void OnClick() {
		if (StaticSet.IS_LOG) {
			Debug.Log ("Check_Box / OnClick");
		}		
		// Flips the flag and the check-mark visibility together, so the two never disagree.
		if (isLived) {
			isLived = false;
			transform.FindChild ("Img_Check_Mark").GetComponent<MeshRenderer> ().enabled = false;
		} else {
			isLived = true;
			transform.FindChild ("Img_Check_Mark").GetComponent<MeshRenderer> ().enabled = true;
		}
	}

}
