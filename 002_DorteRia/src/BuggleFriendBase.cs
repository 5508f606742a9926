/*
 * Abstract base for a pet companion. Init stores the pet type and builds its skill data from the
 * local save and spec tables. SettingAnim finds seven animation child objects and a ball effect
 * under a given transform, and SetAnimationState then shows exactly one of those seven. Subclasses
 * supply the bubble change and the throw sequence through the two abstract methods, and may
 * override BombEffect. SettingAnim must run before SetAnimationState or EndBubbleEffect, because
 * both use the objects it looks up.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public abstract class BuggleFriendBase : MonoBehaviour
{
    EnumPetType myPetType;
    public EnumPetType MyPetType { get { return myPetType; } }

    private int nCurrentPetLevel;
    /// <summary>
    /// SetPetSkillConditions fills this with condition name mapped to divisor, and
    /// PetSkillConditionCheck reads it.
    /// </summary>
    Dictionary<string, int> dicPetSkillCondition = new Dictionary<string, int>(10);

    protected GamePlay_ShootManager gamePlay_ShootManager;

    protected GameObject Default;
    protected GameObject Longdefault;
    protected GameObject Throw;
    protected GameObject SkillRecharging;
    protected GameObject Remain5Bubble;
    protected GameObject Fail;
    protected GameObject Hooray;

    [SerializeField]
    protected GameObject Eff_SetBall;
    [SerializeField]
    protected GameObject Eff_UseBall;

    /// <summary>
    /// Name and value taken from the first name:value pair of the level's attribute string.
    /// </summary>
    private string sPetSkill;
    private int nPetSkillValue;
    public abstract void SetBubbleColor();
    public abstract void SetAnim_Throw();

    /// <summary>
    /// Reads the pet's saved level, finds the spec row with the same level and pet index, and
    /// parses that row's attribute string. The first pair becomes the skill and each later pair
    /// becomes a condition: "A:10,B:3" gives skill A with value 10 and condition B → 3. A matching
    /// row with at least one pair must exist, or parsing the first pair throws.
    /// </summary>
    public void SetPetSkillConditions()
    {
        // Cleared first because Dictionary.Add throws on a key that is already present, so a
        // repeat call would fail.
        dicPetSkillCondition.Clear();
        var LocalPetInfo = DorteRia.LocalData.LocalDataManager.Load_LOCAL_PET();
        // Both tables key pets by the enum's integer value as a string, and the level stays a
        // string so it can be compared with p_lv directly.
        string sPetInfo = LocalPetInfo.LOCAL_PET_Dic[((int)this.MyPetType).ToString()].p_lv;
        nCurrentPetLevel = int.Parse(sPetInfo);

        string sPetSpecInfo = string.Empty;
        var specPetInfo = DorteRia.LocalData.LocalDataManager.Load_SPEC_PET_LEVEL();
        foreach (var petInfo in specPetInfo.SPEC_PET_LEVEL_ITEM_Dic)
        {
            if (petInfo.p_lv == sPetInfo)
            {
                if (petInfo.p_idx == ((int)myPetType).ToString())
                {
                    sPetSpecInfo = petInfo.pl_attr;
                    break;
                }
            }
        }

        string[] sResultStrings = sPetSpecInfo.Split(',');

        string[] sNullity = sResultStrings[0].Split(':');

        sPetSkill = sNullity[0];
        nPetSkillValue = int.Parse(sNullity[1]);

        for (int i = 1; i < sResultStrings.Length; i++)
        {
            string[] tempPet = sResultStrings[i].Split(':');
            dicPetSkillCondition.Add(tempPet[0], int.Parse(tempPet[1]));
        }
    }

    /// <summary>
    /// Returns true only when the condition exists and val1 is a multiple of its value: with 3
    /// stored, 6 gives true and 7 gives false. Keys are enum member names.
    /// </summary>
    public virtual bool PetSkillConditionCheck(EnumSkillConditionType type1, int val1)
    {
        if (dicPetSkillCondition.ContainsKey(type1.ToString()))
        {
            if (val1 % dicPetSkillCondition[type1.ToString()] == 0)
            {
                return true;
            }
        }
        return false;
    }

    public virtual void SettingAnim(Transform animationBaseObject)
    {
        Debug.LogFormat("SettingAnim : {0}", animationBaseObject.name);
        Default = animationBaseObject.FindChild("PetAniDefault").gameObject;
        Longdefault = animationBaseObject.FindChild("PetAniLongdefault").gameObject;
        Throw = animationBaseObject.FindChild("PetAniThrow").gameObject;
        SkillRecharging = animationBaseObject.FindChild("PetAniSkillCharging").gameObject;
        Remain5Bubble = animationBaseObject.FindChild("PetAni5BubbleLeft").gameObject;
        Fail = animationBaseObject.FindChild("PetAniFail").gameObject;
        Hooray = animationBaseObject.FindChild("PetAniHooray").gameObject;

        Eff_SetBall = animationBaseObject.FindChild("Eff_SetBall").gameObject;
    }

    /// <summary>
    /// Hides all seven objects first so only the chosen one stays visible; a value outside the
    /// seven cases leaves all of them hidden.
    /// </summary>
    public virtual void SetAnimationState(EnumBuggleFriendsAnimationState Anim_Type)
    {
        Debug.LogFormat("             - {0}", Anim_Type.ToString());
        Default.SetActive(false);
        Longdefault.SetActive(false);
        Throw.SetActive(false);
        SkillRecharging.SetActive(false);
        Remain5Bubble.SetActive(false);
        Fail.SetActive(false);
        Hooray.SetActive(false);

        switch (Anim_Type)
        {
            case EnumBuggleFriendsAnimationState.Default:                   Default.SetActive(true);                break;
            case EnumBuggleFriendsAnimationState.LongDefault:               Longdefault.SetActive(true);            break;
            case EnumBuggleFriendsAnimationState.Throw:                     Throw.SetActive(true);                  break;
            case EnumBuggleFriendsAnimationState.SkillRecharging:           SkillRecharging.SetActive(true);        break;
            case EnumBuggleFriendsAnimationState.Remain5Bubble:             Remain5Bubble.SetActive(true);          break;
            case EnumBuggleFriendsAnimationState.Fail:                      Fail.SetActive(true);                   break;
            case EnumBuggleFriendsAnimationState.Hooray:                    Hooray.SetActive(true);                 break;
        }
    }

    public virtual void EndBubbleEffect()
    {
        Eff_SetBall.SetActive(false);
    }

    public virtual void Init(EnumPetType petType)
    {
        myPetType = petType;
        SetPetSkillConditions();
    }

    /// <summary>
    /// Empty hook that subclasses override to play an effect at a bubble position.
    /// </summary>
    public virtual void BombEffect(Vector3 _bubblePos)
    {

    }
}
