using UnityEngine;

public class GameScale : MonoBehaviour
{
    public void Force_Portrait() { throw new System.NotImplementedException("[5 gameplay]"); }
}
