/*
 * Runs a pooled scorpion obstacle that patrols between two scene markers and absorbs falling
 * bubbles until its hit points run out. Init places it at the right marker, shows the start pose
 * and launches a polling loop. About a second later, the return from the start pose begins a
 * left-right ping-pong of tweens that call each other on completion. Each dropping bubble that
 * hits it is stopped, sent back to the pool with a hit pose and a particle burst, and costs one
 * hit point; once none remain, the next bubble triggers the kill pose and a delayed despawn.
 */
using PathologicalGames;
using Holoville.HOTween;
using System.Collections;
using UnityEngine;

public class Obstacle_Scorpion : ObstacleBase {

    /// <summary>
    /// Found by scene name on the first Init and kept; here only its clear manager is used, for the
    /// endless-mode count.
    /// </summary>
    private GamePlay_DestroyBubble gamePlay_DestroyBubble;

    /// <summary>
    /// Four pose objects; SetAnimation and ReturnDefaultAnimation hide all four before showing one.
    /// </summary>
    public GameObject Default_Anim;
    public GameObject Start_Anim;
    public GameObject Kill_Anim;
    public GameObject Hit_Anim;

    /// <summary>
    /// Set true when a patrol tween starts, and set false only in Init or when a move is asked for
    /// while inactive, so SetHardMove restarts patrolling only in those cases.
    /// </summary>
    private bool isMoving = false;

    public Scorpion_AnimType CurrentScorpionAnimType;

    /// <summary>
    /// Scene markers found by name once and reused on later Inits of the pooled object.
    /// </summary>
    private Transform Pot_Right;
    private Transform Pot_Left;
    /// <summary>
    /// Patrol x bounds, each 0.03 beyond its marker; the scorpion starts at RightMovePos.
    /// </summary>
    private float LeftMovePos;
    private float RightMovePos;

    /// <summary>
    /// Bubbles still to absorb: from 5, five dropping bubbles are absorbed and the sixth kills it.
    /// Reset to 5 before each despawn so a reused instance starts fresh.
    /// </summary>
    private int Scorpion_HP = 5;

    /// <summary>
    /// Pending return from the Hit pose, kept so a new hit can cancel it and restart the one-second
    /// timer.
    /// </summary>
    private Coroutine hitReturnCoroutine;

    /// <summary>
    /// Cleared when killed; ReturnDefaultAnimation and StartDefaultAnim start moving only while it
    /// is null.
    /// </summary>
    public Tweener Move_Tweener;

    public enum Scorpion_AnimType
    {
        Default, Start, Kill, Hit
    }

    public void Init()
    {
        if(gamePlay_DestroyBubble == null)
            gamePlay_DestroyBubble = GameObject.Find("GamePlay_DestroyBubble").GetComponent<GamePlay_DestroyBubble>();

        if (Pot_Right == null)
            Pot_Right = GameObject.Find("Scorpion_Pos_R").transform;

        if (Pot_Left == null)
            Pot_Left = GameObject.Find("Scorpion_Pos_L").transform;

        // Killing any earlier tween keeps a reused instance from continuing an old ping-pong.
        if(Move_Tweener != null)
        {
            Move_Tweener.Kill();
            Move_Tweener = null;
        }

        isMoving = false;

        // Example: with the right marker at (2, 3, 0), the scorpion starts at (2.03, 3.89, -5); z
        // -5 matches the z the patrol tweens use.
        transform.position = new Vector3(Pot_Right.position.x + 0.03f, Pot_Right.position.y + 0.89f, Pot_Right.position.z - 5f);
        LeftMovePos = Pot_Left.position.x - 0.03f;
        RightMovePos = Pot_Right.position.x + 0.03f;

        SetAnimation(Scorpion_AnimType.Start);

        StartCoroutine("SetHardMove");
    }

    /// <summary>
    /// Polls every 1.1 seconds and starts a left move whenever isMoving is false. After Init, the
    /// start-pose return normally starts moving at 1 second; if a hit replaced the start pose
    /// first, that return skips MoveLeft and this loop starts it instead.
    /// </summary>
    public IEnumerator SetHardMove()
    {
        while (gameObject.activeSelf)
        {
            yield return new WaitForSeconds(1.1f);

            if (!isMoving)
            {
                MoveLeft();
            }
        }
    }

    /// <summary>
    /// Tweens x to RightMovePos over 3 seconds at constant speed, keeping the current y and z -5;
    /// completion calls MoveLeft, which calls this in turn. The horizontal scale is -1 going right
    /// and 1 going left. If inactive, the chain stops and the tween is killed.
    /// </summary>
    public void MoveRight()
    {
        if (this.gameObject.activeSelf)
        {
            isMoving = true;
            Move_Tweener = HOTween.To(transform, 3f, new TweenParms().Prop("position", new Vector3(RightMovePos, this.transform.position.y, -5f)).Ease(EaseType.Linear).OnComplete(MoveLeft));

            transform.localScale = new Vector3(-1f, 1f, 1f);
        }
        else
        {
            isMoving = false;

            if(Move_Tweener != null)
            {
                Move_Tweener.Kill();
                Move_Tweener = null;
            }
        }
    }

    /// <summary>
    /// Mirror of MoveRight toward LeftMovePos; every patrol start in this class goes left first.
    /// </summary>
    public void MoveLeft()
    {
        if (this.gameObject.activeSelf)
        {
            isMoving = true;
            Move_Tweener = HOTween.To(transform, 3f, new TweenParms().Prop("position", new Vector3(LeftMovePos, this.transform.position.y, -5f)).Ease(EaseType.Linear).OnComplete(MoveRight));

            transform.localScale = new Vector3(1f, 1f, 1f);
        }
        else
        {
            isMoving = false;

            if (Move_Tweener != null)
            {
                Move_Tweener.Kill();
                Move_Tweener = null;
            }
        }
    }

    /// <summary>
    /// Shows the default pose only; movement and hit points are left as they are.
    /// </summary>
    public void Force_End()
    {
        SetAnimation(Scorpion_AnimType.Default);
    }

    public Scorpion_AnimType GetCurrentScorpionAnim()
    {
        return CurrentScorpionAnimType;
    }

    /// <summary>
    /// Start, Kill and Hit also play their sound and schedule a return to Default after one second;
    /// Default schedules nothing.
    /// </summary>
    public void SetAnimation(Scorpion_AnimType AnimType)
    {
        if (Default_Anim.activeSelf)
        {
            Default_Anim.SetActive(false);
        }
        if (Start_Anim.activeSelf)
        {
            Start_Anim.SetActive(false);
        }
        if (Kill_Anim.activeSelf)
        {
            Kill_Anim.SetActive(false);
        }
        if (Hit_Anim.activeSelf)
        {
            Hit_Anim.SetActive(false);
        }

        if (AnimType == Scorpion_AnimType.Default)
        {
            Default_Anim.SetActive(true);
            CurrentScorpionAnimType = Scorpion_AnimType.Default;
        }
        else if (AnimType == Scorpion_AnimType.Start)
        {
            Start_Anim.SetActive(true);
            CurrentScorpionAnimType = Scorpion_AnimType.Start;
            AudioPlay_Manager.Scorpion_Appear();
            StartCoroutine(ReturnDefaultAnimation(Scorpion_AnimType.Default, 1f));
        }
        else if (AnimType == Scorpion_AnimType.Kill)
        {
            Kill_Anim.SetActive(true);
            CurrentScorpionAnimType = Scorpion_AnimType.Kill;
            AudioPlay_Manager.Scorpion_DisAppear();
            StartCoroutine(ReturnDefaultAnimation(Scorpion_AnimType.Default, 1f));
        }
        else if (AnimType == Scorpion_AnimType.Hit)
        {
            Hit_Anim.SetActive(true);
            CurrentScorpionAnimType = Scorpion_AnimType.Hit;
            AudioPlay_Manager.Scorpion_Hit();
            // Cancelling the earlier return makes the Hit return count one second from the latest
            // hit.
            if (hitReturnCoroutine != null)
                StopCoroutine(hitReturnCoroutine);
            hitReturnCoroutine = StartCoroutine(ReturnDefaultAnimation(Scorpion_AnimType.Hit, 1f));
        }
    }

    /// <summary>
    /// Waits one second, then starts the patrol unless a tween already exists.
    /// </summary>
    public IEnumerator StartDefaultAnim()
    {
        yield return new WaitForSeconds(1f);

        if (Move_Tweener == null)
            MoveLeft();
    }

    /// <summary>
    /// Every branch ends with only the default pose shown and the state set to Default. Only the
    /// Default branch can start moving: when the state is still Start and no tween exists, it calls
    /// MoveLeft.
    /// </summary>
    public IEnumerator ReturnDefaultAnimation(Scorpion_AnimType AnimType, float time)
    {
        yield return new WaitForSeconds(time);

        if (Default_Anim.activeSelf)
        {
            Default_Anim.SetActive(false);
        }
        if (Start_Anim.activeSelf)
        {
            Start_Anim.SetActive(false);
        }
        if (Kill_Anim.activeSelf)
        {
            Kill_Anim.SetActive(false);
        }
        if (Hit_Anim.activeSelf)
        {
            Hit_Anim.SetActive(false);
        }

        if (AnimType == Scorpion_AnimType.Default)
        {
            Default_Anim.SetActive(true);
            if (CurrentScorpionAnimType == Scorpion_AnimType.Start && Move_Tweener == null)
                MoveLeft();
            CurrentScorpionAnimType = Scorpion_AnimType.Default;
        }
        else if (AnimType == Scorpion_AnimType.Start)
        {
            Default_Anim.SetActive(true);
            CurrentScorpionAnimType = Scorpion_AnimType.Default;
        }
        else if (AnimType == Scorpion_AnimType.Kill)
        {
            Default_Anim.SetActive(true);
            CurrentScorpionAnimType = Scorpion_AnimType.Default;
        }
        else if (AnimType == Scorpion_AnimType.Hit)
        {
            Default_Anim.SetActive(true);
            CurrentScorpionAnimType = Scorpion_AnimType.Default;
        }
    }

    /// <summary>
    /// Only bubbles flagged as dropping count; each of them spawns a burst effect.
    /// </summary>
    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.GetComponent<Bubble>() != null)
        {
            Bubble _Bubble = null;
            _Bubble = coll.gameObject.GetComponent<Bubble>();

            if (_Bubble.isDroping)
            {
                Effect_BubbleDestroyed(coll.transform, coll.transform.GetComponent<Bubble>().CurrentBubbleType);

                if (Scorpion_HP > 0)
                {
                    _Bubble.isDroping = false;
                    _Bubble.Bubble_rigidbody2D.isKinematic = true;
                    _Bubble.mCircleCollider2D.isTrigger = true;

                    // Bubbles flagged last or last-drop skip the count updates; the flags are read
                    // here before being cleared below, so swapping that order would count them
                    // too.
                    if (!_Bubble.isLastBubble && !_Bubble.isLastDropBubble)
                    {
                        if (GamePlayDatas.GameMode == GamePlayDatas.GameMode_Endless)
                            gamePlay_DestroyBubble.gamePlay_GameClearManager.BeforeCollect_Count += 1;

                        GamePlayDatas.DestroyBubble_Count -= 1;
                        _Bubble.CheckCurrentDestroyBallCount();
                        _Bubble.CheckEndlessBubbleCount(100);
                    }

                    // Restores the bubble's base state before it returns to the pool: image shown,
                    // standard score, parent reset, flags cleared, radius 0.4.
                    _Bubble.obstacle_Img.GetComponent<MeshRenderer>().enabled = true;
                    _Bubble.bubble_Score = _Bubble.STANDARD_SCORE;
                    _Bubble.transform.parent = _Bubble.Bubbles_Transform;
                    if (_Bubble.isLastBubble == true)
                        _Bubble.isLastBubble = false;
                    if (_Bubble.isLastDropBubble == true)
                        _Bubble.isLastDropBubble = false;
                    if (_Bubble.mCircleCollider2D != null)
                    {
                        _Bubble.mCircleCollider2D.radius = 0.4f;
                    }
                    SetAnimation(Scorpion_AnimType.Hit);
                    // The bubble is despawned and a hit point spent only on this branch; the kill
                    // branch leaves the bubble untouched.
                    PoolManager.Pools["PoolManager"].Despawn(_Bubble.transform);
                    Scorpion_HP--;
                }
                else
                {
                    SetAnimation(Scorpion_AnimType.Kill);
                    StartCoroutine(DestroyDelay());
                }
            }
        }
    }

    /// <summary>
    /// Kills the patrol and disables the collider so no bubble registers during the 0.5-second
    /// wait, then restores HP and the collider before despawning so the pooled instance comes back
    /// ready.
    /// </summary>
    IEnumerator DestroyDelay()
    {
        if (Move_Tweener != null)
        {
            Move_Tweener.Kill();
            Move_Tweener = null;
        }

        gameObject.GetComponent<CircleCollider2D>().enabled = false;

        yield return new WaitForSeconds(0.5f);

        Scorpion_HP = 5;
        gameObject.GetComponent<CircleCollider2D>().enabled = true;
        PoolManager.Pools["PoolManager"].Despawn(transform);
    }

    public void AddBeetle_HP()
    {
        Scorpion_HP = 5;
    }

    /// <summary>
    /// Immediate removal: no kill pose or delay, only the HP reset and despawn.
    /// </summary>
    public override void DestroyImmidiate()
    {
        DestroyObstacle();
    }

    public void DestroyObstacle()
    {
        Scorpion_HP = 5;
        PoolManager.Pools["PoolManager"].Despawn(transform);
    }

    public void Kill_Start()
    {
        StartCoroutine("Kill_Start_Coroutine");
    }

    /// <summary>
    /// After 0.1 seconds, runs the same kill pose and delayed despawn as a fatal hit.
    /// </summary>
    IEnumerator Kill_Start_Coroutine()
    {
        yield return new WaitForSeconds(0.1f);
        SetAnimation(Scorpion_AnimType.Kill);
        StartCoroutine(DestroyDelay());
    }

    /// <summary>
    /// Rainbow and fire balls share one effect, and yellow and any unlisted type share the yellow
    /// one. The effect is placed 10 units lower in z than the bubble, played, and returned to the
    /// pool after 1 second.
    /// </summary>
    public void Effect_BubbleDestroyed(Transform _transform, Define_GamePlay.BubbleType bubbleType)
    {
        Transform Effect_BubbleDestroyed = null;

        if (bubbleType == Define_GamePlay.BubbleType.RainBowBall)
        {
            Effect_BubbleDestroyed = PoolManager.Pools["PoolManager"].Spawn("Eff_Rainbow_one");
        }
        else if (bubbleType == Define_GamePlay.BubbleType.FireBall)
        {
            Effect_BubbleDestroyed = PoolManager.Pools["PoolManager"].Spawn("Eff_Rainbow_one");
        }
        else if (bubbleType == Define_GamePlay.BubbleType.Green_Bubble)
        {
            Effect_BubbleDestroyed = PoolManager.Pools["PoolManager"].Spawn("Eff_Bubble_G");
        }
        else if (bubbleType == Define_GamePlay.BubbleType.Purple_Bubble)
        {
            Effect_BubbleDestroyed = PoolManager.Pools["PoolManager"].Spawn("Eff_Bubble_P");
        }
        else if (bubbleType == Define_GamePlay.BubbleType.Red_Bubble)
        {
            Effect_BubbleDestroyed = PoolManager.Pools["PoolManager"].Spawn("Eff_Bubble_R");
        }
        else if (bubbleType == Define_GamePlay.BubbleType.Yellow_Bubble)
        {
            Effect_BubbleDestroyed = PoolManager.Pools["PoolManager"].Spawn("Eff_Bubble_Y");
        }
        else
        {
            Effect_BubbleDestroyed = PoolManager.Pools["PoolManager"].Spawn("Eff_Bubble_Y");
        }

        Effect_BubbleDestroyed.position = new Vector3(_transform.position.x, _transform.position.y, _transform.position.z - 10f);
        Effect_BubbleDestroyed.localScale = new Vector3(1f, 1f, 1f);
        Effect_BubbleDestroyed.GetComponent<ParticleSystem>().Play();

        StartCoroutine(ResetItem(Effect_BubbleDestroyed, 1.0f));
    }

    IEnumerator ResetItem(Transform effect, float time)
    {
        yield return new WaitForSeconds(time);
        effect.GetComponent<ParticleSystem>().Stop();
        // The effect is moved back under the pool before despawning it.
        effect.parent = PoolManager.Pools["PoolManager"].transform;
        PoolManager.Pools["PoolManager"].Despawn(effect);
        effect = null;
    }
}
