/*
 * Binds the gameplay UI panels to the 2D camera and handles the item buttons and the restart
 * button. Force_Start must run before the item methods, because it resolves the shoot manager and
 * attaches the top, bottom and option anchors to the camera. UseFireBallItem rewrites the
 * shooter's ready bubble, and TestResetBtn reloads the GamePlay scene asynchronously.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using PathologicalGames;

public class GamePlay_UIManager : MonoBehaviour {

    //GamePlay_UIManager는 UI정렬도 겸임

    public GamePlay_ShootManager gamePlay_ShootManager;

    public tk2dCameraAnchor Top_UI;
    public tk2dCameraAnchor Bottom_UI;
    public tk2dCameraAnchor Option;
    public Camera Main_Camera;

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Looks up the shoot manager by object name only when none is assigned in the Inspector, but
    /// always rebinds the camera. The top panel gets a vertical pixel offset from
    /// iPhoneXUIPositionSetter.
    /// </summary>
    public void Force_Start()
    {
        if (gamePlay_ShootManager == null)
        {
            gamePlay_ShootManager = GameObject.Find("GamePlay_ShootManager").GetComponent<GamePlay_ShootManager>();            
        }

        Main_Camera = GameObject.Find("MainCamera2d").GetComponent<Camera>();
        Top_UI.AnchorCamera = Main_Camera;
        Bottom_UI.AnchorCamera = Main_Camera;
        Option.AnchorCamera = Main_Camera;

        float iPhoneMargin = iPhoneXUIPositionSetter.iPhoneXMargin(true);//X위치 이동값
        Top_UI.GetComponent<tk2dCameraAnchor>().AnchorOffsetPixels = new Vector2(0, 0 + iPhoneMargin);

    }


    public void UseFireBallItem()
    {
        // Changes only the bubble waiting in the shooter, then refreshes its image for the new
        // type.
        gamePlay_ShootManager.mReadyBubble.CurrentBubbleType = Define_GamePlay.BubbleType.FireBall;
        gamePlay_ShootManager.mReadyBubble.SetBubbleImg();
    }

    public void UseObstacleItem()
    {

    }

    public void UseGuideLineItem()
    {

    }

    public void TestResetBtn()
    {
        MoveToScene("GamePlay");
    }
    #region CoroutineScenes

    public void MoveToScene(string sceneName)
    {
        // Because the coroutine is started by its string name, it can also be stopped by that
        // name.
        StartCoroutine("LoadMyScene", sceneName);
    }

    IEnumerator LoadMyScene(string name)
    {
        Debug.Log("Test");
        AsyncOperation async = Application.LoadLevelAsync(name);
        yield return async;
    }
    #endregion CoroutineScenes
}
