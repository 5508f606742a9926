/*
 * Button that anchors itself to the "MainCamera2d" camera at a fixed 100, -100 pixel offset and,
 * on click, asks FacebookManager to start a Facebook login.
 */
using UnityEngine;
using Buggle2.WorldMap;
using Buggle2.Lobby;

public class Btn_Config : MonoBehaviour {

	// Use this for initialization	
	public void Force_Start () 
	{
		GetComponent<tk2dCameraAnchor> ().AnchorCamera = GameObject.Find ("MainCamera2d").GetComponent<Camera> ();
		GetComponent<tk2dCameraAnchor> ().AnchorOffsetPixels = new Vector2 (100, -100);		
	}
		
	void OnClick ()
	{
		if(StaticSet.IS_LOG_WORLDMAP)
		Debug.Log("Btn_Config / OnClick");
		
		GameObject.Find("FacebookManager").GetComponent<FacebookManager>().CallFBLogin();
	}
}
