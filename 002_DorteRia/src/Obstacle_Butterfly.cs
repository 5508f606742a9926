/*
 * Runs a butterfly obstacle with two animation children: it plays the appear animation for 0.3 s,
 * then holds the stay pose. SetButterfly_HP counts hits. The final hit or a destroy call replays
 * the appear animation as an exit for 0.5 s with the disappear sound, then returns the object to
 * the pool. DestroyImmidiate pools it at once.
 */
using UnityEngine;
using System.Collections;
using static Define_GamePlay;

public class Obstacle_Butterfly : ObstacleBase
{
    private GamePlay_DestroyBubble gamePlay_DestroyBubble;

    public GameObject Appear_Anim;
    public GameObject Stay_Anim;

    private int Butterfly_HP = 6;
    
    public void Init()
    {
        if (gamePlay_DestroyBubble == null)
        {
            gamePlay_DestroyBubble = GameObject.Find("GamePlay_DestroyBubble").GetComponent<GamePlay_DestroyBubble>();
        }

        ButterflyObstacle_Start();
    }

    public void ButterflyObstacle_Start()
    {
        Appear_Anim.SetActive(true);
        Stay_Anim.SetActive(false);
        StartCoroutine("StartStayAnim");
    }

    private IEnumerator StartStayAnim()
    {
        yield return new WaitForSeconds(0.3f);

        Appear_Anim.SetActive(false);
        Stay_Anim.SetActive(true);
    }
    
    public void DespawnButterfly()
    {
        Appear_Anim.SetActive(false);
        Stay_Anim.SetActive(false);
        transform.parent = PathologicalGames.PoolManager.Pools["PoolManager"].transform;
        PathologicalGames.PoolManager.Pools["PoolManager"].Despawn(transform);
    }
    
    /// <summary>
    /// Ends the obstacle on the call after HP reaches zero: from 6, six calls count down, and the
    /// seventh resets HP and starts the exit.
    /// </summary>
    public void SetButterfly_HP()
    {
        if (Butterfly_HP > 0)
        {
            --Butterfly_HP;
        }
        else
        {
            Butterfly_HP = 6;
            ButterflyObstacle_End();
        }
    }

    public void AddButterfly_HP()
    {
        Butterfly_HP = 6;
    }

    /// <summary>
    /// Skips the exit animation and sound; HP is reset and both children are hidden so a pooled
    /// reuse starts clean.
    /// </summary>
    public override void DestroyImmidiate()
    {
        Butterfly_HP = 6;
        Appear_Anim.SetActive(false);
        Stay_Anim.SetActive(false);
        transform.parent = PathologicalGames.PoolManager.Pools["PoolManager"].transform;
        PathologicalGames.PoolManager.Pools["PoolManager"].Despawn(transform);
    }

    public void DestroyObstacle()
    {
        Butterfly_HP = 6;
        ButterflyObstacle_End();
    }

    public void ButterflyObstacle_End()
    {
        Appear_Anim.SetActive(true);
        Stay_Anim.SetActive(false);
        // Appear_Anim also serves as the exit animation.
        StartCoroutine("StartDisappearAnim");
    }

    private IEnumerator StartDisappearAnim()
    {
        AudioPlay_Manager.Butterfly_DisAppear();
        yield return new WaitForSeconds(0.5f);
        DespawnButterfly();
    }

    public void Kill_Start()
    {
        StartCoroutine("Kill_Start_Coroutine");
    }

    private IEnumerator Kill_Start_Coroutine()
    {
        yield return new WaitForSeconds(0.1f);
        
        DestroyObstacle();
    }
}
