/// <summary>
/// One item entry with id, count and validity time, all kept as strings.
/// </summary>
public class JSON_Buy_Item
{
	public string iid;

	public string cnt;

	public string valid_time;
}
