/*
 * Toggles background music from an options button and shows the "off" overlay while music is
 * muted. Force_Start syncs the overlay with the current setting. OnClick updates the static flag,
 * the saved preference and the audio manager flag, calls the audio manager's Force_Start, then
 * stops or starts the music for the current scene.
 */
using UnityEngine;

public class Btn_Option_Sound : MonoBehaviour
{
	public GameObject btn_Option_Sound_Off;

	void Start()
	{

	}

	public void Force_Start()
	{
		
		if(Core.sceneManager.currentSceneType == Buggle2.GameStart.SceneManager.SceneType.WorldMap)
		{
			// The overlay is looked up by child name only in the world map and only when
			// unassigned; other scenes need it set beforehand.
			if(btn_Option_Sound_Off == null) 
			{
				btn_Option_Sound_Off = transform.FindChild("img_Sound_off").gameObject;
			}
		}
		
		if(StaticSet.IS_MUSIC_SOUND)
		{
			btn_Option_Sound_Off.SetActive(false);
		}
		else
		{
			btn_Option_Sound_Off.SetActive(true);
		}
	}

	void OnClick()
	{
		if(StaticSet.IS_MUSIC_SOUND)
		{
			StaticSet.IS_MUSIC_SOUND = false;
			Preference_Manager.SetBGMSound(0);
			AudioPlay_Manager.isMusic = false;
		    AudioPlay_Manager.Force_Start();

			// Only the world map and gameplay scenes touch the overlay and the music; in any other
			// scene only the flags and preference change.
			if(Core.sceneManager.currentSceneType == Buggle2.GameStart.SceneManager.SceneType.WorldMap)
			{
				btn_Option_Sound_Off.SetActive(true);
				AudioPlay_Manager.Lobby_BGM_Stop();
			}
			else if(Core.sceneManager.currentSceneType == Buggle2.GameStart.SceneManager.SceneType.GamePlay)
			{
				btn_Option_Sound_Off.SetActive(true);
				AudioPlay_Manager.InGame_BGM_Stop();

				// Turning music off also stops both fever tracks and their effect tracks, while
				// turning it back on restarts only the main in-game BGM.
				AudioPlay_Manager.InGame_Fever1_BGM_Stop();
				AudioPlay_Manager.InGame_Fever1_Eff_BGM_Stop();
				AudioPlay_Manager.InGame_Fever2_BGM_Stop();
				AudioPlay_Manager.InGame_Fever2_Eff_BGM_Stop();
			}
		}
		else
		{
			StaticSet.IS_MUSIC_SOUND = true;
			Preference_Manager.SetBGMSound(1);
			AudioPlay_Manager.isMusic = true;
			AudioPlay_Manager.Force_Start();

			if(Core.sceneManager.currentSceneType == Buggle2.GameStart.SceneManager.SceneType.WorldMap)
			{
				btn_Option_Sound_Off.SetActive(false);
				AudioPlay_Manager.Lobby_BGM_Play();
			}
			else if(Core.sceneManager.currentSceneType == Buggle2.GameStart.SceneManager.SceneType.GamePlay)
			{
				btn_Option_Sound_Off.SetActive(false);
				AudioPlay_Manager.InGame_BGM_Play();
			}

		}
	}
}
