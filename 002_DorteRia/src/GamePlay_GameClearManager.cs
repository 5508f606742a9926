/*
 * Decides when a bubble-shooter level is won or lost across its collect, plug, endless, honey-chip
 * and boss modes, and runs the matching end-of-level reactions. Force_Start resets the round
 * flags, finds any missing manager references, reads the mode from the level JSON and calls
 * SetGameMode, which parses pot_count into Collect_Count, BeforeCollect_Count, the goal counter
 * and the pot sprites. During play, Before_ClearCheck compares the remaining count, the balls left
 * and the score against score_A, and it sets GamePlayDatas.CURRENT_STATE at most once per round.
 * Check_GameClear then acts only after such a verdict exists and no collectibles or bubbles are
 * still in motion. It plays finale or fail reactions, updates the stored fail count and calls
 * AfterGameEnd. Open_SuccessPopup and Open_FailPopup share the isOpenPopup guard and show the
 * final popup after a short delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.dorteria.quicksilver;
using Buggle2.GameStart;
using DorteRia.LocalData;
using DG.Tweening;
using com.dorteria;
using PathologicalGames;

/// <summary>
/// Inspector references that are left empty are looked up by GameObject name in Force_Start. The
/// option button, blockers, pots, text meshes and goal images are never looked up, so they must be
/// assigned in the scene.
/// </summary>
public class GamePlay_GameClearManager : MonoBehaviour 
{
	/// <summary>
	/// Each of these may be null at first; Force_Start fills it with GameObject.Find plus
	/// GetComponent before any check method uses it.
	/// </summary>
	public GamePlay_Main 					gamePlay_Main;
	public GamePlay_ShootManager			gamePlay_ShootManager;
	public GamePlay_BubbleSetter			gamePlay_BubbleSetter;
	public GamePlay_EffectManager           gamePlay_EffectManager;
	public GamePlay_DestroyBubble			gamePlay_DestroyBubble;
	public GamePlay_ScoreManager			gamePlay_ScoreManager;
	
	public Btn_Option						btn_Option_Port;
	
	public AndrewAnimation_Manager			andrewAnimation_Manager;
	
	public SceneManager						sceneManager;

    /// <summary>
    /// The six blockers are always switched as one group. They are on for every mode except endless
    /// and honey chip, which hide all six.
    /// </summary>
    public GameObject TopBlocker;
    public GameObject TopBlocker_1;
    public GameObject TopBlocker_2;
    public GameObject TopBlocker_3;
    public GameObject TopBlocker_4;
    public GameObject TopBlocker_5;

    /// <summary>
    /// The target shown after a slash, as in "/20". ClearCondition_current is derived as
    /// ClearCondition_total minus Collect_Count: with a total of 20 and 15 still left, the counter
    /// reads 5.
    /// </summary>
    public int ClearCondition_total = 0;
    public int ClearCondition_current;

	//port
	public tk2dTextMesh ClearCondition_total_txt_Port;
	public tk2dTextMesh ClearCondition_current_txt_Port;
	
	/// <summary>
	/// Anchor for the collect effect spawned in TargetUI_Effect; the goal images below are toggled
	/// so exactly one is active per mode set in this class.
	/// </summary>
	public Transform Goal_Img_Port;
    public GameObject Goal_Img_Collect_Port;
    public GameObject Goal_Img_Plug_Port;
    public GameObject Goal_Img_Endless_Port;
    public GameObject Goal_Img_Boss_Port;
    public GameObject Goal_Img_Honey_Port;
    public Transform HoneywaveEffectPosition;

    /// <summary>
    /// Spawned once in Start and kept hidden; only Open_SuccessPopup shows it, and Force_Start
    /// hides it again for the next round.
    /// </summary>
    private GameObject Eff_Honeywave;

	public tk2dSprite Pot_1;
	public tk2dSprite Pot_2;
	public tk2dSprite Pot_3;
	public tk2dSprite Pot_4;
	public tk2dSprite Pot_5;

	public GameObject Pot_Arrow_1;
	public GameObject Pot_Arrow_2;
	public GameObject Pot_Arrow_3;
	public GameObject Pot_Arrow_4;
	public GameObject Pot_Arrow_5;

	/// <summary>
	/// Count still to be cleared, parsed from pot_count in SetGameMode; every success branch in
	/// Check_GameClear requires it to be zero or below. BeforeCollect_Count is the copy
	/// Before_ClearCheck tests, and in endless mode Check_GameClear re-syncs it and waits while the
	/// two differ. While FloatingCollect_Count is above zero, Check_GameClear returns without
	/// deciding.
	/// </summary>
	public int Collect_Count;
	public int BeforeCollect_Count;
	public int FloatingCollect_Count;

   	/// <summary>
   	/// Filled only by SetBossGameMode, from the first and second fields of pot_count.
   	/// </summary>
   	public int BossAttack_Mode;
	public int BossAttack_Count;

	/// <summary>
	/// A pot whose flag is false is drawn with the purple sprite and its arrow by SetPotColor. Only
	/// the endless branch of SetGameMode clears these flags; Force_Start sets all five back to
	/// true.
	/// </summary>
	public bool Pot_1_normal = true;
	public bool Pot_2_normal = true;
	public bool Pot_3_normal = true;
	public bool Pot_4_normal = true;
	public bool Pot_5_normal = true;

	/// <summary>
	/// Set once Before_ClearCheck has reached a verdict, so later calls return at once and a
	/// pending BossModeGameOverCheck_Delay exits instead of deciding again. Force_Start clears it
	/// for the next round.
	/// </summary>
	public bool isBeforeClearCheck = false;
	/// <summary>
	/// Set when Check_GameClear or After_ZeroStar has started the end sequence; it stops
	/// Check_GameClear from running the reactions twice, and it decides whether AfterGameEnd is
	/// called.
	/// </summary>
	public bool isClearCheck = false;

    /// <summary>
    /// Shared by the success and fail popup openers, so only the first of them to run opens a popup
    /// in a round.
    /// </summary>
    public bool isOpenPopup = false;

    /// <summary>
    /// In plug and endless modes this holds one entry per hole, each cut down to its single
    /// character at index 1. In boss mode it holds the raw comma fields of pot_count.
    /// </summary>
    public string[] Collect_Hole;

    public PopupManager                     popupManager;

	public GamePlay_ItemManager 	gamePlay_ItemManager;

	/// <summary>
	/// Ball_Count captured at the moment of success; it does not include Ball_Count_Kathy.
	/// </summary>
	public int tempBallCount;

    public bool isFirstSetBossMode = true;

	void Start () 
	{
        // The effect instance comes from the "PoolManagerForEvent" pool and is parented to
        // HoneywaveEffectPosition. Zeroing its local position pins it to that anchor.
        Eff_Honeywave = PoolManager.Pools["PoolManagerForEvent"].Spawn("Eff_Honeywave", HoneywaveEffectPosition).gameObject;
        Eff_Honeywave.transform.localPosition = Vector3.zero;
        Eff_Honeywave.SetActive(false);
	}
	
	
	/// <summary>
	/// Per-round reset; it must run before the check methods, because it sets
	/// GamePlayDatas.GameMode, which every branch below reads. Collect_Count is not reset here;
	/// SetGameMode overwrites it in collect mode, and in plug and endless mode only when pot_count
	/// yields a count.
	/// </summary>
	public void Force_Start()
	{
        // Guarded because the effect exists only after Start has spawned it.
        if (Eff_Honeywave != null) Eff_Honeywave.SetActive(false);

		Pot_1_normal			= true;
		Pot_2_normal			= true;
		Pot_3_normal			= true;
		Pot_4_normal			= true;
		Pot_5_normal			= true;

		isBeforeClearCheck		= false;
		isClearCheck			= false;
		
			 
		// GameObject.Find returns null when no active object has that name, and GetComponent on
		// null throws, so these scene objects must exist and be active by this point.
		if(gamePlay_Main == null)
		{
			gamePlay_Main						= GameObject.Find("GamePlay").GetComponent<GamePlay_Main>();
		}

		if(gamePlay_ShootManager == null)
		{
			gamePlay_ShootManager				= GameObject.Find("GamePlay_ShootManager").GetComponent<GamePlay_ShootManager>();
		}

		if(gamePlay_BubbleSetter == null)
		{
			gamePlay_BubbleSetter				= GameObject.Find("GamePlay_BubbleSetter").GetComponent<GamePlay_BubbleSetter>();
		}

		if(gamePlay_EffectManager == null)
		{
			gamePlay_EffectManager				= GameObject.Find("GamePlay_EffectManager").GetComponent<GamePlay_EffectManager>();
		}

		if(sceneManager==null)
		{
			sceneManager						= GameObject.Find("SceneManager").GetComponent<SceneManager>();
		}

		if(gamePlay_DestroyBubble == null)
		{
			gamePlay_DestroyBubble				= GameObject.Find("GamePlay_DestroyBubble").GetComponent<GamePlay_DestroyBubble>();
		}

		if(gamePlay_ItemManager == null)
		{
			gamePlay_ItemManager				= GameObject.Find("GamePlay_ItemManager").GetComponent<GamePlay_ItemManager>();
		}


        if (popupManager == null)
        {
            popupManager = GameObject.Find("PopupManager").GetComponent<PopupManager>();
        }

		if(andrewAnimation_Manager == null)
		{
			andrewAnimation_Manager			    = GameObject.Find("Andrew_Set").GetComponent<AndrewAnimation_Manager>();
		}

        if (gamePlay_ScoreManager == null)
        {
            gamePlay_ScoreManager = GameObject.Find("GamePlay_ScoreManager").GetComponent<GamePlay_ScoreManager>();
        }

		isOpenPopup							= false;

		// Logged counts are the values left from before this reset, since the three counters are
		// not cleared here.
		if(StaticSet.IS_LOG_INGAME)
		{
			Debug.Log("Collect_Count = " + Collect_Count);
			Debug.Log("BeforeCollect_Count = " + BeforeCollect_Count);
			Debug.Log("FloatingCollect_Count = " + FloatingCollect_Count);
		}

		// The controller field is a string in the level JSON; int.Parse throws on anything that is
		// not a plain integer.
		GamePlayDatas.GameMode = int.Parse(GamePlayDatas.JSONGameRootData.game.controller);

		// Boss and honey-chip levels keep their counters here; SetBossGameMode and
		// SetHoneyChipGameMode reset and fill them instead.
		if(GamePlayDatas.GameMode != GamePlayDatas.GameMode_Boss && GamePlayDatas.GameMode != GamePlayDatas.GameMode_HoneyChip)
		{
			ClearCondition_total = 0;
			ClearCondition_total_txt_Port.text = "/0";
			
			ClearCondition_current = 0;
			ClearCondition_current_txt_Port.text = 	"0";		
		}

		
		// Called last so that the counters it writes are not wiped by the reset above.
		SetGameMode();
	}

	/// <summary>
	/// Recomputes the current value from the stored total; for example, a total of 12 with
	/// Collect_Count 4 shows 8.
	/// </summary>
	public void SetClearCount()
	{
		ClearCondition_current = ClearCondition_total - Collect_Count;
		ClearCondition_current_txt_Port.text = 	ClearCondition_current.ToString();
	}
    
    /// <summary>
    /// Reads ClearCondition_total from Collect_Count as it stands at the call, so Collect_Count
    /// must already hold the boss target. The two-step write first shows "/0" and "0", then the
    /// real total; the current value stays 0 until SetClearCount or Check_GameClear updates it.
    /// </summary>
    public void SetBossGameMode()
    {
		ClearCondition_total = 0;
		ClearCondition_total_txt_Port.text = "/0";
		
		ClearCondition_current = 0;
		ClearCondition_current_txt_Port.text = 	"0";		
				
		if(StaticSet.IS_LOG_INGAME)
        {
			Debug.Log("???????????????????????????????? = " + Collect_Count);
		}

		ClearCondition_total = Collect_Count;
		ClearCondition_total_txt_Port.text = "/" + ClearCondition_total.ToString();

        Goal_Img_Collect_Port.SetActive(false);
        Goal_Img_Plug_Port.SetActive(false);
        Goal_Img_Endless_Port.SetActive(false);
        Goal_Img_Boss_Port.SetActive(true);
        Goal_Img_Honey_Port.SetActive(false);


		// If GameUtils.Convert_Str_Comma returns {"2","5"}, BossAttack_Mode becomes 2 and
		// BossAttack_Count 5. With a single field, BossAttack_Count keeps its old value, and with
		// no fields both keep their old values.
		Collect_Hole					   = GameUtils.Convert_Str_Comma(GamePlayDatas.JSONGameRootData.game.pot_count);

		if(Collect_Hole.Length > 0)
		{
			BossAttack_Mode             = int.Parse(Collect_Hole[0]);
			if(Collect_Hole.Length > 1) BossAttack_Count = int.Parse(Collect_Hole[1]);
		}
	}

    /// <summary>
    /// Like the boss setup, the total is copied from Collect_Count at call time, and the current
    /// counter is left at 0. The blockers are hidden here because SetGameMode also skips them for
    /// this mode.
    /// </summary>
    public void SetHoneyChipGameMode()
    {
    	TopBlocker.SetActive(false);
    	TopBlocker_1.SetActive(false);
    	TopBlocker_2.SetActive(false);
    	TopBlocker_3.SetActive(false);
    	TopBlocker_4.SetActive(false);
    	TopBlocker_5.SetActive(false);

        ClearCondition_total = 0;
        ClearCondition_total_txt_Port.text = "/0";

        ClearCondition_current = 0;
        ClearCondition_current_txt_Port.text = 	"0";

        ClearCondition_total = Collect_Count;
        ClearCondition_total_txt_Port.text = "/" + ClearCondition_total.ToString();
        
        
        if(StaticSet.IS_LOG_INGAME)
        {
            Debug.Log("???????????????????????????????? = " + Collect_Count);
            Debug.Log("???????????????????????????????? = " + ClearCondition_total);
        }

        Goal_Img_Collect_Port.SetActive(false);
        Goal_Img_Plug_Port.SetActive(false);
        Goal_Img_Endless_Port.SetActive(false);
        Goal_Img_Boss_Port.SetActive(false);
        Goal_Img_Honey_Port.SetActive(true);
    }

	/// <summary>
	/// Only TopBlocker's own active flag is tested, and all six are switched on only if it is off.
	/// Modes with no branch here, boss and honey chip, change only the blockers and pot colours;
	/// their counters come from their own setup methods.
	/// </summary>
	public void SetGameMode()
	{
		if(GamePlayDatas.GameMode != GamePlayDatas.GameMode_Endless && GamePlayDatas.GameMode != GamePlayDatas.GameMode_HoneyChip && !TopBlocker.activeSelf)
		{
		    TopBlocker.SetActive(true);
		    TopBlocker_1.SetActive(true);
		    TopBlocker_2.SetActive(true);
		    TopBlocker_3.SetActive(true);
		    TopBlocker_4.SetActive(true);
		    TopBlocker_5.SetActive(true);
		}

		// pot_count holds one or two fields. With two, the count is the second, so {"3","15"}
		// gives 15; with one, {"15"} also gives 15. Both copies and the total are set from that
		// one value, so the round starts with BeforeCollect_Count equal to Collect_Count.
		if(GamePlayDatas.GameMode == GamePlayDatas.GameMode_Collect)
		{
			if(StaticSet.IS_LOG_INGAME)
			{
				Debug.Log("GamePlayDatas.JSONGameRootData.game.pot_count = " + GamePlayDatas.JSONGameRootData.game.pot_count);
			}

			string[] Collect_Str;
			Collect_Str = GameUtils.Convert_Str_Comma(GamePlayDatas.JSONGameRootData.game.pot_count);

			if(Collect_Str.Length > 1)
			{
				Collect_Count           = int.Parse(Collect_Str[1]);
				BeforeCollect_Count     = int.Parse(Collect_Str[1]);

		        ClearCondition_total = Collect_Count;
		        ClearCondition_total_txt_Port.text = "/" + ClearCondition_total.ToString();
			}
			else
			{
				Collect_Count           = int.Parse(Collect_Str[0]);
				BeforeCollect_Count     = int.Parse(Collect_Str[0]);

		        ClearCondition_total = Collect_Count;
		        ClearCondition_total_txt_Port.text = "/" + ClearCondition_total.ToString();
			}
				

	        Goal_Img_Collect_Port.SetActive(true);
	        Goal_Img_Plug_Port.SetActive(false);
	        Goal_Img_Endless_Port.SetActive(false);
	        Goal_Img_Boss_Port.SetActive(false);
	        Goal_Img_Honey_Port.SetActive(false);
		}
		else if(GamePlayDatas.GameMode == GamePlayDatas.GameMode_Plug)
		{
			if(StaticSet.IS_LOG_INGAME)
			{
				Debug.Log("GamePlayDatas.JSONGameRootData.game.pot_count.Substring(1) = " + GamePlayDatas.JSONGameRootData.game.pot_count);
			}

			// Convert_Str_ClearCondition yields one entry per hole. Each entry that has more than
			// one comma field overwrites the count, so the last such entry decides it. Each entry
			// is then cut to its character at index 1, which needs an entry of at least two
			// characters.
			Collect_Hole = GameUtils.Convert_Str_ClearCondition(GamePlayDatas.JSONGameRootData.game.pot_count);

			if(Collect_Hole.Length > 0)
			{
				for(int i = 0; i < Collect_Hole.Length; i++)
				{
					string[] Collect_Str;
					Collect_Str = GameUtils.Convert_Str_Comma(Collect_Hole[i]);
	
					if(Collect_Str.Length > 1)
					{
						Collect_Count           = int.Parse(Collect_Str[1]);
						BeforeCollect_Count     = int.Parse(Collect_Str[1]);

				        ClearCondition_total = Collect_Count;
				        ClearCondition_total_txt_Port.text = "/" + ClearCondition_total.ToString();
					}

					Collect_Hole[i] = Collect_Hole[i].Substring(1, 1);
				}
			}
			else
			{
				// With no hole entries, the count is read from the whole pot_count, but only when
				// it yields two fields. Otherwise Collect_Count keeps its value from the previous
				// round.
				Collect_Hole = null;

				string[] Collect_Str;
				Collect_Str = GameUtils.Convert_Str_Comma(GamePlayDatas.JSONGameRootData.game.pot_count);

				if(Collect_Str.Length > 1)
				{
					Collect_Count           = int.Parse(Collect_Str[1]);
					BeforeCollect_Count     = int.Parse(Collect_Str[1]);

			        ClearCondition_total = Collect_Count;
			        ClearCondition_total_txt_Port.text = "/" + ClearCondition_total.ToString();
				}
			}

	        Goal_Img_Collect_Port.SetActive(false);
	        Goal_Img_Plug_Port.SetActive(true);
	        Goal_Img_Endless_Port.SetActive(false);
	        Goal_Img_Boss_Port.SetActive(false);
	        Goal_Img_Honey_Port.SetActive(false);
		}
		else if(GamePlayDatas.GameMode == GamePlayDatas.GameMode_Endless)
		{
	    	// Endless boards hide all blockers; the check at the top of this method already
	    	// skipped turning them on.
	    	TopBlocker.SetActive(false);
	    	TopBlocker_1.SetActive(false);
	    	TopBlocker_2.SetActive(false);
	    	TopBlocker_3.SetActive(false);
	    	TopBlocker_4.SetActive(false);
	    	TopBlocker_5.SetActive(false);


			// Parsed like plug mode, but the kept character is also read as a pot number. For
			// example, a kept "3" clears Pot_3_normal, so pot 3 is drawn purple. Digits outside 1
			// to 5 mark no pot, and a non-digit makes int.Parse throw.
			Collect_Hole = GameUtils.Convert_Str_ClearCondition(GamePlayDatas.JSONGameRootData.game.pot_count);

			if(Collect_Hole.Length > 0)
			{
				for(int i = 0; i < Collect_Hole.Length; i++)
				{
					string[] Collect_Str;
					Collect_Str = GameUtils.Convert_Str_Comma(Collect_Hole[i]);
	
					if(Collect_Str.Length > 1)
					{
						Collect_Count           = int.Parse(Collect_Str[1]);
						BeforeCollect_Count     = int.Parse(Collect_Str[1]);

				        ClearCondition_total = Collect_Count;
				        ClearCondition_total_txt_Port.text = "/" + ClearCondition_total.ToString();
					}

					Collect_Hole[i] = Collect_Hole[i].Substring(1, 1);

					if(StaticSet.IS_LOG_INGAME)
					{
						Debug.Log("!!!!!!!!!!!!!!!!!! = " + int.Parse(Collect_Hole[i]));
					}

					if(int.Parse(Collect_Hole[i]) == 1)
					{
						Pot_1_normal = false;
					}
					else if(int.Parse(Collect_Hole[i]) == 2)
					{
						Pot_2_normal = false;
					}
					else if(int.Parse(Collect_Hole[i]) == 3)
					{
						Pot_3_normal = false;
					}
					else if(int.Parse(Collect_Hole[i]) == 4)
					{
						Pot_4_normal = false;
					}
					else if(int.Parse(Collect_Hole[i]) == 5)
					{
						Pot_5_normal = false;
					}
				}
			}
			else
			{
				Collect_Hole = null;

				string[] Collect_Str;
				Collect_Str = GameUtils.Convert_Str_Comma(GamePlayDatas.JSONGameRootData.game.pot_count);

				if(Collect_Str.Length > 1)
				{
					Collect_Count           = int.Parse(Collect_Str[1]);
					BeforeCollect_Count     = int.Parse(Collect_Str[1]);

			        ClearCondition_total = Collect_Count;
			        ClearCondition_total_txt_Port.text = "/" + ClearCondition_total.ToString();
				}
			}

	        Goal_Img_Collect_Port.SetActive(false);
	        Goal_Img_Plug_Port.SetActive(false);
	        Goal_Img_Endless_Port.SetActive(true);
	        Goal_Img_Boss_Port.SetActive(false);
	        Goal_Img_Honey_Port.SetActive(false);
		}

		// Runs for every mode. Outside endless mode no pot flag is cleared here, so after
		// Force_Start all pots show the plain sprite.
		SetPotColor();
	}

	/// <summary>
	/// Each of the five pots is handled on its own: a cleared flag gives the purple sprite with its
	/// arrow shown, and a set flag gives the plain sprite with its arrow hidden.
	/// </summary>
	public void SetPotColor()
	{
		if(StaticSet.IS_LOG_INGAME)
		{
			Debug.Log("Game Mode is !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!= " + GamePlayDatas.GameMode);
		}


		if(!Pot_1_normal)
		{
			Pot_1.SetSprite("bg2m_ingame_pot_purple");
			Pot_Arrow_1.SetActive(true);
		}
		else
		{
			Pot_1.SetSprite("bg2m_ingame_pot");
			Pot_Arrow_1.SetActive(false);
		}

		if(!Pot_2_normal)
		{
			Pot_2.SetSprite("bg2m_ingame_pot_purple");
			Pot_Arrow_2.SetActive(true);
		}
		else
		{
			Pot_2.SetSprite("bg2m_ingame_pot");
			Pot_Arrow_2.SetActive(false);
		}

		if(!Pot_3_normal)
		{
			Pot_3.SetSprite("bg2m_ingame_pot_purple");
			Pot_Arrow_3.SetActive(true);
		}
		else
		{
			Pot_3.SetSprite("bg2m_ingame_pot");
			Pot_Arrow_3.SetActive(false);
		}

		if(!Pot_4_normal)
		{
			Pot_4.SetSprite("bg2m_ingame_pot_purple");
			Pot_Arrow_4.SetActive(true);
		}
		else
		{
			Pot_4.SetSprite("bg2m_ingame_pot");
			Pot_Arrow_4.SetActive(false);
		}

		if(!Pot_5_normal)
		{
			Pot_5.SetSprite("bg2m_ingame_pot_purple");
			Pot_Arrow_5.SetActive(true);
		}
		else
		{
			Pot_5.SetSprite("bg2m_ingame_pot");
			Pot_Arrow_5.SetActive(false);
		}
	}

	/// <summary>
	/// Leaves play by loading the world-map scene through the scene manager.
	/// </summary>
	public void MoveToLobby()
	{
        sceneManager.LoadScene(SceneManager.SceneType.WorldMap);
	}

	/// <summary>
	/// Called from every success branch of Check_GameClear to undo in-round state before the
	/// finale. It despawns the long guide line, ends any active item mode through its
	/// *_Item_BT_Used call, removes obstacles and returns the ready and swap bubbles to the pool.
	/// GamePlayDatas.isAfterStuck and gamePlay_DestroyBubble.isStinkBug are also cleared.
	/// </summary>
	public void ReSetInGame()
	{
        Debug.Log("ReSetInGame() !!!");

		GamePlayDatas.isAfterStuck			= false;

		if(Collect_Hole != null)
		{
			Collect_Hole = null;
		}

		if(gamePlay_EffectManager.Canon_GuideLine_Effect != null)
		{
				
			gamePlay_EffectManager.LongGuideLine_Effect_DeSpawn();
		}

		if(gamePlay_ShootManager.gamePlay_AimLine.isLongGuideLine)
		{
			gamePlay_EffectManager.LongGuide_Item_BT_Used();
		}

		if(gamePlay_ItemManager.isUsingRainbow)
		{
			gamePlay_EffectManager.RainBow_Item_BT_Used();
		}

		if(gamePlay_ItemManager.isUsingFireball)
		{
			gamePlay_EffectManager.FireBall_Item_BT_Used();
		}

		if(gamePlay_ItemManager.isUsingHammer)
		{
			gamePlay_EffectManager.Hammer_Item_BT_Used();
		}

		if(gamePlay_ItemManager.isUsingSwatter)
		{
			gamePlay_EffectManager.Swatter_Item_BT_Used();
		}

        gamePlay_DestroyBubble.Clean_Obstacle();

		// Item bubbles still in flight are despawned, and their item button state is ended as
		// well.
		if(gamePlay_EffectManager.RainbowBubble_Spin_Effect != null)
		{
			gamePlay_EffectManager.RainBowBubble_Spin_Despawn();
			gamePlay_EffectManager.RainBow_Item_BT_Used();
		}

		if(gamePlay_EffectManager.FireBallBubble_Effect != null)
		{
			gamePlay_EffectManager.FireBallBubble_Despawn();
			gamePlay_EffectManager.FireBall_Item_BT_Used();
		}
		
		if(gamePlay_ShootManager.mReadyBubble != null)
		{
			// Only an instance the pool still lists as spawned is despawned; the reference is
			// nulled either way, so the shoot manager holds no stale bubble.
			if(PoolManager.Pools["PoolManager"].IsSpawned(gamePlay_ShootManager.mReadyBubble.transform))
			{
				PoolManager.Pools["PoolManager"].Despawn(gamePlay_ShootManager.mReadyBubble.transform);
			}
			
			gamePlay_ShootManager.mReadyBubble 		= null;
		}

		if(gamePlay_ShootManager.mChangeBubble != null)
		{
			if(PoolManager.Pools["PoolManager"].IsSpawned(gamePlay_ShootManager.mChangeBubble.transform))
			{
				PoolManager.Pools["PoolManager"].Despawn(gamePlay_ShootManager.mChangeBubble.transform);
			}
			
			gamePlay_ShootManager.mChangeBubble 		= null;
		}

        gamePlay_DestroyBubble.isStinkBug = false;
	}
	
	/// <summary>
	/// Returns a collect effect to the "PoolManager" pool after two seconds.
	/// </summary>
	IEnumerator Effect_Despawn(Transform effect)
	{
		yield return new WaitForSeconds(2.0f);
		
		PoolManager.Pools["PoolManager"].Despawn(effect);
	}

	/// <summary>
	/// The effect is spawned only in the two portrait orientations and placed 1 unit lower on z
	/// than the goal image. The target sound and the despawn coroutine run in every orientation.
	/// </summary>
	public void TargetUI_Effect()
	{
		Transform effect			= null;

        if (Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown)
        {
			effect					= PoolManager.Pools["PoolManager"].Spawn("Eff_Collect_B");
        	effect.position 		= new Vector3(Goal_Img_Port.position.x, Goal_Img_Port.position.y, Goal_Img_Port.position.z - 1);
        }
		
		AudioPlay_Manager.InGame_Play_Target_Get();
		
		StartCoroutine(Effect_Despawn(effect));
	}

	/// <summary>
	/// This is the early verdict stage. For each mode there are three outcomes: nothing left and
	/// score at or above score_A is success; nothing left and score below it is failure; and no
	/// balls left, counting Ball_Count plus Ball_Count_Kathy, with targets remaining or the score
	/// short, is also failure. With no match it does nothing, so it can be called repeatedly until
	/// one outcome holds.
	/// </summary>
	public void Before_ClearCheck()
	{
		if(isBeforeClearCheck)
		{
			return;
		}

		// In endless mode, while targets remain and balls are left, no verdict is possible yet.
		// This test uses Collect_Count, while the branches below use BeforeCollect_Count.
		if(GamePlayDatas.GameMode == GamePlayDatas.GameMode_Endless && Collect_Count > 0 &&
				(gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy) > 0)
		{
			return;			
		}

		if(GamePlayDatas.GameMode == GamePlayDatas.GameMode_Collect)
		{
			if(BeforeCollect_Count <= 0 && gamePlay_ScoreManager.Current_Score >= gamePlay_ScoreManager.score_A)
			{

				// Each verdict closes all open popups before setting the shared state, so no popup
				// stays over the end sequence.
				Core.popupManager.TurnOffAll();

				if(StaticSet.IS_LOG_INGAME)
				{
					Debug.Log("Success !!");
				}
				
				isBeforeClearCheck   	= true;
				GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_SUCCESS;
			}
			else if(BeforeCollect_Count <= 0 && gamePlay_ScoreManager.Current_Score < gamePlay_ScoreManager.score_A)
			{

				Core.popupManager.TurnOffAll();

				if(StaticSet.IS_LOG_INGAME)
				{
					Debug.Log("Failed !!");
				}
				

				isBeforeClearCheck  				= true;
				GamePlayDatas.CURRENT_STATE 		= GamePlayDatas.STATE_FAILED;
			}
			else if((BeforeCollect_Count > 0 && (gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy) <= 0) ||
			        ((gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy) <= 0 && gamePlay_ScoreManager.Current_Score < gamePlay_ScoreManager.score_A))
			{

				Core.popupManager.TurnOffAll();

				if(StaticSet.IS_LOG_INGAME)
				{
					Debug.Log("Failed !!");
				}
				
				isBeforeClearCheck   	= true;
				GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_FAILED;
			}		
		}
		else if(GamePlayDatas.GameMode == GamePlayDatas.GameMode_Plug)
		{
			if(BeforeCollect_Count <= 0 && gamePlay_ScoreManager.Current_Score >= gamePlay_ScoreManager.score_A)
			{
				
				Core.popupManager.TurnOffAll();
				
				if(StaticSet.IS_LOG_INGAME)
				{
					Debug.Log("Success !!");
				}
				
				isBeforeClearCheck   	= true;
				GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_SUCCESS;
			}
			else if(BeforeCollect_Count <= 0 && gamePlay_ScoreManager.Current_Score < gamePlay_ScoreManager.score_A)
			{
				
				Core.popupManager.TurnOffAll();
				
				if(StaticSet.IS_LOG_INGAME)
				{
					Debug.Log("Failed !!");
				}
				
				isBeforeClearCheck  				= true;
				GamePlayDatas.CURRENT_STATE 		= GamePlayDatas.STATE_FAILED;
			}
			else if((BeforeCollect_Count > 0 && (gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy) <= 0) ||
			        ((gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy) <= 0 && gamePlay_ScoreManager.Current_Score < gamePlay_ScoreManager.score_A))
			{
				
				Core.popupManager.TurnOffAll();
				
				if(StaticSet.IS_LOG_INGAME)
				{
					Debug.Log("Failed !!");
				}
				
				isBeforeClearCheck   	= true;
				GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_FAILED;
			}
		}
		else if(GamePlayDatas.GameMode == GamePlayDatas.GameMode_Endless)
		{
			// Endless mode waits for destruction only while targets remain. When
			// BeforeCollect_Count is zero or below, the empty branch lets the checks run even if
			// bubbles are still being destroyed.
			if(BeforeCollect_Count <= 0)
			{

			}
            else if(GamePlayDatas.DestroyBubble_Count > 0)
            {
                return;
            }

			if(BeforeCollect_Count <= 0 && gamePlay_ScoreManager.Current_Score >= gamePlay_ScoreManager.score_A)
			{

				Core.popupManager.TurnOffAll();

				if(StaticSet.IS_LOG_INGAME)
				{
					Debug.Log("Success !!");
				}
				
				isBeforeClearCheck   	= true;
				GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_SUCCESS;
			}
			else if(BeforeCollect_Count <= 0 && gamePlay_ScoreManager.Current_Score < gamePlay_ScoreManager.score_A)
			{

				Core.popupManager.TurnOffAll();

				if(StaticSet.IS_LOG_INGAME)
				{
					Debug.Log("Failed !!");
				}
				

				isBeforeClearCheck  				= true;
				GamePlayDatas.CURRENT_STATE 		= GamePlayDatas.STATE_FAILED;
			}
			else if((BeforeCollect_Count > 0 && (gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy) <= 0) ||
			        ((gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy) <= 0 && gamePlay_ScoreManager.Current_Score < gamePlay_ScoreManager.score_A))
			{

				Core.popupManager.TurnOffAll();

				if(StaticSet.IS_LOG_INGAME)
				{
					Debug.Log("Failed !!");
				}
				
				isBeforeClearCheck   	= true;
				GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_FAILED;
			}
		}

		// Honey-chip mode uses the same three outcomes as collect mode, tested on
		// BeforeCollect_Count.
		if(GamePlayDatas.GameMode == GamePlayDatas.GameMode_HoneyChip)
		{
			if(BeforeCollect_Count <= 0 && gamePlay_ScoreManager.Current_Score >= gamePlay_ScoreManager.score_A)
			{

				Core.popupManager.TurnOffAll();


				if(StaticSet.IS_LOG_INGAME)
				{
					Debug.Log("Success !!");
				}
				
				isBeforeClearCheck   	= true;
				GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_SUCCESS;
			}
			else if(BeforeCollect_Count <= 0 && gamePlay_ScoreManager.Current_Score < gamePlay_ScoreManager.score_A)
			{

				Core.popupManager.TurnOffAll();

				if(StaticSet.IS_LOG_INGAME)
				{
					Debug.Log("Failed !!");
				}

				isBeforeClearCheck  				= true;
				GamePlayDatas.CURRENT_STATE 		= GamePlayDatas.STATE_FAILED;
			}
			else if((BeforeCollect_Count > 0 && (gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy) <= 0) ||
			        ((gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy) <= 0 && gamePlay_ScoreManager.Current_Score < gamePlay_ScoreManager.score_A))
			{

				Core.popupManager.TurnOffAll();

				if(StaticSet.IS_LOG_INGAME)
				{
					Debug.Log("Failed !!");
				}
				
				isBeforeClearCheck   	= true;
				GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_FAILED;
			}				
		}

		// Boss mode never decides while bubbles are still being destroyed. A failure is not set at
		// once; BossModeGameOverCheck_Delay rechecks after 2.5 seconds, so a success reached in
		// that time still wins.
		if(GamePlayDatas.GameMode == GamePlayDatas.GameMode_Boss)
		{
			if(GamePlayDatas.DestroyBubble_Count > 0)
			{
				return;
			}

			if(BeforeCollect_Count <= 0 && gamePlay_ScoreManager.Current_Score < gamePlay_ScoreManager.score_A)
			{
				// Started by name, so it can be stopped with StopCoroutine using the same string.
				StartCoroutine("BossModeGameOverCheck_Delay");
				return;
			}

			if(BeforeCollect_Count <= 0 && gamePlay_ScoreManager.Current_Score >= gamePlay_ScoreManager.score_A)
			{

				Core.popupManager.TurnOffAll();

				if(StaticSet.IS_LOG_INGAME)
				{
					Debug.Log("Success !! = " + BeforeCollect_Count);
				}
				
				isBeforeClearCheck   	= true;
				GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_SUCCESS;
			}
			else if(BeforeCollect_Count <= 0 && gamePlay_ScoreManager.Current_Score < gamePlay_ScoreManager.score_A)
			{

				Core.popupManager.TurnOffAll();

				if(StaticSet.IS_LOG_INGAME)
				{
					Debug.Log("Failed !!");
				}
				

				isBeforeClearCheck  				= true;
				GamePlayDatas.CURRENT_STATE 		= GamePlayDatas.STATE_FAILED;
			}
			else if((BeforeCollect_Count > 0 && (gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy) <= 0) ||
			        ((gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy) <= 0 && gamePlay_ScoreManager.Current_Score < gamePlay_ScoreManager.score_A))
			{
			    StartCoroutine("BossModeGameOverCheck_Delay");
			}
		}
	}

    /// <summary>
    /// After 2.5 seconds it exits if a verdict was reached meanwhile; otherwise it reapplies the
    /// same three outcomes. For example, if BeforeCollect_Count drops from 1 to 0 during the wait
    /// and the score meets score_A, the result becomes success instead of failure.
    /// </summary>
    public IEnumerator BossModeGameOverCheck_Delay()
    {
		yield return new WaitForSeconds(2.5f);
		
		if(isBeforeClearCheck)
		{
			yield break;
		}

        if(BeforeCollect_Count <= 0 && gamePlay_ScoreManager.Current_Score >= gamePlay_ScoreManager.score_A)
		{

            Core.popupManager.TurnOffAll();

			if(StaticSet.IS_LOG_INGAME)
			{
				Debug.Log("Success !! = " + BeforeCollect_Count);
			}
			
			isBeforeClearCheck   	= true;
			GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_SUCCESS;
		}
		else if(BeforeCollect_Count <= 0 && gamePlay_ScoreManager.Current_Score < gamePlay_ScoreManager.score_A)
		{

            Core.popupManager.TurnOffAll();

			if(StaticSet.IS_LOG_INGAME)
			{
				Debug.Log("Failed !!");
			}
			

			isBeforeClearCheck  				= true;
			GamePlayDatas.CURRENT_STATE 		= GamePlayDatas.STATE_FAILED;
		}
		else if((BeforeCollect_Count > 0 && (gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy) <= 0) ||
		        ((gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy) <= 0 && gamePlay_ScoreManager.Current_Score < gamePlay_ScoreManager.score_A))
		{

            Core.popupManager.TurnOffAll();


			if(StaticSet.IS_LOG_INGAME)
			{
				Debug.Log("Failed !!");
			}

			isBeforeClearCheck   	= true;
			GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_FAILED;
		}

		// Called even when no outcome matched; Check_GameClear then continues only if
		// CURRENT_STATE is already success or failed.
		Check_GameClear();
    }


    /// <summary>
    /// Final stage, which turns a verdict into end reactions. It needs a verdict from CURRENT_STATE
    /// or isBeforeClearCheck, runs at most once per round, and waits while collectibles are
    /// floating or bubbles are being destroyed. Its branches test Collect_Count rather than
    /// BeforeCollect_Count. They lead to success with the finale, a zero-star failure with the
    /// low-point popup, or an out-of-balls failure that hands over to the item manager.
    /// AfterGameEnd then runs if any branch set isClearCheck.
    /// </summary>
    public void Check_GameClear()
	{
		if(GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_SUCCESS && GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_FAILED && !isBeforeClearCheck)
		{
			return;
		}


		if(isClearCheck)
		{
			return;
		}

		if(FloatingCollect_Count > 0)
		{
			return;
		}

        if(GamePlayDatas.DestroyBubble_Count > 0)
        {
            return;
        }

		if(StaticSet.IS_LOG_INGAME)
		{
			Debug.Log("Check_GameClear() = " + Collect_Count);
			Debug.Log("BeforeCollect_Count() = " + BeforeCollect_Count);
		}
		
		bool isClearLevel					= false;
		
		// Goal counter refresh, with current equal to total minus what is left: a total of 10 with
		// 3 left shows 7.
		ClearCondition_current              = ClearCondition_total - Collect_Count;

		// The text is written only while Collect_Count is zero or above. With a total of 10 and
		// Collect_Count at -2, current would be 12, so the old text stays.
		if(ClearCondition_current <= ClearCondition_total)
		{
			ClearCondition_current_txt_Port.text 	= 	ClearCondition_current.ToString();
		}

		// Option child buttons are collapsed at once so they do not stay open over the end
		// sequence.
		if(gamePlay_Main.Option_Port.isBtnsOn)
		{
			gamePlay_Main.Option_Port.HideOptionChildBtns_Direct();
		}


		if(GamePlayDatas.GameMode == GamePlayDatas.GameMode_Collect)
		{
			//Check
			if(Collect_Count <= 0 && gamePlay_ScoreManager.Current_Score >= gamePlay_ScoreManager.score_A)
			{
				// All five music tracks, normal and both fever layers, are stopped so none carries
				// over into the finale.
				AudioPlay_Manager.InGame_BGM_Stop();
				AudioPlay_Manager.InGame_Fever1_BGM_Stop();
				AudioPlay_Manager.InGame_Fever1_Eff_BGM_Stop();
				AudioPlay_Manager.InGame_Fever2_BGM_Stop();
				AudioPlay_Manager.InGame_Fever2_Eff_BGM_Stop();
			
				if(StaticSet.IS_LOG_INGAME)
				{
					Debug.Log("Success !!");
				}
				
				isClearLevel   			= true;
				isClearCheck			= true;
				
				if(btn_Option_Port.isBtnsOn)
				{
					btn_Option_Port.Game_Clear();
				}

				// Ball_Count is captured before LastFirecracker gets the remaining balls, and this
				// captured value leaves out Ball_Count_Kathy.
				tempBallCount = GameObject.Find("GamePlay_ShootManager").GetComponent<GamePlay_ShootManager>().Ball_Count;
				
				andrewAnimation_Manager.SetAnimation(Andrew.Andrew_AnimType.Finale);

				if(gamePlay_ShootManager.isBuggleFriend)
				{
					gamePlay_ShootManager.currentBuggleFriend.SetAnimationState(EnumBuggleFriendsAnimationState.Hooray);
				}

				gamePlay_BubbleSetter.Clear_RemainBubble();
				// LastFirecracker receives both ball counts together, so 4 regular and 1 extra
				// ball give 5.
				gamePlay_EffectManager.LastFirecracker(gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy);
				GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_SUCCESS;
				
				USER_INFO USER_INFO_Local			= LocalDataManager.Load_USER_INFO();
				
				#region 실패 메시지 리셋
				// The stored fail count is reset only when the level being played equals the gid
				// in the saved USER_INFO; other levels leave it untouched.
				if(USER_INFO_Local.gid == GamePlayDatas.currentPlayLevel)
				{
			        Preference_Manager.SetFailCount(0);
				}
				#endregion

				// Runs after the state is set to success, so the item and bubble cleanup happens
				// at the end of the success path.
				ReSetInGame();
			}
			else if(Collect_Count <= 0 && gamePlay_ScoreManager.Current_Score < gamePlay_ScoreManager.score_A)
			{

				// Zero-star path: all levels are cleared but the score is below score_A. It raises
				// the fail count, opens the low-point popup and ends through After_ZeroStar, so
				// AfterGameEnd reports a failure.
				Core.popupManager.TurnOffAll();
				
				if(StaticSet.IS_LOG_INGAME)
				{
					Debug.Log("StarGet _ 0 !!");
				}
				
                USER_INFO USER_INFO_Local			= LocalDataManager.Load_USER_INFO();
				
				#region 실패 메시지 리셋
				if(USER_INFO_Local.gid == GamePlayDatas.currentPlayLevel)
				{
			        Preference_Manager.SetFailCount(Preference_Manager.GetFailCount() + 1);
				}
				#endregion


				Core.popupManager.TurnOn(PopupManager.PopupType.FailedLowPoint ,null);
				AudioPlay_Manager.InGame_Play_GameFailPopupClose();
				Core.popupManager.failedLowPointPopup.GetComponent<Popup_fail_LowPoint>().Force_Start();

				After_ZeroStar();
			}
			else if((Collect_Count > 0 && (gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy) <= 0) ||
			        ((gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy) <= 0 && gamePlay_ScoreManager.Current_Score < gamePlay_ScoreManager.score_A))
			{
				
				if(StaticSet.IS_LOG_INGAME)
				{
					Debug.Log("Failed !!");
				}
				
				isClearLevel   		= false;
				isClearCheck		= true;
				
				if(btn_Option_Port.isBtnsOn)
				{
					btn_Option_Port.Game_Clear();
				}
				
				andrewAnimation_Manager.SetAnimation(Andrew.Andrew_AnimType.Fail);

				if(gamePlay_ShootManager.isBuggleFriend)
				{
					gamePlay_ShootManager.currentBuggleFriend.SetAnimationState(EnumBuggleFriendsAnimationState.Fail);
				}

				GamePlayDatas.CURRENT_STATE 		= GamePlayDatas.STATE_FAILED;
				
                USER_INFO USER_INFO_Local			= LocalDataManager.Load_USER_INFO();
				
				#region 실패 메시지 리셋
				if(USER_INFO_Local.gid == GamePlayDatas.currentPlayLevel)
				{
			        Preference_Manager.SetFailCount(Preference_Manager.GetFailCount() + 1);
				}
				#endregion
                
                // Buy_Item_Plus5Bubbles is called after CURRENT_STATE is already failed and
                // isClearCheck set, so a failed level reaches the item manager once.
                gamePlay_ItemManager.Buy_Item_Plus5Bubbles();
				
				// The z of -300 is undone by ReturnAndrewPosition and by After_5Plus_Close, which
				// both set it back to 0.
				andrewAnimation_Manager.transform.localPosition			= new Vector3(andrewAnimation_Manager.transform.localPosition.x, andrewAnimation_Manager.transform.localPosition.y, -300);
			}
		}
		else if(GamePlayDatas.GameMode == GamePlayDatas.GameMode_Plug)
		{
			// Plug mode uses the same three outcomes as collect mode. Here the stored fail count
			// is reset before Clear_RemainBubble and LastFirecracker run.
			if(Collect_Count <= 0 && gamePlay_ScoreManager.Current_Score >= gamePlay_ScoreManager.score_A)
			{
				AudioPlay_Manager.InGame_BGM_Stop();
				AudioPlay_Manager.InGame_Fever1_BGM_Stop();
				AudioPlay_Manager.InGame_Fever1_Eff_BGM_Stop();
				AudioPlay_Manager.InGame_Fever2_BGM_Stop();
				AudioPlay_Manager.InGame_Fever2_Eff_BGM_Stop();
				
				if(StaticSet.IS_LOG_INGAME)
				{
					Debug.Log("Success !!");
				}
				
				isClearLevel   			= true;
				isClearCheck			= true;

				if(btn_Option_Port.isBtnsOn)
				{
					btn_Option_Port.Game_Clear();
				}

				tempBallCount = GameObject.Find("GamePlay_ShootManager").GetComponent<GamePlay_ShootManager>().Ball_Count;

				andrewAnimation_Manager.SetAnimation(Andrew.Andrew_AnimType.Finale);

				if(gamePlay_ShootManager.isBuggleFriend)
				{
					gamePlay_ShootManager.currentBuggleFriend.SetAnimationState(EnumBuggleFriendsAnimationState.Hooray);
				}

				GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_SUCCESS;

				USER_INFO USER_INFO_Local			= LocalDataManager.Load_USER_INFO();
				
				#region 실패 메시지 리셋
				if(USER_INFO_Local.gid == GamePlayDatas.currentPlayLevel)
				{
			        Preference_Manager.SetFailCount(0);
				}
				#endregion

				gamePlay_BubbleSetter.Clear_RemainBubble();
				gamePlay_EffectManager.LastFirecracker(gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy);
				
				ReSetInGame();
			}
			else if(Collect_Count <= 0 && gamePlay_ScoreManager.Current_Score < gamePlay_ScoreManager.score_A)
			{

				Core.popupManager.TurnOffAll();
				
				if(StaticSet.IS_LOG_INGAME)
				{
					Debug.Log("StarGet _ 0 !!");
				}
				
				USER_INFO USER_INFO_Local			= LocalDataManager.Load_USER_INFO();
				
				#region 실패 메시지 리셋
				if(USER_INFO_Local.gid == GamePlayDatas.currentPlayLevel)
				{
			        Preference_Manager.SetFailCount(Preference_Manager.GetFailCount() + 1);
				}
				#endregion
				
				
				Core.popupManager.TurnOn(PopupManager.PopupType.FailedLowPoint ,null);
				AudioPlay_Manager.InGame_Play_GameFailPopupClose();
				       
				Core.popupManager.failedLowPointPopup.GetComponent<Popup_fail_LowPoint>().Force_Start();


				After_ZeroStar();
			}
			else if((Collect_Count > 0 && (gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy) <= 0) ||
			        ((gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy) <= 0 && gamePlay_ScoreManager.Current_Score < gamePlay_ScoreManager.score_A))
			{
				
				if(StaticSet.IS_LOG_INGAME)
				{
					Debug.Log("Failed !!");
				}
				
				isClearLevel   		= false;
				isClearCheck		= true;

				if(btn_Option_Port.isBtnsOn)
				{
					btn_Option_Port.Game_Clear();
				}

				andrewAnimation_Manager.SetAnimation(Andrew.Andrew_AnimType.Fail);
				
				if(gamePlay_ShootManager.isBuggleFriend)
				{
					gamePlay_ShootManager.currentBuggleFriend.SetAnimationState(EnumBuggleFriendsAnimationState.Fail);
				}
				
				GamePlayDatas.CURRENT_STATE 		= GamePlayDatas.STATE_FAILED;
				
				USER_INFO USER_INFO_Local			= LocalDataManager.Load_USER_INFO();
				
				#region 실패 메시지 리셋
				if(USER_INFO_Local.gid == GamePlayDatas.currentPlayLevel)
				{
			        Preference_Manager.SetFailCount(Preference_Manager.GetFailCount() + 1);
				}
				#endregion
				
                gamePlay_ItemManager.Buy_Item_Plus5Bubbles();
				
				andrewAnimation_Manager.transform.localPosition			= new Vector3(andrewAnimation_Manager.transform.localPosition.x, andrewAnimation_Manager.transform.localPosition.y, -300);
			}
		}
		else if(GamePlayDatas.GameMode == GamePlayDatas.GameMode_Endless)
		{
			// BeforeCollect_Count is re-synced only while no bubble is being destroyed. If they
			// still differ, the method waits for a later call. For example, with
			// BeforeCollect_Count 3, Collect_Count 2 and DestroyBubble_Count 1, it returns with no
			// verdict.
			if(GamePlayDatas.DestroyBubble_Count <= 0)
            {
                BeforeCollect_Count = Collect_Count;
            }

			if(BeforeCollect_Count != Collect_Count)
			{
				return;
			}

			if(Collect_Count <= 0 && gamePlay_ScoreManager.Current_Score >= gamePlay_ScoreManager.score_A)
			{
				AudioPlay_Manager.InGame_BGM_Stop();
				AudioPlay_Manager.InGame_Fever1_BGM_Stop();
				AudioPlay_Manager.InGame_Fever1_Eff_BGM_Stop();
				AudioPlay_Manager.InGame_Fever2_BGM_Stop();
				AudioPlay_Manager.InGame_Fever2_Eff_BGM_Stop();
				
				if(StaticSet.IS_LOG_INGAME)
				{
					Debug.Log("Success !!");
				}
				
				isClearLevel   			= true;
				isClearCheck			= true;

				if(btn_Option_Port.isBtnsOn)
				{
					btn_Option_Port.Game_Clear();
				}

				tempBallCount = GameObject.Find("GamePlay_ShootManager").GetComponent<GamePlay_ShootManager>().Ball_Count;

				andrewAnimation_Manager.SetAnimation(Andrew.Andrew_AnimType.Finale);

				if(gamePlay_ShootManager.isBuggleFriend)
				{
					gamePlay_ShootManager.currentBuggleFriend.SetAnimationState(EnumBuggleFriendsAnimationState.Hooray);
				}

				GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_SUCCESS;

				USER_INFO USER_INFO_Local			= LocalDataManager.Load_USER_INFO();
				
				#region 실패 메시지 리셋
				if(USER_INFO_Local.gid == GamePlayDatas.currentPlayLevel)
				{
			        Preference_Manager.SetFailCount(0);
				}
				#endregion
				
				gamePlay_BubbleSetter.Clear_RemainBubble();
				gamePlay_EffectManager.LastFirecracker(gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy);
				
				ReSetInGame();
			}
			else if(Collect_Count <= 0 && gamePlay_ScoreManager.Current_Score < gamePlay_ScoreManager.score_A)
			{

				Core.popupManager.TurnOffAll();
				
				if(StaticSet.IS_LOG_INGAME)
				{
					Debug.Log("StarGet _ 0 !!");
				}
				
				USER_INFO USER_INFO_Local			= LocalDataManager.Load_USER_INFO();
				
				#region 실패 메시지 리셋
				if(USER_INFO_Local.gid == GamePlayDatas.currentPlayLevel)
				{
			        Preference_Manager.SetFailCount(Preference_Manager.GetFailCount() + 1);
				}
				#endregion
				
				
				Core.popupManager.TurnOn(PopupManager.PopupType.FailedLowPoint ,null);
				AudioPlay_Manager.InGame_Play_GameFailPopupClose();
				       
				Core.popupManager.failedLowPointPopup.GetComponent<Popup_fail_LowPoint>().Force_Start();
				After_ZeroStar();
			}
			else if((Collect_Count > 0 && (gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy) <= 0) ||
			        ((gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy) <= 0 && gamePlay_ScoreManager.Current_Score < gamePlay_ScoreManager.score_A))
			{
				// In endless mode the out-of-balls failure also waits until no bubble is being
				// destroyed, since a falling bubble may still clear the last target.
				if(GamePlayDatas.DestroyBubble_Count > 0)
				{
					return;
				}
				
				if(StaticSet.IS_LOG_INGAME)
				{
					Debug.Log("Failed !!");
				}
				
				isClearLevel   		= false;
				isClearCheck		= true;

				if(btn_Option_Port.isBtnsOn)
				{
					btn_Option_Port.Game_Clear();
				}
				
				andrewAnimation_Manager.SetAnimation(Andrew.Andrew_AnimType.Fail);

				if(gamePlay_ShootManager.isBuggleFriend)
				{
					gamePlay_ShootManager.currentBuggleFriend.SetAnimationState(EnumBuggleFriendsAnimationState.Fail);
				}
				
				GamePlayDatas.CURRENT_STATE 		= GamePlayDatas.STATE_FAILED;
				
				USER_INFO USER_INFO_Local			= LocalDataManager.Load_USER_INFO();
				
				#region 실패 메시지 리셋
				if(USER_INFO_Local.gid == GamePlayDatas.currentPlayLevel)
				{
			        Preference_Manager.SetFailCount(Preference_Manager.GetFailCount() + 1);
				}
				#endregion
				
                gamePlay_ItemManager.Buy_Item_Plus5Bubbles();
				
				andrewAnimation_Manager.transform.localPosition			= new Vector3(andrewAnimation_Manager.transform.localPosition.x, andrewAnimation_Manager.transform.localPosition.y, -300);
			}
		}

		// Honey-chip mode repeats the collect-mode outcomes on Collect_Count, with the same
		// success cleanup and failure handling.
		if(GamePlayDatas.GameMode == GamePlayDatas.GameMode_HoneyChip)
		{
			if(Collect_Count <= 0 && gamePlay_ScoreManager.Current_Score >= gamePlay_ScoreManager.score_A)
			{
				AudioPlay_Manager.InGame_BGM_Stop();
				AudioPlay_Manager.InGame_Fever1_BGM_Stop();
				AudioPlay_Manager.InGame_Fever1_Eff_BGM_Stop();
				AudioPlay_Manager.InGame_Fever2_BGM_Stop();
				AudioPlay_Manager.InGame_Fever2_Eff_BGM_Stop();
				
				if(StaticSet.IS_LOG_INGAME)
				{
					Debug.Log("Success !!");
				}
				
				isClearLevel   			= true;
				isClearCheck			= true;

				if(btn_Option_Port.isBtnsOn)
				{
					btn_Option_Port.Game_Clear();
				}

    			tempBallCount = GameObject.Find("GamePlay_ShootManager").GetComponent<GamePlay_ShootManager>().Ball_Count;

				andrewAnimation_Manager.SetAnimation(Andrew.Andrew_AnimType.Finale);
				
				if(gamePlay_ShootManager.isBuggleFriend)
				{
					gamePlay_ShootManager.currentBuggleFriend.SetAnimationState(EnumBuggleFriendsAnimationState.Hooray);
				}
				
				gamePlay_BubbleSetter.Clear_RemainBubble();
				gamePlay_EffectManager.LastFirecracker(gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy);

				GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_SUCCESS;
								
				USER_INFO USER_INFO_Local			= LocalDataManager.Load_USER_INFO();
				
				#region 실패 메시지 리셋
				if(USER_INFO_Local.gid == GamePlayDatas.currentPlayLevel)
				{
			        Preference_Manager.SetFailCount(0);
				}
				#endregion
				
				ReSetInGame();
			}
			else if(Collect_Count <= 0 && gamePlay_ScoreManager.Current_Score < gamePlay_ScoreManager.score_A)
			{

				Core.popupManager.TurnOffAll();
				
				if(StaticSet.IS_LOG_INGAME)
				{
					Debug.Log("StarGet _ 0 !!");
				}
				
				USER_INFO USER_INFO_Local			= LocalDataManager.Load_USER_INFO();
				
				#region 실패 메시지 리셋
				if(USER_INFO_Local.gid == GamePlayDatas.currentPlayLevel)
				{
			        Preference_Manager.SetFailCount(Preference_Manager.GetFailCount() + 1);
				}
				#endregion
				
				
				Core.popupManager.TurnOn(PopupManager.PopupType.FailedLowPoint ,null);
				AudioPlay_Manager.InGame_Play_GameFailPopupClose();
				Core.popupManager.failedLowPointPopup.GetComponent<Popup_fail_LowPoint>().Force_Start();
				After_ZeroStar();
			}
			else if((Collect_Count > 0 && (gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy) <= 0) ||
			        ((gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy) <= 0 && gamePlay_ScoreManager.Current_Score < gamePlay_ScoreManager.score_A))
			{
				
				if(StaticSet.IS_LOG_INGAME)
				{
					Debug.Log("Failed !!");
				}
				
				isClearLevel   		= false;
				isClearCheck		= true;

				if(btn_Option_Port.isBtnsOn)
				{
					btn_Option_Port.Game_Clear();
				}
				
				andrewAnimation_Manager.SetAnimation(Andrew.Andrew_AnimType.Fail);

				if(gamePlay_ShootManager.isBuggleFriend)
				{
					gamePlay_ShootManager.currentBuggleFriend.SetAnimationState(EnumBuggleFriendsAnimationState.Fail);
				}

				GamePlayDatas.CURRENT_STATE 		= GamePlayDatas.STATE_FAILED;
				
				USER_INFO USER_INFO_Local			= LocalDataManager.Load_USER_INFO();
				
				#region 실패 메시지 리셋
				if(USER_INFO_Local.gid == GamePlayDatas.currentPlayLevel)
				{
			        Preference_Manager.SetFailCount(Preference_Manager.GetFailCount() + 1);
				}
				#endregion
				
                gamePlay_ItemManager.Buy_Item_Plus5Bubbles();
				
				andrewAnimation_Manager.transform.localPosition			= new Vector3(andrewAnimation_Manager.transform.localPosition.x, andrewAnimation_Manager.transform.localPosition.y, -300);
			}
		}

		

		// Boss mode adds the queen animation from gamePlay_ShootManager.queenAnimation_Manager,
		// Success or Fail, to the usual reactions.
		if(GamePlayDatas.GameMode == GamePlayDatas.GameMode_Boss)
		{
			if(Collect_Count <= 0 && gamePlay_ScoreManager.Current_Score >= gamePlay_ScoreManager.score_A)
			{
				AudioPlay_Manager.InGame_BGM_Stop();
				AudioPlay_Manager.InGame_Fever1_BGM_Stop();
				AudioPlay_Manager.InGame_Fever1_Eff_BGM_Stop();
				AudioPlay_Manager.InGame_Fever2_BGM_Stop();
				AudioPlay_Manager.InGame_Fever2_Eff_BGM_Stop();
				
				if(StaticSet.IS_LOG_INGAME)
				{
					Debug.Log("Success !!");
				}
				
				isClearLevel   			= true;
				isClearCheck			= true;

				if(btn_Option_Port.isBtnsOn)
				{
					btn_Option_Port.Game_Clear();
				}

				tempBallCount = GameObject.Find("GamePlay_ShootManager").GetComponent<GamePlay_ShootManager>().Ball_Count;
				

				andrewAnimation_Manager.SetAnimation(Andrew.Andrew_AnimType.Finale);

				if(gamePlay_ShootManager.isBuggleFriend)
				{
					gamePlay_ShootManager.currentBuggleFriend.SetAnimationState(EnumBuggleFriendsAnimationState.Hooray);
				}

				gamePlay_ShootManager.queenAnimation_Manager.SetAnimation(Queen.Queen_AnimType.Success);

				gamePlay_BubbleSetter.Clear_RemainBubble();
				gamePlay_EffectManager.LastFirecracker(gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy);
				GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_SUCCESS;
				
				USER_INFO USER_INFO_Local			= LocalDataManager.Load_USER_INFO();
				
				#region 실패 메시지 리셋
				if(USER_INFO_Local.gid == GamePlayDatas.currentPlayLevel)
				{
			        Preference_Manager.SetFailCount(0);
				}
				#endregion
				
				ReSetInGame();
			}
			else if(Collect_Count <= 0 && gamePlay_ScoreManager.Current_Score < gamePlay_ScoreManager.score_A)
			{

				Core.popupManager.TurnOffAll();
				
				if(StaticSet.IS_LOG_INGAME)
				{
					Debug.Log("StarGet _ 0 !!");
				}
				
				USER_INFO USER_INFO_Local			= LocalDataManager.Load_USER_INFO();
				
				#region 실패 메시지 리셋
				if(USER_INFO_Local.gid == GamePlayDatas.currentPlayLevel)
				{
			        Preference_Manager.SetFailCount(Preference_Manager.GetFailCount() + 1);
				}
				#endregion
				
				Core.popupManager.TurnOn(PopupManager.PopupType.FailedLowPoint ,null);
				AudioPlay_Manager.InGame_Play_GameFailPopupClose();
				       
				Core.popupManager.failedLowPointPopup.GetComponent<Popup_fail_LowPoint>().Force_Start();

				After_ZeroStar();
			}
			else if((Collect_Count > 0 && (gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy) <= 0) ||
			        ((gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy) <= 0 && gamePlay_ScoreManager.Current_Score < gamePlay_ScoreManager.score_A))
			{
				
				if(StaticSet.IS_LOG_INGAME)
				{
					Debug.Log("Failed !!");
				}

				isClearLevel   		= false;
				isClearCheck		= true;

				if(btn_Option_Port.isBtnsOn)
				{
					btn_Option_Port.Game_Clear();
				}
				
				andrewAnimation_Manager.SetAnimation(Andrew.Andrew_AnimType.Fail);

				if(gamePlay_ShootManager.isBuggleFriend)
				{
					gamePlay_ShootManager.currentBuggleFriend.SetAnimationState(EnumBuggleFriendsAnimationState.Fail);
				}

				gamePlay_ShootManager.queenAnimation_Manager.SetAnimation(Queen.Queen_AnimType.Fail);
				
				GamePlayDatas.CURRENT_STATE 		= GamePlayDatas.STATE_FAILED;
				
				USER_INFO USER_INFO_Local			= LocalDataManager.Load_USER_INFO();
				
				#region 실패 메시지 리셋
				if(USER_INFO_Local.gid == GamePlayDatas.currentPlayLevel)
				{
			        Preference_Manager.SetFailCount(Preference_Manager.GetFailCount() + 1);
				}
				#endregion
				
                gamePlay_ItemManager.Buy_Item_Plus5Bubbles();
				
				andrewAnimation_Manager.transform.localPosition			= new Vector3(andrewAnimation_Manager.transform.localPosition.x, andrewAnimation_Manager.transform.localPosition.y, -300);
			}
		}

	
		// isClearLevel stays false on both failure paths, and the zero-star path sets isClearCheck
		// through After_ZeroStar, so every decided round is reported once.
		if(isClearCheck)
		{
			AfterGameEnd(isClearLevel);
		}
	}

	/// <summary>
	/// Reports the round result to ADConditionManager and sends a level-end app event. The event
	/// holds the level, the result, Collect_Count, the score, the star count and the heart and item
	/// counts from the saved LOCAL_INFO.
	/// </summary>
	void AfterGameEnd(bool isClearLevel)
	{
		Debug.Log("*****************   게임 끝났다.");
		
		ADConditionManager.Instance.UpdateGameResult(isClearLevel, GamePlayDatas.currentPlayLevel);
		
		FacebookAppEventManager.AppEvent_FirstLogin(5, "첫 게임 종료");

		#region Facebook event
		LOCAL_INFO local_info = LocalDataManager.Load_LOCAL_INFO();
		
		FacebookAppEventManager.SendAppEvent("MOBILE_LEVEL_END",
		                                     "current_play_level", GamePlayDatas.currentPlayLevel,
		                                     "is_clear_level", isClearLevel,
		                                     "collect_count", Collect_Count, // It means Score
		                                     "game_score", gamePlay_ScoreManager.Current_Score, // It means Point
		                                     "star_count", gamePlay_ScoreManager.GetStarCount(),
		                                     // item
		                                     "heart_count", local_info.heart, 
		                                     "rainbow_bubble", local_info.item_1, 
		                                     "guide_line", local_info.item_2, 
		                                     "honey_dipper", local_info.item_3,
		                                     "swatter", local_info.item_4, 
		                                     "fireball", local_info.item_5
		                                     );

		#endregion
	}

    /// <summary>
    /// Shared ending for the zero-star failure. It marks the round handled, closes option buttons,
    /// plays the fail animations, sets the failed state and pushes the andrewAnimation_Manager
    /// transform to z -300, without the item manager hand-off.
    /// </summary>
    public void After_ZeroStar()
    {
        isClearCheck					= true;
        if(btn_Option_Port.isBtnsOn)
        {
        	btn_Option_Port.Game_Clear();    	   		
        }
      
        andrewAnimation_Manager.SetAnimation(Andrew.Andrew_AnimType.Fail);
        
        if(gamePlay_ShootManager.isBuggleFriend)
        {
        	gamePlay_ShootManager.currentBuggleFriend.SetAnimationState(EnumBuggleFriendsAnimationState.Fail);
        }
        
        GamePlayDatas.CURRENT_STATE 	= GamePlayDatas.STATE_FAILED;

		andrewAnimation_Manager.transform.localPosition			= new Vector3(andrewAnimation_Manager.transform.localPosition.x, andrewAnimation_Manager.transform.localPosition.y, -300);
    }

	/// <summary>
	/// Closes out a failure: it updates the consecutive-failure count, sends the game-end request,
	/// restores the andrewAnimation_Manager z to 0 and opens the fail popup.
	/// </summary>
	public void After_5Plus_Close()
	{
		if(StaticSet.IS_LOG_INGAME)
		{
			Debug.Log("gamePlay_ScoreManager.Current_Score / " + gamePlay_ScoreManager.Current_Score + " / gamePlay_ScoreManager.score_A / " + gamePlay_ScoreManager.score_A);
		}

		if(StaticSet.IS_LOG_STUCK)
		{
			Debug.Log("1 / GameOff_Coroutine / GameStartDatas.continuingFailedCount / " + GameStartDatas.continuingFailedCount);
		}
		
		if(StaticSet.IS_LOG_STUCK)
		{
			Debug.Log("1 / GamePlayDatas.beforePlayLevel / " + GamePlayDatas.beforePlayLevel + " / GamePlayDatas.currentPlayLevel / " + GamePlayDatas.currentPlayLevel);
		}			

		// For a User-type player the count starts again on a new level. For example, before 7,
		// current 8 and count 3 give 0 and then 1 after the increment, while replaying level 8
		// would give 4.
		if(GameStartDatas.userType == GameStartDatas.USER_TYPE.User && GamePlayDatas.beforePlayLevel != GamePlayDatas.currentPlayLevel)
		{
			GameStartDatas.continuingFailedCount = 0;
		}
		
		GamePlayDatas.beforePlayLevel 			= GamePlayDatas.currentPlayLevel;
		GameStartDatas.continuingFailedCount++;
		
		
		if(StaticSet.IS_LOG_STUCK)
		{
			Debug.Log("2 / GameOff_Coroutine / GameStartDatas.continuingFailedCount / " + GameStartDatas.continuingFailedCount);
		}
		
		if(StaticSet.IS_LOG_STUCK)
		{
			Debug.Log("2 / GamePlayDatas.beforePlayLevel / " + GamePlayDatas.beforePlayLevel + " / GamePlayDatas.currentPlayLevel / " + GamePlayDatas.currentPlayLevel);
		}
		
		Protocol_m_json_game_data.RequestWhenGameEnd(
			GamePlayDatas.currentPlayLevel.ToString(),
			"0",
			"4", // 4 is score zero
			gamePlay_ScoreManager.Current_Score.ToString(),
			gamePlay_ShootManager.Ball_Count.ToString()
		);

		andrewAnimation_Manager.transform.localPosition			= new Vector3(andrewAnimation_Manager.transform.localPosition.x, andrewAnimation_Manager.transform.localPosition.y, 0);
		Open_FailPopup();
	}

	/// <summary>
	/// The first call opens the success popup; later calls, or a call after Open_FailPopup, do
	/// nothing. Eff_Honeywave must already be spawned by Start, since it is shown without a null
	/// check.
	/// </summary>
	public void Open_SuccessPopup()
	{
		if(!isOpenPopup)
		{
			isOpenPopup         = true;
			
			if(StaticSet.IS_LOG_INGAME)
			{
				Debug.Log("OPEN !!!!!!!!!!!!!!!!!!!!!!!!");
			}
			
			andrewAnimation_Manager.SetAnimation(Andrew.Andrew_AnimType.Success);
			
			if(gamePlay_ShootManager.isBuggleFriend)
			{
				gamePlay_ShootManager.currentBuggleFriend.SetAnimationState(EnumBuggleFriendsAnimationState.Hooray);
			}

            Eff_Honeywave.SetActive(true);
			    
            AudioPlay_Manager.InGame_Clear_Stop();

			AudioPlay_Manager.InGame_Play_Clear_Finale();
			
			StartCoroutine(Open_SuccessPopupDelay());
		}
	}

	/// <summary>
	/// The three-second delay lets the finale animation and sound play before play is ended and the
	/// Completed popup replaces any open popup.
	/// </summary>
	public IEnumerator Open_SuccessPopupDelay()
	{
		yield return new WaitForSeconds(3.0f);

		gamePlay_Main.Force_End();

		popupManager.TurnOffAll();
		popupManager.TurnOn(PopupManager.PopupType.Completed ,null);
	}

	/// <summary>
	/// The first call opens the fail popup; later calls, or a call after Open_SuccessPopup, do
	/// nothing. It plays the fail animations, then waits half a second for the popup.
	/// </summary>
	public void Open_FailPopup()
	{
		if(!isOpenPopup)
		{
			isOpenPopup            = true;
			
			andrewAnimation_Manager.SetAnimation(Andrew.Andrew_AnimType.Fail);
			
			if(gamePlay_ShootManager.isBuggleFriend)
			{
				gamePlay_ShootManager.currentBuggleFriend.SetAnimationState(EnumBuggleFriendsAnimationState.Fail);
			}
				
			StartCoroutine(Open_FailPopupDelay());
		}
	}

	/// <summary>
	/// Ends play, closes any open popup, opens the Failed popup and calls Force_Start on its
	/// PopupFailed component.
	/// </summary>
	public IEnumerator Open_FailPopupDelay()
	{
		yield return new WaitForSeconds(0.5f);

		gamePlay_Main.Force_End();


		popupManager.TurnOffAll();
		popupManager.TurnOn(PopupManager.PopupType.Failed ,null);
        popupManager.failedPopup.GetComponent<PopupFailed> ().Force_Start ();
	}

    /// <summary>
    /// Sets the andrewAnimation_Manager transform back to z 0, undoing the -300 set by the failure
    /// paths.
    /// </summary>
    public void ReturnAndrewPosition()
    {
		andrewAnimation_Manager.transform.localPosition			= new Vector3(andrewAnimation_Manager.transform.localPosition.x, andrewAnimation_Manager.transform.localPosition.y, 0);
    }

}
