/*
 * Shows a cross-promotion for another app, with its icons. Start asks the server for a campaign,
 * and OnCampaign runs a chain of callbacks: it stores the campaign id and target URL, then fetches
 * the small icon, and only after that the large one. isCrossPromotionSuceess turns true only when
 * all three requests succeed, so callers should check it before they use the icons. SendLog reuses
 * the stored campaign id to report views and hits to the same server script.
 */
using System;
using BestHTTP;
using UnityEngine;

/// <summary>
/// Another app's promotion: at start it asks the game server for a campaign and, when one is
/// served, downloads its two icons and reports success. Views and clicks of the promotion are
/// logged back to the server.
/// </summary>
public class CrossPromotionManager : MonoBehaviour
{
    /// <summary>
    /// Set to true by the last callback of the chain in OnCampaign, and never reset in this class.
    /// A failed campaign or icon request leaves it false, and it may also leave the small icon
    /// already assigned.
    /// </summary>
    public bool isCrossPromotionSuceess;
    public Texture2D CM_SmallIcon;
    public Texture2D CM_LageIconIcon;
    public string TargetAppUrl;

    /// <summary>
    /// Stays null until a campaign is received. SendLog then sends an empty id.
    /// </summary>
    string campaignId;

    class JSON_CrossPromotion
    {
        public JSON_CrossPromotion_Campaign campaign;
    }

    class JSON_CrossPromotion_Campaign
    {
        public string id;
        public string target_url;
        public string small_icon;
        public string large_icon;
    }

    void Start()
    {
        new HTTPRequest(new Uri(BuildSet.ServerURL + "m_json_cross_promotion.php"), OnCampaign).Send();
    }

    void OnCampaign(HTTPRequest req, HTTPResponse resp)
    {
        // A request that failed, timed out or got a non-success status ends the chain quietly, and
        // nothing is changed.
        if (req.State != HTTPRequestStates.Finished || !resp.IsSuccess)
            return;
        JSON_CrossPromotion reply = JsonFx.Json.JsonReader.Deserialize<JSON_CrossPromotion>(resp.DataAsText);
        if (reply == null || reply.campaign == null)
            return;
        campaignId = reply.campaign.id;
        TargetAppUrl = reply.campaign.target_url;
        // The large icon is requested from inside the small icon's callback. A failed small icon
        // therefore means the large one is never fetched.
        new HTTPRequest(new Uri(reply.campaign.small_icon), (r, icon) =>
        {
            if (r.State != HTTPRequestStates.Finished || !icon.IsSuccess)
                return;
            CM_SmallIcon = icon.DataAsTexture2D;
            new HTTPRequest(new Uri(reply.campaign.large_icon), (r2, banner) =>
            {
                if (r2.State != HTTPRequestStates.Finished || !banner.IsSuccess)
                    return;
                CM_LageIconIcon = banner.DataAsTexture2D;
                isCrossPromotionSuceess = true;
            }).Send();
        }).Send();
    }

    public void SendLod_View()
    {
        SendLog("view");
    }

    public void SendLod_Hit()
    {
        SendLog("hit");
    }

    void SendLog(string action)
    {
        // The id is URL-escaped, and null becomes "", so a log sent before any campaign still
        // forms a valid URI.
        string url = BuildSet.ServerURL + "m_json_cross_promotion.php?log=" + action + "&id=" + Uri.EscapeDataString(campaignId ?? "");
        new HTTPRequest(new Uri(url), (req, resp) => { }).Send();
    }
}
