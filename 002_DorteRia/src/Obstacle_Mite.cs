/*
 * Drives a mite obstacle that sits on a Bubble and shows one of seven count sprites, Mite_6 down
 * to Mite_0, to match its remaining hit points. SetMite_HP is the entry point for hits: each call
 * lowers HP from 6. When HP reaches zero, the mite turns its bubble into the O41 type and starts
 * SetMiteBubble. After one second, SetMiteBubble picks a random plain coloured bubble from
 * GamePlayDatas.Bubble_Tile, passes it to GamePlay_DestroyBubble.MakeMiteBubble, and despawns this
 * mite into the pool. Init must run on each spawn to find GamePlay_DestroyBubble and reset HP. The
 * other exit paths hand despawning to _bubble.DespawnMiteBubble.
 */
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

public class Obstacle_Mite : ObstacleBase
{
    private GamePlay_DestroyBubble gamePlay_DestroyBubble;

    public GameObject Out_Anim;
    public GameObject Mite_6;
    public GameObject Mite_5;
    public GameObject Mite_4;
    public GameObject Mite_3;
    public GameObject Mite_2;
    public GameObject Mite_1;
    public GameObject Mite_0;
    /// <summary>
    /// The Bubble this mite sits on; type changes and despawns go through it, so it must be
    /// assigned before any hit or exit call.
    /// </summary>
    public Bubble _bubble;
    /// <summary>
    /// Remaining hits, 6 at spawn; each value from 6 to 0 maps to the sprite Mite_6 to Mite_0.
    /// </summary>
    private int Mite_HP = 6;

    public void Init()
    {
        // Clears every sprite first, so a pooled mite does not carry its last sprite into a new
        // spawn.
        Mite_Anim_Init();
        if (gamePlay_DestroyBubble == null)
        {
            gamePlay_DestroyBubble = GameObject.Find("GamePlay_DestroyBubble").GetComponent<GamePlay_DestroyBubble>();
        }
        Mite_HP = 6;
        MiteObstacle_Start();
    }

    public void SetMite_HP()
    {
        // Example: a fresh mite at 6 drops to 5 and shows Mite_5 on the first call; the sixth call
        // reaches 0 and takes the else branch.
        Mite_HP--;
        if (Mite_HP > 0)
        {
            AudioPlay_Manager.Mite_Count();
            if (Mite_HP == 5)
            {
                Mite_Anim_Init();
                Mite_5.SetActive(true);
            }
            else if (Mite_HP == 4)
            {
                Mite_Anim_Init();
                Mite_4.SetActive(true);
            }
            else if (Mite_HP == 3)
            {
                Mite_Anim_Init();
                Mite_3.SetActive(true);
            }
            else if (Mite_HP == 2)
            {
                Mite_Anim_Init();
                Mite_2.SetActive(true);
            }
            else if (Mite_HP == 1)
            {
                Mite_Anim_Init();
                Mite_1.SetActive(true);
            }
        }
        else
        {
            // Detaches from the bubble into the pool root, marks the bubble as O41 with no mite
            // attached, and resets HP so a later respawn starts at 6.
            transform.parent = PoolManager.Pools["PoolManager"].transform;
            _bubble.Mite_Transform = null;
            _bubble.CurrentBubbleType = Define_GamePlay.BubbleType.O41;
            _bubble.CurrentObstacleType = Define_GamePlay.ObstacleType.O41;
            Mite_HP = 6;
            // Unity cannot start a coroutine on an inactive GameObject, so the spread step and its
            // sound run only while the mite is active; Mite_0 is shown in both cases.
            if (gameObject.activeSelf)
            {
                AudioPlay_Manager.Mite_MiteBlack();
                StartCoroutine(SetMiteBubble());
            }
            Mite_1.SetActive(false);
            Mite_0.SetActive(true);
        }
    }

    public IEnumerator SetMiteBubble()
    {
        yield return new WaitForSeconds(1.0f);
        // Refreshes the bubble's image for its new O41 type, then links this transform back as the
        // bubble's Mite_Transform.
        _bubble.SetBubbleImg();
        _bubble.Mite_Transform = transform;
        List<Bubble> Normal_Bubble = new List<Bubble>();
        var lastPos = 0;
        // lastPos comes from the bubble setter, and the scan covers only the second index of the
        // tile array from lastPos - 9 onward. Example: lastPos 15 scans i from 6. lastPos 9 gives
        // 0, which fails the > 0 test, so the else branch scans from 0.
        lastPos = gamePlay_DestroyBubble.gamePlay_SameBubbleFinder.gamePlay_BubbleSetter.GetLastPos();
        if (lastPos - 9 > 0)
        {
            for (var i = lastPos - 9; i < GamePlayDatas.Bubble_Tile.GetLength(1); i++)
            {
                for (var j = 0; j < GamePlayDatas.Bubble_Tile.GetLength(0); j++)
                {
                    if (GamePlayDatas.Bubble_Tile[j, i] != null)
                    {
                        if (
                            GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType ==
                            Define_GamePlay.BubbleType.Green_Bubble ||
                            GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType ==
                            Define_GamePlay.BubbleType.Purple_Bubble ||
                            GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType ==
                            Define_GamePlay.BubbleType.Red_Bubble ||
                            GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType ==
                            Define_GamePlay.BubbleType.Yellow_Bubble)
                        {
                            // A candidate must be a plain green, purple, red or yellow bubble with
                            // no obstacle, plug or honey chip and no ladybug, mosquito, mite or
                            // firefly. It must also have a set PosX and PosY, a PosY other than 0
                            // or 1, and not be dropping.
                            if (GamePlayDatas.Bubble_Tile[j, i].CurrentObstacleType == 0 &&
                                GamePlayDatas.Bubble_Tile[j, i].CurrentObstacle == 0 &&
                                GamePlayDatas.Bubble_Tile[j, i].CurrentPlugType == 0 &&
                                GamePlayDatas.Bubble_Tile[j, i].CurrentHoneyChipType == 0 &&
                                !GamePlayDatas.Bubble_Tile[j, i].isLadybug && !GamePlayDatas.Bubble_Tile[j, i].isMosquito &&
                                !GamePlayDatas.Bubble_Tile[j, i].isMite && !GamePlayDatas.Bubble_Tile[j, i].isFireFly &&
                                GamePlayDatas.Bubble_Tile[j, i].PosX != -1 && GamePlayDatas.Bubble_Tile[j, i].PosY != -1 &&
                                GamePlayDatas.Bubble_Tile[j, i].PosY != 0 && GamePlayDatas.Bubble_Tile[j, i].PosY != 1 &&
                                !GamePlayDatas.Bubble_Tile[j, i].isDroping)
                            {
                                Normal_Bubble.Add(GamePlayDatas.Bubble_Tile[j, i]);
                            }
                        }
                    }
                }
            }
        }
        else
        {
            for (var i = 0; i < GamePlayDatas.Bubble_Tile.GetLength(1); i++)
            {
                for (var j = 0; j < GamePlayDatas.Bubble_Tile.GetLength(0); j++)
                {
                    if (GamePlayDatas.Bubble_Tile[j, i] != null)
                    {
                        if (
                            GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType ==
                            Define_GamePlay.BubbleType.Green_Bubble ||
                            GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType ==
                            Define_GamePlay.BubbleType.Purple_Bubble ||
                            GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType ==
                            Define_GamePlay.BubbleType.Red_Bubble ||
                            GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType ==
                            Define_GamePlay.BubbleType.Yellow_Bubble)
                        {
                            if (GamePlayDatas.Bubble_Tile[j, i].CurrentObstacleType == 0 &&
                                GamePlayDatas.Bubble_Tile[j, i].CurrentObstacle == 0 &&
                                GamePlayDatas.Bubble_Tile[j, i].CurrentPlugType == 0 &&
                                GamePlayDatas.Bubble_Tile[j, i].CurrentHoneyChipType == 0 &&
                                !GamePlayDatas.Bubble_Tile[j, i].isLadybug && !GamePlayDatas.Bubble_Tile[j, i].isMosquito &&
                                !GamePlayDatas.Bubble_Tile[j, i].isMite && !GamePlayDatas.Bubble_Tile[j, i].isFireFly &&
                                GamePlayDatas.Bubble_Tile[j, i].PosX != -1 && GamePlayDatas.Bubble_Tile[j, i].PosY != -1 &&
                                GamePlayDatas.Bubble_Tile[j, i].PosY != 0 && GamePlayDatas.Bubble_Tile[j, i].PosY != 1 &&
                                !GamePlayDatas.Bubble_Tile[j, i].isDroping)
                            {
                                Normal_Bubble.Add(GamePlayDatas.Bubble_Tile[j, i]);
                            }
                        }
                    }
                }
            }
        }
        // With int arguments, Random.Range excludes the upper bound, so rand is a valid index
        // whenever the list is non-empty; with no candidates it returns 0 and the guard skips the
        // spread.
        var rand = Random.Range(0, Normal_Bubble.Count);
        if (Normal_Bubble.Count > 0)
        {
            gamePlay_DestroyBubble.MakeMiteBubble(Normal_Bubble[rand]);
            Normal_Bubble.RemoveAt(rand);
        }
        // The mite returns to the pool whether or not a target was found.
        PoolManager.Pools["PoolManager"].Despawn(transform);
    }

    public void MiteObstacle_Destroy()
    {
        // Moves under the pool root, then despawns straight from the pool after 0.5 s, without
        // going through _bubble.
        transform.parent = PoolManager.Pools["PoolManager"].transform;

        Mite_Anim_Init();
        StartCoroutine("Destroy_DisappearAnim");
    }

    private IEnumerator Destroy_DisappearAnim()
    {
        yield return new WaitForSeconds(0.5f);
        Mite_Anim_Init();
        PoolManager.Pools["PoolManager"].Despawn(transform);
    }

    public void MiteObstacle_Start()
    {
        Mite_Anim_Init();
        StartCoroutine("StartStayAnim");
    }

    private IEnumerator StartStayAnim()
    {
        yield return new WaitForSeconds(0.2f);
        Mite_Anim_Init();
        // Shows the sprite for the current HP after a 0.2 s delay; Init has just set HP to 6, so a
        // normal spawn shows Mite_6.
        if (Mite_HP == 6)
        {
            Mite_6.SetActive(true);
        }
        else if (Mite_HP == 5)
        {
            Mite_5.SetActive(true);
        }
        else if (Mite_HP == 4)
        {
            Mite_4.SetActive(true);
        }
        else if (Mite_HP == 3)
        {
            Mite_3.SetActive(true);
        }
        else if (Mite_HP == 2)
        {
            Mite_2.SetActive(true);
        }
        else if (Mite_HP == 1)
        {
            Mite_1.SetActive(true);
        }
        else if (Mite_HP == 0)
        {
            Mite_0.SetActive(true);
        }
    }

    public void DespawnMite()
    {
        Mite_Anim_Init();

        _bubble.DespawnMiteBubble();
    }

    /// <summary>
    /// Shows the out animation and despawns through the bubble at once, without the delays of
    /// MiteObstacle_End.
    /// </summary>
    public override void DestroyImmidiate()
    {
        Mite_Anim_Init();
        Out_Anim.SetActive(true);
        _bubble.DespawnMiteBubble();
    }

    public void DestroyObstacle()
    {
        MiteObstacle_End();
    }

    /// <summary>
    /// Plays the out animation and die sound now; after 1 s, StartDisappearAnim clears the sprites
    /// and despawns through the bubble.
    /// </summary>
    public void MiteObstacle_End()
    {
        Mite_Anim_Init();
        Out_Anim.SetActive(true);
        AudioPlay_Manager.Mite_Die();
        StartCoroutine("StartDisappearAnim");
    }

    private IEnumerator StartDisappearAnim()
    {
        yield return new WaitForSeconds(1f);
        Mite_Anim_Init();
        DespawnMite();
    }

    /// <summary>
    /// Shows Mite_0 for 0.2 s, then plays the out animation and die sound, then despawns through
    /// the bubble 1 s later, for 1.2 s in total.
    /// </summary>
    public void MiteObstacle_Out()
    {
        Mite_Anim_Init();
        Mite_0.SetActive(true);
        StartCoroutine("StartOutAnim");
    }

    private IEnumerator StartOutAnim()
    {
        yield return new WaitForSeconds(0.2f);
        Mite_Anim_Init();
        Out_Anim.SetActive(true);
        AudioPlay_Manager.Mite_Die();
        yield return new WaitForSeconds(1f);
        DespawnMite();
    }

    /// <summary>
    /// Same as DestroyObstacle, after a 0.1 s delay.
    /// </summary>
    public void Kill_Start()
    {
        StartCoroutine("Kill_Start_Coroutine");
    }

    private IEnumerator Kill_Start_Coroutine()
    {
        yield return new WaitForSeconds(0.1f);
        DestroyObstacle();
    }

    /// <summary>
    /// Turns off the out animation and all seven count sprites; callers then turn on the single one
    /// they need.
    /// </summary>
    public void Mite_Anim_Init()
    {
        if (Out_Anim.activeSelf)
        {
            Out_Anim.SetActive(false);
        }

        if (Mite_6.activeSelf)
        {
            Mite_6.SetActive(false);
        }

        if (Mite_5.activeSelf)
        {
            Mite_5.SetActive(false);
        }

        if (Mite_4.activeSelf)
        {
            Mite_4.SetActive(false);
        }

        if (Mite_3.activeSelf)
        {
            Mite_3.SetActive(false);
        }

        if (Mite_2.activeSelf)
        {
            Mite_2.SetActive(false);
        }

        if (Mite_1.activeSelf)
        {
            Mite_1.SetActive(false);
        }

        if (Mite_0.activeSelf)
        {
            Mite_0.SetActive(false);
        }
    }
}
