/*
 * Spawns, places and returns to the "PoolManager" pool the particle and tween effects of bubble
 * play: item button highlights, the guide line on the cannon, bubble pops, pot drops, bonus and
 * pot score popups, honey chip flights and the end-of-stage bonus launch. Awake finds the sibling
 * managers and scene objects by name, and the public methods are called from those managers as
 * play goes on. Most spawned effects are either kept in a field, so a later call can despawn them,
 * or handed to a timed coroutine that returns them to the pool. At stage end, LastFirecracker
 * launches the bonus bubbles through Fire_FireCracker, and CheckShowPopup counts down
 * LastBubbleCount and LastDropBubbleCount and opens the success popup once both reach zero in the
 * success state. Tutorial levels 6, 8 and 26 get their own placement and tutorial calls.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;
using Holoville.HOTween;

public class GamePlay_EffectManager : MonoBehaviour
{
	/// <summary>
	/// Links to the other gameplay managers. Awake fills in any that are still null by looking up
	/// scene objects by name; a missing object makes Awake throw.
	/// </summary>
	private GamePlay_GameClearManager gamePlay_GameClearManager;
	private GamePlay_BubbleSetter gamePlay_BubbleSetter;
	private GamePlay_Canon_Top gamePlay_Canon_Top;
	private GamePlay_ShootManager gamePlay_ShootManager;
	private GamePlay_AimLine gamePlay_AimLine;
	private GamePlay_ItemManager gamePlay_ItemManager;

	/// <summary>
	/// The wall LastFirecracker turns on before the bonus launch. CheckShowPopup turns it off again
	/// and turns the clear manager's four top blockers back on.
	/// </summary>
	public GameObject Endless_Wall;

	/// <summary>
	/// One flag per pot named Hole_1 to Hole_5. Effect_BubbleInHole sets the flag and
	/// ResetItem_Hole clears it one second later, so each pot shows at most one drop effect at a
	/// time.
	/// </summary>
	private bool isHole_1, isHole_2, isHole_3, isHole_4, isHole_5;
	/// <summary>
	/// The item button highlight now showing for each item, or null when none is. Each *_Using
	/// method despawns the old highlight before spawning a new one, and each *_Used method stops
	/// it, despawns it and clears the field.
	/// </summary>
	private Transform RainBow_Item_BT_Eff_Port;
	private Transform LongGuide_Item_BT_Eff_Port;
	private Transform Hammer_Item_BT_Eff_Port;
	private Transform Swatter_Item_BT_Eff_Port;
	private Transform FireBall_Item_BT_Eff_Port;
	/// <summary>
	/// Button anchors that the item highlights are placed on and parented to.
	/// </summary>
	public Transform Item_Ranbow_BT_Port;
	public Transform Item_LongGuide_BT_Port;
	public Transform Item_Hammer_BT_Port;
	public Transform Item_Swatter_BT_Port;
	public Transform Item_FireBall_BT_Port;
	public Transform Translate_bubble;
	public Transform Bonus_BubbleTime;
	/// <summary>
	/// The single guide-line effect attached to the cannon. Every method that spawns into this
	/// field despawns the previous effect first, so only one exists at a time.
	/// </summary>
	public Transform Canon_GuideLine_Effect;
	/// <summary>
	/// Spin and fire effects shown while the ready bubble is special. Their spawn methods do
	/// nothing while the field is non-null, and only the matching despawn methods clear it.
	/// </summary>
	public Transform RainbowBubble_Spin_Effect;
	public Transform FireBallBubble_Effect;
	/// <summary>
	/// While true, Effect_BubbleDestroyed shows the rainbow pop for every bubble type, unless the
	/// ready bubble is a fire ball.
	/// </summary>
	public bool isRainbowBubble_Destroyed;
	/// <summary>
	/// Counters of end-of-stage bubbles still in play. LastFirecracker sets LastBubbleCount to the
	/// number launched and SetLastBubbleCount lowers it. AddLastDropBubbleCount raises
	/// LastDropBubbleCount and SetLastDropBubbleCount lowers it.
	/// </summary>
	private int LastBubbleCount;
	private int LastDropBubbleCount;
	public Transform Canon_TopPos;
	public Transform Canon_ShootPos;
	/// <summary>
	/// Combo popup texts and the move and fade tweens running on them, numbered by bonus. There is
	/// no slot 3, so Bonus_ComboEffect(3) changes nothing.
	/// </summary>
	public Transform Bonus_Combo_1, Bonus_Combo_2, Bonus_Combo_4, Bonus_Combo_5;
	public Tweener currentTween_1, currentTween_2, currentTween_4, currentTween_5;
	public Tweener currentalpha_1, currentalpha_2, currentalpha_4, currentalpha_5;
	/// <summary>
	/// Pot score popups 1 to 5 with their move and fade tweens. Both tweens are killed and
	/// restarted when the same pot scores again.
	/// </summary>
	public Transform Pot_Score_1, Pot_Score_2, Pot_Score_3, Pot_Score_4, Pot_Score_5;
	public Tweener currentScoreTween_1, currentScoreTween_2, currentScoreTween_3, currentScoreTween_4, currentScoreTween_5;		
	public Tweener currentScorealpha_1, currentScorealpha_2, currentScorealpha_3, currentScorealpha_4, currentScorealpha_5;		



	/// <summary>
	/// Fields already set in the Inspector are kept, and only the null ones are looked up. The
	/// Canon_Top object supplies both the cannon component and the aim line component.
	/// </summary>
	void Awake()
	{
        if (Canon_TopPos == null)
            Canon_TopPos = GameObject.Find("Canon_Gun").transform;

        if (Canon_ShootPos == null)
            Canon_ShootPos = GameObject.Find("Shoot_StartPos").transform;

        if (gamePlay_GameClearManager == null)
            gamePlay_GameClearManager 	= GameObject.Find("GamePlay_GameClearManager").GetComponent<GamePlay_GameClearManager>();

        if (gamePlay_BubbleSetter == null)
            gamePlay_BubbleSetter 		= GameObject.Find("GamePlay_BubbleSetter").GetComponent<GamePlay_BubbleSetter>();

        if (gamePlay_Canon_Top == null)
            gamePlay_Canon_Top 			= GameObject.Find("Canon_Top").GetComponent<GamePlay_Canon_Top>();

        if (gamePlay_ShootManager == null)
            gamePlay_ShootManager 		= GameObject.Find("GamePlay_ShootManager").GetComponent<GamePlay_ShootManager>();

        if (gamePlay_AimLine == null)
            gamePlay_AimLine 			= GameObject.Find("Canon_Top").GetComponent<GamePlay_AimLine>();

        if (gamePlay_ItemManager == null)
            gamePlay_ItemManager 		= GameObject.Find("GamePlay_ItemManager").GetComponent<GamePlay_ItemManager>();

        if (Endless_Wall == null)
            Endless_Wall 				= GameObject.Find("Endless_Wall");
		
	}

	void Start()
	{
		
	}

//**************** 사용 이펙트 ****************

	//무지개볼 사용
	public void RainBow_Item_BT_Using()
	{
		// Despawning the earlier highlight first means repeated presses leave only one highlight
		// on the button.
		if(RainBow_Item_BT_Eff_Port != null)
			PoolManager.Pools["PoolManager"].Despawn(RainBow_Item_BT_Eff_Port);

		RainBow_Item_BT_Eff_Port = null;

		RainBow_Item_BT_Eff_Port = PoolManager.Pools["PoolManager"].Spawn("Eff_itemuse_P");
		RainBow_Item_BT_Eff_Port.transform.position 				= Item_Ranbow_BT_Port.transform.position;
		RainBow_Item_BT_Eff_Port.transform.localScale 				= new Vector3(1f, 1f, 1f);
		// The world position is set before parenting, so the effect stays on the anchor and then
		// moves with the button.
		RainBow_Item_BT_Eff_Port.transform.parent 					= Item_Ranbow_BT_Port.transform;
		RainBow_Item_BT_Eff_Port.GetComponent<ParticleSystem>().Play();

	}

	//무지개볼 종료
	public void RainBow_Item_BT_Used()
	{
		// When no highlight is showing, this only clears the field.
		if(RainBow_Item_BT_Eff_Port != null){
			RainBow_Item_BT_Eff_Port.GetComponent<ParticleSystem>().Stop();
			PoolManager.Pools["PoolManager"].Despawn(RainBow_Item_BT_Eff_Port);
		}

		RainBow_Item_BT_Eff_Port = null;
	}

	//조준선 연장 사용
	public void LongGuide_Item_BT_Using()
	{
		if(LongGuide_Item_BT_Eff_Port != null)
			PoolManager.Pools["PoolManager"].Despawn(LongGuide_Item_BT_Eff_Port);

		LongGuide_Item_BT_Eff_Port = null;

		// Same steps as the rainbow button, using the R highlight prefab on the long guide anchor.
		LongGuide_Item_BT_Eff_Port = PoolManager.Pools["PoolManager"].Spawn("Eff_itemuse_R");
		LongGuide_Item_BT_Eff_Port.transform.position 				= Item_LongGuide_BT_Port.transform.position;
		LongGuide_Item_BT_Eff_Port.transform.localScale 			= new Vector3(1f, 1f, 1f);
		LongGuide_Item_BT_Eff_Port.transform.parent 				= Item_LongGuide_BT_Port.transform;
		LongGuide_Item_BT_Eff_Port.GetComponent<ParticleSystem>().Play();

	}

	//조준선 연장 종료
	public void LongGuide_Item_BT_Used()
	{
		if(LongGuide_Item_BT_Eff_Port != null){
			LongGuide_Item_BT_Eff_Port.GetComponent<ParticleSystem>().Stop();
			PoolManager.Pools["PoolManager"].Despawn(LongGuide_Item_BT_Eff_Port);
		}

		LongGuide_Item_BT_Eff_Port = null;
	}

	//망치 사용
	public void Hammer_Item_BT_Using()
	{
		if(Hammer_Item_BT_Eff_Port != null)
			PoolManager.Pools["PoolManager"].Despawn(Hammer_Item_BT_Eff_Port);

		Hammer_Item_BT_Eff_Port = null;

		// Same steps again, using the G prefab on the hammer anchor.
		Hammer_Item_BT_Eff_Port = PoolManager.Pools["PoolManager"].Spawn("Eff_itemuse_G");
		Hammer_Item_BT_Eff_Port.transform.position 					= Item_Hammer_BT_Port.transform.position;
		Hammer_Item_BT_Eff_Port.transform.localScale 				= new Vector3(1f, 1f, 1f);
		Hammer_Item_BT_Eff_Port.transform.parent 					= Item_Hammer_BT_Port.transform;
		Hammer_Item_BT_Eff_Port.GetComponent<ParticleSystem>().Play();

	}

	//망치 종료
	public void Hammer_Item_BT_Used()
	{
		if(Hammer_Item_BT_Eff_Port != null){
			Hammer_Item_BT_Eff_Port.GetComponent<ParticleSystem>().Stop();
			PoolManager.Pools["PoolManager"].Despawn(Hammer_Item_BT_Eff_Port);
		}

		Hammer_Item_BT_Eff_Port = null;
	}

	//파리채 사용
	public void Swatter_Item_BT_Using()
	{
		if(Swatter_Item_BT_Eff_Port != null)
			PoolManager.Pools["PoolManager"].Despawn(Swatter_Item_BT_Eff_Port);

		Swatter_Item_BT_Eff_Port = null;

		// Same steps again, using the Y prefab on the swatter anchor. ResetItem_Swatter removes
		// this highlight when the swatter effect ends.
		Swatter_Item_BT_Eff_Port = PoolManager.Pools["PoolManager"].Spawn("Eff_itemuse_Y");
		Swatter_Item_BT_Eff_Port.transform.position 				= Item_Swatter_BT_Port.transform.position;
		Swatter_Item_BT_Eff_Port.transform.localScale 				= new Vector3(1f, 1f, 1f);
		Swatter_Item_BT_Eff_Port.transform.parent 					= Item_Swatter_BT_Port.transform;
		Swatter_Item_BT_Eff_Port.GetComponent<ParticleSystem>().Play();
		
	}

	//파리채 종료
	public void Swatter_Item_BT_Used()
	{
		if(Swatter_Item_BT_Eff_Port != null){
			Swatter_Item_BT_Eff_Port.GetComponent<ParticleSystem>().Stop();
			PoolManager.Pools["PoolManager"].Despawn(Swatter_Item_BT_Eff_Port);
		}

		Swatter_Item_BT_Eff_Port = null;
	}

	//화염구 사용
	public void FireBall_Item_BT_Using()
	{
		// The highlight only appears when the ready bubble really is a fire ball. mReadyBubble
		// must be non-null here.
		if(gamePlay_ShootManager.mReadyBubble.CurrentBubbleType != Define_GamePlay.BubbleType.FireBall)
			return;

		if(FireBall_Item_BT_Eff_Port != null)
			PoolManager.Pools["PoolManager"].Despawn(FireBall_Item_BT_Eff_Port);

		FireBall_Item_BT_Eff_Port = null;

		// Reuses the same P prefab as the rainbow button.
		FireBall_Item_BT_Eff_Port = PoolManager.Pools["PoolManager"].Spawn("Eff_itemuse_P");
		FireBall_Item_BT_Eff_Port.transform.position 				= Item_FireBall_BT_Port.transform.position;
		FireBall_Item_BT_Eff_Port.transform.localScale 				= new Vector3(1f, 1f, 1f);
		FireBall_Item_BT_Eff_Port.transform.parent 					= Item_FireBall_BT_Port.transform;
		FireBall_Item_BT_Eff_Port.GetComponent<ParticleSystem>().Play();

	}

	//화염구 종료
	public void FireBall_Item_BT_Used()
	{
		if(FireBall_Item_BT_Eff_Port != null){
			FireBall_Item_BT_Eff_Port.GetComponent<ParticleSystem>().Stop();
			PoolManager.Pools["PoolManager"].Despawn(FireBall_Item_BT_Eff_Port);
		}

		FireBall_Item_BT_Eff_Port = null;
	}

//**************** 버블 이펙트 ****************

	//무지개볼 이펙트 생성
	public void RainBowBubble_Effect_Spawn()
	{
		// The old guide line is despawned before spawning, so the cannon never carries two.
		if(Canon_GuideLine_Effect != null){
			PoolManager.Pools["PoolManager"].Despawn(Canon_GuideLine_Effect);
			Canon_GuideLine_Effect = null;
		}

		Canon_GuideLine_Effect = null;

		Canon_GuideLine_Effect = PoolManager.Pools["PoolManager"].Spawn("Eff_Rainbow_gl");

		// In the level-6 tutorial, while the tutorial is on screen, the effect is pulled to z
		// -400, the tutorial's OK is triggered and the tutorial reference is dropped. Later calls
		// therefore take the normal branch.
		if(gamePlay_ItemManager.tutorial_Manager != null)
		{
			if(gamePlay_ItemManager.tutorial_Manager.isTutorialViewing && GamePlayDatas.currentPlayLevel == 6)
			{
				Canon_GuideLine_Effect.transform.position 				= new Vector3(gamePlay_Canon_Top.transform.position.x, gamePlay_Canon_Top.transform.position.y, -400f);
				gamePlay_ItemManager.tutorial_Manager.Click_OK_BT();
				gamePlay_ItemManager.tutorial_Manager = null;
			}
			else
				Canon_GuideLine_Effect.transform.position 				= gamePlay_Canon_Top.transform.position;
		}
		else
			Canon_GuideLine_Effect.transform.position 					= gamePlay_Canon_Top.transform.position;

		// The rotation is copied and the effect is parented to the cannon, so the line turns with
		// it from then on.
		Canon_GuideLine_Effect.transform.eulerAngles 					= gamePlay_Canon_Top.transform.eulerAngles;
		Canon_GuideLine_Effect.transform.parent 						= gamePlay_Canon_Top.transform;

		Canon_GuideLine_Effect.GetComponent<ParticleSystem>().Play();
	}

	//불볼 이펙트 생성
	public void FireBubble_Effect_Spawn()
	{
		// Only a fire ball ready bubble gets this guide line. For any other type the current line
		// is left as it is.
		if(gamePlay_ShootManager.mReadyBubble.CurrentBubbleType != Define_GamePlay.BubbleType.FireBall)
			return;

		if(Canon_GuideLine_Effect != null){
			PoolManager.Pools["PoolManager"].Despawn(Canon_GuideLine_Effect);
			Canon_GuideLine_Effect = null;
		}

		Canon_GuideLine_Effect = null;

		Canon_GuideLine_Effect = PoolManager.Pools["PoolManager"].Spawn("Eff_Fireball_gl");

		if(gamePlay_ItemManager.tutorial_Manager != null)
		{
			// Level-26 tutorial. Unlike the rainbow case, tutorial_Manager is not cleared here, so
			// every call made while the tutorial is showing takes this branch and calls
			// Click_OK_BT again.
			if(gamePlay_ItemManager.tutorial_Manager.isTutorialViewing && GamePlayDatas.currentPlayLevel == 26)
			{
				Canon_GuideLine_Effect.transform.position 				= new Vector3(gamePlay_Canon_Top.transform.position.x, gamePlay_Canon_Top.transform.position.y, -400f);
				gamePlay_ItemManager.tutorial_Manager.Click_OK_BT();
			}
			else
				Canon_GuideLine_Effect.transform.position 				= gamePlay_Canon_Top.transform.position;
		}
		else
			Canon_GuideLine_Effect.transform.position 					= gamePlay_Canon_Top.transform.position;

		Canon_GuideLine_Effect.transform.eulerAngles 					= gamePlay_Canon_Top.transform.eulerAngles;
		Canon_GuideLine_Effect.transform.parent 						= gamePlay_Canon_Top.transform;

		Canon_GuideLine_Effect.GetComponent<ParticleSystem>().Play();
	}

	//페더볼 이펙트 생성
	public void FeatherBall_Effect_Spawn()
	{
		// The feather ball line has no tutorial case and is always placed at the cannon.
		if(Canon_GuideLine_Effect != null){
			PoolManager.Pools["PoolManager"].Despawn(Canon_GuideLine_Effect);
			Canon_GuideLine_Effect = null;
		}

		Canon_GuideLine_Effect = PoolManager.Pools["PoolManager"].Spawn("Eff_Owl_gl");
		Canon_GuideLine_Effect.transform.position 						= gamePlay_Canon_Top.transform.position;
		Canon_GuideLine_Effect.transform.eulerAngles 					= gamePlay_Canon_Top.transform.eulerAngles;
		Canon_GuideLine_Effect.transform.parent 						= gamePlay_Canon_Top.transform;

		Canon_GuideLine_Effect.GetComponent<ParticleSystem>().Play();
	}

	//폭탄볼 이펙트 생성
	public void Bomb_Effect_Spawn()
	{
		// The bomb line follows the same steps with the turtle guide prefab.
		if(Canon_GuideLine_Effect != null){
			PoolManager.Pools["PoolManager"].Despawn(Canon_GuideLine_Effect);
			Canon_GuideLine_Effect = null;
		}

		Canon_GuideLine_Effect = PoolManager.Pools["PoolManager"].Spawn("Eff_turtle_gl");
		Canon_GuideLine_Effect.transform.position 						= gamePlay_Canon_Top.transform.position;
		Canon_GuideLine_Effect.transform.eulerAngles 					= gamePlay_Canon_Top.transform.eulerAngles;
		Canon_GuideLine_Effect.transform.parent 						= gamePlay_Canon_Top.transform;

		Canon_GuideLine_Effect.GetComponent<ParticleSystem>().Play();
	}

	//일반 조준선 이펙트 생성
	public void LongGuideLine_Effect_Spawn()
	{
		// The current line is stopped and cleared first. While a dung beetle effect is active the
		// method returns at that point, leaving the cannon with no guide line.
		if(Canon_GuideLine_Effect != null){
			Canon_GuideLine_Effect.GetComponent<ParticleSystem>().Stop();
			PoolManager.Pools["PoolManager"].Despawn(Canon_GuideLine_Effect);
			Canon_GuideLine_Effect = null;
		}

		Canon_GuideLine_Effect = null;

		if(gamePlay_ShootManager.gamePlay_DestroyBubble.isDungBeetle || gamePlay_ShootManager.isDungBeetle_Start)
			return;
		
		// The prefab is chosen from the ready bubble's type. The four colours get their long guide
		// lines, the special balls reuse their own guide effects, and any other type falls back to
		// the yellow line. mReadyBubble must be non-null.
		if(gamePlay_ShootManager.mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.Green_Bubble){
			Canon_GuideLine_Effect = PoolManager.Pools["PoolManager"].Spawn("Eff_Lguideline_G");
		}
		else if(gamePlay_ShootManager.mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.Purple_Bubble){
			Canon_GuideLine_Effect = PoolManager.Pools["PoolManager"].Spawn("Eff_Lguideline_P");
		}
		else if(gamePlay_ShootManager.mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.Red_Bubble){
			Canon_GuideLine_Effect = PoolManager.Pools["PoolManager"].Spawn("Eff_Lguideline_R");
		}
		else if(gamePlay_ShootManager.mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.Yellow_Bubble){
			Canon_GuideLine_Effect = PoolManager.Pools["PoolManager"].Spawn("Eff_Lguideline_Y");
		}
		else if(gamePlay_ShootManager.mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.RainBowBall){
			Canon_GuideLine_Effect = PoolManager.Pools["PoolManager"].Spawn("Eff_Rainbow_gl");
		}
		else if(gamePlay_ShootManager.mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.FireBall){
			Canon_GuideLine_Effect = PoolManager.Pools["PoolManager"].Spawn("Eff_Fireball_gl");
		}
		else if(gamePlay_ShootManager.mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.M1){
			Canon_GuideLine_Effect = PoolManager.Pools["PoolManager"].Spawn("Eff_turtle_gl");
		}
		else if(gamePlay_ShootManager.mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.FeatherBall){
			Canon_GuideLine_Effect = PoolManager.Pools["PoolManager"].Spawn("Eff_Owl_gl");
		}
		else
		{
			Canon_GuideLine_Effect = PoolManager.Pools["PoolManager"].Spawn("Eff_Lguideline_Y");
		}

		Canon_GuideLine_Effect.transform.position 						= gamePlay_Canon_Top.transform.position;
		Canon_GuideLine_Effect.transform.eulerAngles 					= gamePlay_Canon_Top.transform.eulerAngles;
		Canon_GuideLine_Effect.transform.parent 						= gamePlay_Canon_Top.transform;

		Canon_GuideLine_Effect.GetComponent<ParticleSystem>().Play();
	}

//**************** 이펙트 ****************

	//파리채 효과
	public void Swatter_Effect_Spawn()
	{
		// Spawned at a fixed point (0, 0, -300), not tied to any bubble. ResetItem_Swatter removes
		// it after 2 seconds.
		Transform TEMP = null;
		TEMP = PoolManager.Pools["PoolManager"].Spawn("Eff_Obstacle_Eliminato");
		
		TEMP.transform.position = new Vector3(0, 0, -300f);
		
		StartCoroutine(ResetItem_Swatter(TEMP, 2f));
	}
	
	/// <summary>
	/// After the wait, returns the effect, clears isUsingSwatter, removes the swatter button
	/// highlight and sets the game state back to ready. In the level-8 tutorial it first closes the
	/// tutorial popup and drops the tutorial reference.
	/// </summary>
	private IEnumerator ResetItem_Swatter(Transform effect, float _time)
	{
		yield return new WaitForSeconds(_time);

		PoolManager.Pools["PoolManager"].Despawn(effect);
		
		gamePlay_ItemManager.isUsingSwatter = false;
		
		Swatter_Item_BT_Used();

		if (gamePlay_ItemManager.tutorial_Manager != null && gamePlay_ItemManager.tutorial_Manager.isTutorialViewing && GamePlayDatas.currentPlayLevel == 8)
		{
			gamePlay_ItemManager.tutorial_Manager.Popup_Close_Tutorial8();
			gamePlay_ItemManager.tutorial_Manager = null;
			if (StaticSet.IS_LOG_INGAME)
			{
				Debug.Log("?!?!?!?!?!?!?!?!? = " +  GamePlayDatas.CURRENT_STATE);
			}
			GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_READY;
		} else
		{
			GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_READY;
		}
	}	

	//길이 연장을 했을 때 가이드라인을 지워줌
	public void LongGuideLine_Effect_DeSpawn()
	{
		// Unlike LongGuideLine_Effect_Spawn, this despawns without stopping the particle system
		// first.
		if(Canon_GuideLine_Effect != null){
			PoolManager.Pools["PoolManager"].Despawn(Canon_GuideLine_Effect);
		}

		Canon_GuideLine_Effect = null;
	}

	//대포 발사 이펙트
	//캐논에서 나오는 불꽃 이펙트
	public void CanonFireEffect()
	{
		// Placed at the cannon gun's position and rotation but not parented, so the flash stays
		// where it started if the cannon turns. It is returned after 0.8 s.
		Transform TEMP = null;
		TEMP = PoolManager.Pools["PoolManager"].Spawn("Eff_Cannon_P");
		TEMP.transform.position 				= Canon_TopPos.position;
		TEMP.transform.eulerAngles 				= Canon_TopPos.eulerAngles;
		TEMP.GetComponent<ParticleSystem>().Play();

		StartCoroutine(ResetItem(TEMP, 0.8f));
	}

	//볼이 터질때 이펙트
	public void Effect_BubbleDestroyed(int posX, int posY, Define_GamePlay.BubbleType bubbleType)
	{
		// The effect is chosen in this order: a fire ball ready bubble overrides everything, then
		// the rainbow flag, then the popped bubble's own type. O42, O43 and O44 have their own
		// effects and unknown types use yellow. Example: a red bubble popped while
		// isRainbowBubble_Destroyed is true shows Eff_Rainbow_one.
		Transform TEMP = null;

		if (gamePlay_ShootManager.mReadyBubble != null && gamePlay_ShootManager.mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.FireBall){
			TEMP = PoolManager.Pools["PoolManager"].Spawn("FireballPop");
		}
		else if(isRainbowBubble_Destroyed){
			TEMP = PoolManager.Pools["PoolManager"].Spawn("Eff_Rainbow_one");
		}
		else if(bubbleType == Define_GamePlay.BubbleType.Green_Bubble){
			TEMP = PoolManager.Pools["PoolManager"].Spawn("Eff_Bubble_G");
		}
		else if(bubbleType == Define_GamePlay.BubbleType.Purple_Bubble){
			TEMP = PoolManager.Pools["PoolManager"].Spawn("Eff_Bubble_P");
		}
		else if(bubbleType == Define_GamePlay.BubbleType.Red_Bubble){
			TEMP = PoolManager.Pools["PoolManager"].Spawn("Eff_Bubble_R");
		}
		else if(bubbleType == Define_GamePlay.BubbleType.Yellow_Bubble){
			TEMP = PoolManager.Pools["PoolManager"].Spawn("Eff_Bubble_Y");
		}
		else if(bubbleType == Define_GamePlay.BubbleType.O42){
			TEMP = PoolManager.Pools["PoolManager"].Spawn("Eff_Woodenball_bomb");
		}
		else if(bubbleType == Define_GamePlay.BubbleType.O43){
			TEMP = PoolManager.Pools["PoolManager"].Spawn("Eff_Stone_bomb");
		}
		else if(bubbleType == Define_GamePlay.BubbleType.O44){
			TEMP = PoolManager.Pools["PoolManager"].Spawn("HardStone");
		}
		else
		{
			TEMP = PoolManager.Pools["PoolManager"].Spawn("Eff_Bubble_Y");
		}

		// Placed on the tile's bubble, 10 units lower in z. posX and posY must index a tile whose
		// mTransform is set.
		TEMP.position 							= new Vector3(GamePlayDatas.Bubble_Tile[posX,posY].mTransform.position.x, GamePlayDatas.Bubble_Tile[posX,posY].mTransform.position.y, GamePlayDatas.Bubble_Tile[posX,posY].mTransform.position.z-10f);

        // O44 uses scale 0.85 and every other type uses 1. The scale is set on both paths, so a
        // reused pool instance never keeps the other value.
        if (bubbleType == Define_GamePlay.BubbleType.O44)
            TEMP.localScale							= new Vector3(0.85f, 0.85f, 0.85f);
        else
            TEMP.localScale							= new Vector3(1f, 1f, 1f);

        // Not every pop prefab needs a ParticleSystem, so Play is only called when one exists.
        if(TEMP.GetComponent<ParticleSystem>() != null)
            TEMP.GetComponent<ParticleSystem>().Play();

        // O44 is returned after 0.2 s; all other pops stay for 1 s.
        if (bubbleType == Define_GamePlay.BubbleType.O44)
			StartCoroutine(ResetItem(TEMP, 0.2f));
        else
			StartCoroutine(ResetItem(TEMP, 1f));
	}

	//폭탄볼 이펙트
	public void BombEffect(Transform _bubble)
	{
		Transform TEMP = null;
		// Placed 0.1 lower in z than the bubble. BombEffect_Coroutine removes it after one second.
		TEMP = PoolManager.Pools["PoolManager"].Spawn("Bomb_Boom");

		TEMP.transform.position 				= new Vector3(_bubble.position.x, _bubble.position.y, _bubble.position.z-0.1f);

		StartCoroutine(BombEffect_Coroutine(TEMP));
	}

	public IEnumerator BombEffect_Coroutine(Transform effect)
	{
		yield return new WaitForSeconds(1f);

		// The IsSpawned check skips the despawn if the effect has already gone back to the pool by
		// then.
		if(PoolManager.Pools["PoolManager"].IsSpawned(effect)){
			PoolManager.Pools["PoolManager"].Despawn(effect);
		}
	}

	//물방울 수영장에 빠질 때
	public void Effect_BubbleInHole(Transform _pos)
	{
		// The pot is recognised by a substring of its name. If that pot's flag is already set, or
		// the name matches no pot, the method returns without spawning. Example: two bubbles
		// entering Hole_3 within one second show a single drop effect.
		Transform TEMP = null;

		if(_pos.name.IndexOf("Hole_1") > -1 && !isHole_1){
			isHole_1 = true;
		}
		else if(_pos.name.IndexOf("Hole_2") > -1 && !isHole_2){
			isHole_2 = true;
		}
		else if(_pos.name.IndexOf("Hole_3") > -1 && !isHole_3){
			isHole_3 = true;
		}
		else if(_pos.name.IndexOf("Hole_4") > -1 && !isHole_4){
			isHole_4 = true;
		}
		else if(_pos.name.IndexOf("Hole_5") > -1 && !isHole_5){
			isHole_5 = true;
		}
		else
			return;
		
		TEMP = PoolManager.Pools["PoolManager"].Spawn("Eff_Drop");
		// Raised 0.4 above the pot and set 10 units lower in z.
		TEMP.position 							= new Vector3(_pos.position.x, _pos.position.y+0.4f, _pos.position.z-10f);
		
		TEMP.GetComponent<ParticleSystem>().Play();

		// ResetItem_Hole clears this pot's flag and returns the effect after 1 s.
		StartCoroutine(ResetItem_Hole(TEMP, _pos, 1f));
	}

	//무지개볼 애니메이션 (돌아가는 하늘색 링) 이펙트
	public void RainBowBubble_Spin_Spawn(Transform _bubblePos)
	{
		// Returns early while a spin is already showing, so repeated calls keep the first ring.
		if(RainbowBubble_Spin_Effect != null)
			return;

		RainbowBubble_Spin_Effect 					= PoolManager.Pools["PoolManager"].Spawn("Eff_Rainbow_turn");
		// Parented to the bubble's parent, not the bubble itself, and placed at the shoot position
		// rather than at the bubble.
		RainbowBubble_Spin_Effect.parent 			= _bubblePos.parent;

		if(gamePlay_ItemManager.tutorial_Manager != null)
		{
			// During the level-6 tutorial the ring is set 320 units lower in z than the bubble
			// instead of 3.
			if(gamePlay_ItemManager.tutorial_Manager.isTutorialViewing && GamePlayDatas.currentPlayLevel == 6)
		    	RainbowBubble_Spin_Effect.position = new Vector3(Canon_ShootPos.position.x, Canon_ShootPos.position.y, _bubblePos.position.z-320f);
			else
		    	RainbowBubble_Spin_Effect.position = new Vector3(Canon_ShootPos.position.x, Canon_ShootPos.position.y, _bubblePos.position.z-3f);
		}
		else
		   	RainbowBubble_Spin_Effect.position = new Vector3(Canon_ShootPos.position.x, Canon_ShootPos.position.y, _bubblePos.position.z-3f);
		
	}

	//무지개볼 애니메이션 종료
	public void RainBowBubble_Spin_Despawn()
	{
		if(RainbowBubble_Spin_Effect != null)
		if(PoolManager.Pools["PoolManager"].IsSpawned(RainbowBubble_Spin_Effect)){
			PoolManager.Pools["PoolManager"].Despawn(RainbowBubble_Spin_Effect);
			RainbowBubble_Spin_Effect = null;
		}
	}
	
	//화염구 스폰
	public void FireBallBubble_Spawn(Transform _bubblePos)
	{
        // Returns early while a fire effect exists. The new effect is parented to the ready bubble
        // and stored in its FireBall_Transform, so FireBallBubble_Despawn can also find it through
        // the bubble. mReadyBubble must be non-null.
        if (FireBallBubble_Effect != null)
			return;

		FireBallBubble_Effect 						= PoolManager.Pools["PoolManager"].Spawn("Fireball");
		FireBallBubble_Effect.parent 				= gamePlay_ShootManager.mReadyBubble.transform;
		gamePlay_ShootManager.mReadyBubble.FireBall_Transform = FireBallBubble_Effect;
		
		// SetFireBall(0) is called on the bubble before the effect is placed. The position is then
		// set in world space, so parenting does not shift it.
		gamePlay_ShootManager.mReadyBubble.SetFireBall(0);
		
		if(gamePlay_ItemManager.tutorial_Manager != null)
		{
			// During the level-26 tutorial the effect is set 320 units lower in z than the bubble
			// instead of 3, as in the rainbow spin.
			if(gamePlay_ItemManager.tutorial_Manager.isTutorialViewing && GamePlayDatas.currentPlayLevel == 26)
				FireBallBubble_Effect.position = new Vector3(Canon_ShootPos.position.x, Canon_ShootPos.position.y, _bubblePos.position.z-320f);
			else
				FireBallBubble_Effect.position = new Vector3(Canon_ShootPos.position.x, Canon_ShootPos.position.y, _bubblePos.position.z-3f);
		}
		else
			FireBallBubble_Effect.position = new Vector3(Canon_ShootPos.position.x, Canon_ShootPos.position.y, _bubblePos.position.z-3f);
		
	}
	
	//화염구 종료
	public void FireBallBubble_Despawn()
	{		
		// Despawns this manager's reference, then the bubble's FireBall_Transform if the pool
		// still counts it as spawned. When both point to the same object, the second IsSpawned
		// check is false and it is not despawned twice.
		if(FireBallBubble_Effect != null)
		if(PoolManager.Pools["PoolManager"].IsSpawned(FireBallBubble_Effect)){
			PoolManager.Pools["PoolManager"].Despawn(FireBallBubble_Effect);
			
			if(PoolManager.Pools["PoolManager"].IsSpawned(gamePlay_ShootManager.mReadyBubble.FireBall_Transform)){
                // The transform is moved back under the pool before despawning, so it no longer
                // hangs under the bubble.
                gamePlay_ShootManager.mReadyBubble.FireBall_Transform.parent = PoolManager.Pools["PoolManager"].transform;
			    PoolManager.Pools["PoolManager"].Despawn(gamePlay_ShootManager.mReadyBubble.FireBall_Transform);
                gamePlay_ShootManager.mReadyBubble.FireBall_Transform = null;
			}
			
			FireBallBubble_Effect = null;
		}
	}

	//무지개볼이 변하기시작할 때
	//무지개볼 애니메이션 종료
	public void RainBowBubble_Changing_Spin_Despawn()
	{
		// Same steps as RainBowBubble_Spin_Despawn.
		if(RainbowBubble_Spin_Effect != null)
		if(PoolManager.Pools["PoolManager"].IsSpawned(RainbowBubble_Spin_Effect)){
			PoolManager.Pools["PoolManager"].Despawn(RainbowBubble_Spin_Effect);
			RainbowBubble_Spin_Effect = null;
		}
	}

	//무지개볼이 터질 때
	public void RainBowBubble_Destroy_Effect(Transform _pos)
	{
		Transform TEMP = null;
		// A large burst at the given position, returned after 0.8 s.
		TEMP 										= PoolManager.Pools["PoolManager"].Spawn("Eff_Rainbow_big");
		TEMP.transform.position 					= _pos.position;
		TEMP.GetComponent<ParticleSystem>().Play();
		
		StartCoroutine(ResetItem(TEMP, 0.8f));
	}

	//망치 효과
	public void Hammer_Effect(Transform _HammerPos)
	{
		// An animator-driven effect placed one unit below the hammer at z -300. AnimatorResetItem
		// returns it after 1 s without touching any ParticleSystem.
		Transform TEMP 								= PoolManager.Pools["PoolManager"].Spawn("NewHoneyDipper");
		TEMP.transform.position 					= new Vector3(_HammerPos.position.x, _HammerPos.position.y - 1f, -300f);

		StartCoroutine(AnimatorResetItem(TEMP, 1f));
	}

	/// <summary>
	/// Returns an effect that the caller spawned to the pool after two seconds.
	/// </summary>
	public void Despawn_BonusEffect(Transform effect)
	{
		StartCoroutine(Despawn_BonusEffect_Coroutine(effect));
	}

	public IEnumerator Despawn_BonusEffect_Coroutine(Transform effect)
	{
		yield return new WaitForSeconds(2f);
		
		PoolManager.Pools["PoolManager"].Despawn(effect);
	}

	//마지막 폭죽 쏠 때
	public void AddLastDropBubbleCount()
	{
		// Counts up one falling end-of-stage bubble. CheckShowPopup waits for this count to reach
		// 0 or below.
		LastDropBubbleCount++;
	}

	public void SetLastBubbleCount()
	{
		// Each finished end-of-stage bubble lowers its counter and then rechecks whether the stage
		// can end.
		LastBubbleCount--;
		
		CheckShowPopup();
	}

	public void SetLastDropBubbleCount()
	{
		LastDropBubbleCount--;
		
		CheckShowPopup();
	}	

	public void CheckShowPopup()
	{
		// Does nothing outside the success state, so counting down earlier never opens the popup.
		if(GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_SUCCESS)
			return;
		
		// When at most two of each kind remain, the falling-bubble container is swept for children
		// the pool no longer counts as spawned, and each one is subtracted from the matching
		// counter. Example: LastBubbleCount 2 with one returned last bubble still listed under the
		// container drops to 1.
		if(LastBubbleCount <= 2 && LastDropBubbleCount <= 2){
			for(int i = 0; i < gamePlay_BubbleSetter.DropingBubble_Set_Transform.childCount; i++){
				if(!PoolManager.Pools["PoolManager"].IsSpawned(gamePlay_BubbleSetter.DropingBubble_Set_Transform.GetChild(i))){
					if(gamePlay_BubbleSetter.DropingBubble_Set_Transform.GetChild(i).GetComponent<Bubble>().isLastBubble)
						LastBubbleCount--;
					else if(gamePlay_BubbleSetter.DropingBubble_Set_Transform.GetChild(i).GetComponent<Bubble>().isLastDropBubble)
						LastDropBubbleCount--;
				}
			}
		}
		
		// Opens the popup once both counters are at or below zero. Counters that have gone
		// negative still trigger it. The wall is only switched when it is showing, and the top
		// blockers come back on with it.
		if(LastBubbleCount <= 0 && LastDropBubbleCount <= 0){
			if(Endless_Wall.activeSelf){
				Endless_Wall.SetActive(false);
				gamePlay_GameClearManager.TopBlocker.SetActive(true);
				gamePlay_GameClearManager.TopBlocker_1.SetActive(true);
				gamePlay_GameClearManager.TopBlocker_2.SetActive(true);
				gamePlay_GameClearManager.TopBlocker_3.SetActive(true);
			}
			gamePlay_GameClearManager.Open_SuccessPopup();
		}
	}
	
	/// <summary>
	/// Ends play: clears the remaining bubbles, hides the aim line, sets the cannon's local angle
	/// to zero, shows the endless wall, and removes the ready and change bubbles. With _count above
	/// 0 it launches that many colour bubbles through Fire_FireCracker. With 0 it opens the success
	/// popup if both counters are already done.
	/// </summary>
	public void LastFirecracker(int _count)
	{
		gamePlay_BubbleSetter.Clear_RemainBubble();
		
		gamePlay_ShootManager.isDrawAimLine = false;
		gamePlay_AimLine.DeleteGuideLine();
		gamePlay_Canon_Top.mTransform.localEulerAngles				= new Vector3(0, 0, 0);
		
		if(!Endless_Wall.activeSelf)
			Endless_Wall.SetActive(true);
		
		if (StaticSet.IS_LOG_INGAME)
		{
			Debug.Log("LastFirecracker = " + _count);
		}
		Transform bubbleTrans = null;
		Bubble bubble = null;
		
		int rand = 0;
		
		System.Collections.Generic.List<Bubble> bubbleList = new System.Collections.Generic.List<Bubble>();
		
		bool firstBall = true;
		
		// Each bubble launched below is flagged isLastBubble, which CheckShowPopup's sweep uses
		// when counting this number down.
		LastBubbleCount = _count;
		
		// The ready bubble is returned to the pool here, but its reference stays set until after
		// the loop so the first launched bubble can copy its colour.
		if(gamePlay_ShootManager.mReadyBubble != null && PoolManager.Pools["PoolManager"].IsSpawned(gamePlay_ShootManager.mReadyBubble.transform)){
			gamePlay_ShootManager.mReadyBubble.isReadyBubble = false;
			PoolManager.Pools["PoolManager"].Despawn(gamePlay_ShootManager.mReadyBubble.transform);
		}
		
		if(gamePlay_ShootManager.mChangeBubble != null && PoolManager.Pools["PoolManager"].IsSpawned(gamePlay_ShootManager.mChangeBubble.transform))
			PoolManager.Pools["PoolManager"].Despawn(gamePlay_ShootManager.mChangeBubble.transform);
		// The change bubble reference is cleared whether or not it was despawned.
		gamePlay_ShootManager.mChangeBubble = null;
		
		if(_count > 0)
		{
			AudioPlay_Manager.InGame_Play_BonusBubble_Time();		
			Bonus_BubbleTime.gameObject.SetActive(true);			
			
			for(int i = 0; i < _count; i++)
			{
				// The first bubble copies the ready bubble's colour (1 green, 2 purple, 3 red, 4
				// yellow). Later bubbles, and a first bubble of any other type, get
				// Random.Range(1, 5), which returns 1 to 4 because the integer upper bound is
				// exclusive.
				if(firstBall){
					if(gamePlay_ShootManager.mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.Green_Bubble){
						rand = 1;
					}
					else if(gamePlay_ShootManager.mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.Purple_Bubble){
						rand = 2;
					}	
					else if(gamePlay_ShootManager.mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.Red_Bubble){
						rand = 3;
					}
					else if(gamePlay_ShootManager.mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.Yellow_Bubble){
						rand = 4;
					}
				}
				else {
					rand = Random.Range(1, 5);
				}
				
				if (rand == 0) {
					rand = Random.Range(1, 5);
				}
				
				if (rand == 1) {
					bubbleTrans = PoolManager.Pools["PoolManager"].Spawn("Green_Bubble");
					bubble												= bubbleTrans.GetComponent<Bubble>();
					bubble.CurrentBubbleType							= Define_GamePlay.BubbleType.Green_Bubble;
				}
				else if (rand == 2) {
					bubbleTrans = PoolManager.Pools["PoolManager"].Spawn("Purple_Bubble");
					bubble												= bubbleTrans.GetComponent<Bubble>();
					bubble.CurrentBubbleType							= Define_GamePlay.BubbleType.Purple_Bubble;
				}
				else if (rand == 3) {
					bubbleTrans = PoolManager.Pools["PoolManager"].Spawn("Red_Bubble");
					bubble												= bubbleTrans.GetComponent<Bubble>();
					bubble.CurrentBubbleType							= Define_GamePlay.BubbleType.Red_Bubble;
				}
				else if (rand == 4) {
					bubbleTrans = PoolManager.Pools["PoolManager"].Spawn("Yellow_Bubble");
					bubble												= bubbleTrans.GetComponent<Bubble>();
					bubble.CurrentBubbleType							= Define_GamePlay.BubbleType.Yellow_Bubble;
				}
				else {
					rand = Random.Range(1, 5);
				}
				
				bubble.SetBubbleImg();
				// Each launched bubble gets a 0.2 collider radius and the last-bubble flag, is
				// moved under the bubble's falling container, and has its obstacle image hidden.
				bubble.mCircleCollider2D.radius						= 0.2f;
				bubble.isLastBubble									= true;
				bubbleTrans.parent = bubble.DropingBubbles_Transform;
				
				// The first bubble sits at z -201, one unit lower than the -200 used for the rest
				// of the stack.
				if(firstBall){
					firstBall = false;
					bubbleTrans.position							= new Vector3(Canon_ShootPos.position.x, Canon_ShootPos.position.y, -201f);
				}
				else{
					bubbleTrans.position							= new Vector3(Canon_ShootPos.position.x, Canon_ShootPos.position.y, -200f);
				}
				bubble.obstacle_Img.GetComponent<MeshRenderer>().enabled	= false;
				
				bubbleList.Add(bubbleTrans.GetComponent<Bubble>());
			}
			
			// The ready bubble reference is cleared only now, after the loop has finished reading
			// its colour.
			gamePlay_ShootManager.mReadyBubble = null;
			AudioPlay_Manager.LastFire_Before();
			
			StartCoroutine(Fire_FireCracker(bubbleList));
		}
		else
		{
			if(LastBubbleCount <= 0 && LastDropBubbleCount <= 0)
				gamePlay_GameClearManager.Open_SuccessPopup();
		}		
	}

	/// <summary>
	/// Waits 2 s with the bonus banner showing, then hides it. Each bubble is turned into a
	/// non-trigger, non-kinematic physics body and pushed with force 500 along an angle from
	/// vertical drawn by Random.Range(30, -30). Example: angle 0 gives (0, 500); angle 30 gives
	/// about (-250, 433).
	/// </summary>
	public IEnumerator Fire_FireCracker(System.Collections.Generic.List<Bubble> bubbleList)
	{
		Transform effect = null;
		
		int rand = 0;
		
		yield return new WaitForSeconds(2f);
		Bonus_BubbleTime.gameObject.SetActive(false);
		
		for(int i = 0; i < bubbleList.Count; i++){		
			rand = Random.Range(30, -30);
			
			bubbleList[i].GetComponent<Bubble>().mCircleCollider2D.isTrigger = false;
			bubbleList[i].GetComponent<Rigidbody2D>().isKinematic 		= false;
			bubbleList[i].GetComponent<Rigidbody2D>().AddForce(new Vector2( -Mathf.Sin(Mathf.Deg2Rad * rand), Mathf.Cos(Mathf.Deg2Rad * rand)) * 500f);
		}
		
		AudioPlay_Manager.LastFire_After();
		AudioPlay_Manager.InGame_Clear_Play();
		
		// Both ball counters are zeroed and shown as "0" and "(+0)". The congratulation effect
		// then plays at the cannon and is returned after 1.5 s.
		gamePlay_ShootManager.Ball_Count = 0;
		gamePlay_ShootManager.Ball_Count_Kathy = 0;
		gamePlay_ShootManager.Ball_Count_Text.text 					= gamePlay_ShootManager.Ball_Count.ToString();
		gamePlay_ShootManager.Ball_Count_Kathy_Text.text 			= "(+" + gamePlay_ShootManager.Ball_Count_Kathy.ToString() + ")";
		effect 														= PoolManager.Pools["PoolManager"].Spawn("Eff_Congratulations");
		effect.transform.position 									= Canon_TopPos.position;
		effect.GetComponent<ParticleSystem>().Play();
		
		StartCoroutine(ResetItem(effect, 1.5f));
	}

	
	/// <summary>
	/// Each call restarts that slot's popup: the running tweens are killed, the text is reset to y
	/// 0.63 at full alpha, then moved to y 0.86 and faded to alpha 0 over 0.5 s.
	/// BonusComboActiveFalse hides it when the fade completes. Killing first stops an older fade
	/// from hiding the text partway through the new run.
	/// </summary>
	public void Bonus_ComboEffect(int BonusNum)
	{
		if(BonusNum == 1)
		{
			if(!Bonus_Combo_1.gameObject.activeSelf)
			{
				Bonus_Combo_1.gameObject.SetActive(true);
			}
			
			// Only the move tween is null-checked, because the alpha tween is always assigned in
			// the same step.
			if(currentTween_1 != null)
			{
				currentTween_1.Kill();
				currentalpha_1.Kill();
			}
			
			Bonus_Combo_1.transform.localPosition 						= new Vector3(Bonus_Combo_1.transform.localPosition.x, 0.63f, -110f);
			Bonus_Combo_1.GetComponent<tk2dTextMesh>().color = new Color(1f, 1f, 1f, 1f);
			
			currentTween_1 												= HOTween.To(Bonus_Combo_1, 0.5f, new TweenParms().Prop("localPosition", new Vector3(Bonus_Combo_1.transform.localPosition.x, 0.86f, -110f)).Ease(EaseType.Linear));
			currentalpha_1 												= HOTween.To(Bonus_Combo_1.GetComponent<tk2dTextMesh>(), 0.5f, 
																			new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0f)).OnComplete(BonusComboActiveFalse, Bonus_Combo_1));
		}
		else if(BonusNum == 2)
		{
			if(!Bonus_Combo_2.gameObject.activeSelf)
			{
				Bonus_Combo_2.gameObject.SetActive(true);	
			}
			
			if(currentTween_2 != null)
			{
				currentTween_2.Kill();
				currentalpha_2.Kill();
			}
			
			Bonus_Combo_2.transform.localPosition 						= new Vector3(Bonus_Combo_2.transform.localPosition.x, 0.63f, -110f);
			Bonus_Combo_2.GetComponent<tk2dTextMesh>().color = new Color(1f, 1f, 1f, 1f);

			currentTween_2												= HOTween.To(Bonus_Combo_2, 0.5f, new TweenParms().Prop("localPosition", new Vector3(Bonus_Combo_2.transform.localPosition.x, 0.86f, -110f)).Ease(EaseType.Linear));
			currentalpha_2 												= HOTween.To(Bonus_Combo_2.GetComponent<tk2dTextMesh>(), 0.5f, 
																			new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0f)).OnComplete(BonusComboActiveFalse, Bonus_Combo_2));
		}
		else if(BonusNum == 4)
		{
			if(!Bonus_Combo_4.gameObject.activeSelf)
			{
				Bonus_Combo_4.gameObject.SetActive(true);	
			}
			
			if(currentTween_4 != null)
			{
				currentTween_4.Kill();
				currentalpha_4.Kill();
			}
			
			Bonus_Combo_4.transform.localPosition 						= new Vector3(Bonus_Combo_4.transform.localPosition.x, 0.63f, -110f);
			Bonus_Combo_4.GetComponent<tk2dTextMesh>().color = new Color(1f, 1f, 1f, 1f);

			currentTween_4												= HOTween.To(Bonus_Combo_4, 0.5f, new TweenParms().Prop("localPosition", new Vector3(Bonus_Combo_4.transform.localPosition.x, 0.86f, -110f)).Ease(EaseType.Linear));
			currentalpha_4 												= HOTween.To(Bonus_Combo_4.GetComponent<tk2dTextMesh>(), 0.5f, 
																			new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0f)).OnComplete(BonusComboActiveFalse, Bonus_Combo_4));
		}
		else if(BonusNum == 5)
		{
			if(!Bonus_Combo_5.gameObject.activeSelf)
			{
				Bonus_Combo_5.gameObject.SetActive(true);	
			}
			
			if(currentTween_5 != null)
			{
				currentTween_5.Kill();
				currentalpha_5.Kill();
			}
			
			Bonus_Combo_5.transform.localPosition 						= new Vector3(Bonus_Combo_5.transform.localPosition.x, 0.63f, -110f);
			Bonus_Combo_5.GetComponent<tk2dTextMesh>().color = new Color(1f, 1f, 1f, 1f);

			currentTween_5												= HOTween.To(Bonus_Combo_5, 0.5f, new TweenParms().Prop("localPosition", new Vector3(Bonus_Combo_5.transform.localPosition.x, 0.86f, -110f)).Ease(EaseType.Linear));
			currentalpha_5 												= HOTween.To(Bonus_Combo_5.GetComponent<tk2dTextMesh>(), 0.5f, 
																			new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0f)).OnComplete(BonusComboActiveFalse, Bonus_Combo_5));
		}
	}

	/// <summary>
	/// Same restart pattern as Bonus_ComboEffect, with 0.8 s tweens. Each pot rises 0.42 from its
	/// own start: 0.92 to 1.34 for pots 1 and 5, 0.98 to 1.4 for pots 2 and 4, and 1.02 to 1.44 for
	/// pot 3. Any other number does nothing.
	/// </summary>
	public void Add_PotScoreEffect(int PotNum)
	{
		if(PotNum == 1)
		{
			if(!Pot_Score_1.gameObject.activeSelf)
			{
				Pot_Score_1.gameObject.SetActive(true);
			}
			
			if(currentScoreTween_1 != null)
			{
				currentScoreTween_1.Kill();
				currentScorealpha_1.Kill();
			}
			
			Pot_Score_1.transform.localPosition 						= new Vector3(Pot_Score_1.transform.localPosition.x, 0.92f, -110f);
			Pot_Score_1.GetComponent<tk2dTextMesh>().color 	= new Color(1f, 1f, 1f, 1f);
			
			currentScoreTween_1 										= HOTween.To(Pot_Score_1, 0.8f, new TweenParms().Prop("localPosition", new Vector3(Pot_Score_1.transform.localPosition.x, 1.34f, -110f)).Ease(EaseType.Linear));
			currentScorealpha_1 										= HOTween.To(Pot_Score_1.GetComponent<tk2dTextMesh>(), 0.8f, 
																				new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0f)).OnComplete(BonusComboActiveFalse, Pot_Score_1));
		}
		else if(PotNum == 2)
		{
			if(!Pot_Score_2.gameObject.activeSelf)
			{
				Pot_Score_2.gameObject.SetActive(true);	
			}
			
			if(currentScoreTween_2 != null)
			{
				currentScoreTween_2.Kill();
				currentScorealpha_2.Kill();
			}
			
			Pot_Score_2.transform.localPosition 						= new Vector3(Pot_Score_2.transform.localPosition.x, 0.98f, -110f);
			Pot_Score_2.GetComponent<tk2dTextMesh>().color 	= new Color(1f, 1f, 1f, 1f);
			
			currentScoreTween_2 										= HOTween.To(Pot_Score_2, 0.8f, new TweenParms().Prop("localPosition", new Vector3(Pot_Score_2.transform.localPosition.x, 1.4f, -110f)).Ease(EaseType.Linear));
			currentScorealpha_2 										= HOTween.To(Pot_Score_2.GetComponent<tk2dTextMesh>(), 0.8f, 
																				new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0f)).OnComplete(BonusComboActiveFalse, Pot_Score_2));
		}
		else if(PotNum == 3)
		{
			if(!Pot_Score_3.gameObject.activeSelf)
			{
				Pot_Score_3.gameObject.SetActive(true);	
			}
			
			if(currentScoreTween_3 != null)
			{
				currentScoreTween_3.Kill();
				currentScorealpha_3.Kill();
			}
			
			Pot_Score_3.transform.localPosition 						= new Vector3(Pot_Score_3.transform.localPosition.x, 1.02f, -110f);
			Pot_Score_3.GetComponent<tk2dTextMesh>().color 	= new Color(1f, 1f, 1f, 1f);
			
			currentScoreTween_3 										= HOTween.To(Pot_Score_3, 0.8f, new TweenParms().Prop("localPosition", new Vector3(Pot_Score_3.transform.localPosition.x, 1.44f, -110f)).Ease(EaseType.Linear));
			currentScorealpha_3 										= HOTween.To(Pot_Score_3.GetComponent<tk2dTextMesh>(), 0.8f, 
																				new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0f)).OnComplete(BonusComboActiveFalse, Pot_Score_3));
		}
		else if(PotNum == 4)
		{
			if(!Pot_Score_4.gameObject.activeSelf)
			{
				Pot_Score_4.gameObject.SetActive(true);	
			}
			
			if(currentScoreTween_4 != null)
			{
				currentScoreTween_4.Kill();
				currentScorealpha_4.Kill();
			}
			
			Pot_Score_4.transform.localPosition 						= new Vector3(Pot_Score_4.transform.localPosition.x, 0.98f, -110f);
			Pot_Score_4.GetComponent<tk2dTextMesh>().color 	= new Color(1f, 1f, 1f, 1f);
			
			currentScoreTween_4 										= HOTween.To(Pot_Score_4, 0.8f, new TweenParms().Prop("localPosition", new Vector3(Pot_Score_4.transform.localPosition.x, 1.4f, -110f)).Ease(EaseType.Linear));
			currentScorealpha_4 										= HOTween.To(Pot_Score_4.GetComponent<tk2dTextMesh>(), 0.8f, 
																				new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0f)).OnComplete(BonusComboActiveFalse, Pot_Score_4));
		}
		else if(PotNum == 5)
		{
			if(!Pot_Score_5.gameObject.activeSelf)
			{
				Pot_Score_5.gameObject.SetActive(true);	
			}
			
			if(currentScoreTween_5 != null)
			{
				currentScoreTween_5.Kill();
				currentScorealpha_5.Kill();
			}
			
			Pot_Score_5.transform.localPosition 						= new Vector3(Pot_Score_5.transform.localPosition.x, 0.92f, -110f);
			Pot_Score_5.GetComponent<tk2dTextMesh>().color 	= new Color(1f, 1f, 1f, 1f);
			
			currentScoreTween_5 										= HOTween.To(Pot_Score_5, 0.8f, new TweenParms().Prop("localPosition", new Vector3(Pot_Score_5.transform.localPosition.x, 1.34f, -110f)).Ease(EaseType.Linear));
			currentScorealpha_5 										= HOTween.To(Pot_Score_5.GetComponent<tk2dTextMesh>(), 0.8f, 
																				new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0f)).OnComplete(BonusComboActiveFalse, Pot_Score_5));
		}
	}

	/// <summary>
	/// OnComplete callback for both popup kinds. It deactivates the transform passed as the tween's
	/// first parameter.
	/// </summary>
	public void BonusComboActiveFalse(TweenEvent e)
	{
		Transform TEMP = e.parms[0] as Transform;
		
		TEMP.gameObject.SetActive(false);
	}

//이펙트 자동 삭제 함수
	//항아리 Effect 리셋
	private IEnumerator ResetItem_Hole(Transform effect, Transform _pot, float time)
	{
		yield return new WaitForSeconds(time);
		
		if(_pot.name.IndexOf("Hole_1") > -1 && isHole_1){
			isHole_1 = false;
		}
		else if(_pot.name.IndexOf("Hole_2") > -1 && isHole_2){
			isHole_2 = false;
		}
		else if(_pot.name.IndexOf("Hole_3") > -1 && isHole_3){
			isHole_3 = false;
		}
		else if(_pot.name.IndexOf("Hole_4") > -1 && isHole_4){
			isHole_4 = false;
		}
		else if(_pot.name.IndexOf("Hole_5") > -1 && isHole_5){
			isHole_5 = false;
		}
		
		effect.GetComponent<ParticleSystem>().Stop();
		PoolManager.Pools["PoolManager"].Despawn(effect);
		effect 														= null;
	}
	
	//일반 Effect 리셋
	private IEnumerator ResetItem(Transform effect, float time)
	{
		yield return new WaitForSeconds(time);
		
		if(effect.GetComponent<ParticleSystem>() != null)
			effect.GetComponent<ParticleSystem>().Stop();
		
		PoolManager.Pools["PoolManager"].Despawn(effect);
		effect 														= null;
	}
	
	//에니메이터 Effect 리셋
	private IEnumerator AnimatorResetItem(Transform effect, float time)
	{
		// For effects driven by an animator. It despawns without looking for a ParticleSystem.
		yield return new WaitForSeconds(time);
		
		PoolManager.Pools["PoolManager"].Despawn(effect);
		effect 														= null;
	}

	//벌 획득 알림
	//벌 효과
	public void StartDelay_Effect(Transform honeyChip)
	{
		// The chip is passed in by the caller and is not spawned here. Tween_End despawns it at
		// the end of the chain.
		StartCoroutine(StartDelay_Coroutine(honeyChip));
	}
	
	/// <summary>
	/// Plays the bee sound, waits 0.4 s, grows the chip to 1.5 over 0.2 s, then moves it to z -310
	/// and starts the scale chain.
	/// </summary>
	public IEnumerator StartDelay_Coroutine(Transform honeyChip)
	{
		AudioPlay_Manager.InGame_Play_Get_Bee();
		
		yield return new WaitForSeconds(0.4f);
		
		HOTween.To(honeyChip, 0.2f, new TweenParms().Prop("localScale", new Vector3(1.5f, 1.5f, 1.5f)).Ease(EaseType.Linear));
		
		yield return new WaitForSeconds(0.2f);	
		
		honeyChip.position												= new Vector3(honeyChip.position.x, honeyChip.position.y, -310f);
		Start_Scale_Increase(honeyChip);
	}
	
	public void Start_Scale_Increase(Transform effect)
	{
		// Only in the portrait orientations does the chip fly to the goal image, ending 210 units
		// lower in z than it, over 0.4 s. In other orientations it scales in place.
		if(Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown)
		{
			HOTween.To(effect, 0.4f, new TweenParms().Prop("position", new Vector3(gamePlay_GameClearManager.Goal_Img_Port.position.x, gamePlay_GameClearManager.Goal_Img_Port.position.y, gamePlay_GameClearManager.Goal_Img_Port.position.z-210f)).Ease(EaseType.Linear));
		}
		
		// Scales to 2 over 0.2 s, then Tween_Scale shrinks it to 0 over 0.2 s, then Tween_End
		// scores it. Together the two steps take 0.4 s, the same as the flight tween that runs
		// alongside them.
		HOTween.To(effect, 0.2f, new TweenParms().Prop("localScale", new Vector3(2f, 2f, 2f)).OnComplete(Tween_Scale, effect).Ease(EaseType.Linear));
	}
	
	/// <summary>
	/// Second step of the chain. It shrinks the passed transform to zero and passes it on to
	/// Tween_End.
	/// </summary>
	public void Tween_Scale(TweenEvent e)
	{
		Transform TEMP = e.parms[0] as Transform;
		
		HOTween.To(TEMP, 0.2f, new TweenParms().Prop("localScale", new Vector3(0, 0, 0)).OnComplete(Tween_End, TEMP).Ease(EaseType.Linear));
	}

	/// <summary>
	/// Final step. It adds 500 points, lowers the floating and total collect counts by one each and
	/// refreshes the goal UI. The clear checks run only when GamePlayDatas.DestroyBubble_Count is
	/// below 1.
	/// </summary>
	public void Tween_End(TweenEvent e)
	{
		Transform TEMP = e.parms[0] as Transform;
		
		gamePlay_GameClearManager.gamePlay_ScoreManager.AddScore(500);		
		gamePlay_GameClearManager.FloatingCollect_Count -= 1;
		gamePlay_GameClearManager.Collect_Count -= 1;
		gamePlay_GameClearManager.SetClearCount();			
		gamePlay_GameClearManager.TargetUI_Effect();
		
		if(GamePlayDatas.DestroyBubble_Count < 1)
		{
			gamePlay_GameClearManager.Before_ClearCheck();
			gamePlay_GameClearManager.Check_GameClear();
		}
		
		if(PoolManager.Pools["PoolManager"].IsSpawned(TEMP)){
			// The chip is moved back under the pool before it is despawned.
			TEMP.parent = PoolManager.Pools["PoolManager"].transform;
			PoolManager.Pools["PoolManager"].Despawn(TEMP);
		}
		
		if(PoolManager.Pools["PoolManager"].IsSpawned(TEMP)){
			TEMP.parent = PoolManager.Pools["PoolManager"].transform;
			PoolManager.Pools["PoolManager"].Despawn(TEMP);
		}
	}
}
