/*
 * Decides which bubbles on the shared static GamePlayDatas.Bubble_Tile grid are removed after a
 * hit, and finds bubbles left cut off afterwards. Each public check builds a list that starts with
 * the hit bubble. The normal and rainbow checks flood-fill same-type bubbles, the bomb check takes
 * the six hex neighbours, and the feather check takes a horizontal span. The list then gets the
 * stone list from Bubble.CheckBrokenStoneArround where that is called, is added to
 * GamePlayDatas.DestroyBubble_Count and is normally handed to
 * GamePlay_DestroyBubble.DestroyBubble. The grid is an offset hex layout: even rows reach diagonal
 * neighbours at columns X-1 and X, odd rows at X and X+1. FindFloatingBubble flood-fills from
 * anchor cells and appends every unreached occupied cell to the destroyer's floatingBubbleList.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps no grid of its own. Every check indexes GamePlayDatas.Bubble_Tile directly, so that array
/// must be built and sized before any method here runs.
/// </summary>
public class GamePlay_SameBubbleFinder : MonoBehaviour
{
    /// <summary>
    /// Receives every destroy list and owns floatingBubbleList, which FindFloatingBubble appends
    /// to. Force_Start never looks it up, so it must be assigned in the inspector.
    /// </summary>
    public GamePlay_DestroyBubble gamePlay_DestroyBubble;
    /// <summary>
    /// Supplies GetLastPos and, in honey chip mode, HoneyChip_Obj_List. Like the destroyer, it is
    /// never looked up by name here.
    /// </summary>
    public GamePlay_BubbleSetter gamePlay_BubbleSetter;
    /// <summary>
    /// Looked up by name when empty. The bomb check reads its gamePlay_ShootManager.mReadyBubble,
    /// and several no-match paths call its Before_ClearCheck and Check_GameClear.
    /// </summary>
    public GamePlay_GameClearManager gamePlay_GameClearManager;
    /// <summary>
    /// Looked up by name when empty. AddCombo raises the combo on successful hits; RemoveCombo
    /// drops it on misses.
    /// </summary>
    public GamePlay_ComboManager gamePlay_ComboManager;
    /// <summary>
    /// Looked up by name when empty. It plays the rainbow effect and carries the
    /// isRainbowBubble_Destroyed flag, which is set before several DestroyBubble calls.
    /// </summary>
    public GamePlay_EffectManager gamePlay_EffectManager;
    /// <summary>
    /// While true, a failed CheckSameBubble leaves the combo as it is instead of calling
    /// RemoveCombo. The field is public; this class only resets it to false.
    /// </summary>
    public bool isHoneyChipBreak;

    /// <summary>
    /// Force_Start is public, so this same setup can also be run before Start.
    /// </summary>
    private void Start()
    {
        Force_Start();
    }
    /// <summary>
    /// Fills only references that are still null, using GameObject.Find with exact scene object
    /// names. If no object has that name, Find returns null and the chained GetComponent call
    /// throws.
    /// </summary>
    public void Force_Start()
    {
        if (gamePlay_GameClearManager ==null)
        {
            gamePlay_GameClearManager = GameObject.Find("GamePlay_GameClearManager").GetComponent<GamePlay_GameClearManager>();
        }
        if (gamePlay_ComboManager == null)
        {
            gamePlay_ComboManager = GameObject.Find("GamePlay_ComboManager").GetComponent<GamePlay_ComboManager>();
        }
        if(gamePlay_EffectManager == null){
            gamePlay_EffectManager = GameObject.Find("GamePlay_EffectManager").GetComponent<GamePlay_EffectManager>();
        }

        // Reset on every call, so calling Force_Start mid-level also turns RemoveCombo back on for
        // misses.
        isHoneyChipBreak = false;
    }

    //버블이 지워지는 함수.
    public bool CheckSameBubble(Bubble _bubble)
    {
        // Destroys the hit bubble's connected same-type group and returns true only when the group
        // has three or more members. Example: a red hit at (4,6) touches a red at (5,6), which
        // touches a red at (5,7). The list grows 1→2→3, so all three are destroyed along with any
        // stones.
        bool sameBubbleCheck = false;
        bool blockBubbleCheck = false;
        List<Bubble> sameBubbleList = new List<Bubble>();
        List<Bubble> SubBubbleList = new List<Bubble>(); //스톤깨지는 부분리스트
        // The hit bubble is seeded first, so the position check in CheckSameBubble_Find never adds
        // it again, and it counts toward the three.
        sameBubbleList.Add(_bubble);
        // Runs on every hit, before the fill. Its results are used only when the match succeeds
        // and are cleared otherwise.
        _bubble.CheckBrokenStoneArround(SubBubbleList);

        // The fill starts at the hit bubble's own cell. If that cell is empty or holds an excluded
        // type, the fill stops at once and the count stays at 1.
        CheckSameBubble_Recv(sameBubbleList,SubBubbleList, _bubble.PosX, _bubble.PosY);

        //같은 버블개수 3개 이상일때 버블 지워지게 함
        
        if (sameBubbleList.Count >= 3)
        {
            sameBubbleCheck = true;
            //3개 이상일때
            //단일체,돌,레드스톤
            if(SubBubbleList.Count > 0)
            {    
                // Stones are appended after the matched group, so they are counted in
                // DestroyBubble_Count and removed by the same DestroyBubble call.
                for(int i = 0 ; i < SubBubbleList.Count;i++)
                {    
                
                    sameBubbleList.Add(SubBubbleList[i]); 
                }
                    
            }
            // Clearing the working list does not drop the stone references already copied into
            // sameBubbleList.
            SubBubbleList.Clear();

            for ( int i = 0 ; i < sameBubbleList.Count;i++)
            {

                // One bubble whose obstacle type is anything other than None or O41 through O49 is
                // enough to stop the combo from rising on this hit.
                if(sameBubbleList[i].CurrentObstacleType != Define_GamePlay.ObstacleType.None &&
                   sameBubbleList[i].CurrentObstacleType != Define_GamePlay.ObstacleType.O48 &&
                   sameBubbleList[i].CurrentObstacleType != Define_GamePlay.ObstacleType.O49 &&
                   sameBubbleList[i].CurrentObstacleType != Define_GamePlay.ObstacleType.O41 &&
                   sameBubbleList[i].CurrentObstacleType != Define_GamePlay.ObstacleType.O42 &&
                   sameBubbleList[i].CurrentObstacleType != Define_GamePlay.ObstacleType.O43 &&
                   sameBubbleList[i].CurrentObstacleType != Define_GamePlay.ObstacleType.O44 &&
                   sameBubbleList[i].CurrentObstacleType != Define_GamePlay.ObstacleType.O45 &&
                   sameBubbleList[i].CurrentObstacleType != Define_GamePlay.ObstacleType.O46 &&
                   sameBubbleList[i].CurrentObstacleType != Define_GamePlay.ObstacleType.O47)
                {
                    blockBubbleCheck = true ;
                }
            }

            // The count is raised before the destroy call and includes merged stones, not just the
            // matched colour group.
            GamePlayDatas.DestroyBubble_Count += sameBubbleList.Count;
            // The hit bubble is passed both as the first argument and as the first entry of the
            // list.
            gamePlay_DestroyBubble.DestroyBubble(_bubble, sameBubbleList); //불릿에 맞았을때 지워지는 버블 함수(공통)
            if(!blockBubbleCheck){
                // The combo is anchored at the hit bubble's transform, even when the group extends
                // far from it.
                gamePlay_ComboManager.AddCombo(_bubble.transform);
            }
            
        }
        else
        {
            if (StaticSet.IS_LOG_INGAME)
            {
                Debug.Log("RemoveCombo");
            }
            SubBubbleList.Clear();
            // On a miss the combo is dropped unless isHoneyChipBreak is set. When it is set, the
            // empty branch leaves the combo unchanged.
            if(!isHoneyChipBreak){
                gamePlay_ComboManager.RemoveCombo();
            }else{

            }
        }
        
        // Only a group of three or more gives true. Stones found next to a failed match neither
        // count nor get destroyed.
        return sameBubbleCheck;
    }

    /// <summary>
    /// Returns true only for an in-range, occupied cell whose bubble type is outside the sixteen
    /// listed and whose obstacle is not O47. That is the same set that halts the flood fill.
    /// Out-of-range coordinates return false instead of throwing, so callers can probe edge
    /// neighbours such as X-1 = -1.
    /// </summary>
    public bool isNullBubbleCheck( int posX, int posY){
        if((posX >=0 && posX < GamePlayDatas.Bubble_Tile.GetLength(0))&&
            (posY >=0 && posY < GamePlayDatas.Bubble_Tile.GetLength(1)))
        {
            // The null test comes first so the type reads below never touch an empty cell.
            if(GamePlayDatas.Bubble_Tile[posX,posY] != null){ 
                if(GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType != Define_GamePlay.BubbleType.D1 &&
                    GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType != Define_GamePlay.BubbleType.Q1 &&
                    GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType != Define_GamePlay.BubbleType.Q2 &&
                    GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType != Define_GamePlay.BubbleType.Q3 &&
                    GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType != Define_GamePlay.BubbleType.Q4 &&
                    GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType != Define_GamePlay.BubbleType.T1 &&
                    GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType != Define_GamePlay.BubbleType.T3 &&
                    GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType != Define_GamePlay.BubbleType.Spider &&
                    GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType != Define_GamePlay.BubbleType.Spider_Arround &&
                    GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType != Define_GamePlay.BubbleType.Larva &&
                    GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType != Define_GamePlay.BubbleType.O41 &&
                    GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType != Define_GamePlay.BubbleType.O42 &&
                    GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType != Define_GamePlay.BubbleType.O43 &&
                    GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType != Define_GamePlay.BubbleType.O44 &&
                    GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType != Define_GamePlay.BubbleType.O45 &&
                    GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType != Define_GamePlay.BubbleType.O46 &&
                    GamePlayDatas.Bubble_Tile[posX, posY].CurrentObstacleType != Define_GamePlay.ObstacleType.O47
                )
             
                {
                        return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// A looser form of isNullBubbleCheck for the feather. Larva, O42, O43, O44 and obstacle O47
    /// are not excluded here, so the feather can remove bubbles that the match and bomb checks
    /// skip.
    /// </summary>
    public bool FeatherIngoreBubbleCheck( int posX, int posY){
        if((posX >=0 && posX < GamePlayDatas.Bubble_Tile.GetLength(0) )&&
           (posY >=0 && posY < GamePlayDatas.Bubble_Tile.GetLength(1) ))
        {
            if(GamePlayDatas.Bubble_Tile[posX,posY] != null){ 
                if( GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType != Define_GamePlay.BubbleType.D1 &&
                    GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType != Define_GamePlay.BubbleType.Q1 &&
                    GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType != Define_GamePlay.BubbleType.Q2 &&
                    GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType != Define_GamePlay.BubbleType.Q3 &&
                    GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType != Define_GamePlay.BubbleType.Q4 &&
                    GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType != Define_GamePlay.BubbleType.T1 &&
                    GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType != Define_GamePlay.BubbleType.T3 &&
                    GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType != Define_GamePlay.BubbleType.Spider &&
                    GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType != Define_GamePlay.BubbleType.Spider_Arround &&
                    GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType != Define_GamePlay.BubbleType.O41 &&
                    GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType != Define_GamePlay.BubbleType.O45 &&
                    GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType != Define_GamePlay.BubbleType.O46
                ){
                    return true;
                }
                else{
                    // Logged for each occupied but excluded cell, without the
                    // StaticSet.IS_LOG_INGAME gate used elsewhere.
                    Debug.LogFormat("깃털 버블 이펙트 무시됨 : {0}, {1}", GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType.ToString(), GamePlayDatas.Bubble_Tile[posX, posY].CurrentObstacleType.ToString());
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Collects the rainbow bubble, each eligible direct neighbour, and every same-type group
    /// connected to those cells, then hands them all to DestroyBubble. Neighbours are taken
    /// whatever their colour.
    /// </summary>
    public bool TestCheckRainbowBubble(Bubble _bubble)
    {
        bool sameBubbleCheck = false;
        List<Bubble> sameBubbleList = new List<Bubble>();
        // testSameBubbleList is fixed after the neighbour probes and decides where fills start.
        // sameBubbleList keeps growing during those fills.
        List<Bubble> testSameBubbleList = new List<Bubble>();
        List<Bubble> SubBubbleList = new List<Bubble>(); //스톤깨지는 부분리스트
        sameBubbleList.Add(_bubble);
        // The stones list is logged but not otherwise used until the merge below.
        _bubble.CheckBrokenStoneArround(SubBubbleList);

        if (StaticSet.IS_LOG_INGAME)
        {
            Debug.Log("SubBubbleList.Count = " + SubBubbleList.Count);
        }
        

        // The rainbow itself is also a fill seed, so bubbles of its own type around it join too,
        // unless its type is excluded.
        testSameBubbleList.Add(_bubble);

        // Even row. For example, (4,6) probes (3,6), (5,6), (3,7), (4,7), (3,5) and (4,5).
        if (_bubble.PosY % 2 == 0)
        {
            // The six probed cells are distinct, so no duplicates enter the two lists during this
            // step.
            if(isNullBubbleCheck( _bubble.PosX - 1, _bubble.PosY)){
                sameBubbleList.Add(GamePlayDatas.Bubble_Tile[_bubble.PosX - 1, _bubble.PosY]);
                testSameBubbleList.Add(GamePlayDatas.Bubble_Tile[_bubble.PosX - 1, _bubble.PosY]);
            }
            if(isNullBubbleCheck( _bubble.PosX + 1, _bubble.PosY)){
                sameBubbleList.Add(GamePlayDatas.Bubble_Tile[_bubble.PosX + 1, _bubble.PosY]);
                testSameBubbleList.Add(GamePlayDatas.Bubble_Tile[_bubble.PosX + 1, _bubble.PosY]);
            }
            if(isNullBubbleCheck( _bubble.PosX - 1, _bubble.PosY + 1)){
                sameBubbleList.Add(GamePlayDatas.Bubble_Tile[_bubble.PosX - 1, _bubble.PosY + 1]);
                testSameBubbleList.Add(GamePlayDatas.Bubble_Tile[_bubble.PosX - 1, _bubble.PosY + 1]);
            }
            if(isNullBubbleCheck( _bubble.PosX, _bubble.PosY + 1)){
                sameBubbleList.Add(GamePlayDatas.Bubble_Tile[_bubble.PosX, _bubble.PosY + 1]);
                testSameBubbleList.Add(GamePlayDatas.Bubble_Tile[_bubble.PosX, _bubble.PosY + 1]);
            }
            if(isNullBubbleCheck( _bubble.PosX - 1, _bubble.PosY - 1)){
                sameBubbleList.Add(GamePlayDatas.Bubble_Tile[_bubble.PosX - 1, _bubble.PosY - 1]);
                testSameBubbleList.Add(GamePlayDatas.Bubble_Tile[_bubble.PosX - 1, _bubble.PosY - 1]);
            }
            if(isNullBubbleCheck( _bubble.PosX, _bubble.PosY - 1)){
                sameBubbleList.Add(GamePlayDatas.Bubble_Tile[_bubble.PosX, _bubble.PosY - 1]);
                testSameBubbleList.Add(GamePlayDatas.Bubble_Tile[_bubble.PosX, _bubble.PosY - 1]);
            }
                
        }
        else
        {
            // Odd row. For example, (4,5) probes (3,5), (5,5), (5,6), (4,6), (5,4) and (4,4).
            if(isNullBubbleCheck( _bubble.PosX - 1, _bubble.PosY)){
                sameBubbleList.Add(GamePlayDatas.Bubble_Tile[_bubble.PosX - 1, _bubble.PosY]);
                testSameBubbleList.Add(GamePlayDatas.Bubble_Tile[_bubble.PosX - 1, _bubble.PosY]);
            }
            if(isNullBubbleCheck( _bubble.PosX + 1, _bubble.PosY)){
                sameBubbleList.Add(GamePlayDatas.Bubble_Tile[_bubble.PosX + 1, _bubble.PosY]);
                testSameBubbleList.Add(GamePlayDatas.Bubble_Tile[_bubble.PosX + 1, _bubble.PosY]);
            }
            if(isNullBubbleCheck( _bubble.PosX + 1, _bubble.PosY + 1)){
                sameBubbleList.Add(GamePlayDatas.Bubble_Tile[_bubble.PosX + 1, _bubble.PosY + 1]);
                testSameBubbleList.Add(GamePlayDatas.Bubble_Tile[_bubble.PosX + 1, _bubble.PosY + 1]);
            }
            if(isNullBubbleCheck( _bubble.PosX, _bubble.PosY + 1)){
                sameBubbleList.Add(GamePlayDatas.Bubble_Tile[_bubble.PosX, _bubble.PosY + 1]);
                testSameBubbleList.Add(GamePlayDatas.Bubble_Tile[_bubble.PosX, _bubble.PosY + 1]);
            }
            if(isNullBubbleCheck( _bubble.PosX + 1, _bubble.PosY - 1)){
                sameBubbleList.Add(GamePlayDatas.Bubble_Tile[_bubble.PosX + 1, _bubble.PosY - 1]);
                testSameBubbleList.Add(GamePlayDatas.Bubble_Tile[_bubble.PosX + 1, _bubble.PosY - 1]);
            }
            if(isNullBubbleCheck( _bubble.PosX, _bubble.PosY - 1)){
                sameBubbleList.Add(GamePlayDatas.Bubble_Tile[_bubble.PosX, _bubble.PosY - 1]);
                testSameBubbleList.Add(GamePlayDatas.Bubble_Tile[_bubble.PosX, _bubble.PosY - 1]);
            }
                
        }

        // Each fill matches its own seed's type, so a rainbow touching a red and a blue neighbour
        // gathers both colour groups. Already listed positions are skipped, so overlapping fills
        // add nothing twice.
        for ( int i = 0; i < testSameBubbleList.Count; i++)
        {
            CheckSameBubble_Recv(sameBubbleList, SubBubbleList, testSameBubbleList[i].PosX, testSameBubbleList[i].PosY);
        }

        // The rainbow effect plays at the rainbow's position before the destroy step.
        gamePlay_EffectManager.RainBowBubble_Destroy_Effect(_bubble.transform);

        if(sameBubbleList.Count >= 1)
        {
            sameBubbleCheck = true;

            bool blockBubbleCheck = false;

            //단일체,돌,레드스톤
            if(SubBubbleList.Count > 0)
            {
                if (StaticSet.IS_LOG_INGAME)
                {
                    Debug.Log("SubBubbleList.Count = " + SubBubbleList.Count);
                }
                for(int i = 0 ; i < SubBubbleList.Count;i++)
                {

                    sameBubbleList.Add(SubBubbleList[i]); 
                }
            }
            
            // Same obstacle rule as CheckSameBubble: any obstacle other than None or O41 through
            // O49 stops the combo from rising.
            for ( int i = 0 ; i < sameBubbleList.Count;i++)
            {

                if(sameBubbleList[i].CurrentObstacleType != Define_GamePlay.ObstacleType.None &&
                   sameBubbleList[i].CurrentObstacleType != Define_GamePlay.ObstacleType.O48 &&
                   sameBubbleList[i].CurrentObstacleType != Define_GamePlay.ObstacleType.O49 &&
                   sameBubbleList[i].CurrentObstacleType != Define_GamePlay.ObstacleType.O41 &&
                   sameBubbleList[i].CurrentObstacleType != Define_GamePlay.ObstacleType.O42 &&
                   sameBubbleList[i].CurrentObstacleType != Define_GamePlay.ObstacleType.O43 &&
                   sameBubbleList[i].CurrentObstacleType != Define_GamePlay.ObstacleType.O44 &&
                   sameBubbleList[i].CurrentObstacleType != Define_GamePlay.ObstacleType.O45 &&
                   sameBubbleList[i].CurrentObstacleType != Define_GamePlay.ObstacleType.O46 &&
                   sameBubbleList[i].CurrentObstacleType != Define_GamePlay.ObstacleType.O47)
                {
                    blockBubbleCheck = true ;
                }
            }
            // Here the combo is updated before DestroyBubble runs, the reverse of the order in
            // CheckSameBubble.
            if(!blockBubbleCheck){
                gamePlay_ComboManager.AddCombo(_bubble.transform);
            }

            SubBubbleList.Clear();
            GamePlayDatas.DestroyBubble_Count += sameBubbleList.Count;
            // Raised before DestroyBubble so that the flag is already set while the destroy runs.
            gamePlay_EffectManager.isRainbowBubble_Destroyed = true;
            gamePlay_DestroyBubble.DestroyBubble(_bubble, sameBubbleList);
        }
        else
        {
            if (StaticSet.IS_LOG_INGAME)
            {
                Debug.Log("SubBubbleList.Count = " + SubBubbleList.Count);
            }

            if (SubBubbleList.Count > 0)
            {
                if (StaticSet.IS_LOG_INGAME)
                {
                    Debug.Log("SubBubbleList.Count = " + SubBubbleList.Count);
                }
                for (int i = 0; i < SubBubbleList.Count; i++)
                {

                    sameBubbleList.Add(SubBubbleList[i]);
                }
            }

            GamePlayDatas.DestroyBubble_Count += sameBubbleList.Count;
            gamePlay_EffectManager.isRainbowBubble_Destroyed = true;
            gamePlay_DestroyBubble.DestroyBubble(_bubble, sameBubbleList);

            gamePlay_GameClearManager.Before_ClearCheck();
            SubBubbleList.Clear();
            if(gamePlay_GameClearManager.FloatingCollect_Count <= 0){
                gamePlay_GameClearManager.Check_GameClear();
            }
        }
        return sameBubbleCheck;
    }

    //폭탄 버블이 맞았을 때 지워지는 버블 체크 
    public bool CkeckBombBubble(Bubble _bubble)
    {
        // Collects the bomb bubble and up to six direct neighbours that pass isNullBubbleCheck.
        // There is no flood fill or type match. For example, a bomb at (4,6) takes at most seven
        // bubbles plus any stones.
        bool sameBubbleCheck = false;
        List<Bubble> sameBubbleList = new List<Bubble>();
        List<Bubble> SubBubbleList = new List<Bubble>(); //스톤깨지는 부분리스트
        sameBubbleList.Add(_bubble);

        // The sound plays before any grid read, whatever the outcome.
        AudioPlay_Manager.BuggleFriends_OscarBomb();

        _bubble.CheckBrokenStoneArround(SubBubbleList);

        if (StaticSet.IS_LOG_INGAME)
        {
            Debug.Log("SubBubbleList.Count = " + SubBubbleList.Count);
        }
        
        // Same neighbour pattern as the rainbow check, but nothing is expanded from the
        // neighbours.
        if (_bubble.PosY % 2 == 0)
        {
            if(isNullBubbleCheck( _bubble.PosX - 1, _bubble.PosY)){
                sameBubbleList.Add(GamePlayDatas.Bubble_Tile[_bubble.PosX - 1, _bubble.PosY]);
            }
            if(isNullBubbleCheck( _bubble.PosX + 1, _bubble.PosY)){
                sameBubbleList.Add(GamePlayDatas.Bubble_Tile[_bubble.PosX + 1, _bubble.PosY]);
            }
            if(isNullBubbleCheck( _bubble.PosX - 1, _bubble.PosY + 1)){
                sameBubbleList.Add(GamePlayDatas.Bubble_Tile[_bubble.PosX - 1, _bubble.PosY + 1]);
            }
            if(isNullBubbleCheck( _bubble.PosX, _bubble.PosY + 1)){
                sameBubbleList.Add(GamePlayDatas.Bubble_Tile[_bubble.PosX, _bubble.PosY + 1]);
            }
            if(isNullBubbleCheck( _bubble.PosX - 1, _bubble.PosY - 1)){
                sameBubbleList.Add(GamePlayDatas.Bubble_Tile[_bubble.PosX - 1, _bubble.PosY - 1]);
            }
            if(isNullBubbleCheck( _bubble.PosX, _bubble.PosY - 1)){
                sameBubbleList.Add(GamePlayDatas.Bubble_Tile[_bubble.PosX, _bubble.PosY - 1]);
            }
        }
        else
        {
            if(isNullBubbleCheck( _bubble.PosX - 1, _bubble.PosY)){
                sameBubbleList.Add(GamePlayDatas.Bubble_Tile[_bubble.PosX - 1, _bubble.PosY]);
            }
            if(isNullBubbleCheck( _bubble.PosX + 1, _bubble.PosY)){
                sameBubbleList.Add(GamePlayDatas.Bubble_Tile[_bubble.PosX + 1, _bubble.PosY]);
            }
            if(isNullBubbleCheck( _bubble.PosX + 1, _bubble.PosY + 1)){
                sameBubbleList.Add(GamePlayDatas.Bubble_Tile[_bubble.PosX + 1, _bubble.PosY + 1]);
            }
            if(isNullBubbleCheck( _bubble.PosX, _bubble.PosY + 1)){
                sameBubbleList.Add(GamePlayDatas.Bubble_Tile[_bubble.PosX, _bubble.PosY + 1]);
            }
            if(isNullBubbleCheck( _bubble.PosX + 1, _bubble.PosY - 1)){
                sameBubbleList.Add(GamePlayDatas.Bubble_Tile[_bubble.PosX + 1, _bubble.PosY - 1]);
            }
            if(isNullBubbleCheck( _bubble.PosX, _bubble.PosY - 1)){
                sameBubbleList.Add(GamePlayDatas.Bubble_Tile[_bubble.PosX, _bubble.PosY - 1]);
            }
        }

        if(sameBubbleList.Count >= 1)
        {
            sameBubbleCheck = true;
            // Same obstacle rule as the other checks decides whether the combo rises.
            bool blockBubbleCheck = false;

            //단일체,돌,레드스톤
            if(SubBubbleList.Count > 0)
            {
                if (StaticSet.IS_LOG_INGAME)
                {
                    Debug.Log("SubBubbleList.Count = " + SubBubbleList.Count);
                }
                for(int i = 0 ; i < SubBubbleList.Count;i++)
                {

                    sameBubbleList.Add(SubBubbleList[i]); 
                }
            }
            for ( int i = 0 ; i < sameBubbleList.Count;i++)
            {

                if(sameBubbleList[i].CurrentObstacleType != Define_GamePlay.ObstacleType.None &&
                   sameBubbleList[i].CurrentObstacleType != Define_GamePlay.ObstacleType.O48 &&
                   sameBubbleList[i].CurrentObstacleType != Define_GamePlay.ObstacleType.O49 &&
                   sameBubbleList[i].CurrentObstacleType != Define_GamePlay.ObstacleType.O41 &&
                   sameBubbleList[i].CurrentObstacleType != Define_GamePlay.ObstacleType.O42 &&
                   sameBubbleList[i].CurrentObstacleType != Define_GamePlay.ObstacleType.O43 &&
                   sameBubbleList[i].CurrentObstacleType != Define_GamePlay.ObstacleType.O44 &&
                   sameBubbleList[i].CurrentObstacleType != Define_GamePlay.ObstacleType.O45 &&
                   sameBubbleList[i].CurrentObstacleType != Define_GamePlay.ObstacleType.O46 &&
                   sameBubbleList[i].CurrentObstacleType != Define_GamePlay.ObstacleType.O47)
                {
                    blockBubbleCheck = true ;
                }
            }
            if(!blockBubbleCheck){
                gamePlay_ComboManager.AddCombo(_bubble.transform);
            }

            SubBubbleList.Clear();

            // This reads through gamePlay_ShootManager.mReadyBubble, so both must be set whenever
            // a bomb is checked. If the ready bubble is a FireBall, no count is added.
            if (gamePlay_GameClearManager.gamePlay_ShootManager.mReadyBubble.CurrentBubbleType != Define_GamePlay.BubbleType.FireBall)
            {//폭탄 버블과 소피아 깃털버블로 터트릴경우 count 체크 
                GamePlayDatas.DestroyBubble_Count += sameBubbleList.Count;
                // DestroyBubble receives the whole list here, merged stones included.
                gamePlay_DestroyBubble.DestroyBubble(_bubble, sameBubbleList);
            }
            else
            {
                for (int i = 0; i < sameBubbleList.Count; i++)
                {
                    // The FireBall path resets every listed cell by coordinates instead of
                    // destroying it. That includes merged stones and the bomb itself.
                    gamePlay_DestroyBubble.ResetBubble(sameBubbleList[i].PosX, sameBubbleList[i].PosY);
                }
            }
        }
        else
        {
            if (StaticSet.IS_LOG_INGAME)
            {
                Debug.Log("SubBubbleList.Count = " + SubBubbleList.Count);
            }

            if (SubBubbleList.Count > 0)
            {
                if (StaticSet.IS_LOG_INGAME)
                {
                    Debug.Log("SubBubbleList.Count = " + SubBubbleList.Count);
                }
                for (int i = 0; i < SubBubbleList.Count; i++)
                {

                    sameBubbleList.Add(SubBubbleList[i]);
                }
            }

            GamePlayDatas.DestroyBubble_Count += sameBubbleList.Count;
            gamePlay_EffectManager.isRainbowBubble_Destroyed = true;
            gamePlay_DestroyBubble.DestroyBubble(_bubble, sameBubbleList);

            gamePlay_GameClearManager.Before_ClearCheck();
            SubBubbleList.Clear();
            if(gamePlay_GameClearManager.FloatingCollect_Count <= 0){
                gamePlay_GameClearManager.Check_GameClear();
            }
        }
        
        return sameBubbleCheck;
    }

    /// <summary>
    /// Expands the fill from one cell. It stops on out-of-range, empty or excluded cells, and
    /// otherwise probes the six hex neighbours through CheckSameBubble_Find. This method never adds
    /// the cell itself; callers must list it first, or it could be re-added by a neighbour's probe.
    /// </summary>
    private void CheckSameBubble_Recv(List<Bubble> sameBubbleList, List<Bubble> SubBubbleList, int posX, int posY)
    {
        if (posX >= 0 && posX < GamePlayDatas.Bubble_Tile.GetLength(0) && posY >= 0 && posY < GamePlayDatas.Bubble_Tile.GetLength(1))
        {
             
            if (GamePlayDatas.Bubble_Tile[posX, posY] == null || 
                GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.D1 ||
                GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.Q1 ||
                GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.Q2 ||
                GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.Q3 ||
                GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.Q4 ||
                GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.T1 ||
                GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.T3 ||
                GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.Spider ||
                GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.Spider_Arround ||
                GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.Larva ||
                GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.O41 ||
                GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.O42 ||
                GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.O43 ||
                GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.O44 ||
                GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.O45 ||
                GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.O46 ||
                GamePlayDatas.Bubble_Tile[posX, posY].CurrentObstacleType == Define_GamePlay.ObstacleType.O47 )
            {
                return;
            }
           
            // Read once so that all six probes compare against the same type.
            Define_GamePlay.BubbleType findBubbleType = GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType;

            // Even rows probe diagonals at X-1 and X. Odd rows use X and X+1, matching the
            // neighbour tables in the rainbow and bomb checks.
            if (posY % 2 == 0)
            {
                CheckSameBubble_Find(sameBubbleList, SubBubbleList, findBubbleType, posX - 1, posY);
                CheckSameBubble_Find(sameBubbleList, SubBubbleList, findBubbleType, posX + 1, posY);
                CheckSameBubble_Find(sameBubbleList, SubBubbleList, findBubbleType, posX - 1, posY + 1);
                CheckSameBubble_Find(sameBubbleList, SubBubbleList, findBubbleType, posX, posY + 1);
                CheckSameBubble_Find(sameBubbleList, SubBubbleList, findBubbleType, posX - 1, posY - 1);
                CheckSameBubble_Find(sameBubbleList, SubBubbleList, findBubbleType, posX, posY - 1);
            }
            else
            {
                CheckSameBubble_Find(sameBubbleList, SubBubbleList, findBubbleType, posX - 1, posY);
                CheckSameBubble_Find(sameBubbleList, SubBubbleList, findBubbleType, posX + 1, posY);
                CheckSameBubble_Find(sameBubbleList, SubBubbleList, findBubbleType, posX + 1, posY + 1);
                CheckSameBubble_Find(sameBubbleList, SubBubbleList, findBubbleType, posX, posY + 1);
                CheckSameBubble_Find(sameBubbleList, SubBubbleList, findBubbleType, posX + 1, posY - 1);
                CheckSameBubble_Find(sameBubbleList, SubBubbleList, findBubbleType, posX, posY - 1);
            }

        }
    }
    //찾는 부분.
    private void CheckSameBubble_Find(List<Bubble> sameBubbleList,List<Bubble> SubBubbleList, Define_GamePlay.BubbleType bType, int posX, int posY)
    {
        // Adds one neighbour and recurses from it when the cell is in range, occupied, not
        // excluded, of type bType and not yet listed. This mutual recursion with
        // CheckSameBubble_Recv can reach the size of the group in depth. Any exception inside,
        // including one from deeper recursion, is caught and ignored, which ends only that branch
        // of the search.
        try
        {
            // Bounds and null are checked before any type read, so edge probes such as X+1 past
            // the last column are silently dropped.
            if ((posX >= 0 && posX < GamePlayDatas.Bubble_Tile.GetLength(0)) &&
              (posY >= 0 && posY < GamePlayDatas.Bubble_Tile.GetLength(1)) && 
              (GamePlayDatas.Bubble_Tile[posX,posY] != null))
            {
                // Excluded cells return before the type comparison, so they never join a group
                // even when their type equals bType.
                if (GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.D1 ||
                    GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.Q1 ||
                    GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.Q2 ||
                    GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.Q3 ||
                    GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.Q4 ||
                    GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.T1 ||
                    GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.T3 ||
                    GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.Spider ||
                    GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.Spider_Arround ||
                    GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.Larva ||
                    GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.O41 ||
                    GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.O42 ||
                    GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.O43 ||
                    GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.O44 ||
                    GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.O45 ||
                    GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.O46 ||
                    GamePlayDatas.Bubble_Tile[posX, posY].CurrentObstacleType == Define_GamePlay.ObstacleType.O47)
                {
                    return;
                }
                if (GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == bType)
                {
                    // Duplicates are found by comparing PosX and PosY with the tile's bubble, not
                    // by reference. The scan is linear, so each probe costs time proportional to
                    // the group's current size.
                    Bubble findBubble = sameBubbleList.Find(delegate (Bubble b)
                    {
                        if (b.PosX == GamePlayDatas.Bubble_Tile[posX, posY].PosX && b.PosY == GamePlayDatas.Bubble_Tile[posX, posY].PosY)
                        {
                            return true;
                        }
                        return false;
                    });

                    if(findBubble == null)
                    {
                        // The bubble is added before recursing, so the deeper probes see it as
                        // listed and never return to this cell.
                        sameBubbleList.Add(GamePlayDatas.Bubble_Tile[posX, posY]);
                        CheckSameBubble_Recv(sameBubbleList,  SubBubbleList, posX, posY);
                    }

                }
            }
        }catch(System.Exception)
        {
        }
    }

    public int GetLastViewPos()
    {
        // For example, a last row of 20 with ViewBubbleCount 12 gives 8, and a last row of 5 gives
        // -7, which is clamped to 0.
        int lastView = gamePlay_BubbleSetter.GetLastPos() - GamePlayDatas.ViewBubbleCount;
        if (lastView < 0)
        {
            lastView = 0;
        }

        return lastView;
    }

    /// <summary>
    /// State shared between FindFloatingBubble and FindFloatingBubble_Find. lastBubblePos caps
    /// which rows the fill may enter.
    /// </summary>
    int lastViewPos = 0;
    int lastBubblePos = 0;
    /// <summary>
    /// Marks as floating every occupied cell in rows lastViewPos through GetLastPos that cannot be
    /// reached from the anchors. The anchors are the honey chip bubbles in honey chip mode, or
    /// otherwise the occupied cells of row lastViewPos. Results are appended to
    /// gamePlay_DestroyBubble.floatingBubbleList, and this method never clears that list.
    /// </summary>
    public void FindFloatingBubble()
    {
        
        List<Bubble> floatingFindBubbleList = new List<Bubble>();

        // Reset to 0 on every call, so both the anchor row and the scan below begin at row 0.
        lastViewPos = 0;
        int lastBubble = gamePlay_BubbleSetter.GetLastPos();
        // Must be stored before the fill starts, because FindFloatingBubble_Find reads it on every
        // probe.
        lastBubblePos = lastBubble;

        int findPos = 0;
        if(GamePlayDatas.GameMode == GamePlayDatas.GameMode_HoneyChip){
            // Null entries are skipped. Each remaining entry's Bubble component gives the anchor
            // coordinates, and its cell joins the connected list through the fill's self-probe.
            for(int i = 0 ; i < gamePlay_BubbleSetter.HoneyChip_Obj_List.Count ; i++){
                if(gamePlay_BubbleSetter.HoneyChip_Obj_List[i] != null){
                    FindFloatingBubble_Recv(floatingFindBubbleList, gamePlay_BubbleSetter.HoneyChip_Obj_List[i].GetComponent<Bubble>().PosX, gamePlay_BubbleSetter.HoneyChip_Obj_List[i].GetComponent<Bubble>().PosY);
                }
            }
        }else{
            // Indexes Bubble_Tile directly with MaxWidth, so MaxWidth must not exceed the array's
            // first dimension.
            for (int i = 0; i < GamePlayDatas.MaxWidth; i++)
            {
                if (GamePlayDatas.Bubble_Tile[i, lastViewPos] != null)
                {
                    FindFloatingBubble_Recv(floatingFindBubbleList, i, lastViewPos);
                }
            }
        }
        bool findCheck = false;
        // For example, if the anchors connect through (2,0) and (2,1), an occupied (5,3) with no
        // occupied path to them is added to floatingBubbleList. Row lastBubble is included, so it
        // must lie inside the array.
        for ( int i = 0; i < GamePlayDatas.MaxWidth; i++)
        {
            for(int j = lastViewPos; j <= lastBubble; j++)
            {
                if(GamePlayDatas.Bubble_Tile[i,j]!= null)
                {
                    findCheck = false;
                    // Linear search by position. The cost per occupied cell grows with the number
                    // of connected bubbles.
                    for(int k = 0; k < floatingFindBubbleList.Count; k++)
                    {
                        if (floatingFindBubbleList[k].PosX == i && floatingFindBubbleList[k].PosY == j)
                        {
                            findCheck = true;
                            break;
                        }
                    }
                    if (!findCheck && j >= lastViewPos && j <= lastBubble && i >= 0 && i < GamePlayDatas.MaxWidth)
                    {
                        gamePlay_DestroyBubble.floatingBubbleList.Add(GamePlayDatas.Bubble_Tile[i, j]);

                    }
                }
            }
        }

    }

    //lastviewbubble을 찾는 함수.
    private void FindFloatingBubble_Recv(List<Bubble> floatingBubbleList, int posX, int posY)
    {
        // Unlike the match fill, this fill has no type or exclusion filter: any occupied cell
        // connects. It first probes the cell itself, which is how the anchors enter the list.
        if ((posX > -1 && posX < GamePlayDatas.Bubble_Tile.GetLength(0)) &&
         (posY > -1 && posY < GamePlayDatas.Bubble_Tile.GetLength(1)))
        {
            if (posY % 2 == 0)
            {
                // The self-probe is harmless for cells already listed, because Find rejects them.
                FindFloatingBubble_Find(floatingBubbleList, posX, posY);

                FindFloatingBubble_Find(floatingBubbleList, posX - 1, posY);
                FindFloatingBubble_Find(floatingBubbleList, posX + 1, posY);
                FindFloatingBubble_Find(floatingBubbleList, posX - 1, posY + 1);
                FindFloatingBubble_Find(floatingBubbleList, posX, posY + 1);
                FindFloatingBubble_Find(floatingBubbleList, posX - 1, posY - 1);
                FindFloatingBubble_Find(floatingBubbleList, posX, posY - 1);

            }
            else
            {
                FindFloatingBubble_Find(floatingBubbleList, posX, posY);

                FindFloatingBubble_Find(floatingBubbleList, posX - 1, posY);
                FindFloatingBubble_Find(floatingBubbleList, posX + 1, posY);
                FindFloatingBubble_Find(floatingBubbleList, posX + 1, posY + 1);
                FindFloatingBubble_Find(floatingBubbleList, posX, posY + 1);
                FindFloatingBubble_Find(floatingBubbleList, posX + 1, posY - 1);
                FindFloatingBubble_Find(floatingBubbleList, posX, posY - 1);
            }
        }
    }

    private void FindFloatingBubble_Find(List<Bubble> floatingBubbleList, int posX, int posY)
    {
        // Accepts an in-range, occupied cell that is not yet listed and lies no further than
        // lastBubblePos, then adds it and recurses from it.
        if ((posX > -1 && posX < GamePlayDatas.Bubble_Tile.GetLength(0)) &&
            (posY > -1 && posY < GamePlayDatas.Bubble_Tile.GetLength(1))&&
            (GamePlayDatas.Bubble_Tile[posX, posY] != null)&&
            (GamePlayDatas.Bubble_Tile[posX, posY] != null))
        {
            
            Bubble findBubble = floatingBubbleList.Find(delegate (Bubble b)
            {
                if (b.PosX == GamePlayDatas.Bubble_Tile[posX, posY].PosX && b.PosY == GamePlayDatas.Bubble_Tile[posX, posY].PosY)
                {
                    return true;
                }
                return false;
            });
              
            // For example, with lastBubblePos 9, a bubble in row 10 is never added and cannot act
            // as a bridge between two listed regions.
            if (findBubble == null && lastBubblePos >= posY)
            {
                floatingBubbleList.Add(GamePlayDatas.Bubble_Tile[posX, posY]);
                FindFloatingBubble_Recv(floatingBubbleList, posX, posY);
            }

        }
    }


    //깃털 사용시 오른쪽 3칸 왼쪽 3칸 터지게 하기 버블 확인 코드
    public bool CkeckFeatherBubble(Bubble _bubble)
    {
        // Destroys the feather bubble plus up to three eligible cells on each side in its own row.
        // There is no type match and no stones list, so at most seven bubbles go at once.
        bool sameBubbleCheck = false;
        bool blockBubbleCheck = false;

        // Cells reached on each side of the feather.
        int destroyBubbleCount = 3;

        List<Bubble> sameDestroyList = new List<Bubble>();
        sameDestroyList.Add(_bubble);

        AudioPlay_Manager.BuggleFriends_SophiaFeather();

        // The right end is capped at column 11. For example, PosX 9 gives 12, capped to 11, so
        // only 10 and 11 are probed; PosX 5 probes 6, 7 and 8.
        int toMax = _bubble.PosX + destroyBubbleCount ;
        if(toMax > 11){
            toMax = 11;
        }
        for(int i = _bubble.PosX + 1 ; i <= toMax ; i++){
            // Empty, out-of-range and excluded cells are skipped without ending the loop, so the
            // span can pass gaps.
            if(FeatherIngoreBubbleCheck(i, _bubble.PosY)){
                sameDestroyList.Add(GamePlayDatas.Bubble_Tile[i, _bubble.PosY]);
            }
        }

        // Stops at column 0. For example, PosX 1 probes only column 0, and PosX 5 probes 4, 3 and
        // 2.
        for(int i = _bubble.PosX - 1 ; i >= 0 && i >= _bubble.PosX - destroyBubbleCount ; i--){
            if(FeatherIngoreBubbleCheck(i, _bubble.PosY)){
                sameDestroyList.Add(GamePlayDatas.Bubble_Tile[i, _bubble.PosY]);
            }
        }

        
        // Anything beyond the feather itself counts as a hit.
        if(sameDestroyList.Count > 1)
        {
            sameBubbleCheck = true;

            for ( int i = 0 ; i < sameDestroyList.Count;i++)
            {

                // Same obstacle rule as the other checks for deciding whether the combo rises.
                if(sameDestroyList[i].CurrentObstacleType != Define_GamePlay.ObstacleType.None &&
                   sameDestroyList[i].CurrentObstacleType != Define_GamePlay.ObstacleType.O48 &&
                   sameDestroyList[i].CurrentObstacleType != Define_GamePlay.ObstacleType.O49 &&
                   sameDestroyList[i].CurrentObstacleType != Define_GamePlay.ObstacleType.O41 &&
                   sameDestroyList[i].CurrentObstacleType != Define_GamePlay.ObstacleType.O42 &&
                   sameDestroyList[i].CurrentObstacleType != Define_GamePlay.ObstacleType.O43 &&
                   sameDestroyList[i].CurrentObstacleType != Define_GamePlay.ObstacleType.O44 &&
                   sameDestroyList[i].CurrentObstacleType != Define_GamePlay.ObstacleType.O45 &&
                   sameDestroyList[i].CurrentObstacleType != Define_GamePlay.ObstacleType.O46 &&
                   sameDestroyList[i].CurrentObstacleType != Define_GamePlay.ObstacleType.O47)
                {
                    blockBubbleCheck = true ;
                }
            }
            if(!blockBubbleCheck){
                gamePlay_ComboManager.AddCombo(_bubble.transform);
            }
            
            GamePlayDatas.DestroyBubble_Count += sameDestroyList.Count;
            gamePlay_DestroyBubble.DestroyBubble(_bubble, sameDestroyList);
        }
        else
        {
            // Only the feather bubble is destroyed. The combo is dropped without consulting
            // isHoneyChipBreak.
            gamePlay_ComboManager.RemoveCombo();
            GamePlayDatas.DestroyBubble_Count += sameDestroyList.Count;
            gamePlay_EffectManager.isRainbowBubble_Destroyed = true;
            gamePlay_DestroyBubble.DestroyBubble(_bubble, sameDestroyList);

            // Check_GameClear runs only when FloatingCollect_Count is zero or less after
            // Before_ClearCheck.
            gamePlay_GameClearManager.Before_ClearCheck();
            if(gamePlay_GameClearManager.FloatingCollect_Count <= 0){
                gamePlay_GameClearManager.Check_GameClear();
            }
        }
        // True when the feather took at least one other cell.
        return sameBubbleCheck;
    }
}
