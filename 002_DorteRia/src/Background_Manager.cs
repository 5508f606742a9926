using UnityEngine;

public class Background_Manager : MonoBehaviour
{
    public void Force_Start() { throw new System.NotImplementedException("[5 gameplay]"); }

    public void Background_Img_SetScale(string orientation) { throw new System.NotImplementedException("[5 gameplay]"); }
}
