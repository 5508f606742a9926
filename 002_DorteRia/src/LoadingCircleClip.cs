/*
 * When Force_Start is called, pins this object to the 2D main camera's upper-right corner, inset
 * 30 pixels on each axis.
 */
using UnityEngine;

public class LoadingCircleClip : MonoBehaviour
{

    public void Force_Start()
    {
        GetComponent<tk2dCameraAnchor>().AnchorCamera = GameObject.Find("MainCamera2d").GetComponent<Camera>();
        GetComponent<tk2dCameraAnchor>().AnchorOffsetPixels = new Vector2(-30f, -30f);
        GetComponent<tk2dCameraAnchor>().AnchorPoint = tk2dBaseSprite.Anchor.UpperRight;
    }
}
