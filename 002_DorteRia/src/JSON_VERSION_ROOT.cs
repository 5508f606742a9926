/// <summary>The version check's reply: the server's current and minimum app versions and its notice.</summary>
public class JSON_VERSION_ROOT
{
    public string network_result;
    public string ca_command;
    public string current_version;
    public string min_version;
    public string notice;
}
