/*
 * A pooled bug that occupies one row of the bubble grid GamePlayDatas.Bubble_Tile[column, row]. It
 * marks every bubble in its row with isInsectBug and sits at x 0, level with that row. Each
 * InsectBug_Move call may hop it to a random unmarked row near GetLastPos, tweening there over 0.8
 * s. While it appears or moves it sets the shared isInsectBug_Moving flag and the TORNADO state,
 * then restores READY unless CURRENT_STATE is already SUCCESS or FAILED. It dies when its row
 * empties and disappears once its three hit points are spent; either way it unmarks its row,
 * decrements InsectBug_Count and despawns.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;
using Holoville.HOTween;

public class Obstacle_InsectBug : MonoBehaviour
{
    public GamePlay_BubbleSetter gamePlay_BubbleSetter;
    public GamePlay_DestroyBubble gamePlay_DestroyBubble;

    public GameObject Anim_Start;
    public GameObject Anim_Idle;
    public GameObject Anim_Up;
    public GameObject Anim_Down;
    public GameObject Anim_Disappear;
    public GameObject Anim_Die;

    /// <summary>
    /// Set to 3 by Init. Each relocation attempt in InsectBug_Move spends one, and InsectBug_Start
    /// restores 3 when it is given a bubble that is already marked.
    /// </summary>
    public int InsectBug_HP;
    /// <summary>
    /// Row index in Bubble_Tile's second dimension that this bug currently marks; BeforeLine keeps
    /// the previous row so CheckMoveAnim can choose up or down.
    /// </summary>
    public int CurrentLine;
    public int BeforeLine;
    /// <summary>
    /// Makes the first InsectBug_Move after Init do nothing; only Init resets it, InsectBug_Start
    /// does not.
    /// </summary>
    public bool isFirstMotion = true;

    /// <summary>
    /// Resets HP, rows and the first-motion skip, and finds the two managers by name if they are
    /// not assigned; InsectBug_Start relies on both references.
    /// </summary>
    public void Init()
    {
        InsectBug_HP = 3;
        CurrentLine = 0;
        BeforeLine = 0;
        isFirstMotion = true;
        if (gamePlay_BubbleSetter == null)
        {
            gamePlay_BubbleSetter = GameObject.Find("GamePlay_BubbleSetter").GetComponent<GamePlay_BubbleSetter>();
        }
        if (gamePlay_DestroyBubble == null)
        {
            gamePlay_DestroyBubble = GameObject.Find("GamePlay_DestroyBubble").GetComponent<GamePlay_DestroyBubble>();
        }
        InsectBug_Anim_Init();
    }

    public void InsectBug_Start(Bubble _bubble)
    {
        bool isDie = false;
        // An already marked bubble means this row is the bug's own; only its HP is refilled and
        // nothing moves.
        if (_bubble.isInsectBug)
        {
            InsectBug_HP = 3;
        }
        else
        {
            CurrentLine = _bubble.PosY;
            GamePlayDatas.isInsectBug_Moving = true;
            AudioPlay_Manager.InsectBug_Appear();
            Anim_Start.SetActive(true);

            // Parenting to the grid's container makes the bug follow it; z is fixed at -300, the
            // same value every move tweens to.
            transform.parent = gamePlay_BubbleSetter.Bubble_Set_Transform.transform;
            transform.position = new Vector3(0, _bubble.transform.position.y, -300);
            if (GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_SUCCESS && GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_FAILED)
            {
                GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_TORNADO;
            }

            // Marks every non-null bubble in the row; isDie ends true if at least one exists, and
            // an empty row goes straight to the death animation.
            for (int i = 0; i < GamePlayDatas.Bubble_Tile.GetLength(0); i++)
            {
                if (GamePlayDatas.Bubble_Tile[i, _bubble.PosY] != null)
                {
                    isDie = true;
                    GamePlayDatas.Bubble_Tile[i, _bubble.PosY].isInsectBug = true;
                }
            }
            if (isDie)
            {
                // IsSpawned guards each coroutine start so nothing runs on an instance the pool
                // has already taken back.
                if (PoolManager.Pools["PoolManager"].IsSpawned(transform))
                {
                    StartCoroutine(InsectBug_Idle());
                }

            }
            else
            {
                if (PoolManager.Pools["PoolManager"].IsSpawned(transform))
                {
                    StartCoroutine(InsectBug_Died());
                }

            }
        }
    }

    /// <summary>
    /// After the 0.8 s appear animation, restores READY, shows idle, and dies at once if the row
    /// emptied in the meantime.
    /// </summary>
    IEnumerator InsectBug_Idle()
    {
        yield return new WaitForSeconds(0.8f);
        if (GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_SUCCESS && GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_FAILED)
        {
            GamePlayDatas.isInsectBug_Moving = false;
            GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_READY;
        }

        InsectBug_Anim_Init();
        Anim_Idle.SetActive(true);
        bool isFind = false;
        for (int i = 0; i < GamePlayDatas.Bubble_Tile.GetLength(0); i++)
        {
            if (GamePlayDatas.Bubble_Tile[i, CurrentLine] != null)
            {
                isFind = true;
            }
        }

        if (!isFind)
        {
            InsectBug_Die();
        }
    }

    public void InsectBug_Die()
    {
        if (PoolManager.Pools["PoolManager"].IsSpawned(transform))
        {
            StartCoroutine(InsectBug_Died());
        }
    }

    public void InsectBug_Out()
    {
        if (PoolManager.Pools["PoolManager"].IsSpawned(transform))
        {
            StartCoroutine(InsectBug_Disappear());
        }
    }

    /// <summary>
    /// Death cleanup: plays the animation and sound for 0.8 s, then drops InsectBug_Count by one,
    /// clears the row's marks, restores READY and despawns if still spawned.
    /// </summary>
    IEnumerator InsectBug_Died()
    {
        InsectBug_Anim_Init();
        AudioPlay_Manager.InsectBug_Die();
        Anim_Die.SetActive(true);
        yield return new WaitForSeconds(0.8f);
        gamePlay_DestroyBubble.InsectBug_Count -= 1;
        for (int i = 0; i < GamePlayDatas.Bubble_Tile.GetLength(0); i++)
        {
            if (GamePlayDatas.Bubble_Tile[i, CurrentLine] != null)
            {
                GamePlayDatas.Bubble_Tile[i, CurrentLine].isInsectBug = false;
            }
        }
        if (GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_SUCCESS && GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_FAILED)
        {
            GamePlayDatas.isInsectBug_Moving = false;
            GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_READY;
        }
        if (PoolManager.Pools["PoolManager"].IsSpawned(transform))
        {
            PoolManager.Pools["PoolManager"].Despawn(transform);
        }

    }

    /// <summary>
    /// Same cleanup as InsectBug_Died but with the disappear animation and sound; reached when hit
    /// points run out or through InsectBug_Out.
    /// </summary>
    IEnumerator InsectBug_Disappear()
    {
        InsectBug_Anim_Init();
        AudioPlay_Manager.InsectBug_Disappear();
        Anim_Disappear.SetActive(true);
        yield return new WaitForSeconds(0.8f);
        gamePlay_DestroyBubble.InsectBug_Count -= 1;
        for (int i = 0; i < GamePlayDatas.Bubble_Tile.GetLength(0); i++)
        {
            if (GamePlayDatas.Bubble_Tile[i, CurrentLine] != null)
            {
                GamePlayDatas.Bubble_Tile[i, CurrentLine].isInsectBug = false;
            }
        }
        if (GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_SUCCESS && GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_FAILED)
        {
            GamePlayDatas.isInsectBug_Moving = false;
            GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_READY;
        }
        if (PoolManager.Pools["PoolManager"].IsSpawned(transform))
        {
            PoolManager.Pools["PoolManager"].Despawn(transform);
        }

    }

    /// <summary>
    /// Plays the upward move animation for the length of the 0.8 s tween, then clears the moving
    /// flag.
    /// </summary>
    IEnumerator InsectBug_MoveUp()
    {
        InsectBug_Anim_Init();
        AudioPlay_Manager.InsectBug_Move();
        Anim_Up.SetActive(true);
        yield return new WaitForSeconds(0.8f);
        GamePlayDatas.isInsectBug_Moving = false;
    }

    IEnumerator InsectBug_MoveDown()
    {
        InsectBug_Anim_Init();
        AudioPlay_Manager.InsectBug_Move();
        Anim_Down.SetActive(true);
        yield return new WaitForSeconds(0.8f);
        GamePlayDatas.isInsectBug_Moving = false;
    }

    /// <summary>
    /// Tween completion callback: ends the move, restores READY unless the game has ended, and
    /// shows idle, which also hides the up or down animation.
    /// </summary>
    void InsectBug_Idle_Direct()
    {
        if (GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_SUCCESS && GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_FAILED)
        {
            GamePlayDatas.isInsectBug_Moving = false;
            GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_READY;
        }
        InsectBug_Anim_Init();
        Anim_Idle.SetActive(true);
    }


    /// <summary>
    /// Per call after the skipped first: die if the row is empty, otherwise spend a hit point and
    /// try to relocate, and disappear once HP is 0.
    /// </summary>
    public void InsectBug_Move()
    {
        int pos = 0;
        int MovePosy = 0;
        bool isPossible = false;
        Bubble temBubble = null;

        if (isFirstMotion)
        {
            isFirstMotion = false;
            return;
        }

        // isDie is true when the row still holds any bubble, meaning the bug survives.
        bool isDie = false;
        for (int i = 0; i < GamePlayDatas.Bubble_Tile.GetLength(0); i++)
        {
            if (GamePlayDatas.Bubble_Tile[i, CurrentLine] != null)
            {
                isDie = true;
            }
        }

        if (!isDie)
        {
            InsectBug_Die();
            return;
        }

        if (InsectBug_HP > 0)
        {
            if (GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_SUCCESS && GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_FAILED)
            {
                GamePlayDatas.isInsectBug_Moving = true;
                GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_TORNADO;
            }
            InsectBug_HP -= 1;
            // pos is the row value from GetLastPos; the target row is drawn from at most ten rows
            // ending at pos.
            pos = gamePlay_BubbleSetter.GetLastPos();
            // When pos ≥ 10, Random.Range(pos - 9, pos + 1) excludes its max, so pos 14 gives rows
            // 5 to 14; smaller values use rows 0 to pos.
            if (pos - 9 > 0)
            {
                MovePosy = Random.Range(pos - 9, pos + 1);

                // isPossible becomes true if any bubble in the target row is already marked, which
                // includes drawing the current row; the bug moves only while it stays false.
                for (int i = 0; i < GamePlayDatas.Bubble_Tile.GetLength(0); i++)
                {
                    if (GamePlayDatas.Bubble_Tile[i, MovePosy] != null)
                    {
                        if (GamePlayDatas.Bubble_Tile[i, MovePosy].isInsectBug)
                        {
                            isPossible = true;
                        }
                    }
                }

                if (!isPossible)
                {
                    // Unmarks the old row and remembers it as BeforeLine before the new row is
                    // marked.
                    for (int i = 0; i < GamePlayDatas.Bubble_Tile.GetLength(0); i++)
                    {
                        if (GamePlayDatas.Bubble_Tile[i, CurrentLine] != null)
                        {
                            GamePlayDatas.Bubble_Tile[i, CurrentLine].isInsectBug = false;
                            BeforeLine = CurrentLine;
                        }
                    }

                    // temBubble ends as the last non-null bubble in the target row; only its y is
                    // used as the tween target.
                    for (int i = 0; i < GamePlayDatas.Bubble_Tile.GetLength(0); i++)
                    {
                        if (GamePlayDatas.Bubble_Tile[i, MovePosy] != null)
                        {
                            GamePlayDatas.Bubble_Tile[i, MovePosy].isInsectBug = true;
                            temBubble = GamePlayDatas.Bubble_Tile[i, MovePosy];
                            CurrentLine = MovePosy;
                        }
                    }

                    // CheckMoveAnim must run after CurrentLine is updated, since it compares
                    // CurrentLine with BeforeLine.
                    GamePlayDatas.isInsectBug_Moving = true;
                    CheckMoveAnim();
                    HOTween.To(gameObject.transform, 
                        0.8f, 
                        new TweenParms().Prop("position", 
                        new Vector3(0, temBubble.transform.position.y, -300)).Ease(EaseType.Linear).OnComplete(InsectBug_Idle_Direct));
                }
                else
                {
                    // The target was occupied: no move this call, yet the hit point is still
                    // spent. Idle is shown when pos exceeds InsectBug_Count; otherwise only READY
                    // is restored.
                    if (pos > gamePlay_DestroyBubble.InsectBug_Count)
                    {
                        InsectBug_Idle_Direct();
                    }
                    else if (GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_SUCCESS && GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_FAILED)
                    {
                        GamePlayDatas.isInsectBug_Moving = false;
                        GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_READY;
                    }
                }
            }
            else
            {
                // Same relocation as above over rows 0 to pos, e.g. pos 4 gives rows 0 to 4.
                MovePosy = Random.Range(0, pos + 1);

                for (int i = 0; i < GamePlayDatas.Bubble_Tile.GetLength(0); i++)
                {
                    if (GamePlayDatas.Bubble_Tile[i, MovePosy] != null)
                    {
                        if (GamePlayDatas.Bubble_Tile[i, MovePosy].isInsectBug)
                        {
                            isPossible = true;
                        }
                    }
                }

                if (!isPossible)
                {
                    for (int i = 0; i < GamePlayDatas.Bubble_Tile.GetLength(0); i++)
                    {
                        if (GamePlayDatas.Bubble_Tile[i, CurrentLine] != null)
                        {
                            GamePlayDatas.Bubble_Tile[i, CurrentLine].isInsectBug = false;
                            BeforeLine = CurrentLine;
                        }
                    }

                    for (int i = 0; i < GamePlayDatas.Bubble_Tile.GetLength(0); i++)
                    {
                        if (GamePlayDatas.Bubble_Tile[i, MovePosy] != null)
                        {
                            GamePlayDatas.Bubble_Tile[i, MovePosy].isInsectBug = true;
                            temBubble = GamePlayDatas.Bubble_Tile[i, MovePosy];
                            CurrentLine = MovePosy;
                        }
                    }

                    GamePlayDatas.isInsectBug_Moving = true;
                    CheckMoveAnim();
                    HOTween.To(gameObject.transform, 0.8f, new TweenParms().Prop("position", new Vector3(0, temBubble.transform.position.y, -300)).Ease(EaseType.Linear).OnComplete(InsectBug_Idle_Direct));
                }
                else
                {
                    if (pos > gamePlay_DestroyBubble.InsectBug_Count)
                    {
                        InsectBug_Idle_Direct();
                    }
                    else if (GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_SUCCESS && GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_FAILED)
                    {
                        GamePlayDatas.isInsectBug_Moving = false;
                        GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_READY;
                    }
                }
            }
        }
        else
        {
            // At 0 HP the flag stays set through the 0.8 s disappearance, which clears it unless
            // the game has ended. Since HP starts at 3, this is reached on the fourth call after
            // the skipped first.
            GamePlayDatas.isInsectBug_Moving = true;
            if (PoolManager.Pools["PoolManager"].IsSpawned(transform))
            {
                StartCoroutine(InsectBug_Disappear());
            }
        }
    }

    public void CheckMoveAnim()
    {
        // A smaller row index counts as up, so moving from row 7 to row 3 plays Anim_Up; equal
        // rows play nothing.
        if (BeforeLine > CurrentLine)
        {
            if (PoolManager.Pools["PoolManager"].IsSpawned(transform))
            {
                StartCoroutine(InsectBug_MoveUp());
            }
        }
        else if (BeforeLine < CurrentLine)
        {
            if (PoolManager.Pools["PoolManager"].IsSpawned(transform))
            {
                StartCoroutine(InsectBug_MoveDown());
            }
        }
    }

    /// <summary>
    /// Hides all six animation objects; every state calls this before showing its own.
    /// </summary>
    public void InsectBug_Anim_Init()
    {
        if (Anim_Start.activeSelf)
        {
            Anim_Start.SetActive(false);
        }

        if (Anim_Idle.activeSelf)
        {
            Anim_Idle.SetActive(false);
        }

        if (Anim_Up.activeSelf)
        {
            Anim_Up.SetActive(false);
        }

        if (Anim_Down.activeSelf)
        {
            Anim_Down.SetActive(false);
        }

        if (Anim_Disappear.activeSelf)
        {
            Anim_Disappear.SetActive(false);
        }

        if (Anim_Die.activeSelf)
        {
            Anim_Die.SetActive(false);
        }
    }
}
