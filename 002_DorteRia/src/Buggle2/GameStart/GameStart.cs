/*
 * Bootstraps the game: Awake wires managers found by object name, clears network data and rolls an
 * A/B user type, and Start runs the Android permission check before ad setup and the GDPR check
 * whose completion calls Force_Start. Force_Start starts local data, scenes and the start-data
 * setter in that order, catches up hearts and pet free time from elapsed wall-clock seconds, and
 * launches a once-per-second coroutine for the heart, unlimited-heart and gate-key timers and
 * their UI. Heart progress is anchored in the ES2 key "BeforeHeartAddedTime", so CheckHeartTime
 * can recompute it on focus or when the countdown ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Buggle2.TextLoader;
using DorteRia.LocalData;
using System;
using Dorteria.GDPR;
using UnityEngine.Networking;

namespace Buggle2.GameStart
{
    public class GameStart : MonoBehaviour
    {

        void Awake()
        {
            // The ID arrives later through the callback, so AdvertisingID stays unset until the
            // platform answers; the tracking flag and error are not used.
            Application.RequestAdvertisingIdentifierAsync(
   (string advertisingId, bool trackingEnabled, string error) =>
   {
       DorteRia.Global.GlobalVariable.c_gv.AdvertisingID = advertisingId;
   }
);


            // References already assigned in the Inspector are kept and only empty ones are looked
            // up by exact GameObject name, so each named object must exist in the scene when Awake
            // runs.
            if (mGameStart == null)
            {
                // mGameStart is static, so the first GameStart to wake fills it and Instance()
                // returns that component from then on.
                mGameStart = GameObject.Find("GameStart").GetComponent<GameStart>();
            }

            if (mFacebookManager == null)
            {
                mFacebookManager = GameObject.Find("FacebookManager").GetComponent<FacebookManager>();

            }

            if (mNetworkManager == null)
            {
                mNetworkManager = GameObject.Find("NetworkManager").GetComponent<NetworkManager>();

            }

            if (mDorteRiaIOSManager == null)
            {
                mDorteRiaIOSManager = GameObject.Find("DorteRiaIOSManager").GetComponent<DorteRiaIOSManager>();

            }

            if (mLocalDataManager == null)
            {
                mLocalDataManager = GameObject.Find("LocalDataManager").GetComponent<LocalDataManager>();
            }

            if (mIRVManager == null)
            {
                mIRVManager = GameObject.Find("IRVManager").GetComponent<IRVManager>();
            }

            if (sceneManager == null)
            {
                sceneManager = GameObject.Find("SceneManager").GetComponent<SceneManager>();
            }

            if (gameStartDataSetter == null)
            {
                gameStartDataSetter = GameObject.Find("GameStartDataSetter").GetComponent<GameStartDataSetter>();
            }

            if (crossPromotionManager == null)
            {
                crossPromotionManager = GameObject.Find("CrossPromotionManager").GetComponent<CrossPromotionManager>();
            }

            // Network data is wiped on every launch, before Start or Force_Start can read it.
            mNetworkManager.AllDelete_NetworkData();

            // The A/B user type is rolled again on each Awake; Force_Start later reports it to
            // analytics.
            GameStartDatas.SetUserType();
        }

        /// <summary>
        /// Asks the Android side for three permission flags and calls callback once; a permission
        /// request is made at most once across launches, tracked by HaveAskedPermission and
        /// SetAskedPermission, after which callback gets null even if permissions are still
        /// missing.
        /// </summary>
        void PermissionCheck(System.Action<string[]> callback)
        {
            AndroidNativeManager.Instance.CallJavaFunc(
                AndroidNativeManager.AndroidNativeDataType.Permissions
                , (result) =>
                {
                    // result needs at least three entries; only the exact text "true" counts as
                    // granted, so null or "True" reads as denied.
                    bool phoneReadP = "true".Equals(result[0]);
                    bool accessNetworkStateP = "true".Equals(result[1]);
                    bool externalWriteP = "true".Equals(result[2]);

                    // 폰 상태 읽기, 네트워크 상태 읽기, 저장공간 허용 -> 자동 승인
                    // 전화번호, 네트워크 상태, 저장용량 -> 무조건 허용
                    Debug.LogFormat("[권한] phoneReadP:{0}", phoneReadP);
                    Debug.LogFormat("[권한] accessNetworkStateP:{0}", accessNetworkStateP);
                    Debug.LogFormat("[권한] externalWriteP:{0}", externalWriteP);

                    if (!phoneReadP ||
                        !externalWriteP ||
                        !accessNetworkStateP)
                    {
                        // When a permission is missing and none was requested before, the native
                        // request's result goes straight to callback, the asked flag is stored,
                        // and the null call below is skipped.
                        if (!AndroidNativeManager.Instance.HaveAskedPermission())
                        {
                            Debug.Log("[권한] 요청");
                            // 권한 주지 않음
                            AndroidNativeManager.Instance.CallJavaFunc(
                                AndroidNativeManager.AndroidNativeDataType.RequestPermissions
                                , callback);
                            AndroidNativeManager.Instance.SetAskedPermission();
                            return;
                        }
                    }

                    // Reached when all three are granted or a request was already made; callers
                    // then get null instead of a result array.
                    callback(null);
                });
        }

        void Start()
        {
            // Appsflyer
            AppsFlyer.setIsDebug(false);
            AppsFlyer.setAppID("YOUR_APPSFLYER_APP_ID");
            AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY");

            Debug.Log("Start Check permission");
            // The callback fires whenever the native side answers and is not sequenced with the
            // GDPR flow below.
            PermissionCheck((retArr) =>
            {
                Debug.Log("Permission checked");

                // IRV
                AdNetworkManager.instance.Initialize();
            });

            // GDPR
            bool isFirstRun = !PlayerPrefs.HasKey("NetworkOrder");
            Debug.LogFormat("is first run ? {0}", isFirstRun);
            PopupDorteriaGDPR.Instance.CheckGDPR(
                isFirstRun
                , StaticSet.GetPlatformString(), StaticSet.AppVer, () =>
                {
                    // Force_Start is reached here from the GDPR completion callback, so game data
                    // is not set up until that check finishes.
                    Force_Start();
                    // 임시로 이벤트 시스템 파괴 (둥둥이 드래그용)
                    GameObject eventSystem = GameObject.Find("EventSystem");
                    if (eventSystem != null)
                    {
                        Destroy(eventSystem);
                    }
                }
            );
        }

        /// <summary>
        /// LocalDataManager.Managed_Start runs ahead of everything here that loads local data, and
        /// CheckHeartTime runs after SetGameStartData has raised max_heart to at least 5.
        /// </summary>
        public void Force_Start()
        {
            if (StaticSet.IS_LOG_GAMESTART) Debug.Log("GameStart / Force_Start");
            mLocalDataManager.Managed_Start();

            sceneManager.Force_Start();

            gameStartDataSetter.Force_Start();
            CheckHeartTime();
            CheckPetFreeTime();

            // The event is sent only when the tracker exists, with label Enter_UserType_A or
            // Enter_UserType_B and value -1.
            if (Analytics.gua != null)
            {
                if (StaticSet.IS_LOG_STUCK == true)
                {
                    Debug.Log("Enter_UserType");
                }

                string label = string.Empty;
                if ( GameStartDatas.userType == UserType.USER_TYPE_A )
                {
                    label = "Enter_UserType_A";
                }
                else
                {
                    label = "Enter_UserType_B";
                }

                Analytics.gua.sendEventHit("Enter_UserType", label, null, -1);
            }

            // Setting this flag enables SaveGameStartData, which returns early until then; each
            // call to Force_Start starts another ticking coroutine.
            GameStartDatas.isStartingCompleted = true;
            StartCoroutine(CountProcessTime_Coroutine());
        }

        /// <summary>
        /// Filled in Awake; Instance returns null before that.
        /// </summary>
        private static GameStart mGameStart = null;

        public static GameStart Instance()
        {
            return mGameStart;
        }

        public SceneManager sceneManager;

        public TextPrinterForWorldMap textPrinterForWorldMap;

        public InGame_PopupItem inGamePopupItem;

        public GameStartDataSetter gameStartDataSetter;

        public IRVManager mIRVManager;

        public FacebookManager mFacebookManager;

        public NetworkManager mNetworkManager;

        public DorteRiaIOSManager mDorteRiaIOSManager;

        public LocalDataManager mLocalDataManager;

        public CrossPromotionManager crossPromotionManager;

        /// <summary>
        /// Shown and hidden by TurnOnLoadingCircleClip and TurnOffLoadingCircleClip, neither of
        /// which checks it for null, so it must be assigned.
        /// </summary>
        public GameObject loadingCircleClip;

        /// <summary>
        /// Catches up pet free-play countdowns by the seconds elapsed since the
        /// "REFRESH_TIME_FOR_PET_FREE" stamp, then resets the stamp to now. Example with a gap of
        /// 250: "100" becomes "0" and sets the end flag, "400" becomes "150", and pets already at
        /// "0" are left as they are.
        /// </summary>
        public void CheckPetFreeTime()
        {
            if (StaticSet.IS_LOG_GAMESTART == true)
            {
                Debug.Log("CheckPetFreeTime");
            }

            LOCAL_PET petInfo = LocalDataManager.Load_LOCAL_PET();
            if (petInfo == null)
            {
                return;
            }

            int nowTime = GameUtilsForWorldMap.GetNowTime();

            // On the first run the stamp is created as now, giving a gap of 0 and no change.
            if (ES2.Exists("REFRESH_TIME_FOR_PET_FREE") == false)
            {
                ES2.Save(nowTime, "REFRESH_TIME_FOR_PET_FREE");
            }

            int beforeTime = ES2.Load<int>("REFRESH_TIME_FOR_PET_FREE");
            int gapTime = nowTime - beforeTime;

            if (StaticSet.IS_LOG_PET == true)
            {
                Debug.Log("nowTime / " + nowTime + " / beforeTime / " + beforeTime + " / gapTime / " + gapTime);
            }


            bool checkFreeTimeEnd = false;
            foreach (KeyValuePair<string, LOCAL_PET_ITEM> pair in petInfo.LOCAL_PET_Dic)
            {
                // free_end_time is a numeric string; int.Parse throws on empty or non-numeric
                // text.
                int count = int.Parse(pair.Value.free_end_time);

                if (count > 0)
                {
                    count -= gapTime;

                    if (count < 0)
                    {
                        count = 0;
                        checkFreeTimeEnd = true;
                    }

                    pair.Value.free_end_time = count.ToString();
                }
            }

            // The stamp moves to now even when no pet changed, so the next call counts only the
            // new interval.
            ES2.Save(nowTime, "REFRESH_TIME_FOR_PET_FREE");
            LocalDataManager.Save_LOCAL_PET(petInfo);


            // When any countdown reached zero, pets are reloaded from the save just written, and
            // each pet at "0" whose key, parsed as an int, makes IsFreeOver return true has p_lv
            // reset to "0".
            if ( checkFreeTimeEnd == true )
            {
                LOCAL_PET petInfo1 = LocalDataManager.Load_LOCAL_PET();
                if (petInfo1 == null)
                {
                    return;
                }

                foreach (KeyValuePair<string, LOCAL_PET_ITEM> pair in petInfo1.LOCAL_PET_Dic)
                {
                    int count = int.Parse(pair.Value.free_end_time);

                    if (count == 0)
                    {
                        if (GameUtilsForWorldMap.IsFreeOver(int.Parse(pair.Key)) == true)
                        {
                            pair.Value.p_lv = "0";
                        }
                    }
                }
                LocalDataManager.Save_LOCAL_PET(petInfo1);
            }
        }

        /// <summary>
        /// Recomputes hearts from the seconds elapsed since the "BeforeHeartAddedTime" anchor: one
        /// heart per full MAX_HEART_PROCESS_TIME period, capped at max_heart, with the leftover
        /// seconds turned into the countdown to the next heart. Also called on focus and by the
        /// coroutine when that countdown ends.
        /// </summary>
        public void CheckHeartTime()
        {
            if (StaticSet.IS_LOG_GAMESTART == true)
            {
                Debug.Log("CheckHeartTime");
            }

            // Seconds since the Unix epoch with both ends in local time; the int cast keeps whole
            // seconds.
            System.DateTime dateTime = System.DateTime.Now.ToLocalTime();
            TimeSpan timeSpan = dateTime - new System.DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime();

            int nowTime = (int)timeSpan.TotalSeconds;
            int beforeHeartAddedTime = 1;

            // A missing anchor is created as now, so the first call sees a gap of 0 and adds no
            // hearts; the initial 1 is always replaced by the load that follows.
            if (ES2.Exists("BeforeHeartAddedTime") == false)
            {
                ES2.Save(nowTime, "BeforeHeartAddedTime");
            }
            if (ES2.Exists("BeforeHeartAddedTime") == true)
            {
                beforeHeartAddedTime = ES2.Load<int>("BeforeHeartAddedTime");
            }

            LOCAL_INFO local = LocalDataManager.Load_LOCAL_INFO();
            int heart = local.heart;

            USER_INFO user = LocalDataManager.Load_USER_INFO();

            int gapTime = nowTime - beforeHeartAddedTime;
            // MAX_HEART_PROCESS_TIME must be nonzero, since it divides the gap below.
            int includingTime = StaticSet.MAX_HEART_PROCESS_TIME;

            if (StaticSet.IS_LOG_HEART_FOCUS == true)
            {
                Debug.Log("StaticSet.MAX_HEART_PROCESS_TIME / 3 / " + StaticSet.MAX_HEART_PROCESS_TIME);
            }

            // Example with a period of 1800: a gap of 4000 gives roundCount 2 and remainderCount
            // 400.
            int roundCount = gapTime / includingTime;
            int remainderCount = gapTime % includingTime;

            if (StaticSet.IS_LOG_HEART_FOCUS == true)
            {
                Debug.Log("CheckHeartTime 1 / gapTime / " + gapTime + "/ nowTime / " + nowTime + "/ beforeHeartAddedTime / " + beforeHeartAddedTime + " / heart / " + heart + "/ roundCount / " + roundCount + " / user.max_heart / " + user.max_heart);
            }

            if (roundCount > 0)
            {
                // The anchor advances by whole periods only (now minus 400 in the example), so
                // partial progress toward the next heart carries over.
                ES2.Save(nowTime - remainderCount, "BeforeHeartAddedTime");

                // Capping: with heart 4 and max_heart 5 the 2 rounds become 1; hearts above
                // max_heart give negative room, clamped to 0 so hearts are never taken away.
                if (roundCount >= user.max_heart - heart)
                {
                    roundCount = user.max_heart - heart;

                    if (roundCount < 0)
                    {
                        roundCount = 0;
                    }
                }

                if (StaticSet.IS_LOG_HEART_FOCUS == true)
                {
                    Debug.Log("CheckHeartTime 2 / adjusted roundCount // " + roundCount);
                }
                heart += roundCount;
            }

            // Seconds left to the next heart: 1800 - 400 = 1400 in the example; when no period
            // completed it is the period minus the whole gap.
            local.heart_process_time = includingTime - remainderCount;

            if (StaticSet.IS_LOG_HEART_FOCUS == true)
            {
                Debug.Log("CheckHeartTime 3 / heart // " + heart + " / roundCount // " + roundCount + " / local.heart_process_time // " + local.heart_process_time);
            }

            local.SetHeart(heart);
            // Unlimited-heart time drops by the same gap and is clamped at 0.
            local.heart_unlimited_time -= gapTime;

            local.heart_unlimited_time = local.heart_unlimited_time < 0 ? 0 : local.heart_unlimited_time;

            LocalDataManager.Save_LOCAL_INFO(local, false);
        }

        /// <summary>
        /// Runs once per second of scaled game time while this component lives. Each tick loads and
        /// saves LOCAL_INFO, decides whether hearts are refilling, advances the unlimited-heart,
        /// heart and gate-key countdowns, and refreshes the heart text of the current scene.
        /// </summary>
        IEnumerator CountProcessTime_Coroutine()
        {
            while (true)
            {
                yield return new WaitForSeconds(1.0f);
                LOCAL_INFO local = LocalDataManager.Load_LOCAL_INFO();

                int heart = local.heart;

                USER_INFO user = LocalDataManager.Load_USER_INFO();

                if (Core.sceneManager.currentSceneType == SceneManager.SceneType.GamePlay)
                {
                    // During GamePlay hearts count as full one below max_heart; elsewhere only at
                    // max_heart.
                    if (heart < user.max_heart - 1)
                    {
                        GameStartDatas.is_heart_counting = true;
                    }
                    else
                    {
                        GameStartDatas.is_heart_counting = false;
                    }
                }
                else
                {
                    if (heart < user.max_heart)
                    {
                        GameStartDatas.is_heart_counting = true;
                    }
                    else
                    {
                        GameStartDatas.is_heart_counting = false;
                    }
                }

                // Unlimited-heart time ticks down by one per tick until 0.
                if (local.heart_unlimited_time > 0)
                {
                    local.heart_unlimited_time -= 1;
                    LocalDataManager.Save_LOCAL_INFO(local, false);
                }
                if (GameStartDatas.is_heart_counting == true)
                {
                    local.heart_process_time -= 1;
                    LocalDataManager.Save_LOCAL_INFO(local, false);

                    if (StaticSet.IS_LOG_HEART_FOCUS == true)
                    {
                        Debug.Log(" local.heart_process_time / " + local.heart_process_time);
                    }

                    // At zero, CheckHeartTime recomputes hearts and the countdown from the stored
                    // anchor rather than adding a heart directly.
                    if (local.heart_process_time <= 0)
                    {
                        CheckHeartTime();
                    }
                }
                else
                {
                    // While full, the countdown is held at a whole period and the anchor at now,
                    // so refilling starts a fresh period once a heart is spent.
                    if (heart >= user.max_heart ||
                        Core.sceneManager.currentSceneType == SceneManager.SceneType.GamePlay && heart >= user.max_heart - 1)
                    {

                        local.heart_process_time = StaticSet.MAX_HEART_PROCESS_TIME;
                        LocalDataManager.Save_LOCAL_INFO(local, false);

                        if (StaticSet.IS_LOG_HEART_FOCUS == true)
                        {
                            Debug.Log(" set MAX_HEART_PROCESS_TIME / local.heartProcessTime / " + local.heart_process_time);
                        }

                        DateTime dateTime = DateTime.Now.ToLocalTime();
                        TimeSpan timeSpan = dateTime - new System.DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime();
                        int nowTime = (int)timeSpan.TotalSeconds;

                        ES2.Save(nowTime, "BeforeHeartAddedTime");
                    }

                }

                // The key countdown runs in every scene but is only reloaded and acted on in the
                // WorldMap.
                GameStartDatas.key_process_time -= 1;

                if (Core.sceneManager.currentSceneType == SceneManager.SceneType.WorldMap && GameStartDatas.key_process_time <= 0)
                {
                    // The next wait comes from the spec entry of the headmost key stage, else of
                    // the headmost stage, else 300 seconds; key_waiting_time is read with
                    // int.Parse.
                    SPEC_GAME_ZONE specGameZone = LocalDataManager.Load_SPEC_GAME_ZONE();

                    // check head stage
                    if (specGameZone.SPEC_GAME_ZONE_Dic.ContainsKey(GameUtilsForWorldMap.GetHeadmostStageForKey()))
                    {
                        GameStartDatas.key_process_time = int.Parse(specGameZone.SPEC_GAME_ZONE_Dic[GameUtilsForWorldMap.GetHeadmostStageForKey()].key_waiting_time);

                        if (StaticSet.IS_LOG_GATE_FOCUS == true)
                        {
                            Debug.Log(" key_process_time / 1 ");
                        }
                    }
                    else if (specGameZone.SPEC_GAME_ZONE_Dic.ContainsKey(GameUtilsForWorldMap.GetHeadmostStage()))
                    {
                        GameStartDatas.key_process_time = int.Parse(specGameZone.SPEC_GAME_ZONE_Dic[GameUtilsForWorldMap.GetHeadmostStage()].key_waiting_time);

                        if (StaticSet.IS_LOG_GATE_FOCUS == true)
                        {
                            Debug.Log(" key_process_time / 2 ");
                        }
                    }
                    else
                    {
                        GameStartDatas.key_process_time = 300;

                        if (StaticSet.IS_LOG_GATE_FOCUS == true)
                        {
                            Debug.Log(" key_process_time / 3 ");
                        }
                    }

                    if (StaticSet.IS_LOG_GATE_FOCUS == true)
                    {
                        Debug.Log("GameStartDatas.key_process_time / " + GameStartDatas.key_process_time);
                    }

                    // Only while stage_unlock is "0": when the player is on the gate and the first
                    // world-map load is over, the key check, server request and stage unlock run
                    // in that order.
                    if (GameStartDatas.stage_unlock == "0")
                    {
                        // check on gate
                        bool result = GameUtilsForWorldMap.CheckIsOnGate();
                        if (result == true && GameStartDatas.isFirstLoading == false)
                        {
                            if (StaticSet.IS_LOG_GAMESTART == true)
                            {
                                Debug.Log(" linfo.isOnGate == true ");
                            }

                            bool isFirstCheck = Core.sceneManager.worldMap.CheckStageGateKeyCheck();
                            // get keys
                            USER_INFO uinfo = LocalDataManager.Load_USER_INFO();

                            int headmostStageForKey = GameUtilsForWorldMap.GetHeadmostStageForKey();

                            if (StaticSet.IS_LOG_GATE_FOCUS == true)
                            {
                                Debug.Log("1");
                            }

                            Protocol_m_json_game_data.RequestWhenGateKeyCheck(headmostStageForKey.ToString());

                            // open gate
                            Core.sceneManager.worldMap.UnlockStage();
                        }
                    }
                }
                // The unlock popup's key timer text is refreshed on every tick while the popup
                // exists.
                if (Core.popupManager.unlockPopup != null)
                {
                    Core.popupManager.unlockPopup.GetComponent<Popup_Unlock>().PrintTextKeyProcessTime(GameStartDatas.key_process_time);
                }

                // The text targets are found by name on first use and cached in the public fields.
                if (sceneManager.currentSceneType == SceneManager.SceneType.WorldMap)
                {
                    if (textPrinterForWorldMap == null)
                    {
                        textPrinterForWorldMap = GameObject.Find("TextPrinterForWorldMap").GetComponent<TextPrinterForWorldMap>();
                    }

                    if (textPrinterForWorldMap != null)
                    {
                        textPrinterForWorldMap.PrintTextHeartCount();
                        textPrinterForWorldMap.PrintTextHeartProcessTime();
                    }
                }
                else if (sceneManager.currentSceneType == SceneManager.SceneType.GamePlay)
                {
                    if (inGamePopupItem == null)
                    {
                        inGamePopupItem = GameObject.Find("Popup_Ingame_item").GetComponent<InGame_PopupItem>();
                    }

                    if (inGamePopupItem != null)
                    {
                        inGamePopupItem.PrintTextHeartCount();
                        inGamePopupItem.PrintTextHeartProcessTime();
                    }
                }
            }
        }

        public void TurnOnLoadingCircleClip()
        {
            if (StaticSet.IS_LOG_GAMESTART)
            {
                Debug.Log("TurnOnLoadingCircleClip");
            }

            loadingCircleClip.SetActive(true);
        }

        public void TurnOffLoadingCircleClip()
        {
            if (StaticSet.IS_LOG_GAMESTART)
            {
                Debug.Log("TurnOffLoadingCircleClip");
            }

            loadingCircleClip.SetActive(false);
        }

        // Handling the quit request
        public void Quit()
        {
            if (StaticSet.IS_LOG_GAMESTART)
            {
                Debug.Log("APPLICATION QUIT");
            }
            // Saves start data before quitting; the save does nothing until Force_Start has
            // completed.
            gameStartDataSetter.SaveGameStartData();

            Application.Quit();
        }

        /// <summary>
        /// Read only by the log line below.
        /// </summary>
        bool OnApplicationFocus_isFirstFocus = false;
        void OnApplicationFocus(bool focusStatus)
        {
            if (StaticSet.IS_LOG_GAMESTART) Debug.Log("focusStatus /" + focusStatus);

            if (StaticSet.IS_LOG_HEART_FOCUS) Debug.Log("focusStatus /" + focusStatus + " / OnApplicationFocus_isFirstFocus /" + OnApplicationFocus_isFirstFocus);

            // On regaining focus, pet and heart timers catch up on time spent away from their
            // stored timestamps, and the gate key state is checked again.
            if (focusStatus == true)
            {
                CheckPetFreeTime();
                CheckHeartTime();

                if (Core.sceneManager.worldMap != null)
                {
                    Core.sceneManager.worldMap.CheckStageGateKeyCheck();
                }

                // The flag is cleared before the WorldMap reload, so the reload happens once per
                // setting.
                if (GameStartDatas.isRate == true)
                {
                    GameStartDatas.isRate = false;

                    Core.sceneManager.LoadScene(SceneManager.SceneType.WorldMap);
                }
            }
            else
            {
                // Losing focus saves the key timer and gate state.
                gameStartDataSetter.SaveGameStartData();
                if (StaticSet.IS_LOG_GAMESTART) Debug.Log("focusStatus /" + focusStatus);
            }
        }
    }
}
