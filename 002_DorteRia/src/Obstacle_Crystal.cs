/*
 * Crystal overlay for a bubble that shows an idle, change or destroy animation, keeping at most
 * one visible through CrystalAnim_Init. The destroy path ends by asking the bound bubble to
 * despawn its crystal once either crystal effect reference is still set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

public class Obstacle_Crystal : MonoBehaviour {
	public Bubble _bubble;

	public GameObject Idle_Anim;
	public GameObject Change_Anim;
	public GameObject Destroy_Anim;

	public void SetBubble(Bubble bubble)
	{
		_bubble = bubble;
	}

	public void SetInit()
	{
		CrystalAnim_Init ();
	}

	public void SetIdleAnim()
	{
		this.gameObject.SetActive (true);
		CrystalAnim_Init ();
		Idle_Anim.SetActive (true);

		// Re-activates Idle_Anim after 1 s, whatever else has been shown since.
		StartCoroutine (SetAgainTrue());
	}

	IEnumerator SetAgainTrue ()
	{
		yield return new WaitForSeconds (1f);
		Idle_Anim.SetActive (true);
	}

	public void SetChangeAnim()
	{
		CrystalAnim_Init ();
		Change_Anim.SetActive (true);
		StartCoroutine (Anim_AfterChange());
	}

	public void SetDestroyAnim()
	{
		// Moves the crystal under the pool's transform before the bubble is despawned.
		this.transform.parent = PoolManager.Pools["PoolManager"].transform;

		CrystalAnim_Init ();
		Destroy_Anim.SetActive (true);
		StartCoroutine (Anim_Destroy ());
	}

	IEnumerator Anim_AfterChange()
	{
		yield return new WaitForSeconds (1f);
		CrystalAnim_Init ();
	}

	IEnumerator Anim_Destroy()
	{
		yield return new WaitForSeconds (1f);

		CrystalAnim_Init ();
		if(_bubble.CurrentCrystal_Effect != null || _bubble.NewCrystal_Effect != null)
		{
			_bubble.DespawnCrystalBubble ();
		}
	}

	public void CrystalAnim_Init()
	{
		if (Idle_Anim.activeSelf) {
			Idle_Anim.SetActive (false);
		}

		if (Change_Anim.activeSelf) {
			Change_Anim.SetActive (false);
		}

		if (Destroy_Anim.activeSelf) {
			Destroy_Anim.SetActive (false);
		}
	}
}
