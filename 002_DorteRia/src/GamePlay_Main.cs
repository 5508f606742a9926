/*
 * Runs one game-play session. Force_Start warms the object pool on the first play only, then
 * Force_Start_Main resets the shared GamePlayDatas state. It looks up by scene name any manager
 * reference left null, starts each manager in a fixed order, lays out the UI for the screen
 * orientation and starts a loop that re-runs swatter setup once a second until the level succeeds
 * or fails. Force_End and RemoveRemainBubbles tear the session down. Update handles the Escape key
 * only while the state is ready, sending it to the option buttons, the in-game popup or the global
 * popup manager depending on which is open.
 */
using UnityEngine;
using System.Collections;

public class GamePlay_Main : MonoBehaviour {

	/// <summary>
	/// Force_Start_Main binds both anchors to the camera named "MainCamera2d", and raises only the
	/// top one by the iPhone X margin.
	/// </summary>
	public tk2dCameraAnchor Anchor_TopUI;
	public tk2dCameraAnchor Anchor_BottomUI;

	/// <summary>
	/// If any of these is null, Force_Start_Main finds it by GameObject name, so renaming those
	/// scene objects breaks that lookup.
	/// </summary>
	public GamePlay_BubbleSetter gamePlay_BubbleSetter;
	public GamePlay_ShootManager gamePlay_ShootManager;
	public GamePlay_GameClearManager gamePlay_GameClearManager;
	public GamePlay_UIManager gamePlay_UIManager;
	public GamePlay_ItemManager gamePlay_ItemManager;
	public GamePlay_AimLine gamePlay_AimLine;
	public GamePlay_ScoreManager gamePlay_ScoreManager;
	public GamePlay_ComboManager gamePlay_ComboManager;
	public InGame_PopupManager inGame_PopupManager;
	public Tutorial_Manager tutorial_Manager;
	public AndrewAnimation_Manager andrewAnimation_Manager;
	public GameScale gameScale;
	public WorldMapEffectManager gamePlay_UIEffectManager;

	public Background_Manager Ingame_Background;
	public Btn_Option Option_Port;
	/// <summary>
	/// Holds the bubbles that are currently falling; RemoveRemainBubbles resets them and returns
	/// them to the pool.
	/// </summary>
	public Transform DropingBubbles_Transform;

	public GameObject Portrait_UI;
	public GameObject topBar;

	void Start ()
	{



    }

	/// <summary>
	/// Starts the coroutine by its string name, unlike Force_Start_Main, which passes the
	/// IEnumerator directly.
	/// </summary>
	public void Swatter_ItemIconSet_Start()
	{
		StartCoroutine("Swatter_ItemIconSet");
	}

	public IEnumerator Swatter_ItemIconSet()
	{
		// The state is checked before each one-second wait, so if the level ends during a wait,
		// FindObstacle_SwatterSetting still runs once more before the loop exits.
		while (GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_SUCCESS && GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_FAILED) {
			yield return new WaitForSeconds (1f);
			gamePlay_ItemManager.FindObstacle_SwatterSetting ();
		}
	}

	public void Force_Start()
	{
		// The flag is cleared after the warm-up, so later starts skip straight to
		// Force_Start_Main.
		if (GamePlayDatas.isFirstPlay) {
			Start_PreLoading ();
			GamePlayDatas.isFirstPlay = false;
		}
		Force_Start_Main ();
	}

	public void Start_PreLoading()
	{
		PreLoading("Aim_B");
		PreLoading("Aim_G");
		PreLoading("Aim_P");
		PreLoading("Aim_R");
		PreLoading("Aim_Y");
		PreLoading("Aim_RainBow");
		PreLoading("Aim_FireBall");

		PreLoading("Eff_Bubble_G");
		PreLoading("Eff_Bubble_P");
		PreLoading("Eff_Bubble_R");
		PreLoading("Eff_Bubble_Y");
		PreLoading("Eff_Congratulations");
		PreLoading("Eff_Drop");
		PreLoading("Eff_Cannon_P");
		PreLoading("Eff_Drop");

		PreLoading("Star_Obj");
		PreLoading("Eff_scorestar");
		PreLoading("Eff_scorestar_get");
	}

	/// <summary>
	/// Spawns one instance and despawns it at once so the pool already has it. It is moved to (100,
	/// 0, 0), away from the origin, while it exists.
	/// </summary>
	public void PreLoading(string eff_name)
	{
		Transform trans = null;
		trans = PathologicalGames.PoolManager.Pools ["PoolManager"].Spawn (eff_name);
		trans.position = new Vector3 (100, 0, 0);
		PathologicalGames.PoolManager.Pools ["PoolManager"].Despawn (trans);
	}


	public void Force_Start_Main ()
	{
		// Update returns early while the popup state is MODE, so Escape does nothing until another
		// component changes this state.
		GamePlayDatas.currentIngamePopupState = INGAME_POPUP_STATE.MODE;
		AudioPlay_Manager.InGame_BGM_Stop();
		AudioPlay_Manager.Lobby_BGM_Stop();
		AudioPlay_Manager.InGame_Fever1_BGM_Stop ();
		AudioPlay_Manager.InGame_Fever1_Eff_BGM_Stop ();
		AudioPlay_Manager.InGame_Fever2_BGM_Stop ();
		AudioPlay_Manager.InGame_Fever2_Eff_BGM_Stop ();

		GameStartDatas.currentSceneState = SceneState.STATE_GAME_PLAY;
		// Update reacts only in STATE_READY, so Escape handling stays off while the state is
		// STATE_START.
		GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_START;
		GamePlayDatas.DestroyBubble_Count = 0;
		
		Anchor_TopUI.AnchorCamera = GameObject.Find ("MainCamera2d").GetComponent<Camera>();
		// The margin is added to the top anchor's Y offset; for example, a margin of 44 gives an
		// offset of (0, 44).
		float iOsXMargin = iPhoneXUIPositionSetter.iPhoneXMargin(true);
		Anchor_TopUI.AnchorOffsetPixels = new Vector2 (0, 0 + iOsXMargin);

		Anchor_BottomUI.AnchorCamera = GameObject.Find ("MainCamera2d").GetComponent<Camera>();

		if (gamePlay_BubbleSetter == null) {
			gamePlay_BubbleSetter = GameObject.Find ("GamePlay_BubbleSetter").GetComponent<GamePlay_BubbleSetter> ();
		}
		if (gamePlay_ShootManager == null) {
			gamePlay_ShootManager = GameObject.Find ("GamePlay_ShootManager").GetComponent<GamePlay_ShootManager> ();
		}
		if (gamePlay_GameClearManager == null) {
			gamePlay_GameClearManager = GameObject.Find ("GamePlay_GameClearManager").GetComponent<GamePlay_GameClearManager> ();
		}
		if (gamePlay_UIManager == null) {
			gamePlay_UIManager = GameObject.Find ("GamePlay_UIManager").GetComponent<GamePlay_UIManager> ();
		}
		if (gamePlay_ItemManager == null) {
			gamePlay_ItemManager = GameObject.Find ("GamePlay_ItemManager").GetComponent<GamePlay_ItemManager> ();
		}
		if (gamePlay_AimLine == null) {
			gamePlay_AimLine = GameObject.Find ("Canon_Top").GetComponent<GamePlay_AimLine> ();
		}
		if (gamePlay_ScoreManager == null) {
			gamePlay_ScoreManager = GameObject.Find ("GamePlay_ScoreManager").GetComponent<GamePlay_ScoreManager> ();
		}
		if (gamePlay_ComboManager == null) {
			gamePlay_ComboManager = GameObject.Find ("GamePlay_ComboManager").GetComponent<GamePlay_ComboManager> ();
		}
		if (gameScale == null) {
			gameScale = GameObject.Find ("GameScale").GetComponent<GameScale> ();
		}
		if (inGame_PopupManager == null) {
			inGame_PopupManager = GameObject.Find ("Popup_GameMode").GetComponent<InGame_PopupManager> ();
		}
		if (andrewAnimation_Manager == null) {
			andrewAnimation_Manager = GameObject.Find ("Andrew_Set").GetComponent<AndrewAnimation_Manager> ();
		}
		// The queen object from a previous play is reset to its default animation, despawned, and
		// the reference cleared, so the shoot manager holds no despawned object.
		if (gamePlay_ShootManager.queenAnimation_Manager != null) {
			if (gamePlay_ShootManager.queenAnimation_Manager.gameObject.activeSelf) {
				gamePlay_ShootManager.queenAnimation_Manager.SetAnimation (Queen.Queen_AnimType.Default);

				PathologicalGames.PoolManager.Pools ["PoolManager"].Despawn (gamePlay_ShootManager.queenAnimation_Manager.transform);
				gamePlay_ShootManager.queenAnimation_Manager = null;
			}
		}

		if (gamePlay_UIEffectManager == null) {
			gamePlay_UIEffectManager = GameObject.Find ("GamePlay_UIEffectManager").GetComponent<WorldMapEffectManager>();
		}

		// The collect counters are zeroed before gamePlay_GameClearManager.Force_Start runs below.
		gamePlay_GameClearManager.Collect_Count = 0;
		gamePlay_GameClearManager.BeforeCollect_Count = 0;
		gamePlay_GameClearManager.FloatingCollect_Count = 0;

		// Every reference must be non-null by here. Option_Port, Ingame_Background, Portrait_UI
		// and DropingBubbles_Transform have no lookup fallback and must be set in the inspector.
		gamePlay_AimLine.Force_Start();
		gamePlay_BubbleSetter.Force_Start();
		gamePlay_ShootManager.Force_Start();
		gamePlay_GameClearManager.Force_Start ();
		gamePlay_UIManager.Force_Start();


		gamePlay_ItemManager.Force_Start();
		gamePlay_ScoreManager.Force_Start();
		gamePlay_ComboManager.Force_Start();
		inGame_PopupManager.Force_Start ();
		andrewAnimation_Manager.Force_Start ();

		Option_Port.Force_Start ();
		Ingame_Background.Force_Start ();

		// This runs after the managers start, because SetUI_Orientation calls
		// gameScale.Force_Portrait and then reads the resulting localScale.
		SetUI_Orientation (Screen.orientation);

		Buggle2.GameStart.GameStart.Instance().TurnOffLoadingCircleClip();
		Protocol_m_json_game_data.RequestWhenGameStart(GamePlayDatas.currentPlayLevel.ToString());

		StartCoroutine (Swatter_ItemIconSet ());
		gamePlay_ShootManager.gamePlay_EffectManager.LongGuideLine_Effect_DeSpawn ();

		FacebookAppEventManager.AppEvent_FirstLogin(4, "첫 게임 시작");

		// The saved local data supplies the heart count and the five item counts that are sent
		// with the level-start event.
		DorteRia.LocalData.LOCAL_INFO local = DorteRia.LocalData.LocalDataManager.Load_LOCAL_INFO ();
		FacebookAppEventManager.SendAppEvent ("MOBILE_LEVEL_START",
			"current_play_level", GamePlayDatas.currentPlayLevel,
			"heart_count", local.heart,
			"rainbow_bubble", local.item_1, 
			"guide_line", local.item_2, 
			"honey_dipper", local.item_3, 
			"swatter", local.item_4, 
			"fireball", local.item_5);
	}


	/// <summary>
	/// Stops Andrew's animations and then clears the score manager.
	/// </summary>
	public void Force_End ()
	{
		andrewAnimation_Manager.Force_End();

		gamePlay_ScoreManager.Cleaner();
	}

	public void RemoveRemainBubbles()
	{
		// The loop runs from the last child down, because reparenting each bubble to
		// Bubbles_Transform removes it from this parent and shifts the indexes of the children
		// after it.
		if (DropingBubbles_Transform.childCount > 0) {
			for (int i = DropingBubbles_Transform.childCount - 1; i >= 0; i--) 
			{
				Bubble bubble = DropingBubbles_Transform.GetChild(i).GetComponent<Bubble>();

				// The drop state is undone: the body becomes kinematic, the collider a trigger
				// with radius 0.4, and the score goes back to STANDARD_SCORE. The last-bubble
				// flags are cleared, so the pooled bubble comes back ready to sit in the grid.
				bubble.isDroping = false;
				bubble.Bubble_rigidbody2D.isKinematic = true;
				bubble.mCircleCollider2D.isTrigger = true;
				bubble.obstacle_Img.GetComponent<MeshRenderer>().enabled = true;
				bubble.bubble_Score = bubble.STANDARD_SCORE;
				bubble.gameObject.transform.parent = bubble.Bubbles_Transform;
				if (bubble.isLastBubble) {bubble.isLastBubble = false; }
				if (bubble.isLastDropBubble) {bubble.isLastDropBubble = false; }
				if (bubble.mCircleCollider2D != null) {bubble.mCircleCollider2D.radius = 0.4f; }

				PathologicalGames.PoolManager.Pools ["PoolManager"].Despawn (bubble.gameObject.transform);
			}
		}
	}

	public void MoveToLobby()
	{
		gamePlay_GameClearManager.MoveToLobby ();
	}

	public void GetTutorial_Object()
	{
		// The tutorial set is spawned from the pool only once; later calls reuse the cached
		// manager and start it again.
		if (tutorial_Manager == null) {
			tutorial_Manager = PathologicalGames.PoolManager.Pools ["PoolManager"].Spawn ("Tutorial_Set").gameObject.GetComponent<Tutorial_Manager>();
		}
		tutorial_Manager.transform.position = new Vector3 (0, 0, -400);
		tutorial_Manager.Force_Start ();
	}

	public void SetUI_Orientation(ScreenOrientation _currentOrientation)
	{
		// Only portrait orientations change the layout. Landscape skips this block but still
		// refreshes the tutorial touch point below.
		if (_currentOrientation == ScreenOrientation.Portrait || _currentOrientation == ScreenOrientation.PortraitUpsideDown)
		{
			Portrait_UI.SetActive (true);
			Option_Port.HideOptionChildBtns_Direct ();

			gameScale.Force_Portrait ();

			// A scaled game area gets a range of 2.85 and an unscaled one gets 3.05. Both the aim
			// line and the shoot manager get the same value, so the aim and the shooting range
			// match.
			if (gameScale.gameObject.transform.localScale.x != 1f) {
				gamePlay_AimLine.m_fRangeX = 2.85f;
				gamePlay_ShootManager.Aim_Area = 2.85f;
			} else {
				gamePlay_AimLine.m_fRangeX = 3.05f;
				gamePlay_ShootManager.Aim_Area = 3.05f;
			}
			Ingame_Background.Background_Img_SetScale ("Portrait");
		}

		// The touch point is recomputed only while a tutorial is showing, because the layout has
		// just changed.
		if (tutorial_Manager != null) {
			if (tutorial_Manager.isTutorialViewing) {
				tutorial_Manager.SetTutorialTouchPoint (tutorial_Manager.gameLevel);
			}
		}
	}
	
	void Update()
	{
		if (Core.sceneManager.currentSceneType == Buggle2.GameStart.SceneManager.SceneType.GamePlay)
		{
			// Escape is ignored outside STATE_READY, during the MODE popup and while a tutorial is
			// showing.
			if (GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_READY) {return;}
			if (GamePlayDatas.currentIngamePopupState == INGAME_POPUP_STATE.MODE) {return;}

			if (tutorial_Manager != null && tutorial_Manager.isTutorialViewing) {return;}

			if (Input.GetKeyDown(KeyCode.Escape) && !Core.sceneManager.IsLoadingSceneActive() )
			{
				// When no global popup is open and no in-game popup is open, Escape first folds
				// the option buttons if they are showing, and otherwise opens the quit popup with
				// its world-map text.
				if (Core.popupManager.currentPopupType == PopupManager.PopupType.None)
				{
					if (GamePlayDatas.currentIngamePopupState == INGAME_POPUP_STATE.NONE)
					{
						if (GameObject.Find("Btn_Option").GetComponent<Btn_Option>().isBtnsOn == true)
						{
							GameObject.Find("Btn_Option").GetComponent<Btn_Option>().HideOptionChildBtns();
						}
						else 
						{
							AudioPlay_Manager.Lobby_Play_ShowPopup();
							Core.popupManager.TurnOn(PopupManager.PopupType.Quit);
							Core.popupManager.quitPopup.GetComponent<Popup_Quit>().SetQuitTextForMovingToWorldMap();
						}
					}
					else
					{
						// In the PLUS_5 state, After_5Plus_Close runs before the in-game item
						// popup closes.
						if (GamePlayDatas.currentIngamePopupState == INGAME_POPUP_STATE.PLUS_5)
						{
							GameObject.Find("GamePlay_GameClearManager").GetComponent<GamePlay_GameClearManager>().After_5Plus_Close();
						}

						GameObject.Find("Popup_Ingame_item").GetComponent<InGame_PopupItem>().Close_Popup(true);
					}
				}
				else if (Core.popupManager.beforePopupType == PopupManager.PopupType.None)
				{
					if (Core.popupManager.currentPopupType == PopupManager.PopupType.AskForLives_Scrollable)
					{
						GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOff(PopupManager.PopupType.AskForLives_Scrollable);
						Core.popupManager.TurnOn(PopupManager.PopupType.LifeStore);
					}
					else if (Core.popupManager.currentPopupType == PopupManager.PopupType.HoneyStore)
					{
						GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOff(PopupManager.PopupType.HoneyStore);
						Core.popupManager.TurnOn(PopupManager.PopupType.LifeStore);
					}
				}
				else
				{
					// When one global popup is opened over another, Escape closes all of them.
					Core.popupManager.TurnOffAll();
				}
			}
		}
	}
}
