/*
 * Toggles the effect-sound setting from an options button and shows the "off" overlay while
 * effects are muted. Force_Start syncs the overlay with the current setting. OnClick flips the
 * static flag, the audio manager flag and the saved preference together, then calls the audio
 * manager's Force_Start.
 */
using UnityEngine;

public class Btn_Option_Bgm : MonoBehaviour
{
	public GameObject btn_Option_Bgm_Off;

	void Start()
	{
		
	}

	public void Force_Start()
	{
		if(Core.sceneManager.currentSceneType == Buggle2.GameStart.SceneManager.SceneType.WorldMap)
		{
			if(btn_Option_Bgm_Off == null) 
			{
				// The overlay is looked up by child name only in the world map and only when
				// unassigned; in other scenes it must already be set before this runs.
				btn_Option_Bgm_Off = transform.FindChild("img_Bgm_off").gameObject;
			}
		}

		if(StaticSet.IS_EFFECT_SOUND)
		{
			btn_Option_Bgm_Off.SetActive(false);
		}
		else
		{
			btn_Option_Bgm_Off.SetActive(true);
		}
	}

	void OnClick()
	{
		if(StaticSet.IS_LOG_WORLDMAP) Debug.Log("Btn_Option_Bgm");

		if(StaticSet.IS_EFFECT_SOUND)
		{
			StaticSet.IS_EFFECT_SOUND = false;
			AudioPlay_Manager.isEffect = false;
			Preference_Manager.SetEffectSound(0);
			btn_Option_Bgm_Off.SetActive(true);
			AudioPlay_Manager.Force_Start();
		}
		else
		{
			StaticSet.IS_EFFECT_SOUND = true;
			AudioPlay_Manager.isEffect = true;
			Preference_Manager.SetEffectSound(1);
			btn_Option_Bgm_Off.SetActive(false);
			AudioPlay_Manager.Force_Start();
		}

	}
}
