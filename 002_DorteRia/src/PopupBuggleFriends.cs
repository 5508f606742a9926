/*
 * Runs the friends (pet) popup: it builds one box per pet from the spec table, fills each box's
 * level, price and description from saved pet data, and keeps the "use" toggles and checkmarks in
 * step with the saved use index. A horizontal strip holds the boxes two units apart. Finger 0
 * drags it, a fast release flings it, the arrow buttons push it one step, and every frame a
 * decaying force moves it and snaps it to the nearest box. Force_Start must run before the first
 * Update, because it builds the boxes and wires the touch handlers that Update relies on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class PopupBuggleFriends : MonoBehaviour 
{
	private enum EnumPetAnimationName
	{
		Lock,
		Lv1,
		Lv2,
		Lv3
	}

	public GameObject content;

	private float firstTouchPosX;
	private float srcX;
	private float dstX;
	private float beforeCalcX;
	private float calcX;
	private bool isFirstClick = false;

	private float BottomPos;
	private float TopPos;

	private float extraForceX;

	public Camera camera2D;

	/// <summary>
	/// Boxes are placed at x = 2 * j in SetFriendsItem, so contentGap must match that spacing. The
	/// strip's x then runs from rightLimitLine (first box) down to rightLimitLine - 4 (third box).
	/// </summary>
	private readonly int contentCount = 3;
	private readonly float contentGap = 2f;

	/// <summary>
	/// Highest x the strip may take. MoveContent_Update clamps below at rightLimitLine -
	/// (contentCount - 1) * contentGap.
	/// </summary>
	private float rightLimitLine;

	/// <summary>
	/// Indexed by touch fingerId; CheckTouch_Update ignores fingers with id 5 or more. src holds
	/// each finger's last position, so dx is a per-frame delta.
	/// </summary>
	private Vector2[] src = new Vector2[5];
	private bool[] isTouched = new bool[5];

	delegate void listener(int id, float x, float y, float dx, float dy);

	private bool isSlide = true;

	private event listener EventBegin0;
	private event listener EventMove0;
	private event listener EventEnd0;

	public GameObject[] buggleFriends_Prefabs;

	public GameObject box_BuggleFriend_Prefab;

	public Dictionary<EnumPetType, Transform> friendsItemDic;
	public Dictionary<EnumPetType, Transform> bugglefriendsItemDic;

	public GameObject left;
	public GameObject right;

	private bool isLeftButtonClicked = false;
	private bool isRightButtonClicked = false;
	private bool buttonClickException = false;

	/// <summary>
	/// Resets the button and slide flags every time the popup opens. The handlers and boxes are
	/// created only once: the null checks keep the events from gaining duplicate subscribers and
	/// keep the dictionaries from being rebuilt.
	/// </summary>
	public void Force_Start()
	{
		isSlide = true;
		isLeftButtonClicked = false;
		isRightButtonClicked = false;
		buttonClickException = false;

		if (StaticSet.IS_LOG_POPUP) Debug.Log("PopupBuggleFriends / Force_Start");
		camera2D = GameObject.Find("MainCamera2d").GetComponent<Camera>();

		if (EventBegin0 == null) EventBegin0 += Begin;

		if (EventMove0 == null) EventMove0 += Move;

		if (EventEnd0 == null) EventEnd0 += End;

		if (bugglefriendsItemDic == null)
		{
			bugglefriendsItemDic = new Dictionary<EnumPetType, Transform>();
			friendsItemDic = new Dictionary<EnumPetType, Transform>();
			SetFriendsItem();
		}
		coIndex = 0;
	}
	
	private void OnClickRight()
	{
		if (StaticSet.IS_LOG_POPUP) Debug.Log("OnClickRight / isRightButtonClicked / " + isRightButtonClicked);
		if (isLeftButtonClicked || isRightButtonClicked) return;
		// A positive force lowers the strip's x (MoveContent_Update subtracts it), so the right
		// button moves toward the next box. AddExtraForce_Update reapplies this force every frame
		// while the flag is set.
		extraForceX = StaticSet.PET_BUTTON_SENSITIVITY;
		isRightButtonClicked = true;
		buttonClickException = true;
		StartCoroutine(ButtonCicked_Coroutine());
	}

	private void OnClickLeft()
	{
		if (StaticSet.IS_LOG_POPUP) Debug.Log("OnClickLeft / isLeftButtonClicked / " + isLeftButtonClicked);
		if (isLeftButtonClicked || isRightButtonClicked) return;
		extraForceX = (-1) * StaticSet.PET_BUTTON_SENSITIVITY;
		isLeftButtonClicked = true;
		buttonClickException = true;
		StartCoroutine(ButtonCicked_Coroutine());
	}

	private IEnumerator ButtonCicked_Coroutine()
	{
		// 클릭 직후부터 움직임이 멈출 때까지 버튼을 상호작용을 못하게 처리.
		yield return new WaitForSeconds(0.1f);
		buttonClickException = false;
		yield break;
	}
	/// <summary>
	/// Token for AfterBuyingPet: each call increments it, and only the coroutine holding the latest
	/// value does the final cleanup.
	/// </summary>
	int coIndex;
	/// <summary>
	/// Plays the open or level-up effect for a pet, then refreshes its panel. If the method is
	/// called again within 1.53 s, only the newest coroutine hides the effect and resets the panel,
	/// although every coroutine clears GameStartDatas.isEffecting when it ends.
	/// </summary>
	public void AfterBuyingPet(int index)
	{
		GameStartDatas.isEffecting = true;
		coIndex++;
		StartCoroutine(AfterBuyingPet_Coroutine((EnumPetType)index, coIndex));
	}

	private IEnumerator AfterBuyingPet_Coroutine(EnumPetType index, int _coIndex)
	{
		// Deactivates every child of the pet object, including the Lock/Lv animation children, so
		// only the effect is visible until ResetUpgradePanel turns the right animation back on.
		TurnOffAllPetEffect(bugglefriendsItemDic[index]);
		GameObject effect = null;
		effect = bugglefriendsItemDic[index].FindChild("OpenOrLevelUp").gameObject;
		switch(index)
		{
		case EnumPetType.Kathy:
			AudioPlay_Manager.Lobby_FriendsCathySpawn();
			break;
		case EnumPetType.Oscar:
			AudioPlay_Manager.Lobby_FriendsOscarSpawn();
			break;
		case EnumPetType.Sophia:
			AudioPlay_Manager.Lobby_FriendsSophiaSpawn();
			break;
		}
		if (effect != null) effect.SetActive(true);
		yield return new WaitForSeconds(1.53f);
		GameStartDatas.isEffecting = false;
		if (coIndex == _coIndex)
		{
			if (effect != null) effect.SetActive(false);
			ResetUpgradePanel(index);
			Core.sceneManager.worldMap.textPrinterForWorldMap.Reset();
		}
	}

	int prevDir = 0;

	/// <summary>
	/// Reloads the spec table and redraws the box for one pet. Every spec entry whose p_idx matches
	/// is applied in order.
	/// </summary>
	public void ResetUpgradePanel(EnumPetType index)
	{
		Transform item = friendsItemDic[index];
		Transform buggleFriends = bugglefriendsItemDic[index];

		SPEC_PetContainer specPetData = DorteRia.LocalData.LocalDataManager.Load_SPEC_PET();
		if (StaticSet.IS_LOG_POPUP) Debug.Log(" ResetUpgradePanel ");

		foreach (spec_pet_m pair in specPetData.SPEC_PET_ITEM_Dic)
		{
			if (pair.p_idx == (int)index)
				SetFriendsUI(item, buggleFriends, pair);
		}
	}

	private void TurnOffAllPetEffect(Transform buggleFriends)
	{
		for (int i = 0; i < buggleFriends.childCount; i++)
		{
			buggleFriends.GetChild(i).gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Redraws one box from the spec entry and the saved level. A pet with no saved entry keeps
	/// level 0 and an empty label. Otherwise the label is chosen in this order: level 0 or less
	/// gives "Unlock", level at MAX_UPGRADE or above gives "Max Level", an active free period gives
	/// "Free Use", and anything else gives "Upgrade" with the level number shown.
	/// </summary>
	private void SetFriendsUI(Transform item, Transform buggleFriends, spec_pet_m pair)
	{
		SPEC_PetLevelContainer specPetLevelData = DorteRia.LocalData.LocalDataManager.Load_SPEC_PET_LEVEL();
		DorteRia.LocalData.LOCAL_PET localPetData = DorteRia.LocalData.LocalDataManager.Load_LOCAL_PET();

		int _level = 0;
		string it_upgrade = string.Empty;

		bool isFree = GameUtilsForWorldMap.IsFree(pair.p_idx);
		bool isFreeOver = GameUtilsForWorldMap.IsFreeOver(pair.p_idx);

		if (StaticSet.IS_LOG_POPUP) Debug.Log(" isFree / " + isFree);

		if (localPetData.LOCAL_PET_Dic.ContainsKey(pair.p_idx.ToString()))
		{
			_level = int.Parse(localPetData.LOCAL_PET_Dic[pair.p_idx.ToString()].p_lv);
			if (StaticSet.IS_LOG_POPUP) Debug.Log("level / " + _level);

			if (_level <= 0)
			{
				it_upgrade = "Unlock";
				item.FindChild("Friend_info").FindChild("Upgrade").FindChild("Text_level").gameObject.SetActive(false);
				item.FindChild("Friend_info").FindChild("Upgrade").FindChild("bg_level").gameObject.SetActive(false);
				item.FindChild("Friend_info").FindChild("Upgrade").FindChild("Text_level_no").GetComponent<tk2dTextMesh>().text = string.Empty;
			}
			else if (_level >= StaticSet.MAX_UPGRADE)
			{
				it_upgrade = "Max Level";
				item.FindChild("Friend_info").FindChild("Upgrade").FindChild("Text_level").gameObject.SetActive(false);
				item.FindChild("Friend_info").FindChild("Upgrade").FindChild("bg_level").gameObject.SetActive(false);
				item.FindChild("Friend_info").FindChild("Upgrade").FindChild("Text_level_no").GetComponent<tk2dTextMesh>().text = string.Empty;
			}
			else if (isFree && !isFreeOver)
			{
				it_upgrade = "Free Use";
				item.FindChild("Friend_info").FindChild("Upgrade").FindChild("Text_level").gameObject.SetActive(false);
				item.FindChild("Friend_info").FindChild("Upgrade").FindChild("bg_level").gameObject.SetActive(false);
				item.FindChild("Friend_info").FindChild("Upgrade").FindChild("Text_level_no").GetComponent<tk2dTextMesh>().text = string.Empty;
			}
			else
			{
				it_upgrade = "Upgrade";
				item.FindChild("Friend_info").FindChild("Upgrade").FindChild("Text_level").gameObject.SetActive(true);
				item.FindChild("Friend_info").FindChild("Upgrade").FindChild("bg_level").gameObject.SetActive(true);
				item.FindChild("Friend_info").FindChild("Upgrade").FindChild("Text_level_no").GetComponent<tk2dTextMesh>().text = _level.ToString();
			}
		}
		// Only "Upgrade" shows the level badge, so its text is moved 0.49 to the right; every
		// other label is centred at x 0.
		if (it_upgrade == "Upgrade")
		{
			item.FindChild("Friend_info").FindChild("Upgrade").FindChild("Text_upgrade").localPosition = new Vector3(0.49f, -1.71f, -21f);
			item.FindChild("Friend_info").FindChild("Upgrade").FindChild("Text_upgrade_large").localPosition = new Vector3(0.49f, -1.71f, -21f);
		}
		else
		{
			item.FindChild("Friend_info").FindChild("Upgrade").FindChild("Text_upgrade").localPosition = new Vector3(0f, -1.71f, -21f);
			item.FindChild("Friend_info").FindChild("Upgrade").FindChild("Text_upgrade_large").localPosition = new Vector3(0f, -1.71f, -21f);
		}
		// A closed pet hides its Use area and shows "?" as its name and "Coming Soon" text,
		// whatever its level.
		if (pair.is_open == "0") // Coming Soon
		{
			buggleFriends.parent.FindChild("Use").gameObject.SetActive(false);
			item.FindChild("Friend_info").FindChild("Upgrade").FindChild("Text_upgrade").GetComponent<tk2dTextMesh>().text = string.Empty;
			item.FindChild("Friend_info").FindChild("Upgrade").FindChild("Text_upgrade_large").GetComponent<tk2dTextMesh>().text = "Coming Soon";
			item.FindChild("Description_Root").FindChild("Text_description").GetComponent<tk2dTextMesh>().text = "Coming Soon";
			item.FindChild("Text_name").GetComponent<tk2dTextMesh>().text = "?";
		}
		else
		{
			switch (pair.p_idx)
			{
			case 1:
				item.FindChild("Text_name").GetComponent<tk2dTextMesh>().text = "Kathy";
				break;
			case 2:
				item.FindChild("Text_name").GetComponent<tk2dTextMesh>().text = "Oscar";
				break;
			case 3:
				item.FindChild("Text_name").GetComponent<tk2dTextMesh>().text = "Sophia";
				break;
			}
			// The Use checkbox is offered only for pets with level 1 or higher.
			if (_level <= 0)
			{
				buggleFriends.parent.FindChild("Use").gameObject.SetActive(false);
			}
			else
			{
				buggleFriends.parent.FindChild("Use").gameObject.SetActive(true);
			}
			// Short labels go in the small text and the other labels go in the large text; the
			// unused one is blanked.
			if (it_upgrade.Equals("Unlock") || it_upgrade.Equals("Upgrade"))
			{
				item.FindChild("Friend_info").FindChild("Upgrade").FindChild("Text_upgrade").GetComponent<tk2dTextMesh>().text = it_upgrade;
				item.FindChild("Friend_info").FindChild("Upgrade").FindChild("Text_upgrade_large").GetComponent<tk2dTextMesh>().text = string.Empty;
			}
			else
			{
				item.FindChild("Friend_info").FindChild("Upgrade").FindChild("Text_upgrade").GetComponent<tk2dTextMesh>().text = string.Empty;
				item.FindChild("Friend_info").FindChild("Upgrade").FindChild("Text_upgrade_large").GetComponent<tk2dTextMesh>().text = it_upgrade;
			}
		}

		// Free button and free text start hidden each time and are switched on below only in the
		// free cases.
		item.FindChild("Friend_info").FindChild("Upgrade").FindChild("Btn_Free").gameObject.SetActive(false);
		item.FindChild("Friend_info").FindChild("Upgrade").FindChild("Text_Free").gameObject.SetActive(false);

		// A maxed or closed pet offers no purchase buttons.
		if (_level >= StaticSet.MAX_UPGRADE || pair.is_open == "0")
		{
			item.FindChild("Friend_info").FindChild("Upgrade").FindChild("Btn_Honey").gameObject.SetActive(false);
			item.FindChild("Friend_info").FindChild("Upgrade").FindChild("Btn_Token").gameObject.SetActive(false);
		}
		else
		{
			item.FindChild("Friend_info").FindChild("Upgrade").FindChild("Btn_Honey").gameObject.SetActive(true);
			item.FindChild("Friend_info").FindChild("Upgrade").FindChild("Btn_Token").gameObject.SetActive(true);
			// Level 0 shows either the free button or the buy prices. The prices use "#,##0", so
			// for example 12345 is shown as "12,345".
			if (_level == 0)
			{
				if (isFree && !isFreeOver)
				{
					item.FindChild("Friend_info").FindChild("Upgrade").FindChild("Btn_Free").gameObject.SetActive(true);
					item.FindChild("Friend_info").FindChild("Upgrade").FindChild("Btn_Honey").gameObject.SetActive(false);
					item.FindChild("Friend_info").FindChild("Upgrade").FindChild("Btn_Token").gameObject.SetActive(false);
				}
				else
				{
					item.FindChild("Friend_info").FindChild("Upgrade").FindChild("Btn_Free").gameObject.SetActive(false);
					item.FindChild("Friend_info").FindChild("Upgrade").FindChild("Btn_Honey").FindChild("Text_Price").GetComponent<tk2dTextMesh>().text = string.Format("{0}", (int.Parse(pair.buy_honey)).ToString("#,##0"));
					item.FindChild("Friend_info").FindChild("Upgrade").FindChild("Btn_Token").FindChild("Text_Price").GetComponent<tk2dTextMesh>().text = string.Format("{0}", (int.Parse(pair.buy_ticket)).ToString("#,##0"));
				}
			}
			else
			{
				string _honey = string.Empty;
				string _ticket = string.Empty;
				// For owned pets, the price row is the level-table row whose p_idx and p_lv both
				// match the current level.
				foreach (spec_pet_level_m p in specPetLevelData.SPEC_PET_LEVEL_ITEM_Dic)
				{
					if (int.Parse(p.p_idx) == pair.p_idx)
					{
						string temp_p_lv = p.p_lv;
						if (_level.ToString() == temp_p_lv)
						{
							if (isFree && !isFreeOver)
							{
								item.FindChild("Friend_info").FindChild("Upgrade").FindChild("Btn_Honey").gameObject.SetActive(false);
								item.FindChild("Friend_info").FindChild("Upgrade").FindChild("Btn_Token").gameObject.SetActive(false);
								item.FindChild("Friend_info").FindChild("Upgrade").FindChild("Text_Free").gameObject.SetActive(true);

								string text = string.Empty;
								int freeEndTime = int.Parse(localPetData.LOCAL_PET_Dic[pair.p_idx.ToString()].free_end_time);
								if (StaticSet.IS_LOG_POPUP) Debug.Log("freeEndTime / " + freeEndTime);
								int leftDay = GameUtilsForWorldMap.GetLeftDay(freeEndTime);
								// Shows leftDay + 1 days: for example leftDay 0 shows "1 Day Left"
								// and leftDay 2 shows "3 Days Left".
								if (leftDay + 1 <= 1)
								{
									text = (leftDay + 1) + " Day Left";
								}
								else
								{
									text = (leftDay + 1) + " Days Left";
								}
								item.FindChild("Friend_info").FindChild("Upgrade").FindChild("Text_Free").GetComponent<tk2dTextMesh>().text = text;
							}
							else
							{
								_honey = string.Format("{0}" , (int.Parse(p.pl_upg_honey)).ToString("#,##0"));
								_ticket = string.Format("{0}" , (int.Parse(p.pl_upg_ticket)).ToString("#,##0"));
								string buy_honey = string.Format("{0}" , (int.Parse(pair.buy_honey)).ToString("#,##0"));
								if (StaticSet.IS_LOG_POPUP) Debug.Log(" _honey / " + _honey);
								if (StaticSet.IS_LOG_POPUP) Debug.Log(" _ticket / " + _ticket);
								item.FindChild("Friend_info").FindChild("Upgrade").FindChild("Btn_Honey").FindChild("Text_Price").GetComponent<tk2dTextMesh>().text = _honey;
								item.FindChild("Friend_info").FindChild("Upgrade").FindChild("Btn_Token").FindChild("Text_Price").GetComponent<tk2dTextMesh>().text = _ticket;
							}
						}
					}
				}
			}
		}

		item.GetComponent<PetBuyButton>().petIndex = pair.p_idx;

		if (StaticSet.IS_LOG_POPUP) Debug.Log("level / " + _level);
		// Level maps to the animation child by enum order: 0 is Lock, 1 is Lv1, 2 is Lv2 and 3 is
		// Lv3. That child is activated after the other children were turned off.
		buggleFriends.FindChild(((EnumPetAnimationName)_level).ToString()).gameObject.SetActive(true);

		string desc = string.Empty;
		// A level-0 pet shows the level 1 description. If several rows match, the last one wins.
		int temp_level = _level;
		if (_level == 0) temp_level = 1;
		foreach (spec_pet_level_m p in specPetLevelData.SPEC_PET_LEVEL_ITEM_Dic)
		{
			if (int.Parse(p.p_idx) == pair.p_idx)
			{
				string temp_p_lv = p.p_lv;
				if (temp_level.ToString() == temp_p_lv)
				{
					desc = p.pl_desc;
					if (StaticSet.IS_LOG_POPUP) Debug.Log("! description / " + desc);
				}
			}
		}
		if (pair.is_open == "0") desc = "You can meet \nmore Friends!";

		// Converts a literal backslash-n in the data into a real line break, but only when it
		// splits the text into exactly two parts. For example, "Gives bonus\nto combos" becomes
		// two lines, while text with two markers is left unchanged.
		string _desc = desc.Replace("\\n","\\");
		string[] strs = _desc.Split('\\');
		if (strs.Length == 2)
		{
			desc = strs[0] + "\n"  + strs[1];
		}

		item.FindChild("Description_Root").FindChild("Text_description").GetComponent<tk2dTextMesh>().text = desc;
	}

	/// <summary>
	/// Creates one box and pet object per spec entry, in list order, and registers both under the
	/// pet type. A repeated p_idx would make Dictionary.Add throw. The friend prefab is picked by
	/// p_idx - 1, so p_idx 1 uses the first prefab.
	/// </summary>
	private void SetFriendsItem()
	{
		if (StaticSet.IS_LOG_POPUP) Debug.Log ("SetFriendsItem ");
		SPEC_PetContainer specPetData = DorteRia.LocalData.LocalDataManager.Load_SPEC_PET();
		int cnt = specPetData.SPEC_PET_ITEM_Dic.Length;
		int j = 0;
		foreach (spec_pet_m pair in specPetData.SPEC_PET_ITEM_Dic)
		{
			var item = Instantiate(box_BuggleFriend_Prefab).transform;
			item.parent = content.transform;
			item.localPosition = new Vector3(2f * j, 0f, -10f);

			var friend = Instantiate(buggleFriends_Prefabs[pair.p_idx - 1]).transform;
			friend.parent = item;
			friend.localPosition = new Vector3(0f, 0f, -7f);
			TurnOffAllPetEffect(friend);

			bugglefriendsItemDic.Add((EnumPetType)pair.p_idx , friend);
			friendsItemDic.Add((EnumPetType)pair.p_idx , item);

			SetFriendsUI(item, friend, pair);
			j++;
		}

		#region Check picked pet & set checkbox
		// During the first pet tutorial, the first pet is forced into use before the toggles are
		// read.
		bool isTutorialCondition = GameUtilsForWorldMap.IsTutorialCondition(1);
		if (isTutorialCondition)
		{
			DorteRia.LocalData.LocalDataManager.Save_LOCAL_PET_USE_INDEX(1);
			Core.tutorialManagerForWorldMap.TurnOn_TutorialPet_2();
		}
		SetToggle();
		SetCheckBox();
		#endregion

		// Scrolls to the pet in use, treating 0 as the first pet: useIndex 3 gives x = -4. This
		// lands on the right box only when spec entries are listed in p_idx order, because boxes
		// are placed by list position.
		int useIndex = DorteRia.LocalData.LocalDataManager.Load_LOCAL_PET_USE_INDEX();
		if (useIndex == 0) useIndex = 1;
		content.transform.localPosition = new Vector3((useIndex - 1) * -2, 0f, 0f);
	}

	/// <summary>
	/// Flips the chosen pet's toggle and clears all the others. Turning a pet on plays its effect
	/// and saves it as the pet in use; turning it off saves 0.
	/// </summary>
	public void OnClickCheckBox(int petIndex)
	{
		foreach(KeyValuePair<EnumPetType, Transform> pair in friendsItemDic)
		{
			if((int)pair.Key == petIndex)
			{
				pair.Value.GetComponent<PetBuyButton>().toggle = !(pair.Value.GetComponent<PetBuyButton>().toggle);
				DorteRia.LocalData.LOCAL_PET localPetData = DorteRia.LocalData.LocalDataManager.Load_LOCAL_PET();
				
				string petIDInfo = PlayerPrefs.GetString("USE_PET_ID" + Buggle2.GameStart.GameStart.Instance().mLocalDataManager.UserID);

				if(pair.Value.GetComponent<PetBuyButton>().toggle)
				{
					AfterBuyingPet(petIndex);
					DorteRia.LocalData.LocalDataManager.Save_LOCAL_PET_USE_INDEX(petIndex);
				}
				else
				{
					DorteRia.LocalData.LocalDataManager.Save_LOCAL_PET_USE_INDEX(0);
				}
				DorteRia.LocalData.LocalDataManager.Save_LOCAL_PET(localPetData);
				
				Core.popupManager.buggleFriendsPopup.GetComponent<PopupBuggleFriends>().SetCheckBox();
			}
			else
			{
				pair.Value.GetComponent<PetBuyButton>().toggle = false;	
			}
		}
		if (StaticSet.IS_LOG_POPUP) Debug.Log("OnClickCheckBox / Load_LOCAL_PET_USE_INDEX / " + DorteRia.LocalData.LocalDataManager.Load_LOCAL_PET_USE_INDEX());
		SetCheckBox();
	}

	/// <summary>
	/// Saves the use index, then refreshes the toggles and checkmarks on the popup instance held by
	/// Core.popupManager.
	/// </summary>
	public void SetPetUseIndexAndCheckBox(int index)
	{
		DorteRia.LocalData.LocalDataManager.Save_LOCAL_PET_USE_INDEX(index);
		Core.popupManager.buggleFriendsPopup.GetComponent<PopupBuggleFriends>().SetToggle();
		Core.popupManager.buggleFriendsPopup.GetComponent<PopupBuggleFriends>().SetCheckBox();
	}

	/// <summary>
	/// A toggle is on only for the pet whose type equals the saved use index.
	/// </summary>
	public void SetToggle()
	{
		DorteRia.LocalData.LOCAL_PET localPetData = DorteRia.LocalData.LocalDataManager.Load_LOCAL_PET();

		EnumPetType useId = (EnumPetType)DorteRia.LocalData.LocalDataManager.Load_LOCAL_PET_USE_INDEX();
		if (StaticSet.IS_LOG_POPUP) Debug.Log("useId / " + useId);

		foreach(KeyValuePair<EnumPetType, Transform> pair in friendsItemDic)
		{
			if (pair.Key == useId)
				pair.Value.GetComponent<PetBuyButton>().toggle = true;
			else
				pair.Value.GetComponent<PetBuyButton>().toggle = false;
		}
	}

	/// <summary>
	/// Mirrors each box's toggle onto its Icn_check icon.
	/// </summary>
	public void SetCheckBox()
	{
		foreach(KeyValuePair<EnumPetType, Transform> pair in friendsItemDic)
		{
			if (pair.Value.GetComponent<PetBuyButton>().toggle)
				pair.Value.transform.FindChild("Use").FindChild("Icn_check").gameObject.SetActive(true);
			else
				pair.Value.transform.FindChild("Use").FindChild("Icn_check").gameObject.SetActive(false);
		}
	}
	
	#region Scolling
	
	/// <summary>
	/// A new touch of finger 0 cancels any fling or button force, so the strip stops under the
	/// finger.
	/// </summary>
	private void Begin(int id, float x, float y, float dx, float dy)
	{
		extraForceX = 0f;
	}
	
	private void Move(int id, float x, float y, float dx, float dy)
	{
		// With fingers 0 and 1 both down, the strip is only clamped, not dragged.
		if (isTouched[0] && isTouched[1])
		{
			int notThisId = 0;
			if (id == 0) notThisId = 1;
			if (id == 1) notThisId = 0;

			Vector2 currPos = new Vector2(x, y);
			Vector2 nextPos = new Vector2(x + dx, y + dy);

			float dist0 = Vector2.Distance(currPos, src[notThisId]);
			float dist1 = Vector2.Distance(nextPos, src[notThisId]);
			float delta = dist0 - dist1;
			
			MoveContent_Update(0);
		}
		else
		{
			// Stores the last frame's delta so End can turn a fast release into a fling.
			calcX = dx;
			MoveContent_Update(dx);
		}
	}
	
	private void End(int id, float x, float y, float dx, float dy)
	{
		// A release whose last per-frame delta exceeds PET_SCROLL_SENSITIVITY in size keeps moving
		// as extraForceX; slower releases leave the force as Begin set it.
		if (Mathf.Abs(calcX) > StaticSet.PET_SCROLL_SENSITIVITY) extraForceX = calcX;

		calcX = 0;
	}
	#endregion

	#region Update

	/// <summary>
	/// Order matters: touch input updates the force, the force then moves the strip, and the arrows
	/// are then set from the new position. All of this pauses while the pet tutorial is shown.
	/// </summary>
	private void Update()
	{
		if(GameStartDatas.isPetTutorialShowing)
		{
			return;
		}

		CheckTouch_Update();
		AddExtraForce_Update();
		SetLeftAndRight_Update();
	}

	/// <summary>
	/// dir -1 means the strip is at its first box, which hides the left arrow. dir 1 means it is at
	/// its last box, which hides the right arrow. dir 0 shows both. Arrows are touched only when
	/// dir changes from prevDir.
	/// </summary>
	private void SetLeftAndRight_Update()
	{
		int dir = 0;

		var _x = content.transform.localPosition.x;
		
		if (_x >= rightLimitLine - 0.12f)
		{
			dir = -1;
		}
		else if (_x <= rightLimitLine - (contentCount - 1) * contentGap + 0.1f)
		{
			dir = 1;
		}
		
		if (dir == prevDir) return;
		
		if (!right.activeInHierarchy) right.SetActive(true);
		if (!left.activeInHierarchy) left.SetActive(true);
		if (dir == 1)
		{
			if (right.activeInHierarchy) right.SetActive(false);
		}
		else if (dir == -1)
		{
			if (left.activeInHierarchy) left.SetActive(false);
		}
		
		prevDir = dir;
	}


	private void CheckTouch_Update()
	{
		int count = Input.touchCount;

		if (count == 0) return;

		for (int i = 0; i < count; i++)
		{
			Touch touch = Input.GetTouch(i);

			int id = touch.fingerId;
			// fingerIds of 5 or more have no slot in src or isTouched, so they are skipped.
			if (id >= src.Length) continue;
			Vector2 touchPos = GameUtilsForWorldMap.GetTk2DTouchPos(touch);
			if (touch.phase == TouchPhase.Began)
			{
				src[id] = touchPos;
				isTouched[id] = true;
			}
			
			float curX = 0f;
			float curY = 0f;
			float dx = 0f;
			float dy = 0f;

			curX = touchPos.x;
			curY = touchPos.y;
			
			if (touch.phase == TouchPhase.Began)			dy = dx = 0f;
			else if (touch.phase == TouchPhase.Moved)
			{
				// dx is the previous position minus the current one, so dragging left gives a
				// positive dx, which lowers the strip's x and moves it with the finger.
				dx = src[id].x - touchPos.x;
				dy = src[id].y - touchPos.y;
				
				src[id].x = curX;
				src[id].y = curY;
			}
			else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				isTouched[id] = false;
				dy = dx = 0f;
			}

			if (touch.phase == TouchPhase.Began)
			{
				// Only finger 0 raises the drag events; other fingers only update src and
				// isTouched.
				switch (id)
				{
				case 0:
					if (EventBegin0 != null) EventBegin0(id, curX, curY, dx, dy);
					break;
				}
			}
			else if (touch.phase == TouchPhase.Moved)
			{
				switch (id)
				{
				case 0:
					if (EventMove0 != null) EventMove0(id, curX, curY, dx, dy);
					break;
				}
			}
			else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				switch (id)
				{
				case 0:
					if (EventEnd0 != null) EventEnd0(id, curX, curY, dx, dy);
					break;
				}
			}
		}
	}

	private void AddExtraForce_Update()
	{
		// Decays the force by 2 * deltaTime of itself each frame, which is about 3.3% per frame at
		// 60 fps.
		if (extraForceX > 0)
			extraForceX -= extraForceX * 2f * Time.deltaTime;
		else
			extraForceX -= extraForceX * 2f * Time.deltaTime;

		// Forces with a size between 0.01 and 0.05 are raised to 0.05, so the strip keeps moving
		// until it reaches a slot. That frame skips the snap check.
		if (extraForceX > -0.05f && extraForceX < -0.01f)
		{
			extraForceX = -0.05f;
		}
		else if (extraForceX < 0.05f && extraForceX > 0.01f)
		{
			extraForceX = 0.05f;
		}
		else if (Mathf.Abs(content.transform.localPosition.x % contentGap) < 0.1f || Mathf.Abs(content.transform.localPosition.x % contentGap) > 1.9f)
		{
			if (isSlide == false)
			{
				AudioPlay_Manager.Btn_Click();
			}
			isSlide = true;
			if (buttonClickException == false)
			{
				extraForceX = 0;
				isLeftButtonClicked = false;
				isRightButtonClicked = false;
			}
		}
		else
		{
			isSlide = false;
			bool _isTouching = false;
			int count = Input.touchCount;
			if (count == 0) _isTouching = false;
			else _isTouching = true;
			
			if (!_isTouching)
			{
				// With no finger down, the strip moves by 0.05 toward the nearer slot. For
				// example, x = -1.3 has a remainder of 1.3, which gives +0.05 and heads to -2; x =
				// -0.7 gives -0.05 and heads to 0.
				if (Mathf.Abs(content.transform.localPosition.x % contentGap) > 1f)
					extraForceX = 0.05f;
				else
					extraForceX = -0.05f;
			}
			else
			{
				if (buttonClickException == false)
				{
					if (StaticSet.IS_LOG_UPDATE) Debug.Log("buttonClickException / " + buttonClickException + " / isLeftButtonClicked / " + isLeftButtonClicked + " //isLeftButtonClicked / " + isLeftButtonClicked);
					
					if (isLeftButtonClicked == true)
					{
						isLeftButtonClicked = false;
					}
					
					if (isRightButtonClicked == true)
					{
						isRightButtonClicked = false;
					}
				}
			}
		}
		
		// While an arrow press is active, its full force overrides the decayed value every frame
		// until a slot change or a rest clears the flag.
		if(isLeftButtonClicked)
		{
			extraForceX = (-1) * StaticSet.PET_BUTTON_SENSITIVITY;
		}
		else if(isRightButtonClicked)
		{
			extraForceX = StaticSet.PET_BUTTON_SENSITIVITY;
		}

		MoveContent_Update(extraForceX);
	}
	
	/// <summary>
	/// Subtracts the offset from the strip's x and clamps the result to [rightLimitLine - 4,
	/// rightLimitLine].
	/// </summary>
	private void MoveContent_Update(float calcX)
	{
		// Detects crossing into another slot by truncating x / contentGap: for example, -1.9 gives
		// 0 and -2.1 gives -1. A crossing ends any button push or fling once buttonClickException
		// is clear.
		if ((int)(content.transform.localPosition.x / contentGap) != (int)((content.transform.localPosition.x - calcX) / contentGap))
		{
			if (StaticSet.IS_LOG_UPDATE) Debug.Log("MoveContent_Update / before / " + (int)(content.transform.localPosition.x / contentGap) + " / after / " + (int)((content.transform.localPosition.x - calcX) / contentGap));
			if (buttonClickException == false)
			{
				extraForceX = 0;
				isLeftButtonClicked = false;
				isRightButtonClicked = false;
			}
		}
		calcX = content.transform.localPosition.x - calcX;
		if (calcX > rightLimitLine)
			calcX = rightLimitLine;
		else if (calcX < rightLimitLine - (contentCount - 1) * contentGap)
			calcX = rightLimitLine - (contentCount - 1) * contentGap;
		
		content.transform.localPosition = new Vector3(calcX, content.transform.localPosition.y, content.transform.localPosition.z);
	}
	#endregion
}
