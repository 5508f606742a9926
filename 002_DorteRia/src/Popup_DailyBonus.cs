/*
 * Fills a six-slot daily reward popup and plays the claim animation. SetSlot reads the user's
 * current day and the reward table, picks the six-day block that holds that day, and sets each
 * slot's claimed/unclaimed/ready state, day label and reward icon. It stores the openable slot in
 * reservedIndex and reservedDay, which every later step reads, so SetSlot must run before the open
 * flow. OnClickOpen plays a click sound and sends the reward request. OnClickOpen_After opens the
 * bottle and starts a coroutine that flies the reward icon to the world origin, then shows the
 * close button; OnClickEnd flies a copy back to the bottle, and the last callback marks that slot
 * checked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using DorteRia.LocalData;

public class Popup_DailyBonus : MonoBehaviour
{
	/// <summary>
	/// Only its Length is read, as the slot count; check, bottle, ready, textDay and rewardImgRoot
	/// are parallel arrays indexed by cnt-1 and must each be at least this long.
	/// </summary>
	public GameObject[] slot = null;
	
	public GameObject[] check = null;
	public GameObject[] bottle = null;
	public GameObject[] ready = null;
	public GameObject[] textDay = null;
	public GameObject[] rewardImgRoot = null;
	
	public GameObject btnClose;
	public GameObject btnOpen;
	
	public GameObject effectRoot;
	
	public void SetSlot()
	{ 
		// Lowers z by 100 on every call, so calling SetSlot twice moves the popup by -200 in
		// total.
		base.transform.localPosition = new Vector3(base.transform.localPosition.x, base.transform.localPosition.y, base.transform.localPosition.z - 100f);
		
		// Resets the buttons and all three effects, so the popup starts with only the open button
		// showing and no animation left over.
		btnOpen.SetActive(true);
		btnClose.SetActive(false);
		glassOpenEffect.SetActive(false);
		StartEffect.SetActive(false);
		EndEffect.SetActive(false);
		
		// days arrives as a string and is parsed with int.Parse below; a non-numeric value throws
		// FormatException and aborts the whole setup.
		USER_DAILY_REWARD userDailyReward = LocalDataManager.Load_USER_DAILY_REWARD();
		
		string log = "----------------- \n";
		log += "userDailyReward.days / " + userDailyReward.days + " \n";
		log += "userDailyReward.r_get / " + userDailyReward.r_get + " \n";
		log += "----------------- \n";
		if (StaticSet.IS_LOG_POPUP==true) Debug.Log(log);
		
		
		// First key of the six-day block holding the current day: days "8" gives 7/6*6 = 6, so the
		// slots show keys 7 to 12; days "6" gives 5/6*6 = 0, so keys 1 to 6. Integer division
		// truncates toward zero, so days "0" also gives 0.
		int dailyBonusStartIndex = ( int.Parse(userDailyReward.days) - 1 ) / 6 * 6;
		SPEC_DAILY_REWARD specDailyReward = LocalDataManager.Load_SPEC_DAILY_REWARD();
		for (int cnt = 1; cnt <= slot.Length; cnt++)
		{
			// A key missing from the table skips the slot entirely, leaving its objects as they
			// were before this call.
			if ( specDailyReward.SPEC_DAILY_REWARD_ITEM_Dic.ContainsKey(dailyBonusStartIndex + cnt) )
			{
				SPEC_DAILY_REWARD_ITEM item = specDailyReward.SPEC_DAILY_REWARD_ITEM_Dic[dailyBonusStartIndex + cnt];
				

				string log2 = string.Empty;
				log2 += "item.dr_idx / " + item.dr_idx + " \n";
				log2 += "item.r_day / " + item.r_day + " \n";
				log2 += "item.r_type / " + item.r_type + " \n";
				log2 += "item.r_idx / " + item.r_idx + " \n";
				log2 += "item.r_cnt / " + item.r_cnt + " \n";
				if (StaticSet.IS_LOG_POPUP==true) Debug.Log(log2);
				
				
				// 오픈 여부에 따른 상태 처리
				if (int.Parse(item.r_day) < int.Parse(userDailyReward.days))
				{
					// 완료
					bottle[cnt-1].SetActive(false);
					// Days strictly before the current day count as claimed: the bottle is hidden
					// and the check is shown.
					check[cnt-1].SetActive(true);
				}
				else
				{
					// 미완료
					bottle[cnt-1].SetActive(true);
					check[cnt-1].SetActive(false);
				}
				
				
				// Only the slot whose r_day equals the current day is openable. If no slot
				// matches, reservedIndex and reservedDay keep their earlier values (0 at first),
				// and the open flow uses those.
				if (int.Parse(item.r_day) == int.Parse(userDailyReward.days))
				{
					// 오픈 가능
					ready[cnt-1].SetActive(true);
					
					reservedIndex = cnt-1;
					reservedDay = int.Parse(item.r_day);
					
				}
				else
				{
					// 오픈 불가
					ready[cnt-1].SetActive(false);
				}
				
				
				
				// The label shows dr_idx, while the claimed and ready tests above use r_day.
				textDay[cnt-1].GetComponent<tk2dTextMesh>().text = "Day " + item.dr_idx;
				// All seven icons are hidden first, so at most one is shown. An r_type or r_idx
				// value not listed in the switch leaves the slot with no icon.
				rewardImgRoot[cnt-1].transform.FindChild("Life").gameObject.SetActive(false);
				rewardImgRoot[cnt-1].transform.FindChild("Honey").gameObject.SetActive(false);
				rewardImgRoot[cnt-1].transform.FindChild("Token").gameObject.SetActive(false);
				rewardImgRoot[cnt-1].transform.FindChild("Item_Swatter").gameObject.SetActive(false);
				rewardImgRoot[cnt-1].transform.FindChild("Item_Dipper").gameObject.SetActive(false);
				rewardImgRoot[cnt-1].transform.FindChild("Item_Rainbow").gameObject.SetActive(false);
				rewardImgRoot[cnt-1].transform.FindChild("Item_Guide").gameObject.SetActive(false);
				switch (item.r_type)
				{
					case "item":
						// r_idx is compared as a string. "7" to "10" map to Guide, Dipper, Rainbow
						// and Swatter; any other value shows nothing.
						switch (item.r_idx)
						{
							case "7":
								rewardImgRoot[cnt-1].transform.FindChild("Item_Guide").gameObject.SetActive(true);
								rewardImgRoot[cnt-1].transform.FindChild("Item_Guide").FindChild("txt_value").GetComponent<tk2dTextMesh>().text = item.r_cnt;
								break;
							case "8":
								rewardImgRoot[cnt-1].transform.FindChild("Item_Dipper").gameObject.SetActive(true);
								rewardImgRoot[cnt-1].transform.FindChild("Item_Dipper").FindChild("txt_value").GetComponent<tk2dTextMesh>().text = item.r_cnt;
								break;
							case "9":
								rewardImgRoot[cnt-1].transform.FindChild("Item_Rainbow").gameObject.SetActive(true);
								rewardImgRoot[cnt-1].transform.FindChild("Item_Rainbow").FindChild("txt_value").GetComponent<tk2dTextMesh>().text = item.r_cnt;
								break;
							case "10":
								rewardImgRoot[cnt-1].transform.FindChild("Item_Swatter").gameObject.SetActive(true);
								rewardImgRoot[cnt-1].transform.FindChild("Item_Swatter").FindChild("txt_value").GetComponent<tk2dTextMesh>().text = item.r_cnt;
								break;
						}
						break;
					case "heart":
						rewardImgRoot[cnt-1].transform.FindChild("Life").gameObject.SetActive(true);
						rewardImgRoot[cnt-1].transform.FindChild("Life").FindChild("txt_value").GetComponent<tk2dTextMesh>().text = item.r_cnt;
						break;
					case "honey":
						rewardImgRoot[cnt-1].transform.FindChild("Honey").gameObject.SetActive(true);
						rewardImgRoot[cnt-1].transform.FindChild("Honey").FindChild("txt_value").GetComponent<tk2dTextMesh>().text = item.r_cnt;
						break;
					case "ticket":
						rewardImgRoot[cnt-1].transform.FindChild("Token").gameObject.SetActive(true);
						rewardImgRoot[cnt-1].transform.FindChild("Token").FindChild("txt_value").GetComponent<tk2dTextMesh>().text = item.r_cnt;
						break;
				}
			}

		}
		
	}
	
	
	
	
	
	
	
	
	// 일일 보상 오픈 요청
	void OnClickOpen()
	{
		// Plays a sound and sends the request only. The popup itself changes only when
		// OnClickOpen_After runs.
		AudioPlay_Manager.Btn_Click();
		Protocol_m_json_daily_reward.Request();
	}
	
	/// <summary>
	/// reservedIndex is the 0-based slot of the openable day and positions every effect.
	/// reservedDay is that item's r_day and is used as the table key in both animation steps.
	/// </summary>
	private int reservedIndex = 0;
	private int reservedDay = 0;
	
	// 일일 보상 오픈 결과 응답에 따른 연출 처리
	public GameObject glassOpenEffect;
	public GameObject StartEffect;
	public GameObject EndEffect;
	
	public void OnClickOpen_After()
	{
		if (StaticSet.IS_LOG_POPUP==true) Debug.Log("OnClickOpen_After");
		
		btnOpen.SetActive(false);
		glassOpenEffect.SetActive(true);
		// Puts the glass effect on the bottle, then moves it 0.14 units lower on y.
		glassOpenEffect.transform.position = bottle[reservedIndex].transform.position;
		glassOpenEffect.transform.position = new Vector3(glassOpenEffect.transform.position.x, glassOpenEffect.transform.position.y - 0.14f, glassOpenEffect.transform.position.z);
		// Hides the bottle and its ready marker, so only the glass effect shows in that slot.
		bottle[reservedIndex].SetActive(false);
		ready[reservedIndex].SetActive(false);
		
		// Runs on this MonoBehaviour; Unity stops the coroutine if this GameObject is deactivated
		// during the wait.
		StartCoroutine(OnClickOpen_Coroutine());
	}
	
	IEnumerator OnClickOpen_Coroutine()
	{
		// Lets the glass effect play for half a second before the reward icon appears.
		yield return new WaitForSeconds(0.5f);
		glassOpenEffect.SetActive(false);
		
		StartEffect.SetActive(true);
		// Hides all seven icon children first, so only the matching one shows below.
		StartEffect.transform.FindChild("HoneyMaMa").gameObject.SetActive(false);
		StartEffect.transform.FindChild("LifeMaMa").gameObject.SetActive(false);
		StartEffect.transform.FindChild("TokenMaMa").gameObject.SetActive(false);
		StartEffect.transform.FindChild("SwatterMaMa").gameObject.SetActive(false);
		StartEffect.transform.FindChild("DipperMaMa").gameObject.SetActive(false);
		StartEffect.transform.FindChild("RainbowMaMa").gameObject.SetActive(false);
		StartEffect.transform.FindChild("GuideMaMa").gameObject.SetActive(false);
		
		SPEC_DAILY_REWARD data = LocalDataManager.Load_SPEC_DAILY_REWARD();
		// Looks the item up by its r_day value, while SetSlot looked it up by block start plus
		// slot number.
		if ( data.SPEC_DAILY_REWARD_ITEM_Dic.ContainsKey(reservedDay) )
		{
			SPEC_DAILY_REWARD_ITEM item = data.SPEC_DAILY_REWARD_ITEM_Dic[reservedDay];
			switch (item.r_type)
			{
				case "item":
					switch (item.r_idx)
					{
						case "7":
							StartEffect.transform.FindChild("GuideMaMa").gameObject.SetActive(true);
							StartEffect.transform.FindChild("GuideMaMa").FindChild("Icon").FindChild("txt_value").GetComponent<tk2dTextMesh>().text = item.r_cnt;
							break;
						case "8":
							StartEffect.transform.FindChild("DipperMaMa").gameObject.SetActive(true);
							StartEffect.transform.FindChild("DipperMaMa").FindChild("Icon").FindChild("txt_value").GetComponent<tk2dTextMesh>().text = item.r_cnt;
							break;
						case "9":
							StartEffect.transform.FindChild("RainbowMaMa").gameObject.SetActive(true);
							StartEffect.transform.FindChild("RainbowMaMa").FindChild("Icon").FindChild("txt_value").GetComponent<tk2dTextMesh>().text = item.r_cnt;
							break;
						case "10":
							StartEffect.transform.FindChild("SwatterMaMa").gameObject.SetActive(true);
							StartEffect.transform.FindChild("SwatterMaMa").FindChild("Icon").FindChild("txt_value").GetComponent<tk2dTextMesh>().text = item.r_cnt;
							break;
					}
					break;
				case "heart":
					StartEffect.transform.FindChild("LifeMaMa").gameObject.SetActive(true);
					StartEffect.transform.FindChild("LifeMaMa").FindChild("Icon").FindChild("txt_value").GetComponent<tk2dTextMesh>().text = item.r_cnt;
					break;
				case "honey":
					StartEffect.transform.FindChild("HoneyMaMa").gameObject.SetActive(true);
					StartEffect.transform.FindChild("HoneyMaMa").FindChild("Icon").FindChild("txt_value").GetComponent<tk2dTextMesh>().text = item.r_cnt;
					break;
				case "ticket":
					StartEffect.transform.FindChild("TokenMaMa").gameObject.SetActive(true);
					StartEffect.transform.FindChild("TokenMaMa").FindChild("Icon").FindChild("txt_value").GetComponent<tk2dTextMesh>().text = item.r_cnt;
					break;
			}
			
		}
		else
		{
			if (StaticSet.IS_LOG_POPUP==true) Debug.Log("start effect load exception");
			// If the key is missing, the Dipper icon is shown as a fallback, with whatever count
			// text it already had.
			StartEffect.transform.FindChild("DipperMaMa").gameObject.SetActive(true);
		}
		
		// The icon starts on the bottle. The tween then moves it to x 0, y 0 over 0.2 seconds and
		// keeps its current z.
		StartEffect.transform.position = bottle[reservedIndex].transform.position;
		
		HOTween.To(StartEffect.transform, 0.2f, new TweenParms().Prop("position", new Vector3(0, 0, StartEffect.transform.position.z)).Ease(EaseType.Linear).OnComplete(OnClickOpen_Coroutine_Complete));
		
	}
	
	void OnClickOpen_Coroutine_Complete()
	{
		// The close button appears only after the fly-in finishes, so OnClickEnd cannot start
		// before StartEffect has reached its end point.
		btnClose.SetActive(true);
	}
	
	
	// 연출 종료 시점 처리, 완료 표시 처리
	
	void OnClickEnd()
	{
		if (StaticSet.IS_LOG_POPUP==true) Debug.Log("OnClickEnd");
		
		AudioPlay_Manager.Btn_Click(); //버튼 클릭 사운드
		
		EndEffect.SetActive(true);
		
		// Hides all seven icons on the return copy, the same way as for StartEffect.
		EndEffect.transform.FindChild("HoneyMaMa").gameObject.SetActive(false);
		EndEffect.transform.FindChild("LifeMaMa").gameObject.SetActive(false);
		EndEffect.transform.FindChild("TokenMaMa").gameObject.SetActive(false);
		EndEffect.transform.FindChild("SwatterMaMa").gameObject.SetActive(false);
		EndEffect.transform.FindChild("DipperMaMa").gameObject.SetActive(false);
		EndEffect.transform.FindChild("RainbowMaMa").gameObject.SetActive(false);
		EndEffect.transform.FindChild("GuideMaMa").gameObject.SetActive(false);
		
		SPEC_DAILY_REWARD data = LocalDataManager.Load_SPEC_DAILY_REWARD();
		if ( data.SPEC_DAILY_REWARD_ITEM_Dic.ContainsKey(reservedDay) )
		{
			// Uses the same reservedDay lookup and icon mapping as the coroutine, so the returning
			// icon matches the one that flew in.
			switch (data.SPEC_DAILY_REWARD_ITEM_Dic[reservedDay].r_type)
			{
				case "item":
					switch (data.SPEC_DAILY_REWARD_ITEM_Dic[reservedDay].r_idx)
					{
						case "7":
							EndEffect.transform.FindChild("GuideMaMa").gameObject.SetActive(true);
							EndEffect.transform.FindChild("GuideMaMa").FindChild("Icon").FindChild("txt_value").GetComponent<tk2dTextMesh>().text = data.SPEC_DAILY_REWARD_ITEM_Dic[reservedDay].r_cnt;
							break;
						case "8":
							EndEffect.transform.FindChild("DipperMaMa").gameObject.SetActive(true);
							EndEffect.transform.FindChild("DipperMaMa").FindChild("Icon").FindChild("txt_value").GetComponent<tk2dTextMesh>().text = data.SPEC_DAILY_REWARD_ITEM_Dic[reservedDay].r_cnt;
							break;
						case "9":
							EndEffect.transform.FindChild("RainbowMaMa").gameObject.SetActive(true);
							EndEffect.transform.FindChild("RainbowMaMa").FindChild("Icon").FindChild("txt_value").GetComponent<tk2dTextMesh>().text = data.SPEC_DAILY_REWARD_ITEM_Dic[reservedDay].r_cnt;
							break;
						case "10":
							EndEffect.transform.FindChild("SwatterMaMa").gameObject.SetActive(true);
							EndEffect.transform.FindChild("SwatterMaMa").FindChild("Icon").FindChild("txt_value").GetComponent<tk2dTextMesh>().text = data.SPEC_DAILY_REWARD_ITEM_Dic[reservedDay].r_cnt;
							break;
					}
					break;
				case "heart":
					EndEffect.transform.FindChild("LifeMaMa").gameObject.SetActive(true);
					EndEffect.transform.FindChild("LifeMaMa").FindChild("Icon").FindChild("txt_value").GetComponent<tk2dTextMesh>().text = data.SPEC_DAILY_REWARD_ITEM_Dic[reservedDay].r_cnt;
					break;
				case "honey":
					EndEffect.transform.FindChild("HoneyMaMa").gameObject.SetActive(true);
					EndEffect.transform.FindChild("HoneyMaMa").FindChild("Icon").FindChild("txt_value").GetComponent<tk2dTextMesh>().text = data.SPEC_DAILY_REWARD_ITEM_Dic[reservedDay].r_cnt;
					break;
				case "ticket":
					EndEffect.transform.FindChild("TokenMaMa").gameObject.SetActive(true);
					EndEffect.transform.FindChild("TokenMaMa").FindChild("Icon").FindChild("txt_value").GetComponent<tk2dTextMesh>().text = data.SPEC_DAILY_REWARD_ITEM_Dic[reservedDay].r_cnt;
					break;
			}
		}
		else
		{
			if (StaticSet.IS_LOG_POPUP==true) Debug.Log("end effect load exception");
			// Same fallback as in the coroutine: the Dipper icon shows when the key is missing.
			EndEffect.transform.FindChild("DipperMaMa").gameObject.SetActive(true);
		}
		
		
		// The return copy takes StartEffect's final position before StartEffect is hidden, so the
		// icon appears to turn around in place.
		EndEffect.transform.position = StartEffect.transform.position;
		StartEffect.SetActive(false);
		
		// Flies back to the bottle's stored position over 0.6 seconds. The bottle was deactivated
		// earlier, but its transform position can still be read.
		HOTween.To(EndEffect.transform, 0.6f, new TweenParms().Prop("position", bottle[reservedIndex].transform.position).Ease(EaseType.Linear).OnComplete(OnClickEnd_Coroutine_Complete));
		

	}
	
	void OnClickEnd_Coroutine_Complete()
	{
		if (StaticSet.IS_LOG_POPUP==true) Debug.Log("OnClickEnd_Coroutine_Complete");
		
		Core.sceneManager.worldMap.textPrinterForWorldMap.Reset();
		
		// Hides the returned icon and shows the check on the reserved slot, leaving it in the same
		// claimed look that SetSlot gives to past days.
		EndEffect.SetActive(false);
		check[reservedIndex].SetActive(true);
	}



}
