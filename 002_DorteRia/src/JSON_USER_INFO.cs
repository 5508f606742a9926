/// <summary>The player's data as an exchange reply sends it, all strings.</summary>
public class JSON_USER_INFO
{
    public string uid;
    public string gid;
    public string star_point;
    public string ticket;
    public string max_heart;
    public string fb_credit;
    public string like_app;
    public string start_unix_time;
}
