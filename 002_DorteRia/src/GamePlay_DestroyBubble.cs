/*
 * Removes bubbles from the hexagonal grid GamePlayDatas.Bubble_Tile and resolves what follows each
 * pop: score, effects and sounds, obstacle creatures set off by popped bubbles, and bubbles left
 * hanging that must fall. The public entry points raise the static IS_DESTROY flag and hand the
 * work to coroutines, which pop entries with short waits and then run ChangeFloatingBubbles, the
 * game-clear checks and deferred insect placement. ResetBubble is the shared per-cell teardown
 * that returns a bubble to the pool. State is shared through per-level flags such as isAnt,
 * isRainbow and isScoreAdd, and the global counter GamePlayDatas.DestroyBubble_Count.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using PathologicalGames;
using Holoville.HOTween;

/// <summary>
/// Scene component that owns bubble removal. Most methods read and write the static grid
/// GamePlayDatas.Bubble_Tile, indexed [column, row], so GetLength(0) is the column count and
/// GetLength(1) the row count. Pooled objects come from and go back to the pool registered as
/// "PoolManager".
/// </summary>
public class GamePlay_DestroyBubble : MonoBehaviour
{
    /// <summary>
    /// Scene references used across the class. The four managers checked in Force_Start are filled
    /// by name lookup if left empty in the inspector. mBubbleSetter and gamePlay_SameBubbleFinder
    /// have no such fallback and must be assigned.
    /// </summary>
    public GamePlay_BubbleSetter mBubbleSetter;
    public GamePlay_SameBubbleFinder gamePlay_SameBubbleFinder;
    public GamePlay_GameClearManager gamePlay_GameClearManager;
    public GamePlay_ScoreManager gamePlay_ScoreManager;
    public GamePlay_ComboManager gamePlay_ComboManager;
    public GamePlay_EffectManager gamePlay_EffectManager;
    /// <summary>
    /// Parent transform for screen-level obstacle creatures. CheckObstacleBubble parents spawned
    /// creatures here, and Clean_Obstacle walks its children to remove them.
    /// </summary>
    public GameObject Obstacle_Set;
    /// <summary>
    /// Used only by FlyTutorial_Delay, which shows the tutorial step that follows the level-8 fly
    /// obstacle.
    /// </summary>
    public Tutorial_Manager tutorial_Manager;

    /// <summary>
    /// Static and therefore shared by every instance. It is raised by each public destroy entry
    /// point so other code can tell a removal is in progress. DestroyBubble_Coroutine and
    /// DestroySpider_Coroutine lower it at their end; DestroyBubble_Force raises and lowers it
    /// within one call.
    /// </summary>
    public static bool IS_DESTROY = false;

    /// <summary>
    /// Per-level obstacle flags. Some record that a single persistent creature exists, so a repeat
    /// trigger adds HP instead of spawning a second one (beetle, ant, flybug, cicada, dung beetle).
    /// Others mark a placement request that DestroyBubble_Coroutine carries out and clears after
    /// the pop (ladybug, mosquito, mite, firefly).
    /// </summary>
    public bool isBeetle = false;
    public bool isStinkBug = false;
    /// <summary>
    /// Number of insect bugs spawned by the O17 branch of CheckObstacleBubble. A third is refused
    /// while this is 2 or more, and Clean_Obstacle only searches for insect bugs when it is above
    /// zero.
    /// </summary>
    public int InsectBug_Count = 0;
    public bool isAnt = false;
    public bool isFlybug = false;
    public bool isCicada = false;
    public bool isDungBeetle = false;
    /// <summary>
    /// Set when a dung beetle is first spawned. It blocks further spawns while it is true, even
    /// though isDungBeetle itself is not set in that branch.
    /// </summary>
    public bool isDungBeetle_Animationing = false;
    public bool isInsectBug = false;
    public bool isLadybug = false;
    public bool isMosquito = false;
    public bool isMite = false;
    public bool isFireFly = false;
    /// <summary>
    /// Together with level 8, enables the fly tutorial when an O1 obstacle is triggered.
    /// </summary>
    public bool isFirstFlyTutorial = false;

    /// <summary>
    /// True only while DestroyBubble_Coroutine handles a pop started by a RainBowBall. While it is
    /// set, ResetBubble skips obstacle triggers and plays the rainbow bomb sound, and
    /// CheckObstacleBubble returns at once.
    /// </summary>
    public bool isRainbow = false;
    /// <summary>
    /// Read here to skip the spider and larva checks in DestroyBubble_Coroutine and to make
    /// CheckObstacleBubble return early. It is not assigned in this class.
    /// </summary>
    public bool isHammer = false;
        
    /// <summary>
    /// The live instance of each single-instance obstacle, kept so later triggers and the HP
    /// updates after a pop can reach it. Each is set when the matching branch of
    /// CheckObstacleBubble spawns one.
    /// </summary>
    public Obstacle_Beetle Obstacle_BeetleObj;
    public Obstacle_StinkBug Obstacle_StinkBugObj;
    public Obstacle_Ant Obstacle_AntObj;
    public Obstacle_Flybug Obstacle_FlybugObj;
    public Obstacle_Cicada Obstacle_CicadaObj;
    public Obstacle_DungBeetle Obstacle_DungBeetleObj;
    public Obstacle_Spider Obstacle_SpiderObj;

    /// <summary>
    /// Emptied at the start of ChangeFloatingBubbles and then read after
    /// gamePlay_SameBubbleFinder.FindFloatingBubble has run. Each entry is either dropped,
    /// collected, or despawned there.
    /// </summary>
    public List<Bubble> floatingBubbleList = new List<Bubble>();
    /// <summary>
    /// In HoneyChip game mode, ChangeFloatingBubbles drops every still-placed bubble in this list
    /// and then empties it. In other modes the list is not read here.
    /// </summary>
    public List<Bubble> HoneychipList = new List<Bubble>();

    /// <summary>
    /// Set to 2 each time a stink bug is spawned.
    /// </summary>
    public int StinkBug_Count = 2;

    /// <summary>
    /// Handshake with ResetBubble. When false, the next bubble that would earn the flat 20 points
    /// earns nothing and sets this back to true, so only one bubble loses its score.
    /// DestroyBubble_Coroutine and DestroyHammer_Coroutine force it back to true when they finish.
    /// </summary>
    public bool isScoreAdd = true;

    /// <summary>
    /// Rebuilt by CheckRemainBubbleColorCount. It lists each of the four plain colours still
    /// present on the board once, in the order first found, so it holds at most four entries.
    /// </summary>
    public List<Define_GamePlay.BubbleType> bubbleTypeList = new List<Define_GamePlay.BubbleType>();

    /// <summary>
    /// Unity calls Start once before the first frame, which ensures the manager references are
    /// filled before any pop.
    /// </summary>
    void Start()
    {
        Force_Start();        
    }

    IEnumerator Tests()
    {
        while(true)
        {
            int rand = Random.Range(0, 5);
            Debug.Log(rand);
            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Fills any manager reference left empty by finding a scene object with the exact name given
    /// and taking its component. It is public so callers can run it before Start. The scene must
    /// contain objects with those names, since GetComponent is called on the Find result without a
    /// check.
    /// </summary>
    public void Force_Start()
    {
        if (gamePlay_GameClearManager == null)
        {
            gamePlay_GameClearManager = GameObject.Find("GamePlay_GameClearManager").GetComponent<GamePlay_GameClearManager>();
        }
        if (gamePlay_ScoreManager == null)
        {
            gamePlay_ScoreManager = GameObject.Find("GamePlay_ScoreManager").GetComponent<GamePlay_ScoreManager>();
        }
        if (gamePlay_ComboManager == null)
        {
            gamePlay_ComboManager = GameObject.Find("GamePlay_ComboManager").GetComponent<GamePlay_ComboManager>();
        }
        if (gamePlay_EffectManager == null)
        {
            gamePlay_EffectManager = GameObject.Find("GamePlay_EffectManager").GetComponent<GamePlay_EffectManager>();
        }
    }

    /// <summary>
    /// Removes one bubble at once, with no delay, without checking the board or triggering
    /// obstacles, and with no floating-bubble pass. Unlike ResetBubble, it adds the bubble's own
    /// bubble_Score rather than the flat 20 points.
    /// </summary>
    public void DestroyBubble_Force(Bubble bData)
    {
        IS_DESTROY = true;

        // The grid slot is cleared and the effect is played while PosX and PosY still hold the
        // real cell. Both must happen before those fields are set to -1 below.
        GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY] = null;
        gamePlay_EffectManager.Effect_BubbleDestroyed(bData.PosX, bData.PosY, bData.CurrentBubbleType);

        bData.PosX = -1;
        bData.PosY = -1;
        bData.CurrentBubbleType = Define_GamePlay.BubbleType.None;
        bData.CurrentCollectType = Define_GamePlay.CollectType.None;
        bData.CurrentObstacleType = Define_GamePlay.ObstacleType.None;
        bData.CurrentPlugType = Define_GamePlay.PlugType.None;
        bData.CurrentHoneyChipType = Define_GamePlay.HoneyChipType.None;
        bData.CurrentClusterType = Define_GamePlay.ClusterType.None;
        // Fields are returned to their pooled defaults (no position, no types, trigger collider,
        // obstacle image visible) so the next spawn from the pool starts clean.
        bData.mCircleCollider2D.isTrigger = true;
        bData.isCluster = false;
        bData.obstacle_Img.GetComponent<MeshRenderer>().enabled = true;

        // The bubble's score is credited and then restored to STANDARD_SCORE, so a bonus value
        // given to this instance does not carry over to its next use from the pool.
        gamePlay_ScoreManager.AddScore(bData.bubble_Score);
        bData.bubble_Score = bData.STANDARD_SCORE;
        
        PoolManager.Pools["PoolManager"].Despawn(bData.gameObject.transform);

        IS_DESTROY = false;
    }

    /// <summary>
    /// Main pop entry point. The coroutine consumes bubbleList: it removes entries during the
    /// spider and larva checks and clears the list when done, so the caller must not keep using it.
    /// </summary>
    public void DestroyBubble(Bubble srcBubble, List<Bubble> bubbleList)
    {
        IS_DESTROY = true;

        StartCoroutine(DestroyBubble_Coroutine(srcBubble, bubbleList));
        
    }
    
    /// <summary>
    /// Raises IS_DESTROY and sends srcBubble into the tornado bubble. Only the source bubble's
    /// movement is started here.
    /// </summary>
    public void DestroyBubble_Tornado(Bubble srcBubble, List<Bubble> bubbleList, Bubble FindTornadoBubble)
    {
        IS_DESTROY = true;

        StartCoroutine(TornadoDelay(srcBubble, bubbleList, FindTornadoBubble));
    }

    IEnumerator TornadoDelay(Bubble srcBubble, List<Bubble> bubbleList, Bubble FindTornadoBubble)
    {
        MoveToTornado(srcBubble, FindTornadoBubble);

        yield return new WaitForSeconds(1.0f);
    }

    /// <summary>
    /// Starts the collision coroutine on the tornado bubble and, in parallel, slides srcBubble onto
    /// the tornado's x and y while shrinking it to zero scale. Both tweens last 0.5 seconds with
    /// linear easing.
    /// </summary>
    public void MoveToTornado(Bubble srcBubble, Bubble FindTornadoBubble)
    {
        StartCoroutine(FindTornadoBubble.SetTornado_Collision(srcBubble));
        // Z is set before the tween starts, and the position tween then reads this new z, so the
        // bubble keeps z = -203 throughout the slide.
        srcBubble.transform.position = new Vector3(srcBubble.transform.position.x, srcBubble.transform.position.y, -203.0f);
        HOTween.To(srcBubble.transform, 0.5f, new TweenParms().Prop("position", new Vector3(FindTornadoBubble.transform.position.x, FindTornadoBubble.transform.position.y, srcBubble.transform.position.z)).Ease(EaseType.Linear));
        HOTween.To(srcBubble.transform, 0.5f, new TweenParms().Prop("localScale", new Vector3(0.0f, 0.0f, 0.0f)).Ease(EaseType.Linear));
    }

    /// <summary>
    /// Hammer entry point. It pops the struck bubble and its six neighbours after a short delay;
    /// see DestroyHammer_Coroutine.
    /// </summary>
    public void DestroyHammer(Bubble srcBubble)
    {
        IS_DESTROY = true;

        StartCoroutine(DestroyHammer_Coroutine(srcBubble));
    }

    /// <summary>
    /// Pops the matched bubbles one every 0.05 seconds, then runs the aftermath in a fixed order:
    /// obstacle HP updates, colour and obstacle refresh, shooter refill, a minimum 0.2-second
    /// pause, the falling or clear check, deferred insect placement, and finally
    /// SetBubblePositionTop. The static DestroyBubble_Count is decremented once per entry popped.
    /// </summary>
    IEnumerator DestroyBubble_Coroutine(Bubble srcBubble, List<Bubble> bubbleList)
    {
        int bPosX = srcBubble.PosX;
        int bPosY = srcBubble.PosY;

        float floatingtime = 0.0f;

        // A rainbow pop is flagged before any bubble is reset, so every ResetBubble call in this
        // pass sees isRainbow and skips obstacle triggers.
        if (srcBubble.CurrentBubbleType == Define_GamePlay.BubbleType.RainBowBall)
        {
            isRainbow = true;
        }
        yield return new WaitForSeconds(0.1f);

        int count = 0;

        // Looks for the first entry carrying an O41 to O46 obstacle. Finding one clears
        // isScoreAdd, which costs exactly one later bubble its 20 points in ResetBubble. Other
        // non-None obstacles are only logged.
        for(int i=0;i<bubbleList.Count;i++)
        {
            if (bubbleList[i].CurrentObstacleType == Define_GamePlay.ObstacleType.O41
                || bubbleList[i].CurrentObstacleType == Define_GamePlay.ObstacleType.O42
                || bubbleList[i].CurrentObstacleType == Define_GamePlay.ObstacleType.O43
                || bubbleList[i].CurrentObstacleType == Define_GamePlay.ObstacleType.O44
                || bubbleList[i].CurrentObstacleType == Define_GamePlay.ObstacleType.O45
                || bubbleList[i].CurrentObstacleType == Define_GamePlay.ObstacleType.O46)
            {
                Debug.LogFormat("!!!! A :{0}, {1}, {2}", bubbleList[i].CurrentBubbleType, bubbleList[i].PosX, bubbleList[i].name);
                isScoreAdd = false;

                break;
            }
            else
            {
                if (bubbleList[i].CurrentObstacleType != Define_GamePlay.ObstacleType.None)
                {
                    Debug.LogFormat("!!!! B :{0}, {1}, {2}", bubbleList[i].CurrentBubbleType, bubbleList[i].PosX, bubbleList[i].name);
                }
            }
        }

        // Spider and larva handling is skipped for hammer and rainbow pops. Spider checks run
        // first and may remove the spider cell and its neighbours from the list before the larva
        // check sees them.
        if (!isHammer && !isRainbow)
        {
            for (int i = 0; i < bubbleList.Count; i++)
            {
                CheckSpiderBubble(bubbleList, i);
            }

            for (int i = 0; i < bubbleList.Count; i++)
            {
                CheckLarvaBubble(bubbleList, i);
            }
        }

        // Each remaining entry either turns back (larva or O47), is demoted from O44 to O43, or is
        // reset and returned to the pool. Between entries the loop yields 0.05 seconds.
        for (int i = 0; i < bubbleList.Count;i++ )
        {
            Bubble bData = bubbleList[i];

            // Larva bubbles and O47 cells are not removed. They are marked isBreakingIce and
            // restored to their earlier colour, yet they still count against DestroyBubble_Count
            // below.
            if (bData.CurrentObstacleType == Define_GamePlay.ObstacleType.O47 || bData.CurrentBubbleType == Define_GamePlay.BubbleType.Larva)
            {
                Debug.LogFormat("!!!! :{0}, {1}, {2}", bData.CurrentBubbleType, bData.PosX, bData.name);
                AudioPlay_Manager.Larva_DisAppear();
                bData.isBreakingIce = true;
                bData.ReturnBeforeColor();
            }
            else
            {
                // Surrounding reactions run only for bubbles that are neither tornading nor
                // spiking. Smoke around the cell is returned unless the bubble type itself is one
                // of O41 to O47, and wooden neighbours are always checked.
                if (!bData.isTornading && !bData.isSpiking)
                {
                    if (bData.CurrentBubbleType != Define_GamePlay.BubbleType.O44
                        && bData.CurrentBubbleType != Define_GamePlay.BubbleType.O43
                        && bData.CurrentBubbleType != Define_GamePlay.BubbleType.O42
                        && bData.CurrentBubbleType != Define_GamePlay.BubbleType.O41
                        && bData.CurrentBubbleType != Define_GamePlay.BubbleType.O45
                        && bData.CurrentBubbleType != Define_GamePlay.BubbleType.O46
                        && bData.CurrentBubbleType != Define_GamePlay.BubbleType.O47)
                    {
                        bData.ReturnSmokeArround();
                    }

                    bData.CheckWoodenArround();

                    // A FeatherBall source skips the ice and larva reactions around each popped
                    // cell.
                    if (srcBubble.CurrentBubbleType != Define_GamePlay.BubbleType.FeatherBall)
                    {
                        bData.ReturnIceArround();
                        bData.ReturnLarvaArround();
                    }
                    else
                    {
                        if (bData.CurrentBubbleType == Define_GamePlay.BubbleType.Larva || bData.CurrentObstacleType == Define_GamePlay.ObstacleType.O47)
                        {
                            bData.ReturnBeforeColor();
                        }
                    }
                }

                // Any collision bounce still playing is killed and the scale is reset to the
                // resting 0.65, so the tween cannot keep writing to a bubble that is about to be
                // pooled.
                if (bData.collisionTween_position != null)
                {
                    bData.collisionTween_position.Kill();
                    bData.collisionTween_scale.Kill();
                    bData.collisionTween_position = null;
                    bData.collisionTween_scale = null;
                    bData.transform.localScale = new Vector3(0.65f, 0.65f, 1.0f);
                }

                if (bData.isTornading)
                {
                    bData.isTornading = false;
                }

                // An O44 bubble is not removed. It plays the destroy effect, becomes O43 in both
                // bubble and obstacle type, and redraws, so it needs a second hit.
                if (bData.CurrentBubbleType == Define_GamePlay.BubbleType.O44)
                {
                    gamePlay_EffectManager.Effect_BubbleDestroyed(bData.PosX, bData.PosY, bData.CurrentBubbleType);
                    bData.CurrentBubbleType = Define_GamePlay.BubbleType.O43;
                    bData.CurrentObstacleType = Define_GamePlay.ObstacleType.O43;
                    bData.SetBubbleImg();
                }
                else
                {
                    // ResetBubble handles obstacle triggers, sound, effect, score and pooling for
                    // this cell.
                    ResetBubble(bData.PosX, bData.PosY);
                }
            }
            
            // One step of the global destroy counter per entry handled, including the larva and
            // O44 cases that stay on the board.
            GamePlayDatas.DestroyBubble_Count--;

            // Example of the time tracking: three entries add 0.15 seconds to floatingtime, so the
            // minimum-pause check below waits a further 0.05 seconds.
            yield return new WaitForSeconds(0.05f);

            floatingtime += 0.05f;

            count++;
        }

        // Empties the caller's list now that every entry has been handled.
        bubbleList.Clear();

        // Persistent creatures refresh their HP after every pop in which they are active.
        if (isAnt)
        {
            Obstacle_AntObj.SetAnt_HP();
        }
        if (isFlybug)
        {
            Obstacle_FlybugObj.SetFlybug_HP();
        }
        if (isCicada)
        {
            Obstacle_CicadaObj.SetCicada_HP();
        }
        if (isDungBeetle)
        {
            Obstacle_DungBeetleObj.SetDungBeetle_HP();
        }

        if (isRainbow)
        {
            isRainbow = false;
        }

        // The remaining-colour list is rebuilt before obstacle updates, which can change crystal
        // bubbles.
        CheckRemainBubbleColorCount();

        CheckObstacleCount();

        // Resets the effect manager's rainbow marker after every pop, whether or not a rainbow was
        // used.
        gamePlay_EffectManager.isRainbowBubble_Destroyed = false;

        isScoreAdd = true;

        // The next ball is moved into place only while either shot counter is above zero.
        if (mBubbleSetter.gamePlay_ShootManager.Ball_Count + mBubbleSetter.gamePlay_ShootManager.Ball_Count_Kathy > 0)
        {
            mBubbleSetter.gamePlay_ShootManager.MoveToShootPoint();
        }

        // Makes the time from the first pop to the falling check at least 0.2 seconds. With five
        // or more entries, floatingtime already reaches 0.25 and no extra wait is made.
        if (floatingtime < 0.2f)
        {
            yield return new WaitForSeconds(0.2f - floatingtime);
        }

        // When ChangeFloatingBubbles reports that bubbles are falling, the clear check is not run
        // here. Otherwise the clear state is refreshed, and a clear is checked only when no
        // collected items are still in flight.
        if (ChangeFloatingBubbles())
        {
        }
        else
        {
            gamePlay_GameClearManager.Before_ClearCheck();

            if(gamePlay_GameClearManager.FloatingCollect_Count <= 0)
            {
                gamePlay_GameClearManager.Check_GameClear();
            }
        }

        // Deferred placement: flags raised by CheckObstacleBubble during the pops are acted on now
        // that the board has settled, and each flag is cleared so it fires once per trigger.
        if (isLadybug)
        {
            SetLadyBubble();
            isLadybug = false;
        }
        if(isMosquito)
        {
            SetMosquitoBubble();
            isMosquito = false;
        }
        if (isMite)
        {
            SetMiteBubble();
            isMite = false;
        }
        if(isFireFly)
        {
            SetFireFlyBubble();
            isFireFly = false;
        }

        // Runs after all removals so the setter works on the final board state.
        mBubbleSetter.SetBubblePositionTop();

        IS_DESTROY = false;
    }

    /// <summary>
    /// Tells every attached ladybug, mosquito, mite and firefly on the board to update its HP, then
    /// lets crystal bubbles change while any first-crystal flag on the setter is still false. When
    /// the last row exceeds 14, only the 14 rows above it and below are scanned.
    /// </summary>
    public void CheckObstacleCount()
    {
        int lastposY = mBubbleSetter.GetLastPos();

        // Example: GetLastPos() returning 20 scans rows 6 to the end; returning 14 or less gives
        // zero or a negative start, so the whole grid is scanned from row 0.
        if (lastposY - 14 > 0)
        {
            for (int i = lastposY - 14; i < GamePlayDatas.Bubble_Tile.GetLength(1); i++)
            {
                for (int j = 0; j < GamePlayDatas.Bubble_Tile.GetLength(0); j++)
                {
                    if (GamePlayDatas.Bubble_Tile[j, i] != null)
                    {
                        if (GamePlayDatas.Bubble_Tile[j, i].isLadybug)
                        {
                            GamePlayDatas.Bubble_Tile[j, i].LadyBug_Transform.GetComponent<Obstacle_Ladybug>().SetLadybug_HP();
                        }
                        if (GamePlayDatas.Bubble_Tile[j, i].isMosquito)
                        {
                            GamePlayDatas.Bubble_Tile[j, i].Mosquito_Transform.GetComponent<Obstacle_Mosquito>().SetMosquito_HP();
                        }
                        if (GamePlayDatas.Bubble_Tile[j, i].isMite)
                        {
                            // Unlike the other three insects, a mite flag can be set without a
                            // transform, so the mite call is guarded.
                            if (GamePlayDatas.Bubble_Tile[j, i].Mite_Transform != null)
                            {
                                GamePlayDatas.Bubble_Tile[j, i].Mite_Transform.GetComponent<Obstacle_Mite>().SetMite_HP();
                            }
                        }
                        if (GamePlayDatas.Bubble_Tile[j, i].isFireFly)
                        {
                            GamePlayDatas.Bubble_Tile[j, i].FireFly_Transform.GetComponent<Obstacle_FireFly>().SetFireFly_HP();
                        }
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < GamePlayDatas.Bubble_Tile.GetLength(1); i++)
            {
                for (int j = 0; j < GamePlayDatas.Bubble_Tile.GetLength(0); j++)
                {
                    if (GamePlayDatas.Bubble_Tile[j, i] != null)
                    {
                        if (GamePlayDatas.Bubble_Tile[j, i].isLadybug)
                        {
                            GamePlayDatas.Bubble_Tile[j, i].LadyBug_Transform.GetComponent<Obstacle_Ladybug>().SetLadybug_HP();
                        }
                        if (GamePlayDatas.Bubble_Tile[j, i].isMosquito)
                        {
                            GamePlayDatas.Bubble_Tile[j, i].Mosquito_Transform.GetComponent<Obstacle_Mosquito>().SetMosquito_HP();
                        }
                        if (GamePlayDatas.Bubble_Tile[j, i].isMite)
                        {
                            if (GamePlayDatas.Bubble_Tile[j, i].Mite_Transform != null)
                            {
                                GamePlayDatas.Bubble_Tile[j, i].Mite_Transform.GetComponent<Obstacle_Mite>().SetMite_HP();
                            }
                        }
                        if (GamePlayDatas.Bubble_Tile[j, i].isFireFly)
                        {
                            GamePlayDatas.Bubble_Tile[j, i].FireFly_Transform.GetComponent<Obstacle_FireFly>().SetFireFly_HP();
                        }
                    }
                }
            }
        }

        // The crystal pass runs while at least one colour's first-crystal flag is false. It calls
        // ChangeCrystal_Bubble on every crystal in the grid, and the sound plays once only if at
        // least one crystal was found.
        if (!mBubbleSetter.isFirstCrystal_Green || !mBubbleSetter.isFirstCrystal_Purple || !mBubbleSetter.isFirstCrystal_Red || !mBubbleSetter.isFirstCrystal_Yellow)
        {
            bool isExist = false;

            for (int i = 0; i < GamePlayDatas.Bubble_Tile.GetLength(1); i++)
            {
                for (int j = 0; j < GamePlayDatas.Bubble_Tile.GetLength(0); j++)
                {
                    if (GamePlayDatas.Bubble_Tile[j, i] != null)
                    {
                        if (GamePlayDatas.Bubble_Tile[j, i].isCrystal)
                        {
                            isExist = true;
                            GamePlayDatas.Bubble_Tile[j, i].ChangeCrystal_Bubble();
                        }
                    }
                }
            }

            if (isExist)
            {
                AudioPlay_Manager.Crystal_Change();
            }
        }
    }

    /// <summary>
    /// Rebuilds bubbleTypeList from active bubbles in the grid. Each colour flag stops its colour
    /// being added twice, so four Red bubbles and one Green found in that order give the list [Red,
    /// Green].
    /// </summary>
    public void CheckRemainBubbleColorCount()
    {
        int remainbubble = 0;

        bool bubbleColorG = false;
        bool bubbleColorP = false;
        bool bubbleColorY = false;
        bool bubbleColorR = false;

        if (bubbleTypeList != null)
        {
            bubbleTypeList.Clear();
        }

        for (int i = 0; i < GamePlayDatas.Bubble_Tile.GetLength(1); i++)
        {
            for (int j = 0; j < GamePlayDatas.Bubble_Tile.GetLength(0); j++)
           {
                if (GamePlayDatas.Bubble_Tile[j, i] != null)
                {
                    // Pooled objects that are inactive are skipped even if their slot still holds
                    // them.
                    if (GamePlayDatas.Bubble_Tile[j, i].gameObject.activeSelf)
                    {
                        if (GamePlayDatas.Bubble_Tile[j,i].CurrentBubbleType == Define_GamePlay.BubbleType.Green_Bubble && !bubbleColorG)
                        {
                            bubbleTypeList.Add(GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType);
                            bubbleColorG = true;
                        }
                        else if (GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType == Define_GamePlay.BubbleType.Red_Bubble && !bubbleColorR)
                        {
                            bubbleTypeList.Add(GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType);
                            bubbleColorR = true;
                        }
                        else if (GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType == Define_GamePlay.BubbleType.Yellow_Bubble && !bubbleColorY)
                        {
                            bubbleTypeList.Add(GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType);
                            bubbleColorY = true;
                        }
                        else if (GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType == Define_GamePlay.BubbleType.Purple_Bubble && !bubbleColorP)
                        {
                            bubbleTypeList.Add(GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType);
                            bubbleColorP = true;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Calls for refreshing a single persistent creature's HP outside the pop coroutine. Each does
    /// nothing when that creature is not active.
    /// </summary>
    public void Check_Ant_Obstacle()
    {
        if (isAnt)
        {
            Obstacle_AntObj.SetAnt_HP();
        }
    }
    public void Check_Flybug_Obstacle()
    {
        if (isFlybug)
        {
            Obstacle_FlybugObj.SetFlybug_HP();
        }
    }
    public void Check_Cicada_Obstacle()
    {
        if (isCicada)
        {
            Obstacle_CicadaObj.SetCicada_HP();
        }
    }
    public void Check_DungBeetle_Obstacle()
    {
        if (isDungBeetle)
        {
            Obstacle_DungBeetleObj.SetDungBeetle_HP();
        }
    }

    /// <summary>
    /// Reads the grid cell of entry idx and passes it on. Its caller walks the list by index while
    /// this method can shorten it.
    /// </summary>
    public void CheckLarvaBubble(List<Bubble> bubbleList, int idx)
    {
        int posX = 0;
        int posY = 0;

        posX = bubbleList[idx].PosX;
        posY = bubbleList[idx].PosY;

        CheckFindLarvaBubble(bubbleList, idx, posX, posY);
    }

    public void CheckFindLarvaBubble(List<Bubble> bubbleList, int idx, int posX, int posY)
    {
        if (posX >= 0 && posX < GamePlayDatas.Bubble_Tile.GetLength(0) && posY >= 0 && posY < GamePlayDatas.Bubble_Tile.GetLength(1) && GamePlayDatas.Bubble_Tile[posX, posY] != null)
        {
            // An O5 obstacle on the cell turns that bubble into a larva. Its obstacle is cleared,
            // the combo is reset, the entry leaves the destroy list, and the destroy counter drops
            // by one.
            if (GamePlayDatas.Bubble_Tile[posX, posY].CurrentObstacleType == Define_GamePlay.ObstacleType.O5)
            {
                gamePlay_ComboManager.Combo_Reset();
                
                GamePlayDatas.Bubble_Tile[posX, posY].CurrentObstacleType = Define_GamePlay.ObstacleType.None;
                bubbleList[idx].SetLarvaBubble(true);
                bubbleList.RemoveAt(idx);
                AudioPlay_Manager.Larva_Appear();
                GamePlayDatas.DestroyBubble_Count--;

                // Every other list entry whose type matches the cell's type as it stands after
                // SetLarvaBubble(true) is spared as well. SetLarvaBubble(false) is called on it
                // and it is taken off the list, with i stepped back so the entry moved into slot i
                // is not skipped.
                for (int i = 0; i < bubbleList.Count;i++ )
                {
                    if (bubbleList[i].CurrentBubbleType == GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType)
                    {
                        bubbleList[i].SetLarvaBubble(false);
                        GamePlayDatas.DestroyBubble_Count--;
                        bubbleList.RemoveAt(i);
                        i--;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Spider checks only apply from level 40 upward; on earlier levels the list is left unchanged.
    /// </summary>
    public void CheckSpiderBubble(List<Bubble> bubbleList, int idx)
    {
        if (GamePlayDatas.currentPlayLevel < 40)
            return;

        int posX = 0;
        int posY = 0;

        posX = bubbleList[idx].PosX;
        posY = bubbleList[idx].PosY;

        CheckFindSpiderBubble(bubbleList, idx, posX, posY);
    }
    public void CheckFindSpiderBubble(List<Bubble> bubbleList, int idx, int posX, int posY)
    {
        if (posX >= 0 && posX < GamePlayDatas.Bubble_Tile.GetLength(0) && posY >= 0 && posY < GamePlayDatas.Bubble_Tile.GetLength(1) && GamePlayDatas.Bubble_Tile[posX, posY] != null)
        {
            // An O7 cell spawns a spider on that bubble through CheckObstacleBubble. The bubble
            // and its six neighbours are then taken off the destroy list, so they stay on the
            // board.
            if (GamePlayDatas.Bubble_Tile[posX, posY].CurrentObstacleType == Define_GamePlay.ObstacleType.O7)
            {
                CheckObstacleBubble(GamePlayDatas.Bubble_Tile[posX, posY].CurrentObstacleType, GamePlayDatas.Bubble_Tile[posX, posY]);
                bubbleList.RemoveAt(idx);
                GamePlayDatas.DestroyBubble_Count--;

                // Hex neighbours depend on row parity. For (3,4), an even row, the list is
                // (2,4),(4,4),(2,5),(3,5),(2,3),(3,3). For (3,5), an odd row, it is
                // (2,5),(4,5),(4,6),(3,6),(4,4),(3,4).
                if (posY % 2 == 0)
                {
                    RemoveDestroyList(bubbleList, posX - 1, posY);
                    RemoveDestroyList(bubbleList, posX + 1, posY);
                    RemoveDestroyList(bubbleList, posX - 1, posY + 1);
                    RemoveDestroyList(bubbleList, posX, posY + 1);
                    RemoveDestroyList(bubbleList, posX - 1, posY - 1);
                    RemoveDestroyList(bubbleList, posX, posY - 1);
                }
                else
                {
                    RemoveDestroyList(bubbleList, posX - 1, posY);
                    RemoveDestroyList(bubbleList, posX + 1, posY);
                    RemoveDestroyList(bubbleList, posX + 1, posY + 1);
                    RemoveDestroyList(bubbleList, posX, posY + 1);
                    RemoveDestroyList(bubbleList, posX + 1, posY - 1);
                    RemoveDestroyList(bubbleList, posX, posY - 1);   
                }
            }   
        }
    }

    /// <summary>
    /// Removes every entry at the given cell and decrements the destroy counter for each. Cells
    /// outside the grid simply match nothing.
    /// </summary>
    public void RemoveDestroyList(List<Bubble> bubbleList, int posX, int posY)
    {
        for (int i = 0; i < bubbleList.Count;i++ )
        {
            if (bubbleList[i].PosX == posX && bubbleList[i].PosY == posY)
            {
                // RainBowBall, O43 and O44 bubbles stay in the destroy list even when they
                // neighbour a spider.
                if (bubbleList[i].CurrentBubbleType != Define_GamePlay.BubbleType.RainBowBall
                    && bubbleList[i].CurrentBubbleType != Define_GamePlay.BubbleType.O43
                    && bubbleList[i].CurrentBubbleType != Define_GamePlay.BubbleType.O44)
                {
                    GamePlayDatas.DestroyBubble_Count--;
                    bubbleList.RemoveAt(i);
                    i--;
                }
            }
        }
    }

    /// <summary>
    /// Adds the bubble at a neighbouring cell to the hammer list when it exists and is not a D1, Q1
    /// to Q4, T1 or T3 type. Out-of-range and empty cells are ignored.
    /// </summary>
    void isHammerNullCheck(int posX, int posY, List<Bubble> hammerList)
    {
        if (posX >= 0 && posX < GamePlayDatas.Bubble_Tile.GetLength(0) && posY >= 0 && posY < GamePlayDatas.Bubble_Tile.GetLength(1) && GamePlayDatas.Bubble_Tile[posX, posY] != null)
        {
            // An M1 neighbour is not added. Instead it is handed to
            // gamePlay_SameBubbleFinder.CkeckBombBubble, so its own explosion handling takes over.
            if (GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.M1)
            {
                gamePlay_SameBubbleFinder.CkeckBombBubble(GamePlayDatas.Bubble_Tile[posX, posY]);
            }
            else
            {
                if (GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType != Define_GamePlay.BubbleType.D1
                    && GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType != Define_GamePlay.BubbleType.Q1
                    && GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType != Define_GamePlay.BubbleType.Q2
                    && GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType != Define_GamePlay.BubbleType.Q3
                    && GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType != Define_GamePlay.BubbleType.Q4
                    && GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType != Define_GamePlay.BubbleType.T1
                    && GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType != Define_GamePlay.BubbleType.T3)
                {
                    hammerList.Add(GamePlayDatas.Bubble_Tile[posX, posY]);
                }
            }   
        }
    }

    /// <summary>
    /// Removes a spider bubble after a delay and then resolves falling bubbles. Clean_Obstacle also
    /// calls it for each spider left on the board.
    /// </summary>
    public void DestroySpider(Bubble srcBubble)
    {
        IS_DESTROY = true;

        StartCoroutine(DestroySpider_Coroutine(srcBubble));
    }

    IEnumerator DestroySpider_Coroutine(Bubble srcBubble)
    {
        // The position is read only after the 0.5-second wait, so the cell is taken as it stands
        // when the wait ends.
        yield return new WaitForSeconds(0.5f);

        int bPosX = srcBubble.PosX;
        int bPosY = srcBubble.PosY;

        srcBubble.ReturnSpiderArround();

        // While a retry is in progress, the spider's surroundings are returned but the spider cell
        // itself is not reset.
        if (!GamePlayDatas.isRetrying)
        {
            ResetBubble(bPosX, bPosY);
        }

        // Same falling-or-clear decision as in DestroyBubble_Coroutine: the clear check is made
        // only when nothing started to fall.
        if (ChangeFloatingBubbles())
        {
        }
        else
        {
            gamePlay_GameClearManager.Before_ClearCheck();

            if (gamePlay_GameClearManager.FloatingCollect_Count <= 0)
            {
                gamePlay_GameClearManager.Check_GameClear();
            }
        }

        mBubbleSetter.SetBubblePositionTop();

        IS_DESTROY = false;
    }

    /// <summary>
    /// Pops the struck bubble and its six hex neighbours 0.2 seconds after the hit. It adds a
    /// combo, triggers the active friend's action, and resets each collected cell through
    /// ResetBubble. This coroutine does not run the falling-bubble pass.
    /// </summary>
    IEnumerator DestroyHammer_Coroutine(Bubble srcBubble)
    {
        int bPosX = srcBubble.PosX;
        int bPosY = srcBubble.PosY;

        List<Bubble> hammerList = new List<Bubble>();
        
        yield return new WaitForSeconds(0.2f);

        gamePlay_ComboManager.AddCombo(srcBubble.transform);

        gamePlay_GameClearManager.gamePlay_ShootManager.Check_BuggleFriend_Action();

        // The struck bubble goes first, so it is reset before any neighbour.
        hammerList.Add(srcBubble);

        if (srcBubble.CurrentBubbleType == Define_GamePlay.BubbleType.M1)
        {
            AudioPlay_Manager.BuggleFriends_OscarBomb();
        }

        // Same parity rule as the spider neighbours. Example for (3,4):
        // (2,4),(4,4),(2,5),(3,5),(2,3),(3,3).
        if (srcBubble.PosY % 2 == 0)
        {
            isHammerNullCheck(bPosX - 1, bPosY, hammerList);
            isHammerNullCheck(bPosX + 1, bPosY, hammerList);
            isHammerNullCheck(bPosX - 1, bPosY + 1, hammerList);
            isHammerNullCheck(bPosX, bPosY + 1, hammerList);
            isHammerNullCheck(bPosX - 1, bPosY - 1, hammerList);
            isHammerNullCheck(bPosX, bPosY - 1, hammerList);
        }
        else
        {
            isHammerNullCheck(bPosX - 1, bPosY, hammerList);
            isHammerNullCheck(bPosX + 1, bPosY, hammerList);
            isHammerNullCheck(bPosX + 1, bPosY + 1, hammerList);
            isHammerNullCheck(bPosX, bPosY + 1, hammerList);
            isHammerNullCheck(bPosX + 1, bPosY - 1, hammerList);
            isHammerNullCheck(bPosX, bPosY - 1, hammerList);
        }

        for(int i=0;i<hammerList.Count;i++)
        {
            if (hammerList[i].CurrentBubbleType == Define_GamePlay.BubbleType.Spider)
            {
                if (hammerList[i].Spider_Transform != null)
                {
                    // A spider's creature is moved under the pool's transform and set to its death
                    // animation. Its reference is then cleared so ResetBubble does not call
                    // DespawnSpider on it.
                    hammerList[i].Spider_Transform.parent = PoolManager.Pools["PoolManager"].transform;
                    hammerList[i].Spider_Transform.GetComponent<Obstacle_Spider>().SetSpiderDied_Anim();
                    hammerList[i].Spider_Transform = null;
                }
            }

            // PosX and PosY are read before ResetBubble sets them to -1.
            ResetBubble(hammerList[i].PosX, hammerList[i].PosY);
        }

        hammerList.Clear();

        isScoreAdd = true;
    }

    /// <summary>
    /// Returns true when any bubble was set falling, or when FindFloatingBubble produced at least
    /// one entry. Falling bubbles become physics bodies under their dropping parent; Q and D
    /// bubbles are instead collected or despawned on the spot. Callers use the result to decide
    /// whether to run the clear check.
    /// </summary>
    public bool ChangeFloatingBubbles()
    {
        bool isFloat = false;

        // HoneyChip mode first drops every bubble listed in HoneychipList that is still on the
        // board and not already dropping, provided its type is one of the listed droppable kinds.
        if (GamePlayDatas.GameMode == GamePlayDatas.GameMode_HoneyChip)
        {
            foreach (Bubble hData in HoneychipList)
            {
                if (hData.PosX != -1 && hData.PosY != -1)
                {
                    // Any collision bounce tween is stopped and the scale restored before the
                    // bubble leaves the grid.
                    if (hData.collisionTween_position != null)
                    {
                        hData.collisionTween_position.Kill();
                        hData.collisionTween_scale.Kill();
                        hData.collisionTween_position = null;
                        hData.collisionTween_scale = null;
                        hData.transform.localScale = new Vector3(0.65f, 0.65f, 1.0f);
                    }

                    if (!GamePlayDatas.Bubble_Tile[hData.PosX, hData.PosY].isDroping)
                    {

                        if (GamePlayDatas.Bubble_Tile[hData.PosX, hData.PosY].CurrentBubbleType == Define_GamePlay.BubbleType.Red_Bubble
                        || GamePlayDatas.Bubble_Tile[hData.PosX, hData.PosY].CurrentBubbleType == Define_GamePlay.BubbleType.Yellow_Bubble
                        || GamePlayDatas.Bubble_Tile[hData.PosX, hData.PosY].CurrentBubbleType == Define_GamePlay.BubbleType.Green_Bubble
                        || GamePlayDatas.Bubble_Tile[hData.PosX, hData.PosY].CurrentBubbleType == Define_GamePlay.BubbleType.Purple_Bubble
                        || GamePlayDatas.Bubble_Tile[hData.PosX, hData.PosY].CurrentBubbleType == Define_GamePlay.BubbleType.M1
                        || GamePlayDatas.Bubble_Tile[hData.PosX, hData.PosY].CurrentBubbleType == Define_GamePlay.BubbleType.FeatherBall
                        || GamePlayDatas.Bubble_Tile[hData.PosX, hData.PosY].CurrentBubbleType == Define_GamePlay.BubbleType.O41
                        || GamePlayDatas.Bubble_Tile[hData.PosX, hData.PosY].CurrentBubbleType == Define_GamePlay.BubbleType.O42
                        || GamePlayDatas.Bubble_Tile[hData.PosX, hData.PosY].CurrentBubbleType == Define_GamePlay.BubbleType.O43
                        || GamePlayDatas.Bubble_Tile[hData.PosX, hData.PosY].CurrentBubbleType == Define_GamePlay.BubbleType.O44
                        || GamePlayDatas.Bubble_Tile[hData.PosX, hData.PosY].CurrentBubbleType == Define_GamePlay.BubbleType.O45
                        || GamePlayDatas.Bubble_Tile[hData.PosX, hData.PosY].CurrentBubbleType == Define_GamePlay.BubbleType.O46
                        || GamePlayDatas.Bubble_Tile[hData.PosX, hData.PosY].CurrentObstacleType == Define_GamePlay.ObstacleType.O47
                        || GamePlayDatas.Bubble_Tile[hData.PosX, hData.PosY].CurrentObstacleType == Define_GamePlay.ObstacleType.O48
                        || GamePlayDatas.Bubble_Tile[hData.PosX, hData.PosY].CurrentBubbleType == Define_GamePlay.BubbleType.Larva
                        || GamePlayDatas.Bubble_Tile[hData.PosX, hData.PosY].CurrentBubbleType == Define_GamePlay.BubbleType.Spider
                        || GamePlayDatas.Bubble_Tile[hData.PosX, hData.PosY].CurrentBubbleType == Define_GamePlay.BubbleType.Spider_Arround
                        )
                        {
                            // An attached spider is detached from the bubble and set to its death
                            // animation, so it does not fall with the bubble.
                            if (GamePlayDatas.Bubble_Tile[hData.PosX, hData.PosY].Spider_Transform != null)
                            {
                                GamePlayDatas.Bubble_Tile[hData.PosX, hData.PosY].Spider_Transform.parent = null;
                                GamePlayDatas.Bubble_Tile[hData.PosX, hData.PosY].Spider_Transform.GetComponent<Obstacle_Spider>().SetSpiderDied_Anim();
                                GamePlayDatas.Bubble_Tile[hData.PosX, hData.PosY].Spider_Transform = null;
                            }

                            isFloat = true;

                            // Each dropped bubble raises the global destroy counter by one.
                            GamePlayDatas.DestroyBubble_Count++;

                            // The slot is cleared before PosX and PosY are overwritten, because
                            // the slot index is taken from those fields.
                            GamePlayDatas.Bubble_Tile[hData.PosX, hData.PosY] = null;
                            hData.PosX = -1;
                            hData.PosY = -1;
                            hData.CurrentBubbleType = Define_GamePlay.BubbleType.None;
                            hData.CurrentCollectType = Define_GamePlay.CollectType.None;
                            hData.CurrentObstacleType = Define_GamePlay.ObstacleType.None;
                            hData.CurrentPlugType = Define_GamePlay.PlugType.None;
                            hData.CurrentHoneyChipType = Define_GamePlay.HoneyChipType.None;
                            hData.CurrentClusterType = Define_GamePlay.ClusterType.None;
                            hData.FindHoneyChipColor = Define_GamePlay.HoneyChipColorType.None;
                            hData.isCluster = false;
                            // With a solid collider and a non-kinematic body, the bubble is now
                            // moved by physics, falling and colliding with a radius of 0.2.
                            hData.mCircleCollider2D.isTrigger = false;
                            hData.Bubble_rigidbody2D.isKinematic = false;
                            hData.isDroping = true;

                            if (hData.mCircleCollider2D != null)
                            {
                                hData.mCircleCollider2D.radius = 0.2f;
                            }

                            // Re-parented under DropingBubbles_Transform, taking it out of the
                            // board hierarchy.
                            hData.transform.parent = hData.DropingBubbles_Transform;
                        }
                    }
                }
            }

            HoneychipList.Clear();
        }

        // The list is emptied first so the count checked below reflects only what
        // FindFloatingBubble adds.
        floatingBubbleList.Clear();

        gamePlay_SameBubbleFinder.FindFloatingBubble();

        if (floatingBubbleList.Count > 0)
        {
            // In Endless mode the goal count drops by the number of floating bubbles found.
            if (GamePlayDatas.GameMode == GamePlayDatas.GameMode_Endless)
            {
                gamePlay_GameClearManager.BeforeCollect_Count -= floatingBubbleList.Count;
            }
            isFloat = true;

            // Every floating entry adds one to the global counter up front. The Q and D branches
            // below each take one back because they despawn immediately. Example: five floating
            // bubbles of which two are Q1 give a net rise of three.
            GamePlayDatas.DestroyBubble_Count += floatingBubbleList.Count;

            foreach (Bubble bData in floatingBubbleList)
            {
                if (bData.collisionTween_position != null)
                {
                    bData.collisionTween_position.Kill();
                    bData.collisionTween_scale.Kill();
                    bData.collisionTween_position = null;
                    bData.collisionTween_scale = null;
                    bData.transform.localScale = new Vector3(0.65f, 0.65f, 1.0f);
                }

                // Entries with a valid position are handled by type; an entry already at (-1,-1)
                // leads to the stale-slot sweep in the else branch.
                if (bData.PosX != -1 && bData.PosY != -1)
                {
                    // Entries whose slot is already empty are skipped, but their share of the
                    // counter increment above stays.
                    if (GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY] == null)
                    {
                        continue;
                    }

                    // In Boss mode, a falling honey-chip bubble is credited as collected at once:
                    // both goal counts drop, and the clear count and target UI are refreshed.
                    if (GamePlayDatas.GameMode == GamePlayDatas.GameMode_Boss && GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY].CurrentHoneyChipType != Define_GamePlay.HoneyChipType.None)
                    {
                        gamePlay_GameClearManager.BeforeCollect_Count--;
                        gamePlay_GameClearManager.Collect_Count--;
                        gamePlay_GameClearManager.SetClearCount();
                        gamePlay_GameClearManager.TargetUI_Effect();
                    }

                    // Colour, M1, FeatherBall, O41 to O46, Larva and spider bubbles, O47 or O48
                    // obstacles, and any honey-chip bubble fall as physics bodies, just as in the
                    // HoneyChip pass above.
                    if (GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY].CurrentBubbleType == Define_GamePlay.BubbleType.Red_Bubble
                        || GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY].CurrentBubbleType == Define_GamePlay.BubbleType.Yellow_Bubble
                        || GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY].CurrentBubbleType == Define_GamePlay.BubbleType.Green_Bubble
                        || GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY].CurrentBubbleType == Define_GamePlay.BubbleType.Purple_Bubble
                        || GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY].CurrentBubbleType == Define_GamePlay.BubbleType.M1
                        || GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY].CurrentBubbleType == Define_GamePlay.BubbleType.FeatherBall
                        || GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY].CurrentBubbleType == Define_GamePlay.BubbleType.O41
                        || GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY].CurrentBubbleType == Define_GamePlay.BubbleType.O42
                        || GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY].CurrentBubbleType == Define_GamePlay.BubbleType.O43
                        || GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY].CurrentBubbleType == Define_GamePlay.BubbleType.O44
                        || GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY].CurrentBubbleType == Define_GamePlay.BubbleType.O45
                        || GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY].CurrentBubbleType == Define_GamePlay.BubbleType.O46
                        || GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY].CurrentObstacleType == Define_GamePlay.ObstacleType.O47
                        || GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY].CurrentObstacleType == Define_GamePlay.ObstacleType.O48
                        || GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY].CurrentBubbleType == Define_GamePlay.BubbleType.Larva
                        || GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY].CurrentBubbleType == Define_GamePlay.BubbleType.Spider
                        || GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY].CurrentBubbleType == Define_GamePlay.BubbleType.Spider_Arround
                        || GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY].CurrentHoneyChipType != Define_GamePlay.HoneyChipType.None
                        )
                    {
                        if (GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY].Spider_Transform != null)
                        {
                            GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY].Spider_Transform.parent = null;
                            GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY].Spider_Transform.GetComponent<Obstacle_Spider>().SetSpiderDied_Anim();
                            GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY].Spider_Transform = null;
                        }

                        GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY] = null;
                        bData.PosX = -1;
                        bData.PosY = -1;
                        bData.CurrentBubbleType = Define_GamePlay.BubbleType.None;
                        bData.CurrentCollectType = Define_GamePlay.CollectType.None;
                        bData.CurrentObstacleType = Define_GamePlay.ObstacleType.None;
                        bData.CurrentPlugType = Define_GamePlay.PlugType.None;
                        bData.CurrentHoneyChipType = Define_GamePlay.HoneyChipType.None;
                        bData.CurrentClusterType = Define_GamePlay.ClusterType.None;
                        bData.FindHoneyChipColor = Define_GamePlay.HoneyChipColorType.None;
                        bData.isCluster = false;
                        // Solid collider and non-kinematic body make the bubble fall under
                        // physics, with a smaller radius of 0.2.
                        bData.mCircleCollider2D.isTrigger = false;
                        bData.Bubble_rigidbody2D.isKinematic = false;
                        bData.isDroping = true;

                        if (bData.mCircleCollider2D != null)
                        {
                            bData.mCircleCollider2D.radius = 0.2f;
                        }

                        bData.transform.parent = bData.DropingBubbles_Transform;
                    }
                    else if (GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY].CurrentBubbleType == Define_GamePlay.BubbleType.Q1
                        || GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY].CurrentBubbleType == Define_GamePlay.BubbleType.Q2
                        || GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY].CurrentBubbleType == Define_GamePlay.BubbleType.Q3
                        || GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY].CurrentBubbleType == Define_GamePlay.BubbleType.Q4
                        || GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY].CurrentBubbleType == Define_GamePlay.BubbleType.D1)
                    {
                        // Q1 to Q4 bubbles release their bee. The bee parts are detached, the goal
                        // marker is shown, and the bee bubble and animation are returned to the
                        // pool. D1 skips the bee handling but is still despawned below.
                        if (GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY].CurrentBubbleType != Define_GamePlay.BubbleType.D1)
                        {
                            bData.Bee_Anim.parent = null;
                            bData.Bee_Anim_Goal.parent = null;
                            bData.Bee_Bubble.parent = null;
                            bData.Bee_Anim_Goal.gameObject.SetActive(true);

                            PoolManager.Pools["PoolManager"].Despawn(bData.Bee_Bubble);
                            PoolManager.Pools["PoolManager"].Despawn(bData.Bee_Anim);

                            // Each collected Q bubble moves one item from the before-collect count
                            // to the in-flight count and refreshes the clear state, before the
                            // goal marker flies to the target UI.
                            if (GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY].CurrentBubbleType == Define_GamePlay.BubbleType.Q1)
                            {
                                gamePlay_GameClearManager.FloatingCollect_Count += 1;
                                gamePlay_GameClearManager.BeforeCollect_Count -= 1;
                                gamePlay_GameClearManager.Before_ClearCheck();

                                bData.Bee_Anim_Goal.GetComponent<Bee_Bubble>().MoveTo_TargetUI(1);

                            }
                            else if (GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY].CurrentBubbleType == Define_GamePlay.BubbleType.Q2)
                            {
                                gamePlay_GameClearManager.FloatingCollect_Count += 1;
                                gamePlay_GameClearManager.BeforeCollect_Count -= 1;
                                gamePlay_GameClearManager.Before_ClearCheck();

                                bData.Bee_Anim_Goal.GetComponent<Bee_Bubble>().MoveTo_TargetUI(2);

                            }
                            else if (GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY].CurrentBubbleType == Define_GamePlay.BubbleType.Q3)
                            {
                                gamePlay_GameClearManager.FloatingCollect_Count += 1;
                                gamePlay_GameClearManager.BeforeCollect_Count -= 1;
                                gamePlay_GameClearManager.Before_ClearCheck();
                                
                                bData.Bee_Anim_Goal.GetComponent<Bee_Bubble>().MoveTo_TargetUI(3);

                            }
                            else if (GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY].CurrentBubbleType == Define_GamePlay.BubbleType.Q4)
                            {
                                gamePlay_GameClearManager.FloatingCollect_Count += 1;
                                gamePlay_GameClearManager.BeforeCollect_Count -= 1;
                                gamePlay_GameClearManager.Before_ClearCheck();
                                
                                bData.Bee_Anim_Goal.GetComponent<Bee_Bubble>().MoveTo_TargetUI(3);

                            }
                        }
                        
                        // Despawned at once rather than dropped, so the increment made for it
                        // above is taken back.
                        GamePlayDatas.DestroyBubble_Count--;
                        
                        GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY] = null;
                        bData.PosX = -1;
                        bData.PosY = -1;
                        bData.CurrentBubbleType = Define_GamePlay.BubbleType.None;
                        bData.CurrentCollectType = Define_GamePlay.CollectType.None;
                        bData.CurrentObstacleType = Define_GamePlay.ObstacleType.None;
                        bData.CurrentPlugType = Define_GamePlay.PlugType.None;
                        bData.CurrentHoneyChipType = Define_GamePlay.HoneyChipType.None;
                        bData.CurrentClusterType = Define_GamePlay.ClusterType.None;
                        bData.FindHoneyChipColor = Define_GamePlay.HoneyChipColorType.None;
                        bData.isCluster = false;
                        // Reset to pooled defaults, including a trigger collider and visible
                        // images, before despawning.
                        bData.mCircleCollider2D.isTrigger = true;
                        bData.obstacle_Img.GetComponent<MeshRenderer>().enabled = true;
                        bData.BubbleImg.GetComponent<MeshRenderer>().enabled = true;
                        PoolManager.Pools["PoolManager"].Despawn(bData.gameObject.transform);
                    }
                    else if (GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY].BeforeBubbleType == Define_GamePlay.BubbleType.Q1
                        || GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY].BeforeBubbleType == Define_GamePlay.BubbleType.Q2
                        || GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY].BeforeBubbleType == Define_GamePlay.BubbleType.Q3
                        || GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY].BeforeBubbleType == Define_GamePlay.BubbleType.Q4
                        || GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY].BeforeBubbleType == Define_GamePlay.BubbleType.D1)
                    {
                        // Same handling as the branch above, but keyed on BeforeBubbleType. It
                        // covers a Q or D bubble whose current type has since been changed.
                        if (GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY].BeforeBubbleType != Define_GamePlay.BubbleType.D1)
                        {
                            bData.Bee_Anim.parent = null;
                            bData.Bee_Anim_Goal.parent = null;
                            bData.Bee_Bubble.parent = null;
                            bData.Bee_Anim_Goal.gameObject.SetActive(true);

                            PoolManager.Pools["PoolManager"].Despawn(bData.Bee_Bubble);
                            PoolManager.Pools["PoolManager"].Despawn(bData.Bee_Anim);

                            if (GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY].BeforeBubbleType == Define_GamePlay.BubbleType.Q1)
                            {
                                gamePlay_GameClearManager.FloatingCollect_Count += 1;
                                gamePlay_GameClearManager.BeforeCollect_Count -= 1;
                                gamePlay_GameClearManager.Before_ClearCheck();

                                bData.Bee_Anim_Goal.GetComponent<Bee_Bubble>().MoveTo_TargetUI(1);

                            }
                            else if (GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY].BeforeBubbleType == Define_GamePlay.BubbleType.Q2)
                            {
                                gamePlay_GameClearManager.FloatingCollect_Count += 1;
                                gamePlay_GameClearManager.BeforeCollect_Count -= 1;
                                gamePlay_GameClearManager.Before_ClearCheck();

                                bData.Bee_Anim_Goal.GetComponent<Bee_Bubble>().MoveTo_TargetUI(2);

                            }
                            else if (GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY].BeforeBubbleType == Define_GamePlay.BubbleType.Q3)
                            {
                                gamePlay_GameClearManager.FloatingCollect_Count += 1;
                                gamePlay_GameClearManager.BeforeCollect_Count -= 1;
                                gamePlay_GameClearManager.Before_ClearCheck();
                                
                                bData.Bee_Anim_Goal.GetComponent<Bee_Bubble>().MoveTo_TargetUI(3);

                            }
                            else if (GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY].BeforeBubbleType == Define_GamePlay.BubbleType.Q4)
                            {
                                gamePlay_GameClearManager.FloatingCollect_Count += 1;
                                gamePlay_GameClearManager.BeforeCollect_Count -= 1;
                                gamePlay_GameClearManager.Before_ClearCheck();
                                
                                bData.Bee_Anim_Goal.GetComponent<Bee_Bubble>().MoveTo_TargetUI(3);

                            }
                        }
                        
                        GamePlayDatas.DestroyBubble_Count--;
                        
                        GamePlayDatas.Bubble_Tile[bData.PosX, bData.PosY] = null;
                        bData.PosX = -1;
                        bData.PosY = -1;
                        bData.CurrentBubbleType = Define_GamePlay.BubbleType.None;
                        bData.CurrentCollectType = Define_GamePlay.CollectType.None;
                        bData.CurrentObstacleType = Define_GamePlay.ObstacleType.None;
                        bData.CurrentPlugType = Define_GamePlay.PlugType.None;
                        bData.CurrentHoneyChipType = Define_GamePlay.HoneyChipType.None;
                        bData.CurrentClusterType = Define_GamePlay.ClusterType.None;
                        bData.FindHoneyChipColor = Define_GamePlay.HoneyChipColorType.None;
                        bData.isCluster = false;
                        bData.mCircleCollider2D.isTrigger = true;
                        bData.obstacle_Img.GetComponent<MeshRenderer>().enabled = true;
                        bData.BubbleImg.GetComponent<MeshRenderer>().enabled = true;
                        PoolManager.Pools["PoolManager"].Despawn(bData.gameObject.transform);
                    }
                }
                else
                {
                    // An entry without a position zeroes the global destroy counter. The grid is
                    // then swept for slots that still hold a bubble at (-1,-1), and each such slot
                    // is cleared.
                    GamePlayDatas.DestroyBubble_Count = 0;

                    for (int i = 0; i < GamePlayDatas.Bubble_Tile.GetLength(1); i++)
                    {
                        for (int j = 0; j < GamePlayDatas.Bubble_Tile.GetLength(0); j++)
                        {
                            if (GamePlayDatas.Bubble_Tile[j, i] != null)
                            {
                                if (GamePlayDatas.Bubble_Tile[j, i].PosX == -1 && GamePlayDatas.Bubble_Tile[j, i].PosY == -1)
                                {
                                    // For each stale slot found, the current floating entry is
                                    // despawned if the pool still counts it as spawned, and the
                                    // slot is then nulled.
                                    if (PoolManager.Pools["PoolManager"].IsSpawned(bData.transform))
                                    {
                                        PoolManager.Pools["PoolManager"].Despawn(bData.transform);
                                    }
                                    GamePlayDatas.Bubble_Tile[j, i] = null;
                                }
                            }
                        }
                    }
                }
            }
        }

        return isFloat;
    }

    /// <summary>
    /// Tears down one cell. It sets off the cell's obstacle if allowed, plays sound and effect,
    /// adds score, cleans up attached creatures, resets the bubble to pooled defaults, despawns it,
    /// and clears the slot. Out-of-range or empty cells are ignored, so neighbour offsets can be
    /// passed in without checks.
    /// </summary>
    public void ResetBubble(int posX, int posY)
    {
        if (posX >= 0 && posX < GamePlayDatas.Bubble_Tile.GetLength(0) && posY >= 0 && posY < GamePlayDatas.Bubble_Tile.GetLength(1) && GamePlayDatas.Bubble_Tile[posX, posY] != null)
        {
            // A spider cell returns its marked neighbours first.
            if (GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.Spider)
            {
                GamePlayDatas.Bubble_Tile[posX, posY].ReturnSpiderArround();
            }

            // In Plug mode, removing a plugged bubble counts as collecting one goal item.
            if (GamePlayDatas.GameMode == GamePlayDatas.GameMode_Plug)
            {
                if(GamePlayDatas.Bubble_Tile[posX, posY].GetComponent<Bubble>().CurrentPlugType != Define_GamePlay.PlugType.None)
                {
                    gamePlay_GameClearManager.BeforeCollect_Count--;
                    gamePlay_GameClearManager.Before_ClearCheck();

                    gamePlay_GameClearManager.Collect_Count--;
                    gamePlay_GameClearManager.SetClearCount();
                    gamePlay_GameClearManager.TargetUI_Effect();
                }
            }

            // Obstacles are set off only when the cell has one outside O41 to O49, the ready ball
            // is not a FireBall, and this is not a rainbow pass. CheckObstacleBubble applies
            // further early exits of its own.
            if (GamePlayDatas.Bubble_Tile[posX, posY].CurrentObstacleType != Define_GamePlay.ObstacleType.None
                && GamePlayDatas.Bubble_Tile[posX, posY].CurrentObstacleType != Define_GamePlay.ObstacleType.O48
                && GamePlayDatas.Bubble_Tile[posX, posY].CurrentObstacleType != Define_GamePlay.ObstacleType.O49
                && GamePlayDatas.Bubble_Tile[posX, posY].CurrentObstacleType != Define_GamePlay.ObstacleType.O41
                && GamePlayDatas.Bubble_Tile[posX, posY].CurrentObstacleType != Define_GamePlay.ObstacleType.O42
                && GamePlayDatas.Bubble_Tile[posX, posY].CurrentObstacleType != Define_GamePlay.ObstacleType.O43
                && GamePlayDatas.Bubble_Tile[posX, posY].CurrentObstacleType != Define_GamePlay.ObstacleType.O44
                && GamePlayDatas.Bubble_Tile[posX, posY].CurrentObstacleType != Define_GamePlay.ObstacleType.O45
                && GamePlayDatas.Bubble_Tile[posX, posY].CurrentObstacleType != Define_GamePlay.ObstacleType.O46
                && GamePlayDatas.Bubble_Tile[posX, posY].CurrentObstacleType != Define_GamePlay.ObstacleType.O47
                && gamePlay_GameClearManager.gamePlay_ShootManager.mReadyBubble.CurrentBubbleType != Define_GamePlay.BubbleType.FireBall
                && !isRainbow)
            {
                CheckObstacleBubble(GamePlayDatas.Bubble_Tile[posX, posY].CurrentObstacleType, GamePlayDatas.Bubble_Tile[posX, posY]);
            }

            // The rainbow bomb sound plays only for the RainBowBall cell itself during a rainbow
            // pass.
            if (isRainbow)
            {
                if (GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.RainBowBall)
                {
                    AudioPlay_Manager.InGame_Play_Item_Rainbow_Bomb();
                }
            }

            // Sound by obstacle: O42 plays Wooden_Destroy, O48 plays Crystal_Destroy, and every
            // other cell plays the plain bubble sound.
            if (GamePlayDatas.Bubble_Tile[posX, posY].CurrentObstacleType == Define_GamePlay.ObstacleType.O42)
            {
                AudioPlay_Manager.Wooden_Destroy();
            }
            else if(GamePlayDatas.Bubble_Tile[posX, posY].CurrentObstacleType == Define_GamePlay.ObstacleType.O48)
            {
                AudioPlay_Manager.Crystal_Destroy();
            }
            else
            {
                AudioPlay_Manager.InGame_Play_Bubble_Destroy();
            }

            // Visual by cell: O48 plays the crystal's destroy animation, and O49 plays the smoke's
            // unless the ready ball is a FireBall. M1 and FeatherBall explode through the active
            // friend's effect (Oscar or Sophia) or the default bomb effect; all others use the
            // generic destroy effect.
            if (GamePlayDatas.Bubble_Tile[posX, posY].CurrentObstacleType == Define_GamePlay.ObstacleType.O48)
            {
                GamePlayDatas.Bubble_Tile[posX, posY].CurrentCrystal_Effect.GetComponent<Obstacle_Crystal>().SetDestroyAnim();
            }
            else if (GamePlayDatas.Bubble_Tile[posX, posY].CurrentObstacleType == Define_GamePlay.ObstacleType.O49 && gamePlay_GameClearManager.gamePlay_ShootManager.mReadyBubble.CurrentBubbleType != Define_GamePlay.BubbleType.FireBall)
            {
                GamePlayDatas.Bubble_Tile[posX, posY].Smoke_Transform.GetComponent<Obstacle_Smoke>().SetAnimDestroy();
            }

            else if (GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.M1)
            {
                if (gamePlay_GameClearManager.gamePlay_ShootManager.IsThisPetEnabled(EnumPetType.Oscar))
                {
                    gamePlay_GameClearManager.gamePlay_ShootManager.currentBuggleFriend.BombEffect(GamePlayDatas.Bubble_Tile[posX, posY].transform.position);
                }
                else
                {
                    gamePlay_EffectManager.BombEffect(GamePlayDatas.Bubble_Tile[posX, posY].transform);
                }
            }
            else if (GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.FeatherBall)
            {
                if (gamePlay_GameClearManager.gamePlay_ShootManager.IsThisPetEnabled(EnumPetType.Sophia))
                {
                    gamePlay_GameClearManager.gamePlay_ShootManager.currentBuggleFriend.BombEffect(GamePlayDatas.Bubble_Tile[posX, posY].transform.position);
                }
                else
                {
                    gamePlay_EffectManager.BombEffect(GamePlayDatas.Bubble_Tile[posX, posY].transform);
                }
            }
            else
            {
                gamePlay_EffectManager.Effect_BubbleDestroyed(GamePlayDatas.Bubble_Tile[posX, posY].PosX, GamePlayDatas.Bubble_Tile[posX, posY].PosY, GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType);
            }
            
            // A flat 20 points is given for bubbles that carry no O41 to O47 obstacle and are not
            // RainBowBall, FireBall, M1 or FeatherBall. Popping three plain Red bubbles adds 60.
            if (GamePlayDatas.Bubble_Tile[posX, posY].CurrentObstacleType != Define_GamePlay.ObstacleType.O41
                && GamePlayDatas.Bubble_Tile[posX, posY].CurrentObstacleType != Define_GamePlay.ObstacleType.O42
                && GamePlayDatas.Bubble_Tile[posX, posY].CurrentObstacleType != Define_GamePlay.ObstacleType.O43
                && GamePlayDatas.Bubble_Tile[posX, posY].CurrentObstacleType != Define_GamePlay.ObstacleType.O44
                && GamePlayDatas.Bubble_Tile[posX, posY].CurrentObstacleType != Define_GamePlay.ObstacleType.O45
                && GamePlayDatas.Bubble_Tile[posX, posY].CurrentObstacleType != Define_GamePlay.ObstacleType.O46
                && GamePlayDatas.Bubble_Tile[posX, posY].CurrentObstacleType != Define_GamePlay.ObstacleType.O47
                && GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType != Define_GamePlay.BubbleType.RainBowBall
                && GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType != Define_GamePlay.BubbleType.FireBall
                && GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType != Define_GamePlay.BubbleType.M1
                && GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType != Define_GamePlay.BubbleType.FeatherBall
                )
            {
                if (isScoreAdd)
                {
                    int tempScore = 0;
                    tempScore = 20;

                    gamePlay_ScoreManager.AddScore(tempScore);
                }
                else
                {
                    // A pending isScoreAdd = false is spent here. This bubble scores nothing and
                    // the flag returns to true, so only one bubble per clear of the flag loses its
                    // score.
                    isScoreAdd = true;
                }
            }

            // Any spider still attached is despawned with the bubble.
            if (GamePlayDatas.Bubble_Tile[posX, posY].Spider_Transform != null)
            {
                GamePlayDatas.Bubble_Tile[posX, posY].DespawnSpider();
            }
            
            // Restores the pooled defaults: standard score, no position, no types, not a cluster,
            // trigger collider, resting scale 0.65 and visible obstacle image.
            GamePlayDatas.Bubble_Tile[posX, posY].bubble_Score = GamePlayDatas.Bubble_Tile[posX, posY].STANDARD_SCORE;
            GamePlayDatas.Bubble_Tile[posX, posY].PosX = -1;
            GamePlayDatas.Bubble_Tile[posX, posY].PosY = -1;
            GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType = Define_GamePlay.BubbleType.None;
            GamePlayDatas.Bubble_Tile[posX, posY].CurrentCollectType = Define_GamePlay.CollectType.None;
            GamePlayDatas.Bubble_Tile[posX, posY].CurrentObstacleType = Define_GamePlay.ObstacleType.None;
            GamePlayDatas.Bubble_Tile[posX, posY].CurrentPlugType = Define_GamePlay.PlugType.None;
            GamePlayDatas.Bubble_Tile[posX, posY].CurrentHoneyChipType = Define_GamePlay.HoneyChipType.None;
            GamePlayDatas.Bubble_Tile[posX, posY].CurrentClusterType = Define_GamePlay.ClusterType.None;
            GamePlayDatas.Bubble_Tile[posX, posY].FindHoneyChipColor = Define_GamePlay.HoneyChipColorType.None;
            GamePlayDatas.Bubble_Tile[posX, posY].isCluster = false;

            GamePlayDatas.Bubble_Tile[posX, posY].mCircleCollider2D.isTrigger = true;

            GamePlayDatas.Bubble_Tile[posX, posY].transform.localScale = new Vector3(0.65f, 0.65f, 1.0f);
            GamePlayDatas.Bubble_Tile[posX, posY].obstacle_Img.GetComponent<MeshRenderer>().enabled = true;

            // Only the first matching attached insect is destroyed, checked in the order ladybug,
            // mosquito, mite, firefly.
            if (GamePlayDatas.Bubble_Tile[posX, posY].isLadybug)
            {
                GamePlayDatas.Bubble_Tile[posX, posY].LadyBug_Transform.GetComponent<Obstacle_Ladybug>().LadyObstacle_Destroy();
            }
            else if (GamePlayDatas.Bubble_Tile[posX, posY].isMosquito)
            {
                GamePlayDatas.Bubble_Tile[posX, posY].Mosquito_Transform.GetComponent<Obstacle_Mosquito>().MosquitoObstacle_Destroy();
            }
            else if (GamePlayDatas.Bubble_Tile[posX, posY].isMite)
            {
                if (GamePlayDatas.Bubble_Tile[posX, posY].Mite_Transform != null)
                {
                    GamePlayDatas.Bubble_Tile[posX, posY].Mite_Transform.GetComponent<Obstacle_Mite>().MiteObstacle_Destroy();
                }
            }
            else if (GamePlayDatas.Bubble_Tile[posX, posY].isFireFly)
            {
                GamePlayDatas.Bubble_Tile[posX, posY].FireFly_Transform.GetComponent<Obstacle_FireFly>().FireFlyObstacle_Destroy();
            }

            // Despawning only when the pool still counts the object as spawned prevents a second
            // despawn of the same instance.
            if (PoolManager.Pools["PoolManager"].IsSpawned(GamePlayDatas.Bubble_Tile[posX, posY].gameObject.transform))
            {
                PoolManager.Pools["PoolManager"].Despawn(GamePlayDatas.Bubble_Tile[posX, posY].gameObject.transform);
            }

            // The slot is cleared last, because every step above reads the bubble through it.
            GamePlayDatas.Bubble_Tile[posX, posY] = null;
        }
    }

    /// <summary>
    /// Ends all obstacles at the end of play. Screen-level creatures are destroyed, spiders are
    /// removed through DestroySpider, larvae are turned back, attached insects are ended, and
    /// insect bugs are sent out.
    /// </summary>
    public void Clean_Obstacle()
    {
        // Children are walked from the last index down, so removing a child does not shift the
        // indices still to be visited.
        for (int i = Obstacle_Set.transform.childCount - 1; i >= 0; i--)
        {
            if (PoolManager.Pools["PoolManager"].IsSpawned(Obstacle_Set.transform.GetChild(i)))
            {
                ObstacleBase obData = Obstacle_Set.transform.GetChild(i).GetComponent<ObstacleBase>();
                obData.DestroyImmidiate();
            }
        }

        for (int i = 0; i < GamePlayDatas.Bubble_Tile.GetLength(1); i++)
        {
            for (int j = 0; j < GamePlayDatas.Bubble_Tile.GetLength(0); j++)
            {
                if (GamePlayDatas.Bubble_Tile[j, i] != null)
                {
                    if (GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType == Define_GamePlay.BubbleType.Spider)
                    {
                        // Each spider starts its own DestroySpider coroutine, so its removal
                        // happens 0.5 seconds later rather than during this sweep.
                        DestroySpider(GamePlayDatas.Bubble_Tile[j, i]);
                    }
                    else if (GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType == Define_GamePlay.BubbleType.Larva)
                    {
                        GamePlayDatas.Bubble_Tile[j, i].ReturnBeforeColor();
                    }
                    else if (GamePlayDatas.Bubble_Tile[j, i].isLadybug)
                    {
                        GamePlayDatas.Bubble_Tile[j, i].LadyBug_Transform.GetComponent<Obstacle_Ladybug>().LadyObstacle_End();
                    }
                    else if (GamePlayDatas.Bubble_Tile[j, i].isMosquito)
                    {
                        GamePlayDatas.Bubble_Tile[j, i].Mosquito_Transform.GetComponent<Obstacle_Mosquito>().MosquitoObstacle_End();
                    }
                    else if (GamePlayDatas.Bubble_Tile[j, i].isMite)
                    {
                        if (GamePlayDatas.Bubble_Tile[j, i].Mite_Transform != null)
                        {
                            GamePlayDatas.Bubble_Tile[j, i].Mite_Transform.GetComponent<Obstacle_Mite>().MiteObstacle_End();
                        }
                    }
                    else if (GamePlayDatas.Bubble_Tile[j, i].isFireFly)
                    {
                        GamePlayDatas.Bubble_Tile[j, i].FireFly_Transform.GetComponent<Obstacle_FireFly>().FireFlyObstacle_End();
                    }
                }
            }
        }

        // Insect bugs live under the bubble set rather than Obstacle_Set, so they are found by
        // searching its children for the component.
        if (InsectBug_Count > 0)
        {
            for (int i = 0; i < mBubbleSetter.Bubble_Set_Transform.childCount; i++)
            {
                if (mBubbleSetter.Bubble_Set_Transform.GetChild(i).GetComponent<Obstacle_InsectBug>() != null)
                {
                    mBubbleSetter.Bubble_Set_Transform.GetChild(i).GetComponent<Obstacle_InsectBug>().InsectBug_Out();
                }
            }
        }
    }

    /// <summary>
    /// Sets off the creature behind an obstacle type. It does nothing during hammer or rainbow
    /// passes or for M1, and otherwise resets the combo first. Single-instance creatures gain HP on
    /// repeat triggers; some types spawn new objects each time, and ladybug, mosquito, firefly and
    /// mite only raise a flag for later placement. O5 is not handled in this method.
    /// </summary>
    public void CheckObstacleBubble(Define_GamePlay.ObstacleType obstacle, Bubble _bubble)
    {
       if (isHammer || isRainbow)
       {
           return;
       }

		if (obstacle == Define_GamePlay.ObstacleType.M1) {
			return;
		}

       gamePlay_ComboManager.Combo_Reset();

        if (obstacle == Define_GamePlay.ObstacleType.O1)
        {
            Obstacle_Fly Obstacle_Obj = PoolManager.Pools["PoolManager"].Spawn("Obstacle_Fly").gameObject.GetComponent<Obstacle_Fly>();
            Obstacle_Obj.transform.parent = Obstacle_Set.transform;

            float posX = 0.0f;
            float posY = 0.0f;

            // Random.Range with int arguments excludes the upper bound, so x falls between -2.80
            // and 2.80 and y between -0.70 and 0.70 in steps of 0.01, local to Obstacle_Set.
            posX = Random.Range(-280, 281) / 100f;
            posY = Random.Range(-70, 71) / 100f;

            Obstacle_Obj.transform.localPosition = new Vector3(posX, posY, -10.0f);
            Obstacle_Obj.Init();

            // The fly tutorial is started by name. Its coroutine runs up to its first yield at
            // once, so STATE_SHOOT set here is replaced by STATE_TUTORIAL in the same frame.
            if (GamePlayDatas.currentPlayLevel == 8 && isFirstFlyTutorial)
            {
                GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_SHOOT;
                StartCoroutine("FlyTutorial_Delay");

            }
        }
        else if (obstacle == Define_GamePlay.ObstacleType.O2)
        {
            // A beetle is spawned only once per level; later O2 triggers add HP to the existing
            // one.
            if (!isBeetle)
            {
                isBeetle = true;
                Obstacle_Beetle Obstacle_Obj = PoolManager.Pools["PoolManager"].Spawn("Obstacle_Beetle").gameObject.GetComponent<Obstacle_Beetle>();
                Obstacle_Obj.transform.parent = Obstacle_Set.transform;

                Transform potTransform = GameObject.Find("Pot_3").transform;

                // Placed 0.76 above the scene object named "Pot_3" in world space, then its local
                // z is forced to 0 under Obstacle_Set.
                Obstacle_Obj.transform.position = new Vector3(potTransform.position.x, potTransform.position.y + 0.76f, potTransform.position.z - 1.0f);

                Obstacle_Obj.transform.localPosition = new Vector3(Obstacle_Obj.transform.localPosition.x, Obstacle_Obj.transform.localPosition.y, 0.0f);
                Obstacle_Obj.Init();

                Obstacle_BeetleObj = Obstacle_Obj;
            }
            else
            {
                Obstacle_BeetleObj.AddBeetle_HP();
            }
        }
        else if (obstacle == Define_GamePlay.ObstacleType.O3)
        {
            AudioPlay_Manager.Ant_Appear();
            // The appear sound plays on every O3 trigger. The first trigger spawns the ant and
            // starts it; later ones add HP.
            if (!isAnt)
            {
                isAnt = true;
                Obstacle_Ant Obstacle_Obj = PoolManager.Pools["PoolManager"].Spawn("Obstacle_Ant").gameObject.GetComponent<Obstacle_Ant>();
                Obstacle_Obj.transform.parent = Obstacle_Set.transform;
                Obstacle_Obj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                Obstacle_Obj.Init();
                Obstacle_Obj.AntObstacle_Start();
                Obstacle_AntObj = Obstacle_Obj;
            }
            else
            {
                isAnt = true;
                Obstacle_AntObj.AddAnt_HP();
            }
        }
        else if (obstacle == Define_GamePlay.ObstacleType.O4)
        {
            // A new scorpion is spawned on every O4 trigger, centred on Obstacle_Set.
            Obstacle_Scorpion Obstacle_Obj = PoolManager.Pools["PoolManager"].Spawn("Obstacle_Scorpion").gameObject.GetComponent<Obstacle_Scorpion>();
            Obstacle_Obj.transform.parent = Obstacle_Set.transform;
            Obstacle_Obj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            Obstacle_Obj.Init();
        }
        else if (obstacle == Define_GamePlay.ObstacleType.O6)
        {
            AudioPlay_Manager.Flybug_Appear();
            // The appear sound plays on every O6 trigger; the first spawns the flybug and later
            // ones add HP.
            if (!isFlybug)
            {
                isFlybug = true;
                Obstacle_Flybug Obstacle_Obj = PoolManager.Pools["PoolManager"].Spawn("Obstacle_Flybug").gameObject.GetComponent<Obstacle_Flybug>();
                Obstacle_Obj.transform.parent = Obstacle_Set.transform;
                Obstacle_Obj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                Obstacle_Obj.Init();
                Obstacle_FlybugObj = Obstacle_Obj;
            }
            else
            {
                Obstacle_FlybugObj.AddFlybug_HP();
            }
        }
        else if (obstacle == Define_GamePlay.ObstacleType.O7)
        {
            // Spider creation. It switches the game state to STATE_STARTSCROLLING, attaches a new
            // spider just in front of the bubble, turns the bubble into a spider bubble, and marks
            // its six hex neighbours with the same parity rule used elsewhere.
            int posX = 0;
            int posY = 0;

            posX = _bubble.PosX;
            posY = _bubble.PosY;

            AudioPlay_Manager.Spider_Appear();

            GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_STARTSCROLLING;

            Obstacle_Spider Obstacle_Obj = PoolManager.Pools["PoolManager"].Spawn("Obstacle_Spider").gameObject.GetComponent<Obstacle_Spider>();
            // The spider is parented to the bubble, so it moves with the bubble until it is
            // detached or despawned.
            Obstacle_Obj.transform.parent = _bubble.transform;
            Obstacle_Obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            Obstacle_Obj.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
            Obstacle_Obj.Init();
            
            Obstacle_SpiderObj = Obstacle_Obj;

            _bubble.Spider_Transform = Obstacle_Obj.transform;

            _bubble.SetSpiderBubble();

            if (_bubble.PosY % 2 == 0)
            {
                SetSpiderArroundBubble(posX - 1, posY);
                SetSpiderArroundBubble(posX + 1, posY);
                SetSpiderArroundBubble(posX - 1, posY + 1);
                SetSpiderArroundBubble(posX, posY + 1);
                SetSpiderArroundBubble(posX - 1, posY - 1);
                SetSpiderArroundBubble(posX, posY - 1);
            }
            else
            {
                SetSpiderArroundBubble(posX - 1, posY);
                SetSpiderArroundBubble(posX + 1, posY);
                SetSpiderArroundBubble(posX + 1, posY + 1);
                SetSpiderArroundBubble(posX, posY + 1);
                SetSpiderArroundBubble(posX + 1, posY - 1);
                SetSpiderArroundBubble(posX, posY - 1);
            }
        }
        else if (obstacle == Define_GamePlay.ObstacleType.O8)
        {
            // Ladybug placement is deferred to the end of DestroyBubble_Coroutine, which calls
            // SetLadyBubble and clears this flag.
            isLadybug = true;
        }
        else if (obstacle == Define_GamePlay.ObstacleType.O9)
        {
            AudioPlay_Manager.Cicada_Appear();
            if (!isCicada)
            {
                isCicada = true;
                Obstacle_Cicada Obstacle_Obj = PoolManager.Pools["PoolManager"].Spawn("Obstacle_Cicada").gameObject.GetComponent<Obstacle_Cicada>();
                Obstacle_Obj.transform.parent = Obstacle_Set.transform;
                Obstacle_Obj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                Obstacle_Obj.Init();
                Obstacle_CicadaObj = Obstacle_Obj;
            }
            else
            {
                Obstacle_CicadaObj.AddCicada_HP();
            }
        }
        else if (obstacle == Define_GamePlay.ObstacleType.O10)
        {
            // A butterfly appears at the bubble's position, 30 units lower in z, on every O10
            // trigger.
            Obstacle_Butterfly Obstacle_Obj = PoolManager.Pools["PoolManager"].Spawn("Obstacle_Butterfly").gameObject.GetComponent<Obstacle_Butterfly>();
            Obstacle_Obj.transform.parent = Obstacle_Set.transform;            
            Obstacle_Obj.transform.position = new Vector3(_bubble.transform.position.x, _bubble.transform.position.y, _bubble.transform.position.z - 30.0f);
            Obstacle_Obj.Init();

            AudioPlay_Manager.Butterfly_Appear();
        }
        else if (obstacle == Define_GamePlay.ObstacleType.O11)
        {
            isMosquito = true;
        }
        else if (obstacle == Define_GamePlay.ObstacleType.O12)
        {
            isFireFly = true;
        }
        else if (obstacle == Define_GamePlay.ObstacleType.O13)
        {
            // Only one stink bug at a time, and only while either shot counter is above zero. Each
            // spawn resets StinkBug_Count to 2 and places the bug at a fixed world point before
            // forcing its local z to 0.
            if (!isStinkBug)
            {
                if (gamePlay_GameClearManager.gamePlay_ShootManager.Ball_Count + gamePlay_GameClearManager.gamePlay_ShootManager.Ball_Count_Kathy > 0)
                {
                    StinkBug_Count = 2;
                    isStinkBug = true;
                    Obstacle_StinkBug Obstacle_Obj = PoolManager.Pools["PoolManager"].Spawn("Obstacle_StinkBug").gameObject.GetComponent<Obstacle_StinkBug>();
                    Obstacle_Obj.transform.parent = Obstacle_Set.transform;

                    Transform potTransform = GameObject.Find("Pot_3").transform;

                    Obstacle_Obj.transform.position = new Vector3(-0.65f, -2.96f, -1.0f);

                    Obstacle_Obj.transform.localPosition = new Vector3(Obstacle_Obj.transform.localPosition.x, Obstacle_Obj.transform.localPosition.y, 0.0f);
                    Obstacle_Obj.Init();

                    Obstacle_StinkBugObj = Obstacle_Obj;
                }
            }
        }
        else if (obstacle == Define_GamePlay.ObstacleType.O14)
        {
            Obstacle_Moth Obstacle_Obj = PoolManager.Pools["PoolManager"].Spawn("Obstacle_Moth").gameObject.GetComponent<Obstacle_Moth>();
            Obstacle_Obj.transform.parent = Obstacle_Set.transform;
            // Z depends on the spawned object's name: the characters from index 20 onward are
            // parsed as an integer n, and z is set to -2n - 230. For example, n = 3 gives z =
            // -236. The name must therefore carry an integer from that index.
            Obstacle_Obj.transform.position = new Vector3(_bubble.transform.position.x, _bubble.transform.position.y, ((((int.Parse(Obstacle_Obj.name.Substring(20))) * -2) - 230)));
            Obstacle_Obj.Init();

            AudioPlay_Manager.Butterfly_Appear();
        }
        else if (obstacle == Define_GamePlay.ObstacleType.O15)
        {
            AudioPlay_Manager.DungBeetle_Appear();

            // The appear sound plays on every O15 trigger. A new dung beetle is spawned only when
            // none is active or animating; while isDungBeetle is set, triggers add HP instead.
            if (!isDungBeetle)
            {
                if (!isDungBeetle_Animationing)
                {
                    isDungBeetle_Animationing = true;
                    Obstacle_DungBeetle Obstacle_Obj = PoolManager.Pools["PoolManager"].Spawn("Obstacle_DungBeetle").gameObject.GetComponent<Obstacle_DungBeetle>();
                    Obstacle_Obj.transform.parent = Obstacle_Set.transform;
                    Obstacle_Obj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                    Obstacle_Obj.Init();
                    Obstacle_DungBeetleObj = Obstacle_Obj;
                }
            }
            else
            {
                Obstacle_DungBeetleObj.AddDungBeetle_HP();
            }
        }
        else if (obstacle == Define_GamePlay.ObstacleType.O16)
        {
            isMite = true;
        }
        else if (obstacle == Define_GamePlay.ObstacleType.O17)
        {
            // At most two insect bugs, and only while GetLastPos() is greater than the current
            // count. A bubble that already has one makes every existing insect bug move instead of
            // spawning another.
            if (InsectBug_Count < 2 && mBubbleSetter.GetLastPos() > InsectBug_Count)
            {
                if (!_bubble.isInsectBug)
                {
                    InsectBug_Count++;
                    Obstacle_InsectBug Obstacle_Obj = PoolManager.Pools["PoolManager"].Spawn("Obstacle_InsectBug").gameObject.GetComponent<Obstacle_InsectBug>();
                    Obstacle_Obj.Init();
                    Obstacle_Obj.InsectBug_Start(_bubble);
                }
                else
                {
                    for (int i = 0; i < mBubbleSetter.Bubble_Set_Transform.childCount; i++)
                    {
                        if (mBubbleSetter.Bubble_Set_Transform.GetChild(i).GetComponent<Obstacle_InsectBug>() != null)
                        {
                            mBubbleSetter.Bubble_Set_Transform.GetChild(i).GetComponent<Obstacle_InsectBug>().InsectBug_Move();
                        }
                    }
                }
            }
        }
        else if (obstacle == Define_GamePlay.ObstacleType.O18)
        {
            // Started by name, so the four dragonflies appear over the following frames rather
            // than at once.
            StartCoroutine("MakeDragonFly");
        }
        
    }

    /// <summary>
    /// Spawns four dragonflies 0.2 seconds apart at random local positions in the same range as the
    /// fly. The appear sound plays once, after the last wait, about 0.8 seconds after the first
    /// spawn.
    /// </summary>
    IEnumerator MakeDragonFly()
    {
        for (int i = 0; i < 4; i++)
        {
            float posX = 0.0f;
            float posY = 0.0f;
            
            Obstacle_DragonFly Obstacle_Obj = PoolManager.Pools["PoolManager"].Spawn("Obstacle_DragonFly").gameObject.GetComponent<Obstacle_DragonFly>();
            Obstacle_Obj.transform.parent = Obstacle_Set.transform;
            posX = Random.Range(-280, 281) / 100f;
            posY = Random.Range(-70, 71) / 100f;
            Obstacle_Obj.transform.localPosition = new Vector3(posX, posY, -10.0f);
            Obstacle_Obj.Init();
            yield return new WaitForSeconds(0.2f);
        }

        AudioPlay_Manager.Dragonfly_Appear();
    }

    /// <summary>
    /// Places ladybugs on up to 10 random eligible bubbles. The scan starts 9 rows above the last
    /// row when that start is positive, otherwise at row 0. For example, a last row of 15 scans
    /// rows 6 to the end.
    /// </summary>
    public void SetLadyBubble()
    {
        List<Bubble> canBubbleList = new List<Bubble>();

        int posY = 0;
        posY = gamePlay_GameClearManager.gamePlay_BubbleSetter.GetLastPos();

        if (posY - 9 > 0)
        {
            for (int i = posY - 9; i < GamePlayDatas.Bubble_Tile.GetLength(1); i++)
            {
                for (int j = 0; j < GamePlayDatas.Bubble_Tile.GetLength(0); j++)
                {
                    if (GamePlayDatas.Bubble_Tile[j, i] != null)
                    {
                        if (GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType == Define_GamePlay.BubbleType.Green_Bubble
                           || GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType == Define_GamePlay.BubbleType.Purple_Bubble
                           || GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType == Define_GamePlay.BubbleType.Red_Bubble
                           || GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType == Define_GamePlay.BubbleType.Yellow_Bubble)
                        {
                            // Eligible means a plain colour bubble with no obstacle, plug or honey
                            // chip, no attached insect of any kind, a real position outside rows 0
                            // and 1, and not dropping.
                            if (GamePlayDatas.Bubble_Tile[j, i].CurrentObstacleType == Define_GamePlay.ObstacleType.None
                                && (int)GamePlayDatas.Bubble_Tile[j, i].CurrentObstacle == 0
                                && GamePlayDatas.Bubble_Tile[j, i].CurrentPlugType == Define_GamePlay.PlugType.None
                                && GamePlayDatas.Bubble_Tile[j, i].CurrentHoneyChipType == Define_GamePlay.HoneyChipType.None
                                && !GamePlayDatas.Bubble_Tile[j, i].isLadybug
                                && !GamePlayDatas.Bubble_Tile[j, i].isMosquito
                                && !GamePlayDatas.Bubble_Tile[j, i].isMite
                                && !GamePlayDatas.Bubble_Tile[j, i].isFireFly
                                && GamePlayDatas.Bubble_Tile[j, i].PosX != -1
                                && GamePlayDatas.Bubble_Tile[j, i].PosY != -1
                                && GamePlayDatas.Bubble_Tile[j, i].PosY != 0
                                && GamePlayDatas.Bubble_Tile[j, i].PosY != 1
                                && !GamePlayDatas.Bubble_Tile[j, i].isDroping
                                )
                            {
                                canBubbleList.Add(GamePlayDatas.Bubble_Tile[j, i]);
                            }
                        }
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < GamePlayDatas.Bubble_Tile.GetLength(1); i++)
            {
                for (int j = 0; j < GamePlayDatas.Bubble_Tile.GetLength(0); j++)
                {
                    if (GamePlayDatas.Bubble_Tile[j, i] != null)
                    {
                        if (GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType == Define_GamePlay.BubbleType.Green_Bubble
                           || GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType == Define_GamePlay.BubbleType.Purple_Bubble
                           || GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType == Define_GamePlay.BubbleType.Red_Bubble
                           || GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType == Define_GamePlay.BubbleType.Yellow_Bubble)
                        {
                            if (GamePlayDatas.Bubble_Tile[j, i].CurrentObstacleType == Define_GamePlay.ObstacleType.None
                                && (int)GamePlayDatas.Bubble_Tile[j, i].CurrentObstacle == 0
                                && GamePlayDatas.Bubble_Tile[j, i].CurrentPlugType == Define_GamePlay.PlugType.None
                                && GamePlayDatas.Bubble_Tile[j, i].CurrentHoneyChipType == Define_GamePlay.HoneyChipType.None
                                && !GamePlayDatas.Bubble_Tile[j, i].isLadybug
                                && !GamePlayDatas.Bubble_Tile[j, i].isMosquito
                                && !GamePlayDatas.Bubble_Tile[j, i].isMite
                                && !GamePlayDatas.Bubble_Tile[j, i].isFireFly
                                && GamePlayDatas.Bubble_Tile[j, i].PosX != -1
                                && GamePlayDatas.Bubble_Tile[j, i].PosY != -1
                                && GamePlayDatas.Bubble_Tile[j, i].PosY != 0
                                && GamePlayDatas.Bubble_Tile[j, i].PosY != 1
                                && !GamePlayDatas.Bubble_Tile[j, i].isDroping
                                )
                            {
                                canBubbleList.Add(GamePlayDatas.Bubble_Tile[j, i]);
                            }
                        }
                    }
                }
            }
        }

        // Each pick is removed from the candidate list, so no bubble is chosen twice.
        if (canBubbleList.Count > 10)
        {
            for (int i = 0; i < 10; i++)
            {
                int randNum = Random.Range(0, canBubbleList.Count);
                MakeLadyBubble(canBubbleList[randNum]);

                canBubbleList.Remove(canBubbleList[randNum]);
            }
        }
        else
        {
            for (int i = 0; i < canBubbleList.Count; i++)
            {
                int randNum = Random.Range(0, canBubbleList.Count);
                MakeLadyBubble(canBubbleList[randNum]);

                canBubbleList.Remove(canBubbleList[randNum]);
            }
        }
    }

    /// <summary>
    /// Same candidate scan as SetLadyBubble, but places mosquitoes on up to 5 random bubbles.
    /// </summary>
    public void SetMosquitoBubble()
    {
        List<Bubble> canBubbleList = new List<Bubble>();

        int posY = 0;
        posY = gamePlay_GameClearManager.gamePlay_BubbleSetter.GetLastPos();

        if (posY - 9 > 0)
        {
            for (int i = posY - 9; i < GamePlayDatas.Bubble_Tile.GetLength(1); i++)
            {
                for (int j = 0; j < GamePlayDatas.Bubble_Tile.GetLength(0); j++)
                {
                    if (GamePlayDatas.Bubble_Tile[j, i] != null)
                    {
                        if (GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType == Define_GamePlay.BubbleType.Green_Bubble
                           || GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType == Define_GamePlay.BubbleType.Purple_Bubble
                           || GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType == Define_GamePlay.BubbleType.Red_Bubble
                           || GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType == Define_GamePlay.BubbleType.Yellow_Bubble)
                        {
                            if (GamePlayDatas.Bubble_Tile[j, i].CurrentObstacleType == Define_GamePlay.ObstacleType.None
                                && (int)GamePlayDatas.Bubble_Tile[j, i].CurrentObstacle == 0
                                && GamePlayDatas.Bubble_Tile[j, i].CurrentPlugType == Define_GamePlay.PlugType.None
                                && GamePlayDatas.Bubble_Tile[j, i].CurrentHoneyChipType == Define_GamePlay.HoneyChipType.None
                                && !GamePlayDatas.Bubble_Tile[j, i].isLadybug
                                && !GamePlayDatas.Bubble_Tile[j, i].isMosquito
                                && !GamePlayDatas.Bubble_Tile[j, i].isMite
                                && !GamePlayDatas.Bubble_Tile[j, i].isFireFly
                                && GamePlayDatas.Bubble_Tile[j, i].PosX != -1
                                && GamePlayDatas.Bubble_Tile[j, i].PosY != -1
                                && GamePlayDatas.Bubble_Tile[j, i].PosY != 0
                                && GamePlayDatas.Bubble_Tile[j, i].PosY != 1
                                && !GamePlayDatas.Bubble_Tile[j, i].isDroping
                                )
                            {
                                canBubbleList.Add(GamePlayDatas.Bubble_Tile[j, i]);
                            }
                        }
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < GamePlayDatas.Bubble_Tile.GetLength(1); i++)
            {
                for (int j = 0; j < GamePlayDatas.Bubble_Tile.GetLength(0); j++)
                {
                    if (GamePlayDatas.Bubble_Tile[j, i] != null)
                    {
                        if (GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType == Define_GamePlay.BubbleType.Green_Bubble
                           || GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType == Define_GamePlay.BubbleType.Purple_Bubble
                           || GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType == Define_GamePlay.BubbleType.Red_Bubble
                           || GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType == Define_GamePlay.BubbleType.Yellow_Bubble)
                        {
                            if (GamePlayDatas.Bubble_Tile[j, i].CurrentObstacleType == Define_GamePlay.ObstacleType.None
                                && (int)GamePlayDatas.Bubble_Tile[j, i].CurrentObstacle == 0
                                && GamePlayDatas.Bubble_Tile[j, i].CurrentPlugType == Define_GamePlay.PlugType.None
                                && GamePlayDatas.Bubble_Tile[j, i].CurrentHoneyChipType == Define_GamePlay.HoneyChipType.None
                                && !GamePlayDatas.Bubble_Tile[j, i].isLadybug
                                && !GamePlayDatas.Bubble_Tile[j, i].isMosquito
                                && !GamePlayDatas.Bubble_Tile[j, i].isMite
                                && !GamePlayDatas.Bubble_Tile[j, i].isFireFly
                                && GamePlayDatas.Bubble_Tile[j, i].PosX != -1
                                && GamePlayDatas.Bubble_Tile[j, i].PosY != -1
                                && GamePlayDatas.Bubble_Tile[j, i].PosY != 0
                                && GamePlayDatas.Bubble_Tile[j, i].PosY != 1
                                && !GamePlayDatas.Bubble_Tile[j, i].isDroping
                                )
                            {
                                canBubbleList.Add(GamePlayDatas.Bubble_Tile[j, i]);
                            }
                        }
                    }
                }
            }
        }

        // Each pick is removed from the candidates, so no bubble gets two mosquitoes.
        if (canBubbleList.Count > 5)
        {
            for (int i = 0; i < 5; i++)
            {
                int randNum = Random.Range(0, canBubbleList.Count);
                MakeMosquitoBubble(canBubbleList[randNum]);

                canBubbleList.Remove(canBubbleList[randNum]);
            }
        }
        else
        {
            for (int i = 0; i < canBubbleList.Count; i++)
            {
                int randNum = Random.Range(0, canBubbleList.Count);
                MakeMosquitoBubble(canBubbleList[randNum]);

                canBubbleList.Remove(canBubbleList[randNum]);
            }
        }
    }

    /// <summary>
    /// Same candidate scan as SetLadyBubble, but places mites on up to 4 random bubbles.
    /// </summary>
    public void SetMiteBubble()
    {
        List<Bubble> canBubbleList = new List<Bubble>();

        int posY = 0;
        posY = gamePlay_GameClearManager.gamePlay_BubbleSetter.GetLastPos();

        if (posY - 9 > 0)
        {
            for (int i = posY - 9; i < GamePlayDatas.Bubble_Tile.GetLength(1); i++)
            {
                for (int j = 0; j < GamePlayDatas.Bubble_Tile.GetLength(0); j++)
                {
                    if (GamePlayDatas.Bubble_Tile[j, i] != null)
                    {
                        if (GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType == Define_GamePlay.BubbleType.Green_Bubble
                           || GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType == Define_GamePlay.BubbleType.Purple_Bubble
                           || GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType == Define_GamePlay.BubbleType.Red_Bubble
                           || GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType == Define_GamePlay.BubbleType.Yellow_Bubble)
                        {
                            if (GamePlayDatas.Bubble_Tile[j, i].CurrentObstacleType == Define_GamePlay.ObstacleType.None
                                && (int)GamePlayDatas.Bubble_Tile[j, i].CurrentObstacle == 0
                                && GamePlayDatas.Bubble_Tile[j, i].CurrentPlugType == Define_GamePlay.PlugType.None
                                && GamePlayDatas.Bubble_Tile[j, i].CurrentHoneyChipType == Define_GamePlay.HoneyChipType.None
                                && !GamePlayDatas.Bubble_Tile[j, i].isLadybug
                                && !GamePlayDatas.Bubble_Tile[j, i].isMosquito
                                && !GamePlayDatas.Bubble_Tile[j, i].isMite
                                && !GamePlayDatas.Bubble_Tile[j, i].isFireFly
                                && GamePlayDatas.Bubble_Tile[j, i].PosX != -1
                                && GamePlayDatas.Bubble_Tile[j, i].PosY != -1
                                && GamePlayDatas.Bubble_Tile[j, i].PosY != 0
                                && GamePlayDatas.Bubble_Tile[j, i].PosY != 1
                                && !GamePlayDatas.Bubble_Tile[j, i].isDroping
                                )
                            {
                                canBubbleList.Add(GamePlayDatas.Bubble_Tile[j, i]);
                            }
                        }
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < GamePlayDatas.Bubble_Tile.GetLength(1); i++)
            {
                for (int j = 0; j < GamePlayDatas.Bubble_Tile.GetLength(0); j++)
                {
                    if (GamePlayDatas.Bubble_Tile[j, i] != null)
                    {
                        if (GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType == Define_GamePlay.BubbleType.Green_Bubble
                           || GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType == Define_GamePlay.BubbleType.Purple_Bubble
                           || GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType == Define_GamePlay.BubbleType.Red_Bubble
                           || GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType == Define_GamePlay.BubbleType.Yellow_Bubble)
                        {
                            if (GamePlayDatas.Bubble_Tile[j, i].CurrentObstacleType == Define_GamePlay.ObstacleType.None
                                && (int)GamePlayDatas.Bubble_Tile[j, i].CurrentObstacle == 0
                                && GamePlayDatas.Bubble_Tile[j, i].CurrentPlugType == Define_GamePlay.PlugType.None
                                && GamePlayDatas.Bubble_Tile[j, i].CurrentHoneyChipType == Define_GamePlay.HoneyChipType.None
                                && !GamePlayDatas.Bubble_Tile[j, i].isLadybug
                                && !GamePlayDatas.Bubble_Tile[j, i].isMosquito
                                && !GamePlayDatas.Bubble_Tile[j, i].isMite
                                && !GamePlayDatas.Bubble_Tile[j, i].isFireFly
                                && GamePlayDatas.Bubble_Tile[j, i].PosX != -1
                                && GamePlayDatas.Bubble_Tile[j, i].PosY != -1
                                && GamePlayDatas.Bubble_Tile[j, i].PosY != 0
                                && GamePlayDatas.Bubble_Tile[j, i].PosY != 1
                                && !GamePlayDatas.Bubble_Tile[j, i].isDroping
                                )
                            {
                                canBubbleList.Add(GamePlayDatas.Bubble_Tile[j, i]);
                            }
                        }
                    }
                }
            }
        }

        if (canBubbleList.Count > 4)
        {
            for (int i = 0; i < 4; i++)
            {
                int randNum = Random.Range(0, canBubbleList.Count);
                MakeMiteBubble(canBubbleList[randNum]);

                // Removes by index, the same effect as removing the picked bubble itself, since
                // each candidate appears once.
                canBubbleList.RemoveAt(randNum);
            }
        }
        else
        {
            for (int i = 0; i < canBubbleList.Count; i++)
            {
                int randNum = Random.Range(0, canBubbleList.Count);
                MakeMiteBubble(canBubbleList[randNum]);
                canBubbleList.RemoveAt(randNum);
            }
        }
    }

    /// <summary>
    /// Same candidate scan as SetLadyBubble, with the checks in a different order, placing
    /// fireflies on up to 5 random bubbles.
    /// </summary>
    public void SetFireFlyBubble()
    {
        List<Bubble> canBubbleList = new List<Bubble>();

        int posY = 0;
        posY = gamePlay_GameClearManager.gamePlay_BubbleSetter.GetLastPos();

        if (posY - 9 > 0)
        {
            for (int i = posY - 9; i < GamePlayDatas.Bubble_Tile.GetLength(1); i++)
            {
                for (int j = 0; j < GamePlayDatas.Bubble_Tile.GetLength(0); j++)
                {
                    if (GamePlayDatas.Bubble_Tile[j, i] != null)
                    {
                        if (GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType == Define_GamePlay.BubbleType.Green_Bubble
                           || GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType == Define_GamePlay.BubbleType.Purple_Bubble
                           || GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType == Define_GamePlay.BubbleType.Red_Bubble
                           || GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType == Define_GamePlay.BubbleType.Yellow_Bubble)
                        {
                            if (GamePlayDatas.Bubble_Tile[j, i].CurrentPlugType == Define_GamePlay.PlugType.None
                                && GamePlayDatas.Bubble_Tile[j, i].CurrentHoneyChipType == Define_GamePlay.HoneyChipType.None
                                && GamePlayDatas.Bubble_Tile[j, i].CurrentObstacleType == Define_GamePlay.ObstacleType.None
                                && (int)GamePlayDatas.Bubble_Tile[j, i].CurrentObstacle == 0
                                && !GamePlayDatas.Bubble_Tile[j, i].isLadybug
                                && !GamePlayDatas.Bubble_Tile[j, i].isMosquito
                                && !GamePlayDatas.Bubble_Tile[j, i].isMite
                                && !GamePlayDatas.Bubble_Tile[j, i].isFireFly
                                && GamePlayDatas.Bubble_Tile[j, i].PosX != -1
                                && GamePlayDatas.Bubble_Tile[j, i].PosY != -1
                                && GamePlayDatas.Bubble_Tile[j, i].PosY != 0
                                && GamePlayDatas.Bubble_Tile[j, i].PosY != 1
                                && !GamePlayDatas.Bubble_Tile[j, i].isDroping
                                )
                            {
                                canBubbleList.Add(GamePlayDatas.Bubble_Tile[j, i]);
                            }
                        }
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < GamePlayDatas.Bubble_Tile.GetLength(1); i++)
            {
                for (int j = 0; j < GamePlayDatas.Bubble_Tile.GetLength(0); j++)
                {
                    if (GamePlayDatas.Bubble_Tile[j, i] != null)
                    {
                        if (GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType == Define_GamePlay.BubbleType.Green_Bubble
                           || GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType == Define_GamePlay.BubbleType.Purple_Bubble
                           || GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType == Define_GamePlay.BubbleType.Red_Bubble
                           || GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType == Define_GamePlay.BubbleType.Yellow_Bubble)
                        {
                            if (GamePlayDatas.Bubble_Tile[j, i].CurrentPlugType == Define_GamePlay.PlugType.None
                                && GamePlayDatas.Bubble_Tile[j, i].CurrentHoneyChipType == Define_GamePlay.HoneyChipType.None
                                && GamePlayDatas.Bubble_Tile[j, i].CurrentObstacleType == Define_GamePlay.ObstacleType.None
                                && (int)GamePlayDatas.Bubble_Tile[j, i].CurrentObstacle == 0
                                && !GamePlayDatas.Bubble_Tile[j, i].isLadybug
                                && !GamePlayDatas.Bubble_Tile[j, i].isMosquito
                                && !GamePlayDatas.Bubble_Tile[j, i].isMite
                                && !GamePlayDatas.Bubble_Tile[j, i].isFireFly
                                && GamePlayDatas.Bubble_Tile[j, i].PosX != -1
                                && GamePlayDatas.Bubble_Tile[j, i].PosY != -1
                                && GamePlayDatas.Bubble_Tile[j, i].PosY != 0
                                && GamePlayDatas.Bubble_Tile[j, i].PosY != 1
                                && !GamePlayDatas.Bubble_Tile[j, i].isDroping
                                )
                            {
                                canBubbleList.Add(GamePlayDatas.Bubble_Tile[j, i]);
                            }
                        }
                    }
                }
            }
        }

        // Each pick is removed from the candidates, so no bubble is chosen twice.
        if (canBubbleList.Count > 5)
        {
            for (int i = 0; i < 5; i++)
            {
                int randNum = Random.Range(0, canBubbleList.Count);
                MakeFireFlyBubble(canBubbleList[randNum]);

                canBubbleList.Remove(canBubbleList[randNum]);
            }
        }
        else
        {
            for (int i = 0; i < canBubbleList.Count; i++)
            {
                int randNum = Random.Range(0, canBubbleList.Count);
                MakeFireFlyBubble(canBubbleList[randNum]);

                canBubbleList.Remove(canBubbleList[randNum]);
            }
        }
    }

    /// <summary>
    /// Thin wrappers that ask the chosen bubble to take on the insect. The bubble's own method does
    /// the setup.
    /// </summary>
    public void MakeLadyBubble(Bubble _bubble)
    {
        _bubble.SetLadybugBubble();
    }
    public void MakeMosquitoBubble(Bubble _bubble)
    {
        _bubble.SetMosquitoBubble();
    }
    public void MakeMiteBubble(Bubble _bubble)
    {
        _bubble.SetMiteBubble();
    }
    public void MakeFireFlyBubble(Bubble _bubble)
    {
        _bubble.SetFireFlyBubble();
    }

    /// <summary>
    /// Marks a spider's neighbour. Out-of-range and empty cells are ignored, so all six offsets can
    /// be passed without checks.
    /// </summary>
    public void SetSpiderArroundBubble(int posX, int posY)
    {
        if (posX >= 0 && posX < GamePlayDatas.Bubble_Tile.GetLength(0) && posY >= 0 && posY < GamePlayDatas.Bubble_Tile.GetLength(1) && GamePlayDatas.Bubble_Tile[posX, posY] != null)
        {
            GamePlayDatas.Bubble_Tile[posX, posY].SetSpiderArroundBubble();
        }
    }

    /// <summary>
    /// Holds the level-8 fly tutorial. The game state is set to the tutorial state and the swatter
    /// is flagged as in use for 2 seconds, then the tutorial step after level 8 is shown.
    /// </summary>
    IEnumerator FlyTutorial_Delay()
    {
        GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_TUTORIAL;
        // The item manager is found by scene name each time, so an object named
        // "GamePlay_ItemManager" must exist.
        GameObject.Find("GamePlay_ItemManager").GetComponent<GamePlay_ItemManager>().isUsingSwatter = true;
        yield return new WaitForSeconds(2.0f);
        GameObject.Find("GamePlay_ItemManager").GetComponent<GamePlay_ItemManager>().isUsingSwatter = false;

        tutorial_Manager.Tutorial_After8_View();
    }
}
