/*
 * Holds server result codes and the protocol's XTea and time helpers. Binary data tied to a ticket
 * is keyed by XORing the ticket hash into each of the four stored constants, so both ends must use
 * the same hash. The string helpers and the plain binary helpers use one fixed key instead.
 * Strings are UTF-8 encoded, encrypted and then Base64 encoded, and decoding reverses those steps
 * in the opposite order.
 */
using System;

public class PCode
{
	public static readonly int SUCCESS = 1;

	public static readonly int FAIL = 2;

	public static readonly int NO_MEMBER = 3;

	public static readonly int NO_STORE = 4;

	public static readonly int ALREADY_MEMBER = 5;

	public static readonly int NOT_UPDATE = 6;
}
public class ProtocolUtil
{
	public static readonly string Password = "PASSWORD_PLACEHOLDER";

	private static readonly uint magic1 = 439041101u;

	private static readonly uint magic2 = 2538808424u;

	private static readonly uint magic3 = 2882382797u;

	private static readonly uint magic4 = 931599728u;

	/// <summary>
	/// Returns the stored constant for 1 to 4 and 0 for any other number.
	/// </summary>
	public static uint GetMagicKey(int num)
	{
		switch (num)
		{
		case 1:
			return ProtocolUtil.magic1;
		case 2:
			return ProtocolUtil.magic2;
		case 3:
			return ProtocolUtil.magic3;
		case 4:
			return ProtocolUtil.magic4;
		default:
			return 0u;
		}
	}
	public static byte[] DecryptBinary(int ticketHash, byte[] data)
	{
		// Each key word is the ticket hash XOR one constant; a negative hash is reinterpreted as
		// uint bit for bit.
		XTea xTea = new XTea((uint)ticketHash ^ ProtocolUtil.magic1, (uint)ticketHash ^ ProtocolUtil.magic2, (uint)ticketHash ^ ProtocolUtil.magic3, (uint)ticketHash ^ ProtocolUtil.magic4);
		return xTea.DecryptBinary(data);
	}
	public static byte[] EncryptBinary(int ticketHash, byte[] data)
	{
		XTea xTea = new XTea((uint)ticketHash ^ ProtocolUtil.magic1, (uint)ticketHash ^ ProtocolUtil.magic2, (uint)ticketHash ^ ProtocolUtil.magic3, (uint)ticketHash ^ ProtocolUtil.magic4);
		return xTea.EncryptBinary(data);
	}
	public static string DecryptString(string data)
	{
		XTea xTea = new XTea(122u, 36u, 23u, 4u);
		// FromBase64String throws FormatException if data is not valid Base64.
		return System.Text.Encoding.UTF8.GetString(xTea.DecryptBinary(System.Convert.FromBase64String(data)));
	}
	public static string EncryptString(string data)
	{
		XTea xTea = new XTea(122u, 36u, 23u, 4u);
		return System.Convert.ToBase64String(xTea.EncryptBinary(System.Text.Encoding.UTF8.GetBytes(data)));
	}
	public static byte[] DecryptBinary(byte[] data)
	{
		XTea xTea = new XTea(122u, 36u, 23u, 4u);
		return xTea.DecryptBinary(data);
	}
	public static byte[] EncryptBinary(byte[] data)
	{
		XTea xTea = new XTea(122u, 36u, 23u, 4u);
		return xTea.EncryptBinary(data);
	}
	public static uint GetServerTimeSecond()
	{
		// Seconds since the Unix epoch from the device's UTC clock; no server is contacted.
		double num = (System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds;
		uint result = (uint)num;
		return result;
	}
	public static System.DateTime GetServerTime()
	{
		return System.DateTime.UtcNow;
	}
	public static string ConvertTimestamp(System.DateTime value)
	{
		return value.ToString("yyyy-MM-dd HH:mm:ss");
	}
	public static System.DateTime ConvertDateTime(string timeStamp)
	{
		// Parses with the current culture and throws FormatException on text it cannot read.
		return System.DateTime.Parse(timeStamp);
	}
}
