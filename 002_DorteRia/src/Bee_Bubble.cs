using UnityEngine;

public class Bee_Bubble : MonoBehaviour
{
    public void MoveTo_TargetUI(int beeKind) { throw new System.NotImplementedException("[5 gameplay]"); }
}
