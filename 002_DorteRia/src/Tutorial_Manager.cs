using UnityEngine;

public class Tutorial_Manager : MonoBehaviour
{
    public bool isTutorialViewing;
    public int gameLevel;
    public GameObject Black_BG;
    public GameObject tutorial_26;
    public GameObject tutorial_26_step1;
    public GameObject tutorial_26_step2;
    public Transform Tutorial_Touch_22_1st;
    public Transform Tutorial_Touch_22_2st;
    public Transform Tutorial_Touch_26;

    public void Force_Start() { throw new System.NotImplementedException("[5 gameplay]"); }

    public void SetTutorialTouchPoint(int level) { throw new System.NotImplementedException("[5 gameplay]"); }

    public void SetTutorialTouchPointOff() { throw new System.NotImplementedException("[5 gameplay]"); }

    public void Click_OK_BT() { throw new System.NotImplementedException("[5 gameplay]"); }

    public void Popup_Close_Tutorial6() { throw new System.NotImplementedException("[5 gameplay]"); }

    public void Popup_Close_Tutorial8() { throw new System.NotImplementedException("[5 gameplay]"); }

    public void Popup_Close_Tutorial22() { throw new System.NotImplementedException("[5 gameplay]"); }

    public void Popup_Close_Tutorial26() { throw new System.NotImplementedException("[5 gameplay]"); }

    public void Tutorial_After8_View() { throw new System.NotImplementedException("[5 gameplay]"); }
}
