/*
 * Ad reward reply whose IsOk treats any non-empty ca_command as an error and logs it.
 */
using UnityEngine;

public class NET_ADResultInfo
{
	public string ca_command;

	public int ticket;

	public int reward_spin_idx;

	public string network_result;

	public bool IsOk()
	{
		if (string.IsNullOrEmpty(this.ca_command))
		{
			return true;
		}
		Debug.LogErrorFormat("NET_ADResultInfo Error : {0}", new object[]
		{
			this.ca_command
		});
		return false;
	}
}
