using UnityEngine;

public class WorldMap_ItemManager : MonoBehaviour
{
    public void Item_Buy_Result(JSON_Exchange_Honey_Root cData) { throw new System.NotImplementedException("[4 world map]"); }
}
