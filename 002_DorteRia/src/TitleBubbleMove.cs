/*
 * Makes an object bob up and down around its starting local position. Start picks a random speed,
 * amplitude and direction, and each Update moves y along a sine of the growing angle.
 */
using UnityEngine;

public class TitleBubbleMove : MonoBehaviour
{
	private float angle;
	private float speed;
	private float heightRange;
	private int dir;
	private Vector3 startPos;

	// Use this for initialization
	void Start ()
	{
		startPos = transform.localPosition;
		// The int overload gives 20 to 69 degrees per second; at 45, a full bob takes 360/45 = 8
		// seconds.
		speed = Random.Range(20,70);
		heightRange = Random.Range(0.2f, 0.7f);
		// The int overload returns 0 or 1, which sets the direction the angle turns.
		dir = Random.Range(0, 2);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(dir == 0)
		{
			angle += Time.deltaTime * speed;
		}
		else
		{
			angle -= Time.deltaTime * speed;
		}

		// With heightRange 0.5, y swings between startPos.y - 0.5 and startPos.y + 0.5.
		float s = Mathf.Sin(angle * Mathf.Deg2Rad);		
		s *= heightRange;
		
		transform.localPosition = new Vector3 (startPos.x, startPos.y + s, startPos.z);



	}


}
