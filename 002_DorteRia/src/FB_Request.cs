using UnityEngine;

public class FB_Request {
	public string request;
	public string to; // Facebook uses comma-separated usernames to specifically send App Requests to
}
