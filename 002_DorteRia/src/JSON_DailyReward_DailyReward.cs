/// <summary>
/// Reward details from the daily reward reply, with every field held as a string.
/// </summary>
public class JSON_DailyReward_DailyReward
{
	public string days;

	public string r_get;

	public string r_type;

	public string r_idx;

	public string r_cnt;
}
