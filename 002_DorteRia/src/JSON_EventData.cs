/*
 * Holds one timed product offer, with start, end and left times as longs.
 */
using UnityEngine;

public class JSON_EventData
{
	public bool enabled;
	public int product_id;
	public long start_time;
	public long end_time;
	public long left_time;
	public bool ev_paying_user;

	public string product_name;
	public int min_version;
}
