/*
 * Shows a purchase offer when the player is stuck and routes its two buttons to the in-game item
 * popup. Force_Start must run before any click, because it stores the close callback and finds and
 * caches the InGame_PopupItem that both click handlers use; it also sends one analytics hit per
 * start. OnClickBuy turns the popup's type into an item name, and OnClickClose either retries or
 * closes, optionally through the caller's close callback.
 */
using UnityEngine;
using System;
using Buggle2.GameStart;
using DorteRia.PopupSystem;
using Buggle2;
using Buggle2.Data;
using Buggle2.Scene.UI;

public class PopupStuck : MonoBehaviour
{
    InGame_PopupItem ingame_PopupItem;

    public StuckPopupType type;

    System.Action<Action> closeEvent;

    bool isClicked;

    public enum StuckPopupType
    {
        StuckHoneyDipper,
        StuckLongGuideLine,
        StuckRainbow,
        StuckSwatter,
        StuckFireball
    }

    public void Force_Start(Action<Action> closeEventParam)
    {
        closeEvent = closeEventParam;

        if (ingame_PopupItem == null)
        {
            // Looked up by object name only on the first start; later starts reuse the cached
            // component.
            ingame_PopupItem = GameObject.Find("Popup_Ingame_item").GetComponent<InGame_PopupItem>();
        }

		// Analytics
		if (Analytics.gua != null)
		{
			if (StaticSet.IS_LOG_STUCK)
			{
				Debug.Log("StuckPopup_UserType");
			}

			string actionString = string.Empty;
			// Any user type other than A is reported as B.
			if (GameStartDatas.userType == EnumUserType.A)
			{
				actionString = "StuckPopup_UserType_A";
			}
			else
			{
				actionString = "StuckPopup_UserType_B";
			}

			Analytics.gua.sendEventHit("StuckPopup_UserType", actionString, null, -1);
		}
	}

    void OnClickBuy()
    {
        Core.popupManager.TurnOffAll();

        switch (type)
        {
            // HoneyDipper is sold under the item name "Hammer"; the other types use their own
            // names.
            case StuckPopupType.StuckHoneyDipper:
                ingame_PopupItem.Popup_Buy_Item("Hammer");
                break;

            case StuckPopupType.StuckLongGuideLine:
                ingame_PopupItem.Popup_Buy_Item("LongGuide");
                break;

            case StuckPopupType.StuckRainbow:
                ingame_PopupItem.Popup_Buy_Item("Rainbow");
                break;

            case StuckPopupType.StuckSwatter:
                ingame_PopupItem.Popup_Buy_Item("Swatter");
                break;

            case StuckPopupType.StuckFireball:
                ingame_PopupItem.Popup_Buy_Item("Fireball");
                break;
        }
    }

    void OnClickClose()
    {
        // The flag drops repeated taps; it is cleared only inside the retry or close step, so if
        // the close callback never runs its continuation, later close clicks stay ignored.
        if (isClicked) return;

        isClicked = true;
        
        if (GamePlayDatas.willRetryInStuck)
        {
            if (closeEvent != null)
            {
                // The caller gets the retry step as a continuation and decides when to run it.
                closeEvent(() =>
                {
                    ingame_PopupItem.Click_Retry();
                    isClicked = false;
                });
            }
            else
            {
                ingame_PopupItem.Click_Retry();
                isClicked = false;
            }
        }
        else
        {
            if (closeEvent != null)
            {
                closeEvent(() =>
                {
                    ingame_PopupItem.Click_Close();
                    isClicked = false;
                });
            }
            else
            {
                ingame_PopupItem.Click_Close();
                isClicked = false;
            }
        }
    }
}
