/*
 * Fits the playfield ("GameScale") to the screen: designed for 640x1136, it shrinks on a screen
 * wider than that shape so the walls stay in view. A scale other than 1 tells GamePlay_Main to aim
 * within the narrower area.
 */
using UnityEngine;

public class GameScale : MonoBehaviour
{
    const float DesignAspect = 640f / 1136f;

    public void Force_Portrait()
    {
        float aspect = (float)Screen.width / Screen.height;
        float scale = aspect > DesignAspect + 0.001f ? DesignAspect / aspect : 1f;
        transform.localScale = new Vector3(scale, scale, 1f);
    }
}
