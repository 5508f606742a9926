using ProtoBuf;

/// <summary>Every pet's levels (spec_pet_level_m), as the schema reply hands them out.</summary>
[ProtoContract]
public class SPEC_PetLevelContainer
{
    [ProtoMember(1)]
    public spec_pet_level_m[] SPEC_PET_LEVEL_ITEM_Dic { get; set; } = new spec_pet_level_m[0];
}
