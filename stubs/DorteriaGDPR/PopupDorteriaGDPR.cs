// Stand-in for the maker's consent module (Dorteria.GDPR), which this build doesn't have: the
// privacy check is done at once and hands on to the game.
using System;
using UnityEngine;

namespace Dorteria.GDPR
{
    /// <summary>The privacy consent step before the game starts: CheckGDPR calls onDone once the
    /// check is done. No consent form ships with this build, so it is done at once.</summary>
    public class PopupDorteriaGDPR : MonoBehaviour
    {
        static PopupDorteriaGDPR instance;

        public static PopupDorteriaGDPR Instance
        {
            get
            {
                if (instance == null)
                    instance = FindObjectOfType<PopupDorteriaGDPR>() ?? new GameObject("PopupDorteriaGDPR").AddComponent<PopupDorteriaGDPR>();
                return instance;
            }
        }

        public void CheckGDPR(bool isFirstRun, string platform, string appVer, Action onDone)
        {
            Debug.Log("GDPR check: first run " + isFirstRun + ", " + platform + " " + appVer);
            if (onDone != null)
                onDone();
        }
    }
}
