/*
 * Declares only the queen's four animation states, numbered 0 to 3.
 */
using PathologicalGames;
using Holoville.HOTween;
using UnityEngine;

public class Queen {

    public enum Queen_AnimType
    {
        Default = 0, Success = 1, Fail = 2, Attack = 3,
    }
}
