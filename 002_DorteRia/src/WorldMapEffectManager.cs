/*
 * Flies reward icons (hearts, honey, tokens) from where they were won to their counter on the top
 * bar, and calls back once when the last one lands (at once when there is none). The world map
 * has one; gameplay has another on "GamePlay_UIEffectManager" for its own top bar.
 */
using System;
using Holoville.HOTween;
using UnityEngine;

public class WorldMapEffectManager : MonoBehaviour
{
    public enum EffectType
    {
        EffectType_Heart,
        EffectType_Honey,
        EffectType_Token
    }

    public Transform heartTarget;
    public Transform honeyTarget;
    public Transform tokenTarget;

    public void CreateUIEffect(Vector3 startPosition, EffectType type, int count, Action onEnd = null)
    {
        if (count <= 0)
        {
            if (onEnd != null)
            {
                onEnd();
            }
            return;
        }
        Transform target = type == EffectType.EffectType_Heart ? heartTarget : type == EffectType.EffectType_Honey ? honeyTarget : tokenTarget;
        int left = count;
        for (int i = 0; i < count; i++)
        {
            GameObject icon = new GameObject("Eff_" + type);
            icon.transform.parent = transform;
            icon.transform.position = startPosition;
            icon.AddComponent<tk2dSprite>().SetSprite(type.ToString());
            HOTween.To(icon.transform, 0.6f, new TweenParms().Prop("position", target.position).Ease(EaseType.EaseInBack).Delay(0.1f * i).OnComplete(() =>
            {
                Destroy(icon);
                left--;
                if (left == 0 && onEnd != null)
                {
                    onEnd();
                }
            }));
        }
    }
}
