using UnityEngine;
using System;
using GoogleMobileAds.Api;

public class CAAdmobMediation : MonoBehaviour
{
    private RewardBasedVideoAd rewardBasedVideo;

    public void Start()
    {
        //이벤트 등록부분
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;// AD  로드        
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;// AD로드 fail ,revieved Reason    
        rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;//"HandleRewardedVideoOpened event received" - 광고 play 시작
        rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;// - 광고 play 시작
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;// 보상 주기
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed; //광고 끝		
        rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            AppLovin.SetSdkKey("YOUR_APPLOVIN_SDK_KEY");
            AppLovin.InitializeSdk();
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            AppLovin.InitializeSdk();
        }
    }

    public void Update()
    {
    }

    // Returns a default ad request.
    private AdRequest CreateAdRequest()
    {
        return new AdRequest.Builder().Build();
    }

    public void RequestRewardBasedVideo(string _adUnitId)
    {
#if UNITY_ANDROID
        string adUnitId = "YOUR_ADMOB_REWARDED_UNIT_ID_ANDROID";
#elif UNITY_IPHONE
		string adUnitId = "YOUR_ADMOB_REWARDED_UNIT_ID_IOS";
#else
        string adUnitId = "unexpected_platform";
#endif
        adUnitId = _adUnitId;
        this.rewardBasedVideo.LoadAd(this.CreateAdRequest(), adUnitId);
    }

    public void ShowRewardBasedVideo()
    {
        if (!rewardBasedVideo.IsLoaded())
        {
            if (Application.platform == RuntimePlatform.Android)
                RequestRewardBasedVideo("YOUR_MEDIATION_REWARDED_UNIT_ID_ANDROID");
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
                RequestRewardBasedVideo("YOUR_MEDIATION_REWARDED_UNIT_ID_IOS");
        }
        else
            this.rewardBasedVideo.Show();
    }

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoLoaded event received");
        this.ShowRewardBasedVideo();
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message);
        Fail();
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoOpened event received");
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoStarted event received");
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoClosed event received");
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        string type = args.Type;
        double amount = args.Amount;
        print(
            "HandleRewardBasedVideoRewarded event received for "
                        + amount.ToString() + " " + type);

        Success();
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoLeftApplication event received");
    }

    private void Success()
    {
        Core.sceneManager.HideLoadingScene();

        Core.popupManager.TurnOffAll();
        Core.popupManager.TurnOn(PopupManager.PopupType.LifeAds);
    }

    private void Fail()
    {
        Core.sceneManager.HideLoadingScene();

        Core.popupManager.TurnOffAll();
        Core.popupManager.TurnOn(PopupManager.PopupType.ConnectLost);
        Core.popupManager.connectlostPopup.GetComponent<Popup_Connectlost>().TurnOff_Btn();
    }
}
