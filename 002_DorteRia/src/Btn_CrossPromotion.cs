/*
 * Shows the cross-promotion button only when the network is verified and the cross-promotion
 * manager reports success. It anchors the button near the upper-right corner of MainCamera2d and
 * replaces its icon with the downloaded small icon texture. A click opens the cross-promotion
 * popup after closing the others, or opens the connect-lost popup when the network is not
 * verified.
 */
using UnityEngine;
using Buggle2.GameStart;
using System.IO;

public class Btn_CrossPromotion : MonoBehaviour
{
    public void Force_Start()
    {
        if (StaticSet.IS_LOG_WORLDMAP)
        {
            Debug.Log("Btn_CrossPromotion / Force_Start");
        }

        // Without a verified connection the button is hidden, and none of the anchoring or icon
        // work runs.
        if (GameStart.Instance().mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified)
        {
            this.gameObject.SetActive(true);
            this.GetComponent<tk2dCameraAnchor>().AnchorCamera = GameObject.Find("MainCamera2d").GetComponent<Camera>();
            this.GetComponent<tk2dCameraAnchor>().AnchorPoint = tk2dBaseSprite.Anchor.UpperRight;
            this.GetComponent<tk2dCameraAnchor>().AnchorToNativeBounds = false;

            float iPhoneXMargin = iPhoneXUIPositionSetter.iPhoneXMargin(true);
            // The offset is (-65, -180) pixels from the upper-right anchor, with the margin from
            // iPhoneXMargin added to the vertical part.
            this.GetComponent<tk2dCameraAnchor>().AnchorOffsetPixels = new Vector2(-65f, -180f + iPhoneXMargin);

            SetButtonImage();
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }

    private void SetButtonImage()
    {
        if (StaticSet.IS_LOG_WORLDMAP)
        {
            Debug.Log("Btn_CrossPromotion / SetButtonImage");
        }
        // A failed cross-promotion load hides the button even when the network is verified.
        if (!GameStart.Instance().crossPromotionManager.isCrossPromotionSuceess)
        {
            this.gameObject.SetActive(false);
            return;
        }

        Texture2D texture = GameStart.Instance().crossPromotionManager.CM_SmallIcon;
        if (StaticSet.IS_LOG_WORLDMAP)
        {
            Debug.Log("texture / " + texture);
        }
        // With no icon texture, the sprite already set in the scene is kept.
        if (texture != null)
        {
            if (StaticSet.IS_LOG_WORLDMAP)
            {
                Debug.Log("texture is not null");
            }
            // The sprite spans the whole texture and has a centered pivot.
            Sprite bannerTextureToSprite = Sprite.Create(texture, new Rect(0f, 0f, (float)texture.width, (float)texture.height), new Vector2(0.5f, 0.5f));
            this.transform.FindChild("Img_CrossPromotion").GetComponent<SpriteRenderer>().sprite = bannerTextureToSprite;
        }
    }

    private void OnClick()
    {
        if (StaticSet.IS_LOG_CM)
        {
            Debug.Log("Btn_CrossPromotion / OnClick");
        }
        // The popup sound plays before the checks, so it is heard even when the click is then
        // ignored.
        AudioPlay_Manager.Lobby_Play_ShowPopup();

        if (!GameStart.Instance().crossPromotionManager.isCrossPromotionSuceess)
        {
            if (StaticSet.IS_LOG_CM)
            {
                Debug.Log("isCrossPromotionSuceess == false, return");
            }
            return;
        }

        if (GameStart.Instance().mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified)
        {
            if (StaticSet.IS_LOG_CM)
            {
                Debug.Log("Btn_CrossPromotion / OnClick / content ");
            }
            GameStart.Instance().crossPromotionManager.SendLod_View();

            // Other popups are closed first, so the cross-promotion popup is the only one open.
            Core.popupManager.TurnOffAll();
            Core.popupManager.TurnOn(PopupManager.PopupType.CrossPromotion);
            Core.popupManager.crossPromotionPopup.GetComponent<Popup_CrossPromotion>().Force_Start();
        } else
        {
            Core.popupManager.TurnOn(PopupManager.PopupType.ConnectLost);
            Core.popupManager.connectlostPopup.GetComponent<Popup_Connectlost>().SetPopup();
        }

    }

}
