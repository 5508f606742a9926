public class Protocol_m_json_version
{
    public static Protocol_m_json_version Instance() { throw new System.NotImplementedException("[2 start]"); }

    public void Request() { throw new System.NotImplementedException("[2 start]"); }

    public static void Response(string resData) { throw new System.NotImplementedException("[2 start]"); }
}
