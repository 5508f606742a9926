/*
 * Loads a special M1 bubble into the shooter's ready slot and plays Oscar's throw sequence, along
 * with a bomb effect at a given position. SetBubbleSetting binds the animation objects on first
 * use. It then overwrites the ready bubble's type and image. SetAnim_Throw plays recharging for
 * half a second, then the throw. After another half second it reveals the bubble and its effects,
 * clears isPetAnim and spawns the bomb effect.
 */
using UnityEngine;
using System.Collections;

public class BuggleFriends_Oscar : BuggleFriendBase {
    /// <summary>
    /// Stays null until SettingAnim has found it under the animation base object.
    /// </summary>
    protected GameObject Eff_PetBall;
    public override void SetBubbleColor()
    {
        SetBubbleSetting();
    }

    // Use this for initialization
    public override void Init(EnumPetType petType)
    {
        base.Init(petType);
        if (gamePlay_ShootManager == null)
        {
            gamePlay_ShootManager = GameObject.Find("GamePlay_ShootManager").GetComponent<GamePlay_ShootManager>();
        }
        // Only direct children are hidden; their own children keep their active state.
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }
    public override void EndBubbleEffect()
    {
        Eff_SetBall.SetActive(false);
        Eff_PetBall.SetActive(false);
    }
    public override void BombEffect(Vector3 _bubblePos)
    {
        // The effect sits at the bubble's position, moved 0.1 toward negative z.
        Eff_UseBall.transform.position = new Vector3(_bubblePos.x, _bubblePos.y, _bubblePos.z - 0.1f);
        Eff_UseBall.SetActive(true);
        StartCoroutine(BombEffect_Coroutine());
    }
    public IEnumerator BombEffect_Coroutine()
    {
        yield return new WaitForSeconds(1.0f);
        Eff_UseBall.SetActive(false);
    }
    public override void SettingAnim(Transform animationBaseObject)
    {
        base.SettingAnim(animationBaseObject);
        // Both named children must exist under the base object, or reading gameObject from the
        // missing result throws.
        Eff_UseBall = animationBaseObject.FindChild("Eff_UseBall").gameObject;
        Eff_PetBall = animationBaseObject.FindChild("Eff_PetBall").gameObject;
    }
    private void SetBubbleSetting()
    {
        // A null Default is taken to mean the animation objects are not yet bound, so this
        // object's own transform is bound on the first call.
        if (Default == null)
        {
            SettingAnim(transform);
        }

        // The ready bubble's type is replaced with M1 and its image refreshed to match, then it is
        // placed at local z of -2.
        gamePlay_ShootManager.mReadyBubble.CurrentBubbleType = Define_GamePlay.BubbleType.M1;
        gamePlay_ShootManager.mReadyBubble.SetBubbleImg();
        gamePlay_ShootManager.mReadyBubble.transform.localPosition = new Vector3(0, 0, -2.0f);
    }
    public override void SetAnim_Throw()
    {
        gamePlay_ShootManager.isPetAnim = true;
        // Unlike Kathy, recharging plays first, and the bubble appears one second after this call.
        SetAnimationState(EnumBuggleFriendsAnimationState.SkillRecharging);
        AudioPlay_Manager.BuggleFriends_Oscar_Throw();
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
        yield return new WaitForSeconds(0.5f);
        gamePlay_ShootManager.mReadyBubble.gameObject.SetActive(true);
        Eff_SetBall.SetActive(true);
        Eff_PetBall.SetActive(true);
        gamePlay_ShootManager.isPetAnim = false;

        if (GamePlayDatas.isOscarTutorial == true)
            GamePlayDatas.isOscarTutorial = false;

        // Oscar adds no shots, so this uses the same threshold of more than 5 remaining.
        if (gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy > 5)
        {
            SetAnimationState(EnumBuggleFriendsAnimationState.Default);
        }
        else
        {
            SetAnimationState(EnumBuggleFriendsAnimationState.Remain5Bubble);
        }

        gamePlay_ShootManager.gamePlay_EffectManager.Bomb_Effect_Spawn();
        
        // The tutorial state is released one second after the bomb effect spawns.
        yield return new WaitForSeconds(1.0f);

        if (GamePlayDatas.CURRENT_STATE == GamePlayDatas.STATE_TUTORIAL)
        {
            GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_READY;
        }
    }
}
