/*
 * Shows a popup that announces the game mode. Force_Start fills in any missing scene references,
 * shows both backgrounds and reads the mode from the loaded JSON. It picks that mode's popup and
 * plays a short scale bounce on the background. When the bounce finishes, the chosen popup goes to
 * Show_TargetAnimation, which turns it on, writes the objective text and starts Popup_Close. Two
 * seconds later Popup_Close hides the popup and shrinks the background to zero. Popup_Close_End
 * then restarts the BGM, hides the backgrounds, calls GetTutorial_Object and clears the popup
 * state. Force_Start sets GamePlayDatas.GameMode, and Show_TargetAnimation reads it again.
 */
using UnityEngine;
using System.Collections;


using Holoville.HOTween;

public class InGame_PopupManager : MonoBehaviour
{
	public GamePlay_GameClearManager gamePlay_GameClearManager;
	public GamePlay_Main gamePlay_Main;

	public GameObject Popup_PlugMode;
	public GameObject Popup_CollectMode;
	public GameObject Popup_EndlessMode;
	public GameObject Popup_BossMode;
	public GameObject Popup_HoneyChipMode;

	public GameObject PlugMode_Anim;
	public GameObject CollectMode_Anim;
	public GameObject EndlessMode_Anim;
	public GameObject BossMode_Anim;
	public GameObject HoneyChipMode_Anim;

	public tk2dTextMesh PlugMode_Text;
	public tk2dTextMesh CollectMode_Text;
	public tk2dTextMesh EndlessMode_Text;
	public tk2dTextMesh BossMode_Text;
	public tk2dTextMesh HoneyChipMode_Text;

	public Transform Popup_BG;
	public GameObject Black_BG;

	void Start ()
	{
	}

	public void Force_Start()
	{	
		// References left empty in the inspector are found by scene object name, so objects named
		// "GamePlay_GameClearManager" and "GamePlay" must be active when this runs.
		if(gamePlay_GameClearManager == null)
		{
			gamePlay_GameClearManager = GameObject.Find ("GamePlay_GameClearManager").GetComponent<GamePlay_GameClearManager>();
		}
		if(gamePlay_Main == null)
		{
			gamePlay_Main = GameObject.Find ("GamePlay").GetComponent<GamePlay_Main>();
		}

		Black_BG.SetActive (true);
		Popup_BG.gameObject.SetActive (true);

		// The controller field must parse as an integer, or int.Parse throws FormatException. It
		// should also equal one of the five mode constants below; otherwise tempObject stays null.
		GamePlayDatas.GameMode = int.Parse (GamePlayDatas.JSONGameRootData.game.controller);

		GameObject tempObject = null;

		if (GamePlayDatas.GameMode == GamePlayDatas.GameMode_Plug) {
			tempObject = Popup_PlugMode;
		} else if (GamePlayDatas.GameMode == GamePlayDatas.GameMode_Collect) {
			tempObject = Popup_CollectMode;
		} else if (GamePlayDatas.GameMode == GamePlayDatas.GameMode_Endless) {
			tempObject = Popup_EndlessMode;
		} else if (GamePlayDatas.GameMode == GamePlayDatas.GameMode_Boss) {
			tempObject = Popup_BossMode;
		} else if (GamePlayDatas.GameMode == GamePlayDatas.GameMode_HoneyChip) {
			tempObject = Popup_HoneyChipMode;
		}
		
		//  BG Size Anim
		
		Sequence bgScaleSequence = new Sequence (new SequenceParms().Loops (1, LoopType.Restart));
		// The four steps are 1.7x1.7 in 0.05s, a squash to 1.7x1.5 in 0.1s, a stretch to 1.5x1.7
		// in 0.15s, then a settle at 1.5x1.5 in 0.2s, so the bounce takes 0.5s in all.
		bgScaleSequence.Append (HOTween.To (Popup_BG.transform, 0.05f, new TweenParms ().Prop ("localScale", new Vector3 (1.7f, 1.7f, 1.0f)).Ease (EaseType.EaseInOutQuad)));
		bgScaleSequence.Append (HOTween.To (Popup_BG.transform, 0.1f, new TweenParms ().Prop ("localScale", new Vector3 (1.7f, 1.5f, 1.0f)).Ease (EaseType.EaseInOutQuad)));
		bgScaleSequence.Append (HOTween.To (Popup_BG.transform, 0.15f, new TweenParms ().Prop ("localScale", new Vector3 (1.5f, 1.7f, 1.0f)).Ease (EaseType.EaseInOutQuad)));
		// OnComplete passes tempObject as parms[0], so the popup shows only after the background
		// has settled.
		bgScaleSequence.Append (HOTween.To (Popup_BG.transform, 0.2f, new TweenParms ().Prop ("localScale", new Vector3 (1.5f, 1.5f, 1.0f)).Ease (EaseType.EaseInOutQuad).OnComplete(Show_TargetAnimation, tempObject)));
		bgScaleSequence.Play ();
		// The sound starts together with the bounce, not when it ends.
		AudioPlay_Manager.InGame_Play_GameModePopup ();
	}

	public void Show_TargetAnimation(TweenEvent e)
	{
		// This is the popup that Force_Start passed through OnComplete.
		GameObject tempObject = e.parms [0] as GameObject;
		tempObject.SetActive (true);

		if (GamePlayDatas.GameMode == GamePlayDatas.GameMode_Plug) {
			// Collect_Count is read when the bounce ends, not when Force_Start runs. For example,
			// a count of 5 gives "Collect 5 Beehives". The Collect mode uses the same count.
			PlugMode_Text.text = "Collect "+gamePlay_GameClearManager.Collect_Count+ " Beehives";
		} else if (GamePlayDatas.GameMode == GamePlayDatas.GameMode_Collect) {
			CollectMode_Text.text = "Knockdown "+gamePlay_GameClearManager.Collect_Count+" Bees";
		} else if (GamePlayDatas.GameMode == GamePlayDatas.GameMode_Endless) {
			EndlessMode_Text.text = "Drop Bubbles into the pot";
		} else if (GamePlayDatas.GameMode == GamePlayDatas.GameMode_Boss) {
			BossMode_Text.text = "Drop the honeycombs"; 
		} else if (GamePlayDatas.GameMode == GamePlayDatas.GameMode_HoneyChip) {
			HoneyChipMode_Text.text = "Hit the honeychips";
		}
		
		// The popup stays up for the coroutine's 2-second wait before the close animation starts.
		StartCoroutine (Popup_Close(tempObject));
	}

	public IEnumerator Popup_Close(GameObject _PopupMode)
	{
		// WaitForSeconds runs on scaled time, so with Time.timeScale at 0 the popup never closes.
		yield return new WaitForSeconds (2.0f);
		
		_PopupMode.SetActive (false);
		
		//  BG Size Anim
		
		Sequence sequence = new Sequence (new SequenceParms ( ).Loops (1, LoopType.Restart));
		sequence.Append (HOTween.To (Popup_BG.transform, 0.05f, new TweenParms ( ).Prop ("localScale", new Vector3 (1.7f, 1.7f, 1.0f)).Ease (EaseType.EaseInOutQuad)));
		// The background pops to 1.7 in 0.05s and then shrinks to zero over 0.5s. Popup_Close_End
		// runs only after the shrink ends.
		sequence.Append (HOTween.To (Popup_BG.transform, 0.5f, new TweenParms ( ).Prop ("localScale", new Vector3 (0.0f, 0.0f, 0.0f)).Ease (EaseType.EaseInOutQuad).OnComplete(Popup_Close_End)));
		sequence.Play ();
	}

	public void Popup_Close_End()
	{
		AudioPlay_Manager.InGame_BGM_Play ();
		Popup_BG.gameObject.SetActive (false);
		Black_BG.SetActive (false);
		gamePlay_Main.GetTutorial_Object ();
		// The state goes back to NONE last, after the tutorial object has been fetched.
		GamePlayDatas.currentIngamePopupState = INGAME_POPUP_STATE.NONE;
	}


}
