/*
 * Click handlers on a pet entry: buy or upgrade pet petIndex with honey or tokens, claim a free
 * pet, or forward a check-box click to the Buggle friends popup. The pay and free handlers do
 * nothing while GameStartDatas.isEffecting is set. The pay handlers send "buy" or "upg", as worked
 * out by GetUpgradeType from the locally stored pet level.
 */
using UnityEngine;
using DorteRia.LocalData;

public class PetBuyButton : MonoBehaviour {
	
	public int petIndex = 0;
	public bool toggle = false;
	
	/// <summary>
	/// Returns "upg" only when the local pet table has an entry for petIndex with a level above 0;
	/// a missing entry, or a level of 0 or below, gives "buy". p_lv must parse as an int or
	/// int.Parse throws.
	/// </summary>
	private string GetUpgradeType()
	{
		string upgrade_type = "buy";
		LOCAL_PET db_LOCAL_PET = LocalDataManager.Load_LOCAL_PET();
		if(db_LOCAL_PET.LOCAL_PET_Dic.ContainsKey(petIndex.ToString()))
		{
			int Level = int.Parse(db_LOCAL_PET.LOCAL_PET_Dic[petIndex.ToString()].p_lv);
			if(StaticSet.IS_LOG_POPUP) Debug.Log("level / " + Level);
			
			bool IsFree = GameUtilsForWorldMap.IsFreeOver(petIndex);
			
			if(Level <= 0)
			{
				upgrade_type = "buy";
			}
			else
			{
				upgrade_type = "upg";
			}
		}
		return upgrade_type;
	}

	void OnClickUseHoney()
	{
		if(StaticSet.IS_LOG_POPUP) Debug.Log("OnClickUseHoney / " + petIndex);
		
		if(GameStartDatas.isEffecting) return;
		
		AudioPlay_Manager.Btn_Click();
		
		Protocol_m_json_exchange_honey.Request(50, "pet", petIndex.ToString(), GetUpgradeType(), string.Empty);
	}
	
	void OnClickUseToken()
	{
		if(StaticSet.IS_LOG_POPUP) Debug.Log("OnClickUseToken / " + petIndex);
		
		if(GameStartDatas.isEffecting) return;
		
		AudioPlay_Manager.Btn_Click();
		
		Protocol_m_json_exchange_ticket.Request("pet", petIndex.ToString(), GetUpgradeType());
	}
	
	void OnClickFree()
	{
		if(StaticSet.IS_LOG_POPUP) Debug.Log("OnClickFree / " + petIndex);
		
		if(GameStartDatas.isEffecting) return;
		
		AudioPlay_Manager.Btn_Click();
		
		// The free request goes out only on a verified connection. Otherwise the loading screen is
		// hidden and every popup is closed before the connection-lost popup is shown.
		if(Buggle2.GameStart.GameStart.Instance().mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified)
		{
			Protocol_m_json_pet_free.Request("1");
		}
		else
		{
			Core.sceneManager.HideLoadingScene();
			Core.popupManager.TurnOffAll();
			Core.popupManager.TurnOn(PopupManager.PopupType.ConnectLost);
			Core.popupManager.connectlostPopup.GetComponent<Popup_Connectlost>().SetPopup();
		}
	}
	
	void OnClickCheckBox()
	{
		AudioPlay_Manager.Btn_Click();
		
		if(StaticSet.IS_LOG_POPUP) Debug.Log("OnClickCheckBox / " + petIndex);
		
		Core.popupManager.buggleFriendsPopup.GetComponent<PopupBuggleFriends>().OnClickCheckBox(petIndex);
	}
}
