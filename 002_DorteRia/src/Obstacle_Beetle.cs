/*
 * Runs a beetle obstacle that absorbs falling bubbles. Each dropping bubble that hits it plays a
 * colour effect. While HP remains, the bubble is stopped, removed from the drop counts, put back
 * under the bubble container and returned to the pool. Four child objects hold the animations;
 * SetAnimation keeps one visible, and timed coroutines switch back to Default. When HP is spent,
 * or on a kill or destroy call, the Gone animation plays, the collider is switched off, isBeetle
 * is cleared on the bubble manager, and the object is pooled after half a second.
 */
using UnityEngine;
using System.Collections;
using static Define_GamePlay;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System.Collections.Generic;

public class Obstacle_Beetle : ObstacleBase
{
    public enum Beetle_AnimType
    {
        Default,
        Start,
        Gone,
        Hit
    }

    /// <summary>
    /// Found by name in Init; both collision handling and teardown use it, so Init must run before
    /// either.
    /// </summary>
    private GamePlay_DestroyBubble gamePlay_DestroyBubble;
    
    public GameObject Default_Anim;
    public GameObject Start_Anim;
    public GameObject Gone_Anim;
    public GameObject Hit_Anim;
    
    public Beetle_AnimType CurrentBeetleAnimType;
    
    /// <summary>
    /// Number of bubbles the beetle absorbs before it leaves; it is reset to 10 whenever the beetle
    /// is pooled so a reuse starts full.
    /// </summary>
    private int Beetle_HP = 10;

    /// <summary>
    /// Holds the pending return to Default from Start or Hit so a new hit can cancel it; the Gone
    /// timer is not stored here.
    /// </summary>
    private Coroutine returnDefaultCoroutine;

    public void Init()
    {
        SetAnimation(Beetle_AnimType.Start);

        if (gamePlay_DestroyBubble == null)
        {
            gamePlay_DestroyBubble = GameObject.Find("GamePlay_DestroyBubble").GetComponent<GamePlay_DestroyBubble>();
        }
    }

    public void Force_End()
    {
        SetAnimation(Beetle_AnimType.Default);
    }
    
    public Beetle_AnimType GetCurrentBeetleAnim()
    {
        return CurrentBeetleAnimType;
    }

    /// <summary>
    /// Hides all four animation objects, then shows only the requested one and records it in
    /// CurrentBeetleAnimType. Start, Gone and Hit also play their sound and schedule a return after
    /// 1 s.
    /// </summary>
    public void SetAnimation(Beetle_AnimType AnimType)
    {
        if (Default_Anim.activeSelf == true)
        {
            Default_Anim.SetActive(false);
        }

        if (Start_Anim.activeSelf == true)
        {
            Start_Anim.SetActive(false);
        }

        if (Gone_Anim.activeSelf == true)
        {
            Gone_Anim.SetActive(false);
        }

        if (Hit_Anim.activeSelf == true)
        {
            Hit_Anim.SetActive(false);
        }
        
        if (AnimType == Beetle_AnimType.Default)
        {
            Default_Anim.SetActive(true);
            CurrentBeetleAnimType = Beetle_AnimType.Default;
        }
        else if (AnimType == Beetle_AnimType.Start)
        {
            Start_Anim.SetActive(true);
            CurrentBeetleAnimType = Beetle_AnimType.Start;  
            AudioPlay_Manager.InGame_Play_Beetle_Appear();

            returnDefaultCoroutine = StartCoroutine(ReturnDefaultAnimation(Beetle_AnimType.Default, 1.0f));
        }
        else if (AnimType == Beetle_AnimType.Gone)
        {
            Gone_Anim.SetActive(true);
            CurrentBeetleAnimType = Beetle_AnimType.Gone;
            AudioPlay_Manager.InGame_Play_Beetle_Disappear();

            StartCoroutine(ReturnDefaultAnimation(Beetle_AnimType.Default, 1.0f));
        }
        else if (AnimType == Beetle_AnimType.Hit)
        {
            Hit_Anim.SetActive(true);
            CurrentBeetleAnimType = Beetle_AnimType.Hit;
            AudioPlay_Manager.InGame_Play_Beetle_Hit();

            // Cancelling the earlier timer lets repeated hits extend the Hit pose: a hit at 0.0 s
            // and another at 0.8 s keep it showing until 1.8 s.
            if (returnDefaultCoroutine != null)
            {
                StopCoroutine(returnDefaultCoroutine);
            }
            returnDefaultCoroutine = StartCoroutine(ReturnDefaultAnimation(Beetle_AnimType.Hit, 1.0f));
        }
    }

    /// <summary>
    /// After the wait it hides every animation, then shows Default for Default, Start or Hit; any
    /// other value, such as Gone, leaves all four hidden.
    /// </summary>
    public IEnumerator ReturnDefaultAnimation(Beetle_AnimType AnimType, float time)
    {
        yield return new WaitForSeconds(time);

        if (Default_Anim.activeSelf == true)
        {
            Default_Anim.SetActive(false);
        }

        if (Start_Anim.activeSelf == true)
        {
            Start_Anim.SetActive(false);
        }

        if (Gone_Anim.activeSelf == true)
        {
            Gone_Anim.SetActive(false);
        }

        if (Hit_Anim.activeSelf == true)
        {
            Hit_Anim.SetActive(false);
        }

        if (AnimType == Beetle_AnimType.Default)
        {
            Default_Anim.SetActive(true);
            CurrentBeetleAnimType = Beetle_AnimType.Default;
        }
        else if (AnimType == Beetle_AnimType.Start)
        {
            Default_Anim.SetActive(true);
            CurrentBeetleAnimType = Beetle_AnimType.Default;
        }
        else if (AnimType == Beetle_AnimType.Hit)
        {
            Default_Anim.SetActive(true);
            CurrentBeetleAnimType = Beetle_AnimType.Default;
        }
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        // Only bubbles flagged as dropping react; other bubbles that touch the beetle are left
        // alone.
        if (coll.gameObject.GetComponent<Bubble>() != null)
        {
            Bubble bubble = null;
            
            bubble = coll.gameObject.GetComponent<Bubble>();
            
            if (bubble.isDroping == true)
            {
                // The effect spawns on every dropping hit, including the one that finds HP already
                // at zero.
                Effect_BubbleDestroyed(coll.transform, coll.transform.GetComponent<Bubble>().CurrentBubbleType);

                if (Beetle_HP > 0)
                {
                    // Clearing the drop flag, making the body kinematic and turning the collider
                    // into a trigger stop the bubble from bouncing or hitting again before it is
                    // despawned.
                    bubble.isDroping = false;

                    bubble.Bubble_rigidbody2D.isKinematic = true;
                    bubble.mCircleCollider2D.isTrigger = true;

                    // Counters change only for ordinary bubbles. Both last-flags are read here
                    // before they are cleared below, so their values decide whether the bubble is
                    // counted.
                    if (!bubble.isLastBubble && !bubble.isLastDropBubble)
                    {
                        if (GamePlayDatas.GameMode == GamePlayDatas.GameMode_Endless)
                        {
                            gamePlay_DestroyBubble.gamePlay_GameClearManager.BeforeCollect_Count++;
                        }

                        GamePlayDatas.DestroyBubble_Count--;
                        bubble.CheckCurrentDestroyBallCount();

                        bubble.CheckEndlessBubbleCount(100);
                    }

                    bubble.obstacle_Img.GetComponent<MeshRenderer>().enabled = true;
                    bubble.bubble_Score = bubble.STANDARD_SCORE;

                    // Reparenting to the bubble container, clearing both last-flags and restoring
                    // the 0.4 radius return the pooled bubble to a neutral state for its next
                    // spawn.
                    bubble.transform.parent = bubble.Bubbles_Transform;

                    if (bubble.isLastBubble == true)
                    {
                        bubble.isLastBubble = false;
                    }
                    if (bubble.isLastDropBubble == true)
                    {
                        bubble.isLastDropBubble = false;
                    }

                    if (bubble.mCircleCollider2D != null)
                    {
                        bubble.mCircleCollider2D.radius = 0.4f;
                    }
                    
                    SetAnimation(Beetle_AnimType.Hit);

                    PathologicalGames.PoolManager.Pools["PoolManager"].Despawn(bubble.transform);
                    // Counts down from 10: ten absorbed bubbles bring HP to 0, and the eleventh
                    // dropping bubble takes the Gone path instead.
                    Beetle_HP--;
                }
                else
                {
                    // Gone is not restarted if it is already showing, so repeat hits during the
                    // exit do not replay its sound.
                    if (Gone_Anim.activeSelf == false)
                    {
                        SetAnimation(Beetle_AnimType.Gone);
                    }

                    StartCoroutine(DestroyDelay());
                }
            }
        }
    }

    private IEnumerator DestroyDelay()
    {
        // The collider is switched off first so further bubbles cannot reach the collision path
        // during the half-second exit.
        gameObject.GetComponent<CircleCollider2D>().enabled = false;
        yield return new WaitForSeconds(0.5f);

        gamePlay_DestroyBubble.isBeetle = false;
        Beetle_HP = 10;
        // The collider is switched back on and HP reset before despawning, so a pooled instance
        // comes back ready to collide.
        gameObject.GetComponent<CircleCollider2D>().enabled = true;

        PathologicalGames.PoolManager.Pools["PoolManager"].Despawn(transform);
    }

    public void AddBeetle_HP()
    {
        Beetle_HP = 10;
    }

    /// <summary>
    /// Same teardown as DestroyDelay without the wait: the Gone animation is set, but the object is
    /// pooled in the same call.
    /// </summary>
    public override void DestroyImmidiate()
    {
        SetAnimation(Beetle_AnimType.Gone);
        
        gameObject.GetComponent<CircleCollider2D>().enabled = false;

        gamePlay_DestroyBubble.isBeetle = false;
        Beetle_HP = 10;
        gameObject.GetComponent<CircleCollider2D>().enabled = true;
        PathologicalGames.PoolManager.Pools["PoolManager"].Despawn(transform);
    }

    public void DestroyObstacle()
    {
        if (Gone_Anim.activeSelf == false)
        {
            SetAnimation(Beetle_AnimType.Gone);
        }

        StartCoroutine(DestroyDelay());
    }

    public void Kill_Start()
    {
        StartCoroutine("Kill_Start_Coroutine");
    }

    /// <summary>
    /// After 0.1 s it follows the same path as DestroyObstacle.
    /// </summary>
    private IEnumerator Kill_Start_Coroutine()
    {
        yield return new WaitForSeconds(0.1f);

        if (Gone_Anim.activeSelf == false)
        {
            SetAnimation(Beetle_AnimType.Gone);
        }

        StartCoroutine(DestroyDelay());
    }

    /// <summary>
    /// Picks an effect by bubble colour. Rainbow and fire balls share one effect, and any type not
    /// listed falls back to the yellow one.
    /// </summary>
    public void Effect_BubbleDestroyed(Transform _transform, BubbleType bubbleType)
    {
        Transform CurrentTransform = null;

        if (bubbleType == BubbleType.RainBowBall)
        {
            CurrentTransform = PathologicalGames.PoolManager.Pools["PoolManager"].Spawn("Eff_Rainbow_one");
        }
        else if (bubbleType == BubbleType.FireBall)
        {
            CurrentTransform = PathologicalGames.PoolManager.Pools["PoolManager"].Spawn("Eff_Rainbow_one");
        }
        else if (bubbleType == BubbleType.Green_Bubble)
        {
            CurrentTransform = PathologicalGames.PoolManager.Pools["PoolManager"].Spawn("Eff_Bubble_G");
        }
        else if (bubbleType == BubbleType.Purple_Bubble)
        {
            CurrentTransform = PathologicalGames.PoolManager.Pools["PoolManager"].Spawn("Eff_Bubble_P");
        }
        else if (bubbleType == BubbleType.Red_Bubble)
        {
            CurrentTransform = PathologicalGames.PoolManager.Pools["PoolManager"].Spawn("Eff_Bubble_R");
        }
        else if (bubbleType == BubbleType.Yellow_Bubble)
        {
            CurrentTransform = PathologicalGames.PoolManager.Pools["PoolManager"].Spawn("Eff_Bubble_Y");
        }
        else
        {
            CurrentTransform = PathologicalGames.PoolManager.Pools["PoolManager"].Spawn("Eff_Bubble_Y");
        }

        // The effect is placed at the bubble's x and y with z reduced by 10, set to unit scale and
        // played; ResetItem returns it to the pool after 1 s.
        CurrentTransform.position = new Vector3(_transform.position.x, _transform.position.y, _transform.position.z - 10f);
        CurrentTransform.localScale = new Vector3(1, 1, 1);
        CurrentTransform.GetComponent<ParticleSystem>().Play();

        StartCoroutine(ResetItem(CurrentTransform, 1.0f));
        
    }

    private IEnumerator ResetItem(Transform effect, float time)
    {
        yield return new WaitForSeconds(time);
        
        effect.GetComponent<ParticleSystem>().Stop();
        // The effect is moved under the pool's transform before it is despawned.
        effect.parent = PathologicalGames.PoolManager.Pools["PoolManager"].transform;

        PathologicalGames.PoolManager.Pools["PoolManager"].Despawn(effect);
        effect = null;
    }
}
