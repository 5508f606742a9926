using ProtoBuf;

/// <summary>The pets on offer (spec_pet_m), as the schema reply hands them out.</summary>
[ProtoContract]
public class SPEC_PetContainer
{
    [ProtoMember(1)]
    public spec_pet_m[] SPEC_PET_ITEM_Dic { get; set; } = new spec_pet_m[0];

    /// <summary>The pet with that p_idx, or null.</summary>
    public spec_pet_m ContainsValue(int p_idx)
    {
        foreach (spec_pet_m pet in SPEC_PET_ITEM_Dic)
            if (pet.p_idx == p_idx)
                return pet;
        return null;
    }
}
