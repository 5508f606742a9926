/*
 * Returns sale_info as the event data, and IsEventDataContains is false when sale_info is absent.
 */
using UnityEngine;

public class JSON_EventInfo : JSON_EventInfoBase
{
	public JSON_EventData sale_info;

	public override JSON_EventData GetEventData()
	{
		return sale_info;
	}

	public override bool IsEventDataContains()
	{
		return sale_info != null;
	}
}
