/*
 * Server-supplied settings for one reward ad, read by the ADConditionBase constructor.
 */
using System.Collections.Generic;

public class ADRewardItem
{
    public string reward_id;
    public string condition;
    public int condition_cnt;
    public Dictionary<string, int> rewards;
    public int enabled;
    public int coolTime;
    public int leftCount;
}
