/// <summary>The player's data that comes with a level; nothing reads it yet.</summary>
public class JSON_MYINFO
{
}
