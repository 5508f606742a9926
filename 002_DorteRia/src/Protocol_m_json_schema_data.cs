public class Protocol_m_json_schema_data
{
    public static void Request(int type, string versions) { throw new System.NotImplementedException("[3 server]"); }

    public static void Response(string resData) { throw new System.NotImplementedException("[3 server]"); }
}
