/*
 * Wraps picture data so the URL sits at picture.data.url.
 */
using UnityEngine;

public class FB_Friends_Data_Picture {
	public FB_Friends_Data_Picture_Data data;
}
