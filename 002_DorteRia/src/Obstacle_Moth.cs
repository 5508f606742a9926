/*
 * Drives a moth obstacle that appears, then idles, and on Move_Start flies to a random point with
 * a HOTween tween, going back to the idle animation when the tween completes. Init reads a depth
 * number from the GameObject's name, kills any tween left from earlier pooled use, finds its
 * managers and starts the appear animation. The exit paths despawn it into the "PoolManager" pool.
 */
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using PathologicalGames;
using UnityEngine;

public class Obstacle_Moth : ObstacleBase
{
    private GamePlay_DestroyBubble gamePlay_DestroyBubble;
    private GamePlay_GameClearManager gamePlay_GameClearManager;

    public GameObject Appear_Anim;
    public GameObject DisAppear_Anim;
    public GameObject Stay_Anim;
    public GameObject Move_Anim;
    public Tweener Moth_Tweener;
    /// <summary>
    /// Parsed from the name in Init; it sets the Z of every flight target.
    /// </summary>
    public int Moth_Depth;


    public void Init()
    {
        // Reads the name from character index 20 onward as an integer; Substring throws if the
        // name is shorter than 20 characters, and int.Parse throws if the rest is not a number.
        Moth_Depth = int.Parse(gameObject.name.Substring(20));
        if (Moth_Tweener != null)
        {
            Moth_Tweener.Kill();
            Moth_Tweener = null;
        }
        if (gamePlay_DestroyBubble == null)
        {
            gamePlay_DestroyBubble = GameObject.Find("GamePlay_DestroyBubble").GetComponent<GamePlay_DestroyBubble>();
        }
        if (gamePlay_GameClearManager == null)
        {
            gamePlay_GameClearManager =
                GameObject.Find("GamePlay_GameClearManager").GetComponent<GamePlay_GameClearManager>();
        }
        MothObstacle_Start();
    }

    public void MothObstacle_Start()
    {
        Moth_Anim_Init();
        Appear_Anim.SetActive(true);
        StartCoroutine("StartStayAnim");
    }

    private IEnumerator StartStayAnim()
    {
        yield return new WaitForSeconds(0.3f);
        Moth_Anim_Init();
        Stay_Anim.SetActive(true);
    }

    public void Move_End()
    {
        Moth_Anim_Init();
        Stay_Anim.SetActive(true);
    }

    public void Move_Start()
    {
        // Kills any running tween, so two tweens never drive the position at the same time.
        if (Moth_Tweener != null)
        {
            Moth_Tweener.Kill();
            Moth_Tweener = null;
        }
        Moth_Anim_Init();
        Move_Anim.SetActive(true);
        // With int arguments, Random.Range excludes the max, so after dividing by 100, X runs from
        // -1.60 to 1.69 and Y from 1.30 to 3.39. Z is Moth_Depth * -2 - 230; for example, depth 3
        // gives -236.
        var randskewX = Random.Range(-160, 170);
        var randskewY = Random.Range(130, 340);
        Moth_Tweener = HOTween.To(gameObject.transform, 0.8f,
            new TweenParms()
                .Prop("position",
                    new Vector3(randskewX/100.0f, randskewY/100.0f, (Moth_Depth*-2) - 230))
                .Ease(EaseType.Linear)
                .OnComplete(Move_End)
            );
    }

    public void DespawnMoth()
    {
        Moth_Anim_Init();
        transform.parent = PoolManager.Pools["PoolManager"].transform;
        PoolManager.Pools["PoolManager"].Despawn(transform);
    }

    /// <summary>
    /// Despawns in the same call, without waiting for the disappear animation.
    /// </summary>
    public override void DestroyImmidiate()
    {
        DisAppear_Anim.SetActive(true);
        DespawnMoth();
    }

    public void DestroyObstacle()
    {
        MothObstacle_End();
    }

    public void MothObstacle_End()
    {
        Moth_Anim_Init();
        DisAppear_Anim.SetActive(true);
        StartCoroutine("StartDisappearAnim");
    }

    /// <summary>
    /// The sound starts at once, and the moth despawns after 0.5 s.
    /// </summary>
    private IEnumerator StartDisappearAnim()
    {
        AudioPlay_Manager.Butterfly_DisAppear();
        yield return new WaitForSeconds(0.5f);
        DespawnMoth();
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

    public void Moth_Anim_Init()
    {
        if (Appear_Anim.activeSelf)
        {
            Appear_Anim.SetActive(false);
        }

        if (DisAppear_Anim.activeSelf)
        {
            DisAppear_Anim.SetActive(false);
        }

        if (Move_Anim.activeSelf)
        {
            Move_Anim.SetActive(false);
        }

        if (Stay_Anim.activeSelf)
        {
            Stay_Anim.SetActive(false);
        }
    }
}
