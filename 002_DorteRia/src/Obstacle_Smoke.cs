/*
 * Drives a smoke overlay tied to a bubble: SetInit shows the idle pose, while SetAnimDestroy plays
 * a sound, shows the destroy pose, moves under the pool, clears the bubble's link to it and
 * despawns after 0.5 seconds.
 */
using PathologicalGames;
using System.Collections;
using UnityEngine;

public class Obstacle_Smoke : MonoBehaviour {

    public GameObject Idle_Anim;
    public GameObject Destroy_Anim;

    public Bubble _bubble;

    public void SetInit()
    {
        Idle_Anim.SetActive(false);
        Destroy_Anim.SetActive(false);
        SetAnimIdle();
    }

    public void SetAnimIdle()
    {
        Idle_Anim.SetActive(true);
        Destroy_Anim.SetActive(false);
    }

    public void SetAnimDestroy()
    {
        AudioPlay_Manager.Smoke_Destroy();
        Idle_Anim.SetActive(false);
        Destroy_Anim.SetActive(true);
        gameObject.transform.parent = PoolManager.Pools["PoolManager"].transform;
        _bubble.Smoke_Transform = null;
        StartCoroutine(DelayDestroy());
    }

    IEnumerator DelayDestroy()
    {
        yield return new WaitForSeconds(0.5f);
        PoolManager.Pools["PoolManager"].Despawn(transform);
    }
}
