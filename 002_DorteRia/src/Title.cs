/*
 * Drives the title screen: Force_Start stops every other music track and plays the title music.
 * Only on the first launch, it also locates scene objects and initializes popups, orientation,
 * labels, network status and the social SDK. It then sets the connect button from the current
 * login state and starts DoLogoOff_Coroutine. That coroutine clears the first-launch flag, sends
 * the version request on first launch, moves the scene state from logo to title, applies the title
 * orientation and bounces the logo. Update turns the back key into quit-popup handling, and the
 * SetConnectButton methods act only while the title scene is current.
 */
using Buggle2.GameStart;
using Holoville.HOTween;
using System.Collections;
using UnityEngine;

public class Title : MonoBehaviour
{
    /// <summary>
    /// Assigned only inside the first-launch block of Force_Start, yet DoLogoOff_Coroutine and
    /// DoJellyEffect read it on every call, so later calls on this instance rely on the value found
    /// the first time.
    /// </summary>
    private OrientationManager orientationManager;
    /// <summary>
    /// On first launch this and the logo field are overwritten by a hierarchy lookup, even when set
    /// in the Inspector; the logo is the target of the bounce animation.
    /// </summary>
    public GameObject titlePortrait;
    public GameObject img_logo_portrait;
    public FacebookManager facebookManager;
    public Btn_Connect btn_connect_portrait;
    public GameObject btn_play_portrait;
    /// <summary>
    /// These three anchors are never looked up, so they must be assigned in the Inspector;
    /// Force_Start points them at MainCamera2d on first launch.
    /// </summary>
    public tk2dCameraAnchor bottomLeft;
    public tk2dCameraAnchor bottomCenter;
    public tk2dCameraAnchor bottomRight;
    /// <summary>
    /// Optional labels: Force_Start fills each one only when it is assigned.
    /// </summary>
    public GameObject text_ver_portrait;
    public GameObject text_uid_portrait;
    public GameObject text_device_id_portrait;

    public void Force_Start()
    {
        AudioPlay_Manager.Force_Start();

        if (StaticSet.IS_LOG_TITLE)
        {
            Debug.Log("Title / Force_Start");
        }

        // Every other background track, fever tracks included, is stopped first so that none of
        // them overlaps the title music.
        AudioPlay_Manager.Lobby_BGM_Stop();
        AudioPlay_Manager.InGame_BGM_Stop();
        AudioPlay_Manager.InGame_Fever1_BGM_Stop();
        AudioPlay_Manager.InGame_Fever1_Eff_BGM_Stop();
        AudioPlay_Manager.InGame_Fever2_BGM_Stop();
        AudioPlay_Manager.InGame_Fever2_Eff_BGM_Stop();

        AudioPlay_Manager.Title_BGM_Play();

        // This block runs once per launch: StartCoroutine runs DoLogoOff_Coroutine's body up to
        // its first yield immediately, so isFirstStart is already false before Force_Start
        // returns.
        if (StaticSet.isFirstStart)
        {

            Core.popupManager.Force_Start();

            // The managers are looked up by object name only when they were not wired in the
            // Inspector.
            if (orientationManager == null)
            {
                orientationManager = GameObject.Find("OrientationManager").GetComponent<OrientationManager>();
            }
            orientationManager.Force_Start_Title();

            if (facebookManager == null)
            {
                facebookManager = GameObject.Find("FacebookManager").GetComponent<FacebookManager>();
            }

            // The scene stays in STATE_LOGO until DoLogoOff_Coroutine switches it to STATE_TITLE.
            GameStartDatas.currentSceneState = SceneState.STATE_LOGO;

            // Fixed hierarchy path: if a child is renamed, FindChild returns null and the
            // following gameObject access throws.
            titlePortrait = GameObject.Find("Title").transform.FindChild("Title_Portrait").gameObject;

            img_logo_portrait = titlePortrait.transform.FindChild("Object_02").FindChild("Img_Logo").gameObject;

            if (btn_connect_portrait == null)
            {
                btn_connect_portrait = titlePortrait.transform.FindChild("Object_03").FindChild("Btn_Connect").GetComponent<Btn_Connect>();
            }
            btn_connect_portrait.Force_Start();

            if (btn_play_portrait == null)
            {
                btn_play_portrait = titlePortrait.transform.FindChild("Object_03").FindChild("Btn_Play").gameObject;
            }

            var cameraObj = GameObject.Find("MainCamera2d").GetComponent<Camera>();
            bottomLeft.AnchorCamera = cameraObj;
            bottomRight.AnchorCamera = cameraObj;
            bottomCenter.AnchorCamera = cameraObj;

            if (text_ver_portrait != null)
            {
                text_ver_portrait.GetComponent<tk2dTextMesh>().text = "ver. " + StaticSet.AppVer;
            }
            if (text_device_id_portrait != null)
            {
                text_device_id_portrait.GetComponent<tk2dTextMesh>().text = GameUtilsForWorldMap.GetDeviceIDString();
            }
            if (text_uid_portrait != null)
            {
                text_uid_portrait.GetComponent<tk2dTextMesh>().text = GameUtilsForWorldMap.GetUIDString();
            }

            // Btn_CrossPromotion later shows itself only when mIRVManager reports NetVerified.
            Buggle2.GameStart.GameStart.Instance().mIRVManager.CheckCurrentNetStatus();

            // Initialization goes through the manager owned by GameStart, not through the
            // facebookManager field found above.
            Buggle2.GameStart.GameStart.Instance().mFacebookManager.SetIsCallInit();
            Buggle2.GameStart.GameStart.Instance().mFacebookManager.CallFBInit();

            if (StaticSet.IS_LOG_TITLE)
            {
                Debug.Log("isLogin : " + facebookManager.IsLogin);
            }

            FacebookAppEventManager.AppEvent_FirstLogin(1, "첫 시작");

        }

        // Runs on every call, not just on first launch, so the connect button matches the SDK's
        // current login state whenever the title is shown.
        if (Facebook.Unity.FB.IsLoggedIn)
        {
            SetConnectButtonShowingLogout();
        }
        else
        {
            SetConnectButtonShowingConnect();
        }
        // The logo bounce comes 3 seconds later on first launch (1 s delay plus 2 s) and 2 seconds
        // later otherwise.
        StartCoroutine("DoLogoOff_Coroutine");

    }

    private void HideTitleBtns()
    {
        btn_connect_portrait.gameObject.SetActive(false);
        btn_play_portrait.gameObject.SetActive(false);
    }
    public void ShowTitleBtns()
    {
        btn_connect_portrait.gameObject.SetActive(true);
        btn_play_portrait.gameObject.SetActive(true);
    }

    /// <summary>
    /// Plays a 0.6 second squash-and-stretch once (0.1 + 0.05 + 0.1 + 0.15 + 0.2 s), with every
    /// step eased in and out. Scale goes 1, then 1.3, then 1.2 by 1.0, then 1.0 by 1.1, and back to
    /// 1. currentScale multiplies every target and stays 1.0 for portrait orientations. A null
    /// object is ignored.
    /// </summary>
    private void DoJellyEffect(GameObject obj)
    {
        if (obj != null)
        {
            float currentScale = 1.0f;
            ScreenOrientation orient;
            // In the macOS editor the orientation comes from currentOrientationForEditor instead
            // of the device value.
            if (Application.platform == RuntimePlatform.OSXEditor)
            {
                orient = orientationManager.currentOrientationForEditor;
            }
            else
            {
                orient = orientationManager.currentOrientation;
            }

            if (orient == ScreenOrientation.PortraitUpsideDown || orient == ScreenOrientation.Portrait)
            {
                currentScale = 1.0f;
            }

            Sequence mySequence = new Sequence(new SequenceParms()
                                        .Loops(1, LoopType.Restart)
                                    );
            mySequence.Append(HOTween.To(obj.transform, 0.1f, new TweenParms().Prop("localScale", new Vector3(1.0f * currentScale, 1.0f * currentScale, 1.0f)).Ease(EaseType.EaseInOutQuad)));
            mySequence.Append(HOTween.To(obj.transform, 0.05f, new TweenParms().Prop("localScale", new Vector3(1.3f * currentScale, 1.3f * currentScale, 1.0f)).Ease(EaseType.EaseInOutQuad)));
            mySequence.Append(HOTween.To(obj.transform, 0.1f, new TweenParms().Prop("localScale", new Vector3(1.2f * currentScale, 1f * currentScale, 1.0f)).Ease(EaseType.EaseInOutQuad)));
            mySequence.Append(HOTween.To(obj.transform, 0.15f, new TweenParms().Prop("localScale", new Vector3(1f * currentScale, 1.1f * currentScale, 1.0f)).Ease(EaseType.EaseInOutQuad)));
            mySequence.Append(HOTween.To(obj.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(1f * currentScale, 1f * currentScale, 1.0f)).Ease(EaseType.EaseInOutQuad)));
            mySequence.Play();
        }
    }

    IEnumerator DoLogoOff_Coroutine()
    {

        // The flag is cleared before the first yield, so a second Force_Start made while this
        // coroutine waits skips the first-launch block.
        if (StaticSet.isFirstStart)
        {
            StaticSet.isFirstStart = false;

            float delayTime = 1f;
            yield return new WaitForSeconds(delayTime);
            // The version request is sent once per launch, one second after the title first
            // appears.
            Protocol_m_json_version.Instance().Request();
        }
        GameStartDatas.currentSceneState = SceneState.STATE_TITLE;
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            orientationManager.SetOrientationForTitle(orientationManager.currentOrientationForEditor);
        }
        else
        {
            orientationManager.SetOrientationForTitle(orientationManager.currentOrientation);
        }

        // The logo bounces two seconds after the title orientation is applied.
        yield return new WaitForSeconds(2f);

        DoJellyEffect (img_logo_portrait);
    }

    /// <summary>
    /// The three connect-button setters do nothing unless the SceneManager found by name reports
    /// the Title scene, so calls made in other scenes leave the button untouched.
    /// </summary>
    public void SetConnectButtonShowingConnect()
    {
        if ((GameObject.Find("SceneManager").GetComponent<SceneManager>().currentSceneType == SceneManager.SceneType.Title))
        {
            if (StaticSet.IS_LOG_TITLE)
            {
                Debug.Log("SetConnectButtonShowingConnect");
            }
            btn_connect_portrait.SetButtonShowingConnect();
        }
    }

    public void SetConnectButtonShowingLogout()
    {
        if ((GameObject.Find("SceneManager").GetComponent<SceneManager>().currentSceneType == SceneManager.SceneType.Title))
        {
            if (StaticSet.IS_LOG_TITLE)
            {
                Debug.Log("SetConnectButtonShowingLogout");
            }
            btn_connect_portrait.SetButtonShowingLogout();
        }
    }

    public void SetConnectButtonHide()
    {
        if ((GameObject.Find("SceneManager").GetComponent<SceneManager>().currentSceneType == SceneManager.SceneType.Title))
        {
            if (StaticSet.IS_LOG_TITLE)
            {
                Debug.Log("SetConnectButtonShowingLogout");
            }
            btn_connect_portrait.SetButtonHide();
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The back key is handled only on the title scene, and never while the loading scene
            // is active.
            if (!Core.sceneManager.IsLoadingSceneActive() && Core.sceneManager.currentSceneType == SceneManager.SceneType.Title)
            {
                // With no popup open, back opens the quit popup with its exit text. A forced
                // update popup swallows the key, so it cannot be dismissed. Any other popup is
                // closed.
                if (Core.popupManager.currentPopupType == PopupManager.PopupType.None)
                {
                    AudioPlay_Manager.Lobby_Play_ShowPopup();
                    Core.popupManager.TurnOn(PopupManager.PopupType.Quit);
                    Core.popupManager.quitPopup.GetComponent<Popup_Quit>().SetQuitTextForExit();

                }
                else if (Core.popupManager.currentPopupType == PopupManager.PopupType.Update && Core.popupManager.updatePopup.GetComponent<Popup_Update>().isForceUpdate)
                {
                    Debug.Log("!!!");
                    return;
                }
                else
                {
                    Core.popupManager.TurnOffAll();
                }

            }
        }

    }
    /// <summary>
    /// Btn_Play: the player leaves the title for the world map.
    /// </summary>
    private void OnClickPlay()
    {
        Core.sceneManager.LoadScene(SceneManager.SceneType.WorldMap);
    }

    /// <summary>
    /// Opens the help page in the external browser.
    /// </summary>
    public void OnClickHelp()
    {
        Application.OpenURL("https://help.example/hc/en-us/categories/204626287-Buggle-2");
    }
}
