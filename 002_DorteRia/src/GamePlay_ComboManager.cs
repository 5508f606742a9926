/*
 * Tracks the player's consecutive combo count and turns it into staged scene objects. Each
 * AddCombo call raises the count, shows a floating combo label, and at counts 2 through 7 grants
 * one tier of bonus objects or pot covers, recording the highest tier granted in
 * current_Combo_Mode. RemoveCombo undoes only the most recent tier per call, while Combo_Reset and
 * Force_Start clear every tier at once. Both removal paths stop fever music and reset
 * GamePlay_Fever, which AddCombo feeds with each new count. Cover variants come from the normal/P
 * flags on GamePlay_GameClearManager, so that reference must be set before the count reaches 4.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Core.Easing;

public class GamePlay_ComboManager : MonoBehaviour {

	public GamePlay_GameClearManager gamePlay_GameClearManager;
    public GamePlay_Fever gamePlay_Fever;
    
    /// <summary>
    /// Consecutive combo count. RemoveCombo sets it back to 0 only while a tier is held;
    /// Combo_Reset and Force_Start always zero it.
    /// </summary>
    public int current_Combo = 0;

    /// <summary>
    /// Covers for tier 4 (covers 1 and 5) and tier 7 (covers 2 and 4). The _P set below is used
    /// instead when the manager's matching Pot_N_normal flag is false.
    /// </summary>
    public Transform Pot_Cover_1;
    public Transform Pot_Cover_2;
    public Transform Pot_Cover_4;
    public Transform Pot_Cover_5;

    public Transform Pot_Cover_1_P;
    public Transform Pot_Cover_2_P;
    public Transform Pot_Cover_4_P;
    public Transform Pot_Cover_5_P;

    /// <summary>
    /// Shown when the matching cover is removed, then deactivated two seconds later by
    /// PotCoverDisAppear.
    /// </summary>
    public Transform Pot_Cover_1_disappear;
    public Transform Pot_Cover_2_disappear;
    public Transform Pot_Cover_4_disappear;
    public Transform Pot_Cover_5_disappear;

    public Transform Pot_Cover_1_P_disappear;
    public Transform Pot_Cover_2_P_disappear;
    public Transform Pot_Cover_4_P_disappear;
    public Transform Pot_Cover_5_P_disappear;

    /// <summary>
    /// Bonus objects for tier 2 (Bonus_1), tier 3 (Bonus_5), tier 5 (Bonus_2) and tier 6 (Bonus_4);
    /// each spawns a pooled Eff_Combo when it is shown.
    /// </summary>
    public Transform Bonus_1;
    public Transform Bonus_2;
    public Transform Bonus_4;
    public Transform Bonus_5;

    /// <summary>
    /// Spawned once in Start and kept for reuse; the rest of the code only toggles them active and
    /// never despawns them.
    /// </summary>
    public Transform Bonus_1_disappear;
    public Transform Bonus_2_disappear;
    public Transform Bonus_4_disappear;
    public Transform Bonus_5_disappear;
    
    /// <summary>
    /// Highest tier granted, from 0 to 7. AddCombo grants a tier only when the new count exceeds
    /// it, and RemoveCombo lowers it by one per call, so it can stay above current_Combo after a
    /// break.
    /// </summary>
    public int current_Combo_Mode = 0;

    /// <summary>
    /// One shared label object, moved and re-shown on each hit by CoStartComboEffect.
    /// </summary>
    public Transform Combo_Eff;
    public Transform Combo_Eff_Txt;


    public Tweener combotweenScale;
    public Tweener combotweenAlpha;

    /// <summary>
    /// Generation counter, so that only the newest CoStartComboEffect hides the shared label.
    /// </summary>
    private int comboEffectId = 0;

    void Start()
    {
        //미리 이펙트 만들어 두기

        Bonus_1_disappear = PathologicalGames.PoolManager.Pools["PoolManagerForEvent"].Spawn("Eff_acorn_disappear", Bonus_1.parent);
        // Copies the bonus's local position under the same parent so the effect plays where the
        // bonus sits; it stays hidden until a removal turns it on.
        Bonus_1_disappear.localPosition = Bonus_1.localPosition;
        Bonus_1_disappear.gameObject.SetActive(false);

        Bonus_2_disappear = PathologicalGames.PoolManager.Pools["PoolManagerForEvent"].Spawn("Eff_acorn_disappear", Bonus_2.parent);
        Bonus_2_disappear.localPosition = Bonus_2.localPosition;
        Bonus_2_disappear.gameObject.SetActive(false);

        Bonus_4_disappear = PathologicalGames.PoolManager.Pools["PoolManagerForEvent"].Spawn("Eff_acorn_disappear", Bonus_4.parent);
        Bonus_4_disappear.localPosition = Bonus_4.localPosition;
        Bonus_4_disappear.gameObject.SetActive(false);

        Bonus_5_disappear = PathologicalGames.PoolManager.Pools["PoolManagerForEvent"].Spawn("Eff_acorn_disappear", Bonus_5.parent);
        Bonus_5_disappear.localPosition = Bonus_5.localPosition;
        Bonus_5_disappear.gameObject.SetActive(false);
    }

    /// <summary>
    /// Restores the starting state without playing any disappear effects or sounds. It also
    /// resolves the clear manager by scene object name when the manager is unset.
    /// </summary>
    public void Force_Start()
    {
        // The tier branches in AddCombo and both removal methods read the manager's pot flags and
        // shoot manager, so it has to be resolved before they run.
        if (gamePlay_GameClearManager == null)
        {
            gamePlay_GameClearManager = GameObject.Find("GamePlay_GameClearManager").GetComponent<GamePlay_GameClearManager>();
        }

        Open_Pot();

        // Counters are zeroed after every object is hidden, so the next AddCombo starts again from
        // tier 1.
        current_Combo = 0;
        current_Combo_Mode = 0;

        gamePlay_Fever.Init_Fever_Anim();
        gamePlay_Fever.Init_Fever_Effect();
    }

    public int GetCombo()
    {
        return current_Combo;
    }

    /// <summary>
    /// Raises the count and grants at most one tier per call. The else-if chain tests the highest
    /// threshold first, so only the branch for the new count runs. Example: counts 1 to 7 in a row
    /// set the mode to 1, 2, …, 7, and show Bonus_1, Bonus_5, covers 1 and 5, Bonus_2, Bonus_4,
    /// then covers 2 and 4.
    /// </summary>
    public void AddCombo(Transform _bubble)
    {
        
        current_Combo++;
        // The label appears from the second consecutive hit; a count of 1 shows none.
        if (current_Combo >= 2)
        {
            //combo Effect
            StartCoroutine(CoStartComboEffect(_bubble));
        }
        // Counts of 8 and above also land here, but the active cover 2 check keeps the tier from
        // being granted again.
        if (current_Combo >= 7)
        {
            //팟이 열었었는지 확인 
            if (current_Combo_Mode < current_Combo && Pot_Cover_2.gameObject.activeSelf == false && Pot_Cover_2_P.gameObject.activeSelf == false)
            {
                // The mode is set to the tier and not to the count, so at count 9 it stays 7.
                current_Combo_Mode = 7;

                // Each pot uses its normal or _P cover according to the manager's flag; the close
                // sound is played with cover 2 but not with cover 4.
                if (gamePlay_GameClearManager.Pot_2_normal == true)
                {
                    AudioPlay_Manager.InGame_Play_Pot_Close();
                    Pot_Cover_2.gameObject.SetActive(true);
                }
                else
                {
                    AudioPlay_Manager.InGame_Play_Pot_Close();
                    Pot_Cover_2_P.gameObject.SetActive(true);
                }
                if (gamePlay_GameClearManager.Pot_4_normal == true)
                {
                    Pot_Cover_4.gameObject.SetActive(true);
                }
                else
                {
                    Pot_Cover_4_P.gameObject.SetActive(true);
                }
            }
        }
        else if (current_Combo >= 6)
        {
            // The mode < count test blocks re-granting after RemoveCombo. If a break drops the
            // mode from 7 to 6, counts 1 to 6 grant nothing, and count 7 closes covers 2 and 4
            // again.
            if (current_Combo_Mode < current_Combo && Bonus_4.gameObject.activeSelf == false)
            {
                current_Combo_Mode = 6;
                Bonus_4.gameObject.SetActive(true);
                // Taken from the "PoolManager" pool and placed at the bonus, offset by -10 on z;
                // Despawn_BonusEffect returns it to the pool after two seconds.
                Transform efffect = PathologicalGames.PoolManager.Pools["PoolManager"].Spawn("Eff_Combo");
                efffect.position = new Vector3(Bonus_4.transform.position.x, Bonus_4.transform.position.y, Bonus_4.transform.position.z - 10);
                StartCoroutine(Despawn_BonusEffect(efffect));
                AudioPlay_Manager.InGame_Play_Make_acorn();
                AudioPlay_Manager.InGame_Play_Bubble_Combo_1();
            }
        }
        else if (current_Combo >= 5)
        {
            if (current_Combo_Mode < current_Combo && Bonus_2.gameObject.activeSelf == false)
            {
                current_Combo_Mode = 5;

                Bonus_2.gameObject.SetActive(true);
                Transform efffect = PathologicalGames.PoolManager.Pools["PoolManager"].Spawn("Eff_Combo");
                efffect.position = new Vector3(Bonus_2.transform.position.x, Bonus_2.transform.position.y, Bonus_2.transform.position.z - 10);
                StartCoroutine(Despawn_BonusEffect(efffect));
                AudioPlay_Manager.InGame_Play_Make_acorn();
                AudioPlay_Manager.InGame_Play_Bubble_Combo_1();
            }
        }
        else if (current_Combo >= 4)
        {
            if (current_Combo_Mode < current_Combo && Pot_Cover_1.gameObject.activeSelf == false)
            {
                //이펙트 중복시 이펙트 무시
                current_Combo_Mode = 4;


                // Removal later checks these same flags, so the variant hidden there is the one
                // shown here if the flags have not changed in between.
                if (gamePlay_GameClearManager.Pot_1_normal == true)
                {
                    Pot_Cover_1.gameObject.SetActive(true);
                    AudioPlay_Manager.InGame_Play_Pot_Close();
                }
                else
                {
                    Pot_Cover_1_P.gameObject.SetActive(true);
                    AudioPlay_Manager.InGame_Play_Pot_Close();
                }
                if (gamePlay_GameClearManager.Pot_5_normal == true)
                {
                    Pot_Cover_5.gameObject.SetActive(true);
                }
                else
                {
                    Pot_Cover_5_P.gameObject.SetActive(true);
                }
            }
        }
        else if (current_Combo >= 3)
        {
            if (current_Combo_Mode < current_Combo && Bonus_5.gameObject.activeSelf == false)
            {
                current_Combo_Mode = 3;

                Bonus_5.gameObject.SetActive(true);
                Transform efffect = PathologicalGames.PoolManager.Pools["PoolManager"].Spawn("Eff_Combo");
                efffect.position = new Vector3(Bonus_5.transform.position.x, Bonus_5.transform.position.y, Bonus_5.transform.position.z - 10);

                StartCoroutine(Despawn_BonusEffect(efffect));
                AudioPlay_Manager.InGame_Play_Make_acorn();
            }
        }
        else if (current_Combo >= 2)
        {
            if (current_Combo_Mode < current_Combo && Bonus_1.gameObject.activeSelf == false)
            {
                current_Combo_Mode = 2;
                Bonus_1.gameObject.SetActive(true);
                Transform efffect = PathologicalGames.PoolManager.Pools["PoolManager"].Spawn("Eff_Combo");
                efffect.position = new Vector3(Bonus_1.transform.position.x, Bonus_1.transform.position.y, Bonus_1.transform.position.z - 10);
                StartCoroutine(Despawn_BonusEffect(efffect));
                AudioPlay_Manager.InGame_Play_Make_acorn();
            }
        }
        else if (current_Combo >= 1)
        {
            // Count 1 only records mode 1 and shows nothing. Without it, a single hit followed by
            // RemoveCombo would hit the mode 0 early return and keep the count.
            if (current_Combo_Mode < current_Combo)
            { 
                current_Combo_Mode = 1;
            }

        }

        // Called on every hit, after any tier is granted, with the raw count.
        gamePlay_Fever.SetCombo_FeverEffect(current_Combo);
    }

    /// <summary>
    /// Handles a broken combo. It stops fever music, zeroes the count and steps the mode down by
    /// one, undoing only the latest tier with its disappear effect. Example: mode 5 becomes 4 and
    /// only Bonus_2 is hidden, while Bonus_1, Bonus_5 and covers 1 and 5 stay.
    /// </summary>
    public void RemoveCombo()
    {
        Debug.Log("RemoveCombo!!!!!!!!!!!!!!!!!!!!");
        // Fever track 1 gives way to the in-game BGM, which is started only if it is not already
        // playing.
        if (AudioController.IsPlaying("bg2_BGM_Fever_1") == true)
        {
            AudioPlay_Manager.InGame_Fever1_BGM_Stop();
            AudioPlay_Manager.InGame_Fever1_Eff_BGM_Stop();

            if (AudioController.IsPlaying("bg2_InGame_BGM") == false)
            {
                AudioPlay_Manager.InGame_BGM_Play();
            }
        }
        if (AudioController.IsPlaying("bg2_BGM_Fever_2") == true)
        {
            AudioPlay_Manager.InGame_Fever2_BGM_Stop();
            AudioPlay_Manager.InGame_Fever2_Eff_BGM_Stop();

            AudioPlay_Manager.InGame_BGM_Play();
            if (AudioController.IsPlaying("bg2_InGame_BGM") == false)
            {
                AudioPlay_Manager.InGame_BGM_Play();
            }
        }
        // With mode 0 the music is still handled, but the count is kept and the fever reset and
        // effects below are skipped.
        if (current_Combo_Mode > 0)
        {
            current_Combo = 0;
            if(gamePlay_GameClearManager.gamePlay_ShootManager.isBuggleFriend == true)
            {
                gamePlay_GameClearManager.gamePlay_ShootManager.Before_FriendCombo = 0;
            }
            
            // After this, the mode names the tier below the one being removed, so the branches
            // below test the new value. Mode 1 removes tier 2 (Bonus_1) and mode 6 removes tier 7
            // (covers 2 and 4); mode 0 means tier 1, which has nothing to hide.
            current_Combo_Mode--;
        }
        else
        {
            return;
        }

        //combo_current에 따라 이펙트 처리
        gamePlay_Fever.Init_Fever_Anim();
        gamePlay_Fever.Init_Fever_Effect();

        // combo 처리만
        if (current_Combo_Mode == 0)
        {
            
        }
        else if (current_Combo_Mode == 1)
        {
            // Each bonus is hidden and its pre-spawned disappear effect is shown in its place,
            // then deactivated after two seconds.
            Bonus_1.gameObject.SetActive(false);
            Bonus_1_disappear.gameObject.SetActive(true);
            StartCoroutine(Despawn_BonusDisappearEffect(Bonus_1_disappear));
        }
        else if (current_Combo_Mode == 2)
        {
            Bonus_5.gameObject.SetActive(false);
            Bonus_5_disappear.gameObject.SetActive(true);
            StartCoroutine(Despawn_BonusDisappearEffect(Bonus_5_disappear));
        }
        else if (current_Combo_Mode == 3)
        {
            // Removing tier 4 opens pots 1 and 5, each through whichever cover variant the
            // manager's flag selects.
            if (gamePlay_GameClearManager.Pot_1_normal == true)
            {
                Pot_Cover_1.gameObject.SetActive(false);
                Pot_Cover_1_disappear.gameObject.SetActive(true);
                StartCoroutine(PotCoverDisAppear(Pot_Cover_1_disappear.gameObject));
            }
            else
            {

                Pot_Cover_1_P.gameObject.SetActive(false);
                Pot_Cover_1_P_disappear.gameObject.SetActive(true);
                StartCoroutine(PotCoverDisAppear(Pot_Cover_1_P_disappear.gameObject));
            }

            if (gamePlay_GameClearManager.Pot_5_normal == true)
            {
                Pot_Cover_5.gameObject.SetActive(false);
                Pot_Cover_5_disappear.gameObject.SetActive(true);
                StartCoroutine(PotCoverDisAppear(Pot_Cover_5_disappear.gameObject));
            }
            else
            {

                Pot_Cover_5_P.gameObject.SetActive(false);
                Pot_Cover_5_P_disappear.gameObject.SetActive(true);
                StartCoroutine(PotCoverDisAppear(Pot_Cover_5_P_disappear.gameObject));
            }
            // A single open sound covers both pots.
            AudioPlay_Manager.InGame_Play_Pot_Open();
        }
        else if (current_Combo_Mode == 4)
        {
            Bonus_2.gameObject.SetActive(false);
            Bonus_2_disappear.gameObject.SetActive(true);
            StartCoroutine(Despawn_BonusDisappearEffect(Bonus_2_disappear));
        }
        else if (current_Combo_Mode == 5)
        {
            Bonus_4.gameObject.SetActive(false);
            Bonus_4_disappear.gameObject.SetActive(true);
            StartCoroutine(Despawn_BonusDisappearEffect(Bonus_4_disappear));
        }
        else if (current_Combo_Mode == 6)
        {
            if (gamePlay_GameClearManager.Pot_2_normal == true)
            {
                Pot_Cover_2.gameObject.SetActive(false);
                Pot_Cover_2_disappear.gameObject.SetActive(true);
                StartCoroutine(PotCoverDisAppear(Pot_Cover_2_disappear.gameObject));
            }
            else
            {

                Pot_Cover_2_P.gameObject.SetActive(false);
                Pot_Cover_2_P_disappear.gameObject.SetActive(true);
                StartCoroutine(PotCoverDisAppear(Pot_Cover_2_P_disappear.gameObject));
            }

            if (gamePlay_GameClearManager.Pot_4_normal == true)
            {
                Pot_Cover_4.gameObject.SetActive(false);
                Pot_Cover_4_disappear.gameObject.SetActive(true);
                StartCoroutine(PotCoverDisAppear(Pot_Cover_4_disappear.gameObject));
            }
            else
            {

                Pot_Cover_4_P.gameObject.SetActive(false);
                Pot_Cover_4_P_disappear.gameObject.SetActive(true);
                StartCoroutine(PotCoverDisAppear(Pot_Cover_4_P_disappear.gameObject));
            }
            // Same pattern for tier 7, opening pots 2 and 4.
            AudioPlay_Manager.InGame_Play_Pot_Open();
        }
    }

    /// <summary>
    /// Hides a cover's disappear effect after two seconds. The object is only deactivated, so the
    /// same effect can be shown again later.
    /// </summary>
    IEnumerator PotCoverDisAppear(GameObject pot)
    {
        yield return new WaitForSeconds(2.0f);
        pot.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the shared combo label at the hit bubble for two seconds.
    /// </summary>
    IEnumerator CoStartComboEffect(Transform combo)
    {
        int effectId = ++comboEffectId;
        
        // Turning it off, waiting a frame and turning it on re-activates the object even when an
        // earlier label is still showing. This makes its components go through disable and enable
        // again.
        Combo_Eff.gameObject.SetActive(false);
        yield return new WaitForEndOfFrame();
        Combo_Eff.gameObject.SetActive(true);
        // The text reads current_Combo after the frame wait, so it shows the count at that moment.
        Combo_Eff_Txt.GetComponent<tk2dTextMesh>().text = string.Format("{0} Combo", current_Combo);
        // Only x and y follow the bubble; z is fixed at -315.
        Combo_Eff.position = new Vector3(combo.position.x, combo.position.y,-315f);
        yield return new WaitForSeconds(2.0f);
        // Example: hits at 0s and 1s get ids 1 and 2. At 2s the first coroutine sees id 2 and
        // leaves the label visible, and the second hides it at 3s.
        if (effectId == comboEffectId)
            Combo_Eff.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns a spawned Eff_Combo to the "PoolManager" pool after two seconds, so the effect must
    /// have come from that pool.
    /// </summary>
    public IEnumerator Despawn_BonusEffect(Transform effect)
    {
        yield return new WaitForSeconds(2.0f);
        PathologicalGames.PoolManager.Pools["PoolManager"].Despawn(effect);
    }

    /// <summary>
    /// Unlike Despawn_BonusEffect, this only deactivates the effect, because the disappear effects
    /// are spawned once in Start and reused.
    /// </summary>
    public IEnumerator Despawn_BonusDisappearEffect(Transform effect)
    {
        yield return new WaitForSeconds(2.0f);
        effect.gameObject.SetActive(false);
    }

    /// <summary>
    /// Clears the whole combo at once. It uses the same fever music handling as RemoveCombo, shows
    /// a disappear effect for every tier up to the held mode, hides every cover and bonus, and
    /// zeroes both counters. Example: mode 5 shows effects for Bonus_2, Bonus_1, Bonus_5 and covers
    /// 1 and 5.
    /// </summary>
    public void Combo_Reset()
    {
        Debug.Log("Combo Reset!!!!!!!!!!!!!!!!!!!!");
        if (AudioController.IsPlaying("bg2_BGM_Fever_1") == true)
        {
            AudioPlay_Manager.InGame_Fever1_BGM_Stop();
            AudioPlay_Manager.InGame_Fever1_Eff_BGM_Stop();

            if (AudioController.IsPlaying("bg2_InGame_BGM") == false)
            {
                AudioPlay_Manager.InGame_BGM_Play();
            }
        }
        if (AudioController.IsPlaying("bg2_BGM_Fever_2") == true)
        {
            AudioPlay_Manager.InGame_Fever2_BGM_Stop();
            AudioPlay_Manager.InGame_Fever2_Eff_BGM_Stop();

            AudioPlay_Manager.InGame_BGM_Play();
            if (AudioController.IsPlaying("bg2_InGame_BGM") == false)
            {
                AudioPlay_Manager.InGame_BGM_Play();
            }
        }
        gamePlay_Fever.Init_Fever_Anim();
        gamePlay_Fever.Init_Fever_Effect();
        // The thresholds are cumulative, unlike RemoveCombo's single step, because every tier at
        // or below the mode is still showing.
        if (current_Combo_Mode >= 7)
        {
            if (gamePlay_GameClearManager.Pot_2_normal == true)
            {
                Pot_Cover_2.gameObject.SetActive(false);
                Pot_Cover_2_disappear.gameObject.SetActive(true);
                StartCoroutine(PotCoverDisAppear(Pot_Cover_2_disappear.gameObject));
            }
            else
            {

                Pot_Cover_2_P.gameObject.SetActive(false);
                Pot_Cover_2_P_disappear.gameObject.SetActive(true);
                StartCoroutine(PotCoverDisAppear(Pot_Cover_2_P_disappear.gameObject));
            }

            if (gamePlay_GameClearManager.Pot_4_normal == true)
            {
                Pot_Cover_4.gameObject.SetActive(false);
                Pot_Cover_4_disappear.gameObject.SetActive(true);
                StartCoroutine(PotCoverDisAppear(Pot_Cover_4_disappear.gameObject));
            }
            else
            {

                Pot_Cover_4_P.gameObject.SetActive(false);
                Pot_Cover_4_P_disappear.gameObject.SetActive(true);
                StartCoroutine(PotCoverDisAppear(Pot_Cover_4_P_disappear.gameObject));
            }
            AudioPlay_Manager.InGame_Play_Pot_Open();
        }
        if (current_Combo_Mode >= 6)
        {
            Bonus_4.gameObject.SetActive(false);
            Bonus_4_disappear.gameObject.SetActive(true);
            StartCoroutine(Despawn_BonusDisappearEffect(Bonus_4_disappear));

        }

        if (current_Combo_Mode >= 5)
        {
            Bonus_2.gameObject.SetActive(false);
            Bonus_2_disappear.gameObject.SetActive(true);
            StartCoroutine(Despawn_BonusDisappearEffect(Bonus_2_disappear));
        }

        // Tiers 2 and 3 (Bonus_1 and Bonus_5) are handled here for any mode of 4 or more; the
        // checks further down cover modes 2 and 3 alone.
        if (current_Combo_Mode >= 4)
        {
            Bonus_1.gameObject.SetActive(false);
            Bonus_1_disappear.gameObject.SetActive(true);
            StartCoroutine(Despawn_BonusDisappearEffect(Bonus_1_disappear));
            Bonus_5.gameObject.SetActive(false);
            Bonus_5_disappear.gameObject.SetActive(true);
            StartCoroutine(Despawn_BonusDisappearEffect(Bonus_5_disappear));
        }
        if (current_Combo_Mode >= 4)
        {
            if (gamePlay_GameClearManager.Pot_1_normal == true)
            {
                Pot_Cover_1.gameObject.SetActive(false);
                Pot_Cover_1_disappear.gameObject.SetActive(true);
                StartCoroutine(PotCoverDisAppear(Pot_Cover_1_disappear.gameObject));
            }
            else
            {

                Pot_Cover_1_P.gameObject.SetActive(false);
                Pot_Cover_1_P_disappear.gameObject.SetActive(true);
                StartCoroutine(PotCoverDisAppear(Pot_Cover_1_P_disappear.gameObject));
            }

            if (gamePlay_GameClearManager.Pot_5_normal == true)
            {
                Pot_Cover_5.gameObject.SetActive(false);
                Pot_Cover_5_disappear.gameObject.SetActive(true);
                StartCoroutine(PotCoverDisAppear(Pot_Cover_5_disappear.gameObject));
            }
            else
            {

                Pot_Cover_5_P.gameObject.SetActive(false);
                Pot_Cover_5_P_disappear.gameObject.SetActive(true);
                StartCoroutine(PotCoverDisAppear(Pot_Cover_5_P_disappear.gameObject));
            }
            AudioPlay_Manager.InGame_Play_Pot_Open();
        }
        // The upper bound prevents a second Bonus_1 effect when the block for mode 4 or more has
        // already shown one.
        if (current_Combo_Mode >= 2 && current_Combo_Mode < 4)
        {
            Bonus_1.gameObject.SetActive(false);
            Bonus_1_disappear.gameObject.SetActive(true);
            StartCoroutine(Despawn_BonusDisappearEffect(Bonus_1_disappear));
        }

        // Mode 3 is the only value that holds Bonus_5 and is not already handled by the block for
        // mode 4 or more.
        if (current_Combo_Mode == 3)
        {
            Bonus_5.gameObject.SetActive(false);
            Bonus_5_disappear.gameObject.SetActive(true);
            StartCoroutine(Despawn_BonusDisappearEffect(Bonus_5_disappear));
        }
        // The open sound and the hides below run for every mode, including 0 and 1, so nothing
        // stays visible after a reset even when no effects are shown.
        AudioPlay_Manager.InGame_Play_Pot_Open();
        Pot_Cover_1.gameObject.SetActive(false);
        Pot_Cover_2.gameObject.SetActive(false);
        Pot_Cover_4.gameObject.SetActive(false);
        Pot_Cover_5.gameObject.SetActive(false);
        Pot_Cover_1_P.gameObject.SetActive(false);
        Pot_Cover_2_P.gameObject.SetActive(false);
        Pot_Cover_4_P.gameObject.SetActive(false);
        Pot_Cover_5_P.gameObject.SetActive(false);
        Bonus_1.gameObject.SetActive(false);
        Bonus_2.gameObject.SetActive(false);
        Bonus_4.gameObject.SetActive(false);
        Bonus_5.gameObject.SetActive(false);

        // Unlike RemoveCombo, the counters are zeroed whatever the mode.
        current_Combo = 0;
        if (gamePlay_GameClearManager.gamePlay_ShootManager.isBuggleFriend == true)
        {
            gamePlay_GameClearManager.gamePlay_ShootManager.Before_FriendCombo = 0;
        }
        current_Combo_Mode = 0;
    }

    /// <summary>
    /// Hides every cover and bonus at once, with no disappear effects or sound. It leaves the
    /// counters unchanged, so callers reset them themselves, as Force_Start does.
    /// </summary>
    public void Open_Pot()
    {
        Pot_Cover_1.gameObject.SetActive(false);
        Pot_Cover_2.gameObject.SetActive(false);
        Pot_Cover_4.gameObject.SetActive(false);
        Pot_Cover_5.gameObject.SetActive(false);
        Pot_Cover_1_P.gameObject.SetActive(false);
        Pot_Cover_2_P.gameObject.SetActive(false);
        Pot_Cover_4_P.gameObject.SetActive(false);
        Pot_Cover_5_P.gameObject.SetActive(false);
        Bonus_1.gameObject.SetActive(false);
        Bonus_2.gameObject.SetActive(false);
        Bonus_4.gameObject.SetActive(false);
        Bonus_5.gameObject.SetActive(false);
    }
}
