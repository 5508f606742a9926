using System;
using UnityEngine;

public class AdNetworkManager : MonoBehaviour
{
    public static AdNetworkManager instance
    {
        get { throw new System.NotImplementedException("[2 start]"); }
    }

    public void Initialize() { throw new System.NotImplementedException("[2 start]"); }

    public bool ShowRewardAd(Action onRewarded, Action<bool> onFailed) { throw new System.NotImplementedException("[2 start]"); }

    public void ShowInterstitialAD(Action<bool?> closeCallBack) { throw new System.NotImplementedException("[2 start]"); }
}
