/*
 * Drives an options menu whose four child buttons slide between per-button hide and show markers
 * while a background image rotates, with animated and instant versions of both directions. Two
 * flags work together: isBtnsOn records whether the menu counts as open, and isBtnsPlaying blocks
 * new show or hide calls until the running tween sequence's completion callback clears it.
 * Force_Start must run before any show or hide call, because in the world map it fills every
 * object reference by scene lookup, and it also syncs the off overlays with the sound flags.
 * OnClick toggles the menu; in gameplay it opens only while the game is ready and balls remain,
 * and it dims the screen with Black_BG.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class Btn_Option : MonoBehaviour
{
	/// <summary>
	/// Child buttons moved by the tweens; each one pairs with a hide point and a show point below,
	/// whose local positions are the two ends of its slide.
	/// </summary>
	public GameObject btn_Option_Bgm;

	public GameObject btn_Option_Sound;

	public GameObject btn_Option_Power;

	public GameObject btn_Option_Notice;

	/// <summary>
	/// Overlay images switched on or off to mirror the music and effect flags.
	/// </summary>
	public GameObject btn_Option_Bgm_Off;

	public GameObject btn_Option_Sound_Off;

	/// <summary>
	/// Empty markers whose local positions are the closed end of each slide; in the world map they
	/// are found under Option_On like the buttons, so the copied local positions line up.
	/// </summary>
	public GameObject hidePointForBtn_Option_Bgm;

	public GameObject hidePointForBtn_Option_Sound;

	public GameObject hidePointForBtn_Option_Power;

	public GameObject hidePointForBtn_Option_Notice;

	/// <summary>
	/// The open end of each slide, read the same way as the hide points.
	/// </summary>
	public GameObject showPointForBtn_Option_Bgm;

	public GameObject showPointForBtn_Option_Sound;

	public GameObject showPointForBtn_Option_Power;

	public GameObject showPointForBtn_Option_Notice;

	/// <summary>
	/// Rotated about z: 130 degrees before opening, 0 degrees when open and -130 degrees when
	/// closed.
	/// </summary>
	public GameObject img_Option_On_Background;

	/// <summary>
	/// Screen dimmer used in gameplay; only the _Direct methods check it for null, so the other
	/// gameplay paths need it assigned.
	/// </summary>
	public GameObject Black_BG;

	/// <summary>
	/// Set when a show starts and cleared when a hide starts; the animated show and hide check it
	/// so they do not repeat the current state.
	/// </summary>
	public bool isBtnsOn = false;

	/// <summary>
	/// Raised when a transition starts and cleared when it ends, mostly by the sequence's
	/// completion callback, so clicks during the 0.8 s animation are ignored.
	/// </summary>
	private bool isBtnsPlaying = false;

	/// <summary>
	/// Must run before any show or hide call; in scenes that are neither world map nor gameplay it
	/// only syncs overlays with the inspector-assigned references.
	/// </summary>
	public void Force_Start()
	{
		if (Core.sceneManager.currentSceneType == Buggle2.GameStart.SceneManager.SceneType.WorldMap)
		{
			// Each line searches the scene for Option_On again; if Option_On or the named child is
			// missing, reading .transform or .gameObject on null throws a NullReferenceException.
			btn_Option_Bgm = GameObject.Find("Option_On").transform.FindChild("Btn_Option_Bgm").gameObject;
			btn_Option_Sound = GameObject.Find("Option_On").transform.FindChild("Btn_Option_Sound").gameObject;
			btn_Option_Power = GameObject.Find("Option_On").transform.FindChild("Btn_Option_Power").gameObject;
			btn_Option_Notice = GameObject.Find("Option_On").transform.FindChild("Btn_Option_Notice").gameObject;
			// The off overlays are found through the buttons' global names, not under Option_On.
			btn_Option_Bgm_Off = GameObject.Find("Btn_Option_Bgm").transform.FindChild("img_Bgm_off").gameObject;
			btn_Option_Sound_Off = GameObject.Find("Btn_Option_Sound").transform.FindChild("img_Sound_off").gameObject;
			hidePointForBtn_Option_Bgm = GameObject.Find("Option_On").transform.FindChild("HidePointForBtn_Option_Bgm").gameObject;
			hidePointForBtn_Option_Sound = GameObject.Find("Option_On").transform.FindChild("HidePointForBtn_Option_Sound").gameObject;
			hidePointForBtn_Option_Power = GameObject.Find("Option_On").transform.FindChild("HidePointForBtn_Option_Power").gameObject;
			hidePointForBtn_Option_Notice = GameObject.Find("Option_On").transform.FindChild("HidePointForBtn_Option_Notice").gameObject;
			showPointForBtn_Option_Bgm = GameObject.Find("Option_On").transform.FindChild("ShowPointForBtn_Option_Bgm").gameObject;
			showPointForBtn_Option_Sound = GameObject.Find("Option_On").transform.FindChild("ShowPointForBtn_Option_Sound").gameObject;
			showPointForBtn_Option_Power = GameObject.Find("Option_On").transform.FindChild("ShowPointForBtn_Option_Power").gameObject;
			showPointForBtn_Option_Notice = GameObject.Find("Option_On").transform.FindChild("ShowPointForBtn_Option_Notice").gameObject;
			img_Option_On_Background = GameObject.Find("Option_On").transform.FindChild("Img_Option_On_Background").gameObject;
		}
		else if (Core.sceneManager.currentSceneType == Buggle2.GameStart.SceneManager.SceneType.GamePlay)
		{
			// Gameplay keeps its inspector-assigned references and only resets both flags, so the
			// menu starts closed and unlocked.
			isBtnsOn = false;
			isBtnsPlaying = false;
		}
		// Shows each off overlay when its flag is set and hides it otherwise; the two sound
		// buttons then initialise themselves.
		if (StaticSet.IS_MUSIC_SOUND)
		{
			btn_Option_Bgm_Off.SetActive(value: true);
		}
		else
		{
			btn_Option_Bgm_Off.SetActive(value: false);
		}
		if (StaticSet.IS_EFFECT_SOUND)
		{
			btn_Option_Sound_Off.SetActive(value: true);
		}
		else
		{
			btn_Option_Sound_Off.SetActive(value: false);
		}
		btn_Option_Bgm.GetComponent<Btn_Option_Bgm>().Force_Start();
		btn_Option_Sound.GetComponent<Btn_Option_Sound>().Force_Start();
	}

	private void OnClick()
	{
		// The popup sound plays on every click, even on clicks that are then ignored.
		AudioPlay_Manager.Lobby_Play_ShowPopup();
		if (!isBtnsOn)
		{
			// In gameplay, opening needs the ready state and at least one ball across both
			// counters; for example, Ball_Count 0 plus Ball_Count_Kathy 0 gives 0 and the click
			// does nothing.
			if (Core.sceneManager.currentSceneType == Buggle2.GameStart.SceneManager.SceneType.GamePlay)
			{
				if (GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_READY)
				{
					return;
				}
				if (GameObject.Find("GamePlay_ShootManager").GetComponent<GamePlay_ShootManager>().Ball_Count + GameObject.Find("GamePlay_ShootManager").GetComponent<GamePlay_ShootManager>().Ball_Count_Kathy <= 0)
				{
					return;
				}
				// Black_BG is switched on only if no animation is running, so the dimmer never
				// turns on without the menu starting to open.
				if (!isBtnsPlaying)
				{
					Black_BG.SetActive(value: true);
					ShowOptionChildBtns();
				}
			}
			else
			{
				// Outside gameplay, only the guard inside ShowOptionChildBtns filters repeated
				// clicks.
				ShowOptionChildBtns();
			}
		}
		else if (Core.sceneManager.currentSceneType == Buggle2.GameStart.SceneManager.SceneType.GamePlay)
		{
			if (!isBtnsPlaying)
			{
				Black_BG.SetActive(value: false);
				HideOptionChildBtns();
			}
		}
		else
		{
			HideOptionChildBtns();
		}
	}

	/// <summary>
	/// Opens the quit popup with its world-map wording; with zero hearts it first flags the world
	/// map to show the failed-stage state and the life popup.
	/// </summary>
	public void GameOff()
	{
		AudioPlay_Manager.Lobby_Play_ShowPopup();
		DorteRia.LocalData.LOCAL_INFO localInfo = DorteRia.LocalData.LocalDataManager.Load_LOCAL_INFO();
		if (localInfo.heart == 0)
		{
			GameStartDatas.needLifePopupAfterFail = true;
			GameStartDatas.currentWorldMapState = WorldMapState.STATE_STAGE_FAILED;
		}
		// Closing all popups first leaves the quit popup as the only one open, and its text is set
		// only after it is turned on.
		Core.popupManager.TurnOffAll();
		Core.popupManager.TurnOn(PopupManager.PopupType.Quit);
		Core.popupManager.quitPopup.GetComponent<Popup_Quit>().SetQuitTextForMovingToWorldMap();
	}

	/// <summary>
	/// Animated opening; it does nothing while a transition runs or when the menu is already open.
	/// </summary>
	public void ShowOptionChildBtns()
	{
		if (!isBtnsPlaying && !isBtnsOn)
		{
			isBtnsOn = true;
			isBtnsPlaying = true;
			// Snapping to the hide points first makes every opening start from the same place,
			// whatever positions the buttons were left at.
			btn_Option_Bgm.transform.localPosition = hidePointForBtn_Option_Bgm.transform.localPosition;
			btn_Option_Sound.transform.localPosition = hidePointForBtn_Option_Sound.transform.localPosition;
			btn_Option_Power.transform.localPosition = hidePointForBtn_Option_Power.transform.localPosition;
			btn_Option_Notice.transform.localPosition = hidePointForBtn_Option_Notice.transform.localPosition;
			Quaternion rotation = Quaternion.identity;
			rotation.eulerAngles = new Vector3(0f, 0f, 130f);
			img_Option_On_Background.transform.localRotation = rotation;
			// Notice starts at 0 s, and sound, music, power and background each start 0.1 s after
			// the previous one; every tween lasts 0.4 s, so the whole sequence ends at 0.4 + 0.4 =
			// 0.8 s.
			Sequence sequence = new Sequence(new SequenceParms().Loops(1, LoopType.Restart));
			sequence.Append(HOTween.To(btn_Option_Notice.transform, 0.4f, new TweenParms().Prop("localPosition", showPointForBtn_Option_Notice.transform.localPosition).Ease(EaseType.EaseInOutBack)));
			sequence.Insert(0.1f, HOTween.To(btn_Option_Sound.transform, 0.4f, new TweenParms().Prop("localPosition", showPointForBtn_Option_Sound.transform.localPosition).Ease(EaseType.EaseInOutBack)));
			sequence.Insert(0.2f, HOTween.To(btn_Option_Bgm.transform, 0.4f, new TweenParms().Prop("localPosition", showPointForBtn_Option_Bgm.transform.localPosition).Ease(EaseType.EaseInOutBack)));
			sequence.Insert(0.3f, HOTween.To(btn_Option_Power.transform, 0.4f, new TweenParms().Prop("localPosition", showPointForBtn_Option_Power.transform.localPosition).Ease(EaseType.EaseInOutBack)));
			// Only the last tween carries the callback, so isBtnsPlaying stays set until every
			// piece has finished moving.
			sequence.Insert(0.4f, HOTween.To(img_Option_On_Background.transform, 0.4f, new TweenParms().Prop("localRotation", new Vector3(0f, 0f, 0f)).Ease(EaseType.EaseInOutBack).OnComplete((TweenDelegate.TweenCallback)SetBtnsPlayingFalse)));
			sequence.Play();
		}
	}

	/// <summary>
	/// Completion callback of the animated show and hide, and the only thing that unlocks them
	/// afterwards.
	/// </summary>
	private void SetBtnsPlayingFalse()
	{
		if (StaticSet.IS_LOG_WORLDMAP)
		{
			Debug.Log("SetBtnsPlayingFalse");
		}
		isBtnsPlaying = false;
	}

	/// <summary>
	/// Sets the open end state at once with no tween; unlike the animated show it does not check
	/// isBtnsOn, so it also runs when the menu is already open.
	/// </summary>
	public void ShowOptionChildBtns_Direct()
	{
		if (!isBtnsPlaying)
		{
			isBtnsOn = true;
			isBtnsPlaying = true;
			// Moving to the hide points and then straight to the show points in the same call
			// leaves only the show positions visible.
			btn_Option_Bgm.transform.localPosition = hidePointForBtn_Option_Bgm.transform.localPosition;
			btn_Option_Sound.transform.localPosition = hidePointForBtn_Option_Sound.transform.localPosition;
			btn_Option_Power.transform.localPosition = hidePointForBtn_Option_Power.transform.localPosition;
			btn_Option_Notice.transform.localPosition = hidePointForBtn_Option_Notice.transform.localPosition;
			Quaternion rotation = Quaternion.identity;
			rotation.eulerAngles = new Vector3(0f, 0f, 130f);
			img_Option_On_Background.transform.localRotation = rotation;
			btn_Option_Bgm.transform.localPosition = showPointForBtn_Option_Bgm.transform.localPosition;
			btn_Option_Sound.transform.localPosition = showPointForBtn_Option_Sound.transform.localPosition;
			btn_Option_Notice.transform.localPosition = showPointForBtn_Option_Notice.transform.localPosition;
			btn_Option_Power.transform.localPosition = showPointForBtn_Option_Power.transform.localPosition;
			rotation.eulerAngles = new Vector3(0f, 0f, 0f);
			img_Option_On_Background.transform.localRotation = rotation;
			if (Black_BG != null)
			{
				Black_BG.SetActive(value: true);
			}
			// The flag is raised and lowered within this one call, so no later click is blocked.
			SetBtnsPlayingFalse_Direct();
		}
	}

	private void SetBtnsPlayingFalse_Direct()
	{
		if (StaticSet.IS_LOG_WORLDMAP)
		{
			Debug.Log("SetBtnsPlayingFalse");
		}
		isBtnsPlaying = false;
	}

	/// <summary>
	/// Animated closing, the mirror of ShowOptionChildBtns, with the same 0.8 s timing and the same
	/// unlock callback.
	/// </summary>
	public void HideOptionChildBtns()
	{
		if (!isBtnsPlaying && isBtnsOn)
		{
			// Only gameplay uses the dimmer here, so outside gameplay this path never touches
			// Black_BG.
			if (Core.sceneManager.currentSceneType == Buggle2.GameStart.SceneManager.SceneType.GamePlay)
			{
				Black_BG.SetActive(value: false);
			}
			isBtnsOn = false;
			isBtnsPlaying = true;
			btn_Option_Bgm.transform.localPosition = showPointForBtn_Option_Bgm.transform.localPosition;
			btn_Option_Sound.transform.localPosition = showPointForBtn_Option_Sound.transform.localPosition;
			btn_Option_Power.transform.localPosition = showPointForBtn_Option_Power.transform.localPosition;
			btn_Option_Notice.transform.localPosition = showPointForBtn_Option_Notice.transform.localPosition;
			Quaternion rotation = Quaternion.identity;
			rotation.eulerAngles = new Vector3(0f, 0f, 0f);
			img_Option_On_Background.transform.localRotation = rotation;
			Sequence sequence = new Sequence(new SequenceParms().Loops(1, LoopType.Restart));
			sequence.Append(HOTween.To(btn_Option_Notice.transform, 0.4f, new TweenParms().Prop("localPosition", hidePointForBtn_Option_Notice.transform.localPosition).Ease(EaseType.EaseInOutBack)));
			sequence.Insert(0.1f, HOTween.To(btn_Option_Sound.transform, 0.4f, new TweenParms().Prop("localPosition", hidePointForBtn_Option_Sound.transform.localPosition).Ease(EaseType.EaseInOutBack)));
			sequence.Insert(0.2f, HOTween.To(btn_Option_Bgm.transform, 0.4f, new TweenParms().Prop("localPosition", hidePointForBtn_Option_Bgm.transform.localPosition).Ease(EaseType.EaseInOutBack)));
			sequence.Insert(0.3f, HOTween.To(btn_Option_Power.transform, 0.4f, new TweenParms().Prop("localPosition", hidePointForBtn_Option_Power.transform.localPosition).Ease(EaseType.EaseInOutBack)));
			// Turns the background to -130 degrees, mirroring the 130 degrees it opened from.
			sequence.Insert(0.4f, HOTween.To(img_Option_On_Background.transform, 0.4f, new TweenParms().Prop("localRotation", new Vector3(0f, 0f, -130f)).Ease(EaseType.EaseInOutBack).OnComplete((TweenDelegate.TweenCallback)SetBtnsPlayingFalse)));
			sequence.Play();
		}
	}

	/// <summary>
	/// Instant closing; it does not check isBtnsOn, so it can run on a menu that is already closed.
	/// </summary>
	public void HideOptionChildBtns_Direct()
	{
		if (!isBtnsPlaying)
		{
			isBtnsOn = false;
			isBtnsPlaying = true;
			btn_Option_Bgm.transform.localPosition = showPointForBtn_Option_Bgm.transform.localPosition;
			btn_Option_Sound.transform.localPosition = showPointForBtn_Option_Sound.transform.localPosition;
			btn_Option_Power.transform.localPosition = showPointForBtn_Option_Power.transform.localPosition;
			btn_Option_Notice.transform.localPosition = showPointForBtn_Option_Notice.transform.localPosition;
			Quaternion rotation = Quaternion.identity;
			rotation.eulerAngles = new Vector3(0f, 0f, 0f);
			img_Option_On_Background.transform.localRotation = rotation;
			btn_Option_Bgm.transform.localPosition = hidePointForBtn_Option_Bgm.transform.localPosition;
			btn_Option_Sound.transform.localPosition = hidePointForBtn_Option_Sound.transform.localPosition;
			btn_Option_Notice.transform.localPosition = hidePointForBtn_Option_Notice.transform.localPosition;
			btn_Option_Power.transform.localPosition = hidePointForBtn_Option_Power.transform.localPosition;
			rotation.eulerAngles = new Vector3(0f, 0f, -130f);
			img_Option_On_Background.transform.localRotation = rotation;
			if (Black_BG != null)
			{
				Black_BG.SetActive(value: false);
			}
			SetBtnsPlayingFalse_Direct();
		}
	}

	/// <summary>
	/// Uses the same closing animation as HideOptionChildBtns, but it runs whether or not the menu
	/// is open, leaves Black_BG unchanged and ends by calling MoveToLobby.
	/// </summary>
	private void Game_End()
	{
		if (!isBtnsPlaying)
		{
			isBtnsOn = false;
			isBtnsPlaying = true;
			btn_Option_Bgm.transform.localPosition = showPointForBtn_Option_Bgm.transform.localPosition;
			btn_Option_Sound.transform.localPosition = showPointForBtn_Option_Sound.transform.localPosition;
			btn_Option_Power.transform.localPosition = showPointForBtn_Option_Power.transform.localPosition;
			btn_Option_Notice.transform.localPosition = showPointForBtn_Option_Notice.transform.localPosition;
			Quaternion rotation = Quaternion.identity;
			rotation.eulerAngles = new Vector3(0f, 0f, 0f);
			img_Option_On_Background.transform.localRotation = rotation;
			Sequence sequence = new Sequence(new SequenceParms().Loops(1, LoopType.Restart));
			sequence.Append(HOTween.To(btn_Option_Notice.transform, 0.4f, new TweenParms().Prop("localPosition", hidePointForBtn_Option_Notice.transform.localPosition).Ease(EaseType.EaseInOutBack)));
			sequence.Insert(0.1f, HOTween.To(btn_Option_Sound.transform, 0.4f, new TweenParms().Prop("localPosition", hidePointForBtn_Option_Sound.transform.localPosition).Ease(EaseType.EaseInOutBack)));
			sequence.Insert(0.2f, HOTween.To(btn_Option_Bgm.transform, 0.4f, new TweenParms().Prop("localPosition", hidePointForBtn_Option_Bgm.transform.localPosition).Ease(EaseType.EaseInOutBack)));
			sequence.Insert(0.3f, HOTween.To(btn_Option_Power.transform, 0.4f, new TweenParms().Prop("localPosition", hidePointForBtn_Option_Power.transform.localPosition).Ease(EaseType.EaseInOutBack)));
			sequence.Insert(0.4f, HOTween.To(img_Option_On_Background.transform, 0.4f, new TweenParms().Prop("localRotation", new Vector3(0f, 0f, -130f)).Ease(EaseType.EaseInOutBack).OnComplete((TweenDelegate.TweenCallback)MoveToLobby)));
			sequence.Play();
		}
	}

	/// <summary>
	/// Plays the closing animation with no callback and clears isBtnsPlaying right after starting
	/// it, so the guard does not hold during the 0.8 s of movement.
	/// </summary>
	public void Game_Clear()
	{
		if (!isBtnsPlaying)
		{
			isBtnsOn = false;
			isBtnsPlaying = true;
			btn_Option_Bgm.transform.localPosition = showPointForBtn_Option_Bgm.transform.localPosition;
			btn_Option_Sound.transform.localPosition = showPointForBtn_Option_Sound.transform.localPosition;
			btn_Option_Power.transform.localPosition = showPointForBtn_Option_Power.transform.localPosition;
			btn_Option_Notice.transform.localPosition = showPointForBtn_Option_Notice.transform.localPosition;
			Quaternion rotation = Quaternion.identity;
			rotation.eulerAngles = new Vector3(0f, 0f, 0f);
			img_Option_On_Background.transform.localRotation = rotation;
			Sequence sequence = new Sequence(new SequenceParms().Loops(1, LoopType.Restart));
			sequence.Append(HOTween.To(btn_Option_Notice.transform, 0.4f, new TweenParms().Prop("localPosition", hidePointForBtn_Option_Notice.transform.localPosition).Ease(EaseType.EaseInOutBack)));
			sequence.Insert(0.1f, HOTween.To(btn_Option_Sound.transform, 0.4f, new TweenParms().Prop("localPosition", hidePointForBtn_Option_Sound.transform.localPosition).Ease(EaseType.EaseInOutBack)));
			sequence.Insert(0.2f, HOTween.To(btn_Option_Bgm.transform, 0.4f, new TweenParms().Prop("localPosition", hidePointForBtn_Option_Bgm.transform.localPosition).Ease(EaseType.EaseInOutBack)));
			sequence.Insert(0.3f, HOTween.To(btn_Option_Power.transform, 0.4f, new TweenParms().Prop("localPosition", hidePointForBtn_Option_Power.transform.localPosition).Ease(EaseType.EaseInOutBack)));
			sequence.Insert(0.4f, HOTween.To(img_Option_On_Background.transform, 0.4f, new TweenParms().Prop("localRotation", new Vector3(0f, 0f, -130f)).Ease(EaseType.EaseInOutBack)));
			sequence.Play();
			isBtnsPlaying = false;
		}
	}

	/// <summary>
	/// Completion callback of Game_End: it releases the guard, then hands over to the
	/// GamePlay_GameClearManager found by name.
	/// </summary>
	public void MoveToLobby()
	{
		isBtnsPlaying = false;
		GameObject.Find("GamePlay_GameClearManager").GetComponent<GamePlay_GameClearManager>().MoveToLobby();
	}
}
