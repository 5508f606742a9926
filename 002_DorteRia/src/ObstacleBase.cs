/*
 * Abstract base that lets callers remove any obstacle type through one method.
 */
using UnityEngine;
using static Define_GamePlay;

public abstract class ObstacleBase : MonoBehaviour
{

    public abstract void DestroyImmidiate();

    
}
