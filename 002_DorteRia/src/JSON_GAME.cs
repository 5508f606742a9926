/// <summary>One level of the game map (SPEC_GAME_MAP_M_ITEM) as gameplay reads it, all strings.</summary>
public class JSON_GAME
{
    public string gid;
    public string balls;
    public string star_point_1;
    public string star_point_2;
    public string star_point_3;
    public string star_reward_1;
    public string star_reward_2;
    public string star_reward_3;
    public string bgm_bid;
    public string map_data;
    public string cluster_count;
    public string color_count;
    public string pot_count;
    public string controller;
    public string pos_x;
    public string pos_y;
}
