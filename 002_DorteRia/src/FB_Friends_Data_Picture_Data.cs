/*
 * Holds the picture URL string at the end of the friend chain.
 */
using UnityEngine;

public class FB_Friends_Data_Picture_Data {
	public string url;
}
