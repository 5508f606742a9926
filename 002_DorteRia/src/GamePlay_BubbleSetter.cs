/*
 * Builds a level's board from its map_data and keeps the board in view.
 *
 * map_data lists the rows from the ceiling down, separated by "|"; a row's cells are separated by
 * "," (12 cells on even rows, 11 on odd rows, which sit half a cell to the right). A cell is "0"
 * (empty) or "<BubbleType>[:<ObstacleType>][:P]": the Define_GamePlay.BubbleType number of the
 * bubble (1-4 colours, 41-46 blockers, 53-55 for colours under ice, crystal or smoke, 101-104 bees,
 * 111-113 honeycombs in boss mode and honey chips in honey-chip mode), the ObstacleType number of
 * the bug or obstacle it carries (0 for none), and P for a plug (beehive) bubble. The six cells
 * around a honey chip are filled with D1 bubbles that belong to it.
 */
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using Holoville.HOTween;

/// <summary>
/// Force_Start must run before the other methods, since it creates Bubble_Tile and shares it
/// through GamePlayDatas. After each turn, SetBubblePositionTop keeps the lowest row in view and
/// checks the level's end.
/// </summary>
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

    /// <summary>
    /// Indexed by colour number minus 1, so colour 1 uses "Green_Bubble" and colour 4 uses
    /// "Yellow_Bubble".
    /// </summary>
    static readonly string[] ColourPrefabs = { "Green_Bubble", "Purple_Bubble", "Red_Bubble", "Yellow_Bubble" };

    /// <summary>
    /// The board's starting height, taken once. Every scroll position is measured from it.
    /// </summary>
    float boardTopY;
    bool isBoardTopKnown;
    Tweener scrollTween;

    public void Force_Start()
    {
        if (gamePlay_GameClearManager == null)
            gamePlay_GameClearManager = GameObject.Find("GamePlay_GameClearManager").GetComponent<GamePlay_GameClearManager>();
        if (gamePlay_ShootManager == null)
            gamePlay_ShootManager = GameObject.Find("GamePlay_ShootManager").GetComponent<GamePlay_ShootManager>();
        // Only the first call reads the position. A later restart would otherwise take a scrolled
        // board as its top.
        if (!isBoardTopKnown)
        {
            boardTopY = Bubble_Set_Transform.localPosition.y;
            isBoardTopKnown = true;
        }

        // Clears the previous level before the new tile array replaces the old one.
        ClearBoard();

        JSON_GAME game = GamePlayDatas.JSONGameRootData.game;
        GamePlayDatas.GameMode = int.Parse(game.controller);
        Bubble_Tile = new Bubble[GamePlayDatas.MaxWidth, GamePlayDatas.MaxHeight];
        GamePlayDatas.Bubble_Tile = Bubble_Tile;
        HoneyChip_Obj_List.Clear();
        isFirstCrystal_Green = isFirstCrystal_Purple = isFirstCrystal_Red = isFirstCrystal_Yellow = true;

        int[] colourCount = new int[4];
        int collectCount = 0;
        // An empty map gives no rows, which leaves an empty board.
        string[] rows = string.IsNullOrEmpty(game.map_data) ? new string[0] : game.map_data.Split('|');
        for (int y = 0; y < rows.Length && y < GamePlayDatas.MaxHeight; y++)
        {
            string[] cells = rows[y].Split(',');
            // Odd rows take one cell fewer. Extra cells, and rows beyond MaxHeight, are ignored.
            for (int x = 0; x < cells.Length && x < GamePlayDatas.MaxWidth - y % 2; x++)
            {
                Bubble bubble = PlaceCell(cells[x].Trim(), x, y);
                if (bubble == null)
                    continue;
                // Only bubbles whose type is 1 to 4 after PlaceCell count toward colours. This
                // includes the 53 to 55 types, which PlaceCell turns into a plain colour.
                int colour = (int)bubble.CurrentBubbleType - 1;
                if (colour >= 0 && colour < 4)
                    colourCount[colour]++;
                // Counts boss honeycombs and honey chips. This becomes the number to collect in
                // the two collecting modes.
                if (bubble.CurrentHoneyChipType != Define_GamePlay.HoneyChipType.None)
                    collectCount++;
            }
        }
        // HoneyChip_Obj_List is filled only in honey-chip mode, so boss-mode honeycombs get no
        // ring. The rings are added after counting, so they don't affect the colour weights.
        foreach (Bubble chip in HoneyChip_Obj_List.ToArray())
            SurroundHoneyChip(chip);

        // A missing color_count counts as 4 colours.
        SetColourWeights(colourCount, int.Parse(string.IsNullOrEmpty(game.color_count) ? "4" : game.color_count));

        if (GamePlayDatas.GameMode == GamePlayDatas.GameMode_Boss || GamePlayDatas.GameMode == GamePlayDatas.GameMode_HoneyChip)
        {
            gamePlay_GameClearManager.Collect_Count = collectCount;
            gamePlay_GameClearManager.BeforeCollect_Count = collectCount;
            if (GamePlayDatas.GameMode == GamePlayDatas.GameMode_Boss)
                gamePlay_GameClearManager.SetBossGameMode();
            else
                gamePlay_GameClearManager.SetHoneyChipGameMode();
        }

        // Moves the board at once, with no tween, to the height that shows its lowest row.
        Vector3 boardPos = Bubble_Set_Transform.localPosition;
        Bubble_Set_Transform.localPosition = new Vector3(boardPos.x, BoardY(), boardPos.z);
    }

    /// <summary>One cell of map_data on the board; null for an empty cell.</summary>
    Bubble PlaceCell(string cell, int x, int y)
    {
        string[] parts = cell.Split(':');
        int type;
        // "0" and unreadable text both leave the cell empty.
        if (!int.TryParse(parts[0], out type) || type == 0)
            return null;
        var bubbleType = (Define_GamePlay.BubbleType)type;
        // A missing or empty second part means no obstacle.
        var obstacle = parts.Length > 1 && parts[1] != "" ? (Define_GamePlay.ObstacleType)int.Parse(parts[1]) : Define_GamePlay.ObstacleType.None;
        bool isPlug = parts.Length > 2 && parts[2] == "P";

        // Types 1 to 4 are their own colour. Every other type gets a random colour, since
        // Random.Range with ints excludes 5 and so gives 1 to 4.
        int colour = type >= 1 && type <= 4 ? type : Random.Range(1, 5);
        Bubble bubble = Spawn(ColourPrefabs[colour - 1], x, y);
        bubble.CurrentBubbleType = bubbleType;
        // Types 53 to 55 become a plain colour bubble, and the obstacle number is the type minus
        // 6, replacing any given in the cell. For example, 54 gives obstacle 48.
        if (type >= 53 && type <= 55)
        {
            bubble.CurrentBubbleType = (Define_GamePlay.BubbleType)colour;
            obstacle = (Define_GamePlay.ObstacleType)(type - 6);
        }
        // Bees 101 to 104 map to collect types 1 to 4.
        if (type >= 101 && type <= 104)
            bubble.CurrentCollectType = (Define_GamePlay.CollectType)(type - 100);
        if (type >= 111 && type <= 113)
        {
            // Honeycombs and chips 111 to 113 map to honey-chip types 1 to 3.
            bubble.CurrentHoneyChipType = (Define_GamePlay.HoneyChipType)(type - 110);
            if (GamePlayDatas.GameMode == GamePlayDatas.GameMode_HoneyChip)
            {
                bubble.CurrentHoneyChipColorType = (Define_GamePlay.HoneyChipColorType)colour;
                // Indexes are 1-based in map order, so the first chip gets 1.
                bubble.HoneyChipIdx = HoneyChip_Obj_List.Count + 1;
            }
        }
        if (isPlug)
            bubble.CurrentPlugType = (Define_GamePlay.PlugType)colour;
        bubble.CurrentObstacleType = obstacle;
        bubble.SetBubbleImg();
        if (bubble.CurrentHoneyChipType != Define_GamePlay.HoneyChipType.None && GamePlayDatas.GameMode == GamePlayDatas.GameMode_HoneyChip)
        {
            // The index is kept across SetHoneyChipImg, so the value set above is the one that
            // stays on the bubble.
            int idx = bubble.HoneyChipIdx;
            bubble.SetHoneyChipImg();
            bubble.HoneyChipIdx = idx;
            HoneyChip_Obj_List.Add(bubble);
        }
        if (bubble.isCrystal)
            NoteCrystal(bubble);
        return bubble;
    }

    Bubble Spawn(string prefab, int x, int y)
    {
        Bubble bubble = PoolManager.Pools["PoolManager"].Spawn(prefab).GetComponent<Bubble>();
        bubble.Force_Start();
        // Bubbles go under the "Bubble_Board" child when there is one, and otherwise on the set
        // itself.
        bubble.transform.parent = Bubble_Set_Transform.Find("Bubble_Board") ?? Bubble_Set_Transform;
        bubble.transform.localPosition = GameUtils.GetPosXY(x, y);
        bubble.transform.localEulerAngles = Vector3.zero;
        bubble.transform.localScale = new Vector3(0.65f, 0.65f, 1.0f);
        bubble.PosX = x;
        bubble.PosY = y;
        bubble.isDroping = false;
        bubble.isReadyBubble = false;
        // Registers the bubble in the tile array. Any bubble already in that cell is not despawned
        // here.
        Bubble_Tile[x, y] = bubble;
        return bubble;
    }

    /// <summary>A crystal of a colour on the board: crystals change colour every turn from then on.</summary>
    void NoteCrystal(Bubble bubble)
    {
        switch (bubble.CurrentBubbleType)
        {
            case Define_GamePlay.BubbleType.Green_Bubble: isFirstCrystal_Green = false; break;
            case Define_GamePlay.BubbleType.Purple_Bubble: isFirstCrystal_Purple = false; break;
            case Define_GamePlay.BubbleType.Red_Bubble: isFirstCrystal_Red = false; break;
            case Define_GamePlay.BubbleType.Yellow_Bubble: isFirstCrystal_Yellow = false; break;
        }
    }

    /// <summary>The six cells around a honey chip become its D1 bubbles.</summary>
    void SurroundHoneyChip(Bubble chip)
    {
        foreach (int[] cell in Neighbours(chip.PosX, chip.PosY))
        {
            // Another chip next to this one is kept. Any other bubble in the cell goes back to the
            // pool before the ring bubble takes its place.
            Bubble old = Bubble_Tile[cell[0], cell[1]];
            if (old != null)
            {
                if (old.CurrentHoneyChipType != Define_GamePlay.HoneyChipType.None)
                    continue;
                PoolManager.Pools["PoolManager"].Despawn(old.transform);
            }
            Bubble ring = Spawn(ColourPrefabs[Random.Range(0, 4)], cell[0], cell[1]);
            ring.CurrentBubbleType = Define_GamePlay.BubbleType.D1;
            ring.SetBubbleImg();
            ring.isHoneyChipChild = true;
            ring.HoneyChip_Transform = chip.transform;
        }
    }

    static List<int[]> Neighbours(int x, int y)
    {
        // Even rows sit half a cell to the left of odd rows. Their upper and lower neighbours are
        // therefore x-1 and x, and those of odd rows are x and x+1.
        int shift = y % 2 == 0 ? -1 : 0;
        var cells = new List<int[]> { new[] { x - 1, y }, new[] { x + 1, y },
            new[] { x + shift, y - 1 }, new[] { x + shift + 1, y - 1 }, new[] { x + shift, y + 1 }, new[] { x + shift + 1, y + 1 } };
        // Drops cells off the board, using the row's own width. For example, an even row at x 0
        // loses its left neighbours.
        return cells.FindAll(c => c[1] >= 0 && c[1] < GamePlayDatas.MaxHeight && c[0] >= 0 && c[0] < GamePlayDatas.MaxWidth - c[1] % 2);
    }

    /// <summary>Shares out the ready bubbles' colours (in percent) among the board's colours.</summary>
    void SetColourWeights(int[] colourCount, int colourLimit)
    {
        int total = 0;
        int[] weights = new int[4];
        for (int i = 0; i < 4; i++)
            total += colourCount[i];
        for (int i = 0; i < 4; i++)
            weights[i] = total == 0 ? (i < colourLimit ? 100 / colourLimit : 0) : colourCount[i] * 100 / total;
        GamePlayDatas.GreenBubbleCount = weights[0];
        GamePlayDatas.PurpleBubbleCount = weights[1];
        GamePlayDatas.RedBubbleCount = weights[2];
        GamePlayDatas.YellowBubbleCount = weights[3];
    }

    /// <summary>Despawns whatever the last level left on the board or falling.</summary>
    void ClearBoard()
    {
        if (scrollTween != null)
            scrollTween.Kill();
        scrollTween = null;
        // Both the resting and the falling bubbles are cleared. The IsSpawned check limits
        // despawning to pool instances.
        foreach (Transform set in new[] { Bubble_Set_Transform.Find("Bubble_Board") ?? Bubble_Set_Transform, DropingBubble_Set_Transform })
        {
            // Runs backwards, so that a child leaving the parent does not shift the index of the
            // next one to visit.
            for (int i = set.childCount - 1; i >= 0; i--)
            {
                Transform child = set.GetChild(i);
                if (child.GetComponent<Bubble>() != null && PoolManager.Pools["PoolManager"].IsSpawned(child))
                    PoolManager.Pools["PoolManager"].Despawn(child);
            }
        }
        // Bugs sit directly under Bubble_Set_Transform and are despawned in a second pass.
        for (int i = Bubble_Set_Transform.childCount - 1; i >= 0; i--)
        {
            Transform child = Bubble_Set_Transform.GetChild(i);
            if (child.GetComponent<Obstacle_InsectBug>() != null && PoolManager.Pools["PoolManager"].IsSpawned(child))
                PoolManager.Pools["PoolManager"].Despawn(child);
        }
    }

    /// <summary>The lowest row that holds a bubble (0 on an empty board).</summary>
    public int GetLastPos()
    {
        // Row 0 is never checked, since the method returns 0 for it anyway.
        for (int y = GamePlayDatas.MaxHeight - 1; y > 0; y--)
            for (int x = 0; x < GamePlayDatas.MaxWidth; x++)
                if (Bubble_Tile[x, y] != null)
                    return y;
        return 0;
    }

    /// <summary>Where the board sits so that its lowest row is the last of the rows in view.</summary>
    float BoardY()
    {
        // The number of rows pushed out of view. For example, a last row of 14 with 10 rows in
        // view gives 4 rows, so the board moves 4 row pitches from its top.
        int hidden = Mathf.Max(0, GetLastPos() - GamePlayDatas.ViewBubbleCount);
        return boardTopY + hidden * GameUtils.RowPitch;
    }

    /// <summary>After a turn: scrolls the board so its lowest row is in view, then the turn's boss check and, out of moves, the level's end.</summary>
    public void SetBubblePositionTop()
    {
        float y = BoardY();
        Vector3 pos = Bubble_Set_Transform.localPosition;
        // Starts no tween when the board is already in place.
        if (Mathf.Abs(pos.y - y) > 0.001f)
        {
            // A finished level keeps its success or failed state. Otherwise the state shows
            // scrolling until ScrollEnd.
            if (GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_SUCCESS && GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_FAILED)
                GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_SCROLLING;
            if (scrollTween != null)
                scrollTween.Kill();
            // Any earlier scroll is stopped first, so two tweens never fight over the position.
            scrollTween = HOTween.To(Bubble_Set_Transform, 0.3f, new TweenParms()
                .Prop("localPosition", new Vector3(pos.x, y, pos.z))
                .OnComplete(ScrollEnd));
        }
        CheckBossModeChange();
        // The level-end check runs only when both shot counters are out and no bubbles are still
        // being destroyed. It is skipped while collectables are still floating.
        if (gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy <= 0 && GamePlayDatas.DestroyBubble_Count <= 0)
        {
            gamePlay_GameClearManager.Before_ClearCheck();
            if (gamePlay_GameClearManager.FloatingCollect_Count <= 0)
                gamePlay_GameClearManager.Check_GameClear();
        }
    }

    void ScrollEnd()
    {
        scrollTween = null;
        // Returns to READY only if nothing else changed the state during the scroll.
        if (GamePlayDatas.CURRENT_STATE == GamePlayDatas.STATE_SCROLLING)
            GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_READY;
    }

    /// <summary>The queen's turn count in boss mode.</summary>
    public void CheckBossModeChange()
    {
        if (GamePlayDatas.GameMode == GamePlayDatas.GameMode_Boss)
            gamePlay_ShootManager.Check_BossMode_ShootingCount();
    }

    /// <summary>On a clear every bubble left falls for the bonus; bees, honeycombs and chips' rings go.</summary>
    public void Clear_RemainBubble()
    {
        GamePlay_EffectManager effectManager = GameObject.Find("GamePlay_EffectManager").GetComponent<GamePlay_EffectManager>();
        for (int y = 0; y < GamePlayDatas.MaxHeight; y++)
        {
            for (int x = 0; x < GamePlayDatas.MaxWidth; x++)
            {
                Bubble bubble = Bubble_Tile[x, y];
                if (bubble == null)
                    continue;
                // A position of -1 marks a bubble as off the board. RotatingT3HoneyChipStart
                // checks this and skips chips that are gone.
                Bubble_Tile[x, y] = null;
                bubble.PosX = -1;
                bubble.PosY = -1;
                int type = (int)bubble.CurrentBubbleType;
                // Everything except plain colours 1 to 4 returns to the pool at once, and ring
                // bubbles do too.
                if (type < 1 || type > 4 || bubble.isHoneyChipChild)
                {
                    PoolManager.Pools["PoolManager"].Despawn(bubble.transform);
                    continue;
                }
                bubble.isDroping = true;
                bubble.isLastDropBubble = true;
                effectManager.AddLastDropBubbleCount();
                // A solid collider and a non-kinematic body let physics carry the bubble down. It
                // goes under the dropping set so that ClearBoard finds it later.
                bubble.mCircleCollider2D.isTrigger = false;
                bubble.mCircleCollider2D.radius = 0.2f;
                bubble.Bubble_rigidbody2D.isKinematic = false;
                bubble.transform.parent = DropingBubble_Set_Transform;
            }
        }
    }

    /// <summary>A colour index (0 green, 1 purple, 2 red, 3 yellow) other than the one given.</summary>
    public int Get_RandNum(int colorIndex)
    {
        // Draws from 0 to 2 and skips over colorIndex. For colorIndex 1, this maps 0 to 0, 1 to 2,
        // and 2 to 3.
        int other = Random.Range(0, 3);
        return other >= colorIndex ? other + 1 : other;
    }

    /// <summary>Each turn the bubbles around a T3 honey chip turn one place round it.</summary>
    public void RotatingT3HoneyChipStart()
    {
        foreach (Bubble chip in HoneyChip_Obj_List)
        {
            // Only T3 chips still on the board turn.
            if (chip.CurrentHoneyChipType != Define_GamePlay.HoneyChipType.T3 || chip.PosX < 0)
                continue;
            List<int[]> ring = Neighbours(chip.PosX, chip.PosY);
            // A chip on an edge has fewer than six neighbours, so its ring doesn't turn.
            if (ring.Count < 6)
                continue;
            // Orders the ring as left, upper left, upper right, right, lower right, lower left.
            // Moving each bubble to the next place in this order turns the ring one step
            // clockwise.
            int[] order = { 0, 2, 3, 1, 5, 4 };
            Bubble[] moving = new Bubble[6];
            // All six bubbles are lifted out of Bubble_Tile before any move, so a move never reads
            // a bubble that has already moved.
            for (int i = 0; i < 6; i++)
            {
                int[] cell = ring[order[i]];
                moving[i] = Bubble_Tile[cell[0], cell[1]];
                Bubble_Tile[cell[0], cell[1]] = null;
            }
            for (int i = 0; i < 6; i++)
            {
                if (moving[i] == null)
                    continue;
                // The bubble at order position i moves to position i+1, and the last one moves
                // back to the first. An empty place is skipped, so it simply moves along.
                int[] cell = ring[order[(i + 1) % 6]];
                moving[i].transform.localPosition = GameUtils.GetPosXY(cell[0], cell[1]);
                moving[i].SetPositionHoneyChip();
            }
        }
    }
}
