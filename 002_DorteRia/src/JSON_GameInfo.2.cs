public class JSON_GameInfo
{
	public string network_result;
	public string ca_command;
	public JSON_GameInfo_User user;
	public string is_fb_login;
	public JSON_EventInfo @event;
	public JSON_ADReward ad_reward;
	public JSON_InterstitialInfo interstitial;
	public JSON_GameInfo_Notice notice;
	public int welcome;
	public JSON_Respin respin;
	public JSON_GameInfo_Token_Shop token_shop;
}
