using System.Collections.Generic;
using UnityEngine;

public class WorldMapSetter : MonoBehaviour
{
    public int currentViewStage;
    public Dictionary<int, Stage_X> stageList = new Dictionary<int, Stage_X>();

    public void LoadStage() { throw new System.NotImplementedException("[4 world map]"); }
}
