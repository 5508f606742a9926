/*
 * Component with an empty Start, so attaching it changes nothing.
 */
using UnityEngine;

public class TitleJellyEffect : MonoBehaviour
{
	void Start ()
	{
	}
}
