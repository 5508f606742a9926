/*
 * Shows a Kathy figure in the colour of the ready bubble and, when thrown, runs a timed sequence
 * that grants two extra shots. Init must run first, because it finds the shoot manager and hides
 * every colour variant. SetBubbleColor then shows exactly one variant. SetAnim_Throw sets
 * isPetAnim on the shared shoot manager for about half a second. After that it reveals the ready
 * bubble and sets Ball_Count_Kathy. After one more second it picks the idle animation from the
 * total shots left.
 */
using UnityEngine;
using System.Collections;

public class BuggleFriends_Kathy : BuggleFriendBase {
    public GameObject Green_Kathy;
    public GameObject Purple_Kathy;
    public GameObject Red_Kathy;
    public GameObject Yellow_Kathy;

    // Use this for initialization
    public override void Init(EnumPetType petType)
    {
        base.Init(petType);
        // The shoot manager is looked up by scene object name only when it has not already been
        // assigned.
        if (gamePlay_ShootManager == null)
        {
            gamePlay_ShootManager = GameObject.Find("GamePlay_ShootManager").GetComponent<GamePlay_ShootManager>();
        }
        // Every child of each colour variant is hidden, and then the variants themselves, so
        // nothing shows until SetBubbleColor chooses one.
        for (int i = 0; i < Green_Kathy.transform.childCount; i++)
        {
            Green_Kathy.transform.GetChild(i).gameObject.SetActive(false);
        }
        Green_Kathy.SetActive(false);
        for (int i = 0; i < Purple_Kathy.transform.childCount; i++)
        {
            Purple_Kathy.transform.GetChild(i).gameObject.SetActive(false);
        }
        Purple_Kathy.SetActive(false);
        for (int i = 0; i < Red_Kathy.transform.childCount; i++)
        {
            Red_Kathy.transform.GetChild(i).gameObject.SetActive(false);
        }
        Red_Kathy.SetActive(false);
        for (int i = 0; i < Yellow_Kathy.transform.childCount; i++)
        {
            Yellow_Kathy.transform.GetChild(i).gameObject.SetActive(false);
        }
        Green_Kathy.SetActive(false);
        Purple_Kathy.SetActive(false);
        Red_Kathy.SetActive(false);
        Yellow_Kathy.SetActive(false);
    }
    public override void SetBubbleColor()
    {
        // Only the four plain colours switch the variant; any other bubble type leaves whichever
        // variant is showing unchanged.
        if (gamePlay_ShootManager.mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.Green_Bubble)
        {
            SetBubbleSetting(Green_Kathy);
        }
        else if (gamePlay_ShootManager.mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.Purple_Bubble)
        {
            SetBubbleSetting(Purple_Kathy);
        }
        else if (gamePlay_ShootManager.mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.Red_Bubble)
        {
            SetBubbleSetting(Red_Kathy);
        }
        else if (gamePlay_ShootManager.mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.Yellow_Bubble)
        {
            SetBubbleSetting(Yellow_Kathy);
        }
    }
    private void SetBubbleSetting(GameObject Color_Kathy)
    {
        // All variants are hidden before the chosen one is shown, so at most one is visible, and
        // SettingAnim is given that variant's transform.
        Green_Kathy.SetActive(false);
        Purple_Kathy.SetActive(false);
        Red_Kathy.SetActive(false);
        Yellow_Kathy.SetActive(false);
        Color_Kathy.SetActive(true);
        SettingAnim(Color_Kathy.transform);
    }
    public override void SetAnim_Throw()
    {
        // isPetAnim stays true until ThrowAnim_Coroutine clears it half a second later.
        gamePlay_ShootManager.isPetAnim = true;
        SetAnimationState(EnumBuggleFriendsAnimationState.Throw);
        AudioPlay_Manager.BuggleFriends_Kathy_Throw();
        StartCoroutine(ThrowAnim_Coroutine());
    }
    IEnumerator ThrowAnim_Coroutine()
    {
        yield return new WaitForSeconds(0.5f);
        gamePlay_ShootManager.mReadyBubble.gameObject.SetActive(true);
        Eff_SetBall.SetActive(true);
        AudioPlay_Manager.BuggleFriends_PlusBall();
        // The extra shots are assigned, not added, so throwing again while some are left still
        // gives 2, not 4.
        gamePlay_ShootManager.Ball_Count_Kathy = 2;
        // ReadyBubble is called only when exactly one regular shot remains.
        if (gamePlay_ShootManager.Ball_Count == 1)
        {
            gamePlay_ShootManager.ReadyBubble();
        }
        gamePlay_ShootManager.SetFriendsBallCountText();
        gamePlay_ShootManager.isPetAnim = false;
        SetAnimationState(EnumBuggleFriendsAnimationState.SkillRecharging);
        StartCoroutine(SkillRechargingAnim_Coroutine());
    }
    IEnumerator SkillRechargingAnim_Coroutine()
    {
        yield return new WaitForSeconds(1.0f);
        SkillRecharging.SetActive(false);
        // With 4 regular shots plus Kathy's 2 the total is 6, which is above 5, so Default plays;
        // with 3 plus 2 the total is 5, so Remain5Bubble plays.
        if (gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy > 5)
        {
            SetAnimationState(EnumBuggleFriendsAnimationState.Default);
        }
        else
        {
            SetAnimationState(EnumBuggleFriendsAnimationState.Remain5Bubble);
        }
        // The tutorial state moves to ready only at the end of the sequence, about 1.5 seconds
        // after the throw started.
        if (GamePlayDatas.CURRENT_STATE == GamePlayDatas.STATE_TUTORIAL)
        {
            GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_READY;
        }
    }
}
