/*
 * A pet whose skill turns the ready bubble into a feather ball. SetAnim_Throw runs a timed chain
 * of coroutines (0.5 s recharge, 0.7 s throw, then 0.5 s more) that shows the set-ball effect,
 * reveals the ready bubble and releases the shoot manager's isPetAnim lock. BombEffect shows a
 * separate use-ball effect at a bubble for one second.
 */
using UnityEngine;
using System.Collections;

public class BuggleFriends_Sophia : BuggleFriendBase
{
    public override void Init(EnumPetType petType)
    {
        base.Init(petType);
        if (gamePlay_ShootManager == null)
        {
            gamePlay_ShootManager = GameObject.Find("GamePlay_ShootManager").GetComponent<GamePlay_ShootManager>();
        }
        // Every child starts hidden until an animation state is chosen.
        for (int i = 0; i < this.transform.childCount; i++)
        {
            this.transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    public override void SetBubbleColor()
    {
        // Animation objects are looked up on first use, so SettingAnim has run before the ready
        // bubble changes.
        if (Default == null)
        {
            SettingAnim(this.transform);
        }

        gamePlay_ShootManager.mReadyBubble.CurrentBubbleType = Define_GamePlay.BubbleType.FeatherBall;
        gamePlay_ShootManager.mReadyBubble.SetBubbleImg();
        gamePlay_ShootManager.mReadyBubble.transform.localPosition = new Vector3(0, 0, -2f);
    }

    public override void SettingAnim(Transform animationBaseObject)
    {
        base.SettingAnim(animationBaseObject);
        Eff_UseBall = animationBaseObject.FindChild("Eff_UseBall").gameObject;
    }

    public override void BombEffect(Vector3 _bubblePos)
    {
        // Placed 0.1 lower on z than the bubble.
        Eff_UseBall.transform.position = new Vector3(_bubblePos.x, _bubblePos.y, _bubblePos.z - 0.1f);
        Eff_UseBall.SetActive(true);
        StartCoroutine(BombEffect_Coroutine());
    }

    public IEnumerator BombEffect_Coroutine()
    {
        yield return new WaitForSeconds(1f);

        Eff_UseBall.SetActive(false);
    }

    public override void SetAnim_Throw()
    {
        // isPetAnim stays true for the whole 1.7 s chain and is cleared in ThrowAnim_Coroutine.
        gamePlay_ShootManager.isPetAnim = true;
        SetAnimationState(EnumBuggleFriendsAnimationState.SkillRecharging);

        AudioPlay_Manager.BuggleFriends_Sophia_Throw();
        StartCoroutine(SkillRechargingAnim_Coroutine());
    }

    IEnumerator SkillRechargingAnim_Coroutine()
    {
        yield return new WaitForSeconds(0.5f);

        SetAnimationState(EnumBuggleFriendsAnimationState.Throw);
        StartCoroutine(ThrowAnim_Coroutine());
    }

    IEnumerator ThrowAnim_Coroutine()
    {
        yield return new WaitForSeconds(0.7f);
        Eff_SetBall.SetActive(true);

        yield return new WaitForSeconds(0.5f);
        gamePlay_ShootManager.mReadyBubble.gameObject.SetActive(true);

        gamePlay_ShootManager.isPetAnim = false;
        GamePlayDatas.isOscarTutorial = false;

        // With five or fewer balls left in total, for example 3 + 2 = 5, the pet switches to its
        // Remain5Bubble pose.
        if (gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy > 5)
        {
            SetAnimationState(EnumBuggleFriendsAnimationState.Default);
        }
        else
        {
            SetAnimationState(EnumBuggleFriendsAnimationState.Remain5Bubble);
        }

        gamePlay_ShootManager.gamePlay_EffectManager.FeatherBall_Effect_Spawn();

        // A throw during the tutorial moves play on to the ready state.
        if (GamePlayDatas.CURRENT_STATE == GamePlayDatas.STATE_TUTORIAL)
        {
                GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_READY;
        }
    }
}
