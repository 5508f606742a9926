/*
 * Fills a horizontally scrolling ranking strip for the level about to be played, using cached rank
 * data, cached Facebook friends and their pictures. Rank boxes, partitions and picture slots are
 * spawned from the shared "PoolManager" pool and tracked in rankList, partitionList and
 * rankImgSlotList. This lets the next SetRankList return them through the Clear methods before
 * rebuilding. When data is missing, the view shows a loading spinner or a need-friends image
 * instead. The invite and permission flow passes callbacks to FacebookManager: After_GetPermission
 * asks for the friend list, and After_GetFriendList fills the invite popup.
 */
using UnityEngine;
using System.Collections.Generic;
using DorteRia.LocalData;
using Buggle2.GameStart;
using Facebook.Unity;
using PathologicalGames;

public class Popup_Rankbox_Scrollable : MonoBehaviour {
    public Dictionary<string, GameObject> rankList;
    public Dictionary<string, GameObject> rankImgSlotList;
    public Transform content;
    public tk2dUIScrollableArea scrollableArea;
    public GameObject needFriendsImg;
    
    public List<GameObject> partitionList;
    public GameObject loading;

    /// <summary>
    /// All popups are closed first. Then the flow branches on network state, Facebook login and the
    /// user_friends permission.
    /// </summary>
    private void OnClickInvite()
    {
        Debug.Log("OnClickInvite");

        Core.popupManager.TurnOffAll();
        if (GameStart.Instance().mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified)
        {
            if (FB.IsLoggedIn)
            {
                if (GameObject.Find("FacebookManager").GetComponent<FacebookManager>().Permission_User_Friends == false)
                {
                    // The callback is assigned before the login call so it is in place when the
                    // permission request completes, and After_GetPermission then continues the
                    // chain.
                    GameObject.Find("FacebookManager").GetComponent<FacebookManager>().LF_CB = After_GetPermission;
                    GameObject.Find("FacebookManager").GetComponent<FacebookManager>().CallFBLogin_UserFriends();
                }
                else
                {
                    GameObject.Find("PopupManager").GetComponent<PopupManager>().invitePopup_Scrollable.GetComponent<Popup_Invite_Scrollable>().SetFriendList();
                }
            }
            else
            {

                // A user who is not logged in still gets the invite popup, showing the single-user
                // image instead of a friend list.
                GameObject.Find("PopupManager").GetComponent<PopupManager>().TurnOn(PopupManager.PopupType.Invite_Scrollable, null);
                GameObject.Find("PopupManager").GetComponent<PopupManager>().invitePopup_Scrollable.GetComponent<Popup_Invite_Scrollable>().SetSingleUserImage();


            }
        }
        else
        {
            Core.popupManager.TurnOn(PopupManager.PopupType.ConnectLost, null);
            Core.popupManager.connectlostPopup.GetComponent<Popup_Connectlost>().SetPopup();
        }
    }

    public void TurnOnLoading()
    {
        loading.SetActive(true);
    }

    public void TurnOffLoading()
    {
        loading.SetActive(false);
    }

    public void SetLoading()
    {

        // The spinner shows only while ranking data is marked as loading and the network is
        // verified. Offline, it is hidden even if loading is flagged.
        if (StaticSet.IS_RANKING_LOADING == true && GameStart.Instance().mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified)
        {
            TurnOnLoading();
        }
        else
        {
            TurnOffLoading();
        }
    }

    void OnClickFacebookLoginForWorldMap() 
    {
        if (StaticSet.IS_LOG_POPUP) {
            Debug.Log("Popup_Rankbox_Scrollable / OnClickFacebookLoginForWorldMap");
        }
        Core.sceneManager.worldMap.OnClickFacebookLoginForWorldMap();
    }

    public void SetSingleUserImage()
    {
        if (StaticSet.IS_LOG_POPUP)
        {
            Debug.Log("Popup_Rankbox_Scrollable / SetSingleUserImage");
        }
        // This is the single-user view: it hides both the friend prompt and the rank content and
        // shows the "Playwith" child.
        SetLoading();

        needFriendsImg.SetActive(false);
        this.transform.FindChild("Playwith").gameObject.SetActive(true);
        content.gameObject.SetActive(false);
    }

    public void After_GetPermission()
    {
        // This is the second link of the chain: it registers After_GetFriendList and then requests
        // the friends list.
        GameObject.Find("FacebookManager").GetComponent<FacebookManager>().get_friendList = After_GetFriendList;
        GameObject.Find("FacebookManager").GetComponent<FacebookManager>().CallAPI_friends_List();
    }

    public void After_GetFriendList()
    {
        GameObject.Find("PopupManager").GetComponent<PopupManager>().invitePopup_Scrollable.GetComponent<Popup_Invite_Scrollable>().SetFriendList();
    }

    public void SetRankList()
    {
        if (StaticSet.IS_LOG_POPUP)
        {
            Debug.Log("Popup_Rankbox_Scrollable / SetRankList");
        }
        GAME_RANK game_rank = LocalDataManager.Load_GAME_RANK(GameStartDatas.readyToPlayLevel);
        FB_FRIENDS fb_friends = LocalDataManager.Load_FB_FRIENDS();

        // If either the level's rank data or the cached friend dictionary is missing or empty, no
        // boxes are drawn. The view shows the spinner while loading, or the need-friends image
        // once loading is over.
        if ((game_rank == null) || (fb_friends.FB_FRIENDS_Dic.Count == 0))
        {
            SetLoading();
            if (StaticSet.IS_RANKING_LOADING == false)
            {
                if (StaticSet.IS_LOG_POPUP)
                {
                    Debug.Log("Popup_Rankbox_Scrollable / SetRankList 1");
                }

                this.transform.FindChild("Playwith").gameObject.SetActive(false);
                content.gameObject.SetActive(false);

                needFriendsImg.SetActive(true);
            }
            else
            {
                if (StaticSet.IS_LOG_POPUP)
                {
                    Debug.Log("Popup_Rankbox_Scrollable / SetRankList 2");
                }
                this.transform.FindChild("Playwith").gameObject.SetActive(false);
                content.gameObject.SetActive(false);

                needFriendsImg.SetActive(false);
            } 
        }
        else
        {
            if (StaticSet.IS_LOG_POPUP)
            {
                Debug.Log("Popup_Rankbox_Scrollable / SetRankList 3");
            }
            
            //try login fb
            if (GameStart.Instance().mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified 
                && FB.IsLoggedIn && GameObject.Find("FacebookManager").GetComponent<FacebookManager>().Permission_User_Friends == false)
            {
                // A logged-in, online user who lacks the friends permission is sent to request it,
                // and this call returns without drawing ranks.
                GameObject.Find("FacebookManager").GetComponent<FacebookManager>().LF_CB = After_GetPermission;
                GameObject.Find("FacebookManager").GetComponent<FacebookManager>().CallFBLogin_UserFriends();
                return;
            }

            if (StaticSet.IS_LOG_POPUP)
            {
                Debug.Log("Popup_Rankbox_Scrollable / SetRankList 4");
            }
            SetLoading();

            this.transform.FindChild("Playwith").gameObject.SetActive(false);
            content.gameObject.SetActive(true);
            needFriendsImg.SetActive(false);

            // Pooled objects from the last build are returned before spawning new ones. The Clear
            // methods also create the collections on first use, so the Add calls below never hit
            // null.
            ClearRankImgSlotList();
            ClearRankList();
            ClearPartition();

            if (game_rank == null)
            {
                return;
            }
            // i is the 1-based rank of the current entry. It is incremented in the middle of the
            // loop body, so the lines after the increment see rank + 1.
            int i = 1;
            foreach (KeyValuePair<string, GAME_RANK_ITEM> pair in game_rank.GAME_RANK_Dic)
            {
                // A partition goes after every box except the last, so N entries get N - 1
                // partitions. Each one sits halfway between boxes, for example i = 2 gives x = 1.8
                // + 0.9 = 2.7.
                if (i < game_rank.GAME_RANK_Dic.Count)
                {
                    GameObject tempPatition = PoolManager.Pools["PoolManager"].Spawn("Popup_Partition").gameObject;
                    tempPatition.transform.parent = content;
                    tempPatition.transform.localScale = new Vector3(1f, 1f, 1f);
                    tempPatition.transform.localPosition = new Vector3(1.8f * (i - 1) + 0.9f, -2.2f, -3f);
                    scrollableArea.ContentLength = 1.8f * (i - 1);
                    partitionList.Add(tempPatition);
                }

                GameObject temp = PoolManager.Pools["PoolManager"].Spawn("Box_Rankbox").gameObject;
                temp.transform.parent = content;
                temp.transform.localScale = new Vector3(1f, 1f, 1f);
                // Boxes are 1.8 units apart. The content length is overwritten on each pass, so it
                // ends at the last box's x, for example 1.8 * 4 = 7.2 for five entries.
                temp.transform.localPosition = new Vector3(1.8f * (i - 1), -2f, -3f);
                scrollableArea.ContentLength = 1.8f * (i - 1);

                GAME_RANK_ITEM item = pair.Value;

                if (fb_friends.FB_FRIENDS_Dic.ContainsKey(pair.Key))
                {
                    // An entry whose key is in the cached friends shows that friend's first name.
                    // Any other key shows the static FBName from FacebookManager.
                    temp.transform.FindChild("Text_Name").GetComponent<tk2dTextMesh>().text = fb_friends.FB_FRIENDS_Dic[pair.Key].first_name;
                }
                else
                {
                    temp.transform.FindChild("Text_Name").GetComponent<tk2dTextMesh>().text = FacebookManager.FBName;
                }
                temp.transform.FindChild("Text_Rank").GetComponent<tk2dTextMesh>().text = i.ToString();
                i++;
                string score = GameUtils.InsertComma(pair.Value.score);
                temp.transform.FindChild("Text_Score").GetComponent<tk2dTextMesh>().text = score;

                GameObject temp2 = PoolManager.Pools["PoolManager"].Spawn("PictureSlot").gameObject;

                // A pooled slot may still hold the image from an earlier spawn, so its children
                // are removed before a new image is made. Destroy is deferred to the end of the
                // frame, so indexing by j still reaches every child.
                if (temp2.transform.childCount > 0)
                {
                    for (int j = 0; j < temp2.transform.childCount; j++)
                        Destroy(temp2.transform.GetChild(j).gameObject);
                }

                Texture2D texture = LocalDataManager.Load_FB_PICTURE(pair.Key);
                LocalDataManager.CreateImg(texture, temp2, 1, 1.3f, Vector3.zero, "Default");

                temp2.transform.parent = temp.transform.FindChild("Friendbox").gameObject.transform;
                temp2.transform.localPosition = Vector3.zero;
                temp2.transform.localScale = new Vector3(1f, 1f, 1f);

                // The key is i after the increment, so the first slot is stored under "2". Keys
                // stay unique because i rises on each pass.
                rankImgSlotList.Add((i).ToString(), temp2);

                rankList.Add(pair.Key, temp);
                // After the 100th entry, i reaches 101 and the loop stops, so at most 100 rank
                // boxes are built.
                if (i > 100)
                {
                    break;
                }
            }
        }
    }

    public void ClearPartition()
    {
        // A null list is created rather than despawned. Otherwise each tracked partition goes back
        // to the pool and the list is emptied for the next build.
        if (partitionList == null)
        {
            partitionList = new List<GameObject>();
        }
        else
        {
            if (partitionList.Count > 0)
            {
                foreach (GameObject _gameObject in partitionList)
                {
                    PoolManager.Pools["PoolManager"].Despawn(_gameObject.transform);
                }
            }
            partitionList.Clear();
        }
    }

    public void ClearRankImgSlotList()
    {
        if (rankImgSlotList == null)
        {
            rankImgSlotList = new Dictionary<string, GameObject>();
        }
        else
        {
            if (rankImgSlotList.Count > 0)
            {
                foreach (KeyValuePair<string, GameObject> pair in rankImgSlotList)
                {
                    // Despawning returns each picture slot to the pool. The slots' old image
                    // children are destroyed only when a slot is next spawned in SetRankList.
                    PoolManager.Pools["PoolManager"].Despawn(pair.Value.transform);
                }
            }
            rankImgSlotList.Clear();
        }
        

    }

    public void ClearRankList()
    {
        if (rankList == null)
        {
            rankList = new Dictionary<string, GameObject>();
        }
        else
        {
            if (rankList.Count > 0)
            {
                foreach (KeyValuePair<string, GameObject> pair in rankList)
                {
                    // Rank boxes are returned to the pool and the dictionary is cleared, so the
                    // same entry keys can be added again on the next build.
                    PoolManager.Pools["PoolManager"].Despawn(pair.Value.transform);
                }
            }
            rankList.Clear();
        }
    }

}
