using UnityEngine;

public class Popup_AD_RewardResult : MonoBehaviour {
	// Unity Event
	#region Unity Event
	// Click : Return
	void OnClick() {
		Core.popupManager.TurnOffAll();
	}
	#endregion	// Unity Event
}
