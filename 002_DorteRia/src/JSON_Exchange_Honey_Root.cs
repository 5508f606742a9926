/*
 * Root of the honey exchange reply: result, user info, items, zone state and pet.
 */
using DorteRia.LocalData;

public class JSON_Exchange_Honey_Root
{
	public string result;

	public JSON_GameInfo_User_Info myinfo;

	public JSON_Buy_Item[] item;

	public USER_GAME_ZONE_ITEM game_zone;

	public LOCAL_PET_ITEM pet;
}
