using System.Collections.Generic;

/// <summary>One request to the game server: where it goes, its form fields, how it is queued and
/// which protocol class's static Response gets the reply.</summary>
public class Data_Network
{
    public ReservationType mReservationType;
    public string Url;
    public string ResponseCallBack;
    public Dictionary<string, string> Properties;
}
