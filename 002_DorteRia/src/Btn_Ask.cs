/*
 * Opens the ask-for-lives popup when a verified connection exists. The popup fills with the
 * Facebook friend list if the player is logged in, and with the single-user image if not. Without
 * a verified connection it opens the connection-lost popup.
 */
using UnityEngine;
using DorteRia.LocalData;
using Facebook.Unity;

public class Btn_Ask : MonoBehaviour {
    void OnClick() {

        // All popups close before the network check runs, so either branch opens its popup alone.
        GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOffAll();
        if (Buggle2.GameStart.GameStart.Instance().mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified) {
            if (StaticSet.IS_LOG) {
                Debug.Log("Btn_Ask / OnClick");
            }
            AudioPlay_Manager.Btn_Click();
            GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOn(PopupManager.PopupType.AskForLives_Scrollable);
            // Which fill method runs depends only on the Facebook login state at the moment of the
            // tap.
            if (FB.IsLoggedIn) {
                GameObject.Find("PopupManager").GetComponent<PopupManager>().askForLivesPopup_Scrollable.GetComponent<Popup_AskForLives_Scrollable>().SetFriendList();
            } else { 
                GameObject.Find("PopupManager").GetComponent<PopupManager>().askForLivesPopup_Scrollable.GetComponent<Popup_AskForLives_Scrollable>().SetSingleUserImage();
            }
            
        } else {
            // No network connection
            Core.popupManager.TurnOn(PopupManager.PopupType.ConnectLost);
            Core.popupManager.connectlostPopup.GetComponent<Popup_Connectlost>().SetPopup();
        }

    }
}
