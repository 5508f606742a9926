using System;
using UnityEngine;

public class WorldMapEffectManager : MonoBehaviour
{
    public enum EffectType
    {
        EffectType_Heart,
        EffectType_Honey,
        EffectType_Token
    }

    public void CreateUIEffect(Vector3 startPosition, EffectType type, int count, Action onEnd = null) { throw new System.NotImplementedException("[4 world map]"); }
}
