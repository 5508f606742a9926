using UnityEngine;

public class AndrewAnimation_Manager : MonoBehaviour
{
    public void Force_Start() { throw new System.NotImplementedException("[5 gameplay]"); }

    public void Force_End() { throw new System.NotImplementedException("[5 gameplay]"); }

    public void SetAnimation(Andrew.Andrew_AnimType type) { throw new System.NotImplementedException("[5 gameplay]"); }

    public Andrew.Andrew_AnimType GetCurrentAndrewAnim() { throw new System.NotImplementedException("[5 gameplay]"); }
}
