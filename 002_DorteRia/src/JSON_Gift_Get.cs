/*
 * Shape of the gift reply: result strings, the player's USER_INFO and one game-zone item.
 */
using UnityEngine;
using DorteRia.LocalData;

public class JSON_Gift_Get
{
	public string network_result;
	public string ca_command;
	public USER_INFO myinfo;
	public USER_GAME_ZONE_ITEM game_zone;
}
