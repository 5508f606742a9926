/*
 * Runs the in-game booster items (rainbow, long guide, hammer, swatter, fireball) and the
 * extra-move purchases for the bubble shooter. Force_Start decides which item buttons are unlocked
 * and clears every armed flag; after that, button handlers call the UseItem_* methods, which take
 * one item from the LOCAL_INFO save, report the use to the server and drive the shoot, aim-line
 * and effect managers. Fireball, rainbow and hammer toggle: calling them again runs the matching
 * Cancel method, which refunds the item and undoes the visual changes. Item_Buy_Result handles the
 * server's reply to a purchase, adds the bought counts and in most cases arms the item at once.
 * SetItemCountText is called after every count change to keep the button labels in step with the
 * save.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DorteRia.LocalData;
using PathologicalGames;

public class GamePlay_ItemManager : MonoBehaviour
{

	public GamePlay_ShootManager gamePlay_ShootManager;
	public GamePlay_DestroyBubble gamePlay_DestroyBubble;
	public GamePlay_AimLine gamePlay_AimLine;
	public GamePlay_Canon_Top gamePlay_Canon_Top;
	public GamePlay_EffectManager gamePlay_EffectManager;
	public InGame_PopupItem inGame_PopupItem;
	public Tutorial_Manager tutorial_Manager;

	/// <summary>
	/// Bubbles raised for hammer targeting. Entry i of Hammer_Bubbles_Z holds the local z that
	/// bubble i had before it was moved, so the two lists must stay the same length and order.
	/// </summary>
	private List<Bubble> Hammer_Bubbles;
	private List<float> Hammer_Bubbles_Z;

	public GameObject Obstacle_Set;

	public Camera tk2d_Camera;


	public Transform Hammer_BT_Port;

	/// <summary>
	/// Armed flags: true while an item has been paid for and is waiting to be used. The UseItem
	/// methods read these to refuse fireball and rainbow together and to choose between arming and
	/// cancelling.
	/// </summary>
	public bool isUsingFireball = false;
	public bool isUsingRainbow = false;
	public bool isUsingLongGuide = false;
	public bool isUsingHammer = false;
	public bool isUsingSwatter = false;


	/// <summary>
	/// Unlock flags set by Force_Start, FindObstacle_SwatterSetting and a successful purchase. When
	/// a flag is false, its UseItem method returns at once and SetItemCountText leaves that button
	/// unchanged.
	/// </summary>
	bool isAvailable_Rainbow = false;
	bool isAvailable_LongGuide = false;
	bool isAvailable_Hammer = false;
	bool isAvailable_Swatter = false;
	bool isAvailable_Fireball = false;

	public tk2dTextMesh txt_RainbowCount_Port;  	//item count
	public tk2dTextMesh txt_LongGuideCount_Port;  	//item count
	public tk2dTextMesh txt_HammerCount_Port;  		//item count
	public tk2dTextMesh txt_SwatterCount_Port;  	//item count
	public tk2dTextMesh txt_FireballCount_Port;  	//item count

	public GameObject Add_Rainbow_Port;
	public GameObject Add_LongGuide_Port;
	public GameObject Add_Hammer_Port;
	public GameObject Add_Swatter_Port;
	public GameObject Add_Fireball_Port;

	public GameObject Hammer_BlackBG;

	public Transform Item_Port_Set;

	/// <summary>
	/// Cleared by Force_Start; no other method here reads or writes it.
	/// </summary>
	public bool isPlayingHammer;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// While the hammer is armed, Play_Hammer is polled every frame. Play_Hammer sets
		// DestroyBubble.isHammer on a valid hit, which stops the polling until CancelItem_Hammer
		// clears it again.
		if( isUsingHammer )
		{
			if( !gamePlay_DestroyBubble.isHammer )
				Play_Hammer();
		}
	}

	public void Force_Start()
	{
		isPlayingHammer = false;
		// Each reference left empty in the inspector is looked up by GameObject name. Both
		// aim-line and cannon components come from the same "Canon_Top" object.
		if( gamePlay_ShootManager == null )
			gamePlay_ShootManager = GameObject.Find("GamePlay_ShootManager").GetComponent<GamePlay_ShootManager>();
		if( gamePlay_AimLine == null )
			gamePlay_AimLine = GameObject.Find("Canon_Top").GetComponent<GamePlay_AimLine>();
		if( gamePlay_Canon_Top == null )
			gamePlay_Canon_Top = GameObject.Find("Canon_Top").GetComponent<GamePlay_Canon_Top>();
		if( gamePlay_DestroyBubble == null )
			gamePlay_DestroyBubble = GameObject.Find("GamePlay_DestroyBubble").GetComponent<GamePlay_DestroyBubble>();
		if( gamePlay_EffectManager == null )
			gamePlay_EffectManager = GameObject.Find("GamePlay_EffectManager").GetComponent<GamePlay_EffectManager>();
		if( inGame_PopupItem == null )
			inGame_PopupItem = GameObject.Find("Popup_Ingame_item").GetComponent<InGame_PopupItem>();
		if( tk2d_Camera == null )
			tk2d_Camera = GameObject.Find("MainCamera2d").GetComponent<Camera>();

		// 20 dots is the normal guide length; the long-guide item raises it to 40.
		gamePlay_AimLine.m_iMaxDotsCount = 20;
		Hammer_BlackBG.SetActive(false);

		inGame_PopupItem.SetTopUIText();

		SPEC_ITEM sPEC_ITEM = LocalDataManager.Load_SPEC_ITEM();
		USER_INFO USER_INFO = LocalDataManager.Load_USER_INFO();

		// Each item button is found by child name. It is enabled if its tutorial has already been
		// seen or if the current level has reached the unlock level in the item spec table. Spec
		// keys match the item ids the server uses (9 rainbow, 7 long guide, 8 hammer, 13
		// fireball).
		for( int i = 0; i < Item_Port_Set.childCount; i++ )
		{
			if(Item_Port_Set.GetChild(i).name.Equals("Item_Rainbow") )
			{
				if( Preference_Manager.GetTutorialView(6) )
				{
					Item_Port_Set.GetChild(i).GetComponent<Item_Setting>().Force_Start(true, "Rainbow");
					isAvailable_Rainbow = true;
				}
				else
				{
					// Rainbow unlocks one level early. With unlock_level "10", the check becomes
					// currentPlayLevel >= 9, so the button is already enabled on level 9.
					if( !Preference_Manager.GetTutorialView(6) && GamePlayDatas.currentPlayLevel >= int.Parse(sPEC_ITEM.SPEC_ITEM_Dic[9].unlock_level) - 1 )
					{
						Item_Port_Set.GetChild(i).GetComponent<Item_Setting>().Force_Start(true, "Rainbow");
						isAvailable_Rainbow = true;
					}
					else
					{
						Item_Port_Set.GetChild(i).GetComponent<Item_Setting>().Force_Start(false, "Rainbow");
						isAvailable_Rainbow = false;
					}
				}
			}
			
			else if(Item_Port_Set.GetChild(i).name.Equals("Item_LongGuide"))
			{
				if( Preference_Manager.GetTutorialView(12) )
				{
					Item_Port_Set.GetChild(i).GetComponent<Item_Setting>().Force_Start(true, "LongGuide");
					isAvailable_LongGuide = true;
				}
				else
				{
					if( !Preference_Manager.GetTutorialView(12) && GamePlayDatas.currentPlayLevel >= int.Parse(sPEC_ITEM.SPEC_ITEM_Dic[7].unlock_level) )
					{
						Item_Port_Set.GetChild(i).GetComponent<Item_Setting>().Force_Start(true, "LongGuide");
						isAvailable_LongGuide = true;
					}
					else
					{
						Item_Port_Set.GetChild(i).GetComponent<Item_Setting>().Force_Start(false, "LongGuide");
						isAvailable_LongGuide = false;
					}
				}
			}
			else if(Item_Port_Set.GetChild(i).name.Equals("Item_Hammer"))
			{
				if( Preference_Manager.GetTutorialView(22) )
				{
					Item_Port_Set.GetChild(i).GetComponent<Item_Setting>().Force_Start(true, "Hammer");
					isAvailable_Hammer = true;
				}
				else
				{
					if( !Preference_Manager.GetTutorialView(22) && GamePlayDatas.currentPlayLevel >= int.Parse(sPEC_ITEM.SPEC_ITEM_Dic[8].unlock_level) )
					{
						Item_Port_Set.GetChild(i).GetComponent<Item_Setting>().Force_Start(true, "Hammer");
						isAvailable_Hammer = true;
					}
					else
					{
						Item_Port_Set.GetChild(i).GetComponent<Item_Setting>().Force_Start(false, "Hammer");
						isAvailable_Hammer = false;
					}
				}
			}
			else if(Item_Port_Set.GetChild(i).name.Equals("Item_Swatter"))
			{
				Item_Port_Set.GetChild(i).GetComponent<Item_Setting>().Force_Start(false, "Swatter");
				isAvailable_Swatter = false;
			}

			else if(Item_Port_Set.GetChild(i).name.Equals("Item_Fireball"))
			{
				// If the spec table has no entry 13, the unlock level stays 0, so fireball is
				// enabled on any level of 0 or above.
				int result = 0;
				if(sPEC_ITEM.SPEC_ITEM_Dic.ContainsKey(13))
					result = int.Parse(sPEC_ITEM.SPEC_ITEM_Dic[13].unlock_level);	

				if( Preference_Manager.GetTutorialView(26) )
				{
					Item_Port_Set.GetChild(i).GetComponent<Item_Setting>().Force_Start(true, "Fireball");
					isAvailable_Fireball = true;
				}
				else
				{
					if(!Preference_Manager.GetTutorialView(26) && GamePlayDatas.currentPlayLevel >= result)
					{
						Item_Port_Set.GetChild(i).GetComponent<Item_Setting>().Force_Start(true, "Fireball");
						isAvailable_Fireball = true;
					}
					else
					{
						Item_Port_Set.GetChild(i).GetComponent<Item_Setting>().Force_Start(false, "Fireball");
						isAvailable_Fireball = false;
					}
				}
			}
		}

		SetItemCountText();

		// Clears any armed state left from a previous round, so the first tap on each button arms
		// rather than cancels.
		isUsingRainbow = false;
		isUsingLongGuide = false;
		isUsingHammer = false;
		isUsingSwatter = false;
		isUsingFireball = false;
	}

	/// <summary>
	/// Handles the server's answer to an item purchase. Result "1" is success, "0" a failed request
	/// and "-1" not enough honey. Any other string only hides the loading screen. The isAfterStuck
	/// / willRetryInStuck flags decide whether the purchase popup then retries the stuck state,
	/// closes, or hands the bought item straight to play.
	/// </summary>
	public void Item_Buy_Result(JSON_Exchange_Honey_Root cData)
	{
		if (StaticSet.IS_LOG_PROTOCOL)
			Debug.Log("Item_Buy_Result / cData / " + cData);

		Core.sceneManager.HideLoadingScene();
		var lInfo = LocalDataManager.Load_LOCAL_INFO();
		// Item ids: 1–3 add hearts, 7 long guide (item_2), 8 hammer (item_3), 9 rainbow (item_1),
		// 10 swatter (item_4), 13 fireball (item_5), and 11 applies five extra moves at once
		// rather than storing anything.
		if( cData.result.Equals("1") ) {
			for( int i = 0; i < cData.item.Length; i++ ) {
				if( int.Parse(cData.item[i].iid) == 1 ) {
					if (StaticSet.IS_LOG_INGAME)
						Debug.Log("5 Lives");
					lInfo.AddHeart( int.Parse(cData.item[i].cnt) );
				}
				else if( int.Parse(cData.item[i].iid) == 2 ) {
					lInfo.AddHeart( int.Parse(cData.item[i].cnt) );
				}
				else if( int.Parse(cData.item[i].iid) == 3 ) {
					lInfo.AddHeart( int.Parse(cData.item[i].cnt) );
				}
				else if( int.Parse(cData.item[i].iid) == 7 ) {
					lInfo.item_2 += int.Parse(cData.item[i].cnt);
				}
				else if( int.Parse(cData.item[i].iid) == 8 ) {
					lInfo.item_3 += int.Parse(cData.item[i].cnt);
				}
				else if( int.Parse(cData.item[i].iid) == 9 ) {
					lInfo.item_1 += int.Parse(cData.item[i].cnt);
				}
				else if( int.Parse(cData.item[i].iid) == 10 ) {
					lInfo.item_4 += int.Parse(cData.item[i].cnt);
				}
				else if( int.Parse(cData.item[i].iid) == 13 ) {
					lInfo.item_5 += int.Parse(cData.item[i].cnt);
				}
				else if( int.Parse(cData.item[i].iid) == 11 ) {
					Transform effect = PoolManager.Pools ["PoolManager"].Spawn ("Eff_Plus5bubble");
					effect.transform.position = new Vector3 (0, 0.85f, -301f);

					StartCoroutine(ResetPlus5_bubbleEffect(effect));

					AudioPlay_Manager.InGame_BuyItemRequest_BGM_Stop();
					// Music resumes at the level that matches the current combo. For example, a
					// combo of 7 gives Fever1, 9 or more gives Fever2, and under 5 gives normal
					// BGM.
					if( gamePlay_DestroyBubble.gamePlay_ComboManager.current_Combo >= 9 )
					{
						AudioPlay_Manager.InGame_Fever2_BGM_Play();
					}
					else if( gamePlay_DestroyBubble.gamePlay_ComboManager.current_Combo >= 5 )
					{
						AudioPlay_Manager.InGame_Fever1_BGM_Play();
					}
					else
					{
						AudioPlay_Manager.InGame_BGM_Play();
					}
					AudioPlay_Manager.Plus_5Move();

					// Both clear flags are reset first so the re-run of Before_ClearCheck and
					// Check_GameClear below evaluates the new move count again instead of keeping
					// an earlier result.
					gamePlay_ShootManager.gamePlay_DestroyBubble.gamePlay_GameClearManager.isBeforeClearCheck = false;
					gamePlay_ShootManager.gamePlay_DestroyBubble.gamePlay_GameClearManager.isClearCheck = false;
					
					// Only Ball_Count grows; Ball_Count_Kathy is left as it is.
					gamePlay_ShootManager.Ball_Count = gamePlay_ShootManager.Ball_Count + 5;
					gamePlay_ShootManager.Ball_Count_Text.text = gamePlay_ShootManager.Ball_Count.ToString();

					gamePlay_ShootManager.plusMoveReadyBubble();

					Protocol_m_json_game_data.RequestWhenItemUse( GamePlayDatas.currentPlayLevel.ToString(), "11", "1" );
					if (StaticSet.IS_LOG_INGAME)
						Debug.Log("?!?!?!?!?!?!?!?!? = " + GamePlayDatas.CURRENT_STATE );
					gamePlay_DestroyBubble.gamePlay_GameClearManager.Before_ClearCheck();
					gamePlay_DestroyBubble.gamePlay_GameClearManager.Check_GameClear();
					// The state is forced back to READY after the clear checks so the player can
					// shoot again.
					GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_READY;
					gamePlay_DestroyBubble.gamePlay_GameClearManager.gamePlay_Main.Swatter_ItemIconSet_Start();

					gamePlay_ShootManager.andrewAnimation_Manager.SetAnimation(Andrew.Andrew_AnimType.Bubbles5);
					if( gamePlay_ShootManager.isBuggleFriend )
					{
						gamePlay_ShootManager.currentBuggleFriend.SetAnimationState(EnumBuggleFriendsAnimationState.Remain5Bubble);
						gamePlay_ShootManager.Check_BuggleFriend_Action();
					}

					if( GamePlayDatas.GameMode == GamePlayDatas.GameMode_Boss )
					{
						gamePlay_ShootManager.queenAnimation_Manager.SetAnimation(Queen.Queen_AnimType.Default);
					}
				}


				// These steps sit inside the item loop, so the save, UI refresh and popup close
				// run once for each purchased entry.
				LocalDataManager.Save_LOCAL_INFO(lInfo, false);
				SetItemCountText();
				inGame_PopupItem.SetTopUIText();
				inGame_PopupItem.isFailSound = false;
				inGame_PopupItem.Close_Popup(true);
				// On a normal purchase, the bought item is armed immediately through its UseItem
				// method, which spends one of the units just added. The swatter is only marked
				// available here.
				if( ! GamePlayDatas.isAfterStuck )
				{	
					if( int.Parse(cData.item[i].iid) == 7)
					{
						isAvailable_LongGuide = true;
						UseItem_LongGuide();
					}
					else if( int.Parse(cData.item[i].iid) == 8)
					{
						isAvailable_Hammer = true;
						UseItem_Hammer();
					}
					else if( int.Parse(cData.item[i].iid) == 9)
					{
						isAvailable_Rainbow = true;
						UseItem_Rainbow();
					}
					else if( int.Parse(cData.item[i].iid) == 10)
					{
						isAvailable_Swatter = true;
					}
					else if( int.Parse(cData.item[i].iid) == 13)
					{
						isAvailable_Fireball = true;
						UseItem_Fireball();
					}
				}
				else if( GamePlayDatas.isAfterStuck && GamePlayDatas.willRetryInStuck )
				{
					// The popup is looked up by name here instead of through the inGame_PopupItem
					// field.
					GameObject.Find("Popup_Ingame_item").GetComponent<InGame_PopupItem>().Click_Retry();
				}
				else if( GamePlayDatas.isAfterStuck && ! GamePlayDatas.willRetryInStuck )
				{
					GameObject.Find("Popup_Ingame_item").GetComponent<InGame_PopupItem>().Click_Close();
				}
			}
		}
		else if( cData.result.Equals("0") ) {
			// A failed request closes every popup and shows the connection-lost popup. A pending
			// stuck-state choice is still completed so the game can go on.
			Debug.Log("Buy Item Fail Exception !!!!!!!!!!!!!!"); 
			Core.sceneManager.HideLoadingScene();
			Core.popupManager.TurnOffAll();
			Core.popupManager.TurnOn(PopupManager.PopupType.ConnectLost, null);
			Core.popupManager.connectlostPopup.GetComponent<Popup_Connectlost>().SetPopup();
			if( GamePlayDatas.isAfterStuck )
			{
				inGame_PopupItem.Close_Popup(true);
				if( GamePlayDatas.willRetryInStuck )
				{
					GameObject.Find("Popup_Ingame_item").GetComponent<InGame_PopupItem>().Click_Retry();
				}
				else if( ! GamePlayDatas.willRetryInStuck )
				{
					GameObject.Find("Popup_Ingame_item").GetComponent<InGame_PopupItem>().Click_Close();
				}
			}
		}
		else if( cData.result.Equals("-1") ) {
			// With no honey outside a stuck state, the honey shop popup opens. Inside a stuck
			// state, the stuck choice is completed the same way as on failure.
			GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOffAll();
			if (StaticSet.IS_LOG_INGAME)
				Debug.Log("Buy Item Fail Not Honey !!!!!!!!!!!!!!"); 
			if( ! GamePlayDatas.isAfterStuck )
			{
				inGame_PopupItem.Popup_Buy_Honey();
			}
			else if( GamePlayDatas.isAfterStuck )
			{
				inGame_PopupItem.Close_Popup(true);
				if( GamePlayDatas.willRetryInStuck )
				{
					GameObject.Find("Popup_Ingame_item").GetComponent<InGame_PopupItem>().Click_Retry();
				}
				else if( ! GamePlayDatas.willRetryInStuck )
				{
					GameObject.Find("Popup_Ingame_item").GetComponent<InGame_PopupItem>().Click_Close();
				}
			}
		}

	}

	/// <summary>
	/// Returns a pooled extra-move effect to the pool after 5 seconds. It is shared by the purchase
	/// path and AddMoreMoveItem.
	/// </summary>
	public IEnumerator ResetPlus5_bubbleEffect( Transform effect )
	{
		yield return new WaitForSeconds( 5 );
		PoolManager.Pools["PoolManager"].Despawn (effect);
	}




	/// <summary>
	/// Reloads the save and, for each unlocked item, shows "X n" when n &gt; 0 (for example "X 3"
	/// for three rainbows) and hides its add button. At zero, the count label is hidden and the add
	/// button shown. Locked items are left untouched.
	/// </summary>
	public void SetItemCountText()
	{
		LOCAL_INFO lInfo = LocalDataManager.Load_LOCAL_INFO();
		if( isAvailable_Rainbow ) {
			if( lInfo.item_1 > 0 ) {
				txt_RainbowCount_Port.gameObject.SetActive(true);
				txt_RainbowCount_Port.text = "X " + lInfo.item_1.ToString();
				Add_Rainbow_Port.SetActive(false);
			} else {
				txt_RainbowCount_Port.gameObject.SetActive(false);
				Add_Rainbow_Port.SetActive(true);
			}
		}

		if( isAvailable_LongGuide ) {
			if( lInfo.item_2 > 0 ) {
				txt_LongGuideCount_Port.gameObject.SetActive(true);
				txt_LongGuideCount_Port.text = "X " + lInfo.item_2.ToString();
				Add_LongGuide_Port.SetActive(false);
			} else {
				txt_LongGuideCount_Port.gameObject.SetActive(false);
				Add_LongGuide_Port.SetActive(true);
			}
		}

		if( isAvailable_Hammer ) {
			if( lInfo.item_3 > 0 ) {
				txt_HammerCount_Port.gameObject.SetActive(true);
				txt_HammerCount_Port.text = "X " + lInfo.item_3.ToString();
				Add_Hammer_Port.SetActive(false);
			} else {
				txt_HammerCount_Port.gameObject.SetActive(false);
				Add_Hammer_Port.SetActive(true);
			}
		}

		if( isAvailable_Swatter ) {
			if( lInfo.item_4 > 0 ) {
				txt_SwatterCount_Port.gameObject.SetActive(true);
				txt_SwatterCount_Port.text = "X " + lInfo.item_4.ToString();
				Add_Swatter_Port.SetActive(false);
			} else {
				txt_SwatterCount_Port.gameObject.SetActive(false);
				Add_Swatter_Port.SetActive(true);
			}
		}

		if( isAvailable_Fireball ) {
			if( lInfo.item_5 > 0 ) {
				txt_FireballCount_Port.gameObject.SetActive(true);
				txt_FireballCount_Port.text = "X " + lInfo.item_5.ToString();
				Add_Fireball_Port.SetActive(false);
			} else {
				txt_FireballCount_Port.gameObject.SetActive(false);
				Add_Fireball_Port.SetActive(true);
			}
		}

	}

	/// <summary>
	/// Plays after the Finale animation started by an item use. After 2 seconds it picks the idle
	/// pose from the shots left: 4 + 1 = 5 gives Bubbles5, and 6 or more gives Default.
	/// </summary>
	private IEnumerator ReturnAndrewAnim() {
		yield return new WaitForSeconds(2f);
		if( gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy > 5 )
		{
			gamePlay_ShootManager.andrewAnimation_Manager.SetAnimation(Andrew.Andrew_AnimType.Default);
		}
		else
		{
			gamePlay_ShootManager.andrewAnimation_Manager.SetAnimation(Andrew.Andrew_AnimType.Bubbles5);
		}
	}


	/// <summary>
	/// Arms the fireball, or cancels it if already armed. It does nothing with no shots left, while
	/// locked, when the ready bubble is M1 or FeatherBall, outside the READY state, during a stink
	/// bug, when the ready bubble is unchanged from the previous one, or while rainbow is armed.
	/// </summary>
	public void UseItem_Fireball()
	{
		if ( gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy <= 0 )
		{
			return;
		}

		if( ! isAvailable_Fireball )
		{
			return;
		}
		if(gamePlay_ShootManager.mReadyBubble != null)
		{
			if( gamePlay_ShootManager.mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.M1 || gamePlay_ShootManager.mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.FeatherBall)
			{
				return;
			}
		}
		//안되는경우
		if (GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_READY) {
			return;
		}
		if (gamePlay_DestroyBubble.isStinkBug)
		{
			return;
		}
		if (gamePlay_ShootManager.beforeReadyBubble == gamePlay_ShootManager.mReadyBubble && gamePlay_ShootManager.beforeReadyBubble != null)
		{
			return;
		}

		if( isUsingRainbow )
			return;

		if (isUsingFireball)
		{
			CancelItem_Fireball();
		}
		else
		{
			if ( gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy <= 0 )
				return;
			// It also refuses when nothing is left to collect and the score has already reached
			// score_A.
			if ( (gamePlay_DestroyBubble.gamePlay_GameClearManager.BeforeCollect_Count - gamePlay_DestroyBubble.gamePlay_GameClearManager.FloatingCollect_Count) <= 0 && gamePlay_DestroyBubble.gamePlay_ScoreManager.Current_Score >= gamePlay_DestroyBubble.gamePlay_ScoreManager.score_A)
				return;

			LOCAL_INFO lInfo = LocalDataManager.Load_LOCAL_INFO();
			
			if( lInfo.item_5 > 0 && ! isUsingFireball )
			{
				gamePlay_ShootManager.andrewAnimation_Manager.SetAnimation(Andrew.Andrew_AnimType.Finale);
				StartCoroutine( ReturnAndrewAnim() );

				AudioPlay_Manager.InGame_Play_Item_Fireball();
				// The item is deducted, reported as id 13 and saved before any effect starts;
				// CancelItem_Fireball gives it back.
				lInfo.item_5 -= 1; 
				Protocol_m_json_game_data.RequestWhenItemUse( GamePlayDatas.currentPlayLevel.ToString(), "13", "1" );
				LocalDataManager.Save_LOCAL_INFO(lInfo, false);
				SetItemCountText();
				// During the level-26 tutorial, the fireball button is moved to z -320 and every
				// tutorial overlay is closed.
				if( tutorial_Manager != null && tutorial_Manager.isTutorialViewing && GamePlayDatas.currentPlayLevel >= 26 )
				{
					gamePlay_EffectManager.Item_FireBall_BT_Port.position = new Vector3(gamePlay_EffectManager.Item_FireBall_BT_Port.position.x,
					                                              gamePlay_EffectManager.Item_FireBall_BT_Port.position.y,
					                                              -320);
					tutorial_Manager.Popup_Close_Tutorial26();

					tutorial_Manager.Black_BG.SetActive(false);
					tutorial_Manager.Tutorial_Touch_26.gameObject.SetActive(false);
					tutorial_Manager.tutorial_26_step1.SetActive(false);
					tutorial_Manager.tutorial_26_step2.SetActive(false);
					tutorial_Manager.tutorial_26.SetActive(false);
				}
				isUsingFireball = true;
				// On the last shot, the ready bubble is prepared through ReadyBubble_LastRainBow
				// before MakeFireBall converts it.
				if( gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy <= 1 )
				{
					gamePlay_ShootManager.ReadyBubble_LastRainBow();
				}

				gamePlay_ShootManager.MakeFireBall();

				gamePlay_EffectManager.FireBall_Item_BT_Using();
				gamePlay_EffectManager.FireBubble_Effect_Spawn();
			}
			else
			{
				inGame_PopupItem.Popup_Buy_Item("Fireball");
			}
		}
	}

	/// <summary>
	/// Undoes an armed fireball. It is blocked while the level-8 tutorial is showing, so an item
	/// cannot be cancelled there.
	/// </summary>
	public void CancelItem_Fireball()
	{
		if( tutorial_Manager != null && tutorial_Manager.isTutorialViewing && GamePlayDatas.currentPlayLevel == 8 )
		{
			return;
		}

		LOCAL_INFO lInfo = LocalDataManager.Load_LOCAL_INFO();
		if( gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy > 5 )
		{
			gamePlay_ShootManager.andrewAnimation_Manager.SetAnimation(Andrew.Andrew_AnimType.Default);
		}
		else
		{
			gamePlay_ShootManager.andrewAnimation_Manager.SetAnimation(Andrew.Andrew_AnimType.Bubbles5);
		}

		// The refund is given only when a ready bubble exists. The lines after it still use
		// mReadyBubble directly, so a ready bubble must be present.
		if(gamePlay_ShootManager.mReadyBubble != null)
		{
			lInfo.item_5 += 1;
		}

		LocalDataManager.Save_LOCAL_INFO(lInfo, false);
		SetItemCountText();

		// The ready bubble gets back its previous colour, or the dung sprite while a dung beetle
		// is active. It also goes back to local z -2, and CurrentReadyBubbleType is synced to it.
		gamePlay_ShootManager.mReadyBubble.ReturnBeforeColor();
		if( gamePlay_DestroyBubble.isDungBeetle )
		{
			gamePlay_ShootManager.mReadyBubble.BubbleImg.SetSprite("Bubble_Dung");
		}

		gamePlay_EffectManager.FireBall_Item_BT_Used();
		// This despawns the long-guide effect too, so the block below puts the long guide back if
		// it was armed.
		gamePlay_EffectManager.LongGuideLine_Effect_DeSpawn();
		gamePlay_EffectManager.FireBallBubble_Despawn();
		gamePlay_ShootManager.mReadyBubble.transform.localPosition = new Vector3(0, 0, -2);
		gamePlay_ShootManager.CurrentReadyBubbleType = gamePlay_ShootManager.mReadyBubble.CurrentBubbleType;
		isUsingFireball = false;

		if(isUsingLongGuide)
		{
			gamePlay_AimLine.isLongGuideLine = true;
			gamePlay_AimLine.m_iMaxDotsCount = 40;
			gamePlay_EffectManager.LongGuide_Item_BT_Using();
			gamePlay_EffectManager.LongGuideLine_Effect_Spawn();
			isUsingLongGuide = true;
		}

		// With one shot or fewer left, the separate change bubble is despawned and mChangeBubble
		// then points at the ready bubble itself.
		if( gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy <= 1 )
		{
			PoolManager.Pools["PoolManager"].Despawn(gamePlay_ShootManager.mChangeBubble.transform);
			gamePlay_ShootManager.mChangeBubble = gamePlay_ShootManager.mReadyBubble;
		}
	}

	/// <summary>
	/// Arms the rainbow bubble, or cancels it if already armed, with guards like those of
	/// UseItem_Fireball. Unlike fireball, it reads mReadyBubble.CurrentBubbleType with no null
	/// check, so a ready bubble must exist.
	/// </summary>
	public void UseItem_Rainbow()
	{
		if ( gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy <= 0 )
		{
			return;
		}
		if( ! isAvailable_Rainbow )
		{
			return;
		}
		if (gamePlay_DestroyBubble.isStinkBug)
		{
			return;
		}
		
		if(gamePlay_ShootManager.mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.M1 || gamePlay_ShootManager.mReadyBubble.CurrentBubbleType == Define_GamePlay.BubbleType.FeatherBall)
		{
			return;
		}
		//안되는경우
		if (GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_READY) {
			return;
		}

		if( isUsingFireball )
			return;

		if (isUsingRainbow)
		{
			CancelItem_Rainbow();
		}
		else
		{
			if ( gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy <= 0 )
				return;
			if ( (gamePlay_DestroyBubble.gamePlay_GameClearManager.BeforeCollect_Count - gamePlay_DestroyBubble.gamePlay_GameClearManager.FloatingCollect_Count) <= 0 && gamePlay_DestroyBubble.gamePlay_ScoreManager.Current_Score >= gamePlay_DestroyBubble.gamePlay_ScoreManager.score_A)
				return;

			LOCAL_INFO lInfo = LocalDataManager.Load_LOCAL_INFO ();

			if (lInfo.item_1 > 0 && ! isUsingRainbow) {

				gamePlay_ShootManager.andrewAnimation_Manager.SetAnimation(Andrew.Andrew_AnimType.Finale);
				StartCoroutine( ReturnAndrewAnim() );

				AudioPlay_Manager.InGame_Play_Item_Rainbow();
				// One rainbow (item_1) is spent and reported as id 9. CancelItem_Rainbow refunds
				// it without conditions.
				lInfo.item_1 -= 1;
				Protocol_m_json_game_data.RequestWhenItemUse( GamePlayDatas.currentPlayLevel.ToString(), "9", "1" );
				LocalDataManager.Save_LOCAL_INFO(lInfo, false);
				SetItemCountText();
				isUsingRainbow = true;

				// On the last shot, the ready bubble is prepared through
				// ReadyBubble_LastRainBow_ForItemUse before MakeRainbowBall converts it.
				if(gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy <= 1)
				{
					gamePlay_ShootManager.ReadyBubble_LastRainBow_ForItemUse();
				}

				gamePlay_ShootManager.MakeRainbowBall();

				gamePlay_EffectManager.RainBow_Item_BT_Using();
				gamePlay_EffectManager.RainBowBubble_Effect_Spawn();

			}
			else
			{
				inGame_PopupItem.Popup_Buy_Item("Rainbow");
			}
		}
	}

	/// <summary>
	/// Mirror of CancelItem_Fireball for the rainbow: refund, restore the ready bubble, despawn the
	/// spinning effect, put back an armed long guide and merge the change bubble on the last shot.
	/// It is blocked during the level-8 tutorial.
	/// </summary>
	public void CancelItem_Rainbow()
	{
		if( tutorial_Manager != null && tutorial_Manager.isTutorialViewing && GamePlayDatas.currentPlayLevel == 8 )
		{
			return;
		}

		LOCAL_INFO lInfo = LocalDataManager.Load_LOCAL_INFO ();
		lInfo.item_1 += 1;
		LocalDataManager.Save_LOCAL_INFO (lInfo, false);
		SetItemCountText();

		gamePlay_ShootManager.mReadyBubble.ReturnBeforeColor();
		if( gamePlay_DestroyBubble.isDungBeetle )
		{
			gamePlay_ShootManager.mReadyBubble.BubbleImg.SetSprite("Bubble_Dung");
		}
		if( gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy > 5 )
		{
			gamePlay_ShootManager.andrewAnimation_Manager.SetAnimation(Andrew.Andrew_AnimType.Default);
		}
		else
		{
			gamePlay_ShootManager.andrewAnimation_Manager.SetAnimation(Andrew.Andrew_AnimType.Bubbles5);
		}

		gamePlay_EffectManager.RainBow_Item_BT_Used();
		gamePlay_EffectManager.LongGuideLine_Effect_DeSpawn();
		gamePlay_EffectManager.RainBowBubble_Spin_Despawn();
		gamePlay_ShootManager.mReadyBubble.transform.localPosition = new Vector3(0, 0, -2);
		gamePlay_ShootManager.CurrentReadyBubbleType = gamePlay_ShootManager.mReadyBubble.CurrentBubbleType;
		isUsingRainbow = false;

		if(isUsingLongGuide)
		{
			gamePlay_AimLine.isLongGuideLine = true;
			gamePlay_AimLine.m_iMaxDotsCount = 40;
			gamePlay_EffectManager.LongGuide_Item_BT_Using();
			gamePlay_EffectManager.LongGuideLine_Effect_Spawn();
			isUsingLongGuide = true;
		}

		if( gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy <= 1 )
		{
			PoolManager.Pools["PoolManager"].Despawn(gamePlay_ShootManager.mChangeBubble.transform);
			gamePlay_ShootManager.mChangeBubble = gamePlay_ShootManager.mReadyBubble;
		}

	}

	/// <summary>
	/// Doubles the aim line to 40 dots for the rest of the round. It has no cancel path: a second
	/// call while armed simply returns, and the item is spent only when it is armed.
	/// </summary>
	public void UseItem_LongGuide()
	{
		if ( gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy <= 0 )
		{
			return;
		}
		if( ! isAvailable_LongGuide )
		{
			return;
		}
		if (gamePlay_DestroyBubble.isStinkBug)
		{
			return;
		}
		//안되는경우
		if (GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_READY) {
			return;
		}
		// Refuses once nothing is left to collect; unlike fireball and rainbow, the score is not
		// checked.
		if ( (gamePlay_DestroyBubble.gamePlay_GameClearManager.BeforeCollect_Count - gamePlay_DestroyBubble.gamePlay_GameClearManager.FloatingCollect_Count) <= 0)
			return;
		LOCAL_INFO lInfo = LocalDataManager.Load_LOCAL_INFO ();

		if (isUsingLongGuide)
		{
			return;
		}
		// In the level-12 tutorial, using the item confirms the tutorial step. The tutorial
		// reference is then dropped, so later calls to any item skip every tutorial branch.
		if( tutorial_Manager != null && tutorial_Manager.isTutorialViewing && GamePlayDatas.currentPlayLevel == 12 )
		{
			tutorial_Manager.Click_OK_BT();
			tutorial_Manager = null;
		}
		if (lInfo.item_2 > 0 && ! isUsingLongGuide) {

			AudioPlay_Manager.InGame_Play_Item_LongGuide();
			gamePlay_ShootManager.andrewAnimation_Manager.SetAnimation(Andrew.Andrew_AnimType.Finale);
			StartCoroutine( ReturnAndrewAnim() );

			lInfo.item_2 -= 1;
			Protocol_m_json_game_data.RequestWhenItemUse( GamePlayDatas.currentPlayLevel.ToString(), "7", "1" );
			LocalDataManager.Save_LOCAL_INFO(lInfo, false);
			SetItemCountText();

			gamePlay_AimLine.isLongGuideLine = true;
			gamePlay_AimLine.m_iMaxDotsCount = 40;
			gamePlay_EffectManager.LongGuide_Item_BT_Using();
			gamePlay_EffectManager.LongGuideLine_Effect_Spawn();
			isUsingLongGuide = true;
		}
		else
		{
			inGame_PopupItem.Popup_Buy_Item("LongGuide");
		}


	}


	/// <summary>
	/// Arms the hammer, or cancels it if armed. Arming spends the item at once, switches the game
	/// to STATE_HAMMER, shows the dark backdrop and lifts the targetable bubbles. Update then polls
	/// Play_Hammer until a bubble is struck.
	/// </summary>
	public void UseItem_Hammer()
	{
		if ( gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy <= 0 )
		{
			return;
		}
		if( ! isAvailable_Hammer )
		{
			return;
		}
		if (gamePlay_DestroyBubble.isStinkBug)
		{
			return;
		}

		if( isUsingFireball )
			return;

		if( isUsingRainbow )
			return;

		if (isUsingHammer) {
			CancelItem_Hammer();
		} else {
			if( GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_READY )
				return;
			if( (gamePlay_DestroyBubble.gamePlay_GameClearManager.BeforeCollect_Count - gamePlay_DestroyBubble.gamePlay_GameClearManager.FloatingCollect_Count) <= 0 )
				return;
			// The hammer cannot be armed while a shot is still colliding.
			if( GamePlayDatas.isCollisioning )
				return;
			LOCAL_INFO lInfo = LocalDataManager.Load_LOCAL_INFO ();


			// The level-22 tutorial overlay moves to its second touch step whenever this branch is
			// reached, even if the player turns out to have no hammers.
			if( tutorial_Manager != null && tutorial_Manager.isTutorialViewing && GamePlayDatas.currentPlayLevel == 22 )
			{
				tutorial_Manager.Black_BG.SetActive(false);
				tutorial_Manager.Tutorial_Touch_22_1st.gameObject.SetActive(false);
				tutorial_Manager.Tutorial_Touch_22_2st.gameObject.SetActive(true);
				gamePlay_EffectManager.Item_Hammer_BT_Port.position = new Vector3(gamePlay_EffectManager.Item_Hammer_BT_Port.position.x,
				                                                    gamePlay_EffectManager.Item_Hammer_BT_Port.position.y,
				                                                    -320);
				tutorial_Manager.SetTutorialTouchPointOff();
			}

			if (lInfo.item_3 > 0 && ! isUsingHammer) {

				if( GamePlayDatas.CURRENT_STATE == GamePlayDatas.STATE_READY )
				{
					AudioPlay_Manager.InGame_Play_Item_Hammer();
					Hammer_BlackBG.SetActive(true);
					isUsingHammer = true;

					lInfo.item_3 -= 1;
					LocalDataManager.Save_LOCAL_INFO(lInfo, false);
					SetItemCountText();

					Protocol_m_json_game_data.RequestWhenItemUse( GamePlayDatas.currentPlayLevel.ToString(), "8", "1" );
					GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_HAMMER;

					gamePlay_EffectManager.Hammer_Item_BT_Using();

					FindHammer_Bubble_Front();
				}
			}
			else
			{
				inGame_PopupItem.Popup_Buy_Item("Hammer");
			}
		}
	}

	/// <summary>
	/// Disarms the hammer: it refunds one, restores bubble depths, clears DestroyBubble.isHammer
	/// and returns the state to READY. It is blocked during the level-22 tutorial.
	/// </summary>
	public void CancelItem_Hammer()
	{
		if( tutorial_Manager != null && tutorial_Manager.isTutorialViewing && GamePlayDatas.currentPlayLevel == 22 )
		{
			return;
		}

		LOCAL_INFO lInfo = LocalDataManager.Load_LOCAL_INFO ();
		lInfo.item_3 += 1;
		LocalDataManager.Save_LOCAL_INFO (lInfo, false);
		SetItemCountText();


		isUsingHammer = false;
		gamePlay_EffectManager.Hammer_Item_BT_Used();
		Hammer_BlackBG.SetActive(false);
		FindHammer_Bubble_Back();
		gamePlay_ShootManager.gamePlay_DestroyBubble.isHammer = false;

		if( GamePlayDatas.CURRENT_STATE == GamePlayDatas.STATE_HAMMER )
		{
			if (StaticSet.IS_LOG_INGAME)
				Debug.Log("?!?!?!?!?!?!?!?!? = " + GamePlayDatas.CURRENT_STATE );
			if( GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_SUCCESS && GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_FAILED && GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_SCROLLING )
			{
				GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_READY;
			}

			// The tap that cancelled the hammer could also start aiming. If its ray hits a 3D
			// collider, or if an aim line is already being drawn, drawing stops and the guide line
			// is removed.
			Ray ray = tk2d_Camera.ScreenPointToRay( Input.mousePosition );
			
			RaycastHit hit;
			if( Physics.Raycast( ray.origin, ray.direction * 200, out hit ) )
			{
				gamePlay_ShootManager.isDrawAimLine = false;
				gamePlay_ShootManager.gamePlay_AimLine.DeleteGuideLine();
			}
			if( gamePlay_ShootManager.isDrawAimLine )
			{
				gamePlay_ShootManager.isDrawAimLine = false;
				gamePlay_ShootManager.gamePlay_AimLine.DeleteGuideLine();
			}
		}
	}

	

	/// <summary>
	/// Only opens the purchase popup; the moves are added later by Item_Buy_Result when the server
	/// replies with id 11.
	/// </summary>
	public void Buy_Item_Plus5Bubbles()
	{
		inGame_PopupItem.Popup_Buy_Item("Plus_bubble5");
	}

	/// <summary>
	/// Sets the swatter button's unlock state. isItemSwatter is set to false just before it is
	/// tested, so the scans have no effect and the else branch always runs.
	/// </summary>
	public void FindObstacle_SwatterSetting()
	{
		bool isItemSwatter = true;

		for( int i = 0 ; i < Obstacle_Set.transform.childCount; i ++ )
		{
			if( Obstacle_Set.transform.GetChild(i).gameObject.activeSelf )
			{
				if( Obstacle_Set.transform.GetChild(i).GetComponent<Obstacle_StinkBug>() == null )
				{
					isItemSwatter = false;
				}
			}
		}
		for( int y = 0; y < GamePlayDatas.Bubble_Tile.GetLength(1); y++ ) {
			for( int x = 0; x < GamePlayDatas.Bubble_Tile.GetLength(0); x++ ) {
				if( GamePlayDatas.Bubble_Tile[x,y] != null ) {
					if( GamePlayDatas.Bubble_Tile[x,y].CurrentBubbleType == Define_GamePlay.BubbleType.Spider
					   || GamePlayDatas.Bubble_Tile[x,y].CurrentBubbleType == Define_GamePlay.BubbleType.Larva
					   || GamePlayDatas.Bubble_Tile[x,y].isLadybug
					   || GamePlayDatas.Bubble_Tile[x,y].isMosquito
					   || GamePlayDatas.Bubble_Tile[x,y].isMite
					   || GamePlayDatas.Bubble_Tile[x,y].isFireFly
					   )
					{
						isItemSwatter = false;
					}
				}
			}
		}
		isItemSwatter = false;
		if( isItemSwatter )
		{
			for( int i = 0; i < Item_Port_Set.childCount; i++ )
			{
				if(Item_Port_Set.GetChild(i).name.Equals("Item_Swatter"))
				{
					Item_Port_Set.GetChild(i).GetComponent<Item_Setting>().Force_Start(false, "Swatter");
					isAvailable_Swatter = false;
				}
			}
			SetItemCountText();
		}
		else
		{
			SPEC_ITEM sPEC_ITEM = LocalDataManager.Load_SPEC_ITEM();
			USER_INFO USER_INFO = LocalDataManager.Load_USER_INFO();
			for( int i = 0; i < Item_Port_Set.childCount; i++ )
			{
				if(Item_Port_Set.GetChild(i).name.Equals("Item_Swatter"))
				{
					// Here the swatter is unlocked by comparing its spec unlock level with
					// USER_INFO.gid, not with the current play level used in Force_Start.
					if( int.Parse(sPEC_ITEM.SPEC_ITEM_Dic[10].unlock_level) <= USER_INFO.gid )
					{
						Item_Port_Set.GetChild(i).GetComponent<Item_Setting>().Force_Start(true, "Swatter");
						isAvailable_Swatter = true;
					}
					else
					{
						Item_Port_Set.GetChild(i).GetComponent<Item_Setting>().Force_Start(false, "Swatter");
						isAvailable_Swatter = false;
					}
				}
			}
			SetItemCountText();
		}
	}


	/// <summary>
	/// Uses the swatter, which works in READY or TUTORIAL state and cannot be cancelled. It is
	/// spent at once, the state switches to STATE_TORNADO and Play_Swatter clears the board's pests
	/// after a short delay.
	/// </summary>
	public void UseItem_Swatter()
	{
		if ( gamePlay_ShootManager.Ball_Count + gamePlay_ShootManager.Ball_Count_Kathy <= 0 )
		{
			return;
		}
		if( ! isAvailable_Swatter )
		{
			return;
		}
		if (gamePlay_DestroyBubble.isStinkBug)
		{
			return;
		}
		if( (GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_READY) && (GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_TUTORIAL) )
		{
			return;
		}

		if( isUsingSwatter ) 
		{
			return;
		}
		if( (gamePlay_DestroyBubble.gamePlay_GameClearManager.BeforeCollect_Count - gamePlay_DestroyBubble.gamePlay_GameClearManager.FloatingCollect_Count) <= 0 )
			return;

		bool isItemSwatter = true;

		for( int i = 0 ; i < Obstacle_Set.transform.childCount; i ++ )
		{
			if( Obstacle_Set.transform.GetChild(i).gameObject.activeSelf )
			{
				isItemSwatter = false;
			}
		}
		for( int y = 0; y < GamePlayDatas.Bubble_Tile.GetLength(1); y++ ) {
			for( int x = 0; x < GamePlayDatas.Bubble_Tile.GetLength(0); x++ ) {
				if( GamePlayDatas.Bubble_Tile[x,y] != null ) {
					if( GamePlayDatas.Bubble_Tile[x,y].CurrentBubbleType == Define_GamePlay.BubbleType.Spider
					   || GamePlayDatas.Bubble_Tile[x,y].CurrentBubbleType == Define_GamePlay.BubbleType.Larva
					   || GamePlayDatas.Bubble_Tile[x,y].isLadybug
					   || GamePlayDatas.Bubble_Tile[x,y].isMosquito
					   || GamePlayDatas.Bubble_Tile[x,y].isMite
					   || GamePlayDatas.Bubble_Tile[x,y].isFireFly					
					   ) {
						isItemSwatter = false;
					}
				}
			}
		}
		// This override means the early return below is never taken, so the scans above do not
		// block the item.
		isItemSwatter = false;
		if( isItemSwatter )
			return;
		
		LOCAL_INFO lInfo = LocalDataManager.Load_LOCAL_INFO ();
		if (lInfo.item_4 > 0 && ! isUsingSwatter) {

			AudioPlay_Manager.InGame_Play_Item_Swatter();
			gamePlay_ShootManager.andrewAnimation_Manager.SetAnimation(Andrew.Andrew_AnimType.Finale);
			StartCoroutine( ReturnAndrewAnim() );

			lInfo.item_4 -= 1;
			Protocol_m_json_game_data.RequestWhenItemUse( GamePlayDatas.currentPlayLevel.ToString(), "10", "1" );
			LocalDataManager.Save_LOCAL_INFO(lInfo, false);
			SetItemCountText();
			isUsingSwatter = true;
			gamePlay_EffectManager.Swatter_Effect_Spawn();
			gamePlay_EffectManager.Swatter_Item_BT_Using();
			GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_TORNADO;
			// Started by name, so it can also be stopped with StopCoroutine("Play_Swatter").
			StartCoroutine("Play_Swatter");
		} 
		else
		{
			inGame_PopupItem.Popup_Buy_Item("Swatter");
		}
	}

	/// <summary>
	/// After 0.5 s, sends Kill_Start to each pooled obstacle that is still spawned. It then handles
	/// each board tile once, in priority order: spiders destroyed, larvae recoloured, then ladybug,
	/// mosquito, mite or firefly ended through their components. Last, it kills every insect bug
	/// under the bubble set.
	/// </summary>
	IEnumerator Play_Swatter()
	{
		yield return new WaitForSeconds( 0.5f );

		for( int i = 0 ; i < Obstacle_Set.transform.childCount; i ++ )
		{
			if( PoolManager.Pools["PoolManager"].IsSpawned(Obstacle_Set.transform.GetChild(i) ) )
			{
				Obstacle_Set.transform.GetChild(i).gameObject.SendMessage("Kill_Start");
			}
		}

		for( int y = 0; y < GamePlayDatas.Bubble_Tile.GetLength(1); y++ ) {
			for( int x = 0; x < GamePlayDatas.Bubble_Tile.GetLength(0); x++ ) {
				if( GamePlayDatas.Bubble_Tile[x,y] != null ) {
					if( GamePlayDatas.Bubble_Tile[x,y].CurrentBubbleType == Define_GamePlay.BubbleType.Spider ) {
						gamePlay_DestroyBubble.DestroySpider( GamePlayDatas.Bubble_Tile[x,y] );
					}
					else if( GamePlayDatas.Bubble_Tile[x,y].CurrentBubbleType == Define_GamePlay.BubbleType.Larva ) {
						GamePlayDatas.Bubble_Tile[x,y].ReturnBeforeColor();
					}
					else if(GamePlayDatas.Bubble_Tile[x,y].isLadybug)
					{
						GamePlayDatas.Bubble_Tile[x,y].LadyBug_Transform.GetComponent<Obstacle_Ladybug>().LadyObstacle_End();
					}
					else if(GamePlayDatas.Bubble_Tile[x,y].isMosquito)
					{
						GamePlayDatas.Bubble_Tile[x,y].Mosquito_Transform.GetComponent<Obstacle_Mosquito>().MosquitoObstacle_End();
					}
					else if(GamePlayDatas.Bubble_Tile[x,y].isMite)
					{
						GamePlayDatas.Bubble_Tile[x,y].Mite_Transform.GetComponent<Obstacle_Mite>().MiteObstacle_End();
					}
					else if(GamePlayDatas.Bubble_Tile[x,y].isFireFly)
					{
						GamePlayDatas.Bubble_Tile[x,y].FireFly_Transform.GetComponent<Obstacle_FireFly>().FireFlyObstacle_End();
					}
				}
			}
		}

		if( gamePlay_DestroyBubble.InsectBug_Count > 0 ) {
			for(int i=0; i < gamePlay_DestroyBubble.mBubbleSetter.Bubble_Set_Transform.childCount; i++ ) {
				if( gamePlay_DestroyBubble.mBubbleSetter.Bubble_Set_Transform.GetChild(i).GetComponent<Obstacle_InsectBug>() != null ) {
					gamePlay_DestroyBubble.mBubbleSetter.Bubble_Set_Transform.GetChild(i).GetComponent<Obstacle_InsectBug>().InsectBug_Die();
				}
			}
		}
	}

	

	/// <summary>
	/// Builds the hammer target lists. Every tile bubble that is not D1, Q1–Q4, T1 or T3 has its
	/// local z recorded and is moved to the shared depth -25. The lists are created new on each
	/// call, so the Count check always finds them empty and the scan always runs.
	/// </summary>
	public void FindHammer_Bubble_Front()
	{
		Hammer_Bubbles = new List<Bubble>();
		Hammer_Bubbles_Z = new List<float>();
		if( Hammer_Bubbles.Count > 0 ) {
			Hammer_Bubbles.Clear();
		}
		else
		{
			for( int y = 0; y < GamePlayDatas.Bubble_Tile.GetLength(1); y++ ) {
				for( int x = 0; x < GamePlayDatas.Bubble_Tile.GetLength(0); x++ ) {
					if( GamePlayDatas.Bubble_Tile[x,y] != null && GamePlayDatas.Bubble_Tile[x,y].CurrentBubbleType != Define_GamePlay.BubbleType.D1
					   && GamePlayDatas.Bubble_Tile[x,y].CurrentBubbleType != Define_GamePlay.BubbleType.Q1
					   && GamePlayDatas.Bubble_Tile[x,y].CurrentBubbleType != Define_GamePlay.BubbleType.Q2
					   && GamePlayDatas.Bubble_Tile[x,y].CurrentBubbleType != Define_GamePlay.BubbleType.Q3
					   && GamePlayDatas.Bubble_Tile[x,y].CurrentBubbleType != Define_GamePlay.BubbleType.Q4
					   && GamePlayDatas.Bubble_Tile[x,y].CurrentBubbleType != Define_GamePlay.BubbleType.T1
					   && GamePlayDatas.Bubble_Tile[x,y].CurrentBubbleType != Define_GamePlay.BubbleType.T3
					   ) {
						Hammer_Bubbles.Add(GamePlayDatas.Bubble_Tile[x,y]);
						Hammer_Bubbles_Z.Add(GamePlayDatas.Bubble_Tile[x,y].transform.localPosition.z);
						GamePlayDatas.Bubble_Tile[x,y].transform.localPosition = new Vector3( 
						                                                                     GamePlayDatas.Bubble_Tile[x,y].transform.localPosition.x,
						                                                                     GamePlayDatas.Bubble_Tile[x,y].transform.localPosition.y,
						                                                                     -25);
					}
				}
			}
		}
	}


	/// <summary>
	/// Puts raised bubbles back by their type at restore time. The four plain colours go to z 0,
	/// T1/T3 to -1, and every other type to the z saved by FindHammer_Bubble_Front.
	/// FindHammer_Bubble_Front must have run first, because Hammer_Bubbles is dereferenced here.
	/// </summary>
	public void FindHammer_Bubble_Back()
	{
		if( Hammer_Bubbles.Count > 0 ) {
			for( int i = 0; i < Hammer_Bubbles.Count; i++ ) {

				if(Hammer_Bubbles[i].CurrentBubbleType == Define_GamePlay.BubbleType.Green_Bubble
				   || Hammer_Bubbles[i].CurrentBubbleType == Define_GamePlay.BubbleType.Purple_Bubble
				   || Hammer_Bubbles[i].CurrentBubbleType == Define_GamePlay.BubbleType.Red_Bubble
				   || Hammer_Bubbles[i].CurrentBubbleType == Define_GamePlay.BubbleType.Yellow_Bubble) {
					Hammer_Bubbles[i].transform.localPosition = new Vector3( 
					                                                        Hammer_Bubbles[i].transform.localPosition.x,
					                                                        Hammer_Bubbles[i].transform.localPosition.y,
					                                                        0);
				} 
				else if( Hammer_Bubbles[i].CurrentBubbleType == Define_GamePlay.BubbleType.T1
				        || Hammer_Bubbles[i].CurrentBubbleType == Define_GamePlay.BubbleType.T3)
				{
					Hammer_Bubbles[i].transform.localPosition = new Vector3( 
					                                                        Hammer_Bubbles[i].transform.localPosition.x,
					                                                        Hammer_Bubbles[i].transform.localPosition.y,
					                                                        -1.0f);
				}
				else
				{
					Hammer_Bubbles[i].transform.localPosition = new Vector3( 
					                                                        Hammer_Bubbles[i].transform.localPosition.x,
					                                                        Hammer_Bubbles[i].transform.localPosition.y,
					                                                        Hammer_Bubbles_Z[i]);
				}
			}
		}
		else
		{
			Hammer_Bubbles.Clear();
			Hammer_Bubbles = null;
		}

	}

	/// <summary>
	/// Checks only on mouse release. The tap's camera ray is cast in 2D, and the first collider hit
	/// is struck if it is a Bubble placed on the grid (PosX and PosY not -1) and not of a type
	/// excluded in FindHammer_Bubble_Front.
	/// </summary>
	public void Play_Hammer()
	{
		if(Input.GetMouseButtonUp(0))//마우스를 뗏을때
		{
			Ray ray; 
			ray = tk2d_Camera.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
			
			RaycastHit2D hit = Physics2D.Raycast( new Vector3( ray.origin.x, ray.origin.y, ray.origin.z ), ray.direction * 500 );
			if( hit.collider != null )
			{
				if(StaticSet.IS_LOG_INGAME)
					Debug.Log("hit.collider name = " + hit.collider.name );
				if( hit.collider.GetComponent<Bubble>() != null && hit.collider.GetComponent<Bubble>().PosX != -1 && hit.collider.GetComponent<Bubble>().PosY != -1 
				   && hit.collider.GetComponent<Bubble>().CurrentBubbleType != Define_GamePlay.BubbleType.Q1
				   && hit.collider.GetComponent<Bubble>().CurrentBubbleType != Define_GamePlay.BubbleType.Q2
				   && hit.collider.GetComponent<Bubble>().CurrentBubbleType != Define_GamePlay.BubbleType.Q3
				   && hit.collider.GetComponent<Bubble>().CurrentBubbleType != Define_GamePlay.BubbleType.Q4
				   && hit.collider.GetComponent<Bubble>().CurrentBubbleType != Define_GamePlay.BubbleType.D1
				   && hit.collider.GetComponent<Bubble>().CurrentBubbleType != Define_GamePlay.BubbleType.T1
				   && hit.collider.GetComponent<Bubble>().CurrentBubbleType != Define_GamePlay.BubbleType.T3
				   ) {
					if( tutorial_Manager != null && tutorial_Manager.isTutorialViewing && GamePlayDatas.currentPlayLevel == 22 )
					{
						tutorial_Manager.Popup_Close_Tutorial22();
						tutorial_Manager = null;
					}
					// isHammer is set before DestroyHammer runs. This also stops Update from
					// polling again for this hammer.
					gamePlay_DestroyBubble.isHammer = true;
					gamePlay_DestroyBubble.DestroyHammer( hit.collider.GetComponent<Bubble>() );
					gamePlay_EffectManager.Hammer_Effect( hit.collider.transform );
					
					gamePlay_EffectManager.Hammer_Item_BT_Used();
					// The item was already deducted when it was armed, so this only refreshes the
					// label.
					SetItemCountText();
					Hammer_BlackBG.SetActive(false);
					FindHammer_Bubble_Back();
					gamePlay_Canon_Top.After_Hammer();

					gamePlay_ShootManager.andrewAnimation_Manager.SetAnimation(Andrew.Andrew_AnimType.Finale);
					StartCoroutine( ReturnAndrewAnim() );
				}
			}
		}
	}



	/// <summary>
	/// Disarms whichever of fireball and rainbow is armed, refunding it. Hammer, long guide and
	/// swatter are left alone.
	/// </summary>
	public void CancelSelectedItem()
	{
		if( isUsingFireball )
			CancelItem_Fireball();

		if( isUsingRainbow )
			CancelItem_Rainbow();
	
		if( isUsingRainbow )
			CancelItem_Rainbow();
	}

	/// <summary>
	/// Grants extra moves from a spin reward: 15 for More15Moves and 5 for any other value, with
	/// the matching pooled effect. Music, clear checks and state reset follow the same steps as the
	/// id-11 purchase path.
	/// </summary>
	public void AddMoreMoveItem(EnumSpinReward moveItemType)
	{
		Transform effect;
		int moveCount;
		if(moveItemType == EnumSpinReward.More15Moves)
		{
			effect = PoolManager.Pools ["PoolManager"].Spawn ("Eff_Plus15bubble");
			moveCount = 15;
		}
		else
		{
			effect = PoolManager.Pools ["PoolManager"].Spawn("Eff_Plus5bubble");
			moveCount = 5;
		}

		effect.transform.position = new Vector3 (0, 0.85f, -301f);
		StartCoroutine (ResetPlus5_bubbleEffect(effect));

		AudioPlay_Manager.InGame_BuyItemRequest_BGM_Stop();

		if (gamePlay_DestroyBubble.gamePlay_ComboManager.current_Combo >= 9)
		{
			AudioPlay_Manager.InGame_Fever2_BGM_Play();
		}
		else if (gamePlay_DestroyBubble.gamePlay_ComboManager.current_Combo >= 5)
		{
			AudioPlay_Manager.InGame_Fever1_BGM_Play();
		}
		else
		{
			AudioPlay_Manager.InGame_BGM_Play();
		}
		AudioPlay_Manager.Plus_5Move();

		gamePlay_ShootManager.gamePlay_DestroyBubble.gamePlay_GameClearManager.isBeforeClearCheck = false;
		gamePlay_ShootManager.gamePlay_DestroyBubble.gamePlay_GameClearManager.isClearCheck = false;

		gamePlay_ShootManager.Ball_Count = gamePlay_ShootManager.Ball_Count + moveCount;
		gamePlay_ShootManager.Ball_Count_Text.text = gamePlay_ShootManager.Ball_Count.ToString();

		gamePlay_ShootManager.plusMoveReadyBubble();

		// Reported as item 11 with count "1" whether 5 or 15 moves were added.
		Protocol_m_json_game_data.RequestWhenItemUse( GamePlayDatas.currentPlayLevel.ToString(), "11", "1" );
		if (StaticSet.IS_LOG_INGAME)
			Debug.Log("?!?!?!?!?!?!?!?!? = " + GamePlayDatas.CURRENT_STATE );
		gamePlay_DestroyBubble.gamePlay_GameClearManager.Before_ClearCheck();
		gamePlay_DestroyBubble.gamePlay_GameClearManager.Check_GameClear();
		GamePlayDatas.CURRENT_STATE = GamePlayDatas.STATE_READY;
		gamePlay_DestroyBubble.gamePlay_GameClearManager.gamePlay_Main.Swatter_ItemIconSet_Start();


		// The pose here uses Ball_Count alone. For example, 0 + 15 = 15 moves gives Default, while
		// 0 + 5 = 5 gives Bubbles5.
		if( gamePlay_ShootManager.Ball_Count > 5 )
		{
			gamePlay_ShootManager.andrewAnimation_Manager.SetAnimation(Andrew.Andrew_AnimType.Default);
		}
		else
		{
			gamePlay_ShootManager.andrewAnimation_Manager.SetAnimation(Andrew.Andrew_AnimType.Bubbles5);
		}
		if( gamePlay_ShootManager.isBuggleFriend )
		{
			if( gamePlay_ShootManager.Ball_Count > 5 )
			{
				gamePlay_ShootManager.currentBuggleFriend.SetAnimationState(EnumBuggleFriendsAnimationState.Default);
			}
			else
			{
				gamePlay_ShootManager.currentBuggleFriend.SetAnimationState(EnumBuggleFriendsAnimationState.Remain5Bubble);
			}
			gamePlay_ShootManager.Check_BuggleFriend_Action();
		}

		if( GamePlayDatas.GameMode == GamePlayDatas.GameMode_Boss )
		{
			gamePlay_ShootManager.queenAnimation_Manager.SetAnimation(Queen.Queen_AnimType.Default);
		}

		SetItemCountText();
		inGame_PopupItem.SetTopUIText();
		inGame_PopupItem.isFailSound = false;
		inGame_PopupItem.Close_Popup(true);
	}
}
