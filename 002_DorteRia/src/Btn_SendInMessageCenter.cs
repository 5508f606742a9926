/*
 * Remembers a message row's record number and dictionary type, set through SetDataDicNumber and
 * SetType before a click, and on send passes both to the enclosing popup's OnClickSend.
 */
using DorteRia.LocalData;
using UnityEngine;

public class Btn_SendInMessageCenter : MonoBehaviour {

    public int totalDataDicNumber;
    public Popup_MessageCenter_Scrollable.DictionaryType type;

    public void SetDataDicNumber(int num)
    {
        if (StaticSet.IS_LOG) Debug.Log("Btn_SendInMessageCenter / SetDataDicNumber // " + num);

        totalDataDicNumber = num;
    }

    public void SetType(Popup_MessageCenter_Scrollable.DictionaryType _type)
    {
        type = _type;
    }

    void OnClickSend()
    {
        if (StaticSet.IS_LOG) Debug.Log("Btn_SendInMessageCenter / OnClickSend // " + totalDataDicNumber);

        // Relies on the popup sitting exactly four parents above this button.
        transform.parent.parent.parent.parent.GetComponent<Popup_MessageCenter_Scrollable>().OnClickSend(totalDataDicNumber, type);
    }
}
