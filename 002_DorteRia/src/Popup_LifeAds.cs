/*
 * Claims an ad reward when the life-ads popup is tapped. It sends the reward id of the last passed
 * ad event to the reward protocol. In the result callback it adds one heart, saves it, plays a
 * heart effect, closes all popups and reports the ad event.
 */
using UnityEngine;
using PathologicalGames;
using DorteRia.LocalData;
using Buggle2.Libraries.Json;
using Buggle2.Protocols;
using Buggle2.GameStart;

public class Popup_LifeAds : MonoBehaviour {
    public Transform lifeEffectStartPoint_Ads;

    private void OnClick() {
        Debug.Log("OnClick() Popup_LifeAds");

        // The reward id comes from the most recent ad event recorded by ADConditionManager.
        string rewardID = ADConditionManager.Instance.lastPassedEvent.GetRewaridID();
        Debug.LogFormat("OnClick() reward_ID : {0}", rewardID);
        // The heart is added only inside this callback, so nothing changes locally unless the
        // request reports back.
        Protocol_m_json_ad_reward.Request(rewardID, "1", (NET_ADResultInfo reward) => {
            // Reward를 사용자에게 전달 하는 부분
            // Load local info
            LOCAL_INFO linfo = LocalDataManager.Load_LOCAL_INFO();
            // Add Life
            linfo.AddHeart(1);
            // Save local info
            LocalDataManager.Save_LOCAL_INFO(linfo, false);

            // The heart effect starts at the ads start point's world position.
            Vector3 startpos = lifeEffectStartPoint_Ads.position;
            Core.sceneManager.worldMap.worldMapEffectManager.CreateUIEffect(startpos, WorldMapEffectManager.EffectType.EffectType_Heart, 1);

            Core.popupManager.TurnOffAll();
            FacebookAppEventManager.AppEvent_AD(EnumADType.AD_HeartZero, EnumADState.REPORT_AD);
            Debug.Log("Reward success");
        });


        Debug.Log("OnClick() end");

    }
}
