/*
 * Flashes the pot cover when an object with a Bubble component hits it. For 0.3 seconds the
 * collision cover is shown and the default cover is moved 1000 units to the left. Both are then
 * put back. While this runs, isCollision blocks a second start.
 */
using UnityEngine;
using System.Collections;


public class PotCover_Collision : MonoBehaviour 
{
	public GameObject Default_PotCover;
	public GameObject Collision_PotCover;

	private bool isCollision;

	void Start ()
	{
	}

	
	void OnCollisionEnter2D(Collision2D other)
	{
		if (other.transform.GetComponent<Bubble>() != null)
		{
			if(isCollision == false)
			{
				StartCoroutine("Play_CollisionAnim");
				isCollision = true;
			}
		}
	}

	private IEnumerator Play_CollisionAnim()
	{
		Collision_PotCover.gameObject.SetActive (true);
		// The default cover is moved away rather than turned off. Adding the same 1000 at the end
		// puts it back.
		Default_PotCover.transform.position = new Vector3 (Default_PotCover.transform.position.x-1000f,Default_PotCover.transform.position.y,Default_PotCover.transform.position.z);

		yield return new WaitForSeconds (0.3f);

		Collision_PotCover.gameObject.SetActive (false);
		Default_PotCover.transform.position = new Vector3 (Default_PotCover.transform.position.x+1000f,Default_PotCover.transform.position.y,Default_PotCover.transform.position.z);
		isCollision = false;
	}

}
