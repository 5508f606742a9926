/*
 * Handles a tap on the 10-lives purchase button. With a verified connection it compares the
 * player's stored credit against the normal price of store item 2. If the credit is too low it
 * opens the honey store; otherwise it shows the loading scene and sends an exchange request for
 * that item. Without a verified connection it shows the connection-lost popup instead.
 */
using UnityEngine;
using DorteRia.LocalData;
using Buggle2.Protocols;
using Buggle2.GameStart;

public class Btn_10Lives : MonoBehaviour {
    void OnClick() {


        if (Buggle2.GameStart.GameStart.Instance().mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified) {
            USER_INFO uInfo = LocalDataManager.Load_USER_INFO();
            // int.Parse throws if the stored credit is empty or is not a whole number.
            int userCredit = int.Parse(uInfo.fb_credit);
            SPEC_ITEM sPItem = LocalDataManager.Load_SPEC_ITEM();
            // Key 2 is the same item id that is sent as the string "2" in the exchange request
            // below.
            int price = int.Parse(sPItem.SPEC_ITEM_Dic[2].normal_price);
            // Credit equal to the price counts as affordable, so 100 credit buys a 100-price item.
            if (userCredit < price) {
                GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOffAll();
                GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOn(PopupManager.PopupType.HoneyStore);
            } else {
                GameObject.Find("SceneManager").GetComponent<Buggle2.GameStart.SceneManager>().ShowLoadingScene();
                Protocol_m_json_exchange_honey.Request(
                    price,
                    "item",
                    "2",
                    string.Empty,
                    string.Empty
                    );
            }
        } else {
            // No network connection
            Core.sceneManager.HideLoadingScene();
            Core.popupManager.TurnOffAll();
            Core.popupManager.TurnOn(PopupManager.PopupType.ConnectLost);
            Core.popupManager.connectlostPopup.GetComponent<Popup_Connectlost>().SetPopup();

        }





        if (StaticSet.IS_LOG) {
            Debug.Log("Btn_10Lives");
        }
    }
}
