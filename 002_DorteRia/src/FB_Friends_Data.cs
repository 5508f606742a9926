/*
 * One friend entry: name, id, first name and a nested picture.
 */
using UnityEngine;

public class FB_Friends_Data {
	public string name;
	public string id;
	public string first_name;
	public FB_Friends_Data_Picture picture;
}
