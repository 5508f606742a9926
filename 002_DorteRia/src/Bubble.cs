/*
 * Bubble is one pooled ball on a staggered hex grid, used both while it flies from the cannon and
 * once it sits on the board. Shoot sets a launch direction from the cannon angle, and FixedUpdate
 * then moves the ball each physics step, bouncing it off the side limits and probing ahead with a
 * raycast. A hit snaps the ball to the nearest empty cell of GamePlayDatas.Bubble_Tile, and
 * CheckCollision_Process then resolves matches and neighbouring obstacles through manager objects
 * looked up by scene name. SetBubbleImg rebuilds the visuals and attachments from the type fields,
 * so those fields must be set before it runs. Falling balls end in OnCollisionEnter2D, which
 * scores pot holes and returns the ball to the pool.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using PathologicalGames;
using Holoville.HOTween;
using Holoville.HOTween.Core;

/// <summary>
/// Instances are reused through PoolManager Spawn/Despawn rather than created fresh, so per-ball
/// state is cleared by Init and SetBubbleImg, not by construction; any new field that must start
/// clean on reuse has to be reset there.
/// </summary>
public class Bubble : MonoBehaviour {
	/// <summary>
	/// Base per-ball value that bubble_Score returns to after every pot landing, wall removal or
	/// Init; combo and bonus triggers add to or multiply it only while the ball is falling.
	/// </summary>
	public readonly int STANDARD_SCORE = 100;

	/// <summary>
	/// These type fields together decide how SetBubbleImg draws the ball; CurrentBubbleType is also
	/// the value that the neighbour checks, the fireball filters and the matching finders compare
	/// against.
	/// </summary>
	public Define_GamePlay.BubbleType CurrentBubbleType = Define_GamePlay.BubbleType.None;
	public Define_GamePlay.ObstacleType CurrentObstacleType = Define_GamePlay.ObstacleType.None;
	public Define_GamePlay.CollectType CurrentCollectType = Define_GamePlay.CollectType.None;
	public Define_GamePlay.PlugType CurrentPlugType = Define_GamePlay.PlugType.None;
	public Define_GamePlay.HoneyChipType CurrentHoneyChipType = Define_GamePlay.HoneyChipType.None;
	public Define_GamePlay.ClusterType CurrentClusterType = Define_GamePlay.ClusterType.None;

	public Define_GamePlay.HoneyChipColorType CurrentHoneyChipColorType = Define_GamePlay.HoneyChipColorType.None;

	/// <summary>
	/// Records which attached insect (ladybug, mosquito, mite or firefly) is on this ball; each
	/// Set*Bubble method assigns it and the matching Despawn method puts it back to None.
	/// </summary>
	public Define_GamePlay.CurrentObstacle CurrentObstacle = Define_GamePlay.CurrentObstacle.None;

	/// <summary>
	/// Holds the colour to restore when a larva, spider or ice state ends; ReturnBeforeColor copies
	/// it back into CurrentBubbleType and clears it to None, and ChangeCrystal_Bubble borrows it as
	/// a swap slot.
	/// </summary>
	public Define_GamePlay.BubbleType BeforeBubbleType = Define_GamePlay.BubbleType.None;
	public tk2dSprite obstacle_Img;

	/// <summary>
	/// A value of -1 means the ball is not on the grid, for example while it sits in the launcher
	/// or flies; CheckCollision_Process and SetPositionHoneyChip set both, and the fireball end
	/// sets them back to -1.
	/// </summary>
	public int PosX = -1; // 배열에 위치
	public int PosY = -1; // 배열에 위치

	/// <summary>
	/// Manager references are found lazily with GameObject.Find: the first four here in Init, the
	/// last four in Force_Start, which Start calls; a ball used before both have run sees null
	/// references.
	/// </summary>
	private GamePlay_SameBubbleFinder gamePlay_SameBubbleFinder;
	private GamePlay_BubbleSetter gamePlay_BubbleSetter;
	private SpringPhysicsManager mSpringPhysicsManager;
	private GamePlay_ShootManager gamePlay_ShootManager;
	private GamePlay_GameClearManager gamePlay_GameClearManager;
	private GamePlay_DestroyBubble gamePlay_DestroyBubble;
	private GamePlay_ScoreManager gamePlay_ScoreManager;
	private GamePlay_EffectManager gamePlay_EffectManager;


	/// <summary>
	/// While either flag is set, the pot and wall handlers skip the DestroyBubble_Count decrement
	/// and instead clear the flag and report to the effect manager's last-ball counters.
	/// </summary>
	public bool isLastBubble = false;

	public bool isLastDropBubble = false;

	public int Cluster_Bundle = 0;
	public int Cluster_Num = 0;
	public int C_Cluster_Num = 0;
	public bool isCluster = false;

	public bool isPotPoint = false;


	/// <summary>
	/// True while the ball falls under physics after being knocked loose; the pot, bottom-wall and
	/// emergency-wall handlers act only while it is set, and the boss-collector exit handlers use
	/// it to turn the collider solid.
	/// </summary>
	public bool isDroping = false;
	public bool isReadyBubble = false;
	public bool isTornading = false;
	public bool isSpiking = false;
	public bool isBreakingIce = false;
	private bool isFireball = false;
	public bool isInsectBug = false;
	public tk2dSprite BubbleImg;

	public Transform Bee_Bubble;
	public Transform Bee_Anim;
	public Transform Bee_Anim_Goal;

	public Transform Spike_Bubble;
	public Transform Tornado_Bubble;
	public Transform Ice_Bubble;

	/// <summary>
	/// isShoot is true from Shoot until the ball lands or is removed, and ShootLogic does nothing
	/// without it; isTriggerChecking blocks a second hit from starting collision handling while one
	/// is already in progress.
	/// </summary>
	public bool isShoot = false;
	private bool isTriggerChecking = false;

	/// <summary>
	/// Passed unchanged to mSpringPhysicsManager.AddForce when this ball is nudged by a landing
	/// next to it.
	/// </summary>
	public double TweenCount = -1;

	public Transform mTransform;
	public Transform Bubbles_Transform;
	public Transform DropingBubbles_Transform;
	Transform Canon_top_Transform;

	public Transform ShootingPos_Transform;
	public Transform ShootingStartPos_Transform;

	public CircleCollider2D mCircleCollider2D;

	public Rigidbody2D Bubble_rigidbody2D;

	public Sequence collisionTween_position;
	public Sequence collisionTween_scale;

	/// <summary>
	/// Filled by CheckBrokenStoneArround with adjacent stone balls plus this ball, then handed to
	/// DestroyBubble; SetBubbleImg and each landing outcome clear it so entries never carry over to
	/// the next shot.
	/// </summary>
	private List<Bubble> sameBubbleList = new List<Bubble>();

	#region 슛
	#region 공의 이동방식
	/// <summary>
	/// Flight state: bubbleShoot_mGoTr is this transform during flight, bubbleShoot_lDirection is
	/// the current travel direction whose x sign flips at each side limit, and the ForSave copy
	/// keeps the launch direction computed in Shoot.
	/// </summary>
	Transform bubbleShoot_mGoTr;
	Vector3 bubbleShoot_lDirection = Vector3.up;
	Vector3 bubbleShoot_lDirection_ForSave = Vector3.up;
	bool bubbleShoot_isLoop = true;
	float beforePosX = 0;
	bool isLoopFindRayCast = false;
	#endregion
	#endregion

	#region 장애물 - 거미

	public Transform Spider_Transform;
	public Transform Spider_Skin;

	#endregion


	#region 장애물 - 무당벌레

	public bool isLadybug = false;

	#endregion

	#region 장애물 - 모기

	public bool isMosquito = false;

	#endregion

	#region 장애물 - 진드기

	public bool isMite = false;

	#endregion

	#region 장애물 - 반딧불이

	public bool isFireFly = false;

	#endregion


	#region 장애물 - 기타

	public bool isSmoke = false;
	public Transform LadyBug_Transform;
	public Transform Mosquito_Transform;
	public Transform Mite_Transform;
	public Transform FireFly_Transform;
	public Transform FireBall_Transform;

	#endregion

	public bool isHoneyChipChild = false;
	public Transform HoneyChip_Transform;

	public bool isWall_Collision = false;

	/// <summary>
	/// Set by CheckTornadoArroundBubble to the adjacent O46 ball that was found, and then passed to
	/// MoveToTornado as the target of the landed ball.
	/// </summary>
	private Bubble FindTornadoBubble;

	/// <summary>
	/// The three tornado effect children, found by name in SetBubbleImg; the tornado coroutines
	/// keep exactly one of them active at a time.
	/// </summary>
	private GameObject Tornado_Appear;
	private GameObject Tornado_Default;
	private GameObject Tornado_Collision;

	/// <summary>
	/// One child object per honeychip colour; SetHoneyChipImg turns on only the one matching the
	/// colour it picks.
	/// </summary>
	public GameObject Honeychip_Green;
	public GameObject Honeychip_Purple;
	public GameObject Honeychip_Red;
	public GameObject Honeychip_Yellow;

	/// <summary>
	/// Identifies this honeychip inside gamePlay_BubbleSetter.HoneyChip_Obj_List;
	/// CheckHoneyChipColor removes list entries with the same value and then sets it to 0.
	/// </summary>
	public int HoneyChipIdx;

	/// <summary>
	/// The honeychip reached through an adjacent D1 tile and its colour, refreshed by CheckD1Bubble
	/// or by a fireball hit on a D1 tile; CheckHoneyChipColor reads the bubble's position from
	/// here.
	/// </summary>
	public Bubble FindHoneyChipBubble;
	public Define_GamePlay.HoneyChipColorType FindHoneyChipColor;

	/// <summary>
	/// Running pot score for a falling ball: Bonus triggers multiply it, combo adds to it, and the
	/// pot handlers cap the final award at 3700.
	/// </summary>
	public int bubble_Score = 0;
	public bool isHoneyChipInActive = false;

	/// <summary>
	/// Counts side-limit bounces of a fireball in ShootLogic; at 2 the fireball ends even if it has
	/// not reached the top.
	/// </summary>
	public int FireBall_CollisionCount = 0;

	// 결정화 컬러 -------- S
	public bool isCrystal = false;
	public Define_GamePlay.BubbleType CrystalBubbleType; // 결정화에 들어갈 현재 색을 제외한 컬러
	public Transform CurrentCrystal_Effect; // 현재 버블 위에 있는 결정화 이펙트
	public Transform NewCrystal_Effect; // 결정화 되어있는 새로운 색상(교체 대상)
	/// <summary>
	/// Swap slot used only by ChangeCrystal_Bubble to exchange the two crystal effect references.
	/// </summary>
	private Transform TempCrystal_Effect;
	// 결정화 컬러 -------- E

	// 연기 설정 -------- S
	public Transform Smoke_Transform;
	// 연기 설정 -------- E

	public Bubble Fireball_CheckHoenyChip;

	/// <summary>
	/// Sets the base score and resolves the four managers Force_Start handles; Init is not called
	/// here, because SetBubbleImg and Shoot each call it before they use the other references.
	/// </summary>
	void Start () {
		bubble_Score = STANDARD_SCORE;
		Force_Start();
	}

	/// <summary>
	/// Movement runs in the physics step, so ShootLogic scales speed by Time.fixedDeltaTime and
	/// stays in step with the trigger and collision callbacks.
	/// </summary>
	void FixedUpdate() {
		ShootLogic();
	}

	/// <summary>
	/// Each lookup runs only while its field is null, so repeated calls on a reused ball do no
	/// work; if a named object is absent, GetComponent on the null result throws.
	/// </summary>
	public void Force_Start() {
		if(gamePlay_GameClearManager == null){
			gamePlay_GameClearManager = GameObject.Find("GamePlay_GameClearManager").GetComponent<GamePlay_GameClearManager>();
		}
		if(gamePlay_DestroyBubble == null){
			gamePlay_DestroyBubble = GameObject.Find("GamePlay_DestroyBubble").GetComponent<GamePlay_DestroyBubble>();
		}
		if(gamePlay_ScoreManager == null){
			gamePlay_ScoreManager = GameObject.Find("GamePlay_ScoreManager").GetComponent<GamePlay_ScoreManager>();
		}
		if(gamePlay_EffectManager == null){
			gamePlay_EffectManager = GameObject.Find("GamePlay_EffectManager").GetComponent<GamePlay_EffectManager>();
		}
	}

	/// <summary>
	/// Only mode 0 does anything: it switches on the first grandchild under FireBall_Transform;
	/// other mode values are ignored.
	/// </summary>
	public void SetFireBall(int mode) {
		if(mode == 0){
			FireBall_Transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Turns a plain coloured ball into a crystal: one effect shows the current colour, a second
	/// shows another colour chosen by gamePlay_BubbleSetter.Get_RandNum, and CrystalBubbleType
	/// holds that other colour for ChangeCrystal_Bubble. Init must have resolved
	/// gamePlay_BubbleSetter first.
	/// </summary>
	public void SetCrystalSetting() {
		// Stays 0 if CurrentBubbleType is none of the four colours, which makes the second effect
		// green by default.
		int crystalNum = 0;

		isCrystal = true;

		if(CurrentBubbleType == Define_GamePlay.BubbleType.Green_Bubble) { // 연두색
			CurrentCrystal_Effect = PoolManager.Pools["PoolManager"].Spawn("Obstacle_Crystal_G");
			CurrentCrystal_Effect.parent = transform;
			// Each effect is placed at the ball's centre with z one unit below the ball's own
			// local z, so it draws over the ball sprite.
			CurrentCrystal_Effect.localPosition = new Vector3(0, 0, transform.localPosition.z - 1.0f); 

			crystalNum = gamePlay_BubbleSetter.Get_RandNum(0); // 결정화에 들어갈 현재 색을 제외한 컬러 설정

		} else if(CurrentBubbleType == Define_GamePlay.BubbleType.Purple_Bubble) { // 보라색
			CurrentCrystal_Effect = PoolManager.Pools["PoolManager"].Spawn("Obstacle_Crystal_P");
			CurrentCrystal_Effect.parent = transform;
			CurrentCrystal_Effect.localPosition = new Vector3(0, 0, transform.localPosition.z - 1.0f); 

			crystalNum = gamePlay_BubbleSetter.Get_RandNum(1); // 결정화에 들어갈 현재 색을 제외한 컬러 설정

		} else if(CurrentBubbleType == Define_GamePlay.BubbleType.Red_Bubble) { // 빨간색
			CurrentCrystal_Effect = PoolManager.Pools["PoolManager"].Spawn("Obstacle_Crystal_R");
			CurrentCrystal_Effect.parent = transform;
			CurrentCrystal_Effect.localPosition = new Vector3(0, 0, transform.localPosition.z - 1.0f); 

			crystalNum = gamePlay_BubbleSetter.Get_RandNum(2); // 결정화에 들어갈 현재 색을 제외한 컬러 설정

		} else if(CurrentBubbleType == Define_GamePlay.BubbleType.Yellow_Bubble) { // 노란색
			CurrentCrystal_Effect = PoolManager.Pools["PoolManager"].Spawn("Obstacle_Crystal_Y");
			CurrentCrystal_Effect.parent = transform;
			CurrentCrystal_Effect.localPosition = new Vector3(0, 0, transform.localPosition.z - 1.0f); 

			crystalNum = gamePlay_BubbleSetter.Get_RandNum(3); // 결정화에 들어갈 현재 색을 제외한 컬러 설정
		}

		// The index follows the same order as the Get_RandNum argument above: 0 green, 1 purple, 2
		// red, 3 yellow.
		if(crystalNum == 0) { // 연두색
			NewCrystal_Effect = PoolManager.Pools["PoolManager"].Spawn("Obstacle_Crystal_G");
			NewCrystal_Effect.parent = transform;
			NewCrystal_Effect.localPosition = new Vector3(0, 0, transform.localPosition.z - 1.0f); 
			CrystalBubbleType = Define_GamePlay.BubbleType.Green_Bubble;

		} else if(crystalNum == 1) { // 보라색
			NewCrystal_Effect = PoolManager.Pools["PoolManager"].Spawn("Obstacle_Crystal_P");
			NewCrystal_Effect.parent = transform;
			NewCrystal_Effect.localPosition = new Vector3(0, 0, transform.localPosition.z - 1.0f); 
			CrystalBubbleType = Define_GamePlay.BubbleType.Purple_Bubble;

		} else if(crystalNum == 2) { // 빨간색
			NewCrystal_Effect = PoolManager.Pools["PoolManager"].Spawn("Obstacle_Crystal_R");
			NewCrystal_Effect.parent = transform;
			NewCrystal_Effect.localPosition = new Vector3(0, 0, transform.localPosition.z - 1.0f); 
			CrystalBubbleType = Define_GamePlay.BubbleType.Red_Bubble;

		} else if(crystalNum == 3) { // 노란색
			NewCrystal_Effect = PoolManager.Pools["PoolManager"].Spawn("Obstacle_Crystal_Y");
			NewCrystal_Effect.parent = transform;
			NewCrystal_Effect.localPosition = new Vector3(0, 0, transform.localPosition.z - 1.0f); 
			CrystalBubbleType = Define_GamePlay.BubbleType.Yellow_Bubble;

		}

		// Both effects get their owner before SetInit, so whatever initialisation they do already
		// knows this ball.
		CurrentCrystal_Effect.GetComponent<Obstacle_Crystal>().SetBubble(this);
		NewCrystal_Effect.GetComponent<Obstacle_Crystal>().SetBubble(this);

		CurrentCrystal_Effect.GetComponent<Obstacle_Crystal>().SetInit();
		NewCrystal_Effect.GetComponent<Obstacle_Crystal>().SetInit();

		// O48 marks the ball as crystal; SetBubbleImg and the cleanup paths check this type to
		// find crystal balls.
		CurrentObstacleType = Define_GamePlay.ObstacleType.O48;

		// Only the visible current-colour effect starts its idle animation; the other is left in
		// its initialised state until a swap.
		CurrentCrystal_Effect.GetComponent<Obstacle_Crystal>().SetIdleAnim();
	}

	/// <summary>
	/// Attaches a smoke overlay scaled 1.3 and marks the ball O49; ReturnSmokeArroundBubble looks
	/// for that type when a ball lands next to it.
	/// </summary>
	public void SetSmokeSetting() {
		isSmoke = true;

		Smoke_Transform = PoolManager.Pools["PoolManager"].Spawn("Obstacle_Smoke");
		Smoke_Transform.parent = transform;
		Smoke_Transform.localPosition = new Vector3(0, 0, transform.localPosition.z - 1.0f); 
		Smoke_Transform.localScale = new Vector3(1.3f, 1.3f, 1.0f);
		Smoke_Transform.GetComponent<Obstacle_Smoke>().SetInit();
		Smoke_Transform.GetComponent<Obstacle_Smoke>()._bubble = this;

		CurrentObstacleType = Define_GamePlay.ObstacleType.O49;
	}

	/// <summary>
	/// Swaps the visible crystal colour with the stored one, using BeforeBubbleType and
	/// TempCrystal_Effect as temporaries. For example Current Red and Crystal Green become Current
	/// Green and Crystal Red; the old front effect moves to z -0.2 with the change animation and
	/// the new one sits at -0.1 idling. BeforeBubbleType keeps the old colour afterwards.
	/// </summary>
	public void ChangeCrystal_Bubble() {
		BeforeBubbleType = CurrentBubbleType;
		CurrentBubbleType = CrystalBubbleType;
		CrystalBubbleType = BeforeBubbleType;

		TempCrystal_Effect = CurrentCrystal_Effect;
		CurrentCrystal_Effect = NewCrystal_Effect;
		NewCrystal_Effect = TempCrystal_Effect;

		NewCrystal_Effect.GetComponent<Obstacle_Crystal>().SetChangeAnim();
		NewCrystal_Effect.localPosition = new Vector3(0f, 0f, -0.2f);

		CurrentCrystal_Effect.GetComponent<Obstacle_Crystal>().SetIdleAnim();
		CurrentCrystal_Effect.localPosition = new Vector3(0f, 0f, -0.1f);
	}

	/// <summary>
	/// Central reset and redraw: Init despawns every attachment and resolves references, the
	/// per-life flags are cleared, then the obstacle overlay and the ball sprite are chosen from
	/// the type fields. It is also the re-entry point after any type change (larva, spider, ice,
	/// smoke), so those callers set types first.
	/// </summary>
	public void SetBubbleImg () {
		Init();

		isFireball = false;
		HoneyChipIdx = 0;
		FireBall_CollisionCount = 0;
		FindHoneyChipBubble = null;

		FindTornadoBubble = null;

		isTornading = false;
		isSpiking = false;
		isSmoke = false;
		isInsectBug = false;
		isCrystal = false; // 결정화

		isWall_Collision = false;

		isHoneyChipChild = false;
		HoneyChip_Transform = null;

		isHoneyChipInActive = false;

		// Cleared here so a pooled ball never starts a new life holding stone entries from an
		// earlier landing.
		sameBubbleList.Clear();

		BubbleImg.transform.localPosition = new Vector3(0, 0, -0.05F);

		CurrentObstacle = Define_GamePlay.CurrentObstacle.None;

		BubbleImg.GetComponent<MeshRenderer>().enabled = true;
		mCircleCollider2D.enabled = true;

		Fireball_CheckHoenyChip = null;

		// The overlay shows the insect sprite for O1 to O18; O41 to O46 and M1 hide it because the
		// ball sprite or a spawned object draws those types instead.
		if(CurrentObstacleType != Define_GamePlay.ObstacleType.None){
			obstacle_Img.GetComponent<MeshRenderer>().enabled = true;

			if(CurrentObstacleType == Define_GamePlay.ObstacleType.O1) { // 나비
				obstacle_Img.SetSprite("Bubble_character_01_Fly");
			}else if(CurrentObstacleType == Define_GamePlay.ObstacleType.O2) { // 장수풍뎅이
				obstacle_Img.SetSprite("Bubble_character_02_RhinoBeetle");
			} else if(CurrentObstacleType == Define_GamePlay.ObstacleType.O3) { // 개미
				obstacle_Img.SetSprite("Bubble_character_03_Ant");
			} else if(CurrentObstacleType == Define_GamePlay.ObstacleType.O4) { // 전갈
				obstacle_Img.SetSprite("Bubble_character_04_Scolpion");
			}else if(CurrentObstacleType == Define_GamePlay.ObstacleType.O5) { // 애벌레
				obstacle_Img.SetSprite("Bubble_character_05_Ceterpillar");
			}else if(CurrentObstacleType == Define_GamePlay.ObstacleType.O6) { // 파리
				obstacle_Img.SetSprite("Bubble_character_06_FlyBug");
			}else if(CurrentObstacleType == Define_GamePlay.ObstacleType.O7) { // 거미
				obstacle_Img.SetSprite("Bubble_character_07_Spider");
			}else if(CurrentObstacleType == Define_GamePlay.ObstacleType.O8) { // 무당벌레
				obstacle_Img.SetSprite("Bubble_character_08_LadyBug");
			}else if(CurrentObstacleType == Define_GamePlay.ObstacleType.O9) { // 매미
				obstacle_Img.SetSprite("Bubble_character_09_Cicada");
			}else if(CurrentObstacleType == Define_GamePlay.ObstacleType.O10) { // 나비(째째)
				obstacle_Img.SetSprite("Bubble_character_10_ButterFly");
			}else if(CurrentObstacleType == Define_GamePlay.ObstacleType.O11) { // 모기
				obstacle_Img.SetSprite("Bubble_character_11_Mosquito");
			}else if(CurrentObstacleType == Define_GamePlay.ObstacleType.O12) { // 반딧불이
				obstacle_Img.SetSprite("Bubble_character_12_FireFly");
			}else if(CurrentObstacleType == Define_GamePlay.ObstacleType.O13) { // 노린재
				obstacle_Img.SetSprite("Bubble_character_13_StinkBug");
			}else if(CurrentObstacleType == Define_GamePlay.ObstacleType.O14) { // 나방
				obstacle_Img.SetSprite("Bubble_character_14_Moth");
			}else if(CurrentObstacleType == Define_GamePlay.ObstacleType.O14) { // 나방 (째째)
				obstacle_Img.SetSprite("Bubble_character_14_Moth");
			}else if(CurrentObstacleType == Define_GamePlay.ObstacleType.O15) { // 소똥구리
				obstacle_Img.SetSprite("Bubble_character_15_DungBeetle");
			}else if(CurrentObstacleType == Define_GamePlay.ObstacleType.O16) { // 진드기
				obstacle_Img.SetSprite("Bubble_character_16_Mite");
			}else if(CurrentObstacleType == Define_GamePlay.ObstacleType.O17) { // 가시벌레
				obstacle_Img.SetSprite("Bubble_character_17_Stickbug");
			}else if(CurrentObstacleType == Define_GamePlay.ObstacleType.O18) { // 잠자리
				obstacle_Img.SetSprite("Bubble_character_18_Dragonfly");
			}else if(CurrentObstacleType == Define_GamePlay.ObstacleType.O41) { // 팝콘
				obstacle_Img.GetComponent<MeshRenderer>().enabled = false;
			}else if(CurrentObstacleType == Define_GamePlay.ObstacleType.O42) { // 나무 표시
				obstacle_Img.GetComponent<MeshRenderer>().enabled = false;
			}else if(CurrentObstacleType == Define_GamePlay.ObstacleType.O43) { // 돌덩이
				obstacle_Img.GetComponent<MeshRenderer>().enabled = false;
			}else if(CurrentObstacleType == Define_GamePlay.ObstacleType.O44) { // 돌덩이
				obstacle_Img.GetComponent<MeshRenderer>().enabled = false;
			}else if(CurrentObstacleType == Define_GamePlay.ObstacleType.O45) { // 방해물
				obstacle_Img.GetComponent<MeshRenderer>().enabled = false;
			}else if(CurrentObstacleType == Define_GamePlay.ObstacleType.O46) { // 방해물
				obstacle_Img.GetComponent<MeshRenderer>().enabled = false;
			} else if(CurrentObstacleType == Define_GamePlay.ObstacleType.M1) { // 방해물
				obstacle_Img.GetComponent<MeshRenderer>().enabled = false;
				CurrentBubbleType = Define_GamePlay.BubbleType.M1;
			}
		}else{
			obstacle_Img.GetComponent<MeshRenderer>().enabled = false;
		}


		// This check is separate from the chain that follows, so a FireBall also goes through it;
		// FireBall is not M1 or FeatherBall and matches none of the colour tests, so the Item_Fire
		// sprite is kept.
		if(CurrentBubbleType == Define_GamePlay.BubbleType.FireBall) {
			BubbleImg.SetSprite("Item_Fire");
		}
		if(CurrentBubbleType == Define_GamePlay.BubbleType.RainBowBall) {
			BubbleImg.SetSprite("Item_Rainbow");
		} if(CurrentBubbleType == Define_GamePlay.BubbleType.M1) {
			// A ball with PosX of -1 (not on the grid) shows the idle sprite; a placed one shows
			// the active sprite and has its local position reset to the parent's origin.
			if(PosX == -1 && PosX == -1){
				Debug.Log("1111");
				BubbleImg.SetSprite("Bubble_bomb");
			}else{
				Debug.Log("2222");
				BubbleImg.SetSprite("Bubble_bomb_active");
				transform.localPosition = new Vector3(0f, 0f, -0.1f);
			}
		} else if(CurrentBubbleType == Define_GamePlay.BubbleType.FeatherBall) {
			BubbleImg.SetSprite("Bubble_Feather");
		} else if(CurrentPlugType == Define_GamePlay.PlugType.None && CurrentCollectType == Define_GamePlay.CollectType.None) {
			// D1 cells draw nothing themselves; the renderer is hidden and only the collider and
			// grid entry stay.
			if(CurrentBubbleType == Define_GamePlay.BubbleType.D1) {
				BubbleImg.GetComponent<MeshRenderer>().enabled = false;
			}
			if(CurrentBubbleType == Define_GamePlay.BubbleType.Green_Bubble) {
				BubbleImg.SetSprite("Bubble_Green");

				// Ice keeps the colour sprite under an ice overlay and stores the colour so that
				// ReturnBeforeColor can restore it when the ice breaks.
				if(CurrentObstacleType == Define_GamePlay.ObstacleType.O47) { // 얼음
					obstacle_Img.GetComponent<MeshRenderer>().enabled = false;
					BeforeBubbleType = Define_GamePlay.BubbleType.Green_Bubble;

					SetIceBubble();
				}else if(CurrentObstacleType == Define_GamePlay.ObstacleType.O48) { // 결정화
					obstacle_Img.GetComponent<MeshRenderer>().enabled = false;
					BubbleImg.GetComponent<MeshRenderer>().enabled = false;

					isCrystal = true;

					SetCrystalSetting();
				}else if(CurrentObstacleType == Define_GamePlay.ObstacleType.O49) { // 연기
					obstacle_Img.GetComponent<MeshRenderer>().enabled = false;
					BubbleImg.GetComponent<MeshRenderer>().enabled = false;

					isSmoke = true;

					SetSmokeSetting();
				}
			}
			if(CurrentBubbleType == Define_GamePlay.BubbleType.Purple_Bubble) {
				BubbleImg.SetSprite("Bubble_Purple");

				if(CurrentObstacleType == Define_GamePlay.ObstacleType.O47) { // 얼음
					obstacle_Img.GetComponent<MeshRenderer>().enabled = false;
					BeforeBubbleType = Define_GamePlay.BubbleType.Purple_Bubble;

					SetIceBubble();
				}else if(CurrentObstacleType == Define_GamePlay.ObstacleType.O48) { // 결정화
					obstacle_Img.GetComponent<MeshRenderer>().enabled = false;
					BubbleImg.GetComponent<MeshRenderer>().enabled = false;

					isCrystal = true;

					SetCrystalSetting();
				}else if(CurrentObstacleType == Define_GamePlay.ObstacleType.O49) { // 연기
					obstacle_Img.GetComponent<MeshRenderer>().enabled = false;
					BubbleImg.GetComponent<MeshRenderer>().enabled = false;

					isSmoke = true;

					SetSmokeSetting();
				}
			}
			if(CurrentBubbleType == Define_GamePlay.BubbleType.Red_Bubble) {
				BubbleImg.SetSprite("Bubble_Red");

				if(CurrentObstacleType == Define_GamePlay.ObstacleType.O47) { // 얼음
					obstacle_Img.GetComponent<MeshRenderer>().enabled = false;
					BeforeBubbleType = Define_GamePlay.BubbleType.Red_Bubble;

					SetIceBubble();
				}else if(CurrentObstacleType == Define_GamePlay.ObstacleType.O48) { // 결정화
					obstacle_Img.GetComponent<MeshRenderer>().enabled = false;
					BubbleImg.GetComponent<MeshRenderer>().enabled = false;

					isCrystal = true;

					SetCrystalSetting();
				}else if(CurrentObstacleType == Define_GamePlay.ObstacleType.O49) { // 연기
					obstacle_Img.GetComponent<MeshRenderer>().enabled = false;
					BubbleImg.GetComponent<MeshRenderer>().enabled = false;

					isSmoke = true;

					SetSmokeSetting();
				}
			}
			if(CurrentBubbleType == Define_GamePlay.BubbleType.Yellow_Bubble) { 
				BubbleImg.SetSprite("Bubble_Yellow");

				if(CurrentObstacleType == Define_GamePlay.ObstacleType.O47) { // 얼음
					obstacle_Img.GetComponent<MeshRenderer>().enabled = false;
					BeforeBubbleType = Define_GamePlay.BubbleType.Yellow_Bubble;

					SetIceBubble();
				}else if(CurrentObstacleType == Define_GamePlay.ObstacleType.O48) { // 결정화
					obstacle_Img.GetComponent<MeshRenderer>().enabled = false;
					BubbleImg.GetComponent<MeshRenderer>().enabled = false;

					isCrystal = true;

					SetCrystalSetting();
				}else if(CurrentObstacleType == Define_GamePlay.ObstacleType.O49) { // 연기
					obstacle_Img.GetComponent<MeshRenderer>().enabled = false;
					BubbleImg.GetComponent<MeshRenderer>().enabled = false;

					isSmoke = true;

					SetSmokeSetting();
				}
			}
			// O41 to O44 only swap the ball sprite; O45 and O46 also hide it and spawn a spike or
			// tornado object as a child.
			if(CurrentBubbleType == Define_GamePlay.BubbleType.O41) { // 팝콘
				BubbleImg.SetSprite("Bubble_O41");
			}
			if(CurrentBubbleType == Define_GamePlay.BubbleType.O42) { // 나무
				BubbleImg.SetSprite("Bubble_O42");
			}
			if(CurrentBubbleType == Define_GamePlay.BubbleType.O43) { // 돌덩이
				BubbleImg.SetSprite("Bubble_O43");
			}
			if(CurrentBubbleType == Define_GamePlay.BubbleType.O44) { // 돌덩이
				BubbleImg.SetSprite("Bubble_O44");
			}
			if(CurrentBubbleType == Define_GamePlay.BubbleType.O45) { // 방해물
				BubbleImg.SetSprite("Bubble_O43");

				BubbleImg.GetComponent<MeshRenderer>().enabled = false;
				Spike_Bubble = PoolManager.Pools["PoolManager"].Spawn("Obstacle_Spike");
				Spike_Bubble.parent = gameObject.transform;
				Spike_Bubble.localScale = new Vector3(1.5f, 1.5f, 1.5f);
				Spike_Bubble.localPosition = new Vector3(0f, 0f, -1f);

			}
			if(CurrentBubbleType == Define_GamePlay.BubbleType.O46) { // 방해물
				BubbleImg.SetSprite("Bubble_O43");

				BubbleImg.GetComponent<MeshRenderer>().enabled = false;

				Tornado_Bubble = PoolManager.Pools["PoolManager"].Spawn("Obstacle_Tornado");
				// The three effect children are looked up by name here, before reparenting, so the
				// tornado coroutines can switch between them.
				Tornado_Appear = Tornado_Bubble.transform.FindChild("Eff_tornado_creation").gameObject;
				Tornado_Default = Tornado_Bubble.transform.FindChild("Eff_tornado_stop").gameObject;
				Tornado_Collision = Tornado_Bubble.transform.FindChild("Eff_tornado_absorb").gameObject;
				Tornado_Bubble.parent = gameObject.transform;
				Tornado_Bubble.localScale = new Vector3(1.5f, 1.5f, 1.5f);
				Tornado_Bubble.localPosition = new Vector3(0, 0f, -0.05f);

				// Started by name so it runs as a coroutine on this ball; it plays the appear
				// effect for half a second and then leaves the idle one on.
				StartCoroutine("SetTornado_Appear");
			}

			// Spider and larva sprites sit at z -0.02 instead of the default -0.05 set above.
			if(CurrentBubbleType == Define_GamePlay.BubbleType.Spider) { // 거미 일반 공
				BubbleImg.SetSprite("spider_ball");
				BubbleImg.transform.localPosition = new Vector3(0, 0, -0.02f);
			}

			if(CurrentBubbleType == Define_GamePlay.BubbleType.Spider_Arround) { // 거미 주변 공
				BubbleImg.SetSprite("spider_ball");
				BubbleImg.transform.localPosition = new Vector3(0, 0, -0.02f);
			}

			if(CurrentBubbleType == Define_GamePlay.BubbleType.Larva) { // 애벌레
				BubbleImg.SetSprite("Cocoon_A");
				BubbleImg.transform.localPosition = new Vector3(0, 0, -0.02f);
			}
		}else if(CurrentPlugType != Define_GamePlay.PlugType.None) {
			if(CurrentBubbleType == Define_GamePlay.BubbleType.Green_Bubble) {
				BubbleImg.SetSprite("Plug_Green");
				CurrentPlugType = Define_GamePlay.PlugType.P1;
			}
			if(CurrentBubbleType == Define_GamePlay.BubbleType.Purple_Bubble) {
				BubbleImg.SetSprite("Plug_Purple");
				CurrentPlugType = Define_GamePlay.PlugType.P2;
			}
			if(CurrentBubbleType == Define_GamePlay.BubbleType.Red_Bubble) {
				BubbleImg.SetSprite("Plug_Red");
				CurrentPlugType = Define_GamePlay.PlugType.P3;
			}
			if(CurrentBubbleType == Define_GamePlay.BubbleType.Yellow_Bubble) { 
				BubbleImg.SetSprite("Plug_Yellow");
				CurrentPlugType = Define_GamePlay.PlugType.P4;
			}
		} else if(CurrentCollectType != Define_GamePlay.CollectType.None) {
			if(CurrentCollectType == Define_GamePlay.CollectType.Q1) { // 꿀벌
				BubbleImg.SetSprite("Collect_1");
				BubbleImg.GetComponent<MeshRenderer>().enabled = false;

				Bee_Anim = PoolManager.Pools["PoolManager"].Spawn("Obstacle_Honeybee");
				Bee_Bubble = PoolManager.Pools["PoolManager"].Spawn("Obstacle_Honeybee_bubble");
				Bee_Anim_Goal = PoolManager.Pools["PoolManager"].Spawn("Obstacle_Honeybee_re");
				Bee_Anim.parent = gameObject.transform;
				Bee_Bubble.parent = gameObject.transform;
				Bee_Anim_Goal.parent = gameObject.transform;
				Bee_Anim.localScale = new Vector3(1f, 1f, 1f);
				Bee_Bubble.localScale = new Vector3(1f, 1f, 1f);
				Bee_Anim_Goal.localScale = new Vector3(1f, 1f, 1f);
				Bee_Anim.localPosition = new Vector3(0f, 0f, -1f);
				Bee_Bubble.localPosition = new Vector3(0f, 0f, -1f);
				Bee_Anim_Goal.localPosition = new Vector3(0f, 0f, -10f);
				Bee_Anim_Goal.gameObject.SetActive(false);
			}
			// Q2 is the only bee kind whose children sit 0.34 below the ball's centre.
			if(CurrentCollectType == Define_GamePlay.CollectType.Q2) { // 일벌

				BubbleImg.SetSprite("Collect_3");
				BubbleImg.GetComponent<MeshRenderer>().enabled = false;

				Bee_Anim = PoolManager.Pools["PoolManager"].Spawn("Obstacle_Workbee");
				Bee_Bubble = PoolManager.Pools["PoolManager"].Spawn("Obstacle_Workbee_bubble");
				Bee_Anim_Goal = PoolManager.Pools["PoolManager"].Spawn("Obstacle_Workbee_re");
				Bee_Anim.parent = gameObject.transform;
				Bee_Bubble.parent = gameObject.transform;
				Bee_Anim_Goal.parent = gameObject.transform;
				Bee_Anim.localScale = new Vector3(1f, 1f, 1f);
				Bee_Bubble.localScale = new Vector3(1f, 1f, 1f);
				Bee_Anim_Goal.localScale = new Vector3(1f, 1f, 1f);
				Bee_Anim.localPosition = new Vector3(0f, -0.34f, -1f);
				Bee_Bubble.localPosition = new Vector3(0f, -0.34f, -1f);
				Bee_Anim_Goal.localPosition = new Vector3(0f, -0.34f, -10f);
				Bee_Anim_Goal.gameObject.SetActive(false);
			}
			if(CurrentCollectType == Define_GamePlay.CollectType.Q3) { // 총 벌
				BubbleImg.SetSprite("Collect_6");
				BubbleImg.GetComponent<MeshRenderer>().enabled = false;

				Bee_Anim = PoolManager.Pools["PoolManager"].Spawn("Obstacle_Generalbee");
				Bee_Bubble = PoolManager.Pools["PoolManager"].Spawn("Obstacle_General_bubble");
				Bee_Anim_Goal = PoolManager.Pools["PoolManager"].Spawn("Obstacle_Generalbee_re");
				Bee_Anim.parent = gameObject.transform;
				Bee_Bubble.parent = gameObject.transform;
				Bee_Anim_Goal.parent = gameObject.transform;
				Bee_Anim.localScale = new Vector3(1f, 1f, 1f);
				Bee_Bubble.localScale = new Vector3(1f, 1f, 1f);
				Bee_Anim_Goal.localScale = new Vector3(1f, 1f, 1f);
				Bee_Anim.localPosition = new Vector3(0f, 0f, -1f);
				Bee_Bubble.localPosition = new Vector3(0f, 0f, -1f);
				Bee_Anim_Goal.localPosition = new Vector3(0f, 0f, -10f);
				Bee_Anim_Goal.gameObject.SetActive(false);
			}

			// Q4 is rewritten to Q3 before spawning, so after this call it draws and is checked
			// like a Q3 ball.
			if(CurrentCollectType == Define_GamePlay.CollectType.Q4) { // 벌집에서 나온 총 벌
				CurrentCollectType = Define_GamePlay.CollectType.Q3;
				BubbleImg.SetSprite("Collect_6");
				BubbleImg.GetComponent<MeshRenderer>().enabled = false;

				Bee_Anim = PoolManager.Pools["PoolManager"].Spawn("Obstacle_Generalbee");
				Bee_Bubble = PoolManager.Pools["PoolManager"].Spawn("Obstacle_General_bubble");
				Bee_Anim_Goal = PoolManager.Pools["PoolManager"].Spawn("Obstacle_Generalbee_re");
				Bee_Anim.parent = gameObject.transform;
				Bee_Bubble.parent = gameObject.transform;
				Bee_Anim_Goal.parent = gameObject.transform;
				Bee_Anim.localScale = new Vector3(1f, 1f, 1f);
				Bee_Bubble.localScale = new Vector3(1f, 1f, 1f);
				Bee_Anim_Goal.localScale = new Vector3(1f, 1f, 1f);
				Bee_Anim.localPosition = new Vector3(0f, 0f, -1f);
				Bee_Bubble.localPosition = new Vector3(0f, 0f, -1f);
				Bee_Anim_Goal.localPosition = new Vector3(0f, 0f, -10f);
				Bee_Anim_Goal.gameObject.SetActive(false);
			}
				
		}
	}

	/// <summary>
	/// Spawns the ice overlay, records the current colour in BeforeBubbleType and marks the ball
	/// O47; SetBubbleImg calls it for balls already typed O47, and it can also freeze a ball
	/// directly.
	/// </summary>
	public void SetIceBubble() {
		Ice_Bubble = PoolManager.Pools["PoolManager"].Spawn("Obstacle_Ice");
		Ice_Bubble.parent = gameObject.transform;
		Ice_Bubble.localScale = new Vector3(1.4f, 1.4f, 1.4f);
		Ice_Bubble.localPosition = new Vector3(0f, 0f, -0.1f);
		Ice_Bubble.GetComponent<Obstacle_Ice>().Ice_Start();

		if(CurrentBubbleType == Define_GamePlay.BubbleType.Green_Bubble) {
			BeforeBubbleType = Define_GamePlay.BubbleType.Green_Bubble;
		}else if(CurrentBubbleType == Define_GamePlay.BubbleType.Purple_Bubble) {
			BeforeBubbleType = Define_GamePlay.BubbleType.Purple_Bubble;
		}else if(CurrentBubbleType == Define_GamePlay.BubbleType.Red_Bubble) {
			BeforeBubbleType = Define_GamePlay.BubbleType.Red_Bubble;
		}else if(CurrentBubbleType == Define_GamePlay.BubbleType.Yellow_Bubble) {
			BeforeBubbleType = Define_GamePlay.BubbleType.Yellow_Bubble;
		}

		CurrentObstacleType = Define_GamePlay.ObstacleType.O47;
	}

	/// <summary>
	/// Picks a random chip colour that differs from the current one by rolling again recursively
	/// whenever the roll matches. Example: current Red, roll 2 repeats; next roll 0 gives Green.
	/// With colour None any roll is accepted. Each roll has a 1 in 4 chance of repeating.
	/// </summary>
	public void SetHoneyChipImg() {
		gameObject.transform.localScale = new Vector3(1, 1, 1);
		// The integer Range overload excludes its upper bound, so the roll is one of 0, 1, 2 or 3,
		// matching the four branches below.
		int tempNum = UnityEngine.Random.Range(0, 4); // 0 ~ 3 사이 랜덤 숫자
		if(CurrentHoneyChipColorType == Define_GamePlay.HoneyChipColorType.Green) { // Green
			if(tempNum == 0) {
				SetHoneyChipImg();
				return;
			}
		} else if(CurrentHoneyChipColorType == Define_GamePlay.HoneyChipColorType.Purple) { // Purple
			if(tempNum == 1) {
				SetHoneyChipImg();
				return;
			}
		} else if(CurrentHoneyChipColorType == Define_GamePlay.HoneyChipColorType.Red) { // Red
			if(tempNum == 2) {
				SetHoneyChipImg();
				return;
			}
		} else if(CurrentHoneyChipColorType == Define_GamePlay.HoneyChipColorType.Yellow) { // Yellow
			if(tempNum == 3) {
				SetHoneyChipImg();
				return;
			}
		}
		// Exactly one colour child stays active, and CurrentHoneyChipColorType is updated to match
		// so later checks compare against the colour on screen.
		if(tempNum == 0) {// Green
			Honeychip_Green.SetActive(true);
			Honeychip_Purple.SetActive(false);
			Honeychip_Red.SetActive(false);
			Honeychip_Yellow.SetActive(false);
			CurrentHoneyChipColorType = Define_GamePlay.HoneyChipColorType.Green;
		} else if(tempNum == 1) {// Purple
			Honeychip_Green.SetActive(false);
			Honeychip_Purple.SetActive(true);
			Honeychip_Red.SetActive(false);
			Honeychip_Yellow.SetActive(false);
			CurrentHoneyChipColorType = Define_GamePlay.HoneyChipColorType.Purple;
		} else if(tempNum == 2) {// Red
			Honeychip_Green.SetActive(false);
			Honeychip_Purple.SetActive(false);
			Honeychip_Red.SetActive(true);
			Honeychip_Yellow.SetActive(false);
			CurrentHoneyChipColorType = Define_GamePlay.HoneyChipColorType.Red;
		} else if(tempNum == 3) {// Yellow
			Honeychip_Green.SetActive(false);
			Honeychip_Purple.SetActive(false);
			Honeychip_Red.SetActive(false);
			Honeychip_Yellow.SetActive(true);
			CurrentHoneyChipColorType = Define_GamePlay.HoneyChipColorType.Yellow;
		}
	}

	/// <summary>
	/// The appear effect shows for 0.5 seconds, then the idle effect takes over.
	/// </summary>
	public IEnumerator SetTornado_Appear() {
		Tornado_Appear.SetActive(true);
		Tornado_Default.SetActive(false);
		Tornado_Collision.SetActive(false);
		yield return new WaitForSeconds(0.5f);

		Tornado_Appear.SetActive(false);
		Tornado_Default.SetActive(true);
		Tornado_Collision.SetActive(false);
	}

	/// <summary>
	/// Plays the absorb effect for 0.5 seconds, then removes srcBubble from the grid, ends the shot
	/// with SetReadyState and refreshes obstacle counts. Bubble_Tile must still hold srcBubble at
	/// its PosX/PosY when the wait ends.
	/// </summary>
	public IEnumerator SetTornado_Collision(Bubble srcBubble) {
		Tornado_Appear.SetActive(false);
		Tornado_Default.SetActive(false);
		Tornado_Collision.SetActive(true);
		yield return new WaitForSeconds(0.5f);

		Tornado_Appear.SetActive(false);
		Tornado_Default.SetActive(true);
		Tornado_Collision.SetActive(false);

		// srcBubble is removed only after the absorb effect finishes, so it stays on the board
		// while the animation plays.
		gamePlay_DestroyBubble.ResetBubble(srcBubble.PosX, srcBubble.PosY);
		SetReadyState();

		gamePlay_DestroyBubble.CheckObstacleCount();
		// Insect bugs under Bubble_Set_Transform are told to move only when the destroy manager
		// reports at least one of them.
		if(gamePlay_ShootManager.gamePlay_DestroyBubble.InsectBug_Count > 0) { // 버블 떨어지는거에 영향을 받는 다른 벌레 이동
			for(int i = 0; i < gamePlay_BubbleSetter.Bubble_Set_Transform.childCount; i++) {
				if(gamePlay_BubbleSetter.Bubble_Set_Transform.GetChild(i).GetComponent<Obstacle_InsectBug>() != null) {
					gamePlay_BubbleSetter.Bubble_Set_Transform.GetChild(i).GetComponent<Obstacle_InsectBug>().InsectBug_Move();
				}
			}
		}
	}
		
	/// <summary>
	/// Runs each physics step while isShoot is set: bounce at the side limits, end a fireball if it
	/// is due, despawn the ball if it passes the top, otherwise advance it and probe ahead for a
	/// hit.
	/// </summary>
	public void ShootLogic() {
		if(isShoot) {
			// A flip happens only while the ball is outside the limit and still moving outward, so
			// it cannot flip twice. Example with Aim_Area 3: at x -3.1 with direction x -0.5 it
			// flips to +0.5; the next step is still left of -3 but moving right, so nothing
			// changes.
			if(bubbleShoot_mGoTr.position.x < -gamePlay_ShootManager.Aim_Area) { 
				if(bubbleShoot_lDirection.x < 0) { 
					// Only fireballs count bounces; the count feeds the end condition below.
					if(CurrentBubbleType == Define_GamePlay.BubbleType.FireBall) {
						FireBall_CollisionCount++;
					}
					AudioPlay_Manager.InGame_Play_Bubble_Collision();
					bubbleShoot_lDirection = new Vector3(-1 * bubbleShoot_lDirection.x, bubbleShoot_lDirection.y, bubbleShoot_lDirection.z);
				}
			} else if(bubbleShoot_mGoTr.position.x > gamePlay_ShootManager.Aim_Area) {
				if(bubbleShoot_lDirection.x > 0) {
					if(CurrentBubbleType == Define_GamePlay.BubbleType.FireBall) {
						FireBall_CollisionCount++;
					}
					AudioPlay_Manager.InGame_Play_Bubble_Collision();
					bubbleShoot_lDirection = new Vector3(-1 * bubbleShoot_lDirection.x, bubbleShoot_lDirection.y, bubbleShoot_lDirection.z);
				}
			}
			beforePosX = bubbleShoot_mGoTr.localPosition.x;

			isLoopFindRayCast = true;
			#region 불공은 둘중 하나에 충돌했을 경우에 터지기
			// A fireball ends once it is above world y 5 or has bounced twice; isFireball makes
			// this block run once per shot, because the object may stay active after Despawn.
			if(CurrentBubbleType == Define_GamePlay.BubbleType.FireBall && !isFireball) {
				if(transform.position.y > 5 || FireBall_CollisionCount >= 2) {
					// Clearing PosX and PosY first means the plug branch in FireBall_End, which
					// needs PosY 0, is skipped on this path.
					PosX = -1;
					PosY = -1;
					gamePlay_DestroyBubble.CheckRemainBubbleColorCount();
					gamePlay_DestroyBubble.CheckObstacleCount();

					isFireball = true;

					if(gamePlay_DestroyBubble.isAnt) { // 개미 체크
						gamePlay_DestroyBubble.Check_Ant_Obstacle();
					}

					if(gamePlay_DestroyBubble.isFlybug) { // 구더기 체크
						gamePlay_DestroyBubble.Check_Flybug_Obstacle();
					}

					if(gamePlay_DestroyBubble.isCicada) { // 매미 체크
						gamePlay_DestroyBubble.Check_Cicada_Obstacle();
					}

					if(gamePlay_DestroyBubble.isDungBeetle) { // 소똥구리 체크
						gamePlay_DestroyBubble.Check_DungBeetle_Obstacle();
					}

					// Board position and pooling are updated before the clear check, so
					// Check_GameClear sees the board after the fireball's path has been cleared.
					gamePlay_BubbleSetter.SetBubblePositionTop();

					// Despawns only if still active; FireBall_End itself calls
					// SetBubblePositionTop and may move the next ball to the launcher.
					if(gameObject.activeSelf) {
						FireBall_End();

						PoolManager.Pools["PoolManager"].Despawn(transform);
					}

					gamePlay_GameClearManager.Before_ClearCheck();
					gamePlay_GameClearManager.Check_GameClear();

					// Every D1 tile on the board gets its collider switched back on, undoing any
					// that were disabled while the fireball passed.
					for(int i = 0; i < GamePlayDatas.Bubble_Tile.GetLength(1); i++) {
						for(int j = 0; j < GamePlayDatas.Bubble_Tile.GetLength(0); j++) {
							if(GamePlayDatas.Bubble_Tile[j, i] != null && GamePlayDatas.Bubble_Tile[j, i].CurrentBubbleType == Define_GamePlay.BubbleType.D1) {
								GamePlayDatas.Bubble_Tile[j, i].mCircleCollider2D.enabled = true;
							}
						}
					}

					// The game returns to READY only if it has not been won or lost, no destroy is
					// running, and no boss attack or scrolling state owns the flow.
					if(GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_SUCCESS 
						&& GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_FAILED && !GamePlay_DestroyBubble.IS_DESTROY) {
						if(GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_BOSSATTACK
							&& GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_SCROLLING
							&& GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_STARTSCROLLING) {
							if(StaticSet.IS_LOG_INGAME){
								Debug.Log("?!?!?!?!?!?!?!?!? = " + GamePlayDatas.CURRENT_STATE);
							}

							GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_READY;
						}
					}
				}
			}
			#endregion

			// A ball past local y 11 has left the board without touching anything; it ends the
			// shot and goes back to the pool without being placed.
			if(transform.localPosition.y > 11.0f) { // 화면 밖으로 나감
				AudioPlay_Manager.InGame_Play_Bubble_Destroy();
				SetReadyState();
				gamePlay_BubbleSetter.CheckBossModeChange();
				PoolManager.Pools["PoolManager"].Despawn(transform);

				return;
			}

			// Translate uses local space by default, so the step is direction × fixedDeltaTime ×
			// Bubble_Speed along the ball's own axes; for example speed 20 and a 0.02 s step move
			// it 0.4 units.
			bubbleShoot_mGoTr.Translate(bubbleShoot_lDirection * Time.fixedDeltaTime * GamePlayDatas.Bubble_Speed);

			Vector3 lForward = new Vector3(bubbleShoot_lDirection.x, bubbleShoot_lDirection.y, bubbleShoot_lDirection.z);
			// The ray starts at the ball's position and points along the current travel direction;
			// CheckRayCast handles any hit itself, so its return value has no effect here.
			Ray2D ray = new Ray2D(mTransform.position, lForward);

			if(CheckRayCast(ray)) {
				
			}
		}
	}

	/// <summary>
	/// Collision probe used in addition to the trigger callbacks. It only runs above world y -1.5,
	/// casts from 0.292 units ahead of the centre, and returns true when it passed a hit to
	/// CheckCollision.
	/// </summary>
	private bool CheckRayCast(Ray2D ray) {
		bool isCollisionLogicDone = false;
		if(mTransform.position.y > -1.5f)
		{
			// The second argument is only a direction for Physics2D.Raycast, so scaling it by 0.02
			// does not shorten the ray; the distance filter below is what limits accepted hits.
			RaycastHit2D hit = Physics2D.Raycast(ray.origin + ray.direction * 0.292f, ray.direction*0.02f);
			if(hit.collider != null)
			{
				// The boss collector trigger and every Bonus_ collider are skipped, so
				// falling-ball scoring areas never stop a shot.
				if(hit.collider.name.Equals("Boss_Collect_TriggerBox") || hit.collider.name.IndexOf("Bonus_") > -1)
				{
				}
				else
				{
					// The hit counts only when its y lies within 0.001 of the probe point's y, so
					// hits further along the ray are ignored and only a collider at the probe
					// point's height is handled.
					float distBetweenRayAndPoint = Mathf.Abs(hit.point.y-(ray.origin + ray.direction * 0.292f).y);
					if (distBetweenRayAndPoint 
						< 0.001f) 
					{
						isCollisionLogicDone = true;
						CheckCollision(hit.collider);
					}
				}
			}
		}

		return isCollisionLogicDone;
	}

	/// <summary>
	/// Ends the current shot: clears the flight flags, drops the combo, starts honeychip rotation
	/// in that mode, runs the clear check, and brings up the next ball if regular plus Kathy balls
	/// remain.
	/// </summary>
	public void SetReadyState() {
		Debug.Log("SetReadyState bubble");

		isShoot = false;
		isTriggerChecking = false;

		// Any shot that ends here (off the top, spike, tornado) resets the combo chain.
		gamePlay_DestroyBubble.gamePlay_ComboManager.RemoveCombo();

		if(GamePlayDatas.GameMode == GamePlayDatas.GameMode_HoneyChip) {
			gamePlay_BubbleSetter.RotatingT3HoneyChipStart();
		}
		gamePlay_GameClearManager.Before_ClearCheck();
		gamePlay_GameClearManager.Check_GameClear();

		// Both ball pools count, so the launcher refills while either one is above zero.
		if(gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy > 0) {
			gamePlay_ShootManager.MoveToShootPoint();
		}
	}

	#region 수정
	/// <summary>
	/// Raycast-side handler. A normal ball stops on another ball or on a TopBlocker; a fireball
	/// never stops, and instead removes or affects each ball it passes according to its type.
	/// </summary>
	private void CheckCollision(Collider2D other) {
		if(CurrentBubbleType != Define_GamePlay.BubbleType.FireBall){
			if(isShoot && !isTriggerChecking) {
				// bubbles
				isTriggerChecking = true;
				// The other ball must have a different GameObject name, must not be falling, and
				// must have "Bubble" in its name before the landing is processed.
				if(other.GetComponent<Bubble>() != null) {
					if(!other.GetComponent<Collider2D>().gameObject.name.Equals(gameObject.name) && !other.GetComponent<Bubble>().isDroping) {
						if(other.GetComponent<Collider2D>().gameObject.name.IndexOf("Bubble") > -1) {
							CheckCollision_Process(other);
						}
					}
				} else if(other.name.IndexOf("TopBlocker") > -1) {
					CheckCollision_Process(other);
				}
				isTriggerChecking = false;
			}
		}else if(CurrentBubbleType == Define_GamePlay.BubbleType.FireBall  && isShoot && !isTriggerChecking) {
			if(other.GetComponent<Bubble>() != null) {
				Bubble _bubble = null;
				_bubble = other.GetComponent<Bubble>();
				// Fireballs leave D1, collect, T1, T3 and M1 balls in place; every other type is
				// removed from its cell and the board is checked for balls left floating.
				if(_bubble.CurrentBubbleType != Define_GamePlay.BubbleType.D1	&&
					_bubble.CurrentBubbleType != Define_GamePlay.BubbleType.Q1	&&
					_bubble.CurrentBubbleType != Define_GamePlay.BubbleType.Q2	&&
					_bubble.CurrentBubbleType != Define_GamePlay.BubbleType.Q3	&&
					_bubble.CurrentBubbleType != Define_GamePlay.BubbleType.Q4	&&
					_bubble.CurrentBubbleType != Define_GamePlay.BubbleType.T1	&&
					_bubble.CurrentBubbleType != Define_GamePlay.BubbleType.T3	&&
					_bubble.CurrentBubbleType != Define_GamePlay.BubbleType.M1
				) {
					gamePlay_DestroyBubble.ResetBubble(other.GetComponent<Bubble>().PosX, other.GetComponent<Bubble>().PosY);
					if(gamePlay_DestroyBubble.ChangeFloatingBubbles()) {
						
					}
				}else if(GamePlayDatas.GameMode == GamePlayDatas.GameMode_Collect && _bubble.CurrentBubbleType == Define_GamePlay.BubbleType.D1 || 
					(_bubble.CurrentBubbleType == Define_GamePlay.BubbleType.Q1	||
						_bubble.CurrentBubbleType == Define_GamePlay.BubbleType.Q2	||
						_bubble.CurrentBubbleType == Define_GamePlay.BubbleType.Q3	||
						_bubble.CurrentBubbleType == Define_GamePlay.BubbleType.Q4)
				) { // 조특 깨지지 않는 상태
					// The hit ball's collider is switched off for 0.2 seconds so the passing
					// fireball does not register it again on the next steps.
					if(PoolManager.Pools["PoolManager"].IsSpawned(_bubble.transform) && PoolManager.Pools["PoolManager"].IsSpawned(transform)) {
						StartCoroutine(_bubble.DelayCollectObj(_bubble));
					}


				} else if (_bubble.CurrentBubbleType == Define_GamePlay.BubbleType.M1) {
					// An M1 ball hit by a fireball is handed to the M1 handler while it is still
					// spawned.
					if(PoolManager.Pools["PoolManager"].IsSpawned(_bubble.transform)) {
						gamePlay_SameBubbleFinder.CkeckBombBubble(_bubble);
					}
				}

				// In honeychip mode a D1 hit leads to its chip, and the fireball (a wildcard in
				// CheckHoneyChipColor) breaks it whatever its colour.
				if(GamePlayDatas.GameMode == GamePlayDatas.GameMode_HoneyChip) {
					bool isHoneyChipBreak = false;
					if(_bubble.CurrentBubbleType == Define_GamePlay.BubbleType.D1) {
						// D1 tiles are expected to carry HoneyChip_Transform; the chip's own
						// Bubble supplies the colour and index.
						FindHoneyChipBubble = _bubble.HoneyChip_Transform.GetComponent<Bubble>();
						FindHoneyChipColor = FindHoneyChipBubble.CurrentHoneyChipColorType;
						Fireball_CheckHoenyChip = FindHoneyChipBubble;

						isHoneyChipBreak = CheckHoneyChipColor(FindHoneyChipColor, FindHoneyChipBubble);
						if(gamePlay_DestroyBubble.ChangeFloatingBubbles()) {
						}

						if(isHoneyChipBreak) {
							gamePlay_SameBubbleFinder.isHoneyChipBreak = true;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Turns the given ball's collider off for 0.2 seconds. Both steps check activeSelf because the
	/// ball may be despawned during the wait, and a despawned ball should not get its collider back
	/// here.
	/// </summary>
	public IEnumerator DelayCollectObj(Bubble _bubble) {
		if(_bubble.gameObject.activeSelf) {
			_bubble.mCircleCollider2D.enabled = false;
		}
		yield return new WaitForSeconds(0.2f);
		if(_bubble.gameObject.activeSelf) {
			_bubble.mCircleCollider2D.enabled = true;
		}
	}

	/// <summary>
	/// Trigger-side handler. While shooting it mirrors CheckCollision but without the TopBlocker
	/// case; otherwise it records side-wall contact and, for a falling ball, removes it at the
	/// emergency wall.
	/// </summary>
	void OnTriggerEnter2D(Collider2D other) {
		if(CurrentBubbleType != Define_GamePlay.BubbleType.FireBall){
			if(isShoot && !isTriggerChecking) {
				// bubbles
				isTriggerChecking = true;
				if(other.GetComponent<Bubble>() != null) {
					if(!other.GetComponent<Collider2D>().gameObject.name.Equals(gameObject.name) && !other.GetComponent<Bubble>().isDroping) {
						if(other.GetComponent<Collider2D>().gameObject.name.IndexOf("Bubble") > -1) {
							CheckCollision_Process(other);
						}
					}
				}
				isTriggerChecking = false;
			} else if(other.gameObject.name.IndexOf("Right_Wall") > -1 || other.gameObject.name.IndexOf("Left_Wall") > -1) {
				if(!GamePlayDatas.isCollisioning){
					isWall_Collision = true;
				}
			} else if(other.gameObject.name.IndexOf("Emergency_Wall") > -1 && isDroping) { // 비상 조치! 떨어지는 공의 경우 벽에 충돌했을 때 감지
				// Same teardown as a pot landing but with no score: physics off, trigger back on,
				// every attachment despawned, counters updated, ball returned to the pool.
				isDroping = false;
				Bubble_rigidbody2D.isKinematic = true;
				mCircleCollider2D.isTrigger = true;
				if(Spike_Bubble != null) {
					DespawnSpikeBubble();
				}
				if(Tornado_Bubble != null) {
					DespawnTornadoBubble();
				}
				if(Ice_Bubble != null) {
					DespawnIceBubble();
				}
				if(LadyBug_Transform != null) {
					DespawnLadybugBubble();
				}
				if(Mosquito_Transform != null) {
					DespawnMosquitoBubble();
				}
				if(Mite_Transform != null) {
					DespawnMiteBubble();
				}
				if(FireFly_Transform != null) {
					DespawnFireFlyBubble();
				}
				if(CurrentCrystal_Effect != null || NewCrystal_Effect != null) {
					DespawnCrystalBubble();
				}
				if(Smoke_Transform != null) {
					DespawnSmokeBubble();
				}

				// Last balls are tracked by the effect manager instead, so only ordinary falling
				// balls reduce DestroyBubble_Count and may finish the drop phase.
				if(!isLastBubble && !isLastDropBubble) {
					GamePlayDatas.DestroyBubble_Count--;
					CheckCurrentDestroyBallCount();
				} 
				// The overlay renderer is switched back on before pooling; SetBubbleImg decides
				// its final state on the next spawn.
				obstacle_Img.GetComponent<MeshRenderer>().enabled = true;
				bubble_Score = STANDARD_SCORE;
				gameObject.transform.parent = Bubbles_Transform;
				if(isLastBubble) {
					isLastBubble = false;
					gamePlay_EffectManager.SetLastBubbleCount();
				}
				if(isLastDropBubble) {
					isLastDropBubble = false;
					gamePlay_EffectManager.SetLastDropBubbleCount();
				}
				if(mCircleCollider2D != null) {
					// Puts back the board-size radius; Shoot shrinks it to 0.13 for flight.
					mCircleCollider2D.radius = 0.4f;
				}

				PoolManager.Pools["PoolManager"].Despawn(gameObject.transform);
			}
		}else if(CurrentBubbleType == Define_GamePlay.BubbleType.FireBall  && isShoot && !isTriggerChecking) {
			if(other.GetComponent<Bubble>() != null) {
				
				Bubble _bubble = null;
				_bubble = other.GetComponent<Bubble>();
				// The trigger path also lets FeatherBall balls survive a fireball, one type more
				// than the raycast path's list.
				if(_bubble.CurrentBubbleType != Define_GamePlay.BubbleType.D1	&&
					_bubble.CurrentBubbleType != Define_GamePlay.BubbleType.Q1	&&
					_bubble.CurrentBubbleType != Define_GamePlay.BubbleType.Q2	&&
					_bubble.CurrentBubbleType != Define_GamePlay.BubbleType.Q3	&&
					_bubble.CurrentBubbleType != Define_GamePlay.BubbleType.Q4	&&
					_bubble.CurrentBubbleType != Define_GamePlay.BubbleType.T1	&&
					_bubble.CurrentBubbleType != Define_GamePlay.BubbleType.T3	&&
					_bubble.CurrentBubbleType != Define_GamePlay.BubbleType.M1	&&
					_bubble.CurrentBubbleType != Define_GamePlay.BubbleType.FeatherBall
				) {
					gamePlay_DestroyBubble.ResetBubble(other.GetComponent<Bubble>().PosX, other.GetComponent<Bubble>().PosY);
					gamePlay_DestroyBubble.ChangeFloatingBubbles();

				}else if(GamePlayDatas.GameMode == GamePlayDatas.GameMode_Collect && _bubble.CurrentBubbleType == Define_GamePlay.BubbleType.D1 || 
					(_bubble.CurrentBubbleType == Define_GamePlay.BubbleType.Q1	||
						_bubble.CurrentBubbleType == Define_GamePlay.BubbleType.Q2	||
						_bubble.CurrentBubbleType == Define_GamePlay.BubbleType.Q3	||
						_bubble.CurrentBubbleType == Define_GamePlay.BubbleType.Q4)
				) { // 조특 깨지지 않는 상태

					if(PoolManager.Pools["PoolManager"].IsSpawned(_bubble.transform)) {
						StartCoroutine(_bubble.DelayCollectObj(_bubble));
					}

				} else if (_bubble.CurrentBubbleType == Define_GamePlay.BubbleType.M1) {
					if(PoolManager.Pools["PoolManager"].IsSpawned(_bubble.transform)) {
						gamePlay_SameBubbleFinder.CkeckBombBubble(_bubble);
					}
				}

				if(GamePlayDatas.GameMode == GamePlayDatas.GameMode_HoneyChip) {
					bool isHoneyChipBreak = false;
					if(_bubble.CurrentBubbleType == Define_GamePlay.BubbleType.D1) {
						FindHoneyChipBubble = _bubble.HoneyChip_Transform.GetComponent<Bubble>();
						FindHoneyChipColor = FindHoneyChipBubble.CurrentHoneyChipColorType;
						Fireball_CheckHoenyChip = FindHoneyChipBubble;
						isHoneyChipBreak = CheckHoneyChipColor(FindHoneyChipColor, FindHoneyChipBubble);
						gamePlay_DestroyBubble.ChangeFloatingBubbles();

						if(isHoneyChipBreak) {
							gamePlay_SameBubbleFinder.isHoneyChipBreak = true;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Finishes a fireball shot: removes its effect, moves it to the origin keeping z, adds a combo
	/// at that spot, applies plug counting if it sits in row 0, checks for floating balls, brings
	/// up the next ball and repositions the board top.
	/// </summary>
	public void FireBall_End() {
		gamePlay_EffectManager.FireBallBubble_Despawn();
		// Moved to the origin before AddCombo, so the combo receives the transform at that
		// position.
		transform.position = new Vector3(0f, 0f, transform.position.z);
		gamePlay_DestroyBubble.gamePlay_ComboManager.AddCombo(transform);
		// Only a row-0 position in plug mode counts a plug; the tile is read from the bubble
		// setter's Bubble_Tile and updated in GamePlayDatas.Bubble_Tile.
		if(GamePlayDatas.GameMode == GamePlayDatas.GameMode_Plug && PosY == 0) {
			if(gamePlay_BubbleSetter.Bubble_Tile[PosX, PosY].CurrentPlugType == Define_GamePlay.PlugType.P1 ||
				gamePlay_BubbleSetter.Bubble_Tile[PosX, PosY].CurrentPlugType == Define_GamePlay.PlugType.P2 ||
				gamePlay_BubbleSetter.Bubble_Tile[PosX, PosY].CurrentPlugType == Define_GamePlay.PlugType.P3 ||
				gamePlay_BubbleSetter.Bubble_Tile[PosX, PosY].CurrentPlugType == Define_GamePlay.PlugType.P4 ||
				gamePlay_BubbleSetter.Bubble_Tile[PosX, PosY].CurrentPlugType == Define_GamePlay.PlugType.P5
			) {
				gamePlay_GameClearManager.Collect_Count++;
				gamePlay_GameClearManager.BeforeCollect_Count++;
				gamePlay_GameClearManager.SetClearCount();


				if(CurrentBubbleType == Define_GamePlay.BubbleType.Green_Bubble) {
					GamePlayDatas.Bubble_Tile[PosX, PosY].CurrentPlugType = Define_GamePlay.PlugType.P1;
				} else if(CurrentBubbleType == Define_GamePlay.BubbleType.Purple_Bubble) {
					GamePlayDatas.Bubble_Tile[PosX, PosY].CurrentPlugType = Define_GamePlay.PlugType.P2;
				} else if(CurrentBubbleType == Define_GamePlay.BubbleType.Red_Bubble) {
					GamePlayDatas.Bubble_Tile[PosX, PosY].CurrentPlugType = Define_GamePlay.PlugType.P3;
				} else if(CurrentBubbleType == Define_GamePlay.BubbleType.Yellow_Bubble) {
					GamePlayDatas.Bubble_Tile[PosX, PosY].CurrentPlugType = Define_GamePlay.PlugType.P4;
				}
				if(StaticSet.IS_LOG_INGAME) {
					Debug.Log("gamePlay_GameClearManager.Collect_Count++ = " + gamePlay_GameClearManager.Collect_Count);
				}
			}
		} 
		// Runs for its side effects; the returned value is ignored.
		if(gamePlay_DestroyBubble.ChangeFloatingBubbles()) {
		}
		if(gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy > 0) {
			gamePlay_ShootManager.MoveToShootPoint();
		}

		gamePlay_BubbleSetter.SetBubblePositionTop();
	}

	/// <summary>
	/// When a falling ball leaves the boss collector, its collider becomes solid so it can bounce
	/// off the pot geometry and reach OnCollisionEnter2D.
	/// </summary>
	void OnTriggerExit2D(Collider2D other) {
		if(other.gameObject.GetComponent<Boss_Collect>() != null) {
			if(isDroping) {
				mCircleCollider2D.isTrigger = false;
			}
		}
	}

	/// <summary>
	/// Same rule as OnTriggerExit2D for the case where the collector is met as a solid contact.
	/// </summary>
	void OnCollisionExit2D(Collision2D other) {
		if(other.gameObject.GetComponent<Boss_Collect>() != null) {
			if(isDroping) {
				mCircleCollider2D.isTrigger = false;
			}
		}
	}

	/// <summary>
	/// Scoring for falling balls and the last ball. Holes 1 to 5, matched by name substring, each
	/// tear the ball down, award points and pool it; Bottom_Wall removes it without score; Bonus_
	/// colliders multiply bubble_Score and let it keep falling; anything else only plays a bump
	/// sound.
	/// </summary>
	void OnCollisionEnter2D(Collision2D other) {
		if(isDroping || isLastBubble) { // 비상 조치! 떨어지는 공과 마지막 공 감지
			// Tests use IndexOf, so a name such as "Hole_1" inside a longer name matches; the
			// chain order decides which branch wins.
			if(other.gameObject.name.IndexOf("Hole_1") > -1) {
				AudioPlay_Manager.InGame_Play_IntoPot();

				isDroping = false;
				Bubble_rigidbody2D.isKinematic = true;
				mCircleCollider2D.isTrigger = true;
				if(Spike_Bubble != null) {
					DespawnSpikeBubble();
				}
				if(Tornado_Bubble != null) {
					DespawnTornadoBubble();
				}
				if(Ice_Bubble != null) {
					DespawnIceBubble();
				}
				if(LadyBug_Transform != null) {
					DespawnLadybugBubble();
				}
				if(Mosquito_Transform != null) {
					DespawnMosquitoBubble();
				}
				if(Mite_Transform != null) {
					DespawnMiteBubble();
				}
				if(FireFly_Transform != null) {
					DespawnFireFlyBubble();
				}
				if(CurrentCrystal_Effect != null || NewCrystal_Effect != null) {
					DespawnCrystalBubble();
				}
				if(Smoke_Transform != null) {
					DespawnSmokeBubble();
				}

				// Hole 1 updates the endless-mode hole count after CheckCurrentDestroyBallCount;
				// holes 2 to 5 call it before.
				if(!isLastBubble && !isLastDropBubble) {
					GamePlayDatas.DestroyBubble_Count--;
					CheckCurrentDestroyBallCount();
					CheckEndlessBubbleCount(1);
				} 
				obstacle_Img.GetComponent<MeshRenderer>().enabled = true;
				// Plug, collect and honeychip balls get a flat hole value (750 here); ordinary
				// balls use bubble_Score plus combo and hole bonuses.
				if(CurrentPlugType != Define_GamePlay.PlugType.None || CurrentCollectType != Define_GamePlay.CollectType.None || CurrentHoneyChipType != Define_GamePlay.HoneyChipType.None) {
					gamePlay_ScoreManager.AddScore(750);
				} else {
					// Combos above 10 add 1000, those from 7 to 10 add 500. Example: base 100 with
					// combo 8 gives 600, plus the hole-1 bonus of 250 gives 850.
					if(gamePlay_DestroyBubble.gamePlay_ComboManager.GetCombo() > 10){
						bubble_Score += 1000;
					}else if(gamePlay_DestroyBubble.gamePlay_ComboManager.GetCombo() > 6){
						bubble_Score += 500;
					}
					// The award is capped at 3700: if score plus hole bonus would exceed it,
					// exactly 3700 is given. Example: 3500 + 250 = 3750, so 3700 is awarded.
					if(bubble_Score + 250 > 3700) {
						bubble_Score = 3700;
						gamePlay_ScoreManager.AddScore(bubble_Score);
					} else {
						gamePlay_ScoreManager.AddScore(bubble_Score + 250);
					}
				}

				// Reset so the pooled ball starts its next fall from the base value.
				bubble_Score = STANDARD_SCORE;

				// Reparented to the board container before Despawn, so it leaves the falling-ball
				// set.
				gameObject.transform.parent = Bubbles_Transform;

				// The hole number picks which pot's score effect is shown.
				gamePlay_EffectManager.Add_PotScoreEffect(1);
				gamePlay_EffectManager.Effect_BubbleInHole(other.transform);
				if(isLastBubble) {
					isLastBubble = false;
					gamePlay_EffectManager.SetLastBubbleCount();
				}
				if(isLastDropBubble) {
					isLastDropBubble = false;
					gamePlay_EffectManager.SetLastDropBubbleCount();
				}
				if(mCircleCollider2D != null) {
					mCircleCollider2D.radius = 0.4f;
				}

				PoolManager.Pools["PoolManager"].Despawn(gameObject.transform);
			} else if(other.gameObject.name.IndexOf("Hole_2") > -1) {
				AudioPlay_Manager.InGame_Play_IntoPot();

				isDroping = false;
				Bubble_rigidbody2D.isKinematic = true;
				mCircleCollider2D.isTrigger = true;
				if(Spike_Bubble != null) {
					DespawnSpikeBubble();
				}
				if(Tornado_Bubble != null) {
					DespawnTornadoBubble();
				}
				if(Ice_Bubble != null) {
					DespawnIceBubble();
				}
				if(LadyBug_Transform != null) {
					DespawnLadybugBubble();
				}
				if(Mosquito_Transform != null) {
					DespawnMosquitoBubble();
				}
				if(Mite_Transform != null) {
					DespawnMiteBubble();
				}
				if(FireFly_Transform != null) {
					DespawnFireFlyBubble();
				}
				if(CurrentCrystal_Effect != null || NewCrystal_Effect != null) {
					DespawnCrystalBubble();
				}
				if(Smoke_Transform != null) {
					DespawnSmokeBubble();
				}

				if(!isLastBubble && !isLastDropBubble) {
					GamePlayDatas.DestroyBubble_Count--;

					CheckEndlessBubbleCount(2); // 무한 모드 때문에 여기서 한번 더 체크 해줌
					CheckCurrentDestroyBallCount();
				} 

				obstacle_Img.GetComponent<MeshRenderer>().enabled = true;
				// Hole 2 pays 1000 flat for special balls, or bubble_Score + 500 for ordinary
				// ones, with the same 3700 cap.
				if(CurrentPlugType != Define_GamePlay.PlugType.None || CurrentCollectType != Define_GamePlay.CollectType.None || CurrentHoneyChipType != Define_GamePlay.HoneyChipType.None) {
					gamePlay_ScoreManager.AddScore(1000);
				} else {
					if(gamePlay_DestroyBubble.gamePlay_ComboManager.GetCombo() > 10){
						bubble_Score += 1000;
					}else if(gamePlay_DestroyBubble.gamePlay_ComboManager.GetCombo() > 6){
						bubble_Score += 500;
					}
					if(bubble_Score + 500 > 3700) {
						bubble_Score = 3700;
						gamePlay_ScoreManager.AddScore(bubble_Score);
					} else {
						gamePlay_ScoreManager.AddScore(bubble_Score + 500);
					}
				}

				bubble_Score = STANDARD_SCORE;

				gameObject.transform.parent = Bubbles_Transform;


				gamePlay_EffectManager.Add_PotScoreEffect(2);
				gamePlay_EffectManager.Effect_BubbleInHole(other.transform);
				if(isLastBubble) {
					isLastBubble = false;
					gamePlay_EffectManager.SetLastBubbleCount();
				}
				if(isLastDropBubble) {
					isLastDropBubble = false;
					gamePlay_EffectManager.SetLastDropBubbleCount();
				}
				if(mCircleCollider2D != null) {
					mCircleCollider2D.radius = 0.4f;
				}

				PoolManager.Pools["PoolManager"].Despawn(gameObject.transform);
			} else if(other.gameObject.name.IndexOf("Hole_3") > -1) {
				AudioPlay_Manager.InGame_Play_IntoPot();

				isDroping = false;
				Bubble_rigidbody2D.isKinematic = true;
				mCircleCollider2D.isTrigger = true;
				if(Spike_Bubble != null) {
					DespawnSpikeBubble();
				}
				if(Tornado_Bubble != null) {
					DespawnTornadoBubble();
				}
				if(Ice_Bubble != null) {
					DespawnIceBubble();
				}
				if(LadyBug_Transform != null) {
					DespawnLadybugBubble();
				}
				if(Mosquito_Transform != null) {
					DespawnMosquitoBubble();
				}
				if(Mite_Transform != null) {
					DespawnMiteBubble();
				}
				if(FireFly_Transform != null) {
					DespawnFireFlyBubble();
				}
				if(CurrentCrystal_Effect != null || NewCrystal_Effect != null) {
					DespawnCrystalBubble();
				}
				if(Smoke_Transform != null) {
					DespawnSmokeBubble();
				}

				if(!isLastBubble && !isLastDropBubble) {
					GamePlayDatas.DestroyBubble_Count--;

					CheckEndlessBubbleCount(3); // 무한 모드 때문에 여기서 한번 더 체크 해줌
					CheckCurrentDestroyBallCount();
				} 

				obstacle_Img.GetComponent<MeshRenderer>().enabled = true;
				// Hole 3 pays the most: 1500 flat for special balls, or bubble_Score + 1000 for
				// ordinary ones; with base 100 and no combo that is 1100.
				if(CurrentPlugType != Define_GamePlay.PlugType.None || CurrentCollectType != Define_GamePlay.CollectType.None || CurrentHoneyChipType != Define_GamePlay.HoneyChipType.None) {
					gamePlay_ScoreManager.AddScore(1500);
				} else {
					if(gamePlay_DestroyBubble.gamePlay_ComboManager.GetCombo() > 10){
						bubble_Score += 1000;
					}else if(gamePlay_DestroyBubble.gamePlay_ComboManager.GetCombo() > 6){
						bubble_Score += 500;
					}
					if(bubble_Score + 1000 > 3700) {
						bubble_Score = 3700;
						gamePlay_ScoreManager.AddScore(bubble_Score);
					} else {
						gamePlay_ScoreManager.AddScore(bubble_Score + 1000);
					}
				}

				bubble_Score = STANDARD_SCORE;

				gameObject.transform.parent = Bubbles_Transform;

				gamePlay_EffectManager.Add_PotScoreEffect(3);
				gamePlay_EffectManager.Effect_BubbleInHole(other.transform);
				if(isLastBubble) {
					isLastBubble = false;
					gamePlay_EffectManager.SetLastBubbleCount();
				}
				if(isLastDropBubble) {
					isLastDropBubble = false;
					gamePlay_EffectManager.SetLastDropBubbleCount();
				}
				if(mCircleCollider2D != null) {
					mCircleCollider2D.radius = 0.4f;
				}

				PoolManager.Pools["PoolManager"].Despawn(gameObject.transform);
			} else if(other.gameObject.name.IndexOf("Hole_4") > -1) {
				AudioPlay_Manager.InGame_Play_IntoPot();

				isDroping = false;
				Bubble_rigidbody2D.isKinematic = true;
				mCircleCollider2D.isTrigger = true;
				if(Spike_Bubble != null) {
					DespawnSpikeBubble();
				}
				if(Tornado_Bubble != null) {
					DespawnTornadoBubble();
				}
				if(Ice_Bubble != null) {
					DespawnIceBubble();
				}
				if(LadyBug_Transform != null) {
					DespawnLadybugBubble();
				}
				if(Mosquito_Transform != null) {
					DespawnMosquitoBubble();
				}
				if(Mite_Transform != null) {
					DespawnMiteBubble();
				}
				if(FireFly_Transform != null) {
					DespawnFireFlyBubble();
				}
				if(CurrentCrystal_Effect != null || NewCrystal_Effect != null) {
					DespawnCrystalBubble();
				}
				if(Smoke_Transform != null) {
					DespawnSmokeBubble();
				}

				if(!isLastBubble && !isLastDropBubble) {
					GamePlayDatas.DestroyBubble_Count--;

					CheckEndlessBubbleCount(4); // 무한 모드 때문에 여기서 한번 더 체크 해줌
					CheckCurrentDestroyBallCount();
				} 
				obstacle_Img.GetComponent<MeshRenderer>().enabled = true;
				// Hole 4 matches hole 2: 1000 flat, or bubble_Score + 500.
				if(CurrentPlugType != Define_GamePlay.PlugType.None || CurrentCollectType != Define_GamePlay.CollectType.None || CurrentHoneyChipType != Define_GamePlay.HoneyChipType.None) {
					gamePlay_ScoreManager.AddScore(1000);
				} else {
					if(gamePlay_DestroyBubble.gamePlay_ComboManager.GetCombo() > 10){
						bubble_Score += 1000;
					}else if(gamePlay_DestroyBubble.gamePlay_ComboManager.GetCombo() > 6){
						bubble_Score += 500;
					}
					if(bubble_Score + 500 > 3700) {
						bubble_Score = 3700;
						gamePlay_ScoreManager.AddScore(bubble_Score);
					} else {
						gamePlay_ScoreManager.AddScore(bubble_Score + 500);
					}
				}
				bubble_Score = STANDARD_SCORE;

				gameObject.transform.parent = Bubbles_Transform;

				gamePlay_EffectManager.Add_PotScoreEffect(4);
				gamePlay_EffectManager.Effect_BubbleInHole(other.transform);
				if(isLastBubble) {
					isLastBubble = false;
					gamePlay_EffectManager.SetLastBubbleCount();
				}
				if(isLastDropBubble) {
					isLastDropBubble = false;
					gamePlay_EffectManager.SetLastDropBubbleCount();
				}
				if(mCircleCollider2D != null) {
					mCircleCollider2D.radius = 0.4f;
				}

				PoolManager.Pools["PoolManager"].Despawn(gameObject.transform);
			} else if(other.gameObject.name.IndexOf("Hole_5") > -1) {
				AudioPlay_Manager.InGame_Play_IntoPot();

				isDroping = false;
				Bubble_rigidbody2D.isKinematic = true;
				mCircleCollider2D.isTrigger = true;
				if(Spike_Bubble != null) {
					DespawnSpikeBubble();
				}
				if(Tornado_Bubble != null) {
					DespawnTornadoBubble();
				}
				if(Ice_Bubble != null) {
					DespawnIceBubble();
				}
				if(LadyBug_Transform != null) {
					DespawnLadybugBubble();
				}
				if(Mosquito_Transform != null) {
					DespawnMosquitoBubble();
				}
				if(Mite_Transform != null) {
					DespawnMiteBubble();
				}
				if(FireFly_Transform != null) {
					DespawnFireFlyBubble();
				}
				if(CurrentCrystal_Effect != null || NewCrystal_Effect != null) {
					DespawnCrystalBubble();
				}
				if(Smoke_Transform != null) {
					DespawnSmokeBubble();
				}

				if(!isLastBubble && !isLastDropBubble) {
					GamePlayDatas.DestroyBubble_Count--;
					CheckEndlessBubbleCount(5); // 무한 모드 때문에 여기서 한번 더 체크 해줌
					CheckCurrentDestroyBallCount();
				} 

				obstacle_Img.GetComponent<MeshRenderer>().enabled = true;
				// Hole 5 matches hole 1: 750 flat, or bubble_Score + 250.
				if(CurrentPlugType != Define_GamePlay.PlugType.None || CurrentCollectType != Define_GamePlay.CollectType.None || CurrentHoneyChipType != Define_GamePlay.HoneyChipType.None) {
					gamePlay_ScoreManager.AddScore(750);
				} else {
					if(gamePlay_DestroyBubble.gamePlay_ComboManager.GetCombo() > 10){
						bubble_Score += 1000;
					}else if(gamePlay_DestroyBubble.gamePlay_ComboManager.GetCombo() > 6){
						bubble_Score += 500;
					}
					if(bubble_Score + 250 > 3700) {
						bubble_Score = 3700;
						gamePlay_ScoreManager.AddScore(bubble_Score);
					} else {
						gamePlay_ScoreManager.AddScore(bubble_Score + 250);
					}
				}
				bubble_Score = STANDARD_SCORE;

				gameObject.transform.parent = Bubbles_Transform;

				gamePlay_EffectManager.Add_PotScoreEffect(5);
				gamePlay_EffectManager.Effect_BubbleInHole(other.transform);
				if(isLastBubble) {
					isLastBubble = false;
					gamePlay_EffectManager.SetLastBubbleCount();
				}
				if(isLastDropBubble) {
					isLastDropBubble = false;
					gamePlay_EffectManager.SetLastDropBubbleCount();
				}

				if(mCircleCollider2D != null) {
					mCircleCollider2D.radius = 0.4f;
				}
				PoolManager.Pools["PoolManager"].Despawn(gameObject.transform);
			} else if(other.gameObject.name.IndexOf("Bottom_Wall") > -1) { 
				isDroping = false;
				Bubble_rigidbody2D.isKinematic = true;
				mCircleCollider2D.isTrigger = true;
				if(Spike_Bubble != null) {
					DespawnSpikeBubble();
				}
				if(Tornado_Bubble != null) {
					DespawnTornadoBubble();
				}
				if(Ice_Bubble != null) {
					DespawnIceBubble();
				}
				if(LadyBug_Transform != null) {
					DespawnLadybugBubble();
				}
				if(Mosquito_Transform != null) {
					DespawnMosquitoBubble();
				}
				if(Mite_Transform != null) {
					DespawnMiteBubble();
				}
				if(FireFly_Transform != null) {
					DespawnFireFlyBubble();
				}
				if(CurrentCrystal_Effect != null || NewCrystal_Effect != null) {
					DespawnCrystalBubble();
				}
				if(Smoke_Transform != null) {
					DespawnSmokeBubble();
				}

				if(!isLastBubble && !isLastDropBubble) {
					GamePlayDatas.DestroyBubble_Count--;
					// In endless mode a ball lost to the bottom wall counts toward
					// BeforeCollect_Count, the same counter a non-target hole raises in
					// CheckEndlessBubbleCount.
					if(GamePlayDatas.GameMode == GamePlayDatas.GameMode_Endless) {
						gamePlay_GameClearManager.BeforeCollect_Count++;
					}
					CheckCurrentDestroyBallCount();
				} 
				obstacle_Img.GetComponent<MeshRenderer>().enabled = true;

				bubble_Score = STANDARD_SCORE;

				gameObject.transform.parent = Bubbles_Transform;
				if(isLastBubble) {
					isLastBubble = false;
					gamePlay_EffectManager.SetLastBubbleCount();
				}
				if(isLastDropBubble) {
					isLastDropBubble = false;
					gamePlay_EffectManager.SetLastDropBubbleCount();
				}
				if(mCircleCollider2D != null) {
					mCircleCollider2D.radius = 0.4f;
				}

				PoolManager.Pools["PoolManager"].Despawn(gameObject.transform);
			} else if(other.gameObject.name.IndexOf("Bonus_1") > -1 || other.gameObject.name.IndexOf("Bonus_5") > -1 || other.gameObject.name.IndexOf("Bonus_2") > -1 || other.gameObject.name.IndexOf("Bonus_4") > -1) {
				if(other.gameObject.name.IndexOf("Bonus_1") > -1 || other.gameObject.name.IndexOf("Bonus_5") > -1) {
					// Multipliers stack over several triggers; the 3700 cap applies only when the
					// ball lands in a hole.
					bubble_Score *= 2;

					Transform tempEffct = PoolManager.Pools["PoolManager"].Spawn("Eff_Combo");
					tempEffct.position = new Vector3(other.transform.position.x, other.transform.position.y, other.transform.position.z - 10f);
					gamePlay_EffectManager.Despawn_BonusEffect(tempEffct);
					if(other.gameObject.name.IndexOf("Bonus_1") > -1) {
						gamePlay_EffectManager.Bonus_ComboEffect(1);
						AudioPlay_Manager.InGame_Play_Acorn_1();
					} else if(other.gameObject.name.IndexOf("Bonus_5") > -1) {
						gamePlay_EffectManager.Bonus_ComboEffect(5);
						AudioPlay_Manager.InGame_Play_Acorn_2();
					}
				} else if(other.gameObject.name.IndexOf("Bonus_2") > -1 || other.gameObject.name.IndexOf("Bonus_4") > -1) {
					// Each trigger also spawns an Eff_Combo at the trigger 10 units toward the
					// camera and plays its own combo effect and sound.
					bubble_Score *= 3;

					Transform tempEffct = PoolManager.Pools["PoolManager"].Spawn("Eff_Combo");
					tempEffct.position = new Vector3(other.transform.position.x, other.transform.position.y, other.transform.position.z - 10f);
					gamePlay_EffectManager.Despawn_BonusEffect(tempEffct);
					if(other.gameObject.name.IndexOf("Bonus_2") > -1) {
						gamePlay_EffectManager.Bonus_ComboEffect(2);
						AudioPlay_Manager.InGame_Play_Acorn_3();
					} else if(other.gameObject.name.IndexOf("Bonus_4") > -1) {
						gamePlay_EffectManager.Bonus_ComboEffect(4);
						AudioPlay_Manager.InGame_Play_Acorn_4();
					}
				} 
			} else if(other.gameObject.name.IndexOf("Emergency_Wall") > -1) { // 비상 조치! 떨어지는 공의 경우 벽에 충돌했을 때 감지
				// Solid-contact version of the emergency-wall teardown in OnTriggerEnter2D,
				// applied only while the ball is falling.
				if(isDroping) {
					isDroping = false;
					Bubble_rigidbody2D.isKinematic = true;
					mCircleCollider2D.isTrigger = true;
					if(Spike_Bubble != null) {
						DespawnSpikeBubble();
					}
					if(Tornado_Bubble != null) {
						DespawnTornadoBubble();
					}
					if(Ice_Bubble != null) {
						DespawnIceBubble();
					}
					if(LadyBug_Transform != null) {
						DespawnLadybugBubble();
					}
					if(Mosquito_Transform != null) {
						DespawnMosquitoBubble();
					}
					if(Mite_Transform != null) {
						DespawnMiteBubble();
					}
					if(FireFly_Transform != null) {
						DespawnFireFlyBubble();
					}
					if(CurrentCrystal_Effect != null || NewCrystal_Effect != null) {
						DespawnCrystalBubble();
					}
					if(Smoke_Transform != null) {
						DespawnSmokeBubble();
					}

					if(!isLastBubble && !isLastDropBubble) {
						GamePlayDatas.DestroyBubble_Count--;
						CheckCurrentDestroyBallCount();
					} 
					obstacle_Img.GetComponent<MeshRenderer>().enabled = true;
					bubble_Score = STANDARD_SCORE;
					gameObject.transform.parent = Bubbles_Transform;
					if(isLastBubble) {
						isLastBubble = false;
						gamePlay_EffectManager.SetLastBubbleCount();
					}
					if(isLastDropBubble) {
						isLastDropBubble = false;
						gamePlay_EffectManager.SetLastDropBubbleCount();
					}
					if(mCircleCollider2D != null) {
						mCircleCollider2D.radius = 0.4f;
					}

					PoolManager.Pools["PoolManager"].Despawn(gameObject.transform);
				}
			}else{
				// Any other contact while falling or as the last ball only plays the bump sound.
				AudioPlay_Manager.InGame_Play_Bubble_Collision();
			}
		}
	}
	#endregion

	/// <summary>
	/// Endless mode only. With no Collect_Hole list every hole counts as a target; otherwise the
	/// hole number is compared with each entry. A hit lowers Collect_Count, a miss raises
	/// BeforeCollect_Count and may trigger the clear check when no balls remain.
	/// </summary>
	public void CheckEndlessBubbleCount(int hole_Number) { // 무한모드 홀 카운트 체크
		if(GamePlayDatas.GameMode != GamePlayDatas.GameMode_Endless) {
			return;
		}

		// A null list means every hole is a target, so each landing lowers the remaining goal by
		// one.
		if(gamePlay_GameClearManager.Collect_Hole == null) {
			gamePlay_GameClearManager.Collect_Count -= 1;
			gamePlay_GameClearManager.SetClearCount();
		} else {
			bool isCollect = false;

			// Each matching entry lowers Collect_Count once, so the count drops by the number of
			// entries equal to hole_Number.
			for(int i = 0; i < gamePlay_GameClearManager.Collect_Hole.Length; i++) {
				// int.Parse throws on an entry that is not a plain integer, so Collect_Hole must
				// hold numeric strings such as "3".
				if(int.Parse(gamePlay_GameClearManager.Collect_Hole[i]) == hole_Number) {
					isCollect = true;
					gamePlay_GameClearManager.Collect_Count -= 1;
					gamePlay_GameClearManager.SetClearCount();
				}
			}

			// A miss counts toward BeforeCollect_Count; the game-clear test runs only when both
			// ball pools are empty and nothing is still floating.
			if(!isCollect) {
				gamePlay_GameClearManager.BeforeCollect_Count++;
				if(gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy == 0) {
					gamePlay_GameClearManager.Before_ClearCheck();
					if(gamePlay_GameClearManager.FloatingCollect_Count <= 0) {
						gamePlay_GameClearManager.Check_GameClear();
					}
				}
			}
		}
	}

	/// <summary>
	/// Called each time a falling ball is removed. Once DestroyBubble_Count reaches zero the drop
	/// phase is over and the clear state is recomputed; before that only the counter display and a
	/// pre-check are refreshed.
	/// </summary>
	public void CheckCurrentDestroyBallCount() {

		// The check is <= 0, not == 0, so a count that goes below zero still ends the phase.
		if(GamePlayDatas.DestroyBubble_Count <= 0) {
			if(GamePlayDatas.GameMode == GamePlayDatas.GameMode_Endless) {
				// Endless mode aligns BeforeCollect_Count with Collect_Count at the end of each
				// drop phase, so the next phase starts from matching values.
				gamePlay_GameClearManager.BeforeCollect_Count = gamePlay_GameClearManager.Collect_Count;
			}
			gamePlay_GameClearManager.Before_ClearCheck();
			gamePlay_GameClearManager.SetClearCount();
			if(gamePlay_GameClearManager.FloatingCollect_Count <= 0) {
				gamePlay_GameClearManager.Check_GameClear();
			}
			if(StaticSet.IS_LOG_INGAME){
				Debug.Log("GamePlayDatas.DestroyBubble_Count = " + GamePlayDatas.DestroyBubble_Count);
				Debug.Log("gamePlay_GameClearManager.BeforeCollect_Count = " + gamePlay_GameClearManager.BeforeCollect_Count);
				Debug.Log("gamePlay_GameClearManager.Collect_Count = " + gamePlay_GameClearManager.Collect_Count);
			}
		} else {
			if(StaticSet.IS_LOG_INGAME){
				Debug.Log("GamePlayDatas.DestroyBubble_Count = " + GamePlayDatas.DestroyBubble_Count);
				Debug.Log("gamePlay_GameClearManager.BeforeCollect_Count = " + gamePlay_GameClearManager.BeforeCollect_Count);
				Debug.Log("gamePlay_GameClearManager.Collect_Count = " + gamePlay_GameClearManager.Collect_Count);
			}
			// Endless mode runs the pre-check mid-phase only once the goal is met; other modes run
			// it on every removal.
			gamePlay_GameClearManager.SetClearCount();
			if(GamePlayDatas.GameMode == GamePlayDatas.GameMode_Endless) { // 무한 모드
				if(gamePlay_GameClearManager.Collect_Count <= 0) {
					gamePlay_GameClearManager.Before_ClearCheck();
				}
			} else {
				gamePlay_GameClearManager.Before_ClearCheck();
			}
		}
	}

	/// <summary>
	/// Snaps the ball to the nearest empty cell and registers it like a landing. It is then removed
	/// again if it lies 6 or more rows from the last honeychip entry or touched a side wall, so
	/// HoneyChip_Obj_List must not be empty when this runs.
	/// </summary>
	public void SetPositionHoneyChip() {
		// Returns (-1, -1) when no empty cell exists; the grid write below needs a real cell.
		int[] returnP = CheckCloseRange(mTransform.localPosition);

		mTransform.localPosition = GameUtils.GetPosXY(returnP[0], returnP[1]);

		GamePlayDatas.Bubble_Tile[returnP[0], returnP[1]] = this;
		GamePlayDatas.Bubble_Tile[returnP[0], returnP[1]].PosX = returnP[0];
		GamePlayDatas.Bubble_Tile[returnP[0], returnP[1]].PosY = returnP[1];

		PosX = returnP[0];
		PosY = returnP[1];
		// Example: with the last honeychip at row 10, landing rows 16 and above or 4 and below are
		// removed.
		if(PosY >= gamePlay_BubbleSetter.HoneyChip_Obj_List[gamePlay_BubbleSetter.HoneyChip_Obj_List.Count - 1].PosY + 6 || // 자석 공이 라인 밖으로 튕김
			PosY <= gamePlay_BubbleSetter.HoneyChip_Obj_List[gamePlay_BubbleSetter.HoneyChip_Obj_List.Count - 1].PosY - 6) {
			gamePlay_DestroyBubble.ResetBubble(PosX, PosY);
		} 

		// isWall_Collision comes from OnTriggerEnter2D; a ball that touched a side wall is not
		// kept in honeychip mode.
		if(isWall_Collision) {
			gamePlay_DestroyBubble.ResetBubble(PosX, PosY);
		}
	}

	/// <summary>
	/// Main landing resolution. The ball stops, snaps to the grid and registers, nudges its
	/// neighbours, then resolves by priority: an adjacent M1, then stones, then spikes, then
	/// tornado, otherwise it just sticks. Insect obstacle checks run for each outcome, and the
	/// honeychip break flag is cleared at the end.
	/// </summary>
	public void CheckCollision_Process(Collider2D other) {
		// Cleared first so ShootLogic stops moving the ball on later steps while the rest of this
		// method runs.
		isShoot = false;
		mTransform.parent = Bubbles_Transform;

		// Landing a shot while the dung beetle is active redraws the ready ball and releases the
		// dung state.
		if(gamePlay_DestroyBubble.isDungBeetle) { // 똥 발사하면 똥 상황 해제
			gamePlay_ShootManager.mReadyBubble.SetBubbleImg();
			gamePlay_DestroyBubble.Obstacle_DungBeetleObj.DungBeetle_DungOut();
		}

		// The snap uses the ball's position in the board container, which is why it is reparented
		// on the line above.
		int[] returnP = CheckCloseRange(mTransform.localPosition);
		mTransform.localPosition = GameUtils.GetPosXY(returnP[0], returnP[1]);
		// The ball is written into the grid before any finder runs, so matching and neighbour
		// checks see it at its new cell.
		GamePlayDatas.Bubble_Tile[returnP[0], returnP[1]] = this;
		GamePlayDatas.Bubble_Tile[returnP[0], returnP[1]].PosX = returnP[0];
		GamePlayDatas.Bubble_Tile[returnP[0], returnP[1]].PosY = returnP[1];

		PosX = returnP[0];
		PosY = returnP[1];

		if(GamePlayDatas.GameMode != GamePlayDatas.GameMode_HoneyChip) { // 쿠키가루 모드가 아닐 때는 얼음도 체크 필요
			isBreakingIce = true;
		}

		// Puts back the board-size radius after the reduced flight radius.
		if(mCircleCollider2D != null) {
			mCircleCollider2D.radius = 0.4f;
		}

		// Runs after PosX and PosY are set, because the wobble is centred on the landing cell.
		ShowCollisionAction();


		bool isBreak = false;
		bool isHoneyChipBreak = false;

		if(GamePlayDatas.GameMode == GamePlayDatas.GameMode_HoneyChip) {
			// The arguments are the fields' values from before the search and serve only for
			// logging; CheckD1Arround refreshes the fields through CheckD1Bubble, and the next
			// line passes those new values on.
			if(CheckD1Arround(FindHoneyChipColor, FindHoneyChipBubble)) { // 주변에 허니칩 블록이 있는지 체크
				isHoneyChipBreak = CheckHoneyChipColor(FindHoneyChipColor, FindHoneyChipBubble); // 주변에 허니칩의 색이 맞는지 체크
				if(isHoneyChipBreak) {
					gamePlay_SameBubbleFinder.isHoneyChipBreak = true;
				}
			}
		}

		// Ordinary balls use same-colour matching, M1 and FeatherBall use their own finders, and
		// RainBowBall uses the rainbow finder; next to a spider, all but the rainbow ball turn
		// into Spider_Arround instead of matching.
		if(CurrentBubbleType != Define_GamePlay.BubbleType.RainBowBall && 
			CurrentBubbleType != Define_GamePlay.BubbleType.M1 && 
			CurrentBubbleType != Define_GamePlay.BubbleType.FeatherBall &&
			CurrentBubbleType != Define_GamePlay.BubbleType.FireBall) {
			// A landing next to a spider never breaks anything itself: the ball is converted after
			// a delay and isBreak stays false.
			if(CheckSpiderArround()) {
				SetSpiderArroundBubble();
			} else {
				isBreak = gamePlay_SameBubbleFinder.CheckSameBubble(this);
			}
		} else if(CurrentBubbleType == Define_GamePlay.BubbleType.M1) {
			if(CheckSpiderArround()) {
				SetSpiderArroundBubble();
			} else {
				isBreak = gamePlay_SameBubbleFinder.CkeckBombBubble(this);
			}
			gamePlay_EffectManager.LongGuideLine_Effect_DeSpawn();
		} else if(CurrentBubbleType == Define_GamePlay.BubbleType.FeatherBall) {
			if(CheckSpiderArround()) {
				SetSpiderArroundBubble();
			} else {
				isBreak = gamePlay_SameBubbleFinder.CkeckFeatherBubble(this);
			}
			gamePlay_EffectManager.FeatherBall_Effect_Spawn();
			gamePlay_EffectManager.LongGuideLine_Effect_DeSpawn();
		} else {
			// Reached only by RainBowBall here, since FireBall does not land through this path in
			// the shown code.
			isBreak = gamePlay_SameBubbleFinder.TestCheckRainbowBubble(this);
		}

		// Every landing clears smoke from adjacent balls, whatever the outcome.
		ReturnSmokeArround(); // 연기 사라짐

		// An adjacent M1 forces a break even if nothing matched; the second call returns the same
		// first-found neighbour in the same fixed order.
		if(CheckM1Arround() != null) {
			isBreak = true;
			gamePlay_SameBubbleFinder.CkeckBombBubble(CheckM1Arround());

			if(gamePlay_DestroyBubble.isAnt) { // 개미 체크
				gamePlay_DestroyBubble.Check_Ant_Obstacle();
			}

			if(gamePlay_DestroyBubble.isFlybug) { // 구더기 체크
				gamePlay_DestroyBubble.Check_Flybug_Obstacle();
			}

			if(gamePlay_DestroyBubble.isCicada) { // 매미 체크
				gamePlay_DestroyBubble.Check_Cicada_Obstacle();
			}

			if(gamePlay_DestroyBubble.isDungBeetle) { // 소똥구리 체크
				gamePlay_DestroyBubble.Check_DungBeetle_Obstacle();
			}
		}
		else if(!isBreak && CheckBrokenStoneArround(sameBubbleList)) { // 돌덩이 체크
			if(StaticSet.IS_LOG_INGAME){
				Debug.Log("Bubble Count!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! = " + sameBubbleList.Count);
			}
			// The list holds every adjacent stone plus this ball, so the pending-destroy count
			// rises by that many before DestroyBubble starts.
			GamePlayDatas.DestroyBubble_Count += sameBubbleList.Count;
			// GetComponent<Bubble>() here is this same component.
			gamePlay_DestroyBubble.DestroyBubble(GetComponent<Bubble>(), sameBubbleList);
			if(GamePlayDatas.GameMode == GamePlayDatas.GameMode_HoneyChip && gamePlay_SameBubbleFinder.isHoneyChipBreak) {
				if(gamePlay_DestroyBubble.ChangeFloatingBubbles()) {
					gamePlay_BubbleSetter.SetBubblePositionTop();

				} else {
					gamePlay_ShootManager.MoveToShootPoint();
				}
			}
		} else if(!isBreak && CheckSpikeArround() && !isHoneyChipBreak) { // 가시 체크
			// A spike neighbour destroys the landed ball itself: it is cleared from its cell and
			// the shot ends without breaking the spike.
			isSpiking = true;
			sameBubbleList.Clear();
			if(StaticSet.IS_LOG_INGAME){
				Debug.Log("Bubble Count!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! = " + sameBubbleList.Count);
			}
			AudioPlay_Manager.Spike_Destroy();
			// Removes only this ball; the spike stays on the board.
			gamePlay_DestroyBubble.ResetBubble(GetComponent<Bubble>().PosX, GetComponent<Bubble>().PosY);
			SetReadyState();
			gamePlay_BubbleSetter.CheckBossModeChange();

			gamePlay_DestroyBubble.CheckObstacleCount();
			if(GamePlayDatas.GameMode == GamePlayDatas.GameMode_HoneyChip && gamePlay_SameBubbleFinder.isHoneyChipBreak) {
				if(gamePlay_DestroyBubble.ChangeFloatingBubbles()) {
					gamePlay_BubbleSetter.SetBubblePositionTop();

				} else {
					gamePlay_ShootManager.MoveToShootPoint();
				}
			}
			if(gamePlay_DestroyBubble.isAnt) { // 개미 체크
				gamePlay_DestroyBubble.Check_Ant_Obstacle();
			}

			if(gamePlay_DestroyBubble.isFlybug) { // 구더기 체크
				gamePlay_DestroyBubble.Check_Flybug_Obstacle();
			}

			if(gamePlay_DestroyBubble.isCicada) { // 매미 체크
				gamePlay_DestroyBubble.Check_Cicada_Obstacle();
			}

			if(gamePlay_DestroyBubble.isDungBeetle) { // 소똥구리 체크
				gamePlay_DestroyBubble.Check_DungBeetle_Obstacle();
			}
		} else if(!isBreak && CheckTornadoArround() && !isHoneyChipBreak) { // 토네이도 체크
			// A tornado neighbour pulls the landed ball in: the state switches to TORNADO and
			// MoveToTornado animates it toward FindTornadoBubble, unless a honeychip break takes
			// over the follow-up.
			isTornading = true;
			sameBubbleList.Clear();
			if(StaticSet.IS_LOG_INGAME){
				Debug.Log("Bubble Count!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! = " + sameBubbleList.Count);
			}
			AudioPlay_Manager.Tornado_Destroy();
			if(GamePlayDatas.GameMode == GamePlayDatas.GameMode_HoneyChip && gamePlay_SameBubbleFinder.isHoneyChipBreak) {
				if(gamePlay_DestroyBubble.ChangeFloatingBubbles()) {
					gamePlay_BubbleSetter.SetBubblePositionTop();

				} else {
					gamePlay_ShootManager.MoveToShootPoint();
				}
			} else {
				// The state is set before MoveToTornado, so the game does not return to READY
				// while the pull runs.
				GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_TORNADO;

				gamePlay_DestroyBubble.MoveToTornado(GetComponent<Bubble>(), FindTornadoBubble);
			}
			if(gamePlay_DestroyBubble.isAnt) { // 개미 체크
				gamePlay_DestroyBubble.Check_Ant_Obstacle();
			}

			if(gamePlay_DestroyBubble.isFlybug) { // 구더기 체크
				gamePlay_DestroyBubble.Check_Flybug_Obstacle();
			}

			if(gamePlay_DestroyBubble.isCicada) { // 매미 체크
				gamePlay_DestroyBubble.Check_Cicada_Obstacle();
			}

			if(gamePlay_DestroyBubble.isDungBeetle) { // 소똥구리 체크
				gamePlay_DestroyBubble.Check_DungBeetle_Obstacle();
			}
		} else if(!isBreak && !CheckBrokenStoneArround(sameBubbleList)) {
			// In honeychip mode a ball too far from the last honeychip is removed only when that
			// entry is T3; a matched honeychip also removes the ball and may end the level when
			// nothing is floating.
			if(GamePlayDatas.GameMode == GamePlayDatas.GameMode_HoneyChip) { // 조특 버블이 화면 밖으로 벗어날 때 판별해주기 위한 처리
				if(gamePlay_BubbleSetter.HoneyChip_Obj_List.Count > 0) {
					if(PosY >= gamePlay_BubbleSetter.HoneyChip_Obj_List[gamePlay_BubbleSetter.HoneyChip_Obj_List.Count - 1].PosY + 6 || // 자석 공이 라인 밖으로 튕김
						PosY <= gamePlay_BubbleSetter.HoneyChip_Obj_List[gamePlay_BubbleSetter.HoneyChip_Obj_List.Count - 1].PosY - 6) {
						if(gamePlay_BubbleSetter.HoneyChip_Obj_List[gamePlay_BubbleSetter.HoneyChip_Obj_List.Count - 1].CurrentHoneyChipType == Define_GamePlay.HoneyChipType.T3) {
							gamePlay_DestroyBubble.ResetBubble(PosX, PosY);
						}
					}
				}

				// A matched honeychip also removes the ball that matched it, adds a combo and,
				// when nothing floats afterwards, runs the clear check.
				if(isHoneyChipBreak) {
					gamePlay_DestroyBubble.gamePlay_ComboManager.AddCombo(transform);
					gamePlay_DestroyBubble.ResetBubble(PosX, PosY);
					if(gamePlay_DestroyBubble.ChangeFloatingBubbles()) {

					} else {

						gamePlay_GameClearManager.Before_ClearCheck();
						if(gamePlay_GameClearManager.FloatingCollect_Count <= 0) {
							gamePlay_GameClearManager.Check_GameClear();
						}
						gamePlay_GameClearManager.SetClearCount();
					}
				}
			}
			// After a plain landing the stone list is emptied, colour and obstacle counts are
			// refreshed, the board is repositioned and the next ball is brought up.
			sameBubbleList.Clear();
			gamePlay_DestroyBubble.CheckRemainBubbleColorCount();
			gamePlay_DestroyBubble.CheckObstacleCount();
			gamePlay_BubbleSetter.SetBubblePositionTop();
			if(gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy > 0) {
				gamePlay_ShootManager.MoveToShootPoint();
			}

			// In plug mode a ball that sticks in row 0 on a plug cell counts a collect and
			// recolours that plug from its own colour: green P1, purple P2, red P3, yellow P4.
			if(GamePlayDatas.GameMode == GamePlayDatas.GameMode_Plug && PosY == 0) { // Plug Mode
				if(GamePlayDatas.Bubble_Tile[PosX, PosY].CurrentPlugType == Define_GamePlay.PlugType.P1 ||
					GamePlayDatas.Bubble_Tile[PosX, PosY].CurrentPlugType == Define_GamePlay.PlugType.P2 ||
					GamePlayDatas.Bubble_Tile[PosX, PosY].CurrentPlugType == Define_GamePlay.PlugType.P3 ||
					GamePlayDatas.Bubble_Tile[PosX, PosY].CurrentPlugType == Define_GamePlay.PlugType.P4 ||
					gamePlay_BubbleSetter.Bubble_Tile[PosX, PosY].CurrentPlugType == Define_GamePlay.PlugType.P5
				) {
					gamePlay_GameClearManager.Collect_Count++;
					gamePlay_GameClearManager.BeforeCollect_Count++;
					gamePlay_GameClearManager.SetClearCount();

					gamePlay_GameClearManager.Before_ClearCheck();

					if(CurrentBubbleType == Define_GamePlay.BubbleType.Green_Bubble) {
						GamePlayDatas.Bubble_Tile[PosX, PosY].CurrentPlugType = Define_GamePlay.PlugType.P1;
					} else if(CurrentBubbleType == Define_GamePlay.BubbleType.Purple_Bubble) {
						GamePlayDatas.Bubble_Tile[PosX, PosY].CurrentPlugType = Define_GamePlay.PlugType.P2;
					} else if(CurrentBubbleType == Define_GamePlay.BubbleType.Red_Bubble) {
						GamePlayDatas.Bubble_Tile[PosX, PosY].CurrentPlugType = Define_GamePlay.PlugType.P3;
					} else if(CurrentBubbleType == Define_GamePlay.BubbleType.Yellow_Bubble) {
						GamePlayDatas.Bubble_Tile[PosX, PosY].CurrentPlugType = Define_GamePlay.PlugType.P4;
					}
				}
			} 

			// The insect checks run only when nothing broke, because a break path triggers them
			// itself.
			if(!isBreak) {
				if(gamePlay_DestroyBubble.isAnt) { // 개미 체크
					gamePlay_DestroyBubble.Check_Ant_Obstacle();
				}

				if(gamePlay_DestroyBubble.isFlybug) { // 구더기 체크
					gamePlay_DestroyBubble.Check_Flybug_Obstacle();
				}

				if(gamePlay_DestroyBubble.isCicada) { // 매미 체크
					gamePlay_DestroyBubble.Check_Cicada_Obstacle();
				}

				if(gamePlay_DestroyBubble.isDungBeetle) { // 소똥구리 체크
					gamePlay_DestroyBubble.Check_DungBeetle_Obstacle();
				}
			}
		} else if(!isBreak) {
			// Reached when a spike or tornado is adjacent but a honeychip break blocked those
			// branches; only the insect checks run here.
			if(gamePlay_DestroyBubble.isAnt) { // 개미 체크
				gamePlay_DestroyBubble.Check_Ant_Obstacle();
			}

			if(gamePlay_DestroyBubble.isFlybug) { // 구더기 체크
				gamePlay_DestroyBubble.Check_Flybug_Obstacle();
			}

			if(gamePlay_DestroyBubble.isCicada) { // 매미 체크
				gamePlay_DestroyBubble.Check_Cicada_Obstacle();
			}

			if(gamePlay_DestroyBubble.isDungBeetle) { // 소똥구리 체크
				gamePlay_DestroyBubble.Check_DungBeetle_Obstacle();
			}
		}
		if(!isBreak) {
			AudioPlay_Manager.InGame_Play_Bubble_Adhere();
		}

		// The shared finder flag is reset for the next shot after this landing's branches have
		// read it.
		gamePlay_SameBubbleFinder.isHoneyChipBreak = false;
	}

	/// <summary>
	/// Finds the empty cell whose centre is nearest curPos by scanning the whole grid. Even rows
	/// accept columns 0 to 11 and odd rows 0 to 10 to follow the stagger. Returns (-1, -1) when
	/// every cell is taken.
	/// </summary>
	public int[] CheckCloseRange(Vector3 curPos) {
		int[] returnPosition = null;
		float firstDist = float.MaxValue;
		float dist;
		int cX = -1;
		int cY = -1;
		for(int j = 0; j < GamePlayDatas.MaxWidth; j++) {
			for(int i = 0; i < GamePlayDatas.MaxHeight; i++) {
				if(GamePlayDatas.Bubble_Tile[j, i] == null) {
					// Example: column 11 is allowed in row 4 but skipped in row 5, because odd
					// rows are one cell shorter.
					if(i % 2 == 0) {
						if(j < 12) {
							dist = Vector2.Distance(curPos, GameUtils.GetPosXY(j, i));
							// Strict > keeps the first cell found on a tie, and the scan goes
							// column by column (j outer), so the lower column wins ties.
							if(firstDist > dist) {
								firstDist = dist;
								cX = j;
								cY = i;
							}
						}
					} else {
						if(j < 11) {
							dist = Vector2.Distance(curPos, GameUtils.GetPosXY(j, i));
							if(firstDist > dist) {
								firstDist = dist;
								cX = j;
								cY = i;
							}
						}
					}
				}
			}
		}
		// Always returns a two-element array of column then row.
		returnPosition = new int[2];
		returnPosition[0] = cX;
		returnPosition[1] = cY;

		return returnPosition;
	}

	#region 발사 

	/// <summary>
	/// Per-flight reset: clears insect flags and flight flags, despawns every attached object,
	/// resolves scene and manager references, zeroes local z and resets the score. Type fields are
	/// left as they are, so SetBubbleImg can still read them after calling this.
	/// </summary>
	public void Init() {
		isLadybug = false;
		isMosquito = false;
		isMite = false;
		isFireFly = false;

		isShoot = false;
		isTriggerChecking = false;

		beforePosX = 0;

		// Each attachment despawn is guarded by a null check, so a ball with no attachments skips
		// them.
		if(Spike_Bubble != null) {
			DespawnSpikeBubble();
		}
		if(Tornado_Bubble != null) {
			DespawnTornadoBubble();
		}
		if(Ice_Bubble != null) {
			DespawnIceBubble();
		}
		if(LadyBug_Transform != null) {
			DespawnLadybugBubble();
		}
		if(Mosquito_Transform != null) {
			DespawnMosquitoBubble();
		}
		if(Mite_Transform != null) {
			DespawnMiteBubble();
		}
		if(FireFly_Transform != null) {
			DespawnFireFlyBubble();
		}
		if(CurrentCrystal_Effect != null || NewCrystal_Effect != null) {
			DespawnCrystalBubble();
		}
		if(Smoke_Transform != null) {
			DespawnSmokeBubble();
		}

		// Scene references are resolved only while null, so the Find calls run once per pooled
		// instance.
		if(mTransform == null) {
			mTransform = gameObject.transform;
		}
		if(Canon_top_Transform == null) {
			Canon_top_Transform = GameObject.Find("Canon_Top").transform;
		}
		if(ShootingPos_Transform == null) {
			ShootingPos_Transform = GameObject.Find("Shoot_Pos").transform;
		}
		if(ShootingStartPos_Transform == null) {
			ShootingStartPos_Transform = GameObject.Find("Shoot_StartPos").transform;
		}
		if(Bubbles_Transform == null) {
			Bubbles_Transform = GameObject.Find("Bubble_Board").transform;
		}
		if(DropingBubbles_Transform == null) {
			DropingBubbles_Transform = GameObject.Find("DropingBubble_Set").transform;
		}

		if(gamePlay_SameBubbleFinder == null) {
			gamePlay_SameBubbleFinder = GameObject.Find("GamePlay_SameBubbleFinder").GetComponent<GamePlay_SameBubbleFinder>();
		}
		if(gamePlay_BubbleSetter == null) {
			gamePlay_BubbleSetter = GameObject.Find("GamePlay_BubbleSetter").GetComponent<GamePlay_BubbleSetter>();
		}
		if(mSpringPhysicsManager == null) {
			mSpringPhysicsManager = GameObject.Find("SpringPhysicsManager").GetComponent<SpringPhysicsManager>();
		}
		if(gamePlay_ShootManager == null) {
			gamePlay_ShootManager = GameObject.Find("GamePlay_ShootManager").GetComponent<GamePlay_ShootManager>();
		}
		if(gamePlay_GameClearManager == null) {
			gamePlay_GameClearManager = GameObject.Find("GamePlay_GameClearManager").GetComponent<GamePlay_GameClearManager>();
		}

		// Local z is forced to 0 so the ball sits on the board plane, whatever z an earlier life
		// or SetBubbleImg branch gave it.
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);

		bubble_Score = STANDARD_SCORE;
	}

	/// <summary>
	/// Launches the ball: sets state SHOOT, resets it, plays the shot sound, shrinks the collider
	/// for flight, updates ball counts, advances butterfly and moth obstacles, parents it to
	/// Shoot_Pos and derives its direction from the cannon angle. ShootLogic then moves it from the
	/// next FixedUpdate on.
	/// </summary>
	public void Shoot() {
		GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_SHOOT;

		// Init runs before the flight setup, so it can despawn attachments and resolve references
		// without undoing what follows.
		Init();
		if(CurrentBubbleType != Define_GamePlay.BubbleType.FireBall) {
			AudioPlay_Manager.InGame_Play_Bubble_Shoot();
		} else {
			AudioPlay_Manager.InGame_Play_Item_Fireball_Shoot();
		}

		// Fireballs keep their radius; other balls fly with radius 0.13 so they fit through gaps
		// until CheckCollision_Process restores 0.4.
		if(CurrentBubbleType == Define_GamePlay.BubbleType.FireBall) {
		} else if(mCircleCollider2D != null) {
			mCircleCollider2D.radius = 0.13f;
		}

		// The ball type is passed so the count display can tell which pool the shot came from.
		gamePlay_ShootManager.SetBallCountText(CurrentBubbleType);

		// Each shot lowers butterfly HP and starts moth movement for every such obstacle under
		// Obstacle_Set.
		if(gamePlay_DestroyBubble != null && gamePlay_DestroyBubble.Obstacle_Set.transform.childCount > 0) {
			for(int i = 0; i < gamePlay_DestroyBubble.Obstacle_Set.transform.childCount; i++) {
				if(gamePlay_DestroyBubble.Obstacle_Set.transform.GetChild(i).GetComponent<Obstacle_Butterfly>() != null) {
					gamePlay_DestroyBubble.Obstacle_Set.transform.GetChild(i).GetComponent<Obstacle_Butterfly>().SetButterfly_HP();
				}
				if(gamePlay_DestroyBubble.Obstacle_Set.transform.GetChild(i).GetComponent<Obstacle_Moth>() != null) {
					gamePlay_DestroyBubble.Obstacle_Set.transform.GetChild(i).GetComponent<Obstacle_Moth>().Move_Start();
				}
			}
		}

		// The ball is parented to Shoot_Pos for flight; CheckCollision_Process moves it back to
		// the board container on landing.
		bubbleShoot_mGoTr = gameObject.transform;
		bubbleShoot_mGoTr.parent = ShootingPos_Transform;
		bubbleShoot_isLoop = true;
		bubbleShoot_lDirection = Vector3.up;
		// Only cannon angles from 290 up to 360 or above 0 up to 70 degrees tilt the shot; any
		// other angle, including exactly 0, flies straight up.
		if(
			(ShootingStartPos_Transform.localEulerAngles.z >= 290f && ShootingStartPos_Transform.localEulerAngles.z < 360f) ||
			(ShootingStartPos_Transform.localEulerAngles.z > 0f && ShootingStartPos_Transform.localEulerAngles.z <= 70f) 
		) {
			// Direction is (-sin θ, cos θ). Example: 30° gives (-0.5, 0.866), up and to the left;
			// 330° gives (0.5, 0.866), up and to the right.
			bubbleShoot_lDirection_ForSave = new Vector3(
				-Mathf.Sin(Mathf.Deg2Rad * ShootingStartPos_Transform.localEulerAngles.z),
				Mathf.Cos(Mathf.Deg2Rad * ShootingStartPos_Transform.localEulerAngles.z),
				0f
			);
		} else {
			bubbleShoot_lDirection_ForSave = Vector3.up;
		}
		bubbleShoot_lDirection = bubbleShoot_lDirection_ForSave;

		isShoot = true;
		// Records the ball just fired as the previous ready ball before the launcher loads the
		// next one.
		gamePlay_ShootManager.beforeReadyBubble = gamePlay_ShootManager.mReadyBubble;
		isTriggerChecking = false;
	}
	#endregion

	/// <summary>
	/// Gives the landing a visible wobble: the six hex neighbours are pushed away from the landing
	/// cell, and the landed ball itself is pushed along its flight direction.
	/// </summary>
	void ShowCollisionAction() {
		// Even rows take their diagonal neighbours from columns X-1 and X, odd rows from X and
		// X+1, matching the grid's stagger; the same pattern is used by every neighbour walk in
		// this class.
		if(PosY % 2 == 0) {
			SetAroundCollisionBall(PosX - 1, PosY);
			SetAroundCollisionBall(PosX + 1, PosY);

			SetAroundCollisionBall(PosX - 1, PosY + 1);
			SetAroundCollisionBall(PosX , PosY + 1);
			SetAroundCollisionBall(PosX - 1, PosY - 1);
			SetAroundCollisionBall(PosX , PosY - 1);
		} else {
			SetAroundCollisionBall(PosX - 1, PosY);
			SetAroundCollisionBall(PosX + 1, PosY);

			SetAroundCollisionBall(PosX + 1, PosY + 1);
			SetAroundCollisionBall(PosX, PosY + 1);
			SetAroundCollisionBall(PosX + 1,  PosY- 1);
			SetAroundCollisionBall(PosX, PosY - 1);
		}

		// The landed ball is handled last, using the flight direction instead of an offset.
		SetAroundCollisionBall(PosX, PosY);
	}

	/// <summary>
	/// Applies a spring push to the ball in a cell if it exists and is one of the four plain
	/// colours; obstacles and special balls never wobble.
	/// </summary>
	void SetAroundCollisionBall(int _posX, int _posY) {
		if(_posX >= 0 && _posX < GamePlayDatas.Bubble_Tile.GetLength(0) && _posY >= 0 && _posY < GamePlayDatas.Bubble_Tile.GetLength(1) &&
			GamePlayDatas.Bubble_Tile[_posX, _posY] != null) {
			// Only Red, Green, Purple and Yellow balls receive the spring force.
			if(GamePlayDatas.Bubble_Tile[_posX, _posY].CurrentBubbleType == Define_GamePlay.BubbleType.Red_Bubble ||
				GamePlayDatas.Bubble_Tile[_posX, _posY].CurrentBubbleType == Define_GamePlay.BubbleType.Green_Bubble ||
				GamePlayDatas.Bubble_Tile[_posX, _posY].CurrentBubbleType == Define_GamePlay.BubbleType.Purple_Bubble ||
				GamePlayDatas.Bubble_Tile[_posX, _posY].CurrentBubbleType == Define_GamePlay.BubbleType.Yellow_Bubble) {

				Vector3 forceVector = Vector3.zero;

				// The landed ball is pushed by its direction divided by 8; a unit direction gives
				// a push of length 0.125.
				if(PosX == _posX && PosY == _posY) {
					forceVector = bubbleShoot_lDirection;
					forceVector /= 8;
					mSpringPhysicsManager.AddForce(GamePlayDatas.Bubble_Tile[_posX, _posY].TweenCount, GamePlayDatas.Bubble_Tile[_posX, _posY], forceVector, 0.1f, 2f, true);
				}else{
					// A neighbour is pushed along its offset from the landing ball divided by 8; a
					// neighbour 0.8 units to the right gets (0.1, 0, 0).
					forceVector = GamePlayDatas.Bubble_Tile[_posX, _posY].mTransform.localPosition - mTransform.localPosition;
					forceVector /= 8;
					mSpringPhysicsManager.AddForce(GamePlayDatas.Bubble_Tile[_posX, _posY].TweenCount, GamePlayDatas.Bubble_Tile[_posX, _posY], forceVector, 0.1f, 2f, false);
				}
			}
		}
	}

	/// <summary>
	/// Starts the larva conversion on this ball; isSound decides whether the appear sound plays.
	/// </summary>
	public void SetLarvaBubble(bool isSound) { // 버블 결 맞는 색으로 바뀌기 전에 기존 색상에 맞는 이펙트 보여줌
		StartCoroutine(CoroutineSetLarva(isSound));
	}

	/// <summary>
	/// After 0.5 s the current colour is stored and the ball becomes Larva with an effect; after
	/// another 0.5 s it is redrawn as a cocoon and the effect is returned to the pool.
	/// </summary>
	public IEnumerator CoroutineSetLarva(bool isSound) {
		Transform effect = null;

		yield return new WaitForSeconds(0.5f);

		if(isSound) {
			AudioPlay_Manager.Larva_Appear();
		}

		// The colour is stored before the type changes, so ReturnBeforeColor can undo the
		// conversion later.
		BeforeBubbleType = CurrentBubbleType;
		CurrentBubbleType = Define_GamePlay.BubbleType.Larva;
		effect = PoolManager.Pools["PoolManager"].Spawn("Eff_Larva");
		effect.parent = transform;
		effect.localPosition = new Vector3(0, -0.3f, -0.1f);
		effect.localScale = new Vector3(1.9f, 1.9f, 1.9f);
		yield return new WaitForSeconds(0.5f);

		SetBubbleImg();
		obstacle_Img.GetComponent<MeshRenderer>().enabled = false;
		DespawnEffect(effect);
	}

	/// <summary>
	/// Converts this ball into a Spider over one second through CoroutineSetSpider.
	/// </summary>
	public void SetSpiderBubble() { // 버블 결 맞는 색으로 바뀌기 전에 기존 색상에 맞는 이펙트 보여줌
		StartCoroutine("CoroutineSetSpider");
	}

	/// <summary>
	/// Converts this ball into Spider_Arround; CheckCollision_Process calls it when a shot lands
	/// next to a spider.
	/// </summary>
	public void SetSpiderArroundBubble() { // 버블 결 맞는 색으로 바뀌기 전에 기존 색상에 맞는 이펙트 보여줌
		StartCoroutine("CoroutineSetSpiderArround");
	}

	public IEnumerator CoroutineSetSpider() {
		Transform effect = null;

		yield return new WaitForSeconds(0.5f);

		BeforeBubbleType = CurrentBubbleType;
		CurrentBubbleType = Define_GamePlay.BubbleType.Spider;
		effect = PoolManager.Pools["PoolManager"].Spawn("Eff_Spider_ball");
		effect.parent = transform;
		effect.localPosition = new Vector3(0, 0, -0.1f); 
		effect.localScale = new Vector3(1.25f, 1.25f, 1.25f);
		yield return new WaitForSeconds(0.5f);

		SetBubbleImg();
		obstacle_Img.GetComponent<MeshRenderer>().enabled = false;
		DespawnEffect(effect);
	}

	/// <summary>
	/// The combo is dropped at once, before the delay, because this landing counts as no break.
	/// </summary>
	public IEnumerator CoroutineSetSpiderArround() {
		gamePlay_DestroyBubble.gamePlay_ComboManager.RemoveCombo();

		Transform effect = null;

		yield return new WaitForSeconds(0.5f);

		BeforeBubbleType = CurrentBubbleType;
		CurrentBubbleType = Define_GamePlay.BubbleType.Spider_Arround;
		effect = PoolManager.Pools["PoolManager"].Spawn("Eff_Spider_ball");
		effect.parent = transform;
		effect.localPosition = new Vector3(0, 0, -0.1f); 
		effect.localScale = new Vector3(1.25f, 1.25f, 1.25f);
		yield return new WaitForSeconds(0.5f);

		SetBubbleImg();
		obstacle_Img.GetComponent<MeshRenderer>().enabled = false;
		DespawnEffect(effect);

		// Returns the game to READY after the one-second conversion, because this path runs no
		// other post-shot step that would do it.
		GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_READY;
	}

	/// <summary>
	/// Returns the attached spider object to the pool and clears the reference; calling it again
	/// does nothing.
	/// </summary>
	public void DespawnSpider() {
		if(Spider_Transform != null) {
			Spider_Transform.parent = PoolManager.Pools["PoolManager"].transform;
			PoolManager.Pools["PoolManager"].Despawn(Spider_Transform);
			Spider_Transform = null;
		}
	}

	/// <summary>
	/// Thin wrapper so the coroutines hand their temporary effects back to the same pool they came
	/// from.
	/// </summary>
	public void DespawnEffect(Transform eff) {
		PoolManager.Pools["PoolManager"].Despawn(eff);
	}

	/// <summary>
	/// Undoes a temporary state: plays the larva disappear effect, breaks any ice, restores the
	/// stored colour, clears the obstacle type and redraws the ball.
	/// </summary>
	public void ReturnBeforeColor() {
		if(CurrentBubbleType == Define_GamePlay.BubbleType.Larva) {
			StartCoroutine("Larva_Disappear");
		}
		if(CurrentObstacleType == Define_GamePlay.ObstacleType.O47) { // 얼리기 공도 유효함
			// Ice_Bubble is cleared before SetBubbleImg runs, so the Init inside it skips
			// DespawnIceBubble and leaves the ice object to its own break animation.
			Ice_Bubble.GetComponent<Obstacle_Ice>().Ice_Obstacle_Broken();
			Ice_Bubble = null;
		}
		// BeforeBubbleType becomes the current type and is then cleared to None.
		CurrentBubbleType = BeforeBubbleType;
		BeforeBubbleType = Define_GamePlay.BubbleType.None;
		CurrentObstacleType = Define_GamePlay.ObstacleType.None;
		SetBubbleImg();
	}

	/// <summary>
	/// Removes smoke from this ball and redraws it as its plain colour.
	/// </summary>
	public void ReturnSmokeColor() {
		// The obstacle type is cleared first so SetBubbleImg does not spawn smoke again; its Init
		// then despawns Smoke_Transform right after the destroy animation is started.
		CurrentObstacleType = Define_GamePlay.ObstacleType.None;
		if(Smoke_Transform != null) {
			Smoke_Transform.GetComponent<Obstacle_Smoke>().SetAnimDestroy();
		}
		SetBubbleImg();
	}

	/// <summary>
	/// Spawns the larva disappear effect under the ball and returns it to the pool after 0.5 s.
	/// </summary>
	IEnumerator Larva_Disappear() {
		Transform effect = null;

		effect = PoolManager.Pools["PoolManager"].Spawn("Eff_Larva_disappear");
		effect.parent = transform;
		effect.localPosition = new Vector3(0, -0.3f, -0.1f);  
		effect.localScale = new Vector3(1.9f, 1.9f, 1.9f);
		yield return new WaitForSeconds(0.5f);
		DespawnEffect(effect);
	}
	#region 장애물 - 거미
	/// <summary>
	/// Returns true as soon as any of the six neighbours is a Spider, checked in the fixed hex
	/// order.
	/// </summary>
	public bool CheckSpiderArround() {
		bool isCheck = false;

		if(PosY % 2 == 0) {
			if(isCheck) {
				return isCheck;
			}
			isCheck = CheckSpiderArroundBubble(PosX - 1, PosY);
			if(isCheck) {
				return isCheck;
			}
			isCheck = CheckSpiderArroundBubble(PosX + 1, PosY);
			if(isCheck) {
				return isCheck;
			}
			isCheck = CheckSpiderArroundBubble(PosX - 1, PosY + 1);
			if(isCheck) {
				return isCheck;
			}
			isCheck = CheckSpiderArroundBubble(PosX, PosY + 1);
			if(isCheck) {
				return isCheck;
			}
			isCheck = CheckSpiderArroundBubble(PosX - 1, PosY - 1);
			if(isCheck) {
				return isCheck;
			}
			isCheck = CheckSpiderArroundBubble(PosX, PosY - 1);
		} else {
			if(isCheck) {
				return isCheck;
			}
			isCheck = CheckSpiderArroundBubble(PosX - 1, PosY);
			if(isCheck) {
				return isCheck;
			}
			isCheck = CheckSpiderArroundBubble(PosX + 1, PosY);
			if(isCheck) {
				return isCheck;
			}
			isCheck = CheckSpiderArroundBubble(PosX + 1, PosY + 1);
			if(isCheck) {
				return isCheck;
			}
			isCheck = CheckSpiderArroundBubble(PosX, PosY + 1);
			if(isCheck) {
				return isCheck;
			}
			isCheck = CheckSpiderArroundBubble(PosX + 1, PosY - 1);
			if(isCheck) {
				return isCheck;
			}
			isCheck = CheckSpiderArroundBubble(PosX, PosY - 1);
		}

		return isCheck;
	}

	/// <summary>
	/// True only for an in-bounds, occupied cell whose type is Spider.
	/// </summary>
	public bool CheckSpiderArroundBubble(int posX, int posY) {
		bool isSpider = false;

		if(posX >= 0 && posX < GamePlayDatas.Bubble_Tile.GetLength(0) 
			&& posY >= 0 && posY < GamePlayDatas.Bubble_Tile.GetLength(1) 
			&& GamePlayDatas.Bubble_Tile[posX, posY] != null
			&& GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.Spider) {
			isSpider = true;
		}

		return isSpider;
	}

	/// <summary>
	/// Undoes a spider: every existing neighbour, whatever its type, gets ReturnBeforeColor; then
	/// the spider object plays its death animation and this ball restores its own colour.
	/// </summary>
	public void ReturnSpiderArround() {
		if(PosY % 2 == 0) {
			ReturnSpiderArroundBubble(PosX - 1, PosY);
			ReturnSpiderArroundBubble(PosX + 1, PosY);
			ReturnSpiderArroundBubble(PosX - 1, PosY + 1);
			ReturnSpiderArroundBubble(PosX, PosY + 1);
			ReturnSpiderArroundBubble(PosX - 1, PosY - 1);
			ReturnSpiderArroundBubble(PosX, PosY - 1);
		} else {
			ReturnSpiderArroundBubble(PosX - 1, PosY);
			ReturnSpiderArroundBubble(PosX + 1, PosY);
			ReturnSpiderArroundBubble(PosX + 1, PosY + 1);
			ReturnSpiderArroundBubble(PosX, PosY + 1);
			ReturnSpiderArroundBubble(PosX + 1, PosY - 1);
			ReturnSpiderArroundBubble(PosX, PosY - 1);
		}

		// The spider object is moved to the pool container and its animation started; the
		// reference is cleared here without a Despawn call.
		if(Spider_Transform != null) {
			Spider_Transform.parent = PoolManager.Pools["PoolManager"].transform;
			Spider_Transform.GetComponent<Obstacle_Spider>().SetSpiderDied_Anim();
			Spider_Transform = null;
		}

		// This ball is restored after its neighbours.
		ReturnBeforeColor();
	}

	public void ReturnSpiderArroundBubble(int posX, int posY) {
		if(posX >= 0 && posX < GamePlayDatas.Bubble_Tile.GetLength(0) 
			&& posY >= 0 && posY < GamePlayDatas.Bubble_Tile.GetLength(1) 
			&& GamePlayDatas.Bubble_Tile[posX, posY] != null
			) {
			GamePlayDatas.Bubble_Tile[posX, posY].ReturnBeforeColor();
		}
	}
	#endregion
	/// <summary>
	/// Restores only neighbours that are currently Larva.
	/// </summary>
	public void ReturnLarvaArround() {

		if(PosY % 2 == 0) {
			ReturnLarvaArroundBubble(PosX - 1, PosY);
			ReturnLarvaArroundBubble(PosX + 1, PosY);
			ReturnLarvaArroundBubble(PosX - 1, PosY + 1);
			ReturnLarvaArroundBubble(PosX, PosY + 1);
			ReturnLarvaArroundBubble(PosX - 1, PosY - 1);
			ReturnLarvaArroundBubble(PosX, PosY - 1);
		} else {
			ReturnLarvaArroundBubble(PosX - 1, PosY);
			ReturnLarvaArroundBubble(PosX + 1, PosY);
			ReturnLarvaArroundBubble(PosX + 1, PosY + 1);
			ReturnLarvaArroundBubble(PosX, PosY + 1);
			ReturnLarvaArroundBubble(PosX + 1, PosY - 1);
			ReturnLarvaArroundBubble(PosX, PosY - 1);
		}
	}

	/// <summary>
	/// Restores only neighbours carrying the O49 smoke obstacle; CheckCollision_Process calls this
	/// on every landing.
	/// </summary>
	public void ReturnSmokeArround() {

		if(PosY % 2 == 0) {
			ReturnSmokeArroundBubble(PosX - 1, PosY);
			ReturnSmokeArroundBubble(PosX + 1, PosY);
			ReturnSmokeArroundBubble(PosX - 1, PosY + 1);
			ReturnSmokeArroundBubble(PosX, PosY + 1);
			ReturnSmokeArroundBubble(PosX - 1, PosY - 1);
			ReturnSmokeArroundBubble(PosX, PosY - 1);
		} else {
			ReturnSmokeArroundBubble(PosX - 1, PosY);
			ReturnSmokeArroundBubble(PosX + 1, PosY);
			ReturnSmokeArroundBubble(PosX + 1, PosY + 1);
			ReturnSmokeArroundBubble(PosX, PosY + 1);
			ReturnSmokeArroundBubble(PosX + 1, PosY - 1);
			ReturnSmokeArroundBubble(PosX, PosY - 1);
		}
	}

	/// <summary>
	/// In-bounds, occupied and typed Larva, otherwise nothing happens.
	/// </summary>
	public void ReturnLarvaArroundBubble(int posX, int posY) {
		if(posX >= 0 && posX < GamePlayDatas.Bubble_Tile.GetLength(0) 
			&& posY >= 0 && posY < GamePlayDatas.Bubble_Tile.GetLength(1) 
			&& GamePlayDatas.Bubble_Tile[posX, posY] != null
			&& GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.Larva) {
			AudioPlay_Manager.Larva_DisAppear();
			GamePlayDatas.Bubble_Tile[posX, posY].ReturnBeforeColor();
		}
	}

	/// <summary>
	/// Smoke is recognised by obstacle type O49, not by bubble type, because a smoked ball keeps
	/// its colour.
	/// </summary>
	public void ReturnSmokeArroundBubble(int posX, int posY) {
		if(posX >= 0 && posX < GamePlayDatas.Bubble_Tile.GetLength(0) 
			&& posY >= 0 && posY < GamePlayDatas.Bubble_Tile.GetLength(1) 
			&& GamePlayDatas.Bubble_Tile[posX, posY] != null
			&& GamePlayDatas.Bubble_Tile[posX, posY].CurrentObstacleType == Define_GamePlay.ObstacleType.O49) { // 연기
			AudioPlay_Manager.Larva_DisAppear();
			GamePlayDatas.Bubble_Tile[posX, posY].ReturnSmokeColor();
		}
	}




	/// <summary>
	/// Breaks ice on every neighbour carrying the O47 obstacle.
	/// </summary>
	public void ReturnIceArround() {
		if(PosY % 2 == 0) {
			ReturnIceArroundBubble(PosX - 1, PosY);
			ReturnIceArroundBubble(PosX + 1, PosY);
			ReturnIceArroundBubble(PosX - 1, PosY + 1);
			ReturnIceArroundBubble(PosX, PosY + 1);
			ReturnIceArroundBubble(PosX - 1, PosY - 1);
			ReturnIceArroundBubble(PosX, PosY - 1);
		} else {
			ReturnIceArroundBubble(PosX - 1, PosY);
			ReturnIceArroundBubble(PosX + 1, PosY);
			ReturnIceArroundBubble(PosX + 1, PosY + 1);
			ReturnIceArroundBubble(PosX, PosY + 1);
			ReturnIceArroundBubble(PosX + 1, PosY - 1);
			ReturnIceArroundBubble(PosX, PosY - 1);
		}
	}

	/// <summary>
	/// isBreakingIce is set before ReturnBeforeColor, which breaks the ice and restores the stored
	/// colour.
	/// </summary>
	public void ReturnIceArroundBubble(int posX, int posY) {
		if(posX >= 0 && posX < GamePlayDatas.Bubble_Tile.GetLength(0) 
			&& posY >= 0 && posY < GamePlayDatas.Bubble_Tile.GetLength(1) 
			&& GamePlayDatas.Bubble_Tile[posX, posY] != null
			&& GamePlayDatas.Bubble_Tile[posX, posY].CurrentObstacleType == Define_GamePlay.ObstacleType.O47) {
			AudioPlay_Manager.Larva_DisAppear();
			GamePlayDatas.Bubble_Tile[posX, posY].isBreakingIce = true;
			GamePlayDatas.Bubble_Tile[posX, posY].ReturnBeforeColor();
		}
	}

	/// <summary>
	/// Removes every neighbour that is an O42 ball through ResetBubble.
	/// </summary>
	public void CheckWoodenArround() { // 나무 있는지 체크 하는거
		if(PosY % 2 == 0) {
			CheckWoodenArroundBubble(PosX - 1, PosY);
			CheckWoodenArroundBubble(PosX + 1, PosY);
			CheckWoodenArroundBubble(PosX - 1, PosY + 1);
			CheckWoodenArroundBubble(PosX, PosY + 1);
			CheckWoodenArroundBubble(PosX - 1, PosY - 1);
			CheckWoodenArroundBubble(PosX, PosY - 1);
		} else {
			CheckWoodenArroundBubble(PosX - 1, PosY);
			CheckWoodenArroundBubble(PosX + 1, PosY);
			CheckWoodenArroundBubble(PosX + 1, PosY + 1);
			CheckWoodenArroundBubble(PosX, PosY + 1);
			CheckWoodenArroundBubble(PosX + 1, PosY - 1);
			CheckWoodenArroundBubble(PosX, PosY - 1);
		}
	}

	/// <summary>
	/// Only in-bounds, occupied O42 cells are passed to ResetBubble.
	/// </summary>
	public void CheckWoodenArroundBubble(int posX, int posY) {
		if(posX >= 0 && posX < GamePlayDatas.Bubble_Tile.GetLength(0) 
			&& posY >= 0 && posY < GamePlayDatas.Bubble_Tile.GetLength(1) 
			&& GamePlayDatas.Bubble_Tile[posX, posY] != null
			&& GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.O42) {
			gamePlay_DestroyBubble.ResetBubble(posX, posY);
		}
	}

	/// <summary>
	/// Returns the first neighbour typed M1 in the fixed hex order, or null when none is next to
	/// this ball.
	/// </summary>
	public Bubble CheckM1Arround() { // M1 이펙트 생성
		Bubble _bubble = null;

		if(PosY % 2 == 0) {
			if(_bubble == null) {
				_bubble = CheckM1ArroundBubble(PosX - 1, PosY);
			}
			if(_bubble == null) {
				_bubble = CheckM1ArroundBubble(PosX + 1, PosY);
			}
			if(_bubble == null) {
				_bubble = CheckM1ArroundBubble(PosX - 1, PosY + 1);
			}
			if(_bubble == null) {
				_bubble = CheckM1ArroundBubble(PosX, PosY + 1);
			}
			if(_bubble == null) {
				_bubble = CheckM1ArroundBubble(PosX - 1, PosY - 1);
			}
			if(_bubble == null) {
				_bubble = CheckM1ArroundBubble(PosX, PosY - 1);
			}
		} else {
			if(_bubble == null) {
				_bubble = CheckM1ArroundBubble(PosX - 1, PosY);
			}
			if(_bubble == null) {
				_bubble = CheckM1ArroundBubble(PosX + 1, PosY);
			}
			if(_bubble == null) {
				_bubble = CheckM1ArroundBubble(PosX + 1, PosY + 1);
			}
			if(_bubble == null) {
				_bubble = CheckM1ArroundBubble(PosX, PosY + 1);
			}
			if(_bubble == null) {
				_bubble = CheckM1ArroundBubble(PosX + 1, PosY - 1);
			}
			if(_bubble == null) {
				_bubble = CheckM1ArroundBubble(PosX, PosY - 1);
			}
		}

		return _bubble;
	}

	/// <summary>
	/// Returns the cell's ball only if it is in bounds, occupied and typed M1.
	/// </summary>
	public Bubble CheckM1ArroundBubble(int posX, int posY) {
		if(posX >= 0 && posX < GamePlayDatas.Bubble_Tile.GetLength(0) 
			&& posY >= 0 && posY < GamePlayDatas.Bubble_Tile.GetLength(1) 
			&& GamePlayDatas.Bubble_Tile[posX, posY] != null
			&& GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.M1) {
			return GamePlayDatas.Bubble_Tile[posX, posY];
		}

		return null;
	}

	/// <summary>
	/// True if any neighbour is O45; checks stop once one is found.
	/// </summary>
	public bool CheckSpikeArround() {
		bool isCheck = false;

		if(PosY % 2 == 0) {
			if(!isCheck) {
				isCheck = CheckSpikeArroundBubble(PosX - 1, PosY);
			}
			if(!isCheck) {
				isCheck = CheckSpikeArroundBubble(PosX + 1, PosY);
			}
			if(!isCheck) {
				isCheck = CheckSpikeArroundBubble(PosX - 1, PosY + 1);
			}
			if(!isCheck) {
				isCheck = CheckSpikeArroundBubble(PosX, PosY + 1);
			}
			if(!isCheck) {
				isCheck = CheckSpikeArroundBubble(PosX - 1, PosY - 1);
			}
			if(!isCheck) {
				isCheck = CheckSpikeArroundBubble(PosX, PosY - 1);
			}
		} else {
			if(!isCheck) {
				isCheck = CheckSpikeArroundBubble(PosX - 1, PosY);
			}
			if(!isCheck) {
				isCheck = CheckSpikeArroundBubble(PosX + 1, PosY);
			}
			if(!isCheck) {
				isCheck = CheckSpikeArroundBubble(PosX + 1, PosY + 1);
			}
			if(!isCheck) {
				isCheck = CheckSpikeArroundBubble(PosX, PosY + 1);
			}
			if(!isCheck) {
				isCheck = CheckSpikeArroundBubble(PosX + 1, PosY - 1);
			}
			if(!isCheck) {
				isCheck = CheckSpikeArroundBubble(PosX, PosY - 1);
			}
		}

		return isCheck;
	}

	/// <summary>
	/// In-bounds, occupied and typed O45.
	/// </summary>
	public bool CheckSpikeArroundBubble(int posX, int posY) {
		if(posX >= 0 && posX < GamePlayDatas.Bubble_Tile.GetLength(0) 
			&& posY >= 0 && posY < GamePlayDatas.Bubble_Tile.GetLength(1) 
			&& GamePlayDatas.Bubble_Tile[posX, posY] != null
			&& GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.O45) {
			return true;
		}

		return false;
	}



	/// <summary>
	/// True if any neighbour is a D1 tile; the first one found also sets FindHoneyChipBubble and
	/// FindHoneyChipColor through CheckD1Bubble.
	/// </summary>
	public bool CheckD1Arround(Define_GamePlay.HoneyChipColorType _color, Bubble _bubble) {
		bool isCheck = false;

		// 아래는 클릭 했을 때, 디팔트 허니 칩 블록이 주변에 있는지 체크하는 기능
		if(PosY % 2 == 0) {
			if(!isCheck) {
				isCheck = CheckD1Bubble(PosX - 1, PosY, _color, _bubble);
			}
			if(!isCheck) {
				isCheck = CheckD1Bubble(PosX + 1, PosY, _color, _bubble);
			}
			if(!isCheck) {
				isCheck = CheckD1Bubble(PosX - 1, PosY + 1, _color, _bubble);
			}
			if(!isCheck) {
				isCheck = CheckD1Bubble(PosX, PosY + 1, _color, _bubble);
			}
			if(!isCheck) {
				isCheck = CheckD1Bubble(PosX - 1, PosY - 1, _color, _bubble);
			}
			if(!isCheck) {
				isCheck = CheckD1Bubble(PosX, PosY - 1, _color, _bubble);
			}
		} else {
			if(!isCheck) {
				isCheck = CheckD1Bubble(PosX - 1, PosY, _color, _bubble);
			}
			if(!isCheck) {
				isCheck = CheckD1Bubble(PosX + 1, PosY, _color, _bubble);
			}
			if(!isCheck) {
				isCheck = CheckD1Bubble(PosX + 1, PosY + 1, _color, _bubble);
			}
			if(!isCheck) {
				isCheck = CheckD1Bubble(PosX, PosY + 1, _color, _bubble);
			}
			if(!isCheck) {
				isCheck = CheckD1Bubble(PosX + 1, PosY - 1, _color, _bubble);
			}
			if(!isCheck) {
				isCheck = CheckD1Bubble(PosX, PosY - 1, _color, _bubble);
			}
		}
		// _bubble is used only for this log line.
		if(_bubble != null) {
			Debug.Log("Honey Chip Bubble = " + _bubble.name);
		}
		return isCheck;
	}

	/// <summary>
	/// Side effect on a match: the D1 tile's HoneyChip_Transform becomes FindHoneyChipBubble and
	/// its colour FindHoneyChipColor; the _color and _bubble parameters are not read.
	/// </summary>
	public bool CheckD1Bubble(int posX, int posY, Define_GamePlay.HoneyChipColorType _color, Bubble _bubble) {
		if(posX >= 0 && posX < GamePlayDatas.Bubble_Tile.GetLength(0)
			&& posY >= 0 && posY < GamePlayDatas.Bubble_Tile.GetLength(1)
			&& GamePlayDatas.Bubble_Tile[posX, posY] != null
			&& GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.D1) {
			FindHoneyChipBubble = GamePlayDatas.Bubble_Tile[posX, posY].HoneyChip_Transform.GetComponent<Bubble>();
			FindHoneyChipColor = FindHoneyChipBubble.CurrentHoneyChipColorType;

			return true;
		}

		return false;
	}

	/// <summary>
	/// True if any neighbour is O46; the first match is stored in FindTornadoBubble.
	/// </summary>
	public bool CheckTornadoArround() {
		bool isCheck = false;

		if(PosY % 2 == 0) {
			if(!isCheck) {
				isCheck = CheckTornadoArroundBubble(PosX - 1, PosY);
			}
			if(!isCheck) {
				isCheck = CheckTornadoArroundBubble(PosX + 1, PosY);
			}
			if(!isCheck) {
				isCheck = CheckTornadoArroundBubble(PosX - 1, PosY + 1);
			}
			if(!isCheck) {
				isCheck = CheckTornadoArroundBubble(PosX, PosY + 1);
			}
			if(!isCheck) {
				isCheck = CheckTornadoArroundBubble(PosX - 1, PosY - 1);
			}
			if(!isCheck) {
				isCheck = CheckTornadoArroundBubble(PosX, PosY - 1);
			}
		} else {
			if(!isCheck) {
				isCheck = CheckTornadoArroundBubble(PosX - 1, PosY);
			}
			if(!isCheck) {
				isCheck = CheckTornadoArroundBubble(PosX + 1, PosY);
			}
			if(!isCheck) {
				isCheck = CheckTornadoArroundBubble(PosX + 1, PosY + 1);
			}
			if(!isCheck) {
				isCheck = CheckTornadoArroundBubble(PosX, PosY + 1);
			}
			if(!isCheck) {
				isCheck = CheckTornadoArroundBubble(PosX + 1, PosY - 1);
			}
			if(!isCheck) {
				isCheck = CheckTornadoArroundBubble(PosX, PosY - 1);
			}
		}

		return isCheck;
	}

	/// <summary>
	/// Records the tornado it found so CheckCollision_Process can pass it to MoveToTornado.
	/// </summary>
	public bool CheckTornadoArroundBubble(int posX, int posY) {
		if(posX >= 0 && posX < GamePlayDatas.Bubble_Tile.GetLength(0) 
			&& posY >= 0 && posY < GamePlayDatas.Bubble_Tile.GetLength(1) 
			&& GamePlayDatas.Bubble_Tile[posX, posY] != null
			&& GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.O46) {
			FindTornadoBubble = GamePlayDatas.Bubble_Tile[posX, posY];

			return true;
		}

		return false;
	}

	/// <summary>
	/// Checks all six neighbours without stopping early. Each stone found is appended, and this
	/// ball is appended once right after the first one. Example: stones at the first and fourth
	/// positions give [stone1, self, stone4].
	/// </summary>
	public bool CheckBrokenStoneArround(List<Bubble> bubbleList) {
		bool isCollect = false;
		bool tempB = false;

		if(PosY % 2 == 0) {
			tempB = CheckBrokenStoneArroundBubble(bubbleList, PosX - 1, PosY);
			if(!isCollect && tempB) {
				// PosX and PosY are this ball's own cell, so this appends the landed ball itself.
				bubbleList.Add(GamePlayDatas.Bubble_Tile[PosX, PosY]);
				isCollect = true;
			}
			tempB = CheckBrokenStoneArroundBubble(bubbleList, PosX + 1, PosY);
			if(!isCollect && tempB) {
				bubbleList.Add(GamePlayDatas.Bubble_Tile[PosX, PosY]);
				isCollect = true;
			}
			tempB = CheckBrokenStoneArroundBubble(bubbleList, PosX - 1, PosY + 1);
			if(!isCollect && tempB) {
				bubbleList.Add(GamePlayDatas.Bubble_Tile[PosX, PosY]);
				isCollect = true;
			}
			tempB = CheckBrokenStoneArroundBubble(bubbleList, PosX, PosY + 1);
			if(!isCollect && tempB) {
				bubbleList.Add(GamePlayDatas.Bubble_Tile[PosX, PosY]);
				isCollect = true;
			}
			tempB = CheckBrokenStoneArroundBubble(bubbleList, PosX - 1, PosY - 1);
			if(!isCollect && tempB) {
				bubbleList.Add(GamePlayDatas.Bubble_Tile[PosX, PosY]);
				isCollect = true;
			}
			tempB = CheckBrokenStoneArroundBubble(bubbleList, PosX, PosY - 1);
			if(!isCollect && tempB) {
				bubbleList.Add(GamePlayDatas.Bubble_Tile[PosX, PosY]);
				isCollect = true;
			}
		} else {
			tempB = CheckBrokenStoneArroundBubble(bubbleList, PosX - 1, PosY);
			if(!isCollect && tempB) {
				bubbleList.Add(GamePlayDatas.Bubble_Tile[PosX, PosY]);
				isCollect = true;
			}
			tempB = CheckBrokenStoneArroundBubble(bubbleList, PosX + 1, PosY);
			if(!isCollect && tempB) {
				bubbleList.Add(GamePlayDatas.Bubble_Tile[PosX, PosY]);
				isCollect = true;
			}
			tempB = CheckBrokenStoneArroundBubble(bubbleList, PosX + 1, PosY + 1);
			if(!isCollect && tempB) {
				bubbleList.Add(GamePlayDatas.Bubble_Tile[PosX, PosY]);
				isCollect = true;
			}
			tempB = CheckBrokenStoneArroundBubble(bubbleList, PosX, PosY + 1);
			if(!isCollect && tempB) {
				bubbleList.Add(GamePlayDatas.Bubble_Tile[PosX, PosY]);
				isCollect = true;
			}
			tempB = CheckBrokenStoneArroundBubble(bubbleList, PosX + 1, PosY - 1); 
			if(!isCollect && tempB) {
				bubbleList.Add(GamePlayDatas.Bubble_Tile[PosX, PosY]);
				isCollect = true;
			}
			tempB = CheckBrokenStoneArroundBubble(bubbleList, PosX, PosY - 1);
			if(!isCollect && tempB) {
				bubbleList.Add(GamePlayDatas.Bubble_Tile[PosX, PosY]);
				isCollect = true;
			}
		}

		return isCollect;
	}

	/// <summary>
	/// O43 and O44 both count as stone: each plays the break sound, is appended to the list and
	/// returns true; other cells return false without touching the list.
	/// </summary>
	public bool CheckBrokenStoneArroundBubble(List<Bubble> bubbleList, int posX, int posY) {
		if(posX >= 0 && posX < GamePlayDatas.Bubble_Tile.GetLength(0) 
			&& posY >= 0 && posY < GamePlayDatas.Bubble_Tile.GetLength(1) 
			&& GamePlayDatas.Bubble_Tile[posX, posY] != null
		) {
			if(GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.O43){
				AudioPlay_Manager.Brokenstone_Destroy();
				bubbleList.Add(GamePlayDatas.Bubble_Tile[posX, posY]);

				return true;
			}else if(GamePlayDatas.Bubble_Tile[posX, posY].CurrentBubbleType == Define_GamePlay.BubbleType.O44){
				AudioPlay_Manager.Brokenstone_Destroy();
				bubbleList.Add(GamePlayDatas.Bubble_Tile[posX, posY]);

				return true;
			}
		}

		return false;
	}


	#region 장애물 - 무당벌레

	/// <summary>
	/// Spawns a ladybug as a child 4 units toward the camera, scaled slightly wider than tall, and
	/// records it so DespawnLadybugBubble and Init can remove it.
	/// </summary>
	public void SetLadybugBubble() {
		AudioPlay_Manager.Ladybug_Appear();

		CurrentObstacle = Define_GamePlay.CurrentObstacle.LadyBug;
		isLadybug = true;
		Obstacle_Ladybug _ladybug = PoolManager.Pools["PoolManager"].Spawn("Obstacle_Ladybug").gameObject.GetComponent<Obstacle_Ladybug>();
		_ladybug.transform.parent = transform;
		_ladybug.transform.localPosition = new Vector3(0f, 0f, -4f);
		_ladybug.transform.localScale = new Vector3(2f, 1.8f, 1.8f);
		_ladybug.Init();
		LadyBug_Transform = _ladybug.transform;
	}

	/// <summary>
	/// Acts only on a ladybug that is still spawned; it is moved back under the pool before
	/// Despawn, and the flags are cleared.
	/// </summary>
	public void DespawnLadybugBubble() {
		if(LadyBug_Transform != null && PoolManager.Pools["PoolManager"].IsSpawned(LadyBug_Transform)) {
			LadyBug_Transform.parent = PoolManager.Pools["PoolManager"].transform;
			isLadybug = false;
			PoolManager.Pools["PoolManager"].Despawn(LadyBug_Transform);
			LadyBug_Transform = null;
			CurrentObstacle = Define_GamePlay.CurrentObstacle.None;
		}
	}

	#endregion

	#region 장애물 - 모기

	/// <summary>
	/// Mosquito setup mirrors the ladybug, but the mosquito also keeps a back-reference to this
	/// ball in _bubble.
	/// </summary>
	public void SetMosquitoBubble() {
		AudioPlay_Manager.Mosquito_Appear();

		CurrentObstacle = Define_GamePlay.CurrentObstacle.Mosquito;
		isMosquito = true;
		Obstacle_Mosquito _mosquito = PoolManager.Pools["PoolManager"].Spawn("Obstacle_Mosquito").gameObject.GetComponent<Obstacle_Mosquito>();
		_mosquito.transform.parent = transform;
		_mosquito.transform.localPosition = new Vector3(0f, 0f, -4f);
		_mosquito.transform.localScale = new Vector3(1f, 1f, 1f);
		_mosquito.Init();
		_mosquito._bubble = GetComponent<Bubble>();
		Mosquito_Transform = _mosquito.transform;
	}

	/// <summary>
	/// Same guarded despawn as the ladybug: the pool checks IsSpawned, so a reference that was
	/// already despawned elsewhere is left alone.
	/// </summary>
	public void DespawnMosquitoBubble() {
		if(Mosquito_Transform != null && PoolManager.Pools["PoolManager"].IsSpawned(Mosquito_Transform)) {
			Mosquito_Transform.parent = PoolManager.Pools["PoolManager"].transform;
			isMosquito = false;
			PoolManager.Pools["PoolManager"].Despawn(Mosquito_Transform);
			Mosquito_Transform = null;
			CurrentObstacle = Define_GamePlay.CurrentObstacle.None;
		}
	}
	#endregion

	#region 장애물 - 진드기

	/// <summary>
	/// Mite setup at scale 1.4, with a back-reference to this ball.
	/// </summary>
	public void SetMiteBubble() {
		AudioPlay_Manager.Mite_Appear();

		CurrentObstacle = Define_GamePlay.CurrentObstacle.Mite;
		isMite = true;
		Obstacle_Mite _mite = PoolManager.Pools["PoolManager"].Spawn("Obstacle_Mite").gameObject.GetComponent<Obstacle_Mite>();
		_mite.transform.parent = transform;
		_mite.transform.localPosition = new Vector3(0f, 0f, -4f);
		_mite.transform.localScale = new Vector3(1.4f, 1.4f, 1.4f);
		_mite.Init();
		_mite._bubble = GetComponent<Bubble>();
		Mite_Transform = _mite.transform;
	}

	/// <summary>
	/// If the mite is no longer spawned, only the local references are cleared; CurrentObstacle is
	/// left unchanged in that case.
	/// </summary>
	public void DespawnMiteBubble() {
		if(Mite_Transform != null) {
			if(PoolManager.Pools["PoolManager"].IsSpawned(Mite_Transform)) {
				Mite_Transform.parent = PoolManager.Pools["PoolManager"].transform;
				isMite = false;
				PoolManager.Pools["PoolManager"].Despawn(Mite_Transform);
				Mite_Transform = null;
				CurrentObstacle = Define_GamePlay.CurrentObstacle.None;
			} else {
				// Drops the stale reference so later null checks skip this mite.
				isMite = false;
				Mite_Transform = null;
			}
		}
	}
	#endregion

	#region 장애물 - 반딧불이


	/// <summary>
	/// The firefly is placed off-centre (0.2, 0.15) at scale 0.7 and keeps a back-reference to this
	/// ball.
	/// </summary>
	public void SetFireFlyBubble() {
		AudioPlay_Manager.FireFly_Appear();

		CurrentObstacle = Define_GamePlay.CurrentObstacle.FireFly;
		isFireFly = true;
		Obstacle_FireFly _firefly = PoolManager.Pools["PoolManager"].Spawn("Obstacle_FireFly").gameObject.GetComponent<Obstacle_FireFly>();
		_firefly.transform.parent = transform;
		_firefly.transform.localPosition = new Vector3(0.2f, 0.15f, -4f);
		_firefly.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
		_firefly.Init();
		_firefly._bubble = GetComponent<Bubble>();
		FireFly_Transform = _firefly.transform;
	}

	/// <summary>
	/// Plays the firefly death sound only when a spawned firefly is actually removed.
	/// </summary>
	public void DespawnFireFlyBubble() {
		if(FireFly_Transform != null && PoolManager.Pools["PoolManager"].IsSpawned(FireFly_Transform)) {
			AudioPlay_Manager.FireFly_Die();

			FireFly_Transform.parent = PoolManager.Pools["PoolManager"].transform;
			isFireFly = false;
			PoolManager.Pools["PoolManager"].Despawn(FireFly_Transform);
			FireFly_Transform = null;
			CurrentObstacle = Define_GamePlay.CurrentObstacle.None;
		}
	}

	#endregion

	/// <summary>
	/// Handles both crystal effects on their own: a spawned one is reset, reparented and despawned,
	/// an already-pooled one only has its reference cleared.
	/// </summary>
	public void DespawnCrystalBubble() {
		if(CurrentCrystal_Effect != null) { // 결정화 이펙트 디스포닝
			if(PoolManager.Pools["PoolManager"].IsSpawned(CurrentCrystal_Effect)) {
				CurrentCrystal_Effect.parent = PoolManager.Pools["PoolManager"].transform;
				CurrentCrystal_Effect.GetComponent<Obstacle_Crystal>().SetInit();
				isCrystal = false;
				PoolManager.Pools["PoolManager"].Despawn(CurrentCrystal_Effect);
				CurrentCrystal_Effect = null;
				CurrentObstacle = Define_GamePlay.CurrentObstacle.None;
			} else {
				CurrentCrystal_Effect = null;
			}
		} 

		if(NewCrystal_Effect != null) { // 결정화 이펙트 디스포닝
			if(PoolManager.Pools["PoolManager"].IsSpawned(NewCrystal_Effect)) {
				NewCrystal_Effect.parent = PoolManager.Pools["PoolManager"].transform;
				NewCrystal_Effect.GetComponent<Obstacle_Crystal>().SetInit();
				isCrystal = false;
				PoolManager.Pools["PoolManager"].Despawn(NewCrystal_Effect);
				NewCrystal_Effect = null;
				CurrentObstacle = Define_GamePlay.CurrentObstacle.None;
			} else {
				NewCrystal_Effect = null;
			}
		}
	}

	/// <summary>
	/// Despawns a still-spawned smoke overlay and clears the smoke flags.
	/// </summary>
	public void DespawnSmokeBubble() {
		if(Smoke_Transform != null && PoolManager.Pools["PoolManager"].IsSpawned(Smoke_Transform)) {
			Smoke_Transform.parent = PoolManager.Pools["PoolManager"].transform;
			isSmoke = false;
			PoolManager.Pools["PoolManager"].Despawn(Smoke_Transform);
			Smoke_Transform = null;
			CurrentObstacle = Define_GamePlay.CurrentObstacle.None;
		}
	}

	#region 장애물 - 가시
	/// <summary>
	/// The base sprite renderer is switched back on even when no spike was spawned, because
	/// SetBubbleImg hides it for O45.
	/// </summary>
	public void DespawnSpikeBubble() {
		if(PoolManager.Pools["PoolManager"].IsSpawned(Spike_Bubble)) {
			Spike_Bubble.parent = PoolManager.Pools["PoolManager"].transform;
			PoolManager.Pools["PoolManager"].Despawn(Spike_Bubble);
			Spike_Bubble = null;
		}
		BubbleImg.GetComponent<MeshRenderer>().enabled = true;
	}
	#endregion

	#region 장애물 - 회오리

	/// <summary>
	/// Same pattern as the spike: despawn if still spawned, then show the base sprite again.
	/// </summary>
	public void DespawnTornadoBubble() {
		if(PoolManager.Pools["PoolManager"].IsSpawned(Tornado_Bubble)) {
			Tornado_Bubble.parent = PoolManager.Pools["PoolManager"].transform;
			PoolManager.Pools["PoolManager"].Despawn(Tornado_Bubble);
			Tornado_Bubble = null;
		}
		BubbleImg.GetComponent<MeshRenderer>().enabled = true;
	}

	#endregion
	#region 장애물 - 얼음

	/// <summary>
	/// Same pattern for the ice overlay; ReturnBeforeColor clears Ice_Bubble beforehand so this is
	/// skipped when the ice breaks by itself.
	/// </summary>
	public void DespawnIceBubble() {
		if(PoolManager.Pools["PoolManager"].IsSpawned(Ice_Bubble)) {
			Ice_Bubble.parent = PoolManager.Pools["PoolManager"].transform;
			PoolManager.Pools["PoolManager"].Despawn(Ice_Bubble);
			Ice_Bubble = null;
		}
		BubbleImg.GetComponent<MeshRenderer>().enabled = true;
	}

	#endregion

	// 허니칩 보너스 총 개수를 채우기 위한 코드
	public void FindHoneyChipArroundD1Bubble(int posX, int posY) {
		// All six neighbours of the honeychip cell are passed to ResetBubble with no type or
		// bounds filter here, using the same even/odd stagger as the other neighbour walks.
		if(posY % 2 == 0) {
			gamePlay_DestroyBubble.ResetBubble(posX - 1, posY);
			gamePlay_DestroyBubble.ResetBubble(posX + 1, posY);
			gamePlay_DestroyBubble.ResetBubble(posX - 1, posY + 1);
			gamePlay_DestroyBubble.ResetBubble(posX, posY + 1);
			gamePlay_DestroyBubble.ResetBubble(posX - 1, posY - 1);
			gamePlay_DestroyBubble.ResetBubble(posX, posY - 1);
		} else {
			gamePlay_DestroyBubble.ResetBubble(posX - 1, posY);
			gamePlay_DestroyBubble.ResetBubble(posX + 1, posY);
			gamePlay_DestroyBubble.ResetBubble(posX + 1, posY + 1);
			gamePlay_DestroyBubble.ResetBubble(posX, posY + 1);
			gamePlay_DestroyBubble.ResetBubble(posX + 1, posY - 1);
			gamePlay_DestroyBubble.ResetBubble(posX, posY - 1);
		}
	}

	// 허니칩 보너스 일반 버블 기믹도 체크 하기 위한 코드
	public void FindHoneyChipArroundNormalBubble(int posX, int posY) {
		// Adds the balls found in a ring two steps from the honeychip to
		// gamePlay_DestroyBubble.HoneychipList; empty or out-of-range cells are skipped by
		// CheckHoneyChipArroundBubble.
		if(posY % 2 == 0) {
			CheckHoneyChipArroundBubble(posX - 1, posY - 2);
			CheckHoneyChipArroundBubble(posX - 2, posY - 1);
			CheckHoneyChipArroundBubble(posX - 2, posY);
			CheckHoneyChipArroundBubble(posX - 2, posY + 1);
			CheckHoneyChipArroundBubble(posX - 1, posY + 2);
			CheckHoneyChipArroundBubble(posX, posY + 2);
			CheckHoneyChipArroundBubble(posX, posY - 2);
			CheckHoneyChipArroundBubble(posX + 1, posY + 2);
			CheckHoneyChipArroundBubble(posX + 1, posY + 1);
			CheckHoneyChipArroundBubble(posX + 2, posY);
			CheckHoneyChipArroundBubble(posX + 1, posY - 2);
			CheckHoneyChipArroundBubble(posX + 1, posY - 1);
			CheckHoneyChipArroundBubble(posX, posY - 2);
		} else {
			CheckHoneyChipArroundBubble(posX - 1, posY - 2);
			CheckHoneyChipArroundBubble(posX - 1, posY - 1);
			CheckHoneyChipArroundBubble(posX - 2, posY);
			CheckHoneyChipArroundBubble(posX - 1, posY + 1);
			CheckHoneyChipArroundBubble(posX - 1, posY + 2);
			CheckHoneyChipArroundBubble(posX, posY - 2);
			CheckHoneyChipArroundBubble(posX, posY + 2);
			CheckHoneyChipArroundBubble(posX + 1, posY + 2);
			CheckHoneyChipArroundBubble(posX + 2, posY + 1);
			CheckHoneyChipArroundBubble(posX + 2, posY);
			CheckHoneyChipArroundBubble(posX + 2, posY - 1);
			CheckHoneyChipArroundBubble(posX - 1, posY - 2);
			CheckHoneyChipArroundBubble(posX + 1, posY - 2);
		}
	}

	/// <summary>
	/// Adds the cell's ball to HoneychipList only if the cell is in bounds and occupied.
	/// </summary>
	public void CheckHoneyChipArroundBubble(int posX, int posY) {
		if(posX >= 0 && posX < GamePlayDatas.Bubble_Tile.GetLength(0)
			&& posY >= 0 && posY < GamePlayDatas.Bubble_Tile.GetLength(1)
			&& GamePlayDatas.Bubble_Tile[posX, posY] != null) {
			gamePlay_DestroyBubble.HoneychipList.Add(GamePlayDatas.Bubble_Tile[posX, posY]);
		}
	}

	/// <summary>
	/// Breaks the honeychip when the shot colour matches it, or always for RainBowBall, M1 and
	/// FireBall: spawns its effect, clears its neighbourhood and its cell, removes its list entries
	/// and moves one count from BeforeCollect to Floating. A wrong colour only re-rolls the chip's
	/// colour and returns false.
	/// </summary>
	public bool CheckHoneyChipColor(Define_GamePlay.HoneyChipColorType honeyChipColor, Bubble honeyChipbubble) {
		bool isCheck = false;

		// Positions come from the FindHoneyChipBubble field and the list index from
		// honeyChipbubble; every caller in this file passes the field's value, so both refer to
		// the same chip.
		if(CurrentBubbleType == Define_GamePlay.BubbleType.Green_Bubble) {
			if(honeyChipColor == Define_GamePlay.HoneyChipColorType.Green) {
				isCheck = true;
				Transform effect_Honeychip = PoolManager.Pools["PoolManager"].Spawn("HoneyChip_Green");
				effect_Honeychip.position = new Vector3(FindHoneyChipBubble.transform.position.x, FindHoneyChipBubble.transform.position.y, FindHoneyChipBubble.transform.position.z - 10f);
				effect_Honeychip.localScale = new Vector3(1f, 1f, 1f);
				gamePlay_EffectManager.StartDelay_Effect(effect_Honeychip);

				FindHoneyChipArroundD1Bubble(FindHoneyChipBubble.PosX, FindHoneyChipBubble.PosY); // 라인에 포함되어있는 블록 모두 삭제
				FindHoneyChipArroundNormalBubble(FindHoneyChipBubble.PosX, FindHoneyChipBubble.PosY); // 허니칩 보너스 일반 버블 기믹도 체크 하기 위한 코드
				gamePlay_DestroyBubble.ResetBubble(FindHoneyChipBubble.PosX, FindHoneyChipBubble.PosY);

				// Removes list entries whose HoneyChipIdx equals the chip's index, marking them
				// active again first.
				for(int i = 0; i < gamePlay_BubbleSetter.HoneyChip_Obj_List.Count; i++) {
					if(gamePlay_BubbleSetter.HoneyChip_Obj_List[i].HoneyChipIdx == honeyChipbubble.HoneyChipIdx) {
						gamePlay_BubbleSetter.HoneyChip_Obj_List[i].isHoneyChipInActive = false;
						gamePlay_BubbleSetter.HoneyChip_Obj_List.RemoveAt(i);
					}
				}
				// The index is zeroed after the loop so later comparisons no longer match this
				// chip.
				honeyChipbubble.HoneyChipIdx = 0;

				// One chip moves from the pending count to the floating count; Before_ClearCheck
				// runs before and after SetClearCount so both see the new totals.
				gamePlay_GameClearManager.BeforeCollect_Count -= 1;
				gamePlay_GameClearManager.FloatingCollect_Count += 1;

				gamePlay_GameClearManager.Before_ClearCheck();
				gamePlay_GameClearManager.SetClearCount();
				gamePlay_GameClearManager.Before_ClearCheck();




			} else {
				// A wrong colour does not break the chip; SetHoneyChipImg gives it a different
				// colour from the current one.
				honeyChipbubble.SetHoneyChipImg();
			}
		} else if(CurrentBubbleType == Define_GamePlay.BubbleType.Purple_Bubble) {
			if(honeyChipColor == Define_GamePlay.HoneyChipColorType.Purple) {
				isCheck = true;
				Transform effect_Honeychip = PoolManager.Pools["PoolManager"].Spawn("HoneyChip_Purple");
				effect_Honeychip.position = new Vector3(FindHoneyChipBubble.transform.position.x, FindHoneyChipBubble.transform.position.y, FindHoneyChipBubble.transform.position.z - 10f);
				effect_Honeychip.localScale = new Vector3(1f, 1f, 1f);
				gamePlay_EffectManager.StartDelay_Effect(effect_Honeychip);
				
				FindHoneyChipArroundD1Bubble(FindHoneyChipBubble.PosX, FindHoneyChipBubble.PosY); // 라인에 포함되어있는 블록 모두 삭제
				FindHoneyChipArroundNormalBubble(FindHoneyChipBubble.PosX, FindHoneyChipBubble.PosY); // 허니칩 보너스 일반 버블 기믹도 체크 하기 위한 코드
				gamePlay_DestroyBubble.ResetBubble(FindHoneyChipBubble.PosX, FindHoneyChipBubble.PosY);
				
				for(int i = 0; i < gamePlay_BubbleSetter.HoneyChip_Obj_List.Count; i++) {
					if(gamePlay_BubbleSetter.HoneyChip_Obj_List[i].HoneyChipIdx == honeyChipbubble.HoneyChipIdx) {
						gamePlay_BubbleSetter.HoneyChip_Obj_List[i].isHoneyChipInActive = false;
						gamePlay_BubbleSetter.HoneyChip_Obj_List.RemoveAt(i);
					}
				}
				honeyChipbubble.HoneyChipIdx = 0;

				gamePlay_GameClearManager.BeforeCollect_Count -= 1;
				gamePlay_GameClearManager.FloatingCollect_Count += 1;


				gamePlay_GameClearManager.Before_ClearCheck();
				gamePlay_GameClearManager.SetClearCount();
				gamePlay_GameClearManager.Before_ClearCheck();
			} else {
				honeyChipbubble.SetHoneyChipImg();
			}
		} else if(CurrentBubbleType == Define_GamePlay.BubbleType.Red_Bubble) {
			if(honeyChipColor == Define_GamePlay.HoneyChipColorType.Red) {
				isCheck = true;
				Transform effect_Honeychip = PoolManager.Pools["PoolManager"].Spawn("HoneyChip_Red");
				effect_Honeychip.position = new Vector3(FindHoneyChipBubble.transform.position.x, FindHoneyChipBubble.transform.position.y, FindHoneyChipBubble.transform.position.z - 10f);
				effect_Honeychip.localScale = new Vector3(1f, 1f, 1f);
				gamePlay_EffectManager.StartDelay_Effect(effect_Honeychip);
				
				FindHoneyChipArroundD1Bubble(FindHoneyChipBubble.PosX, FindHoneyChipBubble.PosY); // 라인에 포함되어있는 블록 모두 삭제
				FindHoneyChipArroundNormalBubble(FindHoneyChipBubble.PosX, FindHoneyChipBubble.PosY); // 허니칩 보너스 일반 버블 기믹도 체크 하기 위한 코드
				gamePlay_DestroyBubble.ResetBubble(FindHoneyChipBubble.PosX, FindHoneyChipBubble.PosY);
				
				for(int i = 0; i < gamePlay_BubbleSetter.HoneyChip_Obj_List.Count; i++) {
					if(gamePlay_BubbleSetter.HoneyChip_Obj_List[i].HoneyChipIdx == honeyChipbubble.HoneyChipIdx) {
						gamePlay_BubbleSetter.HoneyChip_Obj_List[i].isHoneyChipInActive = false;
						gamePlay_BubbleSetter.HoneyChip_Obj_List.RemoveAt(i);
					}
				}
				honeyChipbubble.HoneyChipIdx = 0;

				gamePlay_GameClearManager.BeforeCollect_Count -= 1;
				gamePlay_GameClearManager.FloatingCollect_Count += 1;


				gamePlay_GameClearManager.Before_ClearCheck();
				gamePlay_GameClearManager.SetClearCount();
				gamePlay_GameClearManager.Before_ClearCheck();
			} else {
				honeyChipbubble.SetHoneyChipImg();
			}
		} else if(CurrentBubbleType == Define_GamePlay.BubbleType.Yellow_Bubble) {
			if(honeyChipColor == Define_GamePlay.HoneyChipColorType.Yellow) {
				isCheck = true;
				Transform effect_Honeychip = PoolManager.Pools["PoolManager"].Spawn("HoneyChip_Yellow");
				effect_Honeychip.position = new Vector3(FindHoneyChipBubble.transform.position.x, FindHoneyChipBubble.transform.position.y, FindHoneyChipBubble.transform.position.z - 10f);
				effect_Honeychip.localScale = new Vector3(1f, 1f, 1f);
				gamePlay_EffectManager.StartDelay_Effect(effect_Honeychip);
				
				FindHoneyChipArroundD1Bubble(FindHoneyChipBubble.PosX, FindHoneyChipBubble.PosY); // 라인에 포함되어있는 블록 모두 삭제
				FindHoneyChipArroundNormalBubble(FindHoneyChipBubble.PosX, FindHoneyChipBubble.PosY); // 허니칩 보너스 일반 버블 기믹도 체크 하기 위한 코드
				gamePlay_DestroyBubble.ResetBubble(FindHoneyChipBubble.PosX, FindHoneyChipBubble.PosY);
				
				for(int i = 0; i < gamePlay_BubbleSetter.HoneyChip_Obj_List.Count; i++) {
					if(gamePlay_BubbleSetter.HoneyChip_Obj_List[i].HoneyChipIdx == honeyChipbubble.HoneyChipIdx) {
						gamePlay_BubbleSetter.HoneyChip_Obj_List[i].isHoneyChipInActive = false;
						gamePlay_BubbleSetter.HoneyChip_Obj_List.RemoveAt(i);
					}
				}
				honeyChipbubble.HoneyChipIdx = 0;

				gamePlay_GameClearManager.BeforeCollect_Count -= 1;
				gamePlay_GameClearManager.FloatingCollect_Count += 1;


				gamePlay_GameClearManager.Before_ClearCheck();
				gamePlay_GameClearManager.SetClearCount();
				gamePlay_GameClearManager.Before_ClearCheck();
			} else {
				honeyChipbubble.SetHoneyChipImg();
			}
		} else if(CurrentBubbleType == Define_GamePlay.BubbleType.RainBowBall ||CurrentBubbleType == Define_GamePlay.BubbleType.M1 ||CurrentBubbleType == Define_GamePlay.BubbleType.FireBall ) {
			isCheck = true;
			Transform effect_Honeychip = null;
			if(honeyChipColor == Define_GamePlay.HoneyChipColorType.Green) {
				effect_Honeychip = PoolManager.Pools["PoolManager"].Spawn("HoneyChip_Green");
			} else if(honeyChipColor == Define_GamePlay.HoneyChipColorType.Purple) {
				effect_Honeychip = PoolManager.Pools["PoolManager"].Spawn("HoneyChip_Purple");
			} else if(honeyChipColor == Define_GamePlay.HoneyChipColorType.Red) {
				effect_Honeychip = PoolManager.Pools["PoolManager"].Spawn("HoneyChip_Red");
			} else if(honeyChipColor == Define_GamePlay.HoneyChipColorType.Yellow) {
				effect_Honeychip = PoolManager.Pools["PoolManager"].Spawn("HoneyChip_Yellow");
			}
			effect_Honeychip.position = new Vector3(FindHoneyChipBubble.transform.position.x, FindHoneyChipBubble.transform.position.y, FindHoneyChipBubble.transform.position.z - 10f);
			effect_Honeychip.localScale = new Vector3(1f, 1f, 1f);
			gamePlay_EffectManager.StartDelay_Effect(effect_Honeychip);

			FindHoneyChipArroundD1Bubble(FindHoneyChipBubble.PosX, FindHoneyChipBubble.PosY); // 라인에 포함되어있는 블록 모두 삭제
			FindHoneyChipArroundNormalBubble(FindHoneyChipBubble.PosX, FindHoneyChipBubble.PosY); // 허니칩 보너스 일반 버블 기믹도 체크 하기 위한 코드
			gamePlay_DestroyBubble.ResetBubble(FindHoneyChipBubble.PosX, FindHoneyChipBubble.PosY);

			for(int i = 0; i < gamePlay_BubbleSetter.HoneyChip_Obj_List.Count; i++) {
				if(gamePlay_BubbleSetter.HoneyChip_Obj_List[i].HoneyChipIdx == honeyChipbubble.HoneyChipIdx) {
					gamePlay_BubbleSetter.HoneyChip_Obj_List[i].isHoneyChipInActive = false;
					gamePlay_BubbleSetter.HoneyChip_Obj_List.RemoveAt(i);
				}
			}
			honeyChipbubble.HoneyChipIdx = 0;

			gamePlay_GameClearManager.BeforeCollect_Count -= 1;
			gamePlay_GameClearManager.FloatingCollect_Count += 1;

			gamePlay_GameClearManager.Before_ClearCheck();
			gamePlay_GameClearManager.SetClearCount();
			gamePlay_GameClearManager.Before_ClearCheck();
		}
		// True means the chip broke; callers then set the finder's isHoneyChipBreak flag.
		return isCheck;
	}
}
