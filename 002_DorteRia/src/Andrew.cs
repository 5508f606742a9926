/// <summary>Andrew, the in-game character; his animations.</summary>
public class Andrew
{
    public enum Andrew_AnimType
    {
        Default,
        Throw,
        Bubbles,
        Bubbles5,
        Success,
        Fail,
        Finale
    }
}
