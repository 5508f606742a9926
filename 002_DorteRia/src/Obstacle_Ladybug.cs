/*
 * Runs a ladybug obstacle's visual life cycle by switching which one of four child animation
 * objects is active, with timed coroutines that move it from appear to stay, and from out or
 * disappear to despawn. Init must run on each spawn to reset the hit count and restart the appear
 * animation. SetLadybug_HP counts hits and starts the out animation on the fifth. Despawning goes
 * either straight to the "PoolManager" pool or through the parent Bubble's DespawnLadybugBubble.
 */
using System.Collections;
using PathologicalGames;
using UnityEngine;

public class Obstacle_Ladybug : ObstacleBase
{
    private GamePlay_DestroyBubble gamePlay_DestroyBubble;

    public GameObject Appear_Anim;
    public GameObject Stay_Anim;
    public GameObject Out_Anim;
    public GameObject DisAppear_Anim;
    /// <summary>
    /// Hits left before the out animation starts; Init and the fifth hit both restore it to 5.
    /// </summary>
    private int Ladybug_HP = 5;

    private void Start()
    {
    }

    public void Init()
    {
        if (gamePlay_DestroyBubble == null)
        {
            gamePlay_DestroyBubble = GameObject.Find("GamePlay_DestroyBubble").GetComponent<GamePlay_DestroyBubble>();
        }
        Ladybug_HP = 5;
        LadyObstacle_Start();
    }

    public void SetLadybug_HP()
    {
        Ladybug_HP--;
        // Starting from 5, calls one to four leave 4 down to 1 and change nothing; the fifth call
        // reaches 0 and starts the out sequence.
        if (Ladybug_HP > 0)
        {
        }
        else
        {
            Ladybug_HP = 5;
            LadyObstacle_Out();
        }
    }

    public void LadyObstacle_Destroy()
    {
        // The ladybug moves under the pool root before the 2-second delay, so it stops following
        // its old bubble while it fades.
        transform.parent = PoolManager.Pools["PoolManager"].transform;

        Lady_Anim_Init();
        DisAppear_Anim.SetActive(true);
        StartCoroutine("Destroy_DisappearAnim");
    }

    private IEnumerator Destroy_DisappearAnim()
    {
        yield return new WaitForSeconds(2.0f);
        Lady_Anim_Init();
        PoolManager.Pools["PoolManager"].Despawn(transform);
    }

    public void LadyObstacle_Start()
    {
        Lady_Anim_Init();
        Appear_Anim.SetActive(true);
        StartCoroutine("StartStayAnim");
    }

    private IEnumerator StartStayAnim()
    {
        yield return new WaitForSeconds(2.0f);
        Lady_Anim_Init();
        Stay_Anim.SetActive(true);
    }

    public void DespawnLadybug()
    {
        Lady_Anim_Init();

        // The parent must still carry a Bubble component, because the Bubble does the despawn.
        transform.parent.GetComponent<Bubble>().DespawnLadybugBubble();
    }

    public override void DestroyImmidiate()
    {
        Lady_Anim_Init();
        DisAppear_Anim.SetActive(true);
        DespawnLadybug();
    }

    public void DestroyObstacle()
    {
        LadyObstacle_End();
    }

    public void LadyObstacle_End()
    {
        Lady_Anim_Init();
        DisAppear_Anim.SetActive(true);
        StartCoroutine("StartDisappearAnim");
    }

    private IEnumerator StartDisappearAnim()
    {
        AudioPlay_Manager.Ladybug_DisAppear();
        yield return new WaitForSeconds(0.5f);
        DespawnLadybug();
    }

    public void LadyObstacle_Out()
    {
        Lady_Anim_Init();
        Out_Anim.SetActive(true);
        StartCoroutine("StartOutAnim");
    }

    private IEnumerator StartOutAnim()
    {
        AudioPlay_Manager.Ladybug_DisAppear();
        yield return new WaitForSeconds(0.5f);
        DespawnLadybug();
    }

    public void Kill_Start()
    {
        // Waits 0.1 s, then takes the same disappear path as DestroyObstacle.
        StartCoroutine("Kill_Start_Coroutine");
    }

    private IEnumerator Kill_Start_Coroutine()
    {
        yield return new WaitForSeconds(0.1f);
        DestroyObstacle();
    }

    /// <summary>
    /// Every state change calls this first, so only the animation object the caller turns on next
    /// stays visible.
    /// </summary>
    public void Lady_Anim_Init()
    {
        if (Appear_Anim.activeSelf)
        {
            Appear_Anim.SetActive(false);
        }

        if (DisAppear_Anim.activeSelf)
        {
            DisAppear_Anim.SetActive(false);
        }

        if (Stay_Anim.activeSelf)
        {
            Stay_Anim.SetActive(false);
        }

        if (Out_Anim.activeSelf)
        {
            Out_Anim.SetActive(false);
        }
    }
}
