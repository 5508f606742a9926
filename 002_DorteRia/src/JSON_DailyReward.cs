/// <summary>
/// Parsed daily reward reply: result, error command, reward details and refreshed user info.
/// </summary>
public class JSON_DailyReward
{
	public string network_result;

	public string ca_command;

	public JSON_DailyReward_DailyReward daily_reward;

	public DorteRia.LocalData.USER_INFO myinfo;
}
