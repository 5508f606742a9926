using UnityEngine;

/// <summary>One notice banner: its text, link and downloaded image.</summary>
public class NoticeItem
{
    public int Index;
    public string Url;
    public string Description;
    public int Type;
    public int lineCount;
    public Texture2D Image;
    public string Link;
}
