/*
 * Switches the life store between its basic and ads layouts, fills the shown layout's three price
 * labels from SPEC_ITEM data, and points the three effect start points at that layout's life
 * images. SetBasic and SetAds each hide the other box, so one layout shows at a time.
 */
using DorteRia.LocalData;
using UnityEngine;
using UnityEngine.UI;
using DorteRia;


public class Popup_Life_Store : MonoBehaviour
{
    /// <summary>
    /// Reassigned by SetBasic or SetAds to the shown layout's images, so they follow whichever mode
    /// was set last.
    /// </summary>
    public Transform lifeEffectStartPoint_1;
    public Transform lifeEffectStartPoint_2;
    public Transform lifeEffectStartPoint_3;

    public tk2dTextMesh buy5LivesBtnPrice_TextMesh;
    public tk2dTextMesh buy10LivesBtnPrice_TextMesh;
    public tk2dTextMesh buy15LivesBtnPrice_TextMesh;

    public GameObject lifeBoxBasic;
    public GameObject lifeBoxAds;

    public tk2dTextMesh Ads_buy5LivesBtnPrice_TextMesh;
    public tk2dTextMesh Ads_buy10LivesBtnPrice_TextMesh;
    public tk2dTextMesh Ads_buy15LivesBtnPrice_TextMesh;

    public void SetBasic()
    {
        lifeBoxBasic.SetActive(true);
        lifeBoxAds.SetActive(false);

        SetLifePrice();

        // Each lookup expects Box_Life_0N holding Img_Life_0N; the basic and ads boxes share these
        // child names.
        lifeEffectStartPoint_1 = lifeBoxBasic.transform.FindChild("Box_Life_01").FindChild("Img_Life_01");
        lifeEffectStartPoint_2 = lifeBoxBasic.transform.FindChild("Box_Life_02").FindChild("Img_Life_02");
        lifeEffectStartPoint_3 = lifeBoxBasic.transform.FindChild("Box_Life_03").FindChild("Img_Life_03");
    }

    public void SetAds()
    {
        lifeBoxBasic.SetActive(false);
        lifeBoxAds.SetActive(true);

        SetAdsLifePrice();

        lifeEffectStartPoint_1 = lifeBoxAds.transform.FindChild("Box_Life_01").FindChild("Img_Life_01");
        lifeEffectStartPoint_2 = lifeBoxAds.transform.FindChild("Box_Life_02").FindChild("Img_Life_02");
        lifeEffectStartPoint_3 = lifeBoxAds.transform.FindChild("Box_Life_03").FindChild("Img_Life_03");
    }


    public void SetLifePrice()
    {
        // Keys 1, 2 and 3 feed the 5-, 10- and 15-lives labels, read from a SPEC_ITEM loaded anew
        // on each call.
        SPEC_ITEM sitem = LocalDataManager.Load_SPEC_ITEM();

        buy5LivesBtnPrice_TextMesh.text = sitem.SPEC_ITEM_Dic[1].normal_price;
        buy10LivesBtnPrice_TextMesh.text = sitem.SPEC_ITEM_Dic[2].normal_price;
        buy15LivesBtnPrice_TextMesh.text = sitem.SPEC_ITEM_Dic[3].normal_price;

        // Logs the item id behind each of the three keys when logging is on.
        if (StaticSet.IS_LOG) Debug.Log("sitem.SPEC_ITEM_Dic[1] = " + sitem.SPEC_ITEM_Dic[1].iid);
        if (StaticSet.IS_LOG) Debug.Log("sitem.SPEC_ITEM_Dic[2] = " + sitem.SPEC_ITEM_Dic[2].iid);
        if (StaticSet.IS_LOG) Debug.Log("sitem.SPEC_ITEM_Dic[3] = " + sitem.SPEC_ITEM_Dic[3].iid);
    }

    /// <summary>
    /// Same keys as SetLifePrice, written to the ads layout's labels instead, with no logging.
    /// </summary>
    public void SetAdsLifePrice()
    {
        SPEC_ITEM sitem = LocalDataManager.Load_SPEC_ITEM();

        Ads_buy5LivesBtnPrice_TextMesh.text = sitem.SPEC_ITEM_Dic[1].normal_price;
        Ads_buy10LivesBtnPrice_TextMesh.text = sitem.SPEC_ITEM_Dic[2].normal_price;
        Ads_buy15LivesBtnPrice_TextMesh.text = sitem.SPEC_ITEM_Dic[3].normal_price;
    }

    public void Buy_Heart_1()
    {
    }

    public void Buy_Heart_2()
    {
    }

    public void Buy_Heart_3()
    {
    }
}
