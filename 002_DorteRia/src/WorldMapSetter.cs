/*
 * Keeps the stages the world map shows: the stage in view and the one below and above it, each
 * drawn by a Stage_X of this object (there are as many as are kept). Camera3DScroller sets
 * currentViewStage as the map scrolls and calls LoadStage, which hands the stages that left the
 * view to the ones that came into it and draws those again.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldMapSetter : MonoBehaviour
{
    public int currentViewStage;
    public Dictionary<int, Stage_X> stageList = new Dictionary<int, Stage_X>();

    public void LoadStage()
    {
        Stage_X[] stages = GetComponentsInChildren<Stage_X>(true);
        int first = Mathf.Clamp(currentViewStage - 1, 1, Mathf.Max(1, StaticSet.MAX_STAGE + 2 - stages.Length));
        List<Stage_X> free = new List<Stage_X>(stages);
        Dictionary<int, Stage_X> kept = new Dictionary<int, Stage_X>();
        foreach (KeyValuePair<int, Stage_X> pair in stageList)
        {
            if (pair.Key >= first && pair.Key < first + stages.Length)
            {
                kept.Add(pair.Key, pair.Value);
                free.Remove(pair.Value);
            }
        }
        for (int stageNum = first; stageNum < first + stages.Length; stageNum++)
        {
            if (!kept.ContainsKey(stageNum))
            {
                Stage_X stage = free[0];
                free.RemoveAt(0);
                stage.gameObject.SetActive(true);
                stage.Reset(stageNum);
                kept.Add(stageNum, stage);
            }
        }
        stageList = kept;
    }
}
