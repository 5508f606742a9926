/// <summary>A pet by its index p_idx; None (0) is no pet.</summary>
public enum EnumPetType
{
    None = 0,
    Kathy = 1,
    Oscar = 2,
    Sophia = 3
}
