/*
 * Plays an ice overlay's appear animation and sound, then switches to idle after 1.5 s. When
 * broken it shows the break animation for 1.5 s, then hides everything and returns to the pool.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;
using Holoville.HOTween;

public class Obstacle_Ice : MonoBehaviour
{
    public GameObject Idle_Anim;
    public GameObject Appear_Anim;
    public GameObject Break_Anim;

    public void Ice_Start()
    {
        Ice_Anim_Init();
        Appear_Anim.SetActive(true);
        AudioPlay_Manager.Ice_Appear();
        StartCoroutine("SetIdle_Anim");
    }

    IEnumerator SetIdle_Anim()
    {
        yield return new WaitForSeconds(1.5f);
        Ice_Anim_Init();
        Idle_Anim.SetActive(true);
    }

    public void Ice_Obstacle_Broken()
    {
        // Cancels the pending idle switch so it cannot replace the break animation.
        StopCoroutine("SetIdle_Anim");
        Ice_Anim_Init();
        Break_Anim.SetActive(true);
        StartCoroutine("SetInit");
    }

    IEnumerator SetInit()
    {
        yield return new WaitForSeconds(1.5f);
        Ice_Anim_Init();
        transform.parent = PoolManager.Pools["PoolManager"].transform;
        PoolManager.Pools["PoolManager"].Despawn(transform);
    }

    /// <summary>
    /// Hides all three animation objects; each state calls this first so that only one shows.
    /// </summary>
    public void Ice_Anim_Init()
    {
        if (Appear_Anim.activeSelf)
        {
            Appear_Anim.SetActive(false);
        }
        if (Break_Anim.activeSelf)
        {
            Break_Anim.SetActive(false);
        }
        if (Idle_Anim.activeSelf)
        {
            Idle_Anim.SetActive(false);
        }
    }
}
