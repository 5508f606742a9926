/*
 * Plain data holder for one bubble: five type values from Define_GamePlay, plus integer X and Y
 * positions.
 */
using UnityEngine;

public class BubbleData{

    public Define_GamePlay.BubbleType bubbleType;
    public Define_GamePlay.CollectType collectType;
    public Define_GamePlay.ObstacleType obstacleType;
    public Define_GamePlay.PlugType plugType;
    public Define_GamePlay.ClusterType clusterType;

    public int PosX;
    public int PosY;
}
