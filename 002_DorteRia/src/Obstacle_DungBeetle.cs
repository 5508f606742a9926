/*
 * Dung beetle obstacle that, over about 3 s after Init, turns the shooter's ready and next bubbles
 * into dung bubbles. It raises isDungBeetle on GamePlay_DestroyBubble and finally sets the game
 * state to ready. Hits count down DungBeetle_HP through SetDungBeetle_HP; running out plays the
 * out animation, while Kill_Start or DestroyObstacle plays the disappear animation. Each exit path
 * restores both bubbles' images and their local position (0, 0, -2), then returns the beetle to
 * the pool.
 */
using UnityEngine;
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;

public class Obstacle_DungBeetle : ObstacleBase{
	public GameObject Appear_Anim;
	public GameObject Start_Anim;
	public GameObject Idle_Anim;
	public GameObject Out_Anim;
	public GameObject DisAppear_Anim;

	public GameObject ReadyBubble_Anim;
	public GameObject ChangeBubble_Anim;

	public GameObject Dung_Out;

	GamePlay_ShootManager gamePlay_ShootManager;
	GamePlay_DestroyBubble gamePlay_DestroyBubble;

	/// <summary>
	/// Starts at 4 and is reset to 4 on exit. AddDungBeetle_HP sets it to 5.
	/// </summary>
	public int DungBeetle_HP = 4;

	void Start()
	{
	}

	public void Init()
	{
		if(gamePlay_ShootManager == null)
		{
			gamePlay_ShootManager = GameObject.Find ("GamePlay_ShootManager").GetComponent<GamePlay_ShootManager> ();
		}

		if(gamePlay_DestroyBubble == null)
		{
			gamePlay_DestroyBubble = GameObject.Find ("GamePlay_DestroyBubble").GetComponent<GamePlay_DestroyBubble> ();
		}
		DungBeetleObstacle_Start ();
	}

	public void DungBeetle_DungOut()
	{
		StartCoroutine (DungBeetle_DungOut_Coroutine ());
	}

	public IEnumerator DungBeetle_DungOut_Coroutine()
	{
		Transform pos = gamePlay_ShootManager.mReadyBubble.transform;
		// Shown at the ready bubble, 0.5 units toward negative z, for 0.5 s.
		Dung_Out.transform.position = new Vector3 (pos.position.x , pos.position.y , pos.position.z - 0.5f);
		Dung_Out.SetActive (true);
		yield return new WaitForSeconds (0.5f);
		Dung_Out.SetActive (false);
	}

	public void DungBeetleObstacle_Start()
	{
		// Kept true until the idle animation starts, 3 s later.
		gamePlay_ShootManager.isDungBeetle_Start = true;
		DungBeetle_Anim_Init ();
		Appear_Anim.SetActive (true);

		StartCoroutine ("StartStayAnim");
	}

	IEnumerator StartStayAnim()
	{
		// Timeline: appear for 1.5 s, start animation for 0.5 s, then the bubble overlays, sound
		// and dung sprites. After 1 s more comes idle, the flag clears, the sprites are set again
		// and the state becomes ready.
		yield return new WaitForSeconds(1.5f);
		DungBeetle_Anim_Init ();
		Start_Anim.SetActive (true);

		yield return new WaitForSeconds(0.5f);

		ChangeBubble_Anim.SetActive (true);
		ReadyBubble_Anim.SetActive (true);
		AudioPlay_Manager.DungBeetle_DungStart ();

		gamePlay_ShootManager.mReadyBubble.BubbleImg.SetSprite ("Bubble_Dung");
		gamePlay_ShootManager.mChangeBubble.BubbleImg.SetSprite ("Bubble_Dung");

		gamePlay_DestroyBubble.isDungBeetle = true;
		gamePlay_DestroyBubble.isDungBeetle_Animationing = false;

		yield return new WaitForSeconds(1f);

		DungBeetle_Anim_Init ();
		Idle_Anim.SetActive (true);
		gamePlay_ShootManager.isDungBeetle_Start = false;
		gamePlay_ShootManager.mReadyBubble.BubbleImg.SetSprite ("Bubble_Dung");
		gamePlay_ShootManager.mChangeBubble.BubbleImg.SetSprite ("Bubble_Dung");

		GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_READY;
	}

	public void DespawnDungBeetle()
	{
		DungBeetle_Anim_Init ();
		PoolManager.Pools["PoolManager"].Despawn (this.transform);
	}

	public void SetDungBeetle_HP()
	{
		// From 4, four calls reach 0 and the fifth clears isDungBeetle, resets HP to 4 and starts
		// the out animation.
		if (DungBeetle_HP > 0) {
			-- DungBeetle_HP;
		}
		else {
			gamePlay_DestroyBubble.isDungBeetle = false;
			DungBeetle_HP = 4;
			DungBeetleObstacle_Out ();
		}
	}

	public void AddDungBeetle_HP()
	{
		DungBeetle_HP = 5;
	}

	public override void DestroyImmidiate()
	{
		gamePlay_DestroyBubble.isDungBeetle = false;
		DungBeetle_HP = 4;

		DungBeetle_Anim_Init ();
		DisAppear_Anim.SetActive (true);

		gamePlay_ShootManager.mReadyBubble.SetBubbleImg ();
		gamePlay_ShootManager.mReadyBubble.transform.localPosition = new Vector3(0f , 0f , -2f);
		// mChangeBubble is checked for null here, while mReadyBubble is used without a check.
		if(gamePlay_ShootManager.mChangeBubble != null)
		{
			gamePlay_ShootManager.mChangeBubble.SetBubbleImg ();
			gamePlay_ShootManager.mChangeBubble.transform.localPosition = new Vector3(0f , 0f , -2f);
		}

		PoolManager.Pools["PoolManager"].Despawn (this.transform);
	}

	public void DestroyObstacle()
	{
		gamePlay_DestroyBubble.isDungBeetle = false;

		// If the long-guide item is active but its guide line effect is gone, the line is spawned
		// again.
		if(gamePlay_ShootManager.gamePlay_ItemManager.isUsingLongGuide == true
			&& gamePlay_ShootManager.gamePlay_EffectManager.Canon_GuideLine_Effect == null)
		{
			print("No");
			gamePlay_ShootManager.gamePlay_EffectManager.LongGuideLine_Effect_Spawn();
		}
		DungBeetle_HP = 4;
		DungBeetleObstacle_End ();
	}

	public void DungBeetleObstacle_End()
	{
		DungBeetle_Anim_Init ();
		DisAppear_Anim.SetActive (true);

		StartCoroutine ("StartDisappearAnim");
	}

	/// <summary>
	/// Bubble images are restored at once, before the 0.5 s wait, so the dung sprites vanish as the
	/// animation starts.
	/// </summary>
	IEnumerator StartDisappearAnim()
	{
		gamePlay_ShootManager.mReadyBubble.SetBubbleImg ();
		gamePlay_ShootManager.mReadyBubble.transform.localPosition = new Vector3(0f , 0f , -2f);
		if(gamePlay_ShootManager.mChangeBubble != null)
		{
			gamePlay_ShootManager.mChangeBubble.SetBubbleImg ();
			gamePlay_ShootManager.mChangeBubble.transform.localPosition = new Vector3(0f , 0f , -2f);
		}
		AudioPlay_Manager.DungBeetle_DisAppear ();
		yield return new WaitForSeconds (0.5f);
		DespawnDungBeetle ();
	}

	public void DungBeetleObstacle_Out()
	{
		DungBeetle_Anim_Init ();
		Out_Anim.SetActive (true);

		StartCoroutine ("StartOutAnim");
	}

	IEnumerator StartOutAnim()
	{
		gamePlay_ShootManager.mReadyBubble.SetBubbleImg ();
		gamePlay_ShootManager.mReadyBubble.transform.localPosition = new Vector3(0f , 0f , -2f);
		if(gamePlay_ShootManager.mChangeBubble != null)
		{
			gamePlay_ShootManager.mChangeBubble.SetBubbleImg ();
			gamePlay_ShootManager.mChangeBubble.transform.localPosition = new Vector3(0f , 0f , -2f);
		}
		AudioPlay_Manager.DungBeetle_Die ();
		// The out path waits 1.5 s, longer than the 0.5 s disappear path.
		yield return new WaitForSeconds (1.5f);
		DespawnDungBeetle ();
	}

	public void Kill_Start()
	{
		StartCoroutine ("Kill_Start_Coroutine");
	}

	IEnumerator Kill_Start_Coroutine()
	{
		yield return new WaitForSeconds (0.1f);
		DestroyObstacle ();
	}

	public void DungBeetle_Anim_Init()
	{
		// The five state animations are turned off only when active, while the two bubble overlays
		// are always turned off.
		if (Appear_Anim.activeSelf) {
			Appear_Anim.SetActive (false);
		}

		if (DisAppear_Anim.activeSelf) {
			DisAppear_Anim.SetActive (false);
		}

		if (Idle_Anim.activeSelf) {
			Idle_Anim.SetActive (false);
		}

		if (Out_Anim.activeSelf) {
			Out_Anim.SetActive (false);
		}

		if (Start_Anim.activeSelf) {
			Start_Anim.SetActive (false);
		}

		ChangeBubble_Anim.SetActive (false);
		ReadyBubble_Anim.SetActive (false);
	}
}
