using UnityEngine;

public class WorldMapManager : MonoBehaviour
{
    public BtnsSetter btnsSetter;
    public TextPrinterForWorldMap textPrinterForWorldMap;
    public GameObject topBar;
    public WorldMapEffectManager worldMapEffectManager;

    public void Force_Start() { throw new System.NotImplementedException("[4 world map]"); }

    public bool CheckStageGateKeyCheck() { throw new System.NotImplementedException("[4 world map]"); }

    public void UnlockStage() { throw new System.NotImplementedException("[4 world map]"); }

    public void TurnOnDoorPopup() { throw new System.NotImplementedException("[4 world map]"); }

    public void SetBadgeCount() { throw new System.NotImplementedException("[4 world map]"); }

    public void OnClickFacebookLoginForWorldMap() { throw new System.NotImplementedException("[4 world map]"); }
}
