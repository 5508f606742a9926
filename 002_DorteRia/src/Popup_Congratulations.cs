/*
 * Runs a popup whose buttons lead back to the world map in the gate-opened state. SetButtons
 * chooses which buttons show, based on the network check and the Facebook login state, and moves
 * the OK button to match.
 */
using UnityEngine;

using Facebook.Unity;

using Buggle2.GameStart;

using DorteRia.LocalData;

public class Popup_Congratulations : MonoBehaviour
{
    #region Variable

    //------------------------------- Popup Button

    public GameObject shareBtn;
    public GameObject fbLoginBtn;
    public GameObject okBtn;

    #endregion

    #region Buttons

    /// <summary>
    /// OK and Share both set STATE_GATE_OPENED before loading WorldMap, so the world map gets the
    /// same state from either button.
    /// </summary>
    void OnClickOK()
    {
        if (StaticSet.IS_LOG)
            Debug.Log("Popup_Congratulations / OnClickOK");

        GameStartDatas.currentWorldMapState = WorldMapState.STATE_GATE_OPENED;
        Core.sceneManager.LoadScene(SceneManager.SceneType.WorldMap);
    }

    public void SetButtons()
    {
        if (StaticSet.IS_LOG)
            Debug.Log("Popup_Congratulations / SetButton");

        // Without a verified connection, neither Facebook button shows and OK is centred at x 0.
        // With one, exactly one of share or login shows and OK moves to x 1.42, keeping its y and
        // z.
        if (GameStart.Instance().mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified)
        {
            if (FB.IsLoggedIn == true)
            {
                shareBtn.SetActive(true);
                fbLoginBtn.SetActive(false);

            }
            else
            {
                shareBtn.SetActive(false);
                fbLoginBtn.SetActive(true);
            }

            okBtn.transform.localPosition = new Vector3(1.42f, okBtn.transform.localPosition.y, okBtn.transform.localPosition.z);


        }
        else
        {

            shareBtn.SetActive(false);
            fbLoginBtn.SetActive(false);

            okBtn.transform.localPosition = new Vector3(0.0f, okBtn.transform.localPosition.y, okBtn.transform.localPosition.z);

        }
    }

    /// <summary>
    /// Sends the opengraph request first, then does the same as OnClickOK.
    /// </summary>
    void OnClickShare()
    {
        if (StaticSet.IS_LOG)
            Debug.Log("Popup_Congratulations / OnClickShare");


        //--------------------------------------- opengraph

        Protocol_opengraph.Request("4"
        , string.Empty
        , string.Empty
        );

        //---------------------------------------

        GameStartDatas.currentWorldMapState = WorldMapState.STATE_GATE_OPENED;
        Core.sceneManager.LoadScene(SceneManager.SceneType.WorldMap);
    }

    void OnClickFbLogin()
    {
        if (StaticSet.IS_LOG)
            Debug.Log("Popup_Congratulations / OnClickFbLogin");
        // Only forwards to the world map's Facebook login handler.
        Core.sceneManager.worldMap.OnClickFacebookLoginForWorldMap();
    }
    #endregion

}
