/// <summary>The A/B test group, as some callers name it.</summary>
public enum EnumUserType
{
    A = 0,
    B = 1
}
