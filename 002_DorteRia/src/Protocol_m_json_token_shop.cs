using System;

public class Protocol_m_json_token_shop
{
    public static void Request(int productId, string purchaseType, Action<int, int, bool> onResult) { throw new System.NotImplementedException("[3 server]"); }

    public static void Response(string resData) { throw new System.NotImplementedException("[3 server]"); }
}
