using DorteRia.LocalData;

/// <summary>The spec tables a schema reply carries: only those the request named as out of date.</summary>
public class JSON_Schema_Data_Data
{
    public SPEC_OPTION_ITEM[] spec_option;
    public SPEC_GAME_MAP_M_ITEM[] spec_game_map_m;
    public SPEC_GAME_ZONE_ITEM[] spec_game_zone_m;
    public SPEC_ITEM_ITEM[] spec_item_m;
    public SPEC_DAILY_REWARD_ITEM[] spec_daily_reward_m;
    public SPEC_PACKAGE_PRICE_ITEM[] spec_package_price_m;
    public SPEC_PACKAGE_ITEM_M_ITEM[] spec_package_item_m;
    public SPEC_ITEM_PRICE_M_ITEM[] spec_item_price_m;
}
