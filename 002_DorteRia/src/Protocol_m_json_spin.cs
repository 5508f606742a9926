using System;

public class Protocol_m_json_spin
{
    public static void Request(string count, string spinType, Action<int, int, long> onResult) { throw new System.NotImplementedException("[3 server]"); }

    public static void Response(string resData) { throw new System.NotImplementedException("[3 server]"); }
}
