/*
 * Handles a click by checking the shared network status: when it is verified, it sends the
 * ad-start event and asks the ad manager to show a rewarded video, with callbacks that report
 * finish or close; otherwise it clears the screen and opens the connection-lost popup.
 */
using Buggle2.CD;
using UnityEngine;
using UnityEngine.UI;

public class Btn_ShowAds : MonoBehaviour{
    private void OnClick(){
        if (Buggle2.GameStart.GameStart.Instance().mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified){
            FacebookAppEventManager.AppEvent_AD(EnumADType.AD_HeartZero, EnumADState.WATCH_AD_START);
            // The first callback hides loading, closes every popup and opens LifeAds before
            // logging finish; the second only logs the close and its cancel flag.
            bool adResult = AdNetworkManager.instance.ShowRewardAd(delegate{
                Core.sceneManager.HideLoadingScene();
                Core.popupManager.TurnOffAll();
                Core.popupManager.TurnOn(PopupManager.PopupType.LifeAds, null);
                FacebookAppEventManager.AppEvent_AD(EnumADType.AD_HeartZero, EnumADState.WATCH_AD_FINISH);
                Debug.Log("Reward success");
            }, delegate(bool isUserCancel){
                FacebookAppEventManager.AppEvent_AD(EnumADType.AD_HeartZero, EnumADState.WATCH_AD_CLOSE);
                Debug.LogFormat("Reward failed : {0}", (object) isUserCancel);
            });
            // A false return sends the failed event here, apart from the callbacks.
            if (!adResult){
                FacebookAppEventManager.AppEvent_AD(EnumADType.AD_HeartZero, EnumADState.WATCH_AD_FAILED);
                Debug.Log("Show reward failed!!!");
            }
        }
        else{
            // Same order as the reward callback: hide loading, turn off all popups, then turn one
            // on, so only the new popup stays visible.
            Core.sceneManager.HideLoadingScene();
            Core.popupManager.TurnOffAll();
            Core.popupManager.TurnOn(PopupManager.PopupType.ConnectLost, null);
            // Runs after TurnOn, so the popup is already on when it is set up.
            Core.popupManager.connectlostPopup.GetComponent<Popup_Connectlost>().SetPopup();
        }
    }
}
