/*
 * A pooled flying obstacle that, once initialised, bobs on a sine wave while drifting sideways and
 * turns around after passing local x = ±2.8. A shot bubble entering its trigger stops the motion
 * and starts a timed kill: a 0.1 s pause with a hit sound, the Hit and Kill child animations, then
 * a despawn 0.5 s later. A bubble that is not a fireball is also consumed, and it spawns a
 * coloured particle effect that the pool cleans up a second later. m_bIsWaveOn is the switch
 * between the moving and the dying states.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;
using Holoville.HOTween;

public class Obstacle_Fly : ObstacleBase
{
    /// <summary>
    /// Selects which child animation object SetAnimation shows; Hit has no branch there, so passing
    /// it just hides all three.
    /// </summary>
    public enum Fly_AnimType { Start, Kill, Hit }

    GamePlay_ShootManager gamePlay_ShootManager;
    /// <summary>
    /// Horizontal speed in local units per second; MoveHorizontal multiplies it by Time.deltaTime
    /// each frame, e.g. 1.0 × 0.02 s = 0.02 units.
    /// </summary>
    float m_fDeltaPower_X = 1.0f;
    float m_fDeltaPower_Y = 0.1f;
    float m_fHeightVec;
    float m_fWidthVec = 1.0f;
    /// <summary>
    /// Captured once in Init; Wave oscillates around its y and pins z to it, while x is left to
    /// MoveHorizontal.
    /// </summary>
    Vector3 m_vStartPos;
    /// <summary>
    /// Gate for Update: false before Init and after a hit, which freezes the fly in place while it
    /// dies.
    /// </summary>
    bool m_bIsWaveOn = false;
    int upDown = 1;

    /// <summary>
    /// Travel sign, -1 for left or 1 for right after SetDir; Direction_int records the facing (0
    /// unrotated, 1 turned 180° on y) so that a turn happens only once per edge.
    /// </summary>
    int m_iDir;
    float angle;
    int Direction_int;

    public CircleCollider2D mCircleCollider2D;
    public GameObject Start_Anim;
    public GameObject Kill_Anim;
    public GameObject Hit_Anim;

    void Start()
    {
        Init();
    }

    /// <summary>
    /// Public so a reused instance can be re-armed, since Unity runs Start only once per component.
    /// SetStartPos must read the position before Wave starts rewriting y.
    /// </summary>
    public void Init()
    {
        if (gamePlay_ShootManager == null)
        {
            gamePlay_ShootManager = GameObject.Find("GamePlay_ShootManager").GetComponent<GamePlay_ShootManager>();
        }
        AudioPlay_Manager.InGame_Play_Fly_Appear();
        SetAnimation(Fly_AnimType.Start);
        SetDir();
        SetStartPos();

        m_bIsWaveOn = true;
    }

    public void SetAnimation(Fly_AnimType AnimType)
    {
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

        // Kill shows the Hit and Kill objects together; Start shows only its own.
        if (AnimType == Fly_AnimType.Start)
        {
            Start_Anim.SetActive(true);
        }
        else if (AnimType == Fly_AnimType.Kill)
        {
            Hit_Anim.SetActive(true);
            Kill_Anim.SetActive(true);
        }
    }

    private void SetStartPos()
    {
        m_vStartPos = transform.localPosition;
    }

    void SetDir()
    {
        // Integer Random.Range excludes the max, so this is a coin flip between 0 and 1; 0 becomes
        // -1 (left, unrotated) and 1 stays right, turned 180° on y.
        m_iDir = Random.Range(0, 2);

        if (m_iDir == 0)
        {
            transform.eulerAngles = new Vector3(0f, 0f, 0f);
            m_iDir = -1;
            Direction_int = 0;
        }
        else
        {
            transform.eulerAngles = new Vector3(0f, 180f, 0f);
            Direction_int = 1;
        }
    }

    void Update()
    {
        if (!m_bIsWaveOn)
        {
            return;
        }

        // Wave rewrites the position using the current x first, then MoveHorizontal adds this
        // frame's step to x.
        Wave();
        MoveHorizontal();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.GetComponent<Bubble>() != null)
        {
            // Bubbles whose isShoot is false pass through without effect.
            if (other.gameObject.GetComponent<Bubble>().isShoot == true)
            {
                if (other.gameObject.GetComponent<Bubble>().CurrentBubbleType != Define_GamePlay.BubbleType.FireBall)
                {
                    if(GamePlayDatas.GameMode == GamePlayDatas.GameMode_Boss)
                    {
                        gamePlay_ShootManager.Check_BossMode_ShootingCount();
                    }

                    Effect_BubbleDestroyed(other.gameObject.transform, other.gameObject.GetComponent<Bubble>().CurrentBubbleType);

                    // The bubble is reset and returned to the pool, and the collider is turned off
                    // so nothing else can hit the fly during its kill delay.
                    other.gameObject.GetComponent<Bubble>().SetReadyState();

                    PoolManager.Pools["PoolManager"].Despawn(other.gameObject.transform);
                    mCircleCollider2D.enabled = false;
                    m_bIsWaveOn = false;
                    Kill_Start();
                }
                else
                {
                    // A fireball is not consumed and the collider stays on; the fly only stops and
                    // dies.
                    m_bIsWaveOn = false;
                    Kill_Start();
                }
            }
        }
    }



    void MoveHorizontal()
    {
        Vector3 vPos = transform.localPosition;
        m_fWidthVec = Time.deltaTime * m_fDeltaPower_X;
        if (m_iDir == -1)
        {
            m_fWidthVec = -1 * m_fWidthVec;
        }
        vPos.x = vPos.x + m_fWidthVec;

        transform.localPosition = vPos;

        // Past the left edge: if it already faces right (Direction_int 1), keep going; otherwise
        // reverse. The guard stops it flipping back every frame while x is still below -2.8 on the
        // way back in.
        if(transform.localPosition.x < -2.8f)
        {
            if(Direction_int == 1)
            {
                return;
            }
             
            m_iDir = -1 * m_iDir;
            transform.eulerAngles = new Vector3(0f, 180f, 0f);
            Direction_int = 1;
        }
        else if(transform.localPosition.x > 2.8f)
        {
           if(Direction_int == 0)
            {
                return;
            }
           
                m_iDir = -1 * m_iDir;
           
            transform.eulerAngles = new Vector3(0f, 0f, 0f);
            Direction_int = 0;
        }
        
    }

    void Wave()
    {
        if (!m_bIsWaveOn)
        {
            return;
        }

        // 200 degrees per second gives one full bob every 1.8 s; the 0.5 scale keeps y within
        // m_vStartPos.y ± 0.5.
        angle += Time.deltaTime * 200;
        
        float height = Mathf.Sin(angle * Mathf.Deg2Rad);
        transform.localPosition = new Vector3(transform.localPosition.x, m_vStartPos.y + height * 0.5f, m_vStartPos.z);
    }


    /// <summary>
    /// Skips the kill delay: shows the kill animation and despawns at once, re-enabling the
    /// collider for the next spawn.
    /// </summary>
    public override void DestroyImmidiate()
    {
        SetAnimation(Fly_AnimType.Kill);
        mCircleCollider2D.enabled = true;
        PoolManager.Pools["PoolManager"].Despawn(transform);
    }

    public void DestroyObstacle()
    {
        Kill_Fly();
    }

    public void FlyObstacle_End()
    {
        Kill_Fly();
    }


    IEnumerator StartDisappearAnim()
    {
        AudioPlay_Manager.Butterfly_DisAppear();
        yield return new WaitForSeconds(0.5f);
        PoolManager.Pools["PoolManager"].Despawn(transform);
    }


    public void Kill_Start()
    {
        StartCoroutine("Kill_Start_Coroutine");
    }

    IEnumerator Kill_Start_Coroutine()
    {
        yield return new WaitForSeconds(0.1f);
        AudioPlay_Manager.InGame_Play_Fly_Hit();
        Kill_Fly();
    }

    /// <summary>
    /// Shows the kill animation now and despawns after fDellay seconds, 0.5 by default.
    /// </summary>
    public void Kill_Fly(float fDellay = 0.5f)
    {
        SetAnimation(Fly_AnimType.Kill);
        StartCoroutine(kill_delay(fDellay));
    }

    IEnumerator kill_delay(float delay)
    {
        yield return new WaitForSeconds(delay);
        // The collider was disabled by a bubble hit; turning it back on before despawning leaves
        // the pooled instance hittable when reused.
        mCircleCollider2D.enabled = true;
        PoolManager.Pools["PoolManager"].Despawn(transform);
    }


    public void Effect_BubbleDestroyed(Transform _transform, Define_GamePlay.BubbleType bubbleType)
    {
        Transform tr = null;


        // RainBowBall and FireBall share the rainbow effect; Yellow_Bubble and any type not listed
        // get the yellow one.
        if (bubbleType == Define_GamePlay.BubbleType.RainBowBall)
        {
            tr = PoolManager.Pools["PoolManager"].Spawn("Eff_Rainbow_one");
        }
        else if (bubbleType == Define_GamePlay.BubbleType.FireBall)
        {
            tr = PoolManager.Pools["PoolManager"].Spawn("Eff_Rainbow_one");
        }
        else if (bubbleType == Define_GamePlay.BubbleType.Green_Bubble)
        {
            tr = PoolManager.Pools["PoolManager"].Spawn("Eff_Bubble_G");
        }
        else if (bubbleType == Define_GamePlay.BubbleType.Purple_Bubble)
        {
            tr = PoolManager.Pools["PoolManager"].Spawn("Eff_Bubble_P");
        }
        else if (bubbleType == Define_GamePlay.BubbleType.Red_Bubble)
        {
            tr = PoolManager.Pools["PoolManager"].Spawn("Eff_Bubble_R");
        }
        else if (bubbleType == Define_GamePlay.BubbleType.Yellow_Bubble)
        {
            tr = PoolManager.Pools["PoolManager"].Spawn("Eff_Bubble_Y");
        }
        else
        {
            tr = PoolManager.Pools["PoolManager"].Spawn("Eff_Bubble_Y");
        }

        // Placed at the bubble's position but 10 units lower on z, with its scale forced to 1.
        tr.position = new Vector3(_transform.position.x, _transform.position.y, _transform.position.z - 10.0f);
        tr.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        tr.GetComponent<ParticleSystem>().Play();
        // Run on the pool's component rather than on this fly, so the one-second cleanup still
        // runs after the fly has been despawned and deactivated.
        PoolManager.Pools["PoolManager"].StartCoroutine(ResetItem(tr, 1.0f));
    }


    private System.Collections.IEnumerator ResetItem(Transform effect, float time)
    {
        yield return new WaitForSeconds(time);
        // Stops the particles, moves the effect back under the pool's transform and returns it to
        // the pool.
        effect.GetComponent<ParticleSystem>().Stop();
        effect.parent = PoolManager.Pools["PoolManager"].transform;
        PoolManager.Pools["PoolManager"].Despawn(effect);
        effect = null;
    }


}
