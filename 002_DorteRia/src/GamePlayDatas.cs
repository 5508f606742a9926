/*
 * Holds game-wide settings and play state in static fields, so every script that reads or writes
 * them shares one copy for the whole run. Nothing here resets these values, so they carry over
 * between levels unless other code clears them.
 */
using UnityEngine;

public class GamePlayDatas
{
    public static JSON_GAMEINFO_ROOT JSONGameRootData;
    /// <summary>
    /// Declared but not allocated here, so it stays null until other code assigns it.
    /// </summary>
    public static Bubble[,] Bubble_Tile;        

    public static float Touch_Middle = -3.2f;
    public static float Bubble_Speed = 15f;    

    public static readonly int MaxWidth = 12;
    /// <summary>
    /// Unlike MaxWidth, this is not readonly, so other code can change it at runtime.
    /// </summary>
    public static int MaxHeight = 200;
    public static readonly int ViewBubbleCount = 9;

    /// <summary>
    /// State codes compared against CURRENT_STATE. The value 3 is not given to any state, so the
    /// codes are not contiguous.
    /// </summary>
    public static readonly int STATE_READY = 0;
    public static readonly int STATE_SHOOT = 1; 
    public static readonly int STATE_CHANGING = 2;    
    public static readonly int STATE_SUCCESS = 4;
    public static readonly int STATE_FAILED = 5;
    public static readonly int STATE_SCROLLING = 6;
    public static readonly int STATE_HAMMER = 7;
    public static readonly int STATE_START = 8;
    public static readonly int STATE_BOSSATTACK = 9;
    public static readonly int STATE_TUTORIAL = 10;
    public static readonly int STATE_STARTSCROLLING = 11;
    public static readonly int STATE_TORNADO = 12;


    /// <summary>
    /// Mode codes start at 1. GameMode defaults to 0, which matches none of them until it is
    /// assigned.
    /// </summary>
    public static readonly int GameMode_Collect = 1;
    public static readonly int GameMode_Plug = 2;
    public static readonly int GameMode_Endless = 3;
    public static readonly int GameMode_Boss = 4;
    public static readonly int GameMode_HoneyChip = 5;

    public static int GreenBubbleCount = 0;
    public static int PurpleBubbleCount = 0;
    public static int RedBubbleCount = 0;
    public static int YellowBubbleCount = 0;
    public static bool isFirstPlay = true;
    public static int GameMode;

    /// <summary>
    /// Defaults to 0, which equals STATE_READY.
    /// </summary>
    public static int CURRENT_STATE;
    public static int DestroyBubble_Count = 0;
    public static int currentPlayLevel = 0;
    public static int beforePlayLevel = 0;
    public static bool isRetrying = false;
    public static bool isCollisioning = false;
    public static bool isInsectBug_Moving = false;
    public static bool willRetryInStuck = false;
    public static bool isAfterStuck = false;
    public static bool isBuying = false;    
    public static bool isOscarTutorial = false;
    public static INGAME_POPUP_STATE currentIngamePopupState = INGAME_POPUP_STATE.NONE;

    public static JSON_Exchange_Honey_Root JSONExcangeHoneyRootData;
}
