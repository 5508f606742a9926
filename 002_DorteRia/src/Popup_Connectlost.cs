/*
 * Shows a connection-lost popup whose retry button appears only when the connectivity check
 * reports a verified connection. A click closes every popup, first flushing pending protocols when
 * the connection is verified.
 */
using UnityEngine;

using Buggle2.GameStart;

public class Popup_Connectlost : MonoBehaviour
{

    #region Variable

    public GameObject btn_Retry;

    #endregion

    #region Set Popup

    public void SetPopup()
    {
        // Clears the buying flag each time the popup is set up.
        GamePlayDatas.isBuying = false;

        if (GameStart.Instance().mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified)
        {
            btn_Retry.SetActive(true);
        }
        else
        {
            btn_Retry.SetActive(false);
        }
    }

    //------------------------------ OnClick / TurnOff_Btn

    public void TurnOff_Btn()
    {
        btn_Retry.SetActive(false);
    }
    #endregion

    #region Buttons

    void OnClick()
    {
        if (StaticSet.IS_LOG)
            Debug.Log("Popup_Connectionlost / OnClick");

        if (GameStart.Instance().mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified)
        {
            GameStart.Instance().mNetworkManager.FlushProtocols();
            Core.popupManager.TurnOffAll();
        }
        else
        {
            Core.popupManager.TurnOffAll();
        }
    }

    #endregion

}
