using UnityEngine;

public class Item_Setting : MonoBehaviour
{
    public void Force_Start(bool isUnlocked, string itemName) { throw new System.NotImplementedException("[5 gameplay]"); }
}
