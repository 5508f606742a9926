/*
 * Drives the queen character display during a level. Exactly one of four animation objects is
 * shown at a time. A five-segment gauge lights its first N segments, with a glow only on the
 * topmost lit one. An icon sprite follows the boss attack mode read from
 * GamePlay_GameClearManager. Force_Start must run first, because it resolves that manager, which
 * SetAttackMode reads, and resets the animation to Default and the gauge to zero. An Attack
 * animation plays a sound and starts a coroutine that hides it after about a second and normally
 * switches back to Default.
 */
using UnityEngine;
using System.Collections;
using ZPLocalizer;
public class QueenAnimation_Manager : MonoBehaviour {

    /// <summary>
    /// SetAnimation deactivates all four of these before activating one, so at most one is active
    /// after each call.
    /// </summary>
    public GameObject Anim_Default;
    public GameObject Anim_Success;
    public GameObject Anim_Fail;
    public GameObject Anim_Attack;

    /// <summary>
    /// Segments filled in order by SetGauge: a count of N activates Gauge_1 through Gauge_N and
    /// deactivates the rest.
    /// </summary>
    public GameObject Gauge_1;
    public GameObject Gauge_2;
    public GameObject Gauge_3;
    public GameObject Gauge_4;
    public GameObject Gauge_5;

    /// <summary>
    /// Glow effects paired with the segments; SetGauge turns on only the one at index N, never
    /// several together.
    /// </summary>
    public GameObject Aurora_1;
    public GameObject Aurora_2;
    public GameObject Aurora_3;
    public GameObject Aurora_4;
    public GameObject Aurora_5;

    /// <summary>
    /// Last value passed to SetGauge; only 0 through 5 change the display, and any other value is
    /// stored but leaves every segment and glow as it was.
    /// </summary>
    public int GaugeCount;
    /// <summary>
    /// Copy of BossAttack_Mode taken on each SetAttackMode call, so later changes on the manager
    /// are not seen until it is called again.
    /// </summary>
    public int AttackMode;

    /// <summary>
    /// Set by SetAnimation and ReturnDefaultAnimation to the type whose object they last activated.
    /// </summary>
    public Queen.Queen_AnimType CurrentQueenAnimType;

    public GamePlay_GameClearManager gamePlay_GameClearManager;
    public tk2dSprite Attack_Mode_Img;

	void Start () {


	}

    public void Force_Start()
    {
        // GameObject.Find returns only active objects, so unless the field is assigned in the
        // Inspector the manager must be active in the scene; SetAttackMode dereferences it a few
        // lines below.
        if (gamePlay_GameClearManager == null) gamePlay_GameClearManager = GameObject.Find("GamePlay_GameClearManager").GetComponent<GamePlay_GameClearManager>();

        CurrentQueenAnimType = Queen.Queen_AnimType.Default;
        SetAnimation(CurrentQueenAnimType);
        GaugeCount = 0;
        SetAttackMode();
        SetGauge(GaugeCount);
    }

    public void SetAttackMode()
    {
        // The renderer is enabled first so modes 1 to 19 show their sprite even after an earlier
        // call hid it; mode 0 turns it back off, and any other value keeps it visible with
        // whatever sprite it already had.
        Attack_Mode_Img.GetComponent<MeshRenderer>().enabled = true;
   
        AttackMode = gamePlay_GameClearManager.BossAttack_Mode;

        if (AttackMode == 0)
        {
            Attack_Mode_Img.GetComponent<MeshRenderer>().enabled = false;
        }
        else if (AttackMode == 1)
        {
            Attack_Mode_Img.SetSprite("Bubble_character_01_Fly");
        }
        else if (AttackMode == 2)
        {
            Attack_Mode_Img.SetSprite("Bubble_character_02_RhinoBeetle");
        }
        else if (AttackMode == 3)
        {
            Attack_Mode_Img.SetSprite("Bubble_character_03_Ant");
        }
        else if (AttackMode == 4)
        {
            Attack_Mode_Img.SetSprite("Bubble_character_04_Scolpion");
        }
        else if (AttackMode == 5)
        {
            Attack_Mode_Img.SetSprite("Bubble_character_05_Ceterpillar");
        }
        else if (AttackMode == 6)
        {
            Attack_Mode_Img.SetSprite("Bubble_character_06_FlyBug");
        }
        else if (AttackMode == 7)
        {
            Attack_Mode_Img.SetSprite("Bubble_character_07_Spider");
        }
        else if (AttackMode == 8)
        {
            Attack_Mode_Img.SetSprite("Bubble_character_08_LadyBug");
        }
        else if (AttackMode == 9)
        {
            Attack_Mode_Img.SetSprite("Bubble_character_09_Cicada");
        }
        else if (AttackMode == 10)
        {
            Attack_Mode_Img.SetSprite("Bubble_character_10_ButterFly");
        }
        else if (AttackMode == 11)
        {
            Attack_Mode_Img.SetSprite("Bubble_character_11_Mosquito");
        }
        else if (AttackMode == 12)
        {
            Attack_Mode_Img.SetSprite("Bubble_character_12_FireFly");
        }
        else if (AttackMode == 13)
        {
            Attack_Mode_Img.SetSprite("Bubble_character_13_StinkBug");
        }
        else if (AttackMode == 14)
        {
            Attack_Mode_Img.SetSprite("Bubble_character_14_Moth");
        }
        else if (AttackMode == 15)
        {
            Attack_Mode_Img.SetSprite("Bubble_character_15_DungBeetle");
        }
        else if (AttackMode == 16)
        {
            Attack_Mode_Img.SetSprite("Bubble_character_16_Mite");
        }
        else if (AttackMode == 17)
        {
            Attack_Mode_Img.SetSprite("Bubble_character_17_Stickbug");
        }
        else if (AttackMode == 18)
        {
            Attack_Mode_Img.SetSprite("Bubble_character_18_Dragonfly");
        }
        else if (AttackMode == 19)
        {
            Attack_Mode_Img.SetSprite("Bubble_character_18_Dragonfly");
        }

    }

    /// <summary>
    /// Overwrites GaugeCount before branching, so callers can rely on the field matching the last
    /// requested count.
    /// </summary>
    public void SetGauge(int count)
    {
        GaugeCount = count;

        // Example: count 3 leaves Gauge_1 to Gauge_3 on and Gauge_4 and Gauge_5 off, with only
        // Aurora_3 lit to mark the top filled segment.
        if (GaugeCount == 0)
        {
            Gauge_1.SetActive(false);
            Gauge_2.SetActive(false);
            Gauge_3.SetActive(false);
            Gauge_4.SetActive(false);
            Gauge_5.SetActive(false);

            Aurora_1.SetActive(false);
            Aurora_2.SetActive(false);
            Aurora_3.SetActive(false);
            Aurora_4.SetActive(false);
            Aurora_5.SetActive(false);
        }
        else if (GaugeCount == 1)
        {
            Gauge_1.SetActive(true);
            Gauge_2.SetActive(false);
            Gauge_3.SetActive(false);
            Gauge_4.SetActive(false);
            Gauge_5.SetActive(false);

            Aurora_1.SetActive(true);
            Aurora_2.SetActive(false);
            Aurora_3.SetActive(false);
            Aurora_4.SetActive(false);
            Aurora_5.SetActive(false);
        }
        else if (GaugeCount == 2)
        {
            Gauge_1.SetActive(true);
            Gauge_2.SetActive(true);
            Gauge_3.SetActive(false);
            Gauge_4.SetActive(false);
            Gauge_5.SetActive(false);

            Aurora_1.SetActive(false);
            Aurora_2.SetActive(true);
            Aurora_3.SetActive(false);
            Aurora_4.SetActive(false);
            Aurora_5.SetActive(false);
        }
        else if (GaugeCount == 3)
        {
            Gauge_1.SetActive(true);
            Gauge_2.SetActive(true);
            Gauge_3.SetActive(true);
            Gauge_4.SetActive(false);
            Gauge_5.SetActive(false);

            Aurora_1.SetActive(false);
            Aurora_2.SetActive(false);
            Aurora_3.SetActive(true);
            Aurora_4.SetActive(false);
            Aurora_5.SetActive(false);
        }
        else if (GaugeCount == 4)
        {
            Gauge_1.SetActive(true);
            Gauge_2.SetActive(true);
            Gauge_3.SetActive(true);
            Gauge_4.SetActive(true);
            Gauge_5.SetActive(false);

            Aurora_1.SetActive(false);
            Aurora_2.SetActive(false);
            Aurora_3.SetActive(false);
            Aurora_4.SetActive(true);
            Aurora_5.SetActive(false);
        }
        else if (GaugeCount == 5)
        {
            Gauge_1.SetActive(true);
            Gauge_2.SetActive(true);
            Gauge_3.SetActive(true);
            Gauge_4.SetActive(true);
            Gauge_5.SetActive(true);

            Aurora_1.SetActive(false);
            Aurora_2.SetActive(false);
            Aurora_3.SetActive(false);
            Aurora_4.SetActive(false);
            Aurora_5.SetActive(true);
        }

    }

    public void SetAnimation(Queen.Queen_AnimType AnimType)
    {
        // Hiding every object first keeps only the requested animation visible; the activeSelf
        // checks skip objects already hidden, and a type matching none of the branches leaves all
        // four hidden.
        if (Anim_Default.activeSelf) Anim_Default.SetActive(false);
        if (Anim_Success.activeSelf) Anim_Success.SetActive(false);
        if (Anim_Fail.activeSelf) Anim_Fail.SetActive(false);
        if (Anim_Attack.activeSelf) Anim_Attack.SetActive(false);

        if (AnimType == Queen.Queen_AnimType.Default)
        {
            Anim_Default.SetActive(true);

            CurrentQueenAnimType = Queen.Queen_AnimType.Default;
        }

        if (AnimType == Queen.Queen_AnimType.Success)
        {
            Anim_Success.SetActive(true);

            CurrentQueenAnimType = Queen.Queen_AnimType.Success;
        }

        if (AnimType == Queen.Queen_AnimType.Fail)
        {
            Anim_Fail.SetActive(true);

            CurrentQueenAnimType = Queen.Queen_AnimType.Fail;
        }

        // Only Attack reverts on its own; Default, Success and Fail stay shown until another call
        // changes them.
        if (AnimType == Queen.Queen_AnimType.Attack)
        {
            AudioPlay_Manager.InGame_Play_Queen_Swing();
            Anim_Attack.SetActive(true);

            CurrentQueenAnimType = Queen.Queen_AnimType.Attack;

            // The coroutine is neither stored nor stopped, so a SetAnimation call during its
            // one-second wait does not cancel it, and it still hides Anim_Attack and may switch to
            // Default afterwards.
            StartCoroutine(ReturnDefaultAnimation(Queen.Queen_AnimType.Attack));
        }
    }

    public IEnumerator ReturnDefaultAnimation(Queen.Queen_AnimType AnimType)
    {
        // Resumes on the next frame before hiding the other animations, leaving Anim_Attack for
        // the timed check below.
        yield return null;

        if (Anim_Default.activeSelf) Anim_Default.SetActive(false);
        if (Anim_Success.activeSelf) Anim_Success.SetActive(false);
        if (Anim_Fail.activeSelf) Anim_Fail.SetActive(false);

        // Anim_Attack gets one second on screen before it is hidden; if it is already inactive the
        // method continues at once.
        if (Anim_Attack.activeSelf)
        {
            yield return new WaitForSeconds(1f);
            Anim_Attack.SetActive(false);
        }

        if (AnimType == Queen.Queen_AnimType.Default)
        {
            // Every type returns to Default only while the play state is neither success nor
            // failure; for Default, Success and Fail in those states no queen animation is left
            // showing.
            if (GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_SUCCESS && GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_FAILED)
            {
                Anim_Default.SetActive(true);

                CurrentQueenAnimType = Queen.Queen_AnimType.Default;
            }
        }

        if (AnimType == Queen.Queen_AnimType.Success)
        {
            if (GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_SUCCESS && GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_FAILED)
            {
                Anim_Default.SetActive(true);

                CurrentQueenAnimType = Queen.Queen_AnimType.Default;
            }
        }

        if (AnimType == Queen.Queen_AnimType.Fail)
        {
            if (GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_SUCCESS && GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_FAILED)
            {
                Anim_Default.SetActive(true);

                CurrentQueenAnimType = Queen.Queen_AnimType.Default;
            }
        }

        if (AnimType == Queen.Queen_AnimType.Attack)
        {
            if (GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_SUCCESS && GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_FAILED)
            {
                Anim_Default.SetActive(true);

                CurrentQueenAnimType = Queen.Queen_AnimType.Default;
            }
            else
            {
                // For Attack after success or failure, SetAnimation shows Default anyway, without
                // the state check used above.
                SetAnimation(Queen.Queen_AnimType.Default);
                CurrentQueenAnimType = Queen.Queen_AnimType.Default;
            }
        }
    }





}
