using ProtoBuf;

/// <summary>One level of a pet: its upgrade price, text and skill ("SKILL:value,COMBO:n").</summary>
[ProtoContract]
public class spec_pet_level_m
{
    [ProtoMember(1)] public string p_idx { get; set; }
    [ProtoMember(2)] public string p_lv { get; set; }
    [ProtoMember(3)] public string pl_upg_honey { get; set; }
    [ProtoMember(4)] public string pl_upg_ticket { get; set; }
    [ProtoMember(5)] public string pl_desc { get; set; }
    [ProtoMember(6)] public string pl_attr { get; set; }
}
