/*
 * Dragonfly obstacle that picks a random facing in Init, plays its start animation and after 1 s
 * switches to flying. While flying, Update bobs it up and down around its start height and moves
 * it sideways, turning around at x = ±2.8. A shot bubble entering its trigger kills it. For any
 * type but FireBall, the bubble is also burst with a color effect and despawned. Every kill path
 * ends with the collider re-enabled and the dragonfly despawned to the pool.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using PathologicalGames;

public class Obstacle_DragonFly : ObstacleBase {

	public enum Fly_AnimType{
		Start = 0,
		Kill = 1,
		Move = 2,
	}

	GamePlay_ShootManager gamePlay_ShootManager;

	/// <summary>
	/// Start position saved in Init; Wave uses its y and z as the centre of the bob.
	/// </summary>
	float m_fHeightVec;     // up, Down Vector
	Vector3 m_vStartPos;    // 초기 위치 값

	bool m_bIsWaveOn;

	/// <summary>
	/// Sign of horizontal motion: -1 moves left, 1 moves right.
	/// </summary>
	int m_iDir;

	float m_fDeltaPower_X = 1f;        // Move Horizontal Power
	float m_fDeltaPower_Y = 0.1f;       // wave Power

	float angle;

	float m_fWidthVec = 1f;        // Horizontal Move Vector
	int upDown = 1;
	/// <summary>
	/// Facing that was last set: 0 for rotation 0, 1 for y rotation 180. MoveHorizontal checks it
	/// so it turns only once per edge.
	/// </summary>
	int Direction_int;
	public CircleCollider2D mCircleCollider2D;

	public GameObject Start_Anim;
	public GameObject Move_Anim;
	public GameObject Kill_Anim;

	public void Init()
	{
		if(gamePlay_ShootManager == null)
		{
			gamePlay_ShootManager = GameObject.Find("GamePlay_ShootManager").GetComponent<GamePlay_ShootManager>();
		}

		SetAnimation (Fly_AnimType.Start);
		SetDir ();
		SetStartPos ();
	}

	public void SetAnimation(Fly_AnimType AnimType)
	{
		if (Start_Anim.activeSelf) {
			Start_Anim.SetActive (false);
		}

		if (Move_Anim.activeSelf) {
			Move_Anim.SetActive (false);
		}

		if (Kill_Anim.activeSelf) {
			Kill_Anim.SetActive (false);
		}

		if (AnimType == Fly_AnimType.Start) {
			Start_Anim.SetActive (true);
			// Flight does not begin until this coroutine switches to Move, which sets m_bIsWaveOn.
			StartCoroutine ("SetMoveCoroutine");
		} else if (AnimType == Fly_AnimType.Move) {
			Move_Anim.SetActive (true);
			m_bIsWaveOn = true;
		} else if (AnimType == Fly_AnimType.Kill) {
			Kill_Anim.SetActive (true);
		}
	}

	IEnumerator SetMoveCoroutine()
	{
		yield return new WaitForSeconds (1f);
		SetAnimation (Fly_AnimType.Move);
	}

	private void SetStartPos()
	{
		m_vStartPos = this.transform.localPosition;
	}

	private void SetDir()
	{
		// Random 0 faces rotation 0 and moves left (m_iDir -1); random 1 turns 180 degrees on y
		// and keeps m_iDir at 1, moving right.
		m_iDir = Random.Range (0, 2);        // 0 -> left , 1 -> right

		if (m_iDir == 0)
		{
			this.transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
			m_iDir = -1;
			Direction_int = 0;
		}
		else 
		{
			this.transform.eulerAngles = new Vector3(0.0f, 180.0f, 0.0f);
			Direction_int = 1;
		}
	}

	void Update()
	{
		if (!m_bIsWaveOn)
			return;
		
		// Wave runs first: it rewrites y and z from the start position and keeps x, then
		// MoveHorizontal shifts x.
		Wave ();
		MoveHorizontal ();

	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if(other.gameObject.GetComponent<Bubble>() != null)
		{
			if(other.gameObject.GetComponent<Bubble> ().isShoot == true)
			{
				// A FireBall is neither burst nor despawned here, and the collider stays on; only
				// the dragonfly is killed.
				if(other.gameObject.GetComponent<Bubble> ().CurrentBubbleType != Define_GamePlay.BubbleType.FireBall)
				{
					if(GamePlayDatas.GameMode == GamePlayDatas.GameMode_Boss)
					{
						gamePlay_ShootManager.Check_BossMode_ShootingCount ();
					}

					Effect_BubbleDestroyed(other.transform, other.GetComponent<Bubble> ().CurrentBubbleType);

					other.gameObject.GetComponent<Bubble> ().SetReadyState ();
					PoolManager.Pools ["PoolManager"].Despawn (other.transform);

					// Disabling the collider stops further bubbles from triggering a second kill
					// during the death delay.
					this.mCircleCollider2D.enabled = false;
					m_bIsWaveOn = false;
					Kill_Start ();
				}
				else
				{
					m_bIsWaveOn = false;
					Kill_Start ();
				}
			}
		}
	}

	void MoveHorizontal()
	{
		Vector3 vPos =this.transform.localPosition;

		// Speed is m_fDeltaPower_X units per second, so 1 unit/s; for example, at 60 fps each
		// frame moves about 0.0167 units.
		m_fWidthVec = Time.deltaTime * m_fDeltaPower_X;

		if (m_iDir == -1)
			m_fWidthVec = -1f * m_fWidthVec;

		vPos.x += m_fWidthVec;
		this.transform.localPosition = vPos;

		if (this.transform.localPosition.x < -2.8f) {

			// Past the left edge but already facing right: it is still moving back in, so it is
			// not flipped again every frame.
			if (Direction_int == 1)
				return;

			m_iDir = -1 * m_iDir;
			this.transform.eulerAngles = new Vector3(0.0f, 180.0f, 0.0f);
			Direction_int = 1;

		} else if (this.transform.localPosition.x > 2.8f) {

			if (Direction_int == 0)
				return;

			m_iDir = -1 * m_iDir;
			this.transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
			Direction_int = 0;
		}
	}

	void Wave()
	{
		if (!m_bIsWaveOn)
			return;

		// The angle advances 200 degrees per second, so one full bob takes 1.8 s. Height swings by
		// 0.5 around the start y; at angle 90 the fly sits 0.5 above it.
		angle += Time.deltaTime * 200.0f;
		float offset = Mathf.Sin(angle * Mathf.Deg2Rad);
		this.transform.localPosition = new Vector3(this.transform.localPosition.x ,m_vStartPos.y + offset * 0.5f, m_vStartPos.z);
	}

	public override void DestroyImmidiate()
	{
		SetAnimation (Fly_AnimType.Kill);
		this.mCircleCollider2D.enabled = true;

		PoolManager.Pools ["PoolManager"].Despawn (this.transform);
	}

	public void DestroyObstacle()
	{
		FlyObstacle_End ();
	}

	public void FlyObstacle_End()
	{
		Kill_Fly ();
	}

	IEnumerator StartDisappearAnim()
	{
		AudioPlay_Manager.Butterfly_DisAppear ();
		yield return new WaitForSeconds (0.5f);
		PoolManager.Pools ["PoolManager"].Despawn (this.transform);
	}

	public void Kill_Start()
	{
		StartCoroutine ("Kill_Start_Coroutine");
	}

	IEnumerator Kill_Start_Coroutine()
	{
		yield return new WaitForSeconds (0.1f);
		AudioPlay_Manager.InGame_Play_Fly_Hit ();
		Kill_Fly ();
	}

	public void Kill_Fly()
	{
		SetAnimation (Fly_AnimType.Kill);
		StartCoroutine ("kill_delay");
	}

	IEnumerator kill_delay()
	{
		yield return new WaitForSeconds (0.5f);
		// The collider is restored before despawn so a reused pooled instance can be hit again.
		this.mCircleCollider2D.enabled = true;
		PoolManager.Pools ["PoolManager"].Despawn (this.transform);
	}

	public void Effect_BubbleDestroyed(Transform _transform, Define_GamePlay.BubbleType bubbleType)
	{
		Transform newEffect = null;
		// RainBowBall and FireBall share the rainbow effect, and any type not listed falls back to
		// the yellow effect.
		if(bubbleType == Define_GamePlay.BubbleType.RainBowBall)
		{
			newEffect = PoolManager.Pools["PoolManager"].Spawn ("Eff_Rainbow_one");
		}
		else if(bubbleType == Define_GamePlay.BubbleType.FireBall)
		{
			newEffect = PoolManager.Pools["PoolManager"].Spawn ("Eff_Rainbow_one");
		}
		else if(bubbleType == Define_GamePlay.BubbleType.Green_Bubble)
		{
			newEffect = PoolManager.Pools["PoolManager"].Spawn ("Eff_Bubble_G");
		}
		else if(bubbleType == Define_GamePlay.BubbleType.Purple_Bubble)
		{
			newEffect = PoolManager.Pools["PoolManager"].Spawn ("Eff_Bubble_P");
		}
		else if(bubbleType == Define_GamePlay.BubbleType.Red_Bubble)
		{
			newEffect = PoolManager.Pools["PoolManager"].Spawn ("Eff_Bubble_R");
		}
		else if(bubbleType == Define_GamePlay.BubbleType.Yellow_Bubble)
		{
			newEffect = PoolManager.Pools["PoolManager"].Spawn ("Eff_Bubble_Y");
		}
		else
		{
			newEffect = PoolManager.Pools["PoolManager"].Spawn ("Eff_Bubble_Y");
		}

		// Placed at the bubble's position shifted 10 units toward negative z.
		newEffect.position = new Vector3 (_transform.position.x, _transform.position.y, _transform.position.z - 10f);
		newEffect.localScale = new Vector3 (1f, 1f, 1f);
		newEffect.GetComponent<ParticleSystem> ().Play ();

		// Run on the pool component, since coroutines on this object stop when it is despawned and
		// deactivated.
		PoolManager.Pools["PoolManager"].StartCoroutine (ResetItem (newEffect, 1f));
	}

	IEnumerator ResetItem(Transform effect , float time)
	{
		yield return new WaitForSeconds (time);
		effect.GetComponent<ParticleSystem> ().Stop ();
		effect.parent = PoolManager.Pools["PoolManager"].transform;
		PoolManager.Pools["PoolManager"].Despawn (effect);
		effect = null;
	}
}
