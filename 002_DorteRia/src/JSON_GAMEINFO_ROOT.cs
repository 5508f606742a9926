/// <summary>The level being played: its map entry and the player's data.</summary>
public class JSON_GAMEINFO_ROOT
{
    public JSON_GAME game;
    public JSON_MYINFO myinfo;
}
