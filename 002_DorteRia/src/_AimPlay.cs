/*
 * When the script starts, it finds the Canon_Top object and keeps a reference to its aim line
 * component.
 */
using UnityEngine;

public class _AimPlay : MonoBehaviour {

    public bool isTriggering;

    public bool isChecking;

    private GamePlay_AimLine gamePlay_AimLine;

    private void Awake()
    {
		
    }

    // Use this for initialization
    void Start () {
        
        gamePlay_AimLine = GameObject.Find("Canon_Top").GetComponent<GamePlay_AimLine>();
	}
}
