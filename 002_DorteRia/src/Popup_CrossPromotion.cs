/*
 * Turns the cross-promotion manager's banner texture into a sprite for this popup. On a play
 * click, it records a hit and opens the target app's URL, but only once that manager reports
 * success.
 */
using UnityEngine;
using Buggle2.GameStart;

public class Popup_CrossPromotion : MonoBehaviour 
{
	public void Force_Start()
	{
		if(StaticSet.IS_LOG_CM){Debug.Log("Popup_CrossPromotion / Force_Start");}

		SetBannerImage();
	}

	void SetBannerImage()
	{
		Texture2D banner = GameStart.Instance().crossPromotionManager.CM_LageIconIcon;
		
		if(banner != null)
		{
			// The rect spans the whole texture and the pivot sits at its centre, so the full
			// banner appears centred on the child renderer.
			Sprite sprite = Sprite.Create(banner, 
			                              new Rect(0, 0, banner.width, banner.height), 
			                              new Vector2(0.5f, 0.5f));
			
			transform.FindChild("Img_CrossPromotion").GetComponent<SpriteRenderer>().sprite = sprite;
		}
	}

	void OnClickPlay()
	{
		if(StaticSet.IS_LOG_CM){Debug.Log("Popup_CrossPromotion / OnClickPlay");}

		if(!GameStart.Instance().crossPromotionManager.isCrossPromotionSuceess)
		{
			if(StaticSet.IS_LOG_CM){Debug.Log("isCrossPromotionSuceess == false, return");}
			return;	
		}

		if(StaticSet.IS_LOG_CM){Debug.Log("Popup_CrossPromotion / OnClickPlay / content ");}

		GameStart.Instance().crossPromotionManager.SendLod_Hit();

		Application.OpenURL(GameStart.Instance().crossPromotionManager.TargetAppUrl);
	}
}
