/*
 * On click, plays the popup sound, closes open popups through TurnOffAll, then opens the life
 * store popup.
 */
using UnityEngine;

public class Btn_Heart_Add : MonoBehaviour {

	void OnClick() {
		AudioPlay_Manager.Lobby_Play_ShowPopup ();
		GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOffAll();
		GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOn(PopupManager.PopupType.LifeStore,null);		
	}


}
