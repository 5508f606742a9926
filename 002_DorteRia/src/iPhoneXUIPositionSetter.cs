/*
 * Returns a screen-edge margin that is zero for either edge requested.
 */
using UnityEngine;

public static class iPhoneXUIPositionSetter
{
    public static float iPhoneXMargin(bool isTop = true)
    {
        float margin = 0f;

        return margin;
    }
}
