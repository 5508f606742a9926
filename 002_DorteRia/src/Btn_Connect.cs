/*
 * OnClick picks its action from state, which only the three Set methods change, so the sprite
 * shown and the action taken stay matched. A hidden button does nothing on click. A connect click
 * without a verified network opens the connection-lost popup instead of signing in.
 */
using Buggle2.GameStart;
using UnityEngine;

/// <summary>The title's Facebook button: it shows "connect" while signed out, "logout" while signed
/// in, or nothing when Facebook cannot be reached. A click signs in or out through FacebookManager.</summary>
public class Btn_Connect : MonoBehaviour
{
    public enum ButtonState
    {
        Hidden,
        Connect,
        Logout
    }

    public ButtonState state = ButtonState.Hidden;

    public void Force_Start()
    {
        // Binds the anchor to the camera on the object named MainCamera2d; without that object
        // this line throws.
        GetComponent<tk2dCameraAnchor>().AnchorCamera = GameObject.Find("MainCamera2d").GetComponent<Camera>();
    }

    public void SetButtonShowingConnect()
    {
        SetState(ButtonState.Connect, "title_btn_connect");
    }

    public void SetButtonShowingLogout()
    {
        SetState(ButtonState.Logout, "title_btn_logout");
    }

    public void SetButtonHide()
    {
        state = ButtonState.Hidden;
        gameObject.SetActive(false);
    }

    void SetState(ButtonState newState, string spriteName)
    {
        state = newState;
        gameObject.SetActive(true);
        GetComponent<tk2dSprite>().SetSprite(spriteName);
    }

    void OnClick()
    {
        AudioPlay_Manager.Btn_Click();
        if (state == ButtonState.Logout)
        {
            GameStart.Instance().mFacebookManager.CallFBLogout();
        }
        else if (state == ButtonState.Connect)
        {
            if (GameStart.Instance().mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified)
            {
                GameStart.Instance().mFacebookManager.CallFBLogin();
            }
            else
            {
                // The popup is turned on first, then filled through its component.
                Core.popupManager.TurnOn(PopupManager.PopupType.ConnectLost, null);
                Core.popupManager.connectlostPopup.GetComponent<Popup_Connectlost>().SetPopup();
            }
        }
    }
}
