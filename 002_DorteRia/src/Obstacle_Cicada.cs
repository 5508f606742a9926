/*
 * Cicada obstacle that, once Init has cached the destroy-bubble and cannon components, faces a
 * random side, narrows the cannon's aim limits and plays its appear animation, then its stay
 * animation. Hits count down Cicada_HP through SetCicada_HP. Running out of HP plays the out
 * animation, while Kill_Start or DestroyObstacle plays the disappear animation. Both exits clear
 * isCicada on GamePlay_DestroyBubble, put the aim limits back to 60/300 and return the object to
 * the "PoolManager" pool.
 */
using UnityEngine;
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;

public class Obstacle_Cicada : ObstacleBase{
	GamePlay_DestroyBubble gamePlay_DestroyBubble;
	GamePlay_Canon_Top gamePlay_Canon_Top;

	public GameObject Appear_Anim;
	public GameObject Stay_Anim;
	public GameObject Out_Anim;
	public GameObject DisAppear_Anim;

	/// <summary>
	/// Hit counter; every exit path and AddCicada_HP put it back to 4.
	/// </summary>
	int Cicada_HP = 4;

	void Start()
	{
	}

	public void Init()
	{
		if(gamePlay_DestroyBubble == null)
		{
			gamePlay_DestroyBubble = GameObject.Find ("GamePlay_DestroyBubble").GetComponent<GamePlay_DestroyBubble> ();
		}

		if(gamePlay_Canon_Top == null)
		{
			gamePlay_Canon_Top = GameObject.Find ("Canon_Top").GetComponent<GamePlay_Canon_Top> ();
		}
		CicadaObstacle_Start ();
	}

	public void CicadaObstacle_Start()
	{
		// The int overload of Random.Range excludes its max, so Dir is 0 or 1. For 0 the sprite is
		// mirrored by a negative x scale and the limits become 60/359; for 1 they become 1/300.
		int Dir = Random.Range (0,2);
		if(Dir == 0)
		{
			this.transform.localScale = new Vector3(-1.0f , 1.0f , 1.0f);

			gamePlay_Canon_Top.Shoot_AimInit ();

			gamePlay_Canon_Top.L_Aim = 60f;
			gamePlay_Canon_Top.R_Aim = 359f;
		}
		else
		{
			this.transform.localScale = new Vector3(1.0f , 1.0f , 1.0f);

			gamePlay_Canon_Top.Shoot_AimInit ();

			gamePlay_Canon_Top.L_Aim = 1f;
			gamePlay_Canon_Top.R_Aim = 300f;
		}

		Appear_Anim.SetActive (true);
		Stay_Anim.SetActive (false);
		DisAppear_Anim.SetActive (false);
		Out_Anim.SetActive (false);

		// Started by name so the End and Out paths can stop it with StopCoroutine(string).
		StartCoroutine ("StartStayAnim");
	}

	IEnumerator StartStayAnim()
	{
		yield return new WaitForSeconds(2.0f);

		Appear_Anim.SetActive (false);
		Stay_Anim.SetActive (true);
		DisAppear_Anim.SetActive (false);
		Out_Anim.SetActive (false);
	}

	public void DespawnCicada()
	{
		Appear_Anim.SetActive (false);
		Stay_Anim.SetActive (false);
		DisAppear_Anim.SetActive (false);
		Out_Anim.SetActive (false);

		PoolManager.Pools ["PoolManager"].Despawn (this.transform);
	}

	public void SetCicada_HP()
	{
		// Only a call made at zero triggers the exit. From 4, calls one to four bring the counter
		// to 0, and the fifth clears isCicada, resets it to 4 and starts the out animation.
		if (Cicada_HP > 0) {
			-- Cicada_HP;
		}
		else {
			gamePlay_DestroyBubble.isCicada = false;
			Cicada_HP = 4;
			CicadaObstacle_Out ();
		}
	}

	public void AddCicada_HP()
	{
		Cicada_HP = 4;
	}

	public override void DestroyImmidiate()
	{
		gamePlay_DestroyBubble. isCicada = false;
		Cicada_HP = 4;

		gamePlay_Canon_Top.L_Aim = 60f;
		gamePlay_Canon_Top.R_Aim = 300f;

		Appear_Anim.SetActive (false);
		Stay_Anim.SetActive (false);
		DisAppear_Anim.SetActive (false);
		Out_Anim.SetActive (false);

		PoolManager.Pools ["PoolManager"].Despawn (this.transform);
	}

	public void DestroyObstacle()
	{
		gamePlay_DestroyBubble. isCicada = false;
		Cicada_HP = 4;
		CicadaObstacle_End ();
	}

	public void CicadaObstacle_End()
	{
		gamePlay_Canon_Top.L_Aim = 60f;
		gamePlay_Canon_Top.R_Aim = 300f;

		Appear_Anim.SetActive (false);
		Stay_Anim.SetActive (false);
		DisAppear_Anim.SetActive (true);
		Out_Anim.SetActive (false);

		// Stops the pending stay switch, which would otherwise re-show Stay_Anim over the
		// disappear animation.
		StopCoroutine ("StartStayAnim");
		StartCoroutine ("StartDisappearAnim");
	}

	IEnumerator StartDisappearAnim()
	{
		AudioPlay_Manager.Cicada_DisAppear ();
		yield return new WaitForSeconds (0.5f);
		DespawnCicada ();
	}

	public void CicadaObstacle_Out()
	{
		gamePlay_Canon_Top.L_Aim = 60f;
		gamePlay_Canon_Top.R_Aim = 300f;

		Appear_Anim.SetActive (false);
		Stay_Anim.SetActive (false);
		DisAppear_Anim.SetActive (false);
		Out_Anim.SetActive (true);

		StopCoroutine ("StartStayAnim");
		StartCoroutine ("StartOutAnim");
	}

	/// <summary>
	/// Uses the same sound as the disappear path but waits 1 s before despawning.
	/// </summary>
	IEnumerator StartOutAnim()
	{
		AudioPlay_Manager.Cicada_DisAppear ();
		yield return new WaitForSeconds (1f);
		DespawnCicada ();
	}

	public void Kill_Start()
	{
		StartCoroutine ("Kill_Start_Coroutine");
	}

	/// <summary>
	/// The 0.1 s delay runs before DestroyObstacle clears isCicada.
	/// </summary>
	IEnumerator Kill_Start_Coroutine()
	{
		yield return new WaitForSeconds (0.1f);
		DestroyObstacle ();
	}
}
