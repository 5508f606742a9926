/*
 * Draws an aiming guide of pooled dots that march outward along the aimer's local up axis, fold
 * back at the side walls and stop at the top blocker or at the first bubble reached. Update works
 * only while aiming in the ready state. The first frame spawns dots whose sprite matches the ready
 * bubble and records that choice in GuideLineMode. Later frames reposition the dots through
 * DrawGuideLine, or despawn and respawn them when the mode no longer matches. m_iIndexForLimit
 * carries the drawn length between frames and returns to the full count only when the aim angle
 * changes or the dots are respawned.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class GamePlay_AimLine : MonoBehaviour
{
	
	public Transform mTransform;
	public List<Transform> potList;
	
    private float m_fCountForDotsMoving = 0;

	/// <summary>
	/// When false, drawing stops after the first dot that bounces off a side wall.
	/// </summary>
	public bool isLongGuideLine = false;
    private Transform TopBlocker;

	/// <summary>
	/// 1–4 for green, purple, red and yellow, 5 for fire ball, 6 for rainbow and any other type, 7
	/// while isDungBeetle is set. Update compares it with the ready bubble to decide whether the
	/// dots must be respawned.
	/// </summary>
	public int GuideLineMode;
	private float currentRotZ;
	private float beforeRotZ;
	
	/// <summary>
	/// Spacing between dots along the aim axis, in local units.
	/// </summary>
	private float potMoveScale = 0.4f;
	
	/// <summary>
	/// Phase units per second; at 2 the dots advance one spacing every half second.
	/// </summary>
	private float m_fDotsMovingSpeed = 2f;

    private bool m_bIsCollisionWithBubbles = false;// True : Collision with bubble, otherwise False.

    public Bubble m_resultBubble;
    public Bubble m_prevResultBubble;

    public bool isFirstMakeDot = true;      // First making bullet dot

    public int m_iMaxDotsCount = 20;

    // Index for viewing length limitation in drawing guide line
    public int m_iIndexForLimit = 0;        // Index of maximum index (index count), Drawing shift when rebound.

    private float m_fDotsWidth = 0.5f;
	private float m_fDotsScale = 1.5f;
	/// <summary>
	/// Half width of the play area in world x; dots beyond it are mirrored back inside.
	/// </summary>
	public float m_fRangeX = 2.85f;
	
	public bool m_bIsGuidelineOn = false;
	public GamePlay_ShootManager gamePlay_ShootManager;
	
	private bool m_bIsRebound = false;
	
	void Awake()
	{
		// Scene objects are found by name when not assigned; the top blocker's y bounds the line.
		if (gamePlay_ShootManager == null)
		{
			gamePlay_ShootManager = GameObject.Find("GamePlay_ShootManager").GetComponent<GamePlay_ShootManager>();
		}
        if (TopBlocker == null)
        {
            TopBlocker = GameObject.Find("TopBlocker").transform;
        }
	}
	
	void Start ()
	{
	}
	
	public void Force_Start()
	{
		Init();
	}
	
	/// <summary>
	/// Moves each existing dot off screen and returns it to the pool before replacing the list,
	/// then resets every tuning value and flag to its default so the next Update spawns a fresh
	/// line.
	/// </summary>
	public void Init()
	{
		// Initialize of the local variables
		currentRotZ = 0;
		beforeRotZ = 0;
		
		// Clear of the dot list

		if (potList != null)
		{
			for (int i = 0; i < potList.Count; i++)
			{
				potList[i].transform.localPosition = new Vector3(-1000, -1000, -1000);
				PathologicalGames.PoolManager.Pools["PoolManager"].Despawn(potList[i].transform);
				potList[i] = null;
			}
		}
		
		potList = new List<Transform>();		
		
		// After initialize... making new dot list
		potMoveScale = 0.4f;
        m_fCountForDotsMoving = 0;
        m_fDotsMovingSpeed = 2f;
        isFirstMakeDot = true;
        isLongGuideLine = false;
        m_iMaxDotsCount = 20;
        m_fDotsWidth = 0.5f;
		m_fDotsScale = 1.5f;
		m_fRangeX = 2.85f;
        m_bIsCollisionWithBubbles = false;
        m_resultBubble = null;
        m_prevResultBubble = null;
        m_iIndexForLimit = 0;
        m_bIsGuidelineOn = false;
        m_bIsRebound = false;
	}

	void Update()
	{
		// Aim_Line must be working ONLY when the character is shooting.
		// And in the READY state.
		if (gamePlay_ShootManager.isDrawAimLine && GamePlayDatas.CURRENT_STATE == GamePlayDatas.STATE_READY)
		{
			currentRotZ = mTransform.localEulerAngles.z;

            // if character angle changes, guide line must be changed
            if (currentRotZ != beforeRotZ)
            {
                // Forgets the last hit and allows the full dot count again, so DrawGuideLine
                // measures the new line from scratch.
                m_resultBubble = null;
                m_prevResultBubble = null;
                m_iIndexForLimit = potList.Count;
            }
            
			if (isFirstMakeDot)
			{
				FirstDrawGuideLine();
				isFirstMakeDot = false;
			}
			else
			{
				// While isDungBeetle is set, dots not yet in mode 7 are rebuilt and mode 7 dots
				// are redrawn. Otherwise only a mode matching the ready bubble type is redrawn in
				// place. M1 and FeatherBall count as mode 6 because FirstDrawGuideLine gives them
				// rainbow dots.
				if (gamePlay_ShootManager.gamePlay_DestroyBubble.isDungBeetle && GuideLineMode != 7)
				{
					DeleteGuideLine();
					FirstDrawGuideLine();
				}
				else if (gamePlay_ShootManager.gamePlay_DestroyBubble.isDungBeetle && GuideLineMode == 7)
				{
					DrawGuideLine();
				}
				else if (gamePlay_ShootManager.CurrentReadyBubbleType == Define_GamePlay.BubbleType.Green_Bubble && GuideLineMode == 1)
				{
					DrawGuideLine();
				}
				else if (gamePlay_ShootManager.CurrentReadyBubbleType == Define_GamePlay.BubbleType.Purple_Bubble && GuideLineMode == 2)
				{
					DrawGuideLine();
				}
				else if (gamePlay_ShootManager.CurrentReadyBubbleType == Define_GamePlay.BubbleType.Red_Bubble && GuideLineMode == 3)
				{
					DrawGuideLine();
				}
				else if (gamePlay_ShootManager.CurrentReadyBubbleType == Define_GamePlay.BubbleType.Yellow_Bubble && GuideLineMode == 4)
				{
					DrawGuideLine();
				}
				else if (gamePlay_ShootManager.CurrentReadyBubbleType == Define_GamePlay.BubbleType.FireBall && GuideLineMode == 5)
				{
					DrawGuideLine();
				}
				else if (gamePlay_ShootManager.CurrentReadyBubbleType == Define_GamePlay.BubbleType.RainBowBall && GuideLineMode == 6)
				{
					DrawGuideLine();
				}
                else if (gamePlay_ShootManager.CurrentReadyBubbleType == Define_GamePlay.BubbleType.M1 && GuideLineMode == 6)
                {
                    DrawGuideLine();
                }
                else if (gamePlay_ShootManager.CurrentReadyBubbleType == Define_GamePlay.BubbleType.FeatherBall && GuideLineMode == 6)
                {
                    DrawGuideLine();
                }
                else
				{
					// Type and mode disagree, so every dot is replaced with the sprite for the
					// current type.
					DeleteGuideLine();
					FirstDrawGuideLine();
					isFirstMakeDot = false;
				}
			}
            
            // Advanced after drawing, so the next frame's dots sit slightly farther out.
            UpdateCountForDotsMoving();
			beforeRotZ = currentRotZ;
		}
	}

    /// <summary>
    /// Keeps a phase between 0 and 1 that shifts every dot by up to one spacing. Once the phase
    /// passes 1 it resets to 0, and each dot jumps back one spacing into its neighbour's place, so
    /// the line seems to flow.
    /// </summary>
    private void UpdateCountForDotsMoving()
    {
        m_fCountForDotsMoving += Time.deltaTime * m_fDotsMovingSpeed;
        if (m_fCountForDotsMoving > 1f)
        {
            m_fCountForDotsMoving = 0f;
        }
    }
	
	/// <summary>
	/// Returns every dot to the pool and empties the list; FirstDrawGuideLine refills it.
	/// </summary>
	public void DeleteGuideLine()
	{
		if (potList.Count>0)
        {
            for (int i = 0; i < potList.Count; i++)
			{
				if (potList[i] != null)
				{
					PathologicalGames.PoolManager.Pools["PoolManager"].Despawn(potList[i]);
					potList[i] = null;
				}
			}
            potList.Clear();
		}
	}

    /// <summary>
    /// Parks the first m_iMaxDotsCount dots off screen; the list must hold at least that many.
    /// </summary>
    private void SetGuidelineAside()
    {
        for (int i = 0; i < m_iMaxDotsCount; i++)
        {
            potList[i].localPosition = new Vector3(-1000, -1000, -1000);
        }
    }
	
	/// <summary>
	/// Spawns m_iMaxDotsCount dots with the prefab for the current state and parks them off screen
	/// until DrawGuideLine places them. isDungBeetle takes precedence over the bubble type.
	/// </summary>
	private void FirstDrawGuideLine()
	{
        Transform pot = null;
        for (int i = 0; i < m_iMaxDotsCount; i++)
		{
			if (gamePlay_ShootManager.gamePlay_DestroyBubble.isDungBeetle)
			{
				pot = PathologicalGames.PoolManager.Pools["PoolManager"].Spawn("Aim_None");
				pot.name = "Aim_None";
				GuideLineMode = 7;
			}
			else if (gamePlay_ShootManager.CurrentReadyBubbleType == Define_GamePlay.BubbleType.Green_Bubble)
			{
				pot = PathologicalGames.PoolManager.Pools["PoolManager"].Spawn("Aim_G");
				pot.name = "Aim_G";
				GuideLineMode = 1;
			}
			else if (gamePlay_ShootManager.CurrentReadyBubbleType == Define_GamePlay.BubbleType.Purple_Bubble)
			{
				pot = PathologicalGames.PoolManager.Pools["PoolManager"].Spawn("Aim_P");
				pot.name = "Aim_P";
				GuideLineMode = 2;
			}
			else if (gamePlay_ShootManager.CurrentReadyBubbleType == Define_GamePlay.BubbleType.Red_Bubble)
			{
				pot = PathologicalGames.PoolManager.Pools["PoolManager"].Spawn("Aim_R");
				pot.name = "Aim_R";
				GuideLineMode = 3;
			}
			else if (gamePlay_ShootManager.CurrentReadyBubbleType == Define_GamePlay.BubbleType.Yellow_Bubble)
			{
				pot = PathologicalGames.PoolManager.Pools["PoolManager"].Spawn("Aim_Y");
				pot.name = "Aim_Y";
				GuideLineMode = 4;
			}
			else if (gamePlay_ShootManager.CurrentReadyBubbleType == Define_GamePlay.BubbleType.FireBall)
			{
				pot = PathologicalGames.PoolManager.Pools["PoolManager"].Spawn("Aim_FireBall");
				pot.name = "Aim_Y";
				GuideLineMode = 5;
			}
			else if (gamePlay_ShootManager.CurrentReadyBubbleType == Define_GamePlay.BubbleType.RainBowBall)
			{
				pot = PathologicalGames.PoolManager.Pools["PoolManager"].Spawn("Aim_RainBow");
				pot.name = "Aim_RainBow";
				GuideLineMode = 6;
			}
            else
            {
                pot = PathologicalGames.PoolManager.Pools["PoolManager"].Spawn("Aim_RainBow");
                pot.name = "Aim_RainBow";
                GuideLineMode = 6;
            }

            pot.localPosition = new Vector3(-1000, -1000, -1000);
            potList.Add(pot);
		}

        m_iIndexForLimit = potList.Count;
	}
	
	/// <summary>
	/// Every dot is parked first, then only indices 3 to m_iIndexForLimit are placed. Dot i sits at
	/// local y (i + phase) × 0.4, so with phase 0.5, dot 5 is at 2.2.
	/// </summary>
	void DrawGuideLine()
	{
        // Reset each frame because both flags only ever switch on inside the loop.
        m_bIsCollisionWithBubbles = false;
        m_bIsRebound = false;

        // Must be drawn where the first star (after index 3) always at the position of first bubble in the list.
        for (int i = 0; i < potList.Count; i++)
        {
            potList[i].localPosition = new Vector3(-1000, -1000, -1000);
            // After a bounce on a short line, the remaining dots stay parked.
            if (m_bIsRebound)   continue;
            if (i > m_iIndexForLimit || i < 3) continue;
            // Parenting to the aimer makes the local y axis follow its rotation.
            potList[i].parent = mTransform;
            potList[i].localPosition = new Vector3(0, (i + m_fCountForDotsMoving) * potMoveScale, -1f);
            potList[i].localScale = new Vector2(m_fDotsScale, m_fDotsScale);
            
            // A dot too near the top blocker is hidden and caps the line at this index. The cap
            // lasts into later frames until the angle changes.
            if (potList[i].position.y > TopBlocker.transform.position.y - 0.4f)
            {
                potList[i].localPosition = new Vector3(-1000, -1000, -1000);
                m_iIndexForLimit = i;
            }

            // if x position is out of boundary, reset the position.
            if (potList[i].position.x > m_fRangeX)
            {
                // Mirrors across the right wall with x' = 2·range − x, so 3.05 becomes 2.65 when
                // range is 2.85. The inner check mirrors again off the left wall if one reflection
                // overshoots.
                potList[i].position = new Vector3(m_fRangeX - (potList[i].position.x - m_fRangeX), potList[i].position.y, potList[i].position.z);

                if (potList[i].position.x < -m_fRangeX)
                {
                    potList[i].position = new Vector3(-m_fRangeX - (potList[i].position.x + m_fRangeX), potList[i].position.y, potList[i].position.z);
                }
                if (!isLongGuideLine)
                {
                    m_bIsRebound = true;
                }
            }
            else if (potList[i].position.x < -m_fRangeX)
            {
                potList[i].position = new Vector3(-m_fRangeX - (potList[i].position.x + m_fRangeX), potList[i].position.y, potList[i].position.z);
                if (potList[i].position.x > m_fRangeX)
                {
                    potList[i].position = new Vector3(m_fRangeX - (potList[i].position.x - m_fRangeX), potList[i].position.y, potList[i].position.z);
                }
                if (!isLongGuideLine)
                {
                    m_bIsRebound = true;
                }
            }

            // Until collision with bubble, draw the guide line.
            // After collision, the rest of the guide lines are all initialized at {-1,000, -1,000, -1,000}
            if (m_bIsCollisionWithBubbles)
            {
                potList[i].position = new Vector3(-1000f, -1000f, -1000f);
            }
            // If guide line is above the bubble tiles, calculte the collision WITH BUBBLES.
            else
            {
                // Bubble checks start only above world y 0.
                if (potList[i].position.y > 0)
                {
                    m_resultBubble = CollisionCheckBetweenBubblesAndDot(potList[i]);
                    if (m_prevResultBubble == null)
                    {
                        m_prevResultBubble = m_resultBubble;
                    }

                    if (m_resultBubble != null)
                    {
                        m_bIsCollisionWithBubbles = true;
                        potList[i].localPosition = new Vector3(-1000f, -1000f, -1000f);

                        // A hit is kept only if its PosY is at least that of the previous hit;
                        // otherwise the earlier bubble stays the result. Moving the limit to this
                        // dot makes later frames stop drawing here.
                        if (m_resultBubble.PosY >= m_prevResultBubble.PosY)
                        {
                            m_prevResultBubble = m_resultBubble;
                            m_iIndexForLimit = i;
                        }
                        else
                        {
                            m_resultBubble = m_prevResultBubble;
                        }
                    }
                    else
                    {
                        // No bubble is near this dot, so the last kept bubble remains the result.
                        m_resultBubble = m_prevResultBubble;
                    }
                }
            }
        }
    }
    
	// Collision check for drawing guide line
    // This function is only called from the DrawGuideLine().
    // It returns the nearest bubble within range of the dot.
	Bubble CollisionCheckBetweenBubblesAndDot(Transform trDot)
	{
		Bubble _resultBubble = null;
        // Each closer bubble lowers this threshold, so the nearest one wins, and the strict
        // less-than rejects a bubble exactly 0.32 away. Vector2.Distance ignores z.
        float fSortDist = 0.32f; // 양옆 좌표 길이 : 32px 이기 때문에, 32px 일때 적당함.
        for (int i = 0; i < GamePlayDatas.Bubble_Tile.GetLength(1); i++)   // 세로
        {
            for (int j = 0; j < GamePlayDatas.Bubble_Tile.GetLength(0); j++)  // 가로자리 모두를 포함하여
            {
                // Empty tile slots are null and skipped.
                if (GamePlayDatas.Bubble_Tile[j, i] != null)
                {
                    float fDist = Vector2.Distance(GamePlayDatas.Bubble_Tile[j, i].transform.position, trDot.position);
                    if (fDist < fSortDist && !m_bIsCollisionWithBubbles)
                    {
                        fSortDist = fDist;
                        _resultBubble = GamePlayDatas.Bubble_Tile[j, i];
                    }
                }
            }
        }

        return _resultBubble;
	}
}
