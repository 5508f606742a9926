/*
 * Tracks the running score, slides a mask along a gauge, and awards up to three stars as the score
 * crosses thresholds read from the level data. Force_Start resets the score and calls
 * Managed_Start, which places the star icons along the gauge in proportion to the thresholds and
 * empties the gauge. Each AddScore updates the label and calls SetGauge, which tweens the mask and
 * may award at most one new star. An award chains a pooled particle, a flying star, a scale pulse
 * and a landing particle. Only when the pulse ends does StarOnOff_Real switch the lit icons to
 * match the score.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System;

public class GamePlay_ScoreManager : MonoBehaviour {

    /// <summary>
    /// Raw score. The label and the star checks read it directly, while the gauge receives it
    /// capped at score_C.
    /// </summary>
    public int Current_Score;

	// Use this for initialization
	void Start () {
	
	}

    #region ScoreGage
    //Score Gage
    public tk2dTextMesh Current_Score_txt_Port;

    /// <summary>
    /// Denominator for the gauge mask position. Managed_Start sets it from the third threshold, or
    /// to 3000 when that threshold is 0.
    /// </summary>
    float fullScore;
    public GameObject star_1_On_Port;
    public GameObject star_2_On_Port;
    public GameObject star_3_On_Port;

    public GameObject star_1_Off_Port;
    public GameObject star_2_Off_Port;
    public GameObject star_3_Off_Port;

    float maxGauge_Port = 223;
    float calcGauge_Port;
    public Transform Score_Guage_Mask_Port;
    public Transform Effect_Set;
    public Transform Gauge_Effect_Port;

    /// <summary>
    /// Thresholds for one, two and three stars. score_C also caps the gauge, and icon positions are
    /// scaled against it.
    /// </summary>
    public float score_A;
    public float score_B;
    public float score_C;

    /// <summary>
    /// Each flag is set once its star is awarded, so that star's effect plays only once. Cleaner
    /// and Managed_Start clear the flags.
    /// </summary>
    bool isStar_1_get;
    bool isStar_2_get;
    bool isStar_3_get;
    /// <summary>
    /// Counts the star effects started since Force_Start and picks slot 1, 2 or 3 for the flying
    /// star. The slot therefore follows the order of awards, not which threshold was passed.
    /// </summary>
    int Star_Effect_Count;

    #region Delegate

    /// <summary>
    /// Clears only the award flags and leaves Star_Effect_Count, the score and the icons unchanged.
    /// </summary>
    public void Cleaner()
    {
        isStar_1_get = false;
        isStar_2_get = false;
        isStar_3_get = false;
    }

    public void Managed_Start()
    {
        isStar_1_get = false;
        isStar_2_get = false;
        isStar_3_get = false;

        // Star points arrive as strings. If all three parse to 0, the defaults 1000, 2000 and 3000
        // are used.
        if (float.Parse(GamePlayDatas.JSONGameRootData.game.star_point_1) == 0 &&
            float.Parse(GamePlayDatas.JSONGameRootData.game.star_point_2) == 0 &&
            float.Parse(GamePlayDatas.JSONGameRootData.game.star_point_3) == 0)
        {
            SetStarPos(1000, 2000, 3000);
        }
        else
        {

            SetStarPos(float.Parse(GamePlayDatas.JSONGameRootData.game.star_point_1),
                       float.Parse(GamePlayDatas.JSONGameRootData.game.star_point_2),
                       float.Parse(GamePlayDatas.JSONGameRootData.game.star_point_3));
        }

        // The gauge's full score follows the third threshold alone and falls back to 3000 when it
        // is 0.
        if (float.Parse(GamePlayDatas.JSONGameRootData.game.star_point_3) == 0)
        {
            SetFullScore(3000);
        }
        else
        {
            SetFullScore(float.Parse(GamePlayDatas.JSONGameRootData.game.star_point_3));
        }


        // Icons are synced to the current score before the gauge is emptied. After Force_Start the
        // score is 0.
        StarOnOff_Real();        
        ResetGauge();
    }

    void SetStarPos(float _score_A, float _score_B, float _score_C)
    {
        score_A = _score_A;
        score_B = _score_B;
        score_C = _score_C;

        // Each icon sits at x = 2.23 * threshold / score_C, so 2.23 local units span the whole
        // gauge. Thresholds of 1000, 2000 and 3000 place the stars at 0.743, 1.487 and 2.23; y and
        // z are kept.
        star_1_On_Port.transform.localPosition = new Vector3(2.23f * score_A / score_C, star_1_On_Port.transform.localPosition.y, star_1_On_Port.transform.localPosition.z);
        star_1_Off_Port.transform.localPosition = new Vector3(2.23f * score_A / score_C, star_1_Off_Port.transform.localPosition.y, star_1_Off_Port.transform.localPosition.z);

        star_2_On_Port.transform.localPosition = new Vector3(2.23f * score_B / score_C, star_2_On_Port.transform.localPosition.y, star_2_On_Port.transform.localPosition.z);
        star_2_Off_Port.transform.localPosition = new Vector3(2.23f * score_B / score_C, star_2_Off_Port.transform.localPosition.y, star_2_Off_Port.transform.localPosition.z);

        star_3_On_Port.transform.localPosition = new Vector3(2.23f * score_C / score_C, star_3_On_Port.transform.localPosition.y, star_3_On_Port.transform.localPosition.z);
        star_3_Off_Port.transform.localPosition = new Vector3(2.23f * score_C / score_C, star_3_Off_Port.transform.localPosition.y, star_3_Off_Port.transform.localPosition.z);
    }

    void ResetGauge()
    {
        // Since 0 / fullScore is 0, the mask jumps to x = -0.3. SetGauge(0) then tweens it to the
        // same spot and runs the star check.
        Score_Guage_Mask_Port.transform.localPosition = new Vector3(0 / fullScore - 0.3f,
                                                                    Score_Guage_Mask_Port.transform.localPosition.y,
                                                                    Score_Guage_Mask_Port.transform.localPosition.z);
        SetGauge(0);
    }

    void SetFullScore(float _score)
    {
        fullScore = _score;
    }

    /// <summary>
    /// Tweens the mask's x linearly over 0.3 s to 2.23 * score / fullScore - 0.3, which is the icon
    /// scale shifted by -0.3. With fullScore 3000, a score of 1500 gives 0.815. Scores above
    /// fullScore are not clamped here; AddScore caps what it passes in.
    /// </summary>
    public void SetGauge(float _score)
    {
        calcGauge_Port = _score / fullScore;
        if (calcGauge_Port > 1)
        {
            calcGauge_Port = 1;
        }
        calcGauge_Port = calcGauge_Port * maxGauge_Port;

        HOTween.To(Score_Guage_Mask_Port.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3((2.23f * _score / fullScore - 0.3f),
                                                                                                                     Score_Guage_Mask_Port.transform.localPosition.y,
                                                                                                                     Score_Guage_Mask_Port.transform.localPosition.z))
                                                                                                   .Ease(EaseType.Linear));

        OnOffStar(_score);
    }

    void OnOffStar(float _score)
    {
		StarGetEffect();
    }

    void StarGetEffect()
    {
        // Checks from the highest threshold down and returns after one award, so a jump past
        // several thresholds awards one star per call. With thresholds 1000/2000/3000, a jump from
        // 0 to 2500 takes star 2 on this call, and the next AddScore takes star 1.
        if (!isStar_3_get && score_C <= Current_Score) { isStar_3_get = true; Star_Get_Effect(); AudioPlay_Manager.InGame_Play_Get_Star(); return; }
        if (!isStar_2_get && score_B <= Current_Score) { isStar_2_get = true; Star_Get_Effect(); AudioPlay_Manager.InGame_Play_Get_Star(); return; }
        if (!isStar_1_get && score_A <= Current_Score) { isStar_1_get = true; Star_Get_Effect(); AudioPlay_Manager.InGame_Play_Get_Star(); return; }        
    }

    public void Star_Get_Effect()
    {        
        Star_Effect_Count++;
        
        Transform Star_Obj = null;
        // Takes a particle from the pool named PoolManager and parents it under Effect_Set, so
        // that Force_Start can find and despawn it.
        Star_Obj = PoolManager.Pools["PoolManager"].Spawn("Eff_scorestar");
        Star_Obj.parent = Effect_Set;
        Star_Obj.transform.position = new Vector3(0, 0, -200f);
        StartCoroutine(Star_MoveTo_ScorePosition(Star_Obj));        
    }

    /// <summary>
    /// _starCount copies the counter before any wait, so a later award during the delays does not
    /// change this star's slot. Slots 1, 2 and 3 start at z -350, -340 and -330 and wait 0.2, 0.3
    /// and 0.5 s in total before the particle plays for 0.8 s.
    /// </summary>
    public IEnumerator Star_MoveTo_ScorePosition(Transform effect)
    {

        int _starCount = 0;

        if (Star_Effect_Count == 1)
        {
            _starCount = Star_Effect_Count;
            effect.position = new Vector3(0, 0, -350f);
        }
        else if (Star_Effect_Count == 2)
        {
            _starCount = Star_Effect_Count;
            effect.position = new Vector3(0, 0, -340f);
            yield return new WaitForSeconds(0.1f);
        }
        else if (Star_Effect_Count == 3)
        {
            _starCount = Star_Effect_Count;
            effect.position = new Vector3(0, 0, -330f);
            yield return new WaitForSeconds(0.3f);
        }
        yield return new WaitForSeconds(0.2f);

        // Waits until ResetItem has stopped and despawned the particle, then reuses the variable
        // for the flying star.
        yield return StartCoroutine(ResetItem(effect, 0.8f));

        effect = null;
        effect = PoolManager.Pools["PoolManager"].Spawn("Star_Obj");
        effect.parent = Effect_Set;
        if (_starCount == 1) { effect.position = new Vector3(0, 0, -350f); }
        else if (_starCount == 2) { effect.position = new Vector3(0, 0, -340f); }
        else if (_starCount == 3) { effect.position = new Vector3(0, 0, -330f); }
        effect.localScale = new Vector3(1, 1, 1);

        // The flight and pulse tweens are started only in the two portrait orientations.
        if (Screen.orientation == ScreenOrientation.Portrait ||
            Screen.orientation == ScreenOrientation.PortraitUpsideDown) //세로지 일 경우
        {
            if (_starCount == 1)
            {
                // Flies to the lit icon of the same slot in 0.4 s with z lowered by 10, then
                // passes the slot number to Star_ScorePosition_Effect.
                HOTween.To(effect, 0.4f, new TweenParms().Prop("position", new Vector3(star_1_On_Port.transform.position.x,
                                                                                       star_1_On_Port.transform.position.y,
                                                                                       (effect.position.z - 10f))).OnComplete(Star_ScorePosition_Effect, _starCount)
                                                                                       .Ease(EaseType.Linear));
            }
            else if (_starCount == 2)
            {
                HOTween.To(effect, 0.4f, new TweenParms().Prop("position", new Vector3(star_2_On_Port.transform.position.x,
                                                                                       star_2_On_Port.transform.position.y,
                                                                                       (effect.position.z - 10f))).OnComplete(Star_ScorePosition_Effect, _starCount)
                                                                                       .Ease(EaseType.Linear));
            }
            else if (_starCount == 3)
            {
                HOTween.To(effect, 0.4f, new TweenParms().Prop("position", new Vector3(star_3_On_Port.transform.position.x,
                                                                                       star_3_On_Port.transform.position.y,
                                                                                      (effect.position.z - 10f))).OnComplete(Star_ScorePosition_Effect, _starCount)
                                                                                       .Ease(EaseType.Linear));
            }
            // Runs alongside the flight. The star grows to double size in 0.2 s, Star_SetScale
            // then shrinks it to zero in another 0.2 s, and Star_Effect_End despawns it.
            HOTween.To(effect, 0.2f, new TweenParms().Prop("localScale", new Vector3(2f, 2f, 2f)).OnComplete(Star_SetScale, effect)
                                                                                                 .Ease(EaseType.Linear));

        }        
    }

    public void Star_SetScale(TweenEvent e)
    {
        // HOTween returns the OnComplete arguments as an object array, and element 0 is the star
        // Transform.
        object[] parms = (object[])e.parms;
        Transform temp_Star = parms[0] as Transform;

        HOTween.To(temp_Star, 0.2f, new TweenParms().Prop("localScale", new Vector3(0f, 0f, 0f)).OnComplete(Star_Effect_End, temp_Star)
                                                                                                 .Ease(EaseType.Linear));

    }

    public void Star_Effect_End(TweenEvent e)
    {
        object[] parms = (object[])e.parms;
        Transform temp_Star = parms[0] as Transform;

        PoolManager.Pools["PoolManager"].Despawn(temp_Star);
        temp_Star = null;

        // The lit icons switch only once the pulse has ended, so they change near the end of the
        // flight rather than when the score is added.
        StarOnOff_Real();        
    }

    /// <summary>
    /// Shows the lit icons up to the highest threshold reached and hides the rest. The Off objects
    /// are never touched here.
    /// </summary>
    public void StarOnOff_Real()
    {
        if (score_C <= Current_Score) //별3
        {
            star_1_On_Port.SetActive(true);
            star_2_On_Port.SetActive(true);
            star_3_On_Port.SetActive(true);
            return;
        }
        if (score_B <= Current_Score) //별2
        {
            star_1_On_Port.SetActive(true);
            star_2_On_Port.SetActive(true);
            star_3_On_Port.SetActive(false);
            return;
        }
        if (score_A <= Current_Score) //별1
        {
            star_1_On_Port.SetActive(true);
            star_2_On_Port.SetActive(false);
            star_3_On_Port.SetActive(false);
            return;
        }
        star_1_On_Port.SetActive(false);
        star_2_On_Port.SetActive(false);
        star_3_On_Port.SetActive(false);
    }

    public void Star_ScorePosition_Effect(TweenEvent e)
    {
        Transform Eff_Score_Obj = null;

        object[] parms = (object[])e.parms;
        int Star_Count = 0;
        // The slot arrives boxed, and converting it through ToString and int.Parse yields 1, 2 or
        // 3.
        Star_Count = int.Parse(parms[0].ToString());

        Eff_Score_Obj = PoolManager.Pools["PoolManager"].Spawn("Eff_scorestar_get");
        Eff_Score_Obj.parent = Effect_Set;

        if (Screen.orientation == ScreenOrientation.Portrait ||
            Screen.orientation == ScreenOrientation.PortraitUpsideDown) //세로지 일 경우
        {
            if (Star_Count == 1) { Eff_Score_Obj.transform.position = star_1_On_Port.transform.position; }
            else if (Star_Count == 2) { Eff_Score_Obj.transform.position = star_2_On_Port.transform.position; }
            else if (Star_Count == 3) { Eff_Score_Obj.transform.position = star_3_On_Port.transform.position; }
        }

        AudioPlay_Manager.InGame_Play_Get_Star_Get();

        // The landing particle is not awaited; ResetItem stops and despawns it after 0.8 s.
        StartCoroutine(ResetItem(Eff_Score_Obj, 0.8f));

    }

    /// <summary>
    /// Stops the ParticleSystem before returning the object to the pool, so every effect passed in
    /// must carry that component.
    /// </summary>
    IEnumerator ResetItem(Transform effect, float time)
    {
        yield return new WaitForSeconds(time);

        //파티클 중지
        effect.GetComponent<ParticleSystem>().Stop();
        PoolManager.Pools["PoolManager"].Despawn(effect);
        effect = null;

    }
    #endregion Delegate

    #region Public Delegates
    /// <summary>
    /// Stops running star effects, then resets in this order: the score and label, the effect counter, then the thresholds, icons
    /// and gauge. Last, it despawns any pooled effects still under Effect_Set, such as stars in
    /// flight.
    /// </summary>
    public void Force_Start()
    {                
        StopAllCoroutines();
        Current_Score = 0;
        // The format #,##0 groups thousands, so 12345 shows as 12,345.
        Current_Score_txt_Port.text = string.Format("{0}", Current_Score.ToString("#,##0"));        
        Star_Effect_Count = 0;
        Managed_Start();
        for (int i = Effect_Set.childCount - 1; i >= 0; i--)
        {
            HOTween.Kill(Effect_Set.GetChild(i));
            if (PoolManager.Pools["PoolManager"].IsSpawned(Effect_Set.GetChild(i)))
            {
                PoolManager.Pools["PoolManager"].Despawn(Effect_Set.GetChild(i));
            }
        }

    }

    /// <summary>
    /// The value passed to the gauge is capped at score_C. The mask therefore stops at 2.23 *
    /// score_C / fullScore - 0.3, which is 1.93 when both values come from the same threshold.
    /// </summary>
    public void AddScore(int _score)
    {
        Current_Score += _score;
        Current_Score_txt_Port.text = string.Format("{0}", Current_Score.ToString("#,##0"));        
        if (score_C > Current_Score)
        {
            SetGauge(Current_Score);
        }
        else if (score_C <= Current_Score)
        {
            SetGauge(score_C);
        }


    }

    /// <summary>
    /// Returns 0 to 3 from the highest threshold reached, using the same tests as StarOnOff_Real.
    /// The result does not depend on whether the star effect has played yet.
    /// </summary>
    public int GetStarCount()
    {
        int result =0;
        if (score_C <= Current_Score) //별3
        {
            result = 3;
        }
        else if (score_B <= Current_Score) //별2
        {
            result = 2;
        }
        else if (score_A <= Current_Score) //별1
        {
            result = 1;
        }
        return result;
    }
    #endregion Public Delegates
    #endregion ScoreGage
}
