/*
 * Drives the level-end popup. Awake caches text meshes and star renderers found by fixed child
 * paths. Each OnEnable hides the stars and lights, then, only in the GamePlay scene, it fills in
 * the level and score, picks the world-map state for the next scene, and saves hearts, tickets,
 * stars and best score locally. It also sends end-of-game and opengraph requests and starts
 * GetStar_Effect. GetStar_Effect relies on OnEnable having hidden every star object and renderer
 * first, so it only ever turns them on.
 */
using UnityEngine;
using System.Collections;

using Buggle2.Animation;

using DorteRia.LocalData;

using Buggle2.GameStart;

public class PopupCompleted : MonoBehaviour
{
    #region Variable

    //------------------------------------  SceneManager

    SceneManager sceneManager;

    //------------------------------------  ScoreManager

    GamePlay_ScoreManager scoreManager;

    //------------------------------------  TextMesh

    tk2dTextMesh popUpTitle_TextMesh;

    tk2dTextMesh scoreText_TextMesh;

    tk2dTextMesh rewardTokens_TextMesh;

    //----------------------------------- MeshRenderer

    MeshRenderer star_1_MeshRenderer;

    MeshRenderer star_2_MeshRenderer;

    MeshRenderer star_3_MeshRenderer;

    //------------------------------------ GameObject

    public GameObject GetStar_1;
    /// <summary>
    /// These star and light-circle objects are public and set outside this code. OnEnable and
    /// GetStar_Effect call SetActive on all six, so each one must be assigned.
    /// </summary>
    public GameObject GetStar_Light_1;
    public GameObject GetStar_2;
    public GameObject GetStar_Light_2;
    public GameObject GetStar_3;
    public GameObject GetStar_Light_3;

    #endregion

    #region Unity

    /// <summary>
    /// Looks up its collaborators by object name and by fixed child paths, and a lookup is skipped
    /// when its field is already set. Renaming or moving any of these children in the hierarchy
    /// makes the chained FindChild calls fail here.
    /// </summary>
    void Awake()
    {
        //------------------------------------  SceneManager

        if (sceneManager == null)
        {
            sceneManager = GameObject.Find("SceneManager").GetComponent<SceneManager>();
        }

        //------------------------------------  TextMesh

        if (popUpTitle_TextMesh == null)
        {
            popUpTitle_TextMesh = transform.FindChild("Popup_Title").GetComponent<tk2dTextMesh>();
        }

        if (scoreText_TextMesh == null)
        {
            scoreText_TextMesh = transform.FindChild("Score").FindChild("Text_Score").GetComponent<tk2dTextMesh>();
        }

        if (rewardTokens_TextMesh == null)
        {
            rewardTokens_TextMesh = transform.FindChild("Score").FindChild("Level_token").FindChild("Text_RewardTokens").GetComponent<tk2dTextMesh>();
        }

        //------------------------------------  MeshRenderer

        if (star_1_MeshRenderer == null)
        {
            star_1_MeshRenderer = transform.FindChild("Popup_Star_1").FindChild("Img_Star").GetComponent<MeshRenderer>();
        }

        if (star_2_MeshRenderer == null)
        {
            star_2_MeshRenderer = transform.FindChild("Popup_Star_2").FindChild("Img_Star").GetComponent<MeshRenderer>();
        }

        if (star_3_MeshRenderer == null)
        {
            star_3_MeshRenderer = transform.FindChild("Popup_Star_3").FindChild("Img_Star").GetComponent<MeshRenderer>();
        }

        //-------------------------------

    }

    /// <summary>
    /// Runs each time the popup is activated, so the whole result flow below repeats on every
    /// activation in the GamePlay scene, including the saves and server requests.
    /// </summary>
    void OnEnable()
    {
        if (StaticSet.IS_LOG)
            Debug.Log("On Enable");

        // Hides every star and light first, even outside GamePlay, so a reused popup never shows
        // stars from an earlier result before GetStar_Effect reveals the new ones.
        GetStar_1.SetActive(false);
        GetStar_Light_1.SetActive(false);
        GetStar_2.SetActive(false);
        GetStar_Light_2.SetActive(false);
        GetStar_3.SetActive(false);
        GetStar_Light_3.SetActive(false);

        // Outside the GamePlay scene the popup only gets the hidden stars: no text is filled in,
        // nothing is saved and no request is sent.
        if (sceneManager.currentSceneType != SceneManager.SceneType.GamePlay)
        {
            return;
        }

        if (scoreManager == null)
        {
            // The score manager is looked up only once the scene is known to be GamePlay. After
            // the first find, the cached reference is reused on later activations.
            scoreManager = GameObject.Find("GamePlay_ScoreManager").GetComponent<GamePlay_ScoreManager>();
        }

        if (StaticSet.IS_LOG)
            Debug.Log("On Enable Logic");


        //--------------------------------  popUpTitle_TextMesh

        string tempStr_1 = GamePlayDatas.currentPlayLevel.ToString();
        // For example, level 7 gives the title "Level 7".
        popUpTitle_TextMesh.text = "Level " + tempStr_1;

        //--------------------------------  scoreText_TextMesh

        int tempInt_1 = scoreManager.Current_Score;
        // Uses group separators, so a score of 1234567 shows as 1,234,567 (the separator follows
        // the current culture). A score of 0 still shows "0" because of the final 0 in the
        // pattern.
        scoreText_TextMesh.text = string.Format("{0}", tempInt_1.ToString("#,##0"));

        //--------------------------------  worldMapState

        if (GamePlayDatas.CURRENT_STATE == GamePlayDatas.STATE_SUCCESS)
        {
            // On success, the next world-map state depends on whether the played level equals the
            // gid saved in USER_INFO.
            USER_INFO tempUser = LocalDataManager.Load_USER_INFO();

            if (GamePlayDatas.currentPlayLevel == tempUser.gid)
            {
                int temp_gid = tempUser.gid;

                // Multiples of 10 choose the front-door variant. For gid 20, 20 % 10 == 0 gives
                // STATE_NEW_STAGE_CLEAR_FRONT_DOOR, while gid 23 leaves remainder 3 and gives
                // STATE_NEW_STAGE_CLEAR.
                if (temp_gid % 10 != 0)
                {
                    GameStartDatas.currentWorldMapState = WorldMapState.STATE_NEW_STAGE_CLEAR;
                }
                else
                {
                    GameStartDatas.currentWorldMapState = WorldMapState.STATE_NEW_STAGE_CLEAR_FRONT_DOOR;
                }

            }
            else
            {
                // For any other level, a false result from CheckIsOnGate selects
                // STATE_OLD_STAGE_CLEAR. A true result selects IDLE and also sets
                // needTokenEffectAfterIdle.
                bool result = GameUtilsForWorldMap.CheckIsOnGate();

                if (StaticSet.IS_LOG_POPUP)
                    Debug.Log("PopupCompleted / result // " + result);

                if (result == false)
                {


                    GameStartDatas.currentWorldMapState = WorldMapState.STATE_OLD_STAGE_CLEAR;
                }
                else
                {
                    GameStartDatas.currentWorldMapState = WorldMapState.IDLE;
                    GameStartDatas.needTokenEffectAfterIdle = true;
                }
            }

            //-------------------------------- heartPlus

            LOCAL_INFO tempLocalInfo = LocalDataManager.Load_LOCAL_INFO();
            // Only a success grants a heart: LOCAL_INFO is loaded, given one more heart and saved
            // back.
            tempLocalInfo.AddHeart(1);
            LocalDataManager.Save_LOCAL_INFO(tempLocalInfo, false);

            //--------------------------------
        }
        else if (GamePlayDatas.CURRENT_STATE == GamePlayDatas.STATE_FAILED)
        {
            // A failure only sets the state. Any other CURRENT_STATE value leaves
            // currentWorldMapState as it was.
            GameStartDatas.currentWorldMapState = WorldMapState.STATE_STAGE_FAILED;
        }

        //----------------------------------

        if (StaticSet.IS_LOG_STUCK)
            Debug.Log("1 / GameOff_Coroutine / GameStartDatas.continuingFailedCount / " + GameStartDatas.continuingFailedCount);
        if (StaticSet.IS_LOG_STUCK)
            Debug.Log("1 / GamePlayDatas.beforePlayLevel / " + GamePlayDatas.beforePlayLevel + " / GamePlayDatas.currentPlayLevel / " + GamePlayDatas.currentPlayLevel);

        // Runs for success, failure and any other state: the played level becomes beforePlayLevel
        // and the failed-streak counter restarts at 0.
        GamePlayDatas.beforePlayLevel = GamePlayDatas.currentPlayLevel;
        GameStartDatas.continuingFailedCount = 0;

        if (StaticSet.IS_LOG_STUCK)
            Debug.Log("2 / GameOff_Coroutine / GameStartDatas.continuingFailedCount / " + GameStartDatas.continuingFailedCount);
        if (StaticSet.IS_LOG_STUCK)
            Debug.Log("2 / GamePlayDatas.beforePlayLevel / " + GamePlayDatas.beforePlayLevel + " / GamePlayDatas.currentPlayLevel / " + GamePlayDatas.currentPlayLevel);


        //---------------------------------- serverProtocol

        Protocol_m_json_game_data.RequestWhenGameEnd(
            GamePlayDatas.currentPlayLevel.ToString(),

            "1",

            "1",

            scoreManager.Current_Score.ToString(),

            GameObject.Find("GamePlay_GameClearManager").GetComponent<GamePlay_GameClearManager>().tempBallCount.ToString()
            );

        // The ball count is read into the end-of-game request above and only then reset to 0, so
        // the reset must stay after that call.
        GameObject.Find("GamePlay_GameClearManager").GetComponent<GamePlay_GameClearManager>().tempBallCount = 0;

        //-------------------------------

        star_1_MeshRenderer.enabled = false;
        // The renderers start disabled along with the star objects. GetStar_Effect enables each
        // renderer only after its star object has been activated.
        star_2_MeshRenderer.enabled = false;
        star_3_MeshRenderer.enabled = false;

        //--------------------------------  Stars

        int starCount = scoreManager.GetStarCount();

        //-------------------------------  Stars / tokens

        SPEC_GAME_MAP_M game_Map_M = LocalDataManager.Load_SPEC_GAME_MAP_M();

        // Stays empty when the map spec has no entry for this level, or when starCount is not 1, 2
        // or 3 (for example 0). In that case the reward text is blank and no tickets are added.
        string _star = string.Empty;

        if (game_Map_M.SPEC_GAME_MAP_M_Dic.ContainsKey(GamePlayDatas.currentPlayLevel) == true)
        {
            switch (starCount)
            {
                case 1:
                    _star = game_Map_M.SPEC_GAME_MAP_M_Dic[GamePlayDatas.currentPlayLevel].star_reward_1;
                    break;
                case 2:
                    _star = game_Map_M.SPEC_GAME_MAP_M_Dic[GamePlayDatas.currentPlayLevel].star_reward_2;
                    break;
                case 3:
                    _star = game_Map_M.SPEC_GAME_MAP_M_Dic[GamePlayDatas.currentPlayLevel].star_reward_3;
                    break;
            }
        }

        //-------------------------------- 

        rewardTokens_TextMesh.text = _star;

        //-------------------------------- localSave_Ticket

        USER_INFO tempLocalUserInfo = LocalDataManager.Load_USER_INFO();
        // The chosen reward string is parsed as an integer and added to ticket. For example, 2
        // stars with a star_reward_2 of "15" add 15 tickets.
        tempLocalUserInfo.ticket += string.IsNullOrEmpty(_star) ? 0 : int.Parse(_star);
        LocalDataManager.Save_USER_INFO(tempLocalUserInfo);

        //-------------------------------- localSave_StarAndScore

        ReportGameResultToLocalData(starCount, scoreManager.Current_Score);

        //-------------------------------- opengraph

        Protocol_opengraph.Request("1"
          , GamePlayDatas.currentPlayLevel.ToString()
          , starCount.ToString()
          );

        //-------------------------------- 

        StartCoroutine(GetStar_Effect(starCount));

    }

    #endregion

    #region Local Save

    /// <summary>
    /// Merges this result into the saved per-level record, keyed by the level number as a string.
    /// It keeps the higher star count and the higher score, then saves the whole USER_GAME object.
    /// </summary>
    void ReportGameResultToLocalData(int starCount, int _score)
    {
        if (StaticSet.IS_LOG)
        {
            Debug.Log("ReportGameResultToLocalData / starCount // " + starCount + " / _score // " + _score);

        }

        // A missing save, or a missing dictionary, is replaced with a new empty one so the merge
        // below can always index into USER_GAME_Dic.
        USER_GAME tempUser = LocalDataManager.Load_USER_GAME();

        if (tempUser == null)
        {
            tempUser = new USER_GAME();
        }

        if (tempUser.USER_GAME_Dic == null)
        {
            tempUser.USER_GAME_Dic = new System.Collections.Generic.Dictionary<string, USER_GAME_ITEM>();
        }

        if (tempUser != null)
        {
            USER_GAME_ITEM temp_User_Game_Item = null;

            //-------------------------------- 

            if (tempUser.USER_GAME_Dic.ContainsKey(GamePlayDatas.currentPlayLevel.ToString()) == true)
            {
                temp_User_Game_Item = tempUser.USER_GAME_Dic[GamePlayDatas.currentPlayLevel.ToString()];
            }
            else
            {
                temp_User_Game_Item = new USER_GAME_ITEM();
            }

            //-------------------------------- 

            if (temp_User_Game_Item.star_point == null)
            {

                // The stored star count only ever rises. A stored "2" with a new count of 1 keeps
                // "2", while a new count of 3 replaces it.
                temp_User_Game_Item.star_point = starCount.ToString();

            }
            else if (int.Parse(temp_User_Game_Item.star_point) < starCount)
            {
                temp_User_Game_Item.star_point = starCount.ToString();

            }

            //-------------------------------- 

            int temp_oldTempScore = 0;

            // Score follows the same rule. A stored "1200" with a new score of 900 keeps 1200.
            // With no stored value, the comparison starts from 0.
            if (temp_User_Game_Item.best_score != null)
            {
                temp_oldTempScore = int.Parse(temp_User_Game_Item.best_score);
            }

            if (temp_oldTempScore < _score)
            {
                temp_oldTempScore = _score;
            }

            temp_User_Game_Item.best_score = temp_oldTempScore.ToString();

            //-------------------------------- 

            temp_User_Game_Item.gid = GamePlayDatas.currentPlayLevel.ToString();

            //-------------------------------- 

            if (tempUser.USER_GAME_Dic.ContainsKey(GamePlayDatas.currentPlayLevel.ToString()) == true)
            {
                // Removing first is needed because Dictionary.Add throws on an existing key.
                // Together with the Add below, this replaces the stored entry.
                tempUser.USER_GAME_Dic.Remove(GamePlayDatas.currentPlayLevel.ToString());
            }

            //-------------------------------- 

            tempUser.USER_GAME_Dic.Add(GamePlayDatas.currentPlayLevel.ToString(), temp_User_Game_Item);

            //-------------------------------- 

            if (StaticSet.IS_LOG)
            {
                Debug.Log("best_score //  " + tempUser.USER_GAME_Dic[GamePlayDatas.currentPlayLevel.ToString()].best_score
              + " / star_point // " + tempUser.USER_GAME_Dic[GamePlayDatas.currentPlayLevel.ToString()].star_point
              + " / gid // " + tempUser.USER_GAME_Dic[GamePlayDatas.currentPlayLevel.ToString()].gid
              );
            }
        }

        LocalDataManager.Save_USER_GAME(tempUser);

    }

    #endregion

    #region Get Star & Light Effect

    /// <summary>
    /// Waits 1 second, then reveals the stars in order: each star object is activated, and its
    /// renderer is enabled after a pause. The light circles all come on at the end. Pauses are 0.5
    /// s for one or two stars and 0.3 s for three, so one star finishes at 1.5 s, two at 2.0 s and
    /// three at 1.9 s. Any other count shows nothing.
    /// </summary>
    public IEnumerator GetStar_Effect(int starCount)
    {
        yield return new WaitForSeconds(1f);

        if (starCount == 1)
        {
            //-------------------------------  Star

            GetStar_1.SetActive(true);

            yield return new WaitForSeconds(0.5f);
            star_1_MeshRenderer.enabled = true;

            //-------------------------------  Light Circle

            GetStar_Light_1.SetActive(true);
        }
        else if (starCount == 2)
        {
            //-------------------------------  Star

            GetStar_1.SetActive(true);

            yield return new WaitForSeconds(0.5f);
            star_1_MeshRenderer.enabled = true;

            //-------------------------------

            GetStar_2.SetActive(true);
            yield return new WaitForSeconds(0.5f);
            star_2_MeshRenderer.enabled = true;

            //-------------------------------  Light Circle

            GetStar_Light_1.SetActive(true);
            GetStar_Light_2.SetActive(true);
        }
        else if (starCount == 3)
        {
            //-------------------------------  Star

            GetStar_1.SetActive(true);

            // Using 0.3 s steps for three stars makes the full reveal take 1.9 s instead of the
            // 2.5 s that 0.5 s steps would take.
            yield return new WaitForSeconds(0.3f);
            star_1_MeshRenderer.enabled = true;

            //-------------------------------

            GetStar_2.SetActive(true);

            yield return new WaitForSeconds(0.3f);
            star_2_MeshRenderer.enabled = true;

            //-------------------------------

            GetStar_3.SetActive(true);

            yield return new WaitForSeconds(0.3f);
            star_3_MeshRenderer.enabled = true;

            //-------------------------------  Light Circle

            GetStar_Light_1.SetActive(true);
            GetStar_Light_2.SetActive(true);
            GetStar_Light_3.SetActive(true);
        }
    }
    #endregion

}
