/*
 * Anchors the top bar to the 2D main camera, offsetting y by the margin that
 * iPhoneXUIPositionSetter.iPhoneXMargin(true) returns.
 */
using UnityEngine;

public class TopBar_Root : MonoBehaviour
{
    public void Force_Start()
    {
        GetComponent<tk2dCameraAnchor>().AnchorCamera = GameObject.Find("MainCamera2d").GetComponent<Camera>();


        float marginTop = iPhoneXUIPositionSetter.iPhoneXMargin(true);
        GetComponent<tk2dCameraAnchor>().AnchorOffsetPixels = new Vector2(0f, 0f + marginTop);

    }
}
