/// <summary>The A/B test group a user falls in. Callers compare it with EnumUserType,
/// GameStartDatas.USER_TYPE and the number 0, all meaning the same groups: A is 0, B is 1.</summary>
public struct UserType
{
    readonly int value;
    UserType(int value) { this.value = value; }

    public static readonly UserType USER_TYPE_A = new UserType(0);
    public static readonly UserType USER_TYPE_B = new UserType(1);

    public static implicit operator UserType(int value) { return new UserType(value); }
    public static implicit operator UserType(EnumUserType value) { return new UserType((int)value); }
    public static implicit operator UserType(GameStartDatas.USER_TYPE value) { return new UserType((int)value); }
    public static bool operator ==(UserType a, UserType b) { return a.value == b.value; }
    public static bool operator !=(UserType a, UserType b) { return a.value != b.value; }
    public override bool Equals(object obj) { return obj is UserType && ((UserType)obj).value == value; }
    public override int GetHashCode() { return value; }
    public override string ToString() { return value == 0 ? "USER_TYPE_A" : "USER_TYPE_B"; }
}
