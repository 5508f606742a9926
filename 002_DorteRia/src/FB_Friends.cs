/*
 * Top-level holder for an array of FB_Friends_Data entries.
 */
using UnityEngine;

public class FB_Friends {
	public FB_Friends_Data[] data;
}
