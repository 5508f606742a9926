/*
 * Firefly obstacle bound to a bubble. After Init it plays the appear animation, and 2 s later
 * SetFireFly_HP gives the bubble a random type from GamePlay_DestroyBubble's list, updates its
 * image and plays the matching color-change animation. Kill_Start or DestroyObstacle plays the
 * disappear animation, hides the firefly and asks the bubble to despawn it.
 * FireFlyObstacle_Destroy instead detaches the firefly to the pool and despawns it after 2 s.
 */
using UnityEngine;
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;

public class Obstacle_FireFly : ObstacleBase {
	GamePlay_DestroyBubble gamePlay_DestroyBubble;

	public GameObject Appear_Anim;
	public GameObject Change_Green_Anim;
	public GameObject Change_Purple_Anim;
	public GameObject Change_Yellow_Anim;
	public GameObject Change_Red_Anim;
	public GameObject DisAppear_Anim;

	public Bubble _bubble;

	void Start()
	{
	}

	public void Init()
	{
		if(gamePlay_DestroyBubble == null)
		{
			gamePlay_DestroyBubble = GameObject.Find ("GamePlay_DestroyBubble").GetComponent<GamePlay_DestroyBubble> ();
		}

		FireFlyObstacle_Start ();
	}

	public void SetFireFly_HP()
	{
		// Nothing changes when the list is null.
		if (gamePlay_DestroyBubble.bubbleTypeList != null) {
			int num = Random.Range (0, gamePlay_DestroyBubble.bubbleTypeList.Count);

			// The firefly is detached and the bubble's FireFly_Transform cleared while the type
			// and image change, then both links are restored.
			this.transform.parent = PoolManager.Pools ["PoolManager"].transform;
			_bubble.FireFly_Transform = null;
			_bubble.CurrentBubbleType = gamePlay_DestroyBubble.bubbleTypeList [num];
			_bubble.SetBubbleImg ();
			_bubble.FireFly_Transform = this.transform;
			this.transform.parent = _bubble.transform;

			_bubble.isFireFly = true;

			FireFly_Anim_Init ();

			// Only the four listed colors get a change animation and sound; any other type changes
			// with no animation.
			if (gamePlay_DestroyBubble.bubbleTypeList[num] == Define_GamePlay.BubbleType.Green_Bubble) {
				Change_Green_Anim.SetActive (true);
				AudioPlay_Manager.FireFly_ChangeColor ();
			} else if (gamePlay_DestroyBubble.bubbleTypeList[num] == Define_GamePlay.BubbleType.Red_Bubble) {
				Change_Red_Anim.SetActive (true);
				AudioPlay_Manager.FireFly_ChangeColor ();
			} else if (gamePlay_DestroyBubble.bubbleTypeList[num] == Define_GamePlay.BubbleType.Yellow_Bubble) {
				Change_Yellow_Anim.SetActive (true);
				AudioPlay_Manager.FireFly_ChangeColor ();
			} else if (gamePlay_DestroyBubble.bubbleTypeList[num] == Define_GamePlay.BubbleType.Purple_Bubble) {
				Change_Purple_Anim.SetActive (true);
				AudioPlay_Manager.FireFly_ChangeColor ();
			}
		}
	}

	public void FireFlyObstacle_Destroy()
	{
		// Detached from the bubble first, so the despawn below removes only the firefly.
		this.transform.parent = PoolManager.Pools ["PoolManager"].transform;

		FireFly_Anim_Init ();
		DisAppear_Anim.SetActive (true);

		StartCoroutine ("Destroy_DisappearAnim");
	}

	IEnumerator Destroy_DisappearAnim()
	{
		yield return new WaitForSeconds (2f);

		FireFly_Anim_Init ();
		PoolManager.Pools["PoolManager"].Despawn (this.transform);
	}

	public void FireFlyObstacle_Start()
	{
		FireFly_Anim_Init ();
		Appear_Anim.SetActive (true);

		StartCoroutine ("StartStayAnim");
	}

	IEnumerator StartStayAnim()
	{
		yield return new WaitForSeconds(2.0f);

		FireFly_Anim_Init ();
		SetFireFly_HP ();
	}

	public void DespawnFireFly()
	{
		FireFly_Anim_Init ();
		this.gameObject.SetActive(false);
		// The bubble's DespawnFireFlyBubble ends this path, rather than a pool despawn of the
		// firefly itself.
		_bubble.DespawnFireFlyBubble ();
	}

	public override void DestroyImmidiate()
	{
		FireFly_Anim_Init ();
		DisAppear_Anim.SetActive (true);

		FireFly_Anim_Init ();
		this.gameObject.SetActive(false);
		_bubble.DespawnFireFlyBubble ();
	}

	public void DestroyObstacle()
	{
		FireFlyObstacle_End ();
	}

	public void FireFlyObstacle_End()
	{
		FireFly_Anim_Init ();
		DisAppear_Anim.SetActive (true);
		StartCoroutine ("StartDisappearAnim");
	}

	IEnumerator StartDisappearAnim()
	{
		AudioPlay_Manager.FireFly_Die ();
		yield return new WaitForSeconds (0.5f);

		DespawnFireFly ();
	}

	public void Kill_Start()
	{
		StartCoroutine ("Kill_Start_Coroutine");
	}

	IEnumerator Kill_Start_Coroutine()
	{
		// The 0.1 s delay runs before DestroyObstacle starts the disappear sequence.
		yield return new WaitForSeconds (0.1f);
		DestroyObstacle ();
	}

	public void FireFly_Anim_Init()
	{
		Appear_Anim.SetActive (false);
		DisAppear_Anim.SetActive (false);
		Change_Green_Anim.SetActive (false);
		Change_Purple_Anim.SetActive (false);
		Change_Yellow_Anim.SetActive (false);
		Change_Red_Anim.SetActive (false);
	}
}
