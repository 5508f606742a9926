/*
 * Animates a pooled spider through appear, open-line, default and died poses, showing one at a
 * time. Init drops the appear pose from 10 units above to rest over half a second while the game
 * state is STATE_CHANGING. The tween's completion shows the open-line pose for one frame, then the
 * default pose, which runs the clear checks and hands control back. SetSpiderDied_Anim interrupts
 * this at any point and despawns after one second.
 */
using PathologicalGames;
using Holoville.HOTween;
using System.Collections;
using UnityEngine;

public class Obstacle_Spider : ObstacleBase {

    public Transform Appear_Anim;
    public Transform OpenLine_Anim;
    public Transform Default_Anim;
    public Transform Died_Anim;
    public Tweener Appear;

    // Use this for initialization
    public void Init()
    {
        SetSpiderAppear_Anim();
    }

    public void SetSpiderAppear_Anim()
    {
        this.Appear_Anim.gameObject.SetActive(true);
        this.OpenLine_Anim.gameObject.SetActive(false);
        this.Default_Anim.gameObject.SetActive(false);
        this.Died_Anim.gameObject.SetActive(false);

        this.Appear_Anim.localPosition = new Vector3(0f, 10f, 0f);

        // Stays STATE_CHANGING until SetSpiderDefault_Anim runs at the end of the entrance.
        GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_CHANGING;
        Appear = HOTween.To(this.Appear_Anim, 0.5f, new TweenParms().Prop("localPosition", new Vector3(0f, 0f, 0f)).Ease(EaseType.EaseInOutBack).OnComplete(SetSpiderOpenLine_Anim));
    }

    public void SetSpiderOpenLine_Anim()
    {
        // Continues only if this instance is still spawned in the pool.
        if (PoolManager.Pools["PoolManager"].IsSpawned(this.gameObject.transform))
        {
            StartCoroutine("OpenLine");
        }
    }

    public void SetSpiderDefault_Anim()
    {
        this.Appear_Anim.gameObject.SetActive(false);
        this.OpenLine_Anim.gameObject.SetActive(false);
        this.Default_Anim.gameObject.SetActive(true);
        this.Died_Anim.gameObject.SetActive(false);

        if (StaticSet.IS_LOG_INGAME)
        {
            Debug.Log("?!?!?!?!?!?!?!?!? = " + GamePlayDatas.CURRENT_STATE);
        }

        GameObject.Find("GamePlay_GameClearManager").GetComponent<GamePlay_GameClearManager>().Before_ClearCheck();
        GameObject.Find("GamePlay_GameClearManager").GetComponent<GamePlay_GameClearManager>().Check_GameClear();

        // Ready is restored only if the clear checks just run did not end the level as success or
        // failure.
        if (GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_SUCCESS && GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_FAILED)
        {
            GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_READY;
        }
    }

    public void SetSpiderDied_Anim()
    {
        // Appear is assigned only in SetSpiderAppear_Anim, so Init must have run first. Stopping
        // coroutines cancels a pending OpenLine so it cannot switch to the default pose.
        Appear.Kill();
        StopAllCoroutines();
        this.Appear_Anim.gameObject.SetActive(false);
        this.OpenLine_Anim.gameObject.SetActive(false);
        this.Default_Anim.gameObject.SetActive(false);
        this.Died_Anim.gameObject.SetActive(true);
        StartCoroutine("Died");
    }

    IEnumerator OpenLine()
    {
        this.Appear_Anim.gameObject.SetActive(false);
        this.OpenLine_Anim.gameObject.SetActive(true);
        this.Default_Anim.gameObject.SetActive(false);
        this.Died_Anim.gameObject.SetActive(false);

        yield return null;

        SetSpiderDefault_Anim();
    }

    IEnumerator Died()
    {
        AudioPlay_Manager.Spider_DisAppear();
        yield return new WaitForSeconds(1f);
        this.Appear_Anim.gameObject.SetActive(false);
        this.OpenLine_Anim.gameObject.SetActive(false);
        this.Default_Anim.gameObject.SetActive(false);
        this.Died_Anim.gameObject.SetActive(false);

        // Resetting the offset readies a reused instance for its next drop-in.
        this.Appear_Anim.localPosition = new Vector3(0f, 10f, 0f);

        PoolManager.Pools["PoolManager"].Despawn(transform);
    }

  
    public override void DestroyImmidiate()
    {
    }
}
