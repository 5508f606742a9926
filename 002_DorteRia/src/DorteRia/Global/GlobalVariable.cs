namespace DorteRia.Global
{
    /// <summary>Values shared across the game, reached through c_gv.</summary>
    public class GlobalVariable
    {
        public static GlobalVariable c_gv = new GlobalVariable();

        public string AdvertisingID = "";
        public bool bEff_on = true;
    }
}
