/*
 * A pooled bug obstacle that appears next to the Translate_Bubble object and switches from its
 * appear animation to its stay animation after 0.5 s. On removal it plays a disappear animation
 * and sound, then despawns 0.5 s later. Its hit points count down through SetFlybug_HP. Each
 * ending path except the bare DespawnFlybug clears isFlybug on GamePlay_DestroyBubble and resets
 * the points to 5.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;
using Holoville.HOTween;

public class Obstacle_Flybug : ObstacleBase
{
    GamePlay_DestroyBubble gamePlay_DestroyBubble;

    public GameObject Appear_Anim;
    public GameObject Stay_Anim;
    public GameObject DisAppear_Anim;
    public Transform Translate_BT;

    public int Flybug_HP = 5;

    public void Init()
    {
        if (gamePlay_DestroyBubble == null)
        {
            gamePlay_DestroyBubble = GameObject.Find("GamePlay_DestroyBubble").GetComponent<GamePlay_DestroyBubble>();
        }
        if (Translate_BT == null)
        {
            Translate_BT = GameObject.Find("Translate_Bubble").transform;
        }

        FlyObstacle_Start();
    }

    public void FlyObstacle_Start()
    {
        // Offset 0.2 right and 0.2 up from the anchor, and 0.1 lower on z.
        transform.position = new Vector3(Translate_BT.position.x + 0.2f, Translate_BT.position.y + 0.2f, Translate_BT.position.z - 0.10f);
        Appear_Anim.SetActive(true);
        Stay_Anim.SetActive(false);
        DisAppear_Anim.SetActive(false);
        StartCoroutine("StartStayAnim");
    }

    IEnumerator StartStayAnim()
    {
        yield return new WaitForSeconds(0.5f);
        Appear_Anim.SetActive(false);
        Stay_Anim.SetActive(true);
        DisAppear_Anim.SetActive(false);
    }

    public void DespawnFlybug()
    {
        Appear_Anim.SetActive(false);
        Stay_Anim.SetActive(false);
        DisAppear_Anim.SetActive(false);
        PoolManager.Pools["PoolManager"].Despawn(transform);
    }

    /// <summary>
    /// Decrements while above 0 and ends the bug only on the call that finds it at 0. Starting from
    /// 5 it takes six calls: five to reach 0 and a sixth to end it.
    /// </summary>
    public void SetFlybug_HP()
    {
        if (Flybug_HP > 0)
        {
            Flybug_HP--;
        }
        else
        {
            gamePlay_DestroyBubble.isFlybug = false;
            Flybug_HP = 5;
            FlybugObstacle_End();
        }

    }

    public void AddFlybug_HP()
    {
        Flybug_HP = 5;
    }

    public override void DestroyImmidiate()
    {
        gamePlay_DestroyBubble.isFlybug = false;
        Flybug_HP = 5;
        Appear_Anim.SetActive(false);
        Stay_Anim.SetActive(false);
        DisAppear_Anim.SetActive(false);
        PoolManager.Pools["PoolManager"].Despawn(transform);
    }

    public void DestroyObstacle()
    {
        gamePlay_DestroyBubble.isFlybug = false;
        Flybug_HP = 5;
        FlybugObstacle_End();
    }

    public void FlybugObstacle_End()
    {
        // Cancels a pending switch to Stay so it cannot override the disappear animation; stopping
        // by name works because the coroutine was started by name.
        StopCoroutine("StartStayAnim");
        Appear_Anim.SetActive(false);
        Stay_Anim.SetActive(false);
        DisAppear_Anim.SetActive(true);
        StartCoroutine("StartDisappearAnim");
    }

    IEnumerator StartDisappearAnim()
    {
        AudioPlay_Manager.Flybug_DisAppear();
        yield return new WaitForSeconds(0.5f);
        DespawnFlybug();
    }


    public void Kill_Start()
    {
        StartCoroutine("Kill_Start_Coroutine");
    }

    /// <summary>
    /// Waits 0.1 s, then takes the normal removal path.
    /// </summary>
    IEnumerator Kill_Start_Coroutine()
    {
        yield return new WaitForSeconds(0.1f);
        DestroyObstacle();
    }


}
