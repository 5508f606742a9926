using UnityEngine;

// This must be turned into CSV format as a string, you can do this on your app.

public class FB_Request_iOS {
	public string request;
	public string[] to; // Initialize this as [] so you can add any number of users to it. Convert it to CSV by declaring string csv = string.Join(",",to);
}
