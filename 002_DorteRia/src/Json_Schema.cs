/// <summary>
/// Public fields hold one server reply: result, command name, player data and static lookup tables.
/// </summary>
public class JSON_Schema_Data
{
	public string network_result;
	public string ca_command;
	public JSON_Schema_Data_Data data;
	/// <summary>
	/// The @ prefix lets the field use the C# keyword static as its name.
	/// </summary>
	public JSON_Schema_Data_Static @static;
	
}
public class JSON_Schema_Data_Static
{
	public spec_honey_price[] spec_honey_price_m;
	public spec_respin_m respin;
	public spec_pet_m[] spec_pet_m;
	public spec_pet_level_m[] spec_pet_level_m;
	
}
