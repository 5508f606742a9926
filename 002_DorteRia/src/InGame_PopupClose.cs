/*
 * Closes the in-game item popup and then continues the level flow based on the name of the closing
 * object's parent. A fail popup calls After_5Plus_Close on GamePlay_GameClearManager. The five
 * item popups retry or close the stuck-level flow, but only while it is active.
 */
using UnityEngine;
using ZPLocalizer;

public class InGame_PopupClose : MonoBehaviour {

	
	void Start () {
	
	}

    public void ClosePopup()
    {
        GameObject.Find("Popup_Ingame_item").GetComponent<InGame_PopupItem>().Close_Popup(true);

        // Branching on the parent's exact name means any other parent only gets the close step
        // above.
        if (this.gameObject.transform.parent.name.Equals("Popup_fail"))
        {
            GameObject.Find("GamePlay_GameClearManager").GetComponent<GamePlay_GameClearManager>().After_5Plus_Close();
        }
        else if(this.gameObject.transform.parent.name.Equals("Popup_Ingame_item_01") ||
                this.gameObject.transform.parent.name.Equals("Popup_Ingame_item_02") ||
                this.gameObject.transform.parent.name.Equals("Popup_Ingame_item_03") ||
                this.gameObject.transform.parent.name.Equals("Popup_Ingame_item_04") ||
                this.gameObject.transform.parent.name.Equals("Popup_Ingame_item_05")) {

            if(GamePlayDatas.isAfterStuck)
            {
                // willRetryInStuck chooses Click_Retry; otherwise Click_Close ends the stuck flow.
                if (GamePlayDatas.willRetryInStuck) {
                    GameObject.Find("Popup_Ingame_item").GetComponent<InGame_PopupItem>().Click_Retry();
                } else {
                    GameObject.Find("Popup_Ingame_item").GetComponent<InGame_PopupItem>().Click_Close();
                }
                
            }
            
        }

    }
}
