/*
 * Shows exactly one retry-spin button on the failure popup, chosen from the retry spin manager's
 * eligibility checks each time the popup is enabled.
 */
using UnityEngine;

public class InGame_PopupFailed : MonoBehaviour
{
    [SerializeField]
    private GameObject           goFreeSpinButton, goADFreeSpinButton, goHoneySpinButton;

    void OnEnable()
    {
        UpdateButtonState();
    }

    public void UpdateButtonState()
    {
        // All three are hidden first, so a state left over from an earlier showing cannot leave
        // two buttons visible.
        goFreeSpinButton.SetActive(false);
        goADFreeSpinButton.SetActive(false);
        goHoneySpinButton.SetActive(false);

        // Free spin wins first, then the ad free spin; the honey spin is the fallback when neither
        // is available.
        if (GameDataManager.RetrySpinManager.IsAbleToUseFreeSpin() == true)
        {
            goFreeSpinButton.SetActive(true);
        }
        else if (GameDataManager.RetrySpinManager.IsAbleToUseADFreeSpin() == true)
        {
            goADFreeSpinButton.SetActive(true);
        }
        else
        {
            goHoneySpinButton.SetActive(true);
        }
    }

    void OnFreeSpinButton()
    {
        Core.popupManager.TurnOn(PopupManager.PopupType.AD_RetrySpinPopup, null);
    }

    void OnADFreeSpinButton()
    {
        Core.popupManager.TurnOn(PopupManager.PopupType.AD_RetrySpinPopup, null);
    }

    void OnHoneySpinButton()
    {
        Core.popupManager.TurnOn(PopupManager.PopupType.AD_RetrySpinPopup, null);
    }
}
