using UnityEngine;

/// <summary>The iOS side of the device: its identifier.</summary>
public class DorteRiaIOSManager : MonoBehaviour
{
    public string IOS_GetUUID()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }
}
