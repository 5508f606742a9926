/*
 * Drives the in-game purchase popup. Popup_Buy_Item shows one booster panel, records the chosen
 * item in itemId and fills its price tiers from the locally stored item spec and price tables. The
 * Buy_Item_TypeN buttons then pick a tier key, which Buy_Item uses to price the item and send a
 * honey-exchange request. Buy_Item checks the connection and the honey balance first, and sends
 * the player to the honey store or a connection-lost popup when either check fails. The top bar of
 * tokens, honey, hearts and heart timer is read from local data at Start and again on
 * Open_SuccessPopup. Retry and close after a failed level test or spend a heart, reset the play
 * field, wait 1.5 seconds, and then restart the level or move to the lobby.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DorteRia.LocalData;
using Buggle2.GameStart;

public class InGame_PopupItem : MonoBehaviour {
	public tk2dCameraAnchor Anchor_TopUI;
	public Transform andrewAnimation_Manager;		// Andrew anim parent
	public GameObject item_Rainbow;				// Rainbow purchase popup
	public GameObject item_LongGuide;				// Long Guide purchase popup
	public GameObject item_Hammer;					// Hammer purchase popup
	public GameObject item_Swatter;				// Swatter purchase popup 
	public GameObject item_5Bubbles;				// Plus bubble 5 purchase popup 
	public GameObject item_Fireball;				// item_Fireball purchase popup
	public tk2dTextMesh text5BubblesPrice;			// Plus bubble 5 price text mesh
	public GameObject Balck_BG;
	public GameObject Top_Bar;
	public Btn_Honey_Add Honey_Add_Popup;
	public Btn_Heart_Add Heart_Add_Popup;
	public tk2dTextMesh heart_count;
	public tk2dTextMesh heart_time;
	public tk2dTextMesh honey_count;
	public tk2dTextMesh token_count;
	/// <summary>
	/// SetItemBox reads each of these per-item arrays at indexes 0 to 2, one entry per price tier,
	/// so each needs at least three elements assigned in the scene.
	/// </summary>
	public tk2dTextMesh[] 	Rainbow_itemcount;
	public tk2dTextMesh[] 	LongGuide_itemcount;
	public tk2dTextMesh[] 	Hammer_itemcount;
	public tk2dTextMesh[]	Swatter_itemcount;
	public tk2dTextMesh[]	Fireball_itemcount;

	public tk2dTextMesh[] 	Rainbow_Honeycount;
	public tk2dTextMesh[] 	LongGuide_Honeycount;
	public tk2dTextMesh[] 	Hammer_Honeycount;
	public tk2dTextMesh[]	Swatter_Honeycount;
	public tk2dTextMesh[]	Fireball_Honeycount;

	/// <summary>
	/// Each root holds the Text_Sale and Text_Normal children that SetItemBox fills when the item
	/// is on sale; it is hidden otherwise.
	/// </summary>
	public Transform[] 	Rainbow_Honeycount_SaleRoot;
	public Transform[] 	LongGuide_Honeycount_SaleRoot;
	public Transform[] 	Hammer_Honeycount_SaleRoot;
	public Transform[]	Swatter_Honeycount_SaleRoot;
	public Transform[]	Fireball_Honeycount_SaleRoot;


	/// <summary>
	/// Popup_Buy_Item sets this, and Buy_Item and Close_Popup read it to choose which purchase to
	/// send and which closing sound to play.
	/// </summary>
	private string 		itemId 				= string.Empty;
	/// <summary>
	/// Price-table key of the tier the player pressed. Buy_Item_Type1 to 3 copy it from
	/// p_idx_type_index just before calling Buy_Item.
	/// </summary>
	private int 			p_idx_type 			= 0;
	/// <summary>
	/// Price-table keys of the three tier slots, in the order SetItemBox met the matching rows;
	/// slot n backs the Buy_Item_Type(n+1) button.
	/// </summary>
	private int[]		p_idx_type_index 	= new int[3];
	[HideInInspector]
	public bool 		is5BubblesOn 		= false;
	/// <summary>
	/// When false, the next Close_Popup of the plus-five-bubbles panel plays the normal close sound
	/// instead of the fail sound and music stop. Close_Popup sets it back to true.
	/// </summary>
	public bool isFailSound = true;

	private GamePlay_GameClearManager gamePlay_GameClearManager;
	private GamePlay_Main gamePlay_Main;

	private void Start()
	{ 
		SetTopUIText();

		// The top UI anchors to the 2D camera, offset vertically by the safe margin that
		// iPhoneXUIPositionSetter returns.
		Anchor_TopUI.AnchorCamera = GameObject.Find("MainCamera2d").GetComponent<Camera>();
		float safeMargin = iPhoneXUIPositionSetter.iPhoneXMargin(true);
		Anchor_TopUI.gameObject.GetComponent<tk2dCameraAnchor>().AnchorOffsetPixels = new Vector2(0f, 0f + safeMargin);

		// References left unassigned in the Inspector are looked up by object name, so renaming
		// Andrew_Set, GamePlay_GameClearManager or GamePlay in the scene breaks these lookups.
		if(andrewAnimation_Manager == null)	andrewAnimation_Manager = GameObject.Find ("Andrew_Set").transform;
		if(gamePlay_GameClearManager == null) gamePlay_GameClearManager = GameObject.Find ("GamePlay_GameClearManager").GetComponent<GamePlay_GameClearManager>();
		if(gamePlay_Main == null) gamePlay_Main = GameObject.Find ("GamePlay").GetComponent<GamePlay_Main>();
		SetEventDeco(item_Rainbow);
		SetEventDeco(item_LongGuide);
		SetEventDeco(item_Hammer);
		SetEventDeco(item_Swatter);
		SetEventDeco(item_Fireball);
	}

	private void SetEventDeco (GameObject goParent) {
		
	}

	/// <summary>
	/// Refreshes all four top-bar readouts from local data, so calling it again picks up any
	/// changed balance.
	/// </summary>
	public void SetTopUIText()
	{
		PrintTextTokenCount ();
		PrintTextHoneyCount ();
		PrintTextHeartCount ();
		PrintTextHeartProcessTime();
	}

	public void PrintTextTokenCount()
	{
		USER_INFO user_info = LocalDataManager.Load_USER_INFO();
		// Formats with thousands separators, so a ticket value of 1234567 shows as 1,234,567.
		this.token_count.text = string.Format("{0}", user_info.ticket.ToString ("#,##0"));
	}

	public void PrintTextHoneyCount()
	{
		USER_INFO user_info = LocalDataManager.Load_USER_INFO();
		// fb_credit is stored as a string and parsed before formatting, so "12345" shows as
		// 12,345.
		this.honey_count.text = string.Format ("{0}", int.Parse (user_info.fb_credit).ToString ("#,##0"));
	} 

	public void PrintTextHeartCount()
	{
		LOCAL_INFO localInfo = LocalDataManager.Load_LOCAL_INFO ();
		// Shows the stored heart value plus one, so a stored 4 is displayed as 5.
		this.heart_count.text = (localInfo.heart + 1).ToString ();
	}

	public void PrintTextHeartProcessTime()
	{
		LOCAL_INFO localInfo = LocalDataManager.Load_LOCAL_INFO ();
		// While hearts are counting, the remaining seconds become a padded mm : ss string, so 125
		// gives 2 and 5 and shows "02 : 05". Otherwise the label reads FULL.
		if(GameStartDatas.is_heart_counting)
		{
			int int_remain = localInfo.heart_process_time;
			int int_minutes = int_remain / 60;
			int int_seconds	= int_remain % 60;
			
			string str_minutes = int_minutes.ToString ();
			// Pads only up to two digits, so 65 minutes stays 65.
			if(str_minutes.Length < 2)	str_minutes = "0" + str_minutes;
			string str_seconds = int_seconds.ToString ();
			if(str_seconds.Length < 2)	str_seconds = "0" + str_seconds;
			
			heart_time.text = str_minutes + " : " + str_seconds;
		}
		else
		{
			heart_time.text = "FULL";
		}
	}

	/// <summary>
	/// Fills the open panel's tier slots with counts and prices for the given mode, and records
	/// each slot's price-table key for the buy buttons.
	/// </summary>
	private void SetItemBox(string mode)
	{
		// The defaults point at the Rainbow slots and key 9, so a mode not listed below fills the
		// Rainbow panel's texts.
		int ItemNumber = 9;
		tk2dTextMesh[] Mesh_itemCount 	= {Rainbow_itemcount[0], 	Rainbow_itemcount[1], 	Rainbow_itemcount[2]};
		tk2dTextMesh[] Mesh_Honeycount 	= {Rainbow_Honeycount[0], 	Rainbow_Honeycount[1], 	Rainbow_Honeycount[2]};
		Transform[] Mesh_SaleRoot 		= {Rainbow_Honeycount_SaleRoot[0], 	Rainbow_Honeycount_SaleRoot[1], 	Rainbow_Honeycount_SaleRoot[2]};
		
		// Each case picks the item's spec key, which is the same code Buy_Item sends with its
		// request, together with the three slot texts of its panel.
		switch (mode) {
		case "Rainbow":	
			ItemNumber 	  = 9;
			Mesh_itemCount 	= new tk2dTextMesh[3] {Rainbow_itemcount[0], 	Rainbow_itemcount[1], 	Rainbow_itemcount[2]};
			Mesh_Honeycount = new tk2dTextMesh[3] {Rainbow_Honeycount[0], 	Rainbow_Honeycount[1], 	Rainbow_Honeycount[2]};
			Mesh_SaleRoot 	= new Transform[3] {Rainbow_Honeycount_SaleRoot[0], 	Rainbow_Honeycount_SaleRoot[1], 	Rainbow_Honeycount_SaleRoot[2]};
			break;
		case "LongGuide":
			ItemNumber = 7;
			Mesh_itemCount = new tk2dTextMesh[3] {LongGuide_itemcount[0], 	LongGuide_itemcount[1], 	LongGuide_itemcount[2]};
			Mesh_Honeycount = new tk2dTextMesh[3] {LongGuide_Honeycount[0], 	LongGuide_Honeycount[1], 	LongGuide_Honeycount[2]};
			Mesh_SaleRoot 	= new Transform[3] {LongGuide_Honeycount_SaleRoot[0], 	LongGuide_Honeycount_SaleRoot[1], 	LongGuide_Honeycount_SaleRoot[2]};
			break;
		case "Hammer":
			ItemNumber = 8;
			Mesh_itemCount = new tk2dTextMesh[3] {Hammer_itemcount[0], 	Hammer_itemcount[1], 	Hammer_itemcount[2]};
			Mesh_Honeycount = new tk2dTextMesh[3] {Hammer_Honeycount[0], 	Hammer_Honeycount[1], 	Hammer_Honeycount[2]};
			Mesh_SaleRoot 	= new Transform[3] {Hammer_Honeycount_SaleRoot[0], 	Hammer_Honeycount_SaleRoot[1], 	Hammer_Honeycount_SaleRoot[2]};
			break;
		case "Swatter":	
			ItemNumber = 10;				
			Mesh_itemCount = new tk2dTextMesh[3] {Swatter_itemcount[0], 	Swatter_itemcount[1],	 Swatter_itemcount[2]};
			Mesh_Honeycount = new tk2dTextMesh[3] {Swatter_Honeycount[0], 	Swatter_Honeycount[1], 	Swatter_Honeycount[2]};
			Mesh_SaleRoot 	= new Transform[3] {Swatter_Honeycount_SaleRoot[0], 	Swatter_Honeycount_SaleRoot[1], 	Swatter_Honeycount_SaleRoot[2]};
			break;
		case "Fireball":	
			ItemNumber = 13;					
			Mesh_itemCount = new tk2dTextMesh[3] {Fireball_itemcount[0], 	Fireball_itemcount[1],	 Fireball_itemcount[2]};
			Mesh_Honeycount = new tk2dTextMesh[3] {Fireball_Honeycount[0], 	Fireball_Honeycount[1], 	Fireball_Honeycount[2]};
			Mesh_SaleRoot 	= new Transform[3] {Fireball_Honeycount_SaleRoot[0], 	Fireball_Honeycount_SaleRoot[1], 	Fireball_Honeycount_SaleRoot[2]};
			break;
		}
		
		
		
		// Nothing changes when the spec table or the item key is missing, and the panel keeps its
		// previous texts.
		SPEC_ITEM specItem = LocalDataManager.Load_SPEC_ITEM();
		if(specItem != null && specItem.SPEC_ITEM_Dic != null && specItem.SPEC_ITEM_Dic.ContainsKey(ItemNumber))
		{
			int count	= 0;
			string onSale	= specItem.SPEC_ITEM_Dic[ItemNumber].onsale;

			// A p_grp other than "0" means the item has tiered prices in the price table. "0"
			// means a single price taken from the spec row itself.
			if(!specItem.SPEC_ITEM_Dic[ItemNumber].p_grp.Equals("0"))
			{
				Mesh_itemCount[0].transform.parent.gameObject.SetActive(true);
				Mesh_itemCount[1].transform.parent.gameObject.SetActive(true);
				Mesh_itemCount[2].transform.parent.gameObject.SetActive(true);
			
				SPEC_ITEM_PRICE_M specItemPrice_m = LocalDataManager.Load_SPEC_ITEM_PRICE_M();
				// Every price row whose p_grp matches fills the next free slot, in dictionary
				// enumeration order, and its key goes into p_idx_type_index at the same slot. For
				// example, if rows 31, 32 and 33 share the item's group, slots 0 to 2 get those
				// keys.
				foreach( KeyValuePair<int, SPEC_ITEM_PRICE_M_ITEM> item in specItemPrice_m.SPEC_ITEM_PRICE_M_Dic)	
				{
		            if(item.Value.p_grp.Equals( specItem.SPEC_ITEM_Dic[ItemNumber].p_grp ))
					{
						// onsale "0" shows the normal price and count and hides the sale root and
						// tag. Any other value shows the sale and normal prices in the sale root
						// and the sale count, and clears the plain price text.
						if(onSale.Equals("0"))
						{
							Mesh_Honeycount[count].text 		= item.Value.normal_price;
							Mesh_itemCount[count].text 		= "x " + item.Value.normal_cnt;

							Mesh_SaleRoot [count].gameObject.SetActive(false);
							Mesh_itemCount[count].transform.parent.FindChild("SaleTag").gameObject.SetActive(false);
						}
						else
						{			
							Mesh_SaleRoot [count].gameObject.SetActive(true);
							Mesh_SaleRoot [count].FindChild("Text_Sale").GetComponent<tk2dTextMesh>().text 	= item.Value.sale_price;
							Mesh_SaleRoot [count].FindChild("Text_Normal").GetComponent<tk2dTextMesh>().text 	= item.Value.normal_price;
							Mesh_itemCount[count].text 		= "x " + item.Value.sale_cnt;
							Mesh_Honeycount[count].text 		= string.Empty;

							Mesh_itemCount[count].transform.parent.FindChild("SaleTag").gameObject.SetActive(true);
						}
						p_idx_type_index[count] 			= item.Key;
					
						count++;
					}
				}
			}
			else
			{
				// Only the first slot is shown and filled in this branch.
				Mesh_itemCount[0].transform.parent.gameObject.SetActive(true);
				Mesh_itemCount[1].transform.parent.gameObject.SetActive(false);
				Mesh_itemCount[2].transform.parent.gameObject.SetActive(false);

				if(onSale.Equals("0"))
				{
					Mesh_Honeycount[0].text 		= specItem.SPEC_ITEM_Dic[ItemNumber].normal_price  ;
					Mesh_itemCount[0].text 			= "x " + specItem.SPEC_ITEM_Dic[ItemNumber].normal_cnt;

					Mesh_SaleRoot[0].gameObject.SetActive(false);
					Mesh_itemCount[0].transform.parent.FindChild("SaleTag").gameObject.SetActive(false);
				}
				else
				{
					Mesh_SaleRoot[0].gameObject.SetActive(true);
					Mesh_SaleRoot[0].FindChild("Text_Sale").GetComponent<tk2dTextMesh>().text 	= specItem.SPEC_ITEM_Dic[ItemNumber].sale_price;
					Mesh_SaleRoot[0].FindChild("Text_Normal").GetComponent<tk2dTextMesh>().text 	= specItem.SPEC_ITEM_Dic[ItemNumber].normal_price;
					Mesh_itemCount[0].text 		= "x " + specItem.SPEC_ITEM_Dic[ItemNumber].normal_cnt;
					Mesh_Honeycount[0].text 		= string.Empty;

					Mesh_itemCount[0].transform.parent.FindChild("SaleTag").gameObject.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Shows exactly one panel for the mode with the backdrop and top bar, and sets the in-game
	/// popup state that matches it.
	/// </summary>
	public void Popup_Buy_Item(string mode)
	{
		is5BubblesOn = false;
		Balck_BG.SetActive(true);
		Top_Bar.SetActive(true);
		// Clearing the flag here re-arms Buy_Item, which sets it again on the first press.
		GamePlayDatas.isBuying = false;

		AudioPlay_Manager.Btn_Click();
		if(mode.Equals("Rainbow"))
		{
			item_Rainbow.SetActive(true);
			item_LongGuide.SetActive(false);
			item_Hammer.SetActive(false);
			item_Swatter.SetActive(false);
			item_Fireball.SetActive(false);
			item_5Bubbles.SetActive(false);
			itemId = "Rainbow";

			SetItemBox(mode);

			GamePlayDatas.currentIngamePopupState = INGAME_POPUP_STATE.RAINBOW;
		}
		else if(mode.Equals("LongGuide"))
		{
			item_Rainbow.SetActive(false);
			item_LongGuide.SetActive(true);
			item_Hammer.SetActive(false);
			item_Swatter.SetActive(false);
			item_Fireball.SetActive(false);
			item_5Bubbles.SetActive(false);
			itemId = "LongGuide";

			SetItemBox(mode);

			GamePlayDatas.currentIngamePopupState = INGAME_POPUP_STATE.LONG_GUIDE;
		}
		else if(mode.Equals("Hammer"))
		{
			item_Rainbow.SetActive(false);
			item_LongGuide.SetActive(false);
			item_Hammer.SetActive(true);
			item_Swatter.SetActive(false);
			item_Fireball.SetActive(false);
			item_5Bubbles.SetActive(false);
			itemId = "Hammer";

			SetItemBox(mode);
			GamePlayDatas.currentIngamePopupState = INGAME_POPUP_STATE.HONEY_DIPPER;
		}
		else if(mode.Equals("Swatter"))
		{
			item_Rainbow.SetActive(false);
			item_LongGuide.SetActive(false);
			item_Hammer.SetActive(false);
			item_Swatter.SetActive(true);
			item_Fireball.SetActive(false);
			item_5Bubbles.SetActive(false);
			itemId = "Swatter";

			SetItemBox(mode);
			GamePlayDatas.currentIngamePopupState = INGAME_POPUP_STATE.SWATTER;
		}
		else if(mode.Equals("Plus_bubble5"))
		{
			SPEC_ITEM specItem = LocalDataManager.Load_SPEC_ITEM();
			item_Rainbow.SetActive(false);
			item_LongGuide.SetActive(false);
			item_Hammer.SetActive(false);
			item_Swatter.SetActive(false);
			item_Fireball.SetActive(false);
			item_5Bubbles.SetActive(true);

			// Stops every in-game and fever track before starting the purchase-request music.
			// Close_Popup stops that music again when it closes this panel with the fail sound.
			AudioPlay_Manager.InGame_BGM_Stop();
			AudioPlay_Manager.InGame_Fever1_BGM_Stop();
			AudioPlay_Manager.InGame_Fever1_Eff_BGM_Stop();
			AudioPlay_Manager.InGame_Fever2_BGM_Stop();
			AudioPlay_Manager.InGame_Fever2_Eff_BGM_Stop();
			AudioPlay_Manager.InGame_BuyItemRequest_BGM_Play();

			// Key 11 is the spec row that both this panel and Buy_Item read. If it is missing, the
			// price text keeps its previous value.
			if(specItem != null && specItem.SPEC_ITEM_Dic != null && specItem.SPEC_ITEM_Dic.ContainsKey(11))
			{
				if(StaticSet.IS_LOG_INGAME)UnityEngine.Debug.Log("specItem.SPEC_ITEM_Dic[11].normal_price / " + specItem.SPEC_ITEM_Dic[11].normal_price);
				text5BubblesPrice.text 		= specItem.SPEC_ITEM_Dic[11].normal_price;
			}
			itemId = "Plus_bubble5";
			is5BubblesOn = true;

			GamePlayDatas.currentIngamePopupState = INGAME_POPUP_STATE.PLUS_5;
		}
		else if(mode.Equals("Fireball"))
		{
			item_Rainbow.SetActive(false);
			item_LongGuide.SetActive(false);
			item_Hammer.SetActive(false);
			item_Swatter.SetActive(false);
			item_Fireball.SetActive(true);
			item_5Bubbles.SetActive(false);
			itemId = "Fireball";

			SetItemBox(mode);
			GamePlayDatas.currentIngamePopupState = INGAME_POPUP_STATE.FIRE_BALL;
		}
	}

	/// <summary>
	/// Hides all PopupManager popups and opens the honey store, while this popup's backdrop and top
	/// bar stay visible.
	/// </summary>
	public void Popup_Buy_Honey()
	{
		Balck_BG.SetActive(true);
		Top_Bar.SetActive(true);
		GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOffAll();	
		GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOn( PopupManager.PopupType.HoneyStore);	
		AudioPlay_Manager.Btn_Click();
	}

	public void Popup_Buy_Heart()
	{
		Balck_BG.SetActive(true);
		Top_Bar.SetActive(true);
		GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOffAll();	
		GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOn( PopupManager.PopupType.LifeStore);	
		AudioPlay_Manager.Btn_Click();
	}

	/// <summary>
	/// The three tier buttons differ only in which slot of p_idx_type_index they use, so they must
	/// run after SetItemBox has filled the slots.
	/// </summary>
	public void Buy_Item_Type1()
	{
		p_idx_type = p_idx_type_index[0];
		Buy_Item();
	}

	public void Buy_Item_Type2()
	{
		p_idx_type = p_idx_type_index[1];
		Buy_Item();
	}

	public void Buy_Item_Type3()
	{
		p_idx_type = p_idx_type_index[2];
		Buy_Item();
	}

	/// <summary>
	/// Returns the tier's sale_price as an integer, or 0 when the price table or the key is
	/// missing.
	/// </summary>
	public int GetItemPrice( int _p_idx_type)
	{
		int price = 0;
		SPEC_ITEM_PRICE_M specItemPrice_m = LocalDataManager.Load_SPEC_ITEM_PRICE_M();
		if( specItemPrice_m != null && specItemPrice_m.SPEC_ITEM_PRICE_M_Dic != null && specItemPrice_m.SPEC_ITEM_PRICE_M_Dic.ContainsKey(_p_idx_type) )
		{
			price = int.Parse( specItemPrice_m.SPEC_ITEM_PRICE_M_Dic[ _p_idx_type  ].sale_price);
		}
		return price;
	}

	public void Buy_Item()
	{
		// Guards against double sends. The first press sets the flag, and within this class only
		// Popup_Buy_Item clears it, so further presses are ignored until a panel is opened again.
		if(GamePlayDatas.isBuying)	return;
		GamePlayDatas.isBuying = true;

		AudioPlay_Manager.Btn_Click();
		// Purchases are sent only when the reachability check reports a verified connection;
		// otherwise the connection-lost popup is shown.
		if(Buggle2.GameStart.GameStart.Instance().mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified)
		{
			USER_INFO user_info = LocalDataManager.Load_USER_INFO();
			// The balance is compared with the price, so 120 honey against a price of 150 opens
			// the honey store instead of sending.
			int honey = int.Parse (user_info.fb_credit);
			SPEC_ITEM specItem = LocalDataManager.Load_SPEC_ITEM();

			// The branches differ only in the item code sent and in how the price is found.
			// Plus_bubble5 reads normal_price of spec key 11 and sends no tier key.
			if(itemId.Equals("LongGuide"))
			{
				int price = GetItemPrice( p_idx_type );
				if(honey < price)
				{
					GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOffAll();	
					GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOn( PopupManager.PopupType.HoneyStore);	
				}
				else
				{
					GameObject.Find ("SceneManager").GetComponent<Buggle2.GameStart.SceneManager>().ShowLoadingScene();
					// The arguments are the price, the "item" string, the item code matching
					// SetItemBox's spec key, an empty string and the chosen tier key as text.
					Protocol_m_json_exchange_honey.Request(price, "item", "7", string.Empty, p_idx_type.ToString() );
				}
			}

			if(itemId.Equals("Hammer"))
			{
				int price = GetItemPrice( p_idx_type );
				if(honey < price)
				{
					GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOffAll();	
					GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOn( PopupManager.PopupType.HoneyStore);	
				}
				else
				{
					GameObject.Find ("SceneManager").GetComponent<Buggle2.GameStart.SceneManager>().ShowLoadingScene();
					Protocol_m_json_exchange_honey.Request(price, "item", "8", string.Empty, p_idx_type.ToString() );
				}
			}
			
			if(itemId.Equals("Rainbow"))
			{
				int price = GetItemPrice( p_idx_type );
				if(honey < price)
				{
					GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOffAll();	
					GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOn( PopupManager.PopupType.HoneyStore);	
				}
				else
				{
					GameObject.Find ("SceneManager").GetComponent<Buggle2.GameStart.SceneManager>().ShowLoadingScene();
					Protocol_m_json_exchange_honey.Request(price, "item", "9", string.Empty, p_idx_type.ToString() );
				}
			}
			
			if(itemId.Equals("Swatter"))
			{
				int price = GetItemPrice( p_idx_type );
				if(honey < price)
				{
					GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOffAll();	
					GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOn( PopupManager.PopupType.HoneyStore);	
				}
				else
				{
					GameObject.Find ("SceneManager").GetComponent<Buggle2.GameStart.SceneManager>().ShowLoadingScene();
					Protocol_m_json_exchange_honey.Request(price, "item", "10", string.Empty, p_idx_type.ToString() );
				}
			}
			
			if(itemId.Equals("Plus_bubble5"))
			{
				int price = int.Parse(specItem.SPEC_ITEM_Dic[11].normal_price);
				if(honey < price)
				{
					GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOffAll();	
					GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOn( PopupManager.PopupType.HoneyStore);	
				}
				else
				{
					GameObject.Find ("SceneManager").GetComponent<Buggle2.GameStart.SceneManager>().ShowLoadingScene();
					Protocol_m_json_exchange_honey.Request(price, "item", "11", string.Empty, string.Empty);
					// Andrew's z is reset to 0 after this request only, the same reset that
					// AddMoreMove performs.
					andrewAnimation_Manager.localPosition = new Vector3(andrewAnimation_Manager.localPosition.x, andrewAnimation_Manager.localPosition.y, 0f);
				}
			}

			if(itemId.Equals("Fireball"))
			{
				int price = GetItemPrice( p_idx_type );
				if(honey < price)
				{
					GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOffAll();	
					GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOn( PopupManager.PopupType.HoneyStore);	
				}
				else
				{
					GameObject.Find ("SceneManager").GetComponent<Buggle2.GameStart.SceneManager>().ShowLoadingScene();
					Protocol_m_json_exchange_honey.Request(price, "item", "13", string.Empty, p_idx_type.ToString() );
				}
			}
		}
		else
		{
			// Hides the loading scene, closes all popups and shows the connection-lost popup,
			// which is set up through SetPopup after it is turned on.
			Core.sceneManager.HideLoadingScene();

			Core.popupManager.TurnOffAll();
			Core.popupManager.TurnOn(PopupManager.PopupType.ConnectLost);
			Core.popupManager.connectlostPopup.GetComponent<Popup_Connectlost>().SetPopup();
		}
	}
	
	public void Open_SuccessPopup()
	{
		SetTopUIText();
	}	
	

	
	/// <summary>
	/// Closes whichever booster panel is open and resets the in-game popup state. isCloseMove5
	/// decides whether the plus-five-bubbles panel is hidden too.
	/// </summary>
	public void Close_Popup(bool isCloseMove5)
	{
		GamePlayDatas.currentIngamePopupState = INGAME_POPUP_STATE.NONE;

			// The fail sound and music stop apply only when closing the plus-five-bubbles panel
			// with isFailSound true; every other close plays the lobby close sound.
			if(itemId.Equals("Plus_bubble5") && isFailSound ) {
				AudioPlay_Manager.InGame_Play_GameFailPopupClose();
				
				AudioPlay_Manager.InGame_BGM_Stop();
				AudioPlay_Manager.InGame_Fever1_BGM_Stop();
				AudioPlay_Manager.InGame_Fever1_Eff_BGM_Stop();
				AudioPlay_Manager.InGame_Fever2_BGM_Stop();
				AudioPlay_Manager.InGame_Fever2_Eff_BGM_Stop();
				AudioPlay_Manager.InGame_BuyItemRequest_BGM_Stop();
			} else {
				AudioPlay_Manager.Lobby_Play_ClosePopup();
			}
		
		Balck_BG.SetActive(false);
		Top_Bar.SetActive(false);

		item_Rainbow.SetActive(false);
		item_LongGuide.SetActive(false);
		item_Hammer.SetActive(false);
		item_Swatter.SetActive(false);
		item_Fireball.SetActive(false);
		if(isCloseMove5) item_5Bubbles.SetActive(false);

		// The honey and life stores opened from this popup are closed along with it.
		GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOff( PopupManager.PopupType.HoneyStore);	
		GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOff( PopupManager.PopupType.LifeStore);	
		
		// Restored after every close, so a caller's false affects only this one close.
		isFailSound = true;
	}
	
	
	
	// 재도전 누름
	public void Click_Retry()
	{
		// Spends a heart and restarts through Delay_Retry when IsAbleToStart allows it. Otherwise
		// it goes to the lobby with the life popup flagged. LOCAL_INFO is saved in both branches,
		// so whatever UseHeart changed is written right away.
		LOCAL_INFO localInfo = LocalDataManager.Load_LOCAL_INFO();
		if(localInfo.IsAbleToStart())
		{
			localInfo.UseHeart();						
			
			AudioPlay_Manager.Lobby_Play_GamePlay_Click();
			
			// The coroutine is started by name, so renaming Delay_Retry breaks this call without a
			// compile error.
			StartCoroutine("Delay_Retry");
		}
		else
		{
			StartCoroutine(Click_CloseAndTurnOnLifePopup_Coroutine());
		}
		LocalDataManager.Save_LOCAL_INFO(localInfo, false);
	}

	// 닫기 누름
	public void Click_Close()
	{
		// With a heart available, this marks the world map as stage failed and returns to the
		// lobby through GameOff_Coroutine. Otherwise it takes the same path as a retry without
		// hearts.
		LOCAL_INFO localInfo = LocalDataManager.Load_LOCAL_INFO();
		if(localInfo.IsAbleToStart())
		{
			AudioPlay_Manager.Btn_Click();
			
				GameStartDatas.currentWorldMapState = WorldMapState.STATE_STAGE_FAILED;
				// Also started by name, so it must match GameOff_Coroutine exactly.
				StartCoroutine("GameOff_Coroutine");
		}
		else
		{
			StartCoroutine(Click_CloseAndTurnOnLifePopup_Coroutine());
		}
		
	}

	/// <summary>
	/// Resets the play field and Andrew, then flags needLifePopupAfterFail. After 1.5 seconds it
	/// closes all popups, marks the stage failed and moves to the lobby. The reset goes through
	/// Core.sceneManager.gamePlay, and the move goes through the field found in Start.
	/// </summary>
	public IEnumerator Click_CloseAndTurnOnLifePopup_Coroutine()
	{
		Core.sceneManager.gamePlay.gamePlay_GameClearManager.ReSetInGame();
		Core.sceneManager.gamePlay.gamePlay_GameClearManager.ReturnAndrewPosition(); // return [Andrew]
		
		GameStartDatas.needLifePopupAfterFail = true;
		
		yield return new WaitForSeconds(1.5f);
		
		GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOffAll();	

		AudioPlay_Manager.Btn_Click();
		GameStartDatas.currentWorldMapState = WorldMapState.STATE_STAGE_FAILED;
		gamePlay_GameClearManager.MoveToLobby(  );
	}
	
	/// <summary>
	/// Performs the same reset, wait and lobby move as above, without the Andrew reset or the
	/// life-popup flag. Click_Close sets the stage-failed state before starting it.
	/// </summary>
	public IEnumerator GameOff_Coroutine()
	{
		gamePlay_GameClearManager.ReSetInGame();
		
		yield return new WaitForSeconds(1.5f);
		
		GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOffAll();	
		
		gamePlay_GameClearManager.MoveToLobby(  );
	}
	
	/// <summary>
	/// isRetrying is true for the 1.5-second window between the reset and the restart, and
	/// Force_Start runs only after all popups are closed.
	/// </summary>
	public IEnumerator Delay_Retry()
	{
		GamePlayDatas.isRetrying = true;
		
		gamePlay_GameClearManager.ReSetInGame();
		
		yield return new WaitForSeconds(1.5f);
		
		 GamePlayDatas.isRetrying = false;
		
		
		GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOffAll();	
		gamePlay_Main.Force_Start();
	}

	/// <summary>
	/// Marks the plus-five state and sets Andrew's z to 0, the same z reset Buy_Item does after
	/// sending the Plus_bubble5 request.
	/// </summary>
	public void AddMoreMove ()
	{
		GamePlayDatas.currentIngamePopupState = INGAME_POPUP_STATE.PLUS_5;
		
		this.andrewAnimation_Manager.localPosition = new Vector3 (andrewAnimation_Manager.localPosition.x, andrewAnimation_Manager.localPosition.y, 0f);
	}
}
