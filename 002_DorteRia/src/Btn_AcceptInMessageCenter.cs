/*
 * Remembers a message row's record number and dictionary type, which SetDataDicNumber and SetType
 * fill in before any click, and on accept hands both, plus the row image's world position, to the
 * enclosing popup.
 */
using DorteRia.LocalData;
using UnityEngine;

public class Btn_AcceptInMessageCenter : MonoBehaviour {

    public int totalDataDicNumber;
    public Popup_MessageCenter_Scrollable.DictionaryType type;

    public void SetDataDicNumber(int num)
    {
        if (StaticSet.IS_LOG) Debug.Log("Btn_AcceptInMessageCenter / SetDataDicNumber // " + num);

        totalDataDicNumber = num;
    }

    public void SetType(Popup_MessageCenter_Scrollable.DictionaryType _type)
    {
        type = _type;
    }

    void OnClickAccept()
    {
        if (StaticSet.IS_LOG) Debug.Log("Btn_AcceptInMessageCenter / OnClickAccept // " + totalDataDicNumber);

        Vector3 pos = transform.parent.FindChild("Img_").position;

        // The popup is looked up exactly four parents above this button.
        transform.parent.parent.parent.parent.GetComponent<Popup_MessageCenter_Scrollable>().OnClickAccept(totalDataDicNumber, type, pos);
    }
}
