/*
 * Anchors this object to the 2D main camera with a (-15, -15) pixel offset. This happens on
 * Unity's Start and again whenever Force_Start is called, which also logs when IS_LOG is on.
 */
using UnityEngine;

public class Option_Root : MonoBehaviour
{
    public void Force_Start()
    {
        if (StaticSet.IS_LOG == true)
            Debug.Log("= Option_Root / Force_Start");
        GetComponent<tk2dCameraAnchor>().AnchorCamera = GameObject.Find("MainCamera2d").GetComponent<Camera>();
        GetComponent<tk2dCameraAnchor>().AnchorOffsetPixels = new Vector2(-15f, -15f);
    }

    void Start()
    {
        GetComponent<tk2dCameraAnchor>().AnchorCamera = GameObject.Find("MainCamera2d").GetComponent<Camera>();
        GetComponent<tk2dCameraAnchor>().AnchorOffsetPixels = new Vector2(-15f, -15f);
    }

}
