/*
 * An item button in play (a child of GamePlay_ItemManager.Item_Port_Set): shown unlocked or
 * locked; a click on an unlocked one uses the item through GamePlay_ItemManager.UseItem_<name>.
 */
using UnityEngine;

public class Item_Setting : MonoBehaviour
{
    public GameObject Lock;
    bool isUnlocked;
    string item;

    public void Force_Start(bool isUnlocked, string itemName)
    {
        this.isUnlocked = isUnlocked;
        item = itemName;
        Lock.SetActive(!isUnlocked);
    }

    void OnClick()
    {
        if (!isUnlocked)
            return;
        GameObject.Find("GamePlay_ItemManager").SendMessage("UseItem_" + item);
    }
}
