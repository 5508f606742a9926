/*
 * Runs the bubble cannon's two-slot queue: a ready bubble under ShootStartPos_Transform and a next
 * bubble under ShootReadyPos_Transform, both taken from the "PoolManager" pool. Force_Start resets
 * a level and picks a pet friend, then Init empties the queue and FirstReadyBubble fills it.
 * MoveToShootPoint slides the next bubble forward, and its tween completion calls ReadyBubble to
 * refill the back slot. MakeShootBubble draws colours from the per-colour weights in
 * GamePlayDatas, CheckRemainBubble_Change rewrites those weights to match the board, and
 * Changing_mChangebubble narrows the next bubble to colours still present. The isChanging flag and
 * the shared GamePlayDatas.CURRENT_STATE gate shooting and the Changing_Bubble_Down,
 * Changing_Bubble_Up, Change_Bubble swap, and in boss mode counted shots lead to a queen attack
 * that recolours board bubbles or adds obstacles to them.
 */
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// Game play_ shoot manager.
/// </summary>
public class GamePlay_ShootManager : MonoBehaviour
{
    /// <summary>
    /// The current state of the ready bubble.
    /// </summary>
    public Define_GamePlay.BubbleType CurrentReadyBubbleType = Define_GamePlay.BubbleType.None;

    /// <summary>
    /// The game play_ aim line.
    /// </summary>
    public GamePlay_AimLine gamePlay_AimLine;

    /// <summary>
    /// The game play_ bubble setter.
    /// </summary>
    public GamePlay_BubbleSetter gamePlay_BubbleSetter;

    /// <summary>
    /// The game play_ canon_ top.
    /// </summary>
    public GamePlay_Canon_Top gamePlay_Canon_Top;

    /// <summary>
    /// The game play_ effect manager.
    /// </summary>
    public GamePlay_EffectManager gamePlay_EffectManager;

    /// <summary>
    /// The game play_ destroy bubble.
    /// </summary>
    public GamePlay_DestroyBubble gamePlay_DestroyBubble;

    /// <summary>
    /// The game play_ item manager.
    /// </summary>
    public GamePlay_ItemManager gamePlay_ItemManager;

    /// <summary>
    /// The tutorial_ manager.
    /// </summary>
    public Tutorial_Manager tutorial_Manager;

    /// <summary>
    /// The andrew animation_ manager.
    /// </summary>
    public AndrewAnimation_Manager andrewAnimation_Manager;


    /// <summary>
    /// The queen animation_ manager.
    /// </summary>
    public QueenAnimation_Manager queenAnimation_Manager;

    /// <summary>
    /// The buggle friends_ kathy.
    /// </summary>
    [SerializeField]
    BuggleFriends_Kathy buggleFriends_Kathy;

    /// <summary>
    /// The buggle friends_ oscar.
    /// </summary>
	[SerializeField]
    BuggleFriends_Oscar buggleFriends_Oscar;

    /// <summary>
    /// The buggle friends_ sophia.
    /// </summary>
    [SerializeField]
    BuggleFriends_Sophia buggleFriends_Sophia;

    /// <summary>
    /// The current buggle friend.
    /// </summary>
    public BuggleFriendBase currentBuggleFriend;

    /// <summary>
    /// The basket_canon_top_ transform.
    /// </summary>
    public Transform Basket_canon_top_Transform;

    /// <summary>
    /// The shoot start_ position_ transform.
    /// </summary>
    public Transform ShootStartPos_Transform;

    /// <summary>
    /// The shoot ready_ position_ transform.
    /// </summary>
    public Transform ShootReadyPos_Transform;

    /// <summary>
    /// The rotation_ position.
    /// </summary>
    public Transform Rotation_Pos;

    /// <summary>
    /// The m ready bubble.
    /// </summary>
    public Bubble mReadyBubble;

    /// <summary>
    /// The m change bubble.
    /// </summary>
    public Bubble mChangeBubble;

    /// <summary>
    /// The before ready bubble.
    /// </summary>
    public Bubble beforeReadyBubble;

    /// <summary>
    /// The ball_ text mesh.
    /// </summary>
    public tk2dTextMesh Ball_Count_Text;

    /// <summary>
    /// The ball_ count text mesh for Kathy.
    /// </summary>
	public tk2dTextMesh Ball_Count_Kathy_Text;

    /// <summary>
    /// The is draw aim line.
    /// </summary>
    public bool isDrawAimLine = false;

    /// <summary>
    /// The is changing.
    /// </summary>
    public bool isChanging = false;

    /// <summary>
    /// The ball count.
    /// </summary>
    private int ballCount = 0;

    /// <summary>
    /// The ball count for Kathy.
    /// </summary>
	public int Ball_Count_Kathy = 0;


    /// <summary>
    /// Shots fired in boss mode since the last queen attack. BossMode_ShootCount adds one per shot
    /// and mirrors it on the queen gauge, Check_BossMode_ShootingCount starts an attack and zeroes
    /// it once it reaches 5, and Init also zeroes it.
    /// </summary>
    public int Shooting_Count = 0;

    /// <summary>
    /// The last color of the remain.
    /// </summary>
    public int LastRemainColor = 0;

    /// <summary>
    /// Before color.
    /// </summary>
    public int Before_Color = 0;

    /// <summary>
    /// The make same bubble count.
    /// </summary>
    public int MakeSameBubbleCount = 0;

    /// <summary>
    /// The ball speed.
    /// </summary>
    private float ballSpeed = 1.0f;

    /// <summary>
    /// The aim_ area.
    /// </summary>
    public float Aim_Area = 0.0f;

    /// <summary>
    /// The is remains bubble_ changing.
    /// </summary>
    public bool isRemainChange = false;

    /// <summary>
    /// The is buggle friends_ in game.
    /// </summary>
    public bool isBuggleFriend = false;

    /// <summary>
    /// The is pet animation.
    /// </summary>
    public bool isPetAnim = false;

    /// <summary>
    /// The is first make.
    /// </summary>
    public bool isFirstMake = true;

    /// <summary>
    /// The is dung beetle start.
    /// </summary>
    public bool isDungBeetle_Start = false;

    /// <summary>
    /// The buggle friends level.
    /// </summary>
    public int BuggleFriendLV = 0;

    /// <summary>
    /// The before friend combo.
    /// </summary>
    public int Before_FriendCombo = 0;

    /// <summary>
    /// The ready_ position.
    /// </summary>
    public Vector3 Ready_Pos = Vector3.zero;

    /// <summary>
    /// The change_ position.
    /// </summary>
    public Vector3 Change_Pos = Vector3.zero;

    /// <summary>
    /// Cleared by Init and read at the end of MoveToShootPoint_Complete, where a true value is
    /// cleared again and triggers SetFirstBuggleFriendsAnimation exactly once.
    /// </summary>
    public bool isFirstFireball = false;
    /// <summary>
    /// Set true by CheckRemainBubble_Change when a single plain colour is left on the board. While
    /// it is true, MakeShootBubble skips its same-colour streak limit. In this class only
    /// Force_Start sets it back to false.
    /// </summary>
    public bool isOnlyOneColor = false;

    #region Properties
    /// <summary>
    /// Main shot count, filled from the level JSON in Force_Start. Kathy's bonus shots live in
    /// Ball_Count_Kathy, and most checks in this class use the sum of the two.
    /// </summary>
    public int Ball_Count
    {
        get
        {
            return ballCount;
        }
        set
        {
            ballCount = value;
        }
    }
    #endregion
    /// <summary>
    /// Determines whether this pet enabled.
    /// </summary>
    /// <returns><c>true</c> if this pet enabled; otherwise, <c>false</c>.</returns>
	public bool IsThisPetEnabled(EnumPetType pet)
    {
        // No friend is set below level 15 or when the saved pet index is 0, so every pet type
        // compares false then.
        if( currentBuggleFriend == null )
        {
            return false;
        }

        return this.currentBuggleFriend.MyPetType == pet;
    }

    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake()
    {
        // Caps rendering at 60 frames per second for the whole application as soon as this
        // component wakes.
        Application.targetFrameRate = 60;
    }

    /// <summary>
    /// Init this instance.
    /// </summary>
    public void Init()
    {
        // Empties the queue. Each bubble is despawned only if the pool still counts it as spawned,
        // so a bubble already returned elsewhere is not despawned twice. The reference is dropped
        // in either case.
        CurrentReadyBubbleType = Define_GamePlay.BubbleType.None;

        if (mReadyBubble != null)
        {
            if (StaticSet.IS_LOG_INGAME)
            {
                Debug.Log("mReadyBubble = " + mReadyBubble.name);
            }


            if (PoolManager.Pools["PoolManager"].IsSpawned(mReadyBubble.transform))
            {
                PoolManager.Pools["PoolManager"].Despawn(mReadyBubble.transform);
            }
            mReadyBubble = null;
        }

        if (mChangeBubble != null)
        {
            if (PoolManager.Pools["PoolManager"].IsSpawned(mChangeBubble.transform))
            {
                PoolManager.Pools["PoolManager"].Despawn(mChangeBubble.transform);
            }
            mChangeBubble = null;
        }

        // Resetting isChanging unblocks Shoot_Bubble, MoveToShootPoint and Change_Bubble, which
        // all refuse to run while it is true. The counters stay at zero until Force_Start reads
        // the level's ball count.
        isDrawAimLine = false;
        isChanging = false;
        isFirstFireball = false;
        Ball_Count = 0;
		Ball_Count_Kathy = 0;
        Shooting_Count = 0;
    }

    /// <summary>
    /// Set up buddle friends.
    /// </summary>
    public void Set_BuggleFriends()
    {
        // Reads the saved pet index, where 0 means no pet was chosen. All three friends are hidden
        // first, so a level without a friend never shows one left active from an earlier level.
        int SelectPetType = DorteRia.LocalData.LocalDataManager.Load_LOCAL_PET_USE_INDEX();

        currentBuggleFriend = null;
        buggleFriends_Kathy.gameObject.SetActive(false);
        buggleFriends_Oscar.gameObject.SetActive(false);
        buggleFriends_Sophia.gameObject.SetActive(false);

        // Friends are available only from level 15 on. Below that level, or with no pet chosen,
        // isBuggleFriend stays false and currentBuggleFriend stays null.
        if( GamePlayDatas.currentPlayLevel < 15 ||  SelectPetType == 0 )
        {
            isBuggleFriend = false;
            return;
        }
        isBuggleFriend = true;

        DorteRia.LocalData.LOCAL_PET LocalPet = DorteRia.LocalData.LocalDataManager.Load_LOCAL_PET();

        // The saved pet dictionary is keyed by the index as a string, so index 2 looks up "2". A
        // missing key throws KeyNotFoundException, and a non-numeric p_lv makes int.Parse throw
        // FormatException.
        BuggleFriendLV = int.Parse(LocalPet.LOCAL_PET_Dic[SelectPetType.ToString()].p_lv);

        // Only Kathy, Oscar and Sophia are mapped. The saved index must be one of them, because
        // currentBuggleFriend is dereferenced right after the switch.
        switch( (EnumPetType)SelectPetType )
        {
            case EnumPetType.Kathy:
                currentBuggleFriend = buggleFriends_Kathy;
                break;
            case EnumPetType.Oscar:
                currentBuggleFriend = buggleFriends_Oscar;
                break;
            case EnumPetType.Sophia:
                currentBuggleFriend = buggleFriends_Sophia;
                break;
        }
        currentBuggleFriend.Init((EnumPetType)SelectPetType);
    }

    /// <summary>
    /// Forces the start.
    /// </summary>
    public void Force_Start()
    {
        // Resets every per-level flag before Set_BuggleFriends runs, because that method reassigns
        // isBuggleFriend and BuggleFriendLV and the later steps depend on both.
        isOnlyOneColor = false;
        Before_Color = 0;
		
		isBuggleFriend = false;
        isPetAnim = false;
        BuggleFriendLV = 0;
        Before_FriendCombo = 0;

        isDungBeetle_Start = false;

        Set_BuggleFriends();

        MakeSameBubbleCount = 0;
        // Ready_Pos and Change_Pos record the world positions of the two slots at level start.
        Ready_Pos = ShootStartPos_Transform.position;
        Change_Pos = ShootReadyPos_Transform.position;

        // Places the swap pivot halfway between the two slots, keeping the start slot's z. With
        // the start slot at (0, -4) and the ready slot at (-1, -5), the pivot lands at (-0.5,
        // -4.5). Change_Bubble turns this pivot by 180 degrees, and that turn exchanges the two
        // bubbles' positions because the pivot sits at their midpoint.
        Rotation_Pos.position = new Vector3((ShootStartPos_Transform.position.x + ShootReadyPos_Transform.position.x) / 2, (ShootStartPos_Transform.position.y + ShootReadyPos_Transform.position.y) / 2, ShootStartPos_Transform.position.z);

        // The tutorial reference is dropped at each start, and every use of it in this class
        // checks it for null first.
        tutorial_Manager = null;

        // Missing references are found by scene object name, and both the aim line and the cannon
        // top are expected on the object named "Canon_Top". GameObject.Find returns null for a
        // name that is not found, and the chained GetComponent call would then throw.
        if (gamePlay_AimLine == null)
        {
            gamePlay_AimLine = GameObject.Find("Canon_Top").GetComponent<GamePlay_AimLine>();
        }

        if (gamePlay_Canon_Top == null)
        {
            gamePlay_Canon_Top = GameObject.Find("Canon_Top").GetComponent<GamePlay_Canon_Top>();
        }

        if (gamePlay_EffectManager == null)
        {
            gamePlay_EffectManager = GameObject.Find("GamePlay_EffectManager").GetComponent<GamePlay_EffectManager>();
        }

        if (gamePlay_DestroyBubble == null)
        {
            gamePlay_DestroyBubble = GameObject.Find("GamePlay_DestroyBubble").GetComponent<GamePlay_DestroyBubble>();
        }

        if (andrewAnimation_Manager == null)
        {
            andrewAnimation_Manager = GameObject.Find("Andrew_Set").GetComponent<AndrewAnimation_Manager>();
        }

        if (gamePlay_BubbleSetter == null)
        {
            gamePlay_BubbleSetter = GameObject.Find("GamePlay_BubbleSetter").GetComponent<GamePlay_BubbleSetter>();
        }

        if (gamePlay_ItemManager == null)
        {
            gamePlay_ItemManager = GameObject.Find("GamePlay_ItemManager").GetComponent<GamePlay_ItemManager>();
        }

        // Boss levels take a queen from the pool, start it, and place it under Andrew's parent at
        // a fixed local offset. BossMode_ShootCount and the attack effects use this instance.
        if (GamePlayDatas.GameMode == GamePlayDatas.GameMode_Boss)
        {
            queenAnimation_Manager = PathologicalGames.PoolManager.Pools["PoolManager"].Spawn("Queen_Effect_Set").GetComponent<QueenAnimation_Manager>();
            queenAnimation_Manager.Force_Start();
            queenAnimation_Manager.transform.parent = andrewAnimation_Manager.transform.parent;
            queenAnimation_Manager.transform.localPosition = new Vector3(-1.55f, -1.67f, -1.8f);
        }

        // Init empties the queue and zeroes the counters, so it must run before the ball count is
        // loaded below. isFirstMake is set after it so that FirstReadyBubble can use the scripted
        // opening bubbles of levels 5 and 8.
        Init();
        isFirstMake = true;
        gamePlay_Canon_Top.Force_Start();
        // The ball count arrives as a string in the level JSON, and int.Parse throws on a
        // non-numeric value.
        Ball_Count = int.Parse(GamePlayDatas.JSONGameRootData.game.balls);
		Ball_Count_Kathy = 0;
		
        Ball_Count_Text.text = Ball_Count.ToString();

        Ball_Count_Kathy_Text.gameObject.SetActive(false);

        // Must come after the ball count is assigned, because FirstReadyBubble spawns the second
        // bubble only when at least two shots remain.
        FirstReadyBubble();

        // With a pet friend, the ready bubble is hidden and the friend is shown in its default
        // animation instead.
        if( isBuggleFriend )
        {
            mReadyBubble.gameObject.SetActive(false);
            currentBuggleFriend.gameObject.SetActive(true);
            currentBuggleFriend.SetBubbleColor();
            currentBuggleFriend.SetAnimationState(EnumBuggleFriendsAnimationState.Default);
        }
    }

    /// <summary>
    /// Sets the first buddle friends animation state.
    /// </summary>
    public void SetFirstBuggleFriendsAnimation()
    {
        // Does nothing while a tutorial popup is showing, so the friend's throw never covers the
        // popup.
        if( tutorial_Manager != null && tutorial_Manager.isTutorialViewing )
        {
            return;
        }

        // Hides the ready bubble and shows the friend throwing, after the friend sets its own
        // bubble colour.
        if( isBuggleFriend )
        {
            currentBuggleFriend.gameObject.SetActive(true);
            mReadyBubble.gameObject.SetActive(false);
            currentBuggleFriend.SetBubbleColor();
            currentBuggleFriend.SetAnim_Throw();
        }
    }

    /// <summary>
    /// Readies the bubble.
    /// </summary>
    public void ReadyBubble()
    {
        // Refills the back slot after the front one has changed. With more than one shot left, it
        // spawns a new next bubble unless one is already waiting. With one shot left, a rainbow or
        // fireball ready bubble gets a plain-colour next bubble through ReadyBubble_LastRainBow.
        // The method ends with a clear check and hands control back to the player.
        if (Ball_Count == 1)
        {
            Debug.Log("mReadyBubble != null");
        }

        if (mReadyBubble != null)
        {
            CurrentReadyBubbleType = mReadyBubble.CurrentBubbleType;
        }

        // The sum includes Kathy's bonus shots. With 3 main shots and 0 bonus this branch runs,
        // and with 1 main shot and 0 bonus the else branch runs.
        if ((Ball_Count + Ball_Count_Kathy) > 1)
        {

            int ii = 0;

            // Counts the active bubbles under the ready slot, so each child there must carry a
            // Bubble component. Any active bubble means the slot is already filled, and the method
            // then returns before the clear check and state reset below.
            for (int i = 0; i < ShootReadyPos_Transform.childCount; i++)
            {
                if (ShootReadyPos_Transform.GetChild(i).GetComponent<Bubble>().gameObject.activeSelf)
                {
                    ii++;
                }
            }
            if (ii > 0)
            {
                ii = 0;
                return;
            }

            ii = 0;

            // Despawns every other active bubble under the start slot, matching by object name, so
            // that only mReadyBubble stays there.
            for (int i = 0; i < ShootStartPos_Transform.childCount; i++)
            {
                if (ShootStartPos_Transform.GetChild(i).GetComponent<Bubble>() != null)
                {
                    if (ShootStartPos_Transform.GetChild(i).GetComponent<Bubble>().gameObject.activeSelf)
                    {
                        if (!mReadyBubble.name.Equals(ShootStartPos_Transform.GetChild(i).name))
                        {
                            PoolManager.Pools["PoolManager"].Despawn(ShootStartPos_Transform.GetChild(i));
                        }
                    }
                }
            }

            // Outside HoneyChip mode, the colour weights are rebuilt from the board first. If the
            // ready bubble's colour has left the board, CheckRemainBubble_Change has already
            // rebuilt both slots through FirstReadyBubble and set isRemainChange, so the flag is
            // cleared and this call stops.
            if (GamePlayDatas.GameMode != GamePlayDatas.GameMode_HoneyChip)
            {
                CheckRemainBubble_Change();

                if (isRemainChange)
                {
                    isRemainChange = false;
                    return;
                }
            }

            string color = string.Empty;

            // MakeShootBubble draws a weighted colour name, and Changing_mChangebubble may replace
            // it with a colour still on the board. The resulting name selects the pool prefab to
            // spawn and, through GetBubbleType, sets the bubble's type.
            color = MakeShootBubble();

            color = Changing_mChangebubble(color);

            Bubble haveBubble = PoolManager.Pools["PoolManager"].Spawn(color).GetComponent<Bubble>();
            haveBubble.CurrentBubbleType = GetBubbleType(color);
            haveBubble.SetBubbleImg();

            // Every queued bubble is placed at local (0, 0, -2) with no rotation and a scale of
            // 0.65. MoveToShootPoint slides a bubble to this same local position under the start
            // slot.
            haveBubble.transform.parent = ShootReadyPos_Transform;
            haveBubble.transform.localPosition = new Vector3(0.0f, 0.0f, -2.0f);
            haveBubble.transform.localEulerAngles = new Vector3(0, 0, 0);
            haveBubble.transform.localScale = new Vector3(0.65f, 0.65f, 1.0f);
            mChangeBubble = haveBubble;
            // Turns off the pooled bubble's obstacle overlay renderer, so a queued bubble shows
            // only its colour image.
            mChangeBubble.obstacle_Img.GetComponent<MeshRenderer>().enabled = false;
        }
        else
        {
            // With one shot or fewer left, no ordinary next bubble is spawned. The exception is a
            // rainbow or fireball as the final ready bubble: at exactly one shot,
            // ReadyBubble_LastRainBow adds a next bubble in a colour still on the board.
            if (mReadyBubble != null)
            {
                if (mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.RainBowBall)
                {
                    if ((Ball_Count + Ball_Count_Kathy) == 1)
                    {
                        ReadyBubble_LastRainBow();
                    }
                }
                else if (mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.FireBall)
                {
                    if ((Ball_Count + Ball_Count_Kathy) == 1)
                    {
                        ReadyBubble_LastRainBow();
                    }			
                }
            }
        }
        // The clear check runs after the queue is settled, so the win or loss test sees the final
        // shot counts.
        gamePlay_BubbleSetter.gamePlay_GameClearManager.Before_ClearCheck();
        gamePlay_BubbleSetter.gamePlay_GameClearManager.Check_GameClear();

        // The state returns to READY only when no result, tutorial, boss attack or scrolling state
        // is active, and not while the dung beetle start flag is set. Those states keep input
        // blocked until their own code finishes.
        if ( GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_SUCCESS &&
            GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_FAILED &&
            GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_TUTORIAL &&
            GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_BOSSATTACK &&
            GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_SCROLLING &&
            GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_STARTSCROLLING)
        {

            if (StaticSet.IS_LOG_INGAME)
            {
                Debug.Log("?!?!?!?!?!?!?!?!? = " + GamePlayDatas.CURRENT_STATE);
            }

            if (!this.isDungBeetle_Start)
            {
                GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_READY;
            }
        }

        // While the dung beetle effect is active, both queued bubbles show the "Bubble_Dung"
        // sprite. Only the image changes, and CurrentBubbleType keeps the real colour.
        if (gamePlay_DestroyBubble.isDungBeetle)
        {
            mReadyBubble.BubbleImg.SetSprite("Bubble_Dung");
            mChangeBubble.BubbleImg.SetSprite("Bubble_Dung");
        }
    }

    /// <summary>
    /// Readies the bubble_ last rain bow_ for item use.
    /// </summary>
    public void ReadyBubble_LastRainBow_ForItemUse()
    {
        // Builds a next bubble in a colour still on the board when one shot or fewer remain. The
        // body matches ReadyBubble_LastRainBow, including the clear check and READY reset at the
        // end.
        Define_GamePlay.BubbleType remainBubbleType = Define_GamePlay.BubbleType.None;

        if (mReadyBubble != null)
        {
            CurrentReadyBubbleType = mReadyBubble.CurrentBubbleType;
        }

        if ((Ball_Count + Ball_Count_Kathy) <= 1)
        {
            // Scans the whole grid with the second index outside and the first inside, keeping the
            // colour of the last active plain bubble it meets. With red at [0,0] and green at
            // [1,0], the scan meets red and then green, so green wins. If no plain bubble is left,
            // the type stays None.
            for (int j = 0; j < GamePlayDatas.Bubble_Tile.GetLength(1); j++)
            {
                for (int i = 0; i < GamePlayDatas.Bubble_Tile.GetLength(0); i++)
                {
                    if (GamePlayDatas.Bubble_Tile[i, j] != null)
                    {
                        if (GamePlayDatas.Bubble_Tile[i, j].gameObject.activeSelf)
                        {
                            if (GamePlayDatas.Bubble_Tile[i, j].CurrentBubbleType == Define_GamePlay.BubbleType.Green_Bubble)
                            {
                                remainBubbleType = GamePlayDatas.Bubble_Tile[i, j].CurrentBubbleType;
                            }
                            else if (GamePlayDatas.Bubble_Tile[i, j].CurrentBubbleType == Define_GamePlay.BubbleType.Red_Bubble)
                            {
                                remainBubbleType = GamePlayDatas.Bubble_Tile[i, j].CurrentBubbleType;
                            }
                            else if (GamePlayDatas.Bubble_Tile[i, j].CurrentBubbleType == Define_GamePlay.BubbleType.Yellow_Bubble)
                            {
                                remainBubbleType = GamePlayDatas.Bubble_Tile[i, j].CurrentBubbleType;
                            }
                            else if (GamePlayDatas.Bubble_Tile[i, j].CurrentBubbleType == Define_GamePlay.BubbleType.Purple_Bubble)
                            {
                                remainBubbleType = GamePlayDatas.Bubble_Tile[i, j].CurrentBubbleType;
                            }
                        }
                    }
                }
            }

            string color = string.Empty;
            // MakeShootBubble is still called for the prefab name and for its streak bookkeeping.
            // The name only picks which pooled prefab is spawned, because CurrentBubbleType is
            // then overwritten with the scanned colour and SetBubbleImg redraws the bubble from
            // that type.
            color = MakeShootBubble();
            color = Changing_mChangebubble(color);

            Bubble haveBubble = PoolManager.Pools["PoolManager"].Spawn(color).GetComponent<Bubble>();
            haveBubble.CurrentBubbleType = remainBubbleType;
            haveBubble.SetBubbleImg();

            haveBubble.transform.parent = ShootReadyPos_Transform;
            haveBubble.transform.localPosition = new Vector3(0.0f, 0.0f, -2.0f);
            haveBubble.transform.localEulerAngles = new Vector3(0, 0, 0);
            haveBubble.transform.localScale = new Vector3(0.65f, 0.65f, 1.0f);
            mChangeBubble = haveBubble;
            mChangeBubble.obstacle_Img.GetComponent<MeshRenderer>().enabled = false;
        }

        // Closes the same way ReadyBubble does: a clear check, then back to READY unless a
        // blocking state or the dung beetle start is active.
        gamePlay_BubbleSetter.gamePlay_GameClearManager.Before_ClearCheck();
        gamePlay_BubbleSetter.gamePlay_GameClearManager.Check_GameClear();
        if (GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_SUCCESS &&
         GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_FAILED &&
         GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_TUTORIAL &&
         GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_BOSSATTACK &&
         GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_SCROLLING &&
        GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_STARTSCROLLING)
        {
            if (StaticSet.IS_LOG_INGAME)
            {
                Debug.Log("?!?!?!?!?!?!?!?!? = " + GamePlayDatas.CURRENT_STATE);
            }

            if (!this.isDungBeetle_Start)
            {
                GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_READY;
            }
        }

        if (gamePlay_DestroyBubble.isDungBeetle)
        {
            // Only the next bubble receives the dung sprite in this method.
            mChangeBubble.BubbleImg.SetSprite("Bubble_Dung");
        }
    }


    /// <summary>
    /// Readies the bubble_ last rain bow.
    /// </summary>
    public void ReadyBubble_LastRainBow()
    {
        // Called by ReadyBubble when the ready bubble is a rainbow or fireball and exactly one
        // shot is left. The shot count check below also accepts zero.
        Define_GamePlay.BubbleType remainBubbleType = Define_GamePlay.BubbleType.None;

        if (mReadyBubble != null)
        {
            CurrentReadyBubbleType = mReadyBubble.CurrentBubbleType;
        }

        if ((Ball_Count + Ball_Count_Kathy) <= 1)
        {
            for (int j = 0; j < GamePlayDatas.Bubble_Tile.GetLength(1); j++)
            {
                for (int i = 0; i < GamePlayDatas.Bubble_Tile.GetLength(0); i++)
                {
                    if (GamePlayDatas.Bubble_Tile[i, j] != null)
                    {
                        if (GamePlayDatas.Bubble_Tile[i, j].gameObject.activeSelf)
                        {
                            if (GamePlayDatas.Bubble_Tile[i, j].CurrentBubbleType == Define_GamePlay.BubbleType.Green_Bubble)
                            {
                                remainBubbleType = GamePlayDatas.Bubble_Tile[i, j].CurrentBubbleType;
                            }
                            else if (GamePlayDatas.Bubble_Tile[i, j].CurrentBubbleType == Define_GamePlay.BubbleType.Red_Bubble)
                            {
                                remainBubbleType = GamePlayDatas.Bubble_Tile[i, j].CurrentBubbleType;
                            }
                            else if (GamePlayDatas.Bubble_Tile[i, j].CurrentBubbleType == Define_GamePlay.BubbleType.Yellow_Bubble)
                            {
                                remainBubbleType = GamePlayDatas.Bubble_Tile[i, j].CurrentBubbleType;
                            }
                            else if (GamePlayDatas.Bubble_Tile[i, j].CurrentBubbleType == Define_GamePlay.BubbleType.Purple_Bubble)
                            {
                                remainBubbleType = GamePlayDatas.Bubble_Tile[i, j].CurrentBubbleType;
                            }
                        }
                    }
                }
            }

            // The spawned prefab follows the generated colour name, but the bubble's type and
            // image follow remainBubbleType from the scan above.
            string color = string.Empty;
            color = MakeShootBubble();

            color = Changing_mChangebubble(color);

            Bubble haveBubble = PoolManager.Pools["PoolManager"].Spawn(color).GetComponent<Bubble>();
            haveBubble.CurrentBubbleType = remainBubbleType;
            haveBubble.SetBubbleImg();

            haveBubble.transform.parent = ShootReadyPos_Transform;
            haveBubble.transform.localPosition = new Vector3(0.0f, 0.0f, -2.0f);
            haveBubble.transform.localEulerAngles = new Vector3(0, 0, 0);
            haveBubble.transform.localScale = new Vector3(0.65f, 0.65f, 1.0f);
            mChangeBubble = haveBubble;
            mChangeBubble.obstacle_Img.GetComponent<MeshRenderer>().enabled = false;
        }

        gamePlay_BubbleSetter.gamePlay_GameClearManager.Before_ClearCheck();
        gamePlay_BubbleSetter.gamePlay_GameClearManager.Check_GameClear();
        if (GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_SUCCESS &&
            GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_FAILED &&
            GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_TUTORIAL &&
            GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_BOSSATTACK &&
            GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_SCROLLING &&
            GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_STARTSCROLLING)
        {
            if (StaticSet.IS_LOG_INGAME)
            {
                Debug.Log("?!?!?!?!?!?!?!?!? = " + GamePlayDatas.CURRENT_STATE);
            }

            if (!this.isDungBeetle_Start)
            {
                GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_READY;
            }
        }

        if (gamePlay_DestroyBubble.isDungBeetle)
        {
            mChangeBubble.BubbleImg.SetSprite("Bubble_Dung");
        }
    }

    /// <summary>
    /// Checks the remains the bubble_ change.
    /// </summary>
    public void CheckRemainBubble_Change()
    {
        // Rewrites the four colour weights in GamePlayDatas to match the colours still active on
        // the board. It then rebuilds any queued bubble whose colour is gone.
        bool green = false, purple = false, red = false, yellow = false;

        int colorCount = 0;

        // The weights share 100 points, which matches MakeShootBubble's roll of 1 to 100, so each
        // weight works as a percentage.
        int colorBubbleCount = 100;


        if (GamePlayDatas.Bubble_Tile != null)
        {
            for (int j = 0; j < GamePlayDatas.Bubble_Tile.GetLength(1); j++)
            {
                for (int i = 0; i < GamePlayDatas.Bubble_Tile.GetLength(0); i++)
                {
                    if (GamePlayDatas.Bubble_Tile[i, j] != null)
                    {
                        if (GamePlayDatas.Bubble_Tile[i, j].gameObject.activeSelf)
                        {
                            if (GamePlayDatas.Bubble_Tile[i, j].CurrentBubbleType == Define_GamePlay.BubbleType.Green_Bubble)
                            {
                                green = true;
                            }
                            else if (GamePlayDatas.Bubble_Tile[i, j].CurrentBubbleType == Define_GamePlay.BubbleType.Purple_Bubble)
                            {
                                purple = true;
                            }
                            else if (GamePlayDatas.Bubble_Tile[i, j].CurrentBubbleType == Define_GamePlay.BubbleType.Red_Bubble)
                            {
                                red = true;
                            }
                            else if (GamePlayDatas.Bubble_Tile[i, j].CurrentBubbleType == Define_GamePlay.BubbleType.Yellow_Bubble)
                            {
                                yellow = true;
                            }
                        }
                    }
                }
            }
        }

        // A colour that is absent from the board gets weight 0, so MakeShootBubble can no longer
        // draw it.
        if (!green)
        {
            GamePlayDatas.GreenBubbleCount = 0;
        }

        if (!purple)
        {
            GamePlayDatas.PurpleBubbleCount = 0;
        }

        if (!red)
        {
            GamePlayDatas.RedBubbleCount = 0;
        }

        if (!yellow)
        {
            GamePlayDatas.YellowBubbleCount = 0;
        }

        if (green)
        {
            colorCount++;
        }
        if (purple)
        {
            colorCount++;
        }
        if (red)
        {
            colorCount++;
        }
        if (yellow)
        {
            colorCount++;
        }

        // A single remaining colour takes all 100 points and sets isOnlyOneColor. Several colours
        // split 100 by integer division: with three colours each gets 33 for a total of 99, so a
        // roll of 100 falls into MakeShootBubble's last branch. LastRemainColor ends as the last
        // present colour in the order green 1, purple 2, red 3, yellow 4.
        if (colorCount == 1)
        {
            isOnlyOneColor = true;
            if (green)
            {
                GamePlayDatas.GreenBubbleCount = colorBubbleCount;
                LastRemainColor = 1;
            }
            if (purple)
            {
                GamePlayDatas.PurpleBubbleCount = colorBubbleCount;
                LastRemainColor = 2;
            }
            if (red)
            {
                GamePlayDatas.RedBubbleCount = colorBubbleCount;
                LastRemainColor = 3;
            }
            if (yellow)
            {
                GamePlayDatas.YellowBubbleCount = colorBubbleCount;
                LastRemainColor = 4;
            }
        }
        else if (colorCount > 1)
        {

            if (green)
            {
                GamePlayDatas.GreenBubbleCount = colorBubbleCount / colorCount;
                LastRemainColor = 1;
            }
            if (purple)
            {
                GamePlayDatas.PurpleBubbleCount = colorBubbleCount / colorCount;
                LastRemainColor = 2;
            }
            if (red)
            {
                GamePlayDatas.RedBubbleCount = colorBubbleCount / colorCount;
                LastRemainColor = 3;
            }
            if (yellow)
            {
                GamePlayDatas.YellowBubbleCount = colorBubbleCount / colorCount;
                LastRemainColor = 4;
            }
        }
        else
        {
            // With no plain colour left on the board, the method returns with all four weights at
            // 0 and leaves the queue untouched.
            return;
        }

        // A ready bubble whose colour is gone causes both slots to be rebuilt through
        // FirstReadyBubble. isRemainChange then tells ReadyBubble to stop, because the slots are
        // already full. A bubble has only one type, so at most one of these four tests can fire.
        if (mReadyBubble != null)
        {
            if (mReadyBubble.gameObject.activeSelf)
            {
                if (!green)
                {
                    if (mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.Green_Bubble)
                    {
                        isRemainChange = true;
                        FirstReadyBubble();
                    }
                }

                if (!purple)
                {
                    if (mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.Purple_Bubble)
                    {
                        isRemainChange = true;
                        FirstReadyBubble();
                    }
                }

                if (!red)
                {
                    if (mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.Red_Bubble)
                    {
                        isRemainChange = true;
                        FirstReadyBubble();
                    }
                }

                if (!yellow)
                {
                    if (mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.Yellow_Bubble)
                    {
                        isRemainChange = true;
                        FirstReadyBubble();
                    }
                }
            }
        }

        // A next bubble whose colour is gone triggers ReadyBubble. That bubble may be one
        // FirstReadyBubble has just made. With more than one shot left, ReadyBubble returns at its
        // first check while the ready slot still holds an active bubble.
        if (mChangeBubble != null)
        {
            if (mChangeBubble.gameObject.activeSelf)
            {
                if (!green)
                {
                    if (mChangeBubble.CurrentBubbleType == Define_GamePlay.BubbleType.Green_Bubble)
                    {
                        ReadyBubble();
                    }
                }

                if (!purple)
                {
                    if (mChangeBubble.CurrentBubbleType == Define_GamePlay.BubbleType.Purple_Bubble)
                    {
                        ReadyBubble();
                    }
                }

                if (!red)
                {
                    if (mChangeBubble.CurrentBubbleType == Define_GamePlay.BubbleType.Red_Bubble)
                    {
                        ReadyBubble();
                    }
                }

                if (!yellow)
                {
                    if (mChangeBubble.CurrentBubbleType == Define_GamePlay.BubbleType.Yellow_Bubble)
                    {
                        ReadyBubble();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Firsts the ready bubble.
    /// </summary>
    public void FirstReadyBubble()
    {
        // Rebuilds both slots from scratch. Both current bubbles go back to the pool, then a new
        // ready bubble is spawned, plus a new next bubble when at least two shots remain.
        if (mReadyBubble != null)
        {
            if (PoolManager.Pools["PoolManager"].IsSpawned(mReadyBubble.transform))
            {
                PoolManager.Pools["PoolManager"].Despawn(mReadyBubble.transform);
            }
            mReadyBubble = null;
        }

        if (mChangeBubble != null)
        {
            if (PoolManager.Pools["PoolManager"].IsSpawned(mChangeBubble.transform))
            {
                PoolManager.Pools["PoolManager"].Despawn(mChangeBubble.transform);
            }
            mChangeBubble = null;
        }


        string color = string.Empty;

        // Levels 8 and 5 open with two scripted bubbles, green and red respectively, on the first
        // build only. isFirstMake is cleared so later rebuilds in the same level are random, and
        // Force_Start sets it back to true.
        if (GamePlayDatas.currentPlayLevel == 8 && isFirstMake)
        {
            isFirstMake = false;
            Bubble ReadyBubble = PoolManager.Pools["PoolManager"].Spawn("Green_Bubble").GetComponent<Bubble>();
            ReadyBubble.CurrentBubbleType = Define_GamePlay.BubbleType.Green_Bubble;
            ReadyBubble.SetBubbleImg();

            ReadyBubble.transform.parent = ShootStartPos_Transform;
            ReadyBubble.transform.localPosition = new Vector3(0.0f, 0.0f, -2.0f);
            ReadyBubble.transform.localEulerAngles = new Vector3(0, 0, 0);
            ReadyBubble.transform.localScale = new Vector3(0.65f, 0.65f, 1.0f);
            mReadyBubble = ReadyBubble;
            mReadyBubble.isReadyBubble = true;
            CurrentReadyBubbleType = mReadyBubble.CurrentBubbleType;

            mReadyBubble.obstacle_Img.GetComponent<MeshRenderer>().enabled = false;

            // With fewer than two shots left, no next bubble is made. The method returns before
            // the guide line effect and dung sprite steps at its end.
            if ((Ball_Count + Ball_Count_Kathy) < 2)
            {
                return;
            }

            Bubble ReadyBubble2 = PoolManager.Pools["PoolManager"].Spawn("Green_Bubble").GetComponent<Bubble>();
            ReadyBubble2.CurrentBubbleType = Define_GamePlay.BubbleType.Green_Bubble;
            ReadyBubble2.SetBubbleImg();

            ReadyBubble2.transform.parent = ShootReadyPos_Transform;
            ReadyBubble2.transform.localPosition = new Vector3(0.0f, 0.0f, -2.0f);
            ReadyBubble2.transform.localEulerAngles = new Vector3(0, 0, 0);
            ReadyBubble2.transform.localScale = new Vector3(0.65f, 0.65f, 1.0f);

            mChangeBubble = ReadyBubble2;

            mChangeBubble.obstacle_Img.GetComponent<MeshRenderer>().enabled = false;
        }
        else if (GamePlayDatas.currentPlayLevel == 5 && isFirstMake)
        {
            isFirstMake = false;
            Bubble ReadyBubble = PoolManager.Pools["PoolManager"].Spawn("Red_Bubble").GetComponent<Bubble>();
            ReadyBubble.CurrentBubbleType = Define_GamePlay.BubbleType.Red_Bubble;
            ReadyBubble.SetBubbleImg();

            ReadyBubble.transform.parent = ShootStartPos_Transform;
            ReadyBubble.transform.localPosition = new Vector3(0.0f, 0.0f, -2.0f);
            ReadyBubble.transform.localEulerAngles = new Vector3(0, 0, 0);
            ReadyBubble.transform.localScale = new Vector3(0.65f, 0.65f, 1.0f);
            mReadyBubble = ReadyBubble;
            mReadyBubble.isReadyBubble = true;
            CurrentReadyBubbleType = mReadyBubble.CurrentBubbleType;

            mReadyBubble.obstacle_Img.GetComponent<MeshRenderer>().enabled = false;

            if ((Ball_Count + Ball_Count_Kathy) < 2)
            {
                return;
            }

            Bubble ReadyBubble2 = PoolManager.Pools["PoolManager"].Spawn("Red_Bubble").GetComponent<Bubble>();
            ReadyBubble2.CurrentBubbleType = Define_GamePlay.BubbleType.Red_Bubble;
            ReadyBubble2.SetBubbleImg();

            ReadyBubble2.transform.parent = ShootReadyPos_Transform;
            ReadyBubble2.transform.localPosition = new Vector3(0.0f, 0.0f, -2.0f);
            ReadyBubble2.transform.localEulerAngles = new Vector3(0, 0, 0);
            ReadyBubble2.transform.localScale = new Vector3(0.65f, 0.65f, 1.0f);

            mChangeBubble = ReadyBubble2;

            mChangeBubble.obstacle_Img.GetComponent<MeshRenderer>().enabled = false;
        }
        else
        {
            // The first bubble keeps the weighted colour as drawn. Only the second bubble goes
            // through Changing_mChangebubble, so only it is held to colours still on the board.
            color = MakeShootBubble();

            Bubble ReadyBubble = PoolManager.Pools["PoolManager"].Spawn(color).GetComponent<Bubble>();
            ReadyBubble.CurrentBubbleType = GetBubbleType(color);
            ReadyBubble.SetBubbleImg();

            ReadyBubble.transform.parent = ShootStartPos_Transform;
            ReadyBubble.transform.localPosition = new Vector3(0.0f, 0.0f, -2.0f);
            ReadyBubble.transform.localEulerAngles = new Vector3(0, 0, 0);
            ReadyBubble.transform.localScale = new Vector3(0.65f, 0.65f, 1.0f);
            mReadyBubble = ReadyBubble;
            mReadyBubble.isReadyBubble = true;
            CurrentReadyBubbleType = mReadyBubble.CurrentBubbleType;

            mReadyBubble.obstacle_Img.GetComponent<MeshRenderer>().enabled = false;

            if ((Ball_Count + Ball_Count_Kathy) < 2)
            {
                return;
            }

            color = MakeShootBubble();
            color = Changing_mChangebubble(color);

            Bubble ReadyBubble2 = PoolManager.Pools["PoolManager"].Spawn(color).GetComponent<Bubble>();
            ReadyBubble2.CurrentBubbleType = GetBubbleType(color);
            ReadyBubble2.SetBubbleImg();

            ReadyBubble2.transform.parent = ShootReadyPos_Transform;
            ReadyBubble2.transform.localPosition = new Vector3(0.0f, 0.0f, -2.0f);
            ReadyBubble2.transform.localEulerAngles = new Vector3(0, 0, 0);
            ReadyBubble2.transform.localScale = new Vector3(0.65f, 0.65f, 1.0f);

            mChangeBubble = ReadyBubble2;

            mChangeBubble.obstacle_Img.GetComponent<MeshRenderer>().enabled = false;
        }

        // While the long guide line item is active, its effect is spawned again for the new ready
        // bubble.
        if (gamePlay_AimLine.isLongGuideLine)
        {
            gamePlay_EffectManager.LongGuideLine_Effect_Spawn();
        }

        if (gamePlay_DestroyBubble.isDungBeetle)
        {
            mReadyBubble.BubbleImg.SetSprite("Bubble_Dung");
            mChangeBubble.BubbleImg.SetSprite("Bubble_Dung");
        }
    }

    /// <summary>
    /// Plus the move ready bubble. To move the next of this
    /// </summary>
    public void plusMoveReadyBubble()
    {
        // Spawns a new ready bubble in the start slot and, when at least two shots remain, a new
        // next bubble in the ready slot. The previous references are overwritten here without
        // being despawned.
        string color = string.Empty;

        color = MakeShootBubble();

        Bubble Bubble = PoolManager.Pools["PoolManager"].Spawn(color).GetComponent<Bubble>();
        Bubble.CurrentBubbleType = GetBubbleType(color);
        Bubble.SetBubbleImg();

        Bubble.transform.parent = ShootStartPos_Transform;
        Bubble.transform.localPosition = new Vector3(0.0f, 0.0f, -2.0f);
        Bubble.transform.localEulerAngles = new Vector3(0, 0, 0);
        Bubble.transform.localScale = new Vector3(0.65f, 0.65f, 1.0f);
        mReadyBubble = Bubble;
        mReadyBubble.isReadyBubble = true;
        CurrentReadyBubbleType = mReadyBubble.CurrentBubbleType;

        mReadyBubble.obstacle_Img.GetComponent<MeshRenderer>().enabled = false;
        // The guide line effect is respawned before the shot count check, so it also appears for
        // the last shot.
        if (gamePlay_AimLine.isLongGuideLine)
        {
            gamePlay_EffectManager.LongGuideLine_Effect_Spawn();
        }
        if ((Ball_Count + Ball_Count_Kathy) < 2)
        {
            return;
        }

        // Both paths spawn the next bubble the same way: the colour is drawn by MakeShootBubble
        // and then narrowed by Changing_mChangebubble.
        if (mChangeBubble != null)
        {
            if (mChangeBubble.CurrentBubbleType != Define_GamePlay.BubbleType.RainBowBall || mChangeBubble.CurrentBubbleType != Define_GamePlay.BubbleType.FireBall)
            {
                color = MakeShootBubble();
                color = Changing_mChangebubble(color);

                Bubble Bubble2 = PoolManager.Pools["PoolManager"].Spawn(color).GetComponent<Bubble>();
                Bubble2.CurrentBubbleType = GetBubbleType(color);
                Bubble2.SetBubbleImg();

                Bubble2.transform.parent = ShootReadyPos_Transform;
                Bubble2.transform.localPosition = new Vector3(0.0f, 0.0f, -2.0f);
                Bubble2.transform.localEulerAngles = new Vector3(0, 0, 0);
                Bubble2.transform.localScale = new Vector3(0.65f, 0.65f, 1.0f);

                mChangeBubble = Bubble2;

                mChangeBubble.obstacle_Img.GetComponent<MeshRenderer>().enabled = false;
            }
        }
        else
        {
            color = MakeShootBubble();
            color = Changing_mChangebubble(color);

            Bubble Bubble2 = PoolManager.Pools["PoolManager"].Spawn(color).GetComponent<Bubble>();
            Bubble2.CurrentBubbleType = GetBubbleType(color);
            Bubble2.SetBubbleImg();

            Bubble2.transform.parent = ShootReadyPos_Transform;
            Bubble2.transform.localPosition = new Vector3(0.0f, 0.0f, -2.0f);
            Bubble2.transform.localEulerAngles = new Vector3(0, 0, 0);
            Bubble2.transform.localScale = new Vector3(0.65f, 0.65f, 1.0f);

            mChangeBubble = Bubble2;

            mChangeBubble.obstacle_Img.GetComponent<MeshRenderer>().enabled = false;
        }

        if (gamePlay_DestroyBubble.isDungBeetle)
        {
            mReadyBubble.BubbleImg.SetSprite("Bubble_Dung");
            mChangeBubble.BubbleImg.SetSprite("Bubble_Dung");
        }
    }

    /// <summary>
    /// Makes the FireBall bubble.
    /// </summary>
    public void MakeFireBall()
    {
        // Turns the current ready bubble into a fireball in place and keeps its prior type in
        // BeforeBubbleType, so mReadyBubble must exist. The fireball effect is attached to the
        // bubble's transform, and Shoot_Bubble clears the item flag when the bubble is fired.
        mReadyBubble.BeforeBubbleType = mReadyBubble.CurrentBubbleType;
        mReadyBubble.CurrentBubbleType = Define_GamePlay.BubbleType.FireBall;
        mReadyBubble.SetBubbleImg();
        mReadyBubble.transform.localPosition = new Vector3(0.0f, 0.0f, -2.0f);
        gamePlay_EffectManager.FireBallBubble_Spawn(mReadyBubble.transform);
        CurrentReadyBubbleType = mReadyBubble.CurrentBubbleType;
    }

    /// <summary>
    /// Makes the rainbow bubble.
    /// </summary>
    public void MakeRainbowBall()
    {
        // Same steps as MakeFireBall for the rainbow item, with the spin effect attached to the
        // bubble.
        mReadyBubble.BeforeBubbleType = mReadyBubble.CurrentBubbleType;
        mReadyBubble.CurrentBubbleType = Define_GamePlay.BubbleType.RainBowBall;
        mReadyBubble.SetBubbleImg();
        mReadyBubble.transform.localPosition = new Vector3(0.0f, 0.0f, -2.0f);
        gamePlay_EffectManager.RainBowBubble_Spin_Spawn(mReadyBubble.transform);
        CurrentReadyBubbleType = mReadyBubble.CurrentBubbleType;
    }

    /// <summary>
    /// Gets the type of the bubble based the color.
    /// </summary>
    /// <returns>The color.</returns>
    /// <param name="color">Color.</param>
    public Define_GamePlay.BubbleType GetBubbleType(string _color)
    {
        // Maps a pool prefab name to its type by exact, case-sensitive match. Only the four plain
        // colours map, and any other name, including an empty string, gives None.
        if (_color.Equals("Green_Bubble"))
        {
            return Define_GamePlay.BubbleType.Green_Bubble;
        }
        else if (_color.Equals("Purple_Bubble"))
        {
            return Define_GamePlay.BubbleType.Purple_Bubble;
        }
        else if (_color.Equals("Red_Bubble"))
        {
            return Define_GamePlay.BubbleType.Red_Bubble;
        }
        else if (_color.Equals("Yellow_Bubble"))
        {
            return Define_GamePlay.BubbleType.Yellow_Bubble;
        }

        return Define_GamePlay.BubbleType.None;
    }

    /// <summary>
    /// Makes the shoot bubble.
    /// </summary>
    /// <returns>The shoot bubble.</returns>
    public string MakeShootBubble()
    {
        // Rolls 1 to 100 and walks the cumulative weights in the order green, purple, red, yellow.
        // With each weight at 25, a roll of 40 is above 25 but not above 50, so the result is
        // purple.
        int color = 0;

        string returnColor = string.Empty;

        color = Random.Range(1, 101);

        if (color <= GamePlayDatas.GreenBubbleCount)
        {
            if (!isOnlyOneColor)
            {
                // Streak limit: Before_Color holds the last colour returned (green 1 to yellow 4)
                // and MakeSameBubbleCount counts repeats. After a red, a green sets the count to
                // 0, a second green sets it to 1, and a third green reaches 2 and rerolls. A
                // different colour resets the count, so these branches return the same colour at
                // most twice in a row.
                if (Before_Color == 1)
                {
                    MakeSameBubbleCount++;
                }
                else
                {
                    MakeSameBubbleCount = 0;
                }

                if (MakeSameBubbleCount >= 2)
                {
                    // The reroll is a recursive call. Before_Color keeps its value, so another
                    // green roll raises the count again and rerolls again.
                    returnColor = MakeShootBubble();
                }
                else
                {
                    Before_Color = 1;
                    returnColor = "Green_Bubble";
                }
            }
            else
            {
                // With one colour left the streak limit is skipped, because with that colour
                // holding all 100 points every reroll would land on it again.
                returnColor = "Green_Bubble";
            }
        }
        else if (color <= (GamePlayDatas.GreenBubbleCount + GamePlayDatas.PurpleBubbleCount))
        {
            if (!isOnlyOneColor)
            {
                if (Before_Color == 2)
                {
                    MakeSameBubbleCount++;
                }
                else
                {
                    MakeSameBubbleCount = 0;
                }

                if (MakeSameBubbleCount >= 2)
                {
                    returnColor = MakeShootBubble();
                }
                else
                {
                    Before_Color = 2;
                    returnColor = "Purple_Bubble";
                }
            }
            else
            {
                returnColor = "Purple_Bubble";
            }
        }
        else if (color <= (GamePlayDatas.GreenBubbleCount + GamePlayDatas.PurpleBubbleCount + GamePlayDatas.RedBubbleCount))
        {
            if (!isOnlyOneColor)
            {
                if (Before_Color == 3)
                {
                    MakeSameBubbleCount++;
                }
                else
                {
                    MakeSameBubbleCount = 0;
                }

                if (MakeSameBubbleCount >= 2)
                {
                    returnColor = MakeShootBubble();
                }
                else
                {
                    Before_Color = 3;
                    returnColor = "Red_Bubble";
                }
            }
            else
            {
                returnColor = "Red_Bubble";
            }
        }
        else if (color <= (GamePlayDatas.GreenBubbleCount + GamePlayDatas.PurpleBubbleCount + GamePlayDatas.RedBubbleCount + GamePlayDatas.YellowBubbleCount))
        {
            if (!isOnlyOneColor)
            {
                if (Before_Color == 4)
                {
                    MakeSameBubbleCount++;
                }
                else
                {
                    MakeSameBubbleCount = 0;
                }

                if (MakeSameBubbleCount >= 2)
                {
                    returnColor = MakeShootBubble();
                }
                else
                {
                    Before_Color = 4;
                    returnColor = "Yellow_Bubble";
                }
            }
            else
            {
                returnColor = "Yellow_Bubble";
            }
        }
        else
        {
            // A roll above the sum of all four weights lands here, for example 100 when three
            // colours each hold 33. The result is yellow, and the streak state is left unchanged.
            if (!isOnlyOneColor)
            {
                returnColor = "Yellow_Bubble";
            }
            else
            {
                returnColor = "Yellow_Bubble";
            }
        }

        return returnColor;
    }

    /// <summary>
    /// Sets the ball count text.
    /// </summary>
    /// <param name="bubble_type">Bubble_type.</param>
    public void SetBallCountText(Define_GamePlay.BubbleType bubble_type)
    {
        // Rainbow and fireball shots do not use up a ball. Kathy's bonus shots are spent before
        // the main count: with 10 main and 2 bonus, the next shot leaves 10 and 1.
        if (bubble_type != Define_GamePlay.BubbleType.RainBowBall && bubble_type != Define_GamePlay.BubbleType.FireBall)
        {
            if (this.Ball_Count_Kathy > 0)
            {
                this.Ball_Count_Kathy--;
            }
            else
            {
                this.Ball_Count--;
            }
        }

        // Once five or fewer shots remain, Andrew switches to the Bubbles5 animation, and the
        // current-animation check stops later shots from restarting it. The warning sound plays
        // only when the total is exactly 5 at that switch.
        if ((Ball_Count + Ball_Count_Kathy) <= 5)
        {
            if (andrewAnimation_Manager.GetCurrentAndrewAnim() != Andrew.Andrew_AnimType.Bubbles5)
            {
                andrewAnimation_Manager.SetAnimation(Andrew.Andrew_AnimType.Bubbles5);
                if (isBuggleFriend)
                {
                    currentBuggleFriend.SetAnimationState(EnumBuggleFriendsAnimationState.Remain5Bubble);
                }

                if ((Ball_Count + Ball_Count_Kathy) == 5)
                {
                    AudioPlay_Manager.InGame_Remain5bubble();
                }
            }
        }

        // The main label shows Ball_Count only, and SetFriendsBallCountText shows the bonus beside
        // it.
        Ball_Count_Text.text = Ball_Count.ToString();
        SetFriendsBallCountText();

        // In Collect mode, the final clear check is delayed through Delay_Bug_Defence instead of
        // running here.
        if ((Ball_Count + Ball_Count_Kathy) <= 0)
        {
            if (GamePlayDatas.GameMode == GamePlayDatas.GameMode_Collect)
            {
                StartCoroutine(Delay_Bug_Defence());
            }
        }
    }

    /// <summary>
    /// Sets the friends balls count text.
    /// </summary>
    public void SetFriendsBallCountText()
    {
        // Shows the bonus label only while bonus shots remain, so 3 bonus shots appear as "(+3)".
        if (Ball_Count_Kathy > 0)
        {
            Ball_Count_Kathy_Text.gameObject.SetActive(true);
            Ball_Count_Kathy_Text.text = "(+" + Ball_Count_Kathy.ToString() + ")";
        }
        else
        {
            Ball_Count_Kathy_Text.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Dealys the bug defence.
    /// </summary>
    /// <returns>The bug defence.</returns>
    IEnumerator Delay_Bug_Defence()
    {
        // After two seconds, runs the clear check only if no bubbles are still counted as being
        // destroyed. Check_GameClear is then called only if Before_ClearCheck leaves no floating
        // collect items.
        yield return new WaitForSeconds(2.0f);

        if (GamePlayDatas.DestroyBubble_Count <= 0)
        {
            gamePlay_DestroyBubble.gamePlay_GameClearManager.Before_ClearCheck();
            if (gamePlay_DestroyBubble.gamePlay_GameClearManager.FloatingCollect_Count <= 0)
            {
                gamePlay_DestroyBubble.gamePlay_GameClearManager.Check_GameClear();
            }
        }
    }

    /// <summary>
    /// Shoots the bubble.
    /// </summary>
    public void Shoot_Bubble()
    {
        // Fires the ready bubble, so mReadyBubble must be set. It refuses while a swap or move
        // tween runs, during the Oscar tutorial, during a pet animation, or when this bubble has
        // already been shot, so a repeated tap cannot fire the same bubble twice.
        if (isChanging)
        {
            Debug.Log("버블 바꾸는중");
            return;
        }

        if (GamePlayDatas.isOscarTutorial)
        {
            return;
        }

        if (isPetAnim)
        {
            return;
        }

        if (mReadyBubble.isShoot)
        {
            return;
        }

        // Restarts the cannon's "Eff_Cannon" state from its beginning on every shot, using layer
        // -1 and normalized time 0.
        gamePlay_Canon_Top.Shoot_Anim.Play("Eff_Cannon", -1, 0);
        gamePlay_EffectManager.CanonFireEffect();

        // Firing a rainbow or fireball closes the level 6 tutorial popup if it is showing, plays
        // the item button effect, calls the long guide line and spin effect despawn methods, and
        // clears the item manager's matching in-use flag.
        if (mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.RainBowBall)
        {
            if (tutorial_Manager != null)
            {
                if (tutorial_Manager.isTutorialViewing && GamePlayDatas.currentPlayLevel == 6)
                {
                    tutorial_Manager.Popup_Close_Tutorial6();
                    tutorial_Manager = null;
                }
            }

            gamePlay_EffectManager.RainBow_Item_BT_Used();

            gamePlay_EffectManager.LongGuideLine_Effect_DeSpawn();
            gamePlay_EffectManager.RainBowBubble_Spin_Despawn();
            gamePlay_ItemManager.isUsingRainbow = false;
        }
        else if (mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.FireBall)
        {
            if (tutorial_Manager != null)
            {
                if (tutorial_Manager.isTutorialViewing && GamePlayDatas.currentPlayLevel == 6)
                {
                    tutorial_Manager.Popup_Close_Tutorial6();
                    tutorial_Manager = null;
                }
            }

            gamePlay_EffectManager.FireBall_Item_BT_Used();

            gamePlay_EffectManager.LongGuideLine_Effect_DeSpawn();
            gamePlay_EffectManager.RainBowBubble_Spin_Despawn();
            gamePlay_ItemManager.isUsingFireball = false;
        }
        else
        {
            // A plain shot removes only the long guide line effect, and only when that effect
            // exists.
            if (gamePlay_AimLine.isLongGuideLine)
            {
                if (gamePlay_EffectManager.Canon_GuideLine_Effect != null)
                {
                    gamePlay_EffectManager.LongGuideLine_Effect_DeSpawn();
                }
            }
        }
        // The guide line is deleted before Shoot starts the bubble moving. isReadyBubble is then
        // cleared, so the flying bubble is no longer marked as the one in the cannon.
        gamePlay_AimLine.DeleteGuideLine();
        mReadyBubble.Shoot();
        mReadyBubble.isReadyBubble = false;

        if( isBuggleFriend )
        {
            this.currentBuggleFriend.EndBubbleEffect();
        }

        // Each boss mode shot advances the queen gauge. The attack itself is decided later by
        // Check_BossMode_ShootingCount.
        if (GamePlayDatas.GameMode == GamePlayDatas.GameMode_Boss)
        {
            BossMode_ShootCount();
        }
    }

    /// <summary>
    /// Bosses the mode_ count.
    /// </summary>
    public void BossMode_ShootCount()
    {
        Shooting_Count++;

        queenAnimation_Manager.SetGauge(Shooting_Count);
    }

    /// <summary>
    /// Checks the boss mode_ shooting count.
    /// </summary>
    public void Check_BossMode_ShootingCount()
    {
        // With no shots left, the gauge is emptied and no attack happens.
        if ((Ball_Count + Ball_Count_Kathy) == 0)
        {
            Shooting_Count = 0;
            queenAnimation_Manager.SetGauge(Shooting_Count);
            return;
        }
        int highPos = 0;

        // After five counted shots the queen attacks and the state becomes BOSSATTACK. ReadyBubble
        // and MoveToShootPoint_Complete leave this state alone, and Queen_Reset later sets READY.
        if (Shooting_Count >= 5)
        {
            GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_BOSSATTACK;
            List<Bubble> changeBubbleList = new List<Bubble>();

            // Only the visible part of the grid is searched. The scan starts ViewBubbleCount
            // before GetLastPos on the second index, clamped at 0, so a last position of 20 with
            // 11 visible starts the scan at 9.
            highPos = gamePlay_BubbleSetter.GetLastPos() - GamePlayDatas.ViewBubbleCount;

            if (highPos < 0)
            {
                highPos = 0;
            }

            for (int j = highPos; j < GamePlayDatas.Bubble_Tile.GetLength(1); j++)
            {
                for (int i = 0; i < GamePlayDatas.Bubble_Tile.GetLength(0); i++)
                {
                    if (GamePlayDatas.Bubble_Tile[i, j] != null)
                    {
                        // Candidates are plain coloured bubbles with no obstacle, plug, honey chip
                        // or bug attached, a placed grid position, and no drop in progress.
                        if (GamePlayDatas.Bubble_Tile[i, j].CurrentBubbleType == Define_GamePlay.BubbleType.Green_Bubble ||
                            GamePlayDatas.Bubble_Tile[i, j].CurrentBubbleType == Define_GamePlay.BubbleType.Purple_Bubble ||
                            GamePlayDatas.Bubble_Tile[i, j].CurrentBubbleType == Define_GamePlay.BubbleType.Red_Bubble ||
                            GamePlayDatas.Bubble_Tile[i, j].CurrentBubbleType == Define_GamePlay.BubbleType.Yellow_Bubble)
                        {
                            if (GamePlayDatas.Bubble_Tile[i, j].CurrentObstacleType == Define_GamePlay.ObstacleType.None &&
                                GamePlayDatas.Bubble_Tile[i, j].CurrentObstacle == Define_GamePlay.CurrentObstacle.None &&
                                GamePlayDatas.Bubble_Tile[i, j].CurrentPlugType == Define_GamePlay.PlugType.None &&
                                GamePlayDatas.Bubble_Tile[i, j].CurrentHoneyChipType == Define_GamePlay.HoneyChipType.None &&
                                !GamePlayDatas.Bubble_Tile[i, j].isLadybug &&
                                !GamePlayDatas.Bubble_Tile[i, j].isMosquito &&
                                !GamePlayDatas.Bubble_Tile[i, j].isMite &&
                                !GamePlayDatas.Bubble_Tile[i, j].isFireFly &&
                                GamePlayDatas.Bubble_Tile[i, j].PosX != -1 &&
                                GamePlayDatas.Bubble_Tile[i, j].PosY != -1 &&
                                !GamePlayDatas.Bubble_Tile[i, j].isDroping)
                            {
                                if (GamePlayDatas.Bubble_Tile[i, j].CurrentPlugType == Define_GamePlay.PlugType.None)
                                {
                                    changeBubbleList.Add(GamePlayDatas.Bubble_Tile[i, j]);
                                }
                            }
                        }
                    }
                }
            }

            // The gauge is zeroed before any bubble is changed.
            queenAnimation_Manager.SetAnimation(Queen.Queen_AnimType.Attack);
            Shooting_Count = 0;
            queenAnimation_Manager.SetGauge(Shooting_Count);

            ChangeBubble_BossMode(changeBubbleList);
        }
    }

    /// <summary>
    /// Changes the bubble_ boss mode.
    /// </summary>
    /// <param name="changeBubbleList">Change bubble list.</param>
    public void ChangeBubble_BossMode(List<Bubble> changeBubbleList)
    {
        // Changes up to BossAttack_Count random candidates, each removed from the list once picked
        // so it cannot repeat. With 3 candidates and a count of 5, all 3 change. An empty list
        // changes nothing.
        int mode = 0;
        int changeBubbleCount = 0;

        mode = gamePlay_BubbleSetter.gamePlay_GameClearManager.BossAttack_Mode;

        if (changeBubbleList.Count < gamePlay_BubbleSetter.gamePlay_GameClearManager.BossAttack_Count)
        {
            changeBubbleCount = changeBubbleList.Count;
        }
        else
        {
            changeBubbleCount = gamePlay_BubbleSetter.gamePlay_GameClearManager.BossAttack_Count;
        }

        // Mode 0 recolours the bubble. The type changes before the effect is spawned, so the
        // flying effect already uses the new colour, and the bubble's image catches up in
        // Queen_Attack_Effect_End.
        if (mode == 0)
        {
            for (int i = 0; i < changeBubbleCount; i++)
            {
                int change_Tile = 0;
                change_Tile = Random.Range(0, changeBubbleList.Count);
                changeBubbleList[change_Tile].CurrentBubbleType = CheckChangeBubbleColor(changeBubbleList[change_Tile].CurrentBubbleType);

                Queen_Attack_Effect(changeBubbleList[change_Tile],mode);

                changeBubbleList.RemoveAt(change_Tile);
            }
        }
        else
        {
            for (int i = 0; i < changeBubbleCount; i++)
            {
                int change_Tile = 0;
                change_Tile = Random.Range(0, changeBubbleList.Count);
                // Any other mode attaches an obstacle whose enum member name is "O" followed by
                // the mode number, for example "O3" for mode 3. Enum.Parse throws
                // ArgumentException if no such member exists.
                changeBubbleList[change_Tile].CurrentObstacleType = (Define_GamePlay.ObstacleType)System.Enum.Parse(typeof(Define_GamePlay.ObstacleType), "O" + mode.ToString());

                Queen_Attack_Effect(changeBubbleList[change_Tile], mode);

                changeBubbleList.RemoveAt(change_Tile);
            }
        }
    }

    /// <summary>
    /// Queens the attack_ effect.
    /// </summary>
    /// <param name="changeBubble">Change bubble.</param>
    public void Queen_Attack_Effect(Bubble changeBubble,int mode)
    {
        Transform spwan_pos_Effect = null;
        Transform spwan_BubbleGauge_Effect = null;

        // The effect prefab is chosen by the bubble's current colour, so the bubble must be one of
        // the four plain colours, which the candidate filter in Check_BossMode_ShootingCount
        // ensures.
        if (changeBubble.CurrentBubbleType == Define_GamePlay.BubbleType.Green_Bubble)
        {
            spwan_pos_Effect = PoolManager.Pools["PoolManager"].Spawn("Attack_Bubble_Green");
        }
        else if (changeBubble.CurrentBubbleType == Define_GamePlay.BubbleType.Purple_Bubble)
        {
            spwan_pos_Effect = PoolManager.Pools["PoolManager"].Spawn("Attack_Bubble_Purple");

        }
        else if (changeBubble.CurrentBubbleType == Define_GamePlay.BubbleType.Red_Bubble)
        {
            spwan_pos_Effect = PoolManager.Pools["PoolManager"].Spawn("Attack_Bubble_Red");

        }
        else if (changeBubble.CurrentBubbleType == Define_GamePlay.BubbleType.Yellow_Bubble)
        {
            spwan_pos_Effect = PoolManager.Pools["PoolManager"].Spawn("Attack_Bubble_Yellow");

        }

        // For obstacle modes, the effect's first child shows a bug character sprite; a mode not
        // listed leaves the sprite the pooled effect already had. Mode 0 hides that child's
        // renderer instead.
        if (mode != 0)
        {
            if (mode == 1)
            {
                spwan_pos_Effect.GetChild(0).GetComponent<tk2dSprite>().SetSprite("Bubble_character_01_Fly");
            }
            else if (mode == 2)
            {
                spwan_pos_Effect.GetChild(0).GetComponent<tk2dSprite>().SetSprite("Bubble_character_02_RhinoBeetle");
            }
            else if (mode == 3)
            {
                spwan_pos_Effect.GetChild(0).GetComponent<tk2dSprite>().SetSprite("Bubble_character_03_Ant");
            }
            else if (mode == 4)
            {
                spwan_pos_Effect.GetChild(0).GetComponent<tk2dSprite>().SetSprite("Bubble_character_04_Scolpion");
            }
            else if (mode == 5)
            {
                spwan_pos_Effect.GetChild(0).GetComponent<tk2dSprite>().SetSprite("Bubble_character_05_Ceterpillar");
            }
            else if (mode == 6)
            {
                spwan_pos_Effect.GetChild(0).GetComponent<tk2dSprite>().SetSprite("Bubble_character_06_FlyBug");
            }
            else if (mode == 7)
            {
                spwan_pos_Effect.GetChild(0).GetComponent<tk2dSprite>().SetSprite("Bubble_character_07_Spider");
            }
            else if (mode == 8)
            {
                spwan_pos_Effect.GetChild(0).GetComponent<tk2dSprite>().SetSprite("Bubble_character_08_LadyBug");
            }
            else if (mode == 9)
            {
                spwan_pos_Effect.GetChild(0).GetComponent<tk2dSprite>().SetSprite("Bubble_character_09_Cicada");
            }

            else if (mode == 10)
            {
                spwan_pos_Effect.GetChild(0).GetComponent<tk2dSprite>().SetSprite("Bubble_character_10_ButterFly");
            }
            else if (mode == 11)
            {
                spwan_pos_Effect.GetChild(0).GetComponent<tk2dSprite>().SetSprite("Bubble_character_11_Mosquito");
            }
            else if (mode == 12)
            {
                spwan_pos_Effect.GetChild(0).GetComponent<tk2dSprite>().SetSprite("Bubble_character_12_FireFly");
            }
            else if (mode == 13)
            {
                spwan_pos_Effect.GetChild(0).GetComponent<tk2dSprite>().SetSprite("Bubble_character_13_StinkBug");
            }
            else if (mode == 14)
            {
                spwan_pos_Effect.GetChild(0).GetComponent<tk2dSprite>().SetSprite("Bubble_character_14_Moth");
            }
            else if (mode == 15)
            {
                spwan_pos_Effect.GetChild(0).GetComponent<tk2dSprite>().SetSprite("Bubble_character_15_DungBeetle");
            }
            else if (mode == 16)
            {
                spwan_pos_Effect.GetChild(0).GetComponent<tk2dSprite>().SetSprite("Bubble_character_16_Mite");
            }
            else if (mode == 17)
            {
                spwan_pos_Effect.GetChild(0).GetComponent<tk2dSprite>().SetSprite("Bubble_character_17_Stickbug");
            }
            else if (mode == 18)
            {
                spwan_pos_Effect.GetChild(0).GetComponent<tk2dSprite>().SetSprite("Bubble_character_18_Dragonfly");
            }
            else if (mode == 19)
            {
                spwan_pos_Effect.GetChild(0).GetComponent<tk2dSprite>().SetSprite("Bubble_character_18_Dragonfly");
            }
        }
        else
        {
            spwan_pos_Effect.GetChild(0).GetComponent<MeshRenderer>().enabled = false;
        }


        // The effect starts at a fixed offset on the queen with a local z of -100, and a gauge
        // effect is spawned beside it.
        spwan_pos_Effect.parent = queenAnimation_Manager.transform;
        spwan_pos_Effect.localPosition = new Vector3(0.75f, 0.42f, -100);
        spwan_BubbleGauge_Effect = PoolManager.Pools["PoolManager"].Spawn("Eff_Boss_Gauge");
        spwan_BubbleGauge_Effect.parent = queenAnimation_Manager.transform;
        spwan_BubbleGauge_Effect.localPosition = new Vector3(-0.84f,-0.61f,-1);

        // Tweens the effect in 0.3 seconds to the bubble's world position, 100 units lower in z.
        // The three OnComplete parameters are read back by index in Queen_Attack_Effect_End, so
        // their order must match.
        HOTween.To(spwan_pos_Effect, 0.3f,
            new TweenParms().Prop("position", new Vector3(changeBubble.transform.position.x, changeBubble.transform.position.y, changeBubble.transform.position.z - 100))
            .Ease(EaseType.Linear)
            .OnComplete(Queen_Attack_Effect_End, changeBubble, spwan_pos_Effect, spwan_BubbleGauge_Effect));
    }

    /// <summary>
    /// Queens the attack_ effect_ end.
    /// </summary>
    /// <param name="e">The e.</param>
    public void Queen_Attack_Effect_End(TweenEvent e)
    {
        // Unpacks the tween parameters in the order Queen_Attack_Effect passed them: bubble,
        // flying effect, gauge effect.
        Bubble changeBubble = ((object[])e.parms)[0] as Bubble;
        Transform AttackPos_Effect = ((object[])e.parms)[1] as Transform;
        Transform AttackBubbleGauge_Effect = ((object[])e.parms)[2] as Transform;

        PoolManager.Pools["PoolManager"].Despawn(AttackPos_Effect);
        AudioPlay_Manager.InGame_Play_Queen_Translate();

        // Redraws the bubble from its new type or obstacle, then spawns a hit effect 10 units
        // lower in z than the bubble. Both the hit effect and the gauge effect are despawned a
        // second later by their coroutines. Queen_Reset runs once for each changed bubble.
        changeBubble.SetBubbleImg();
        var attackEffect = PoolManager.Pools["PoolManager"].Spawn("Eff_Queen_Attack");
        attackEffect.position = new Vector3(changeBubble.gameObject.transform.position.x, changeBubble.gameObject.transform.position.y, changeBubble.gameObject.transform.position.z - 10);
        StartCoroutine(ChangeBubbleEffectReset(attackEffect));
        StartCoroutine(Queen_Reset(AttackBubbleGauge_Effect));
    }

    /// <summary>
    /// Changes the bubble effect reset.
    /// </summary>
    /// <returns>The bubble effect reset.</returns>
    /// <param name="effect">Effect.</param>
    public IEnumerator ChangeBubbleEffectReset(Transform effect)
    {
        // Returns the hit effect to the pool after one second.
        yield return new WaitForSeconds(1.0f);
        PoolManager.Pools["PoolManager"].Despawn(effect);
    }

    /// <summary>
    /// Qs the reset.
    /// </summary>
    /// <returns>The qReset.</returns>
    public IEnumerator Queen_Reset(Transform Attack_Eff)
    {
        // One second after the hit, despawns the gauge effect and runs the clear check. Unless the
        // level is won or lost, or the dung beetle start is set, the state goes back to READY,
        // which ends BOSSATTACK.
        yield return new WaitForSeconds(1.0f);
        PoolManager.Pools["PoolManager"].Despawn(Attack_Eff);
        gamePlay_BubbleSetter.gamePlay_GameClearManager.Before_ClearCheck();
        gamePlay_BubbleSetter.gamePlay_GameClearManager.Check_GameClear();

        if (GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_SUCCESS &&
            GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_FAILED)
        {
            if (StaticSet.IS_LOG_INGAME)
            {
                Debug.Log("?!?!?!?!?!?!?!?!? = " + GamePlayDatas.CURRENT_STATE);
            }

            if (!this.isDungBeetle_Start)
            {
                GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_READY;
            }
        }
    }

    /// <summary>
    /// Checks the change bubble color.
    /// </summary>
    /// <returns>The change bubble color.</returns>
    /// <param name="bubble_color">Bubble color.</param>
    public Define_GamePlay.BubbleType CheckChangeBubbleColor(Define_GamePlay.BubbleType bubble_color)
    {
        // Rolls 1 to 3 and maps the roll to one of the three other plain colours, so a plain
        // colour always changes: red with a roll of 2 becomes purple. Any other type is returned
        // unchanged.
        int color = 0;

        color = Random.Range(1, 4);

        if (bubble_color == Define_GamePlay.BubbleType.Green_Bubble)
        {
            if (color == 1)
            {
                bubble_color = Define_GamePlay.BubbleType.Purple_Bubble;
            }
            else if (color == 2)
            {
                bubble_color = Define_GamePlay.BubbleType.Red_Bubble;
            }
            else if (color == 3)
            {
                bubble_color = Define_GamePlay.BubbleType.Yellow_Bubble;
            }
        }
        else if (bubble_color == Define_GamePlay.BubbleType.Purple_Bubble)
        {
            if (color == 1)
            {
                bubble_color = Define_GamePlay.BubbleType.Green_Bubble;
            }
            else if (color == 2)
            {
                bubble_color = Define_GamePlay.BubbleType.Red_Bubble;
            }
            else if (color == 3)
            {
                bubble_color = Define_GamePlay.BubbleType.Yellow_Bubble;
            }
        }
        else if (bubble_color == Define_GamePlay.BubbleType.Red_Bubble)
        {
            if (color == 1)
            {
                bubble_color = Define_GamePlay.BubbleType.Green_Bubble;
            }
            else if (color == 2)
            {
                bubble_color = Define_GamePlay.BubbleType.Purple_Bubble;
            }
            else if (color == 3)
            {
                bubble_color = Define_GamePlay.BubbleType.Yellow_Bubble;
            }
        }
        else if (bubble_color == Define_GamePlay.BubbleType.Yellow_Bubble)
        {
            if (color == 1)
            {
                bubble_color = Define_GamePlay.BubbleType.Green_Bubble;
            }
            else if (color == 2)
            {
                bubble_color = Define_GamePlay.BubbleType.Red_Bubble;
            }
            else if (color == 3)
            {
                bubble_color = Define_GamePlay.BubbleType.Purple_Bubble;
            }
        }

        return bubble_color;
    }

    /// <summary>
    /// The movement of the next ball to move the ready ball from the next
    /// </summary>
    public void MoveToShootPoint()
    {
        // Promotes the next bubble to the cannon: mReadyBubble takes mChangeBubble, is reparented
        // to the start slot, and slides into place in 0.2 seconds. The completion handler then
        // refills the back slot.
        if (StaticSet.IS_LOG_INGAME)
        {
            Debug.Log("MoveToShootPoint ()");
        }

        // A swap or earlier move that is still running blocks this call.
        if (isChanging)
        {
            Debug.LogError("here");
            return;
        }

        if (GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_SUCCESS &&
                GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_FAILED)
            {
                andrewAnimation_Manager.SetAnimation(Andrew.Andrew_AnimType.Throw);
            }

        // The assignment happens before the null check, so with no next bubble mReadyBubble ends
        // up null when the method returns.
        mReadyBubble = mChangeBubble;

        if (mReadyBubble == null)
        {
            Debug.LogError("mReadyBubble is Null !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
            return;
        }

        mReadyBubble.isReadyBubble = true;
        // Setting Transform.parent keeps the world position, so the bubble's local position is now
        // its offset from the start slot. The tween below moves it from that offset to (0, 0, -2).
        mReadyBubble.transform.parent = ShootStartPos_Transform;
        mReadyBubble.transform.localEulerAngles = new Vector3(0, 0, 0);

        // CHANGING blocks Changing_Bubble_Down, which needs READY, and isChanging blocks shots and
        // swaps until the tween completes.
        if (GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_SCROLLING &&
            GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_SUCCESS &&
            GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_FAILED)
        {
            GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_CHANGING;
        }
        isChanging = true;

        HOTween.To(mReadyBubble.transform, 0.2f,
            new TweenParms().Prop("localPosition", new Vector3(0.0f, 0.0f, -2.0f))
            .Ease(EaseType.Linear)
            .OnComplete(MoveToShootPoint_Complete));
    }

    /// <summary>
    /// Ready bubble move to shoot point complete.
    /// </summary>
    private void MoveToShootPoint_Complete()
    {

        // A won or lost level stops here, before isChanging is cleared.
        if (GamePlayDatas.CURRENT_STATE == GamePlayDatas.STATE_SUCCESS ||
            GamePlayDatas.CURRENT_STATE == GamePlayDatas.STATE_FAILED)
        {
            return;
        }

        // On the last shot outside HoneyChip mode, if one or no plain colour is left, the ready
        // bubble is recoloured to the scanned colour whatever its type was, rainbow and fireball
        // included. With only purple left it becomes purple, and with no plain colour on the board
        // its type becomes None.
        if ((Ball_Count + Ball_Count_Kathy) <= 1)
        {

            if (GamePlayDatas.GameMode != GamePlayDatas.GameMode_HoneyChip)
            {
                int colorCount = 0;

                bool green = false, purple = false, red = false, yellow = false;

                Define_GamePlay.BubbleType lastBubbleColor = Define_GamePlay.BubbleType.None;

				// Counts distinct colours. The flags make each colour count once, however many
				// bubbles share it.
				for (int j = 0; j < GamePlayDatas.Bubble_Tile.GetLength(1); j++)
	            {
	                for (int i = 0; i < GamePlayDatas.Bubble_Tile.GetLength(0); i++)
	                {
	                    if (GamePlayDatas.Bubble_Tile[i, j] != null)
	                    {
	                        if (GamePlayDatas.Bubble_Tile[i, j].gameObject.activeSelf)
	                        {
	                            if (GamePlayDatas.Bubble_Tile[i, j].CurrentBubbleType == Define_GamePlay.BubbleType.Green_Bubble)
	                            {
	                                if (!green)
	                                {
	                                    colorCount++;
	                                    green = true;
	                                }
	                            }
	                            else if (GamePlayDatas.Bubble_Tile[i, j].CurrentBubbleType == Define_GamePlay.BubbleType.Red_Bubble)
	                            {
	                                if (!red)
	                                {
	                                    colorCount++;
	                                    red = true;
	                                }
	                            }
	                            else if (GamePlayDatas.Bubble_Tile[i, j].CurrentBubbleType == Define_GamePlay.BubbleType.Yellow_Bubble)
	                            {
	                                if (!yellow)
	                                {
	                                    colorCount++;
	                                    yellow = true;
	                                }
	                            }
	                            else if (GamePlayDatas.Bubble_Tile[i, j].CurrentBubbleType == Define_GamePlay.BubbleType.Purple_Bubble)
	                            {
	                                if (!purple)
	                                {
	                                    colorCount++;
	                                    purple = true;
	                                }
	                            }
	                        }
	                    }
	                }
	            }

	            if (colorCount <= 1)
	            {
	                // The second scan keeps the last plain colour it meets, in the same order
	                // ReadyBubble_LastRainBow uses.
	                for (int j = 0; j < GamePlayDatas.Bubble_Tile.GetLength(1); j++)
	                {
	                    for (int i = 0; i < GamePlayDatas.Bubble_Tile.GetLength(0); i++)
	                    {
	                        if (GamePlayDatas.Bubble_Tile[i, j] != null)
	                        {
	                            if (GamePlayDatas.Bubble_Tile[i, j].gameObject.activeSelf)
	                            {
	                                if (GamePlayDatas.Bubble_Tile[i, j].CurrentBubbleType == Define_GamePlay.BubbleType.Green_Bubble)
	                                {
	                                    lastBubbleColor = GamePlayDatas.Bubble_Tile[i, j].CurrentBubbleType;
	                                }
	                                else if (GamePlayDatas.Bubble_Tile[i, j].CurrentBubbleType == Define_GamePlay.BubbleType.Red_Bubble)
	                                {
	                                    lastBubbleColor = GamePlayDatas.Bubble_Tile[i, j].CurrentBubbleType;
	                                }
	                                else if (GamePlayDatas.Bubble_Tile[i, j].CurrentBubbleType == Define_GamePlay.BubbleType.Yellow_Bubble)
	                                {
	                                    lastBubbleColor = GamePlayDatas.Bubble_Tile[i, j].CurrentBubbleType;
	                                }
	                                else if (GamePlayDatas.Bubble_Tile[i, j].CurrentBubbleType == Define_GamePlay.BubbleType.Purple_Bubble)
	                                {
	                                    lastBubbleColor = GamePlayDatas.Bubble_Tile[i, j].CurrentBubbleType;
	                                }
	                            }
	                        }
	                    }
	                }

	                mReadyBubble.CurrentBubbleType = lastBubbleColor;
	                mReadyBubble.SetBubbleImg();
	                mReadyBubble.transform.localPosition = new Vector3(0.0f, 0.0f, -2.0f);
	            }
			}
        }
        isChanging = false;

        if (StaticSet.IS_LOG_INGAME)
        {
            Debug.Log("GamePlayDatas.CURRENT_STATE = " + GamePlayDatas.CURRENT_STATE);
        }

        // Restores item effects on the new ready bubble. With the long guide line active, the
        // guide effect always respawns, along with the spin or fireball effect for those types.
        // Without it, the guide effect appears only for a rainbow or fireball.
        if (mReadyBubble != null)
        {
            if (gamePlay_AimLine.isLongGuideLine)
            {
                gamePlay_EffectManager.LongGuideLine_Effect_Spawn();
                if (mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.RainBowBall)
                {
                    gamePlay_EffectManager.RainBowBubble_Spin_Spawn(mReadyBubble.transform);
                }
                else if (mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.FireBall)
                {
                    gamePlay_EffectManager.FireBallBubble_Spawn(mReadyBubble.transform);
                }
            }
            else
            {
                if (mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.RainBowBall)
                {
                    gamePlay_EffectManager.LongGuideLine_Effect_Spawn();
                    gamePlay_EffectManager.RainBowBubble_Spin_Spawn(mReadyBubble.transform);
                }
                else if (mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.FireBall)
                {
                    gamePlay_EffectManager.LongGuideLine_Effect_Spawn();
                    gamePlay_EffectManager.FireBallBubble_Spawn(mReadyBubble.transform);
                }
            }
        }

        // During a boss attack, the clear check and READY reset are left to Queen_Reset.
        if (GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_BOSSATTACK)
        {
            gamePlay_BubbleSetter.gamePlay_GameClearManager.Before_ClearCheck();
            gamePlay_BubbleSetter.gamePlay_GameClearManager.Check_GameClear();
            if (GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_SUCCESS &&
                 GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_FAILED &&
                 GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_TUTORIAL &&
                 GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_SCROLLING &&
                 GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_STARTSCROLLING)
            {
                if (StaticSet.IS_LOG_INGAME)
                {
                    Debug.Log("?!?!?!?!?!?!?!?!? = " + GamePlayDatas.CURRENT_STATE);
                }

                if (!this.isDungBeetle_Start)
                {
                    GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_READY;
                }
            }
        }

        // Refills the back slot now that the front slot is settled.
        ReadyBubble();

        if (isFirstFireball)
        {
            isFirstFireball = false;
            SetFirstBuggleFriendsAnimation();
        }

        Check_BuggleFriend_Action();

        // A stink bug forces automatic shots. At a count of 2 with more than one shot left, the
        // count drops to 1 and Delay_StinkBug fires after 1.3 seconds. At any other positive
        // count, Shoot_LastStink fires after 1 second, lowers the count and destroys the stink bug
        // obstacle. STATE_SHOOT keeps a swap from starting meanwhile, and a count of 0 clears the
        // flag.
        if (gamePlay_DestroyBubble.isStinkBug)
        {
            Debug.LogFormat("Debug : {0}", gamePlay_BubbleSetter.gamePlay_GameClearManager.isClearCheck);

            if (this.gamePlay_DestroyBubble.StinkBug_Count > 0)
            {
                if (gamePlay_DestroyBubble.StinkBug_Count == 2 && (Ball_Count + Ball_Count_Kathy) > 1)
                {
                    gamePlay_DestroyBubble.StinkBug_Count--;
                    GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_SHOOT;

                    StartCoroutine(Delay_StinkBug());
                }
                else
                {
                    GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_SHOOT;
                    StartCoroutine(Shoot_LastStink());
                }
            }
            else
            {
                if (gamePlay_DestroyBubble.StinkBug_Count == 0)
                {
                    gamePlay_DestroyBubble.isStinkBug = false;
                }
            }
        }
    }

    /// <summary>
    /// Shoots the last stink.
    /// </summary>
    /// <returns>The last stink.</returns>
    IEnumerator Shoot_LastStink()
    {
        // Before firing, it checks again that no clear check is running and that the stink bug is
        // still active. Otherwise it clears the flag and stops.
        yield return new WaitForSeconds(1.0f);

        if (gamePlay_BubbleSetter.gamePlay_GameClearManager.isClearCheck || !this.gamePlay_DestroyBubble.isStinkBug)
        {
            Debug.LogFormat("       Debug Interruppted Shoot_LastStink : {0}, {1}", gamePlay_BubbleSetter.gamePlay_GameClearManager.isClearCheck, this.gamePlay_DestroyBubble.isStinkBug);
            this.gamePlay_DestroyBubble.isStinkBug = false;
            yield break;
        }
        this.gamePlay_DestroyBubble.StinkBug_Count--;

        // With one shot or fewer left, the stink bug ends after this shot.
        if ((Ball_Count + Ball_Count_Kathy) <= 1)
        {
            Debug.Log("Bubble Count = 0");
            this.gamePlay_DestroyBubble.isStinkBug = false;
        }
        else
        {
            Debug.Log("Bubble Count = " + Ball_Count);
        }

        // Aims the cannon for the stink bug before the automatic Shoot_Bubble, which still applies
        // its usual guards. The obstacle is destroyed after the shot.
        gamePlay_Canon_Top.SetStinkBug_Aim();

        AudioPlay_Manager.Stinkbug_Attack();

        Shoot_Bubble();

        gamePlay_DestroyBubble.Obstacle_StinkBugObj.DestroyObstacle();
    }

    /// <summary>
    /// Delaies the stink bug.
    /// </summary>
    /// <returns>The stink bug.</returns>
    IEnumerator Delay_StinkBug()
    {
        // Runs the same checks as Shoot_LastStink, but fires without changing the count or
        // destroying the obstacle.
        yield return new WaitForSeconds(1.3f);

        if (gamePlay_BubbleSetter.gamePlay_GameClearManager.isClearCheck || !this.gamePlay_DestroyBubble.isStinkBug)
        {
            Debug.LogFormat("       Debug Interruppted Delay_StinkBug : {0}, {1}", gamePlay_BubbleSetter.gamePlay_GameClearManager.isClearCheck, this.gamePlay_DestroyBubble.isStinkBug);
            this.gamePlay_DestroyBubble.isStinkBug = false;
            yield break;
        }

        gamePlay_Canon_Top.SetStinkBug_Aim();

        AudioPlay_Manager.Stinkbug_Attack();

        Shoot_Bubble();
    }

    /// <summary>
    /// Check the buddle friendS action
    /// </summary>
    public void Check_BuggleFriend_Action()
    {
        // When the pet's combo skill condition holds and the combo differs from the last one that
        // triggered it, the ready bubble is hidden and the friend throws instead. Storing the
        // combo prevents repeats: combo 3 triggers once, a later check still at 3 does nothing,
        // and 4 can trigger again.
        if( isBuggleFriend )
        {
            if (this.currentBuggleFriend.PetSkillConditionCheck(EnumSkillConditionType.COMBO, gamePlay_DestroyBubble.gamePlay_ComboManager.current_Combo) )
            {
                if (this.Before_FriendCombo != gamePlay_DestroyBubble.gamePlay_ComboManager.current_Combo)
                {
                    mReadyBubble.gameObject.SetActive(false);
                    currentBuggleFriend.SetBubbleColor();
                    currentBuggleFriend.SetAnim_Throw();

                    Before_FriendCombo = gamePlay_DestroyBubble.gamePlay_ComboManager.current_Combo;
                }
            }
        }
    }

    /// <summary>
    /// Changing the bubble to down
    /// </summary>
    public void Changing_Bubble_Down()
    {
        // First half of a swap: with a swappable ready bubble and the game in READY, the state
        // moves to CHANGING. Changing_Bubble_Up completes the swap only from that state.
        if (mReadyBubble != null)
        {
            // M1 and FeatherBall ready bubbles cannot be swapped, and no swap starts without a
            // ready bubble.
            if (mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.M1 ||
                    mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.FeatherBall)
            {
                return;
            }
        }
        else
        {
            return;
        }
        if (isPetAnim)
        {
            return;
        }
		
		if (mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.RainBowBall)
        {
            return;
        }
		
		if (mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.FireBall)
        {
            return;
        }

        // No swap is allowed while the aim line is being drawn.
        if (isDrawAimLine)
        {
            return;
        }
		
		// With fewer than two shots left, a swap is refused unless a rainbow or fireball is
		// involved. A special ready bubble has already returned above, so here only a rainbow or
		// fireball next bubble lets the swap go on.
		if (mReadyBubble != null && mChangeBubble != null)
        {
            if ((Ball_Count + Ball_Count_Kathy) < 2 && mReadyBubble.CurrentBubbleType != Define_GamePlay.BubbleType.RainBowBall && mChangeBubble.CurrentBubbleType != Define_GamePlay.BubbleType.RainBowBall && mReadyBubble.CurrentBubbleType != Define_GamePlay.BubbleType.FireBall && mChangeBubble.CurrentBubbleType != Define_GamePlay.BubbleType.FireBall)
            {
            return;
            }
        }

        if (GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_READY)
        {
            return;
        }

        GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_CHANGING;

        isDrawAimLine = false;
    }

    /// <summary>
    /// Changing the bubble to up
    /// </summary>
    public void Changing_Bubble_Up()
    {
        // Second half of a swap. It uses the same guards as Changing_Bubble_Down but requires
        // CHANGING, the state that Changing_Bubble_Down set.
        if (mReadyBubble != null)
        {
            if (mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.M1 ||
                    mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.FeatherBall)
            {
                return;
            }
        }
        else
        {
            return;
        }

        if (isPetAnim)
        {
            return;
        }
			
        if (mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.RainBowBall)
        {
            return;
        }
        
        if (mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.FireBall)
        {
            return;
        }

        if (isDrawAimLine)
        {
            return;
        }
		
		if (mReadyBubble != null && mChangeBubble != null)
        {
            if ((Ball_Count + Ball_Count_Kathy) < 2 && mReadyBubble.CurrentBubbleType != Define_GamePlay.BubbleType.RainBowBall && mChangeBubble.CurrentBubbleType != Define_GamePlay.BubbleType.RainBowBall && mReadyBubble.CurrentBubbleType != Define_GamePlay.BubbleType.FireBall && mChangeBubble.CurrentBubbleType != Define_GamePlay.BubbleType.FireBall)
            {
            return;
            }
        }

        if (GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_CHANGING)
        {
            return;
        }

        Change_Bubble();
    }

    /// <summary>
    /// Changes the bubble.
    /// </summary>
    public void Change_Bubble()
    {
        // While a fly bug is active, the swap is cancelled: the clear check runs and, unless the
        // level is won or lost, the state goes back to READY.
        if (gamePlay_DestroyBubble.isFlybug)
        {
            gamePlay_BubbleSetter.gamePlay_GameClearManager.Before_ClearCheck();
            gamePlay_BubbleSetter.gamePlay_GameClearManager.Check_GameClear();
            if (GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_SUCCESS &&
                GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_FAILED)
            {
                if (StaticSet.IS_LOG_INGAME)
                {
                    Debug.Log("?!?!?!?!?!?!?!?!? = " + GamePlayDatas.CURRENT_STATE);
                }

                GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_READY;

                return;
            }
        }

        if (isChanging)
        {
            return;
        }

        // On level 3, a swap also confirms the tutorial popup if it is showing.
        if (tutorial_Manager != null)
        {
            if (tutorial_Manager.isTutorialViewing && GamePlayDatas.currentPlayLevel == 3)
            {
                tutorial_Manager.Click_OK_BT();
                tutorial_Manager = null;
            }
        }

        // Exchanges the two references and their isReadyBubble flags, then parents both bubbles to
        // Rotation_Pos and turns it 180 degrees in 0.2 seconds. The pivot sits midway between the
        // slots, so the turn carries each bubble to the other slot: with slots at (0, 0) and (2,
        // 0) and the pivot at (1, 0), a half turn maps (0, 0) to (2, 0).
        if (GamePlayDatas.CURRENT_STATE == GamePlayDatas.STATE_CHANGING)
        {
            AudioPlay_Manager.InGame_Play_Bubble_Change();

            if (GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_SUCCESS &&
                    GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_FAILED)
            {
                andrewAnimation_Manager.SetAnimation(Andrew.Andrew_AnimType.Throw);
            }
			
			isChanging = true;

            // This local hides the field of the same name, so the field is not changed here.
            Bubble beforeReadyBubble = null;

            beforeReadyBubble = mReadyBubble;

            Debug.Log("Changing");

            mReadyBubble = mChangeBubble;
            mReadyBubble.isReadyBubble = true;

            mChangeBubble = beforeReadyBubble;
            mChangeBubble.isReadyBubble = false;

            CurrentReadyBubbleType = mReadyBubble.CurrentBubbleType;

			mReadyBubble.transform.parent = Rotation_Pos;
			mChangeBubble.transform.parent = Rotation_Pos;
		
		    HOTween.To(Rotation_Pos, 0.2f,
			    new TweenParms().Prop("rotation", new Vector3(0, 0, 180))
                .Ease(EaseType.Linear)
                .OnComplete(Chage_Bubble_Complete));
        }
    }

    /// <summary>
    /// Chages the bubble complete.
    /// </summary>
    private void Chage_Bubble_Complete()
    {
        if (mReadyBubble == null)
        {
            if (StaticSet.IS_LOG_INGAME)
            {
                Debug.Log("mReadyBubble is Null !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
            }
            return;
        }

        // Finishes a swap: each bubble is reparented to its new slot, and both bubbles and the
        // pivot are set back to zero rotation.
        mReadyBubble.transform.parent = ShootStartPos_Transform;
		mChangeBubble.transform.parent = ShootReadyPos_Transform;

		mReadyBubble.transform.localEulerAngles = new Vector3(0, 0, 0);
		mChangeBubble.transform.localEulerAngles = new Vector3(0, 0, 0);
		// Resetting the pivot is needed because Change_Bubble tweens to an absolute 180 degrees; a
		// pivot left at 180 would not move on the next swap.
		Rotation_Pos.transform.localEulerAngles = new Vector3 (0, 0, 0);
		
		// With the long guide line active, its effect always respawns. A rainbow or fireball moved
		// to the back calls RainBowBubble_Changing_Spin_Despawn when its effect exists, and one
		// moved to the front gets its effect spawned on it.
		if (gamePlay_AimLine.isLongGuideLine)
		{
		    gamePlay_EffectManager.LongGuideLine_Effect_Spawn();
                
            if (mChangeBubble.CurrentBubbleType == Define_GamePlay.BubbleType.RainBowBall)
            {
                if (gamePlay_EffectManager.RainbowBubble_Spin_Effect != null)
                {
                        gamePlay_EffectManager.RainBowBubble_Changing_Spin_Despawn();
                    }
                }

                if (mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.RainBowBall)
                {
                    gamePlay_EffectManager.RainBowBubble_Spin_Spawn(mReadyBubble.transform);
                }

                if (mChangeBubble.CurrentBubbleType == Define_GamePlay.BubbleType.FireBall)
                {
                    if (gamePlay_EffectManager.FireBallBubble_Effect != null)
                    {
                gamePlay_EffectManager.RainBowBubble_Changing_Spin_Despawn();
                    }
                }

                if (mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.FireBall)
                {
                gamePlay_EffectManager.FireBallBubble_Spawn(mReadyBubble.transform);
            }
        }
        else
        {
            // Without the item, only the first matching case runs. A rainbow or fireball moved to
            // the front gets the guide effect and its own effect. One moved to the back has the
            // guide effect despawned and RainBowBubble_Changing_Spin_Despawn called when its
            // effect exists.
            if (mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.RainBowBall)
            {
                gamePlay_EffectManager.LongGuideLine_Effect_Spawn();
                gamePlay_EffectManager.RainBowBubble_Spin_Spawn(mReadyBubble.transform);
            }
            else if (mChangeBubble.CurrentBubbleType == Define_GamePlay.BubbleType.RainBowBall)
            {
                gamePlay_EffectManager.LongGuideLine_Effect_DeSpawn();
                if (gamePlay_EffectManager.RainbowBubble_Spin_Effect != null)
                {
                    gamePlay_EffectManager.RainBowBubble_Changing_Spin_Despawn();
                }
            }
            else if (mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.FireBall)
            {
                gamePlay_EffectManager.LongGuideLine_Effect_Spawn();
                gamePlay_EffectManager.FireBallBubble_Spawn(mReadyBubble.transform);
            }
            else if (mChangeBubble.CurrentBubbleType == Define_GamePlay.BubbleType.FireBall)
            {
                gamePlay_EffectManager.LongGuideLine_Effect_DeSpawn();
                if (gamePlay_EffectManager.FireBallBubble_Effect != null)
                {
                    gamePlay_EffectManager.RainBowBubble_Changing_Spin_Despawn();
                }
            }
        }

        // Closes like the other handlers: back to READY unless the level is won, lost or
        // scrolling, or the dung beetle start is set.
        gamePlay_BubbleSetter.gamePlay_GameClearManager.Before_ClearCheck();
        gamePlay_BubbleSetter.gamePlay_GameClearManager.Check_GameClear();

        if (GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_SUCCESS &&
            GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_FAILED &&
            GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_SCROLLING
            && GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_STARTSCROLLING)
        {
            if (StaticSet.IS_LOG_INGAME)
            {
                Debug.Log("?!?!?!?!?!?!?!?!? = " + GamePlayDatas.CURRENT_STATE);
            }

            if (!this.isDungBeetle_Start)
            {
                GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_READY;
            }
        }

        // isChanging is cleared last, so the next shot or swap goes through only after the state
        // is settled.
        isChanging = false;
    }

    /// <summary>
    /// Throws the ball delay.
    /// </summary>
    /// <returns>The ball delay.</returns>
    IEnumerator ThrowBallDelay()
    {
        // Waits 0.2 seconds and ends without any other effect.
        yield return new WaitForSeconds(0.2F);
    }

    /// <summary>
    /// Changing_m changebubble.
    /// </summary>
    /// <returns>The changebubble.</returns>
    /// <param name="bubbleColor">Bubble color.</param>
    public string Changing_mChangebubble(string bubbleColor)
    {
        // Narrows a drawn colour name to the colours still on the board. In HoneyChip mode, or
        // with all four plain colours present, the input is kept. Otherwise the input is ignored
        // and one present colour is picked uniformly, so with only red and yellow left each has an
        // even chance whatever the weights say.
        int remainBubbleCount = 0;
        bool green = false, purple = false, red = false, yellow = false;
        List<Define_GamePlay.BubbleType> remainBubbleList = new List<Define_GamePlay.BubbleType>();
        string bubbleTypes = string.Empty;

        if (GamePlayDatas.GameMode == GamePlayDatas.GameMode_HoneyChip)
            return bubbleColor;

        for (int j = 0; j < GamePlayDatas.Bubble_Tile.GetLength(1); j++)
        {
            for (int i = 0; i < GamePlayDatas.Bubble_Tile.GetLength(0); i++)
            {
                if (GamePlayDatas.Bubble_Tile[i, j] != null)
                {
                    if (GamePlayDatas.Bubble_Tile[i, j].gameObject.activeSelf)
                    {
                        if (GamePlayDatas.Bubble_Tile[i, j].CurrentBubbleType == Define_GamePlay.BubbleType.Green_Bubble)
                        {
                            if (!green)
                            {
                                remainBubbleCount++;
                                green = true;
                            }
                        }
                        else if (GamePlayDatas.Bubble_Tile[i, j].CurrentBubbleType == Define_GamePlay.BubbleType.Red_Bubble)
                        {
                            if (!red)
                            {
                                remainBubbleCount++;
                                red = true;
                            }
                        }
                        else if (GamePlayDatas.Bubble_Tile[i, j].CurrentBubbleType == Define_GamePlay.BubbleType.Yellow_Bubble)
                        {
                            if (!yellow)
                            {
                                remainBubbleCount++;
                                yellow = true;
                            }
                        }
                        else if (GamePlayDatas.Bubble_Tile[i, j].CurrentBubbleType == Define_GamePlay.BubbleType.Purple_Bubble)
                        {
                            if (!purple)
                            {
                                remainBubbleCount++;
                                purple = true;
                            }
                        }
                    }
                }
            }
        }

        if (remainBubbleCount >= 4)
        {
            return bubbleColor;
        }
        if (green)
        {
            remainBubbleList.Add(Define_GamePlay.BubbleType.Green_Bubble);
        }
        if (purple)
        {
            remainBubbleList.Add(Define_GamePlay.BubbleType.Purple_Bubble);
        }
        if (red)
        {
            remainBubbleList.Add(Define_GamePlay.BubbleType.Red_Bubble);
        }
        if (yellow)
        {
            remainBubbleList.Add(Define_GamePlay.BubbleType.Yellow_Bubble);
        }
        int bubblePick = 0;
        // The pick is drawn before the empty check but is only used after it. An empty board gives
        // "Yellow_Bubble".
        bubblePick = Random.Range(0, remainBubbleList.Count);

        if (remainBubbleList.Count <= 0)
        {
            bubbleTypes = "Yellow_Bubble";
        }
        else if (remainBubbleList[bubblePick] == Define_GamePlay.BubbleType.Green_Bubble)
        {
            bubbleTypes = "Green_Bubble";
        }
        else if (remainBubbleList[bubblePick] == Define_GamePlay.BubbleType.Red_Bubble)
        {
            bubbleTypes = "Red_Bubble";
        }
        else if (remainBubbleList[bubblePick] == Define_GamePlay.BubbleType.Purple_Bubble)
        {
            bubbleTypes = "Purple_Bubble";
        }
        else if (remainBubbleList[bubblePick] == Define_GamePlay.BubbleType.Yellow_Bubble)
        {
            bubbleTypes = "Yellow_Bubble";
        }

        return bubbleTypes;
    }
}
