using UnityEngine;

/// <summary>Marks the boss level's honeycomb collector: a falling bubble that leaves it becomes solid again.</summary>
public class Boss_Collect : MonoBehaviour
{
}
