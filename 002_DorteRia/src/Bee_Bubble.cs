/*
 * A bee let out of its bubble (the pooled "Obstacle_*bee_re" that Bubble.Bee_Anim_Goal holds): it
 * flies to the goal counter, which counts it, as EffectManager.Tween_End counts a honey chip; the
 * last one to land checks the level's end.
 */
using UnityEngine;
using Holoville.HOTween;
using PathologicalGames;

public class Bee_Bubble : MonoBehaviour
{
    /// <summary>beeKind: 1 honeybee, 2 workbee, 3 general bee (only the picture differs).</summary>
    public void MoveTo_TargetUI(int beeKind)
    {
        GamePlay_GameClearManager clearManager = GameObject.Find("GamePlay_GameClearManager").GetComponent<GamePlay_GameClearManager>();
        transform.parent = null;
        gameObject.SetActive(true);
        HOTween.To(transform, 0.8f, new TweenParms()
            .Prop("position", clearManager.Goal_Img_Port.transform.position)
            .OnComplete(() => Arrived(clearManager)));
    }

    void Arrived(GamePlay_GameClearManager clearManager)
    {
        clearManager.Collect_Count -= 1;
        clearManager.FloatingCollect_Count -= 1;
        clearManager.SetClearCount();
        clearManager.TargetUI_Effect();
        if (PoolManager.Pools["PoolManager"].IsSpawned(transform))
            PoolManager.Pools["PoolManager"].Despawn(transform);
        if (GamePlayDatas.DestroyBubble_Count < 1)
        {
            clearManager.Before_ClearCheck();
            clearManager.Check_GameClear();
        }
    }
}
