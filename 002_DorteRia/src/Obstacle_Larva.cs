/*
 * Obstacle component whose Start and Init bodies are empty, so attaching it does nothing.
 */
using UnityEngine;

public class Obstacle_Larva : MonoBehaviour
{

	void Start () 
	{
	
	}

    public void Init()
    {

    }

	
}
