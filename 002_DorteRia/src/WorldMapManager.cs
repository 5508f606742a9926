/*
 * The world map scene, reached as Core.sceneManager.worldMap. Force_Start runs each time the map is
 * loaded: it sets the scene state, starts the popups, orientation and touch helpers, builds the
 * stages around the player's level, fills the top bar and buttons, and then acts on what the
 * screen before it asked for (GameStartDatas.currentWorldMapState and the flags beside it). The
 * first entry from the title signs in with the game server when the network is verified; the game
 * info reply loads the map again, and the start-up popups are queued then.
 */
using Buggle2.GameStart;
using DorteRia.LocalData;
using Facebook.Unity;
using Holoville.HOTween;
using UnityEngine;

public class WorldMapManager : MonoBehaviour
{
    public BtnsSetter btnsSetter;
    public TextPrinterForWorldMap textPrinterForWorldMap;
    public GameObject topBar;
    public WorldMapEffectManager worldMapEffectManager;
    public WorldMapSetter worldMapSetter;
    public Camera3DScroller camera3DScroller;
    public GameUtilsForWorldMap gameUtilsForWorldMap;
    /// <summary>The player's picture that stands on the level ball being played.</summary>
    public GameObject heroPicture;
    /// <summary>The count of unread messages on Btn_Message, hidden at 0.</summary>
    public tk2dTextMesh messageBadge;

    public void Force_Start()
    {
        GameStartDatas.currentSceneState = SceneState.STATE_WORLD_MAP;
        GameStartDatas.isPlayerPictureMoving = false;
        Core.popupManager.Force_Start();
        Core.orientationManager.Force_Start();
        Core.orientationManager.Force_Start_2();
        Core.orientationManager.SetOrientationForWorldMap(Screen.orientation);
        gameUtilsForWorldMap.Force_Start();
        GameUtilsForWorldMap.SetMaxLevelAndStage();
        GameUtilsForWorldMap.AuthenticatePetUseIndex();
        worldMapSetter.stageList.Clear();
        CheckStageGateKeyCheck();

        USER_INFO user = LocalDataManager.Load_USER_INFO();
        int level = Mathf.Clamp(GamePlayDatas.currentPlayLevel > 0 ? GamePlayDatas.currentPlayLevel : user.gid, 1, StaticSet.MAX_LEVEL);
        camera3DScroller.Force_Start();
        worldMapSetter.currentViewStage = GameUtilsForWorldMap.GetHeadmostStage(level);
        worldMapSetter.LoadStage();
        camera3DScroller.TeleportCamera3DOverLevelBallNum(level - 1);
        PlaceHeroPicture(level);

        btnsSetter.Force_Start();
        textPrinterForWorldMap.Reset();
        SetBadgeCount();
        AudioPlay_Manager.Lobby_BGM_Play();

        // The first entry signs in; the map is loaded again when the game info answers.
        bool firstEntry = !GameStartDatas.isReservedFirstLoadingEnd && !GameStartDatas.isFirstLoading;
        if (firstEntry)
        {
            GameStartDatas.needEventPopup = true;
            if (Core.IsNetVerified())
            {
                GameStartDatas.isFirstLoading = true;
                Core.sceneManager.ShowLoadingScene();
                Protocol_m_json_mobile_auth.Request(false, FB.IsLoggedIn);
                return;
            }
        }
        if (GameStartDatas.isFirstLoading)
        {
            return;
        }
        Core.sceneManager.HideLoadingScene();

        ActOnWorldMapState(level, user.gid);

        if (GameStartDatas.needTokenEffectAfterIdle)
        {
            GameStartDatas.needTokenEffectAfterIdle = false;
            worldMapEffectManager.CreateUIEffect(heroPicture.transform.position, WorldMapEffectManager.EffectType.EffectType_Token, 3, textPrinterForWorldMap.Reset);
        }
        if (GameStartDatas.needEventPopup)
        {
            GameStartDatas.needEventPopup = false;
            TurnOnStartUpPopups();
        }
    }

    /// <summary>The back key: with no popup open it asks whether to go back to the title, else it closes the popup.</summary>
    private void Update()
    {
        if (!Input.GetKeyDown(KeyCode.Escape) || Core.sceneManager.IsLoadingSceneActive())
        {
            return;
        }
        if (Core.popupManager.currentPopupType == PopupManager.PopupType.None)
        {
            AudioPlay_Manager.Lobby_Play_ShowPopup();
            Core.popupManager.TurnOn(PopupManager.PopupType.Quit);
            Core.popupManager.quitPopup.GetComponent<Popup_Quit>().SetQuitTextForMovingToTitle();
        }
        else
        {
            Core.popupManager.TurnOffAll();
        }
    }

    /// <summary>What the screen before the map asked for: a clear moves the hero on, a fail may open the life store.</summary>
    private void ActOnWorldMapState(int level, int gid)
    {
        WorldMapState state = GameStartDatas.currentWorldMapState;
        GameStartDatas.currentWorldMapState = WorldMapState.IDLE;
        switch (state)
        {
            case WorldMapState.STATE_NEW_STAGE_CLEAR:
                // After clears in a row, the bonus-item ad comes before the next level's start popup.
                MoveHeroPicture(LevelBallPosition(gid), () =>
                {
                    ADConditionManager.Instance.CheckADConditionAndShowPopup(EnumADType.AD_ForceShowUp);
                    OpenGameStartPopup(gid);
                });
                if (!ES2.Exists(StaticSet.WAS_RATE))
                {
                    Core.popupManager.TurnOn(PopupManager.PopupType.RateMe);
                }
                break;
            case WorldMapState.STATE_NEW_STAGE_CLEAR_FRONT_DOOR:
                Stage_X stage;
                if (worldMapSetter.stageList.TryGetValue(GameUtilsForWorldMap.GetHeadmostStageForKey(), out stage))
                {
                    MoveHeroPicture(stage.gate.transform.position, null);
                }
                break;
            case WorldMapState.STATE_GATE_OPENED:
                worldMapSetter.currentViewStage = GameUtilsForWorldMap.GetHeadmostStage(gid);
                worldMapSetter.LoadStage();
                MoveHeroPicture(LevelBallPosition(gid), () => OpenGameStartPopup(gid));
                break;
            case WorldMapState.STATE_STAGE_FAILED:
                if (GameStartDatas.needLifePopupAfterFail)
                {
                    GameStartDatas.needLifePopupAfterFail = false;
                    Core.popupManager.TurnOn(PopupManager.PopupType.LifeStore);
                }
                break;
        }
    }

    /// <summary>The start-up popups, one after another as each is closed; the pet tutorial follows them.</summary>
    private void TurnOnStartUpPopups()
    {
        Core.popupManager.InitEventPopups();
        USER_DAILY_REWARD dailyReward = LocalDataManager.Load_USER_DAILY_REWARD();
        if (dailyReward.r_get == "0")
        {
            Core.popupManager.AddToEventPopups(PopupManager.PopupType.DailyBonus);
        }
        if (NoticeManager.instance.NoticeItemList != null && NoticeManager.instance.NoticeItemList.Count > 0)
        {
            Core.popupManager.AddToEventPopups(PopupManager.PopupType.NoticeWindow);
        }
        if (DorteRia.Data.c_data.isWelcomeBack)
        {
            Core.popupManager.AddToEventPopups(PopupManager.PopupType.AD_WelcomeBack);
        }
        Core.popupManager.TurnOnEventPopup();
    }

    private void OpenGameStartPopup(int level)
    {
        if (Core.popupManager.currentPopupType != PopupManager.PopupType.None)
        {
            GameStartDatas.isPopupDelayed = true;
            return;
        }
        Core.popupManager.TurnOnGameStartPopup(level);
        Protocol_m_json_game_rank.Request(level.ToString());
    }

    private Vector3 LevelBallPosition(int level)
    {
        Stage_X stage;
        if (worldMapSetter.stageList.TryGetValue(GameUtilsForWorldMap.GetHeadmostStage(level), out stage))
        {
            return stage.levelBalls[(level - 1) % 10].transform.position;
        }
        return heroPicture.transform.position;
    }

    /// <summary>The hero's move of the map as last loaded; a new load stops it.</summary>
    private Tweener heroMove;

    private void PlaceHeroPicture(int level)
    {
        if (heroMove != null)
        {
            heroMove.Kill();
            heroMove = null;
        }
        heroPicture.transform.position = LevelBallPosition(level);
        GameStartDatas.playerImgObject = heroPicture;
    }

    private void MoveHeroPicture(Vector3 target, System.Action onArrived)
    {
        GameStartDatas.isPlayerPictureMoving = true;
        heroMove = HOTween.To(heroPicture.transform, 1.0f, new TweenParms().Prop("position", target).Ease(EaseType.EaseInOutQuad).OnComplete(() =>
        {
            GameStartDatas.isPlayerPictureMoving = false;
            if (onArrived != null)
            {
                onArrived();
            }
        }));
    }

    /// <summary>
    /// Reads the zone of the headmost gate: its unlock state and the seconds to its next free key go
    /// to GameStartDatas, the stages are drawn again, and the result says whether the gate is open.
    /// </summary>
    public bool CheckStageGateKeyCheck()
    {
        USER_GAME_ZONE zones = LocalDataManager.Load_USER_GAME_ZONE();
        USER_GAME_ZONE_ITEM zone = HeadmostGateZone(zones);
        if (!GameUtilsForWorldMap.CheckIsOnGate() || zone == null)
        {
            // Off the gate the headmost zone keeps its own state (it is saved back into that zone).
            USER_GAME_ZONE_ITEM own = Zone(zones, GameUtilsForWorldMap.GetHeadmostStage());
            GameStartDatas.stage_unlock = own != null ? own.stage_unlock : "1";
            return true;
        }
        GameStartDatas.stage_unlock = zone.stage_unlock;
        if (!string.IsNullOrEmpty(zone.freekey_time))
        {
            GameStartDatas.key_process_time = int.Parse(zone.freekey_time);
        }
        if (gameObject.activeInHierarchy)
        {
            foreach (Stage_X stage in worldMapSetter.stageList.Values)
            {
                stage.Reset(stage.stageNum);
            }
        }
        return zone.stage_unlock == "1";
    }

    /// <summary>The saved zone of the gate the player is headed for, or null.</summary>
    private static USER_GAME_ZONE_ITEM HeadmostGateZone(USER_GAME_ZONE zones)
    {
        return Zone(zones, GameUtilsForWorldMap.GetHeadmostStageForKey());
    }

    /// <summary>The saved zone of a stage, or null.</summary>
    private static USER_GAME_ZONE_ITEM Zone(USER_GAME_ZONE zones, int stage)
    {
        USER_GAME_ZONE_ITEM zone;
        zones.USER_GAME_ZONE_Dic.TryGetValue(stage.ToString(), out zone);
        return zone;
    }

    /// <summary>Opens the headmost gate when its zone holds all its keys, and tells the server.</summary>
    public void UnlockStage()
    {
        USER_GAME_ZONE zones = LocalDataManager.Load_USER_GAME_ZONE();
        USER_GAME_ZONE_ITEM zone = HeadmostGateZone(zones);
        if (zone == null || int.Parse(zone.key_cnt) < int.Parse(zone.open_key_cnt))
        {
            return;
        }
        zone.stage_unlock = "1";
        LocalDataManager.Save_USER_GAME_ZONE(zones);
        Protocol_m_json_game_data.RequestWhenStageUnlock(GameUtilsForWorldMap.GetHeadmostStageForKey().ToString());
        GameStartDatas.stage_unlock = "1";
        LOCAL_INFO linfo = LocalDataManager.Load_LOCAL_INFO();
        linfo.isOnGate = false;
        LocalDataManager.Save_LOCAL_INFO(linfo, false);
        TurnOnDoorPopup();
    }

    /// <summary>The gate's popup: congratulations once the headmost gate is open, else the key popup.</summary>
    public void TurnOnDoorPopup()
    {
        USER_GAME_ZONE_ITEM zone = HeadmostGateZone(LocalDataManager.Load_USER_GAME_ZONE());
        Core.popupManager.TurnOffAll();
        if (zone != null && zone.stage_unlock == "1")
        {
            Core.popupManager.TurnOn(PopupManager.PopupType.Congratulations);
        }
        else
        {
            Core.popupManager.TurnOn(PopupManager.PopupType.Unlock);
        }
    }

    public void SetBadgeCount()
    {
        USER_INFO user = LocalDataManager.Load_USER_INFO();
        int count = string.IsNullOrEmpty(user.message) ? 0 : int.Parse(user.message);
        messageBadge.gameObject.SetActive(count > 0);
        messageBadge.text = count.ToString();
    }

    public void OnClickFacebookLoginForWorldMap()
    {
        if (!Core.IsNetVerified())
        {
            Core.popupManager.TurnOn(PopupManager.PopupType.ConnectLost);
            Core.popupManager.connectlostPopup.GetComponent<Popup_Connectlost>().SetPopup();
            return;
        }
        Core.popupManager.TurnOffAll();
        GameStart.Instance().mFacebookManager.CallFBLogin();
    }
}
