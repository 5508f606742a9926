using UnityEngine;

public class Btn_Connect : MonoBehaviour
{
    public void Force_Start() { throw new System.NotImplementedException("[2 start]"); }

    public void SetButtonShowingConnect() { throw new System.NotImplementedException("[2 start]"); }

    public void SetButtonShowingLogout() { throw new System.NotImplementedException("[2 start]"); }

    public void SetButtonHide() { throw new System.NotImplementedException("[2 start]"); }
}
