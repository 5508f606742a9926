/*
 * Shows a stinkbug's start, shoot and gone poses one at a time and removes it through the pool.
 * Init shows the start pose, which settles into the shoot pose after one second. On removal the
 * gone pose is shown, followed either by an immediate despawn or, through DestroyObstacle and
 * Kill_Start, by a disappear sound and a one-second delay.
 */
using System.Collections;
using UnityEngine;
using PathologicalGames;
using Holoville.HOTween;

public class Obstacle_StinkBug : ObstacleBase {

    private GamePlay_DestroyBubble gamePlay_DestroyBubble;

    public GameObject Start_Anim;
    public GameObject Shoot_Anim;
    public GameObject Gone_Anim;
    public Stinik_AnimType CurrentBeetleAnimType;
    /// <summary>
    /// Holds only the Start-to-Shoot return, cancelled at each SetAnimation call so it cannot
    /// overwrite a newer pose; the Gone return is not kept here.
    /// </summary>
    private Coroutine revertCoroutine;

    public enum Stinik_AnimType
    {
        Shoot, Start, Gone
    }

    // Use this for initialization
    public void Init()
    {
        SetAnimation(Stinik_AnimType.Start);
        AudioPlay_Manager.Stinkbug_Appear();
        if (gamePlay_DestroyBubble == null)
            gamePlay_DestroyBubble = GameObject.Find("GamePlay_DestroyBubble").GetComponent<GamePlay_DestroyBubble>();
    }

    public void SetAnimation(Stinik_AnimType AnimType)
    {
        if (revertCoroutine != null) {
            StopCoroutine(revertCoroutine);
            revertCoroutine = null;
        }
        if (Shoot_Anim.activeSelf) {
            Shoot_Anim.SetActive(false);
        }
        if (Start_Anim.activeSelf) {
            Start_Anim.SetActive(false);
        }
        if (Gone_Anim.activeSelf) {
            Gone_Anim.SetActive(false);
        }
        if (AnimType == Stinik_AnimType.Shoot) {
            Shoot_Anim.SetActive(true);
            CurrentBeetleAnimType = Stinik_AnimType.Shoot;

        } else if (AnimType == Stinik_AnimType.Start) {
            Start_Anim.SetActive(true);
            CurrentBeetleAnimType = Stinik_AnimType.Start;
            AudioPlay_Manager.InGame_Play_Beetle_Appear();
            revertCoroutine = StartCoroutine(ReturnDefaultAnimation(Stinik_AnimType.Shoot, 1f));
        } else if (AnimType == Stinik_AnimType.Gone) {
            Gone_Anim.SetActive(true);
            CurrentBeetleAnimType = Stinik_AnimType.Gone;
            AudioPlay_Manager.InGame_Play_Beetle_Disappear();
            StartCoroutine(ReturnDefaultAnimation(Stinik_AnimType.Start, 1f));
        }
    }

    /// <summary>
    /// Shoot and Start both end with the shoot pose shown; any other value, such as Gone, only
    /// hides all three poses.
    /// </summary>
    public IEnumerator ReturnDefaultAnimation(Stinik_AnimType AnimType, float time)
    {
        yield return new WaitForSeconds(time);
        if (Shoot_Anim.activeSelf) {
            Shoot_Anim.SetActive(false);
        }
        if (Start_Anim.activeSelf) {
            Start_Anim.SetActive(false);
        }
        if (Gone_Anim.activeSelf) {
            Gone_Anim.SetActive(false);
        }
        if (AnimType == Stinik_AnimType.Shoot) {
            Shoot_Anim.SetActive(true);
            CurrentBeetleAnimType = Stinik_AnimType.Shoot;
        } else if (AnimType == Stinik_AnimType.Start) {
            Shoot_Anim.SetActive(true);
            CurrentBeetleAnimType = Stinik_AnimType.Shoot;
        } 
    }

    IEnumerator DestroyDelay()
    {
        AudioPlay_Manager.Stinkbug_Disappear();
        yield return new WaitForSeconds(1f);

        PoolManager.Pools["PoolManager"].Despawn(transform);
    }


    public override void DestroyImmidiate()
    {
        // Skipping when already gone avoids replaying the disappear sound; despawn then happens at
        // once.
        if (!Gone_Anim.activeSelf)
            SetAnimation(Stinik_AnimType.Gone);

        PoolManager.Pools["PoolManager"].Despawn(transform);
    }

    public void DestroyObstacle()
    {
        if(!Gone_Anim.activeSelf)
            SetAnimation(Stinik_AnimType.Gone);
       
        // Despawn follows one second later in DestroyDelay.
        StartCoroutine(DestroyDelay());
    }

    public void Kill_Start()
    {
        StartCoroutine("Kill_Start_Coroutine");
    }

    /// <summary>
    /// Same as DestroyObstacle after a 0.1-second delay.
    /// </summary>
    IEnumerator Kill_Start_Coroutine()
    {
        yield return new WaitForSeconds(0.1f);
        if (!Gone_Anim.activeSelf)
            SetAnimation(Stinik_AnimType.Gone);

        StartCoroutine(DestroyDelay());
    }
}
