using UnityEngine;
using Define_GamePlay;

public abstract class ObstacleBase : MonoBehaviour
{

    public abstract void DestroyImmidiate();

    
}
