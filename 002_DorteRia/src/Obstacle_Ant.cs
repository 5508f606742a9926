/*
 * Runs the ant obstacle on two pot transforms. Init finds the bubble manager and the pots when
 * they are unset. It then shows the ant pair that matches the left pot's sprite, hides that pair
 * six seconds later and pushes both pots out to x = ±11. A final hit from SetAnt_HP or a destroy
 * call runs the end sequence: the pots slide back, spin one turn and settle, and the right pot's
 * finish clears isAnt and returns this object to the pool.
 */
using UnityEngine;
using System.Collections;
using static Define_GamePlay;
using Holoville.HOTween;

public class Obstacle_Ant : ObstacleBase
{
    private GamePlay_DestroyBubble gamePlay_DestroyBubble;

    public Transform Pot_Left;
    public Transform Pot_Right;

    public Transform Ant_Left_normal;
    public Transform Ant_Right_normal;

    public Transform Ant_Left_purple;
    public Transform Ant_Right_purple;

    public int Ant_HP = 4;
    
    public void Init()
    {
        if (gamePlay_DestroyBubble == null)
        {
            gamePlay_DestroyBubble = GameObject.Find("GamePlay_DestroyBubble").GetComponent<GamePlay_DestroyBubble>();
        }

        if (Pot_Left == null)
        {
            Pot_Left = GameObject.Find("Pot_1").transform;
        }

        if (Pot_Right == null)
        {
            Pot_Right = GameObject.Find("Pot_5").transform;
        }

        AntObstacle_Start();
    }

    public void AntObstacle_Start()
    {
        // The left pot's sprite name picks purple or normal ants for both sides; any other sprite
        // shows neither pair.
        if(Pot_Left.GetComponent<tk2dSprite>().CurrentSprite.name.Equals("bg2m_ingame_pot_purple"))
        {
            Ant_Left_purple.gameObject.SetActive(true);
            Ant_Right_purple.gameObject.SetActive(true);
        }
        else if (Pot_Left.GetComponent<tk2dSprite>().CurrentSprite.name.Equals("bg2m_ingame_pot"))
        {
            Ant_Left_normal.gameObject.SetActive(true);
            Ant_Right_normal.gameObject.SetActive(true);
        }

        StartCoroutine("DisAppearAnt");

        Pot_Left.localPosition = new Vector3(-11f, 0.8f, 0f);
        Pot_Right.localPosition = new Vector3(11f, 0.8f, 0f);
    }

    public IEnumerator DisAppearAnt()
    {
        yield return new WaitForSeconds(6f);

        // The sprite is read again when the ants hide, so the pair hidden follows the pot's sprite
        // at that moment, not at start.
        if (Pot_Left.GetComponent<tk2dSprite>().CurrentSprite.name.Equals("bg2m_ingame_pot_purple"))
        {
            Ant_Left_purple.gameObject.SetActive(false);
            Ant_Right_purple.gameObject.SetActive(false);
        }
        else if (Pot_Left.GetComponent<tk2dSprite>().CurrentSprite.name.Equals("bg2m_ingame_pot"))
        {
            Ant_Left_normal.gameObject.SetActive(false);
            Ant_Right_normal.gameObject.SetActive(false);
        }

    }

    public void AntObstacle_End()
    {
        LeftPotMoveRight();
        RightPotMoveLeft();
    }

    public void LeftPotMoveRight()
    {
        HOTween.To(Pot_Left, 0.5f, new TweenParms().Prop("localPosition", new Vector3(-3f, 0.8f, 0)).Ease(EaseType.Linear).OnComplete(LeftPotMoveStartPoint));
    }

    public void RightPotMoveLeft()
    {
        HOTween.To(Pot_Right, 0.5f, new TweenParms().Prop("localPosition", new Vector3(3f, 0.8f, 0f)).Ease(EaseType.Linear).OnComplete(RightPotMoveStartPoint));
    }

    public void LeftPotMoveStartPoint()
    {
        // The spin and the move both last 0.5 s, so the pot turns once while it slides to its
        // resting spot.
        HOTween.To(Pot_Left, 0.5f, new TweenParms().Prop("eulerAngles", new Vector3(0f ,0f, -360f)).Ease(EaseType.Linear));
        HOTween.To(Pot_Left, 0.5f, new TweenParms().Prop("localPosition", new Vector3(-2.43f, -0.01f, 0f)).Ease(EaseType.Linear));
    }

    public void RightPotMoveStartPoint()
    {
        HOTween.To(Pot_Right, 0.5f, new TweenParms().Prop("eulerAngles", new Vector3(0f, 0f, 360f)).Ease(EaseType.Linear));
        // Only the right pot's last move calls DespawnAnt; the left pot uses the same timings, so
        // both land before the object is pooled.
        HOTween.To(Pot_Right, 0.5f, new TweenParms().Prop("localPosition", new Vector3(2.43f, -0.01f, 0f)).Ease(EaseType.Linear).OnComplete(DespawnAnt));
    }

    public void DespawnAnt()
    {
        gamePlay_DestroyBubble.isAnt = false;
        PathologicalGames.PoolManager.Pools["PoolManager"].Despawn(transform);
    }

    /// <summary>
    /// Counts one hit per call and ends the obstacle on the call after HP reaches zero. From 4,
    /// four calls bring it to 0, and the fifth resets it to 4 and starts AntObstacle_End.
    /// </summary>
    public void SetAnt_HP()
    {
        if(Ant_HP > 0)
        {
            Ant_HP--;
        }
        else
        {
            Ant_HP = 4;
            AntObstacle_End();
        }
    }

    public void AddAnt_HP()
    {
        Ant_HP = 4;
    }

    public override void DestroyImmidiate()
    {
        DestroyObstacle();
    }

    /// <summary>
    /// Plays the disappear sound and resets HP so a pooled reuse starts full, then runs the same
    /// end sequence as a final hit.
    /// </summary>
    public void DestroyObstacle()
    {
        AudioPlay_Manager.Ant_DisAppear();

        Ant_HP = 4;
        AntObstacle_End();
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
