/*
 * Opens the scrollable ask-for-tokens popup when the connection status is verified. The popup
 * shows a friend list if the player is logged into Facebook, or a single user image otherwise.
 * Without a verified connection it shows the connection-lost popup instead.
 */
using UnityEngine;

public class Btn_Token_Add : MonoBehaviour
{
    void OnClick()
    {
        if (InternetReachabilityVerifier.Status.NetVerified == Buggle2.GameStart.GameStart.Instance().mIRVManager.CurrentNetStatus)
        {
            if (StaticSet.IS_LOG == true)
                Debug.Log("Btn_Ask / OnClick");

            AudioPlay_Manager.Btn_Click();
            // Every popup is closed first so the token popup, like the connection-lost one below,
            // is opened alone.
            Core.popupManager.TurnOffAll();
            GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOn(PopupManager.PopupType.AskForTokens_Scrollable);

            if (Facebook.Unity.FB.IsLoggedIn == true)
            {
                //friendslist
                GameObject.Find("PopupManager").GetComponent<PopupManager>().askForTokensPopup_Scrollable.GetComponent<Popup_AskForTokens_Scrollable>().SetFriendList();

            }
            else
            {
                //noFriendslist
                GameObject.Find("PopupManager").GetComponent<PopupManager>().askForTokensPopup_Scrollable.GetComponent<Popup_AskForTokens_Scrollable>().SetSingleUserImage();
            }

        }
        else
        {
            Core.popupManager.TurnOffAll();
            Core.popupManager.TurnOn(PopupManager.PopupType.ConnectLost);
            Core.popupManager.connectlostPopup.GetComponent<Popup_Connectlost>().SetPopup();

        }
    }
}
