public class Protocol_opengraph
{
    public static void Request(string type, string level, string star) { throw new System.NotImplementedException("[3 server]"); }
}
