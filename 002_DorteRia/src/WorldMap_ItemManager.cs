/*
 * The world map's end of a purchase made with honey (Protocol_m_json_exchange_honey): lives and
 * items go into the local info, a bought pet into the pets, a bought key to the gate; too little
 * honey opens the honey store, and a failed exchange the connection-lost popup.
 */
using DorteRia.LocalData;
using UnityEngine;

public class WorldMap_ItemManager : MonoBehaviour
{
    /// <summary>
    /// Takes the server's reply to a honey exchange. Only result "1" goes on to apply the purchase,
    /// and any value other than "-1" or "1" ends in the connection-lost popup.
    /// </summary>
    public void Item_Buy_Result(JSON_Exchange_Honey_Root cData)
    {
        // The loading overlay is hidden before any branch, so the early returns also leave it
        // closed.
        Core.sceneManager.HideLoadingScene();
        if (cData.result == "-1")
        {
            Core.popupManager.TurnOffAll();
            Core.popupManager.TurnOn(PopupManager.PopupType.HoneyStore);
            return;
        }
        if (cData.result != "1")
        {
            Core.popupManager.TurnOffAll();
            Core.popupManager.TurnOn(PopupManager.PopupType.ConnectLost);
            Core.popupManager.connectlostPopup.GetComponent<Popup_Connectlost>().SetPopup();
            return;
        }
        AudioPlay_Manager.Lobby_PaySuccess();
        WorldMapManager worldMap = Core.sceneManager.worldMap;
        LOCAL_INFO lInfo = LocalDataManager.Load_LOCAL_INFO();
        int hearts = 0;
        Transform heartStart = null;
        for (int i = 0; cData.item != null && i < cData.item.Length; i++)
        {
            // cnt and iid arrive as strings. int.Parse throws on a non-numeric one, and because
            // nothing is saved until after the loop, earlier entries are then lost too.
            int cnt = int.Parse(cData.item[i].cnt);
            switch (int.Parse(cData.item[i].iid))
            {
                // The three heart packs share one path. Their counts add up, but the last heart
                // entry in the reply decides which life store button the heart effect starts from.
                case 1:
                case 2:
                case 3:
                    lInfo.AddHeart(cnt);
                    hearts += cnt;
                    Popup_Life_Store lifeStore = Core.popupManager.lifeStorePopup.GetComponent<Popup_Life_Store>();
                    heartStart = cData.item[i].iid == "1" ? lifeStore.lifeEffectStartPoint_1 : cData.item[i].iid == "2" ? lifeStore.lifeEffectStartPoint_2 : lifeStore.lifeEffectStartPoint_3;
                    break;
                // Ids do not map to slots in order: 7 fills item_2, 8 fills item_3, 9 fills
                // item_1, 10 fills item_4 and 13 fills item_5. Ids not listed here are ignored.
                case 7: lInfo.item_2 += cnt; break;
                case 8: lInfo.item_3 += cnt; break;
                case 9: lInfo.item_1 += cnt; break;
                case 10: lInfo.item_4 += cnt; break;
                case 13: lInfo.item_5 += cnt; break;
            }
        }
        // Saved once, after every entry, so all the loop's changes are written together.
        LocalDataManager.Save_LOCAL_INFO(lInfo, false);

        if (cData.pet != null)
        {
            LOCAL_PET localPet = LocalDataManager.Load_LOCAL_PET();
            // Removing first and then adding replaces any earlier record of this pet instead of
            // adding a second one.
            localPet.LOCAL_PET_Dic.Remove(cData.pet.p_idx);
            localPet.LOCAL_PET_Dic.Add(cData.pet.p_idx, cData.pet);
            LocalDataManager.Save_LOCAL_PET(localPet);
            USER_PET_FREE petFree = LocalDataManager.Load_USER_PET_FREE();
            // The same remove-then-add keeps the pet's id in the free list exactly once.
            petFree.USER_PET_FREE_List.Remove(cData.pet.p_idx);
            petFree.USER_PET_FREE_List.Add(cData.pet.p_idx);
            LocalDataManager.Save_USER_PET_FREE(petFree);
            PopupBuggleFriends pets = Core.popupManager.buggleFriendsPopup.GetComponent<PopupBuggleFriends>();
            pets.AfterBuyingPet(int.Parse(cData.pet.p_idx));
            pets.SetPetUseIndexAndCheckBox(int.Parse(cData.pet.p_idx));
        }
        else if (cData.game_zone != null)
        {
            // With no pet but a game_zone, the gate keys are rechecked.
            // GameStartDatas.stage_unlock then picks between unlocking the stage and showing the
            // door popup again.
            worldMap.CheckStageGateKeyCheck();
            if (GameStartDatas.stage_unlock == "1")
            {
                worldMap.UnlockStage();
            }
            else
            {
                worldMap.TurnOnDoorPopup();
            }
        }
        else
        {
            Core.popupManager.TurnOffAll();
        }
        worldMap.textPrinterForWorldMap.Reset();
        if (hearts > 0)
        {
            // The effect is capped at 5 hearts, so buying 10 shows 5. heartStart is never null
            // here, because hearts grows only in the heart cases, and those also set it.
            worldMap.worldMapEffectManager.CreateUIEffect(heartStart.position, WorldMapEffectManager.EffectType.EffectType_Heart, Mathf.Min(hearts, 5));
        }
    }
}
