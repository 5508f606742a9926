/// <summary>A pet skill's condition; the name is its key in spec_pet_level_m.pl_attr.</summary>
public enum EnumSkillConditionType
{
    COMBO
}
