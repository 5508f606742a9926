using System.Collections.Generic;
using UnityEngine;

public class GamePlay_BubbleSetter : MonoBehaviour
{
    public Bubble[,] Bubble_Tile;
    public Transform Bubble_Set_Transform;
    public Transform DropingBubble_Set_Transform;
    public List<Bubble> HoneyChip_Obj_List = new List<Bubble>();
    public GamePlay_GameClearManager gamePlay_GameClearManager;
    public GamePlay_ShootManager gamePlay_ShootManager;
    public bool isFirstCrystal_Green;
    public bool isFirstCrystal_Purple;
    public bool isFirstCrystal_Red;
    public bool isFirstCrystal_Yellow;

    public void Force_Start() { throw new System.NotImplementedException("[5 gameplay]"); }

    public int GetLastPos() { throw new System.NotImplementedException("[5 gameplay]"); }

    public void SetBubblePositionTop() { throw new System.NotImplementedException("[5 gameplay]"); }

    public void CheckBossModeChange() { throw new System.NotImplementedException("[5 gameplay]"); }

    public void Clear_RemainBubble() { throw new System.NotImplementedException("[5 gameplay]"); }

    public int Get_RandNum(int colorIndex) { throw new System.NotImplementedException("[5 gameplay]"); }

    public void RotatingT3HoneyChipStart() { throw new System.NotImplementedException("[5 gameplay]"); }
}
