/*
 * Holds the parsed reply to a credit purchase request, with refreshed user info.
 */
using DorteRia.LocalData;
using UnityEngine;

public class JSON_Buy_Credit
{
	public string network_result;

	public USER_INFO myinfo;

	public string verified;
}
