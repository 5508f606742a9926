/*
 * Completion OK button: plays a click, lets the ad manager decide on an interstitial, then closes
 * every popup and loads the world map.
 */
using UnityEngine;
using Buggle2.GameStart;

public class Btn_Completed_Ok : MonoBehaviour 
{
	public SceneManager sceneManager;

	void Awake()
	{
		sceneManager = GameObject.Find("SceneManager").GetComponent<SceneManager>();
	}

	public void OnClick()
	{
		AudioPlay_Manager.Btn_Click();
		ADConditionManager.Instance.CheckAndShowInterstitialAD( (ret) =>
		{
			Core.popupManager.TurnOffAll();
			sceneManager.LoadScene(SceneManager.SceneType.WorldMap);
		});
	}
}
