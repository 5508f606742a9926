using UnityEngine;

/// <summary>Tells whether the game server can be reached, through the InternetReachabilityVerifier on its object.</summary>
public class IRVManager : MonoBehaviour
{
    InternetReachabilityVerifier verifier;

    InternetReachabilityVerifier Verifier
    {
        get
        {
            if (verifier == null)
                verifier = GetComponent<InternetReachabilityVerifier>() ?? gameObject.AddComponent<InternetReachabilityVerifier>();
            return verifier;
        }
    }

    public InternetReachabilityVerifier.Status CurrentNetStatus
    {
        get { return Verifier.status; }
    }

    /// <summary>Asks again now.</summary>
    public void CheckCurrentNetStatus()
    {
        Verifier.Check();
    }
}
