using ProtoBuf;

/// <summary>One pet on offer: whether it is open or free, and its price.</summary>
[ProtoContract]
public class spec_pet_m
{
    [ProtoMember(1)] public int p_idx { get; set; }
    [ProtoMember(2)] public string is_open { get; set; }
    [ProtoMember(3)] public string is_free { get; set; }
    [ProtoMember(4)] public string buy_honey { get; set; }
    [ProtoMember(5)] public string buy_ticket { get; set; }
}
