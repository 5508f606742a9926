/// <summary>The layout of a local notification.</summary>
public enum PushType
{
    PushNormal,
    PushLongText
}
