/*
 * Static state shared across scenes: timers, flags and caches that GameStart, GameStartDataSetter
 * and other scene code read and write. It derives from MonoBehaviour, but every member here is
 * static, so values live for the process and are not saved by this class.
 */
using UnityEngine;
using System.Collections.Generic;
using DorteRia.LocalData;

public class GameStartDatas : MonoBehaviour
{
    /// <summary>
    /// Seconds until the next gate key, counted down once per second by the GameStart coroutine.
    /// </summary>
    public static int key_process_time;     // calculated local + server
    /// <summary>
    /// Loaded from and saved to the headmost stage's zone entry; the gate check runs only while it
    /// is "0".
    /// </summary>
    public static string stage_unlock;     // calculated local + server
    public static GameObject playerImgObject;
    public static bool isFirstLoading;  // representing isFirst loading in world map
    public static bool isReservedFirstLoadingEnd;
    /// <summary>
    /// Gates SaveGameStartData; set true at the end of GameStart.Force_Start.
    /// </summary>
    public static bool isStartingCompleted = false;
    public static bool needLifePopupAfterFail = false;
    public static bool needEventPopup;
    public static bool isReloading;
    public static int readyToPlayLevel = 0;
    public static int continuingFailedCount;
    public static UserType userType;
    /// <summary>
    /// A separate enum from the UserType held by userType; User is another name for TYPE_A.
    /// </summary>
    public enum USER_TYPE { TYPE_A, TYPE_B, User = TYPE_A }
    public static bool isPlayerPictureMoving = false;
    /// <summary>
    /// Recomputed every second by the GameStart coroutine from hearts and scene.
    /// </summary>
    public static bool is_heart_counting = true;
    public static JSON_MAPPOSITION_ROOT JSONMapPositionData = null;
    public static JSON_VERSION_ROOT JSONVersionData = null;
    public static Dictionary<string, GameObject> friendsDic = new Dictionary<string, GameObject>();
    public static Dictionary<string, GameObject> friendsDicForPlacement = new Dictionary<string, GameObject>();
    public static Dictionary<string, GameObject> pictureDicForMessageCenter = new Dictionary<string, GameObject>();
    public static Dictionary<string, Picture_Root> PicturesDic = new Dictionary<string, Picture_Root>();
    public static WorldMapState currentWorldMapState = WorldMapState.IDLE;
    public static SceneState currentSceneState = SceneState.STATE_LOGO;
    public static bool isRate = false;
    public static bool needTokenEffectAfterIdle = false;
    public static bool isPopupDelayed = false;
    public static bool isPetTutorialShowing = false;
    public static bool isEffecting = false;
    public static bool isPetTutorialDisconnected = false;

    public static void SetUserType()
    {
        // Random.Range with ints excludes the upper bound, so the result is 0 or 1 with even odds
        // and both branches cover it.
        int userType = UnityEngine.Random.Range(0, 2);

        if (userType == 0)
        {
            GameStartDatas.userType = UserType.USER_TYPE_A;
        }
        else if (userType == 1)
        {
            GameStartDatas.userType = UserType.USER_TYPE_B;
        }
    }
}
