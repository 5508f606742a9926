using UnityEngine;

/// <summary>The Android side's state: whether the player signed in to Google Play games.</summary>
public class DorteRiaAndroidManager : MonoBehaviour
{
    public static bool IsGooglePlayLogin = false;
}
