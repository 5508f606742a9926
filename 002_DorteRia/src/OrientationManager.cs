/*
 * Keeps the 2D and 3D cameras, title screen and popups set up for a portrait layout as scenes
 * change. Update polls Screen.orientation each frame in the title and gameplay states and fixes
 * the 2D camera's native resolution at 640x960. When the orientation changes, it stores the new
 * value in currentOrientation and passes it to the title or gameplay setup. The Force_Start
 * methods look up scene objects by name and must run before the methods that use those cached
 * references.
 */
using UnityEngine;

//iPhone orientation attribute won't affect on unity editor.
//In this case you should setting orientation by manually.
public class OrientationManager : MonoBehaviour {

    GamePlay_Main gamePlay_Main;
    //for editor
    readonly Vector3 SCREEN_ON_POS = Vector3.zero;
    readonly Vector3 SCREEN_OFF_POS = new Vector3(-1000, -1000, -1000);
    public ScreenOrientation setScreenOrientationForEditor;
    public ScreenOrientation currentOrientationForEditor;

    public ScreenOrientation currentOrientation;
    public tk2dCamera camera2D;
    public Transform camera3DRoot;
    public Transform camera3D;
    public GameObject titlePortrait;
    public PopupManager popupManger;
	
    public void Force_Start()
    {
        // Both objects must be active in the scene under exactly these names, because Find only
        // searches active objects and the result is dereferenced at once.
        camera3DRoot = GameObject.Find("3DCamera_Root").transform;
        camera3D = GameObject.Find("3DCamera").transform;
    }
    public void Force_Start_2()
    {
        popupManger = GameObject.Find("PopupManager").GetComponent<PopupManager>();
    }
    public void Force_Start_Title()
    {
        titlePortrait = GameObject.Find("Title").transform.FindChild("Title_Portrait").gameObject;
        popupManger = GameObject.Find("PopupManager").GetComponent<PopupManager>();

        // Sets both editor orientation fields to Portrait, so in the editor
        // SetOrientationForPopups reads Portrait until something else changes them.
        currentOrientationForEditor = setScreenOrientationForEditor = ScreenOrientation.Portrait;
    }
    public void SetOrientationForTitle(ScreenOrientation orientation)
    {
        // The null check lets this run before Force_Start_Title has found the title object. The
        // orientation argument does not change what is shown.
        if (titlePortrait != null)
        {
            titlePortrait.SetActive(true);
        }
    }
    public void SetOrientationForPopups()
    {
        if (popupManger == null)
            return;

        // In the editor the value comes from the editor field; on a device it is the value Update
        // last read. Here it is used only in the log line.
        ScreenOrientation orientation = currentOrientationForEditor;
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            orientation = currentOrientationForEditor;
        }
        else
        {
            orientation = currentOrientation;
        }
        if(StaticSet.IS_LOG_GAMESTART)
            Debug.Log(" orientation : " + orientation);

        // Always applies the portrait ratio, whatever orientation was read, and places the
        // level-start popup at a fixed local height of 1.2.
        popupManger.popupRatio = popupManger.portraitPopupRatio;

        if (popupManger.levelStartPopup != null)
            popupManger.levelStartPopup.transform.localPosition = new Vector3(0, 1.2f, 0);

        if (popupManger.rankboxPopup_Scrollable != null)
        {
            // Either rank box type collapses to the horizontal scrollable one. If logged in to
            // Facebook, it is shown and filled with the ranking. Otherwise the ranking-loading
            // flag is cleared and a single-user image is shown. It is then anchored lower center,
            // 90 pixels up, and the vertical one is hidden below.
            if (popupManger.currentPopupType == PopupManager.PopupType.Rankbox_Scrollable || popupManger.currentPopupType == PopupManager.PopupType.Rankbox_Scrollable_Vertical)
            {
                popupManger.currentPopupType = PopupManager.PopupType.Rankbox_Scrollable;

                popupManger.rankboxPopup_Scrollable.SetActive(true);
                if(Facebook.Unity.FB.IsLoggedIn)
                    popupManger.rankboxPopup_Scrollable.GetComponent<Popup_Rankbox_Scrollable>().SetRankList();
                else
                {
                    StaticSet.IS_RANKING_LOADING = false;
                    popupManger.rankboxPopup_Scrollable.GetComponent<Popup_Rankbox_Scrollable>().SetSingleUserImage();
                }

                popupManger.rankboxPopup_Scrollable.GetComponent<tk2dCameraAnchor>().AnchorPoint = tk2dBaseSprite.Anchor.LowerCenter;
                popupManger.rankboxPopup_Scrollable.GetComponent<tk2dCameraAnchor>().AnchorOffsetPixels = new Vector2(0, 90);
            }
        }
        if (popupManger.rankboxPopup_Scrollable_Vertical != null)
        {
            popupManger.rankboxPopup_Scrollable_Vertical.SetActive(false);
        }

        if(StaticSet.IS_LOG_GAMESTART)
        {
            Debug.Log("popupManger.portraitPopupRatio : " + popupManger.portraitPopupRatio);
            Debug.Log("popupManger.landscapePopupRatio : " + popupManger.landscapePopupRatio);
            Debug.Log("popupManger.popupRatio : " + popupManger.popupRatio);
        }
    }
    public void SetOrientationForWorldMap(ScreenOrientation orientation)
    {
        // The world map uses zoom 1, a 640x960 native resolution and a 3D camera depth of z -9.3,
        // while gameplay uses -6.5.
        camera2D.ZoomFactor = 1f;
        camera2D.nativeResolutionHeight = 960;
        camera2D.nativeResolutionWidth = 640;
        if (camera3D != null)
        {
            camera3D.transform.localPosition = new Vector3(camera3D.transform.localPosition.x, camera3D.transform.localPosition.y, -9.3f);
        }
    }

    void Update()
    {
        #region TITLE
        if (GameStartDatas.currentSceneState == SceneState.STATE_TITLE)
        {
            camera2D.nativeResolutionHeight = 960;
            camera2D.nativeResolutionWidth = 640;
            // Comparing against the stored value runs the title or gameplay setup once per change
            // rather than every frame. Resolution and the gameplay camera depth are still
            // reapplied every frame.
            if (currentOrientation != Screen.orientation)
            {
                currentOrientation = Screen.orientation;
                SetOrientationForTitle(currentOrientation);
            }
        }
        #endregion
        #region GAMEPLAY
        else if (GameStartDatas.currentSceneState == SceneState.STATE_GAME_PLAY)
        {
            camera2D.nativeResolutionHeight = 960;
            camera2D.nativeResolutionWidth = 640;
            if (camera3D != null)
            {
                camera3D.transform.localPosition = new Vector3(camera3D.transform.localPosition.x, camera3D.transform.localPosition.y, -6.5f);
            }

            if (currentOrientation != Screen.orientation)
            {
                currentOrientation = Screen.orientation;
                // GamePlay_Main is looked up on the first orientation change during gameplay and
                // cached for later ones, so a "GamePlay" object must exist by then.
                if (gamePlay_Main == null)
                {
                    gamePlay_Main = GameObject.Find("GamePlay").GetComponent<GamePlay_Main>();
                }
                gamePlay_Main.SetUI_Orientation(currentOrientation);
            }
        }
        #endregion
    }
}
