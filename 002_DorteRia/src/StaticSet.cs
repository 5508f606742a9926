/*
 * Holds game-wide settings as static members. The log switches all start off. The sound flags are
 * read from Preference_Manager when the class is first initialized. The rest are limits on levels,
 * stages and upgrades, plus default key counts kept as strings. Members that are not const, such
 * as MAX_LEVEL, can be reassigned at run time.
 */
using UnityEngine;

/// <summary>The game's fixed settings, log switches and a few shared flags.</summary>
public static class StaticSet
{
    public static bool IS_LOG = false;
    public static bool IS_LOG_CM = false;
    public static bool IS_LOG_DATA_FOCUS = false;
    public static bool IS_LOG_FB = false;
    public static bool IS_LOG_GAMESTART = false;
    public static bool IS_LOG_GATE_FOCUS = false;
    public static bool IS_LOG_HEART_FOCUS = false;
    public static bool IS_LOG_INGAME = false;
    public static bool IS_LOG_MESSAGE_CENTER = false;
    public static bool IS_LOG_NETWORK = false;
    public static bool IS_LOG_NETWORK_MINOR = false;
    public static bool IS_LOG_PACKAGE = false;
    public static bool IS_LOG_PET = false;
    public static bool IS_LOG_POPUP = false;
    /// <summary>
    /// Gates the Response logging of the protocol classes, such as Protocol_opengraph.
    /// </summary>
    public static bool IS_LOG_PROTOCOL = false;
    public static bool IS_LOG_STUCK = false;
    public static bool IS_LOG_TEMP = false;
    public static bool IS_LOG_TITLE = false;
    public static bool IS_LOG_UPDATE = false;
    public static bool IS_LOG_WORKING = false;
    public static bool IS_LOG_WORLDMAP = false;
    public static bool IS_LOG_WORLDMAP_MINOR = false;

    /// <summary>True until the title screen has run once.</summary>
    public static bool isFirstStart = true;

    /// <summary>
    /// Read once, at static initialization; a later preference change is seen here only if code
    /// assigns these fields.
    /// </summary>
    public static bool IS_EFFECT_SOUND = Preference_Manager.GetEffectSound();
    public static bool IS_MUSIC_SOUND = Preference_Manager.GetBGMSound();
    public static bool IS_RANKING_LOADING = false;
    public static bool IS_MESSAGE_LOADING = false;

    /// <summary>The app's version: digits and dots only.</summary>
    public static string AppVer = "1.0.0";

    /// <summary>Seconds it takes to earn one heart.</summary>
    public const int MAX_HEART_PROCESS_TIME = 1800;

    /// <summary>
    /// WorldMapManager clamps the level it places the hero at into 1..MAX_LEVEL; for example, a
    /// saved level of 120 shows at 100.
    /// </summary>
    public static int MAX_LEVEL = 100;
    public static int MAX_STAGE = 10;
    public const int MAX_UPGRADE = 3;

    /// <summary>
    /// Strings, like the zone's key_cnt and open_key_cnt, which UnlockStage parses with int.Parse
    /// before comparing.
    /// </summary>
    public const string DEFAULT_OPEN_KEY_COUNT = "3";
    public const string DEFAULT_KEY_COUNT = "0";
    public const string DEFAULT_STAGE_UNLOCK = "0";

    public const int AUTO_UPGRADE_MAX_STAGE = 50;
    public const int AUTO_UPGRADE_ROUND_CYCLE = 10;
    public const int AUTO_UPGRADE_MAX_STAGE_WORLDMAP = 40;
    public const int AUTO_UPGRADE_ROUND_CYCLE_WORLDMAP = 37;

    public const float PET_BUTTON_SENSITIVITY = 0.15f;
    public const float PET_SCROLL_SENSITIVITY = 0.05f;

    /// <summary>
    /// An ES2 key: after a new clear, WorldMapManager shows the RateMe popup for as long as nothing
    /// is stored under it.
    /// </summary>
    public const string WAS_RATE = "WAS_RATE";

    /// <summary>The platform name the server is told ("device").</summary>
    public static string GetPlatformString()
    {
        // An iPhone player reports "ios" whatever BuildSet says. Every other platform reports
        // "amazon" or "android" by build type.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            return "ios";
        return BuildSet.CurrentPlatformType == BuildSet.PlatformType.amazon ? "amazon" : "android";
    }
}
