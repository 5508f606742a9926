/*
 * Drives a mosquito obstacle on a Bubble. It plays an appear animation, then after 2 s shows a
 * count sprite for its hit points, Mosquito_4 down to Mosquito_0, and clears every animation
 * object before each change. SetMosquito_HP lowers HP from 4 and plays a sound on each hit. On the
 * fourth hit it turns the bubble into the O41 type, refreshes the bubble image and plays the out
 * sequence. Exits hand despawning to _bubble.DespawnMosquitoBubble, except
 * MosquitoObstacle_Destroy, which despawns straight from the pool after 2 s.
 */
using System.Collections;
using PathologicalGames;
using UnityEngine;

public class Obstacle_Mosquito : ObstacleBase
{
    private GamePlay_DestroyBubble gamePlay_DestroyBubble;

    public GameObject Appear_Anim;
    public GameObject Out_Anim;
    public GameObject DisAppear_Anim;

    public GameObject Mosquito_4;
    public GameObject Mosquito_3;
    public GameObject Mosquito_2;
    public GameObject Mosquito_1;
    public GameObject Mosquito_0;
    public Bubble _bubble;
    /// <summary>
    /// Remaining hits, 4 at spawn; each value from 4 to 0 maps to the sprite Mosquito_4 to
    /// Mosquito_0.
    /// </summary>
    private int Mosquito_HP = 4;

    public void Init()
    {
        Mosquito_Anim_Init();
        if (gamePlay_DestroyBubble == null)
        {
            gamePlay_DestroyBubble = GameObject.Find("GamePlay_DestroyBubble").GetComponent<GamePlay_DestroyBubble>();
        }
        Mosquito_HP = 4;
        MosquitoObstacle_Start();
    }

    public void SetMosquito_HP()
    {
        // Example: going from 4 to 3 shows Mosquito_3; the fourth call reaches 0 and converts the
        // bubble.
        Mosquito_HP--;
        if (Mosquito_HP > 0)
        {
            if (Mosquito_HP == 3)
            {
                AudioPlay_Manager.Mosquito_End();
                Mosquito_Anim_Init();
                Mosquito_3.SetActive(true);
            }
            else if (Mosquito_HP == 2)
            {
                AudioPlay_Manager.Mosquito_End();
                Mosquito_Anim_Init();
                Mosquito_2.SetActive(true);
            }
            else if (Mosquito_HP == 1)
            {
                AudioPlay_Manager.Mosquito_End();
                Mosquito_Anim_Init();
                Mosquito_1.SetActive(true);
            }
        }
        else
        {
            AudioPlay_Manager.Mosquito_End();
            // The bubble's image is updated here at once; Mosquito_Transform is cleared and then
            // set back to this transform before the out animation runs.
            transform.parent = PoolManager.Pools["PoolManager"].transform;
            _bubble.Mosquito_Transform = null;
            _bubble.CurrentBubbleType = Define_GamePlay.BubbleType.O41;
            _bubble.CurrentObstacleType = Define_GamePlay.ObstacleType.O41;
            _bubble.SetBubbleImg();
            _bubble.Mosquito_Transform = transform;
            Mosquito_HP = 4;
            // The out sequence shows Mosquito_0 for 0.2 s, then Out_Anim for 1 s, then despawns
            // through the bubble.
            MosquitoObstacle_Out();
        }
    }

    public void MosquitoObstacle_Destroy()
    {
        // Moves under the pool root first, so it stops following the bubble during the 2-second
        // disappear animation.
        transform.parent = PoolManager.Pools["PoolManager"].transform;

        Mosquito_Anim_Init();
        AudioPlay_Manager.Mosquito_Die();
        DisAppear_Anim.SetActive(true);
        StartCoroutine("Destroy_DisappearAnim");
    }

    private IEnumerator Destroy_DisappearAnim()
    {
        yield return new WaitForSeconds(2.0f);
        Mosquito_Anim_Init();
        PoolManager.Pools["PoolManager"].Despawn(transform);
    }

    public void MosquitoObstacle_Start()
    {
        Mosquito_Anim_Init();
        Appear_Anim.SetActive(true);
        StartCoroutine("StartStayAnim");
    }

    private IEnumerator StartStayAnim()
    {
        yield return new WaitForSeconds(2.0f);
        Mosquito_Anim_Init();
        AudioPlay_Manager.Mosquito_Idle();
        // Shows the sprite for the current HP; right after Init that is Mosquito_4.
        if (Mosquito_HP == 4)
        {
            Mosquito_4.SetActive(true);
        }
        else if (Mosquito_HP == 3)
        {
            Mosquito_3.SetActive(true);
        }
        else if (Mosquito_HP == 2)
        {
            Mosquito_2.SetActive(true);
        }
        else if (Mosquito_HP == 1)
        {
            Mosquito_1.SetActive(true);
        }
        else if (Mosquito_HP == 0)
        {
            Mosquito_0.SetActive(true);
        }
    }

    public void DespawnMosquito()
    {
        Mosquito_Anim_Init();

        _bubble.DespawnMosquitoBubble();
    }

    /// <summary>
    /// Shows Mosquito_0 and the disappear animation, and despawns through the bubble in the same
    /// call, with no delay.
    /// </summary>
    public override void DestroyImmidiate()
    {
        Mosquito_Anim_Init();
        Mosquito_0.SetActive(true);
        DisAppear_Anim.SetActive(true);
        _bubble.DespawnMosquitoBubble();
    }

    public void DestroyObstacle()
    {
        MosquitoObstacle_End();
    }

    public void MosquitoObstacle_End()
    {
        Mosquito_Anim_Init();
        Mosquito_0.SetActive(true);
        StartCoroutine("StartDisappearAnim");
    }

    /// <summary>
    /// Shows Mosquito_0 for 0.2 s, then the disappear animation with the die sound for 1 s, then
    /// despawns through the bubble.
    /// </summary>
    private IEnumerator StartDisappearAnim()
    {
        yield return new WaitForSeconds(0.2f);
        Mosquito_Anim_Init();
        DisAppear_Anim.SetActive(true);
        AudioPlay_Manager.Mosquito_Die();
        yield return new WaitForSeconds(1f);
        DespawnMosquito();
    }

    public void MosquitoObstacle_Out()
    {
        Mosquito_Anim_Init();
        Mosquito_0.SetActive(true);
        StartCoroutine("StartOutAnim");
    }

    private IEnumerator StartOutAnim()
    {
        yield return new WaitForSeconds(0.2f);
        Mosquito_Anim_Init();
        Out_Anim.SetActive(true);
        yield return new WaitForSeconds(1f);
        DespawnMosquito();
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

    /// <summary>
    /// Turns off all three animation objects and all five count sprites.
    /// </summary>
    public void Mosquito_Anim_Init()
    {
        if (Appear_Anim.activeSelf)
        {
            Appear_Anim.SetActive(false);
        }

        if (DisAppear_Anim.activeSelf)
        {
            DisAppear_Anim.SetActive(false);
        }

        if (Out_Anim.activeSelf)
        {
            Out_Anim.SetActive(false);
        }

        if (Mosquito_4.activeSelf)
        {
            Mosquito_4.SetActive(false);
        }

        if (Mosquito_3.activeSelf)
        {
            Mosquito_3.SetActive(false);
        }

        if (Mosquito_2.activeSelf)
        {
            Mosquito_2.SetActive(false);
        }

        if (Mosquito_1.activeSelf)
        {
            Mosquito_1.SetActive(false);
        }

        if (Mosquito_0.activeSelf)
        {
            Mosquito_0.SetActive(false);
        }
    }
}
