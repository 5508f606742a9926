/*
 * The select-all checkbox of the invite popup. Clicking it ticks or unticks every row in the
 * popup's friendList. CheckAll is called after a single row changes, and updates this box so it
 * stays ticked only while every loaded row is ticked. Rows spawned later read this box to set
 * their initial state.
 */
using UnityEngine;

public class Check_Box_All : MonoBehaviour {

	public bool isLived;
	public Popup_Invite_Scrollable popup_invite_scrolllable;

	public void SetCheckBoxAllOn() {
		isLived = true;
		transform.FindChild ("Img_Check_Mark").GetComponent<MeshRenderer>().enabled = true;
	}

	/// <summary>
	/// Recomputes only this box; it never changes any row.
	/// </summary>
	public void CheckAll() {
		if (StaticSet.IS_LOG) {
			Debug.Log ("Check_Box / CheckAll");
		}		
		// If even one loaded row is unticked, the box unticks and the scan stops.
		if (isLived) {
			foreach (var n in popup_invite_scrolllable.friendList) {
				if (!n.Value.transform.FindChild ("Check_Box").GetComponent<Check_Box> ().isLived) {
					isLived = false;
					transform.FindChild ("Img_Check_Mark").GetComponent<MeshRenderer> ().enabled = false;
					break;
				}
			}
		} else {
			// The box becomes ticked only if every row is ticked; with an empty friendList the
			// loop finds nothing and the box ticks.
			foreach(var n in popup_invite_scrolllable.friendList) {
				if (!n.Value.transform.FindChild ("Check_Box").GetComponent<Check_Box> ().isLived) {
					return;
				}
			}

			isLived = true;
			transform.FindChild ("Img_Check_Mark").GetComponent<MeshRenderer> ().enabled = true;
		}
	}

	/// <summary>
	/// Flips this box and copies the new state to every loaded row, setting the flag and the check
	/// mark the same way Check_Box does.
	/// </summary>
	void OnClick() {
		if (StaticSet.IS_LOG) {
			Debug.Log ("Check_Box / OnClick");
		}		
		if (isLived) {
			isLived = false;
			transform.FindChild ("Img_Check_Mark").GetComponent<MeshRenderer> ().enabled = false;
			foreach(var n in popup_invite_scrolllable.friendList) {
				n.Value.transform.FindChild ("Check_Box").GetComponent<Check_Box> ().isLived = false;
				n.Value.transform.FindChild ("Check_Box").transform.FindChild ("Img_Check_Mark").GetComponent<MeshRenderer> ().enabled = false;
			}

		} else {
			isLived = true;
			transform.FindChild ("Img_Check_Mark").GetComponent<MeshRenderer> ().enabled = true;
			foreach(var n in popup_invite_scrolllable.friendList) {
				n.Value.transform.FindChild ("Check_Box").GetComponent<Check_Box> ().isLived = true;
				n.Value.transform.FindChild ("Check_Box").transform.FindChild ("Img_Check_Mark").GetComponent<MeshRenderer> ().enabled = true;
			}


		}

	}


}
