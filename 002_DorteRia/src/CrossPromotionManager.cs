using UnityEngine;

public class CrossPromotionManager : MonoBehaviour
{
    public bool isCrossPromotionSuceess;
    public Texture2D CM_SmallIcon;
    public Texture2D CM_LageIconIcon;
    public string TargetAppUrl;

    public void SendLod_View() { throw new System.NotImplementedException("[2 start]"); }

    public void SendLod_Hit() { throw new System.NotImplementedException("[2 start]"); }
}
