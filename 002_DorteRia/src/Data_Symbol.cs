/*
 * Plain data for one symbol: reel, position, sprite ID and movement settings.
 */
using UnityEngine;

public class Data_Symbol  {

    public int Reel;
    public int Pos;
    public int SpriteID; /* 심볼 아이디 */   
    public int MoveEndPos = 5;
    public bool MoreMove = true;
}
