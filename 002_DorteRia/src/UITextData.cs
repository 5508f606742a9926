/// <summary>One localized text: its key and value.</summary>
public struct UITextData
{
    public string key;
    public string value;
}
