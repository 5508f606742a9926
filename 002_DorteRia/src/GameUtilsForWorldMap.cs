/*
 * Reads world-map settings from local spec data and Easy Save 2 keys, and derives stage, gate and
 * pet-trial states from the saved user, zone and pet records. Most members are static and reload
 * their records on every call, so they keep no state between calls. The exceptions are the shared
 * camera fields: Force_Start must run once on a scene object before GetTk2DMousePos or
 * GetTk2DTouchPos is used. Those two turn screen input into 2D camera coordinates. Stage numbers
 * come from the user's gid, ten per stage, and feed the gate check and key helpers.
 */
using UnityEngine;
using System.Collections.Generic;
using Buggle2.GameStart;
using DorteRia.LocalData;


public class GameUtilsForWorldMap : MonoBehaviour
{
    /// <summary>
    /// Shared tk2d camera, found by scene name on the first SetCalc_ForCameraPos call and reused
    /// afterwards; the input-conversion methods read it without a null check.
    /// </summary>
    static  tk2dCamera sTk2dCamera;
    /// <summary>
    /// Screen-to-native scale divisors per axis. They stay 1.0 until SetCalc_ForCameraPos runs, so
    /// input converted before Force_Start is unscaled.
    /// </summary>
    static private float m_fDivX = 1.0f;
    static private float m_fDivY = 1.0f;

    /// <summary>
    /// Instance entry point that fills the static camera fields; it has to run before any static
    /// input conversion.
    /// </summary>
    public void Force_Start( )
    {
        SetCalc_ForCameraPos();
    }

    /// <summary>
    /// Returns an empty string when no NOTICE_TEXT entry exists.
    /// </summary>
    public static string GetNoticeText()
    {
        string noticeText = string.Empty;

        SPEC_OPTION sopt = LocalDataManager.Load_SPEC_OPTION();
        // The whole dictionary is scanned without breaking, so if several entries share the key,
        // the last one in enumeration order wins.
        foreach (KeyValuePair<int, SPEC_OPTION_ITEM> pair in sopt.SPEC_OPTION_Dic)
        {
            if (pair.Value.key == "NOTICE_TEXT")
            {
                noticeText = pair.Value.value;
            }
        }

        return noticeText;
    }
    
    /// <summary>
    /// Falls back to 100 when BONUS_TERM is absent; a non-numeric value makes int.Parse throw a
    /// FormatException.
    /// </summary>
    public static int GetBONUS_TERM()
    {
        int result = 100;
        
        SPEC_OPTION sopt = LocalDataManager.Load_SPEC_OPTION();
        foreach (KeyValuePair<int, SPEC_OPTION_ITEM> pair in sopt.SPEC_OPTION_Dic)
        {
            if (pair.Value.key == "BONUS_TERM")
            {
                result = int.Parse(pair.Value.value);
                if (StaticSet.IS_LOG_HEART_FOCUS)
                {
                    Debug.Log("GetBONUS_TERM / bonusTerm /" + result);
                }
            }
        }
        
        return result;
    }

    /// <summary>
    /// Same lookup as GetBONUS_TERM for MAX_LEVEL, with the same default of 100 and the same parse
    /// behaviour.
    /// </summary>
    public static int GetMAX_LEVEL()
    {
        int result = 100;

        SPEC_OPTION sopt = LocalDataManager.Load_SPEC_OPTION();
        foreach (KeyValuePair<int, SPEC_OPTION_ITEM> pair in sopt.SPEC_OPTION_Dic)
        {
            if (pair.Value.key == "MAX_LEVEL")
            {
                result = int.Parse(pair.Value.value);
                if (StaticSet.IS_LOG_HEART_FOCUS)
                {
                    Debug.Log("GetMAX_LEVEL / result /" + result);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Generic Easy Save 2 read that returns defaultValue when the identifier has never been saved,
    /// so callers avoid the exception a missing key would cause.
    /// </summary>
    public static T ES2_LOAD<T>(string identifier, T defaultValue)
    {
        T result = defaultValue;


        if (ES2.Exists(identifier))
        {
            result = ES2.Load<T>(identifier);
        }

        return result;
    }

    /// <summary>
    /// Turns literal backslash-n escapes in spec text into real line breaks, with a space padding
    /// each side of every break.
    /// </summary>
    public static string LineUpDescription(string description)
    {
        // The two-character sequence "\n" is first collapsed to a single backslash so one Split
        // handles it; any lone backslash already in the text also becomes a break.
        string temp = description.Replace("\\n", "\\");
        string[] data = temp.Split(new char[]{'\\'});

        string result = string.Empty;
        for (int i = 0; i < data.Length; i++)
        {
            // Every piece except the last gets " \n " appended. For example, "A\nB" splits to
            // ["A","B"] and becomes "A \n B"; an empty input gives an empty string.
            string tempResult = data[i] + " \n ";
            if (i == data.Length - 1)
            {
                tempResult = data[i];
            }

            result += tempResult;
        }

        return result;
    }

    //자동 진행 스테이지 계산
    public static int ChangeStageCosiderAutoUpgrade(int stage)
    {
        // Stages up to AUTO_UPGRADE_MAX_STAGE pass through unchanged; stages past it wrap into a
        // cycle of AUTO_UPGRADE_ROUND_CYCLE.
        int result = stage;
        if (stage > StaticSet.AUTO_UPGRADE_MAX_STAGE)
        {
            // If the max were 50 and the cycle 10, stage 61 gives (11 % 10) + 1 = 2, while stage
            // 60 gives (10 % 10) + 1 = 1.
            result = (stage - StaticSet.AUTO_UPGRADE_MAX_STAGE) % StaticSet.AUTO_UPGRADE_ROUND_CYCLE + 1;

            // A wrapped result of 1 is replaced by 45, so 1 is never returned for a stage past the
            // max.
            if (result == 1)
            {
                result = 45;
            }
        }
        return result;
    }

    public static int ChangeStageCosiderAutoUpgrade_WorldMap(int stage)
    {
        int result = stage;
        if (stage > StaticSet.AUTO_UPGRADE_MAX_STAGE_WORLDMAP)
        {
            // Works like the plain version but uses the world-map constants and offsets by max+1
            // and +4. With a max of 40 and a cycle of 6, stage 41 gives (0 % 6) + 4 = 4 and stage
            // 47 gives (6 % 6) + 4 = 4 again, so the results run from 4 to cycle+3.
            result = (stage - (StaticSet.AUTO_UPGRADE_MAX_STAGE_WORLDMAP+1))% StaticSet.AUTO_UPGRADE_ROUND_CYCLE_WORLDMAP + 4;
        }
        return result;
    }

    /// <summary>
    /// Writes MAX_LEVEL and the derived MAX_STAGE into StaticSet. If the key is missing, both
    /// globals keep whatever values they already had.
    /// </summary>
    public static void SetMaxLevelAndStage()
    {
        SPEC_OPTION sopt = LocalDataManager.Load_SPEC_OPTION();

        foreach (KeyValuePair<int, SPEC_OPTION_ITEM> pair in sopt.SPEC_OPTION_Dic)
        {
            if (pair.Value.key.Equals("MAX_LEVEL"))
            {
                int maxLevel = int.Parse(pair.Value.value);
                if (StaticSet.IS_LOG_WORLDMAP)
                {
                    Debug.Log("maxLevel / " + maxLevel);
                }

                StaticSet.MAX_LEVEL = maxLevel;
                // Ten levels per stage, rounded up: a max level of 95 or 100 gives stage 10, and
                // 101 gives 11.
                StaticSet.MAX_STAGE = ((maxLevel - 1) / 10) + 1;

                if (StaticSet.IS_LOG_WORLDMAP)
                {
                    Debug.Log("MAX_LEVEL / " + StaticSet.MAX_LEVEL + " / MAX_STAGE / " + StaticSet.MAX_STAGE);
                }
            }
        }
    }

    public static void SubtractMessageCount()
    {
        if (StaticSet.IS_LOG_WORLDMAP)
        {
            Debug.Log("SubtractMessageCount");
        }

        USER_INFO uinfo = LocalDataManager.Load_USER_INFO();

        // The message count is stored as a string; it is parsed, decremented and floored at zero,
        // so "0" stays "0" rather than going to -1.
        int temp = int.Parse(uinfo.message) - 1;
        if (temp < 0)
         {
            temp = 0;
        }

        uinfo.message = temp.ToString();

        if (StaticSet.IS_LOG_WORLDMAP)
        {
            Debug.Log("SubtractMessageCount / uinfo.message // " + uinfo.message); 
        }
        Debug.Log("SubtractMessageCount / uinfo.message // " + uinfo.message);
        LocalDataManager.Save_USER_INFO(uinfo);
    }

    /// <summary>
    /// Returns true when target equals any listed value; an empty condition list gives false.
    /// </summary>
    public static bool CheckInclusion(int target, params int[] condition)
    {
        bool result = false;
        for (int i = 0; i < condition.Length; i++)
        {
            if (target == condition[i])
            {
                result = true;
                break;
            }
        }
        return result;
    }

    public static void SetPayingUserTrue()
    {
        // The flag is keyed per UserID, so a different account on the same device reads as not
        // paying.
        ES2.Save(true, "PAYING_USER" + GameStart.Instance().mLocalDataManager.UserID);
    }

    public static bool PayingUser()
    {
        Debug.Log("PayingUser ");
        bool result = false;
        // Without a saved flag for the current UserID, the result is false.
        if (ES2.Exists("PAYING_USER" + GameStart.Instance().mLocalDataManager.UserID))
        {
            result = ES2.Load<bool>("PAYING_USER" + GameStart.Instance().mLocalDataManager.UserID);
        }
        return result;
    }

    public static bool AfterOneWeek()
    {
        Debug.Log("AfterOneWeek ");
        bool result = false;
        // The first call stores the current time as INSTALL_TIME, so install age is measured from
        // the first time this runs, not from the real install.
        int now = GetNowTime();
        if (!ES2.Exists("INSTALL_TIME"))
        {
            ES2.Save(now, "INSTALL_TIME");
        }

        int installTime = ES2.Load<int>("INSTALL_TIME");
        int temp = now - installTime;
        // The check passes once more than 604800 - 86400 = 518400 seconds have gone by since the
        // stored time.
        if (temp > 604800 - 86400)
        {
            result = true;
        }

        return result;
    }

    // 디바이스 고유 아이디 (커스터머센터용)
    public static string GetDeviceIDString()
    {
        string deviceID = string.Empty;
        // iOS uses the UUID from the iOS manager and other platforms use Unity's
        // deviceUniqueIdentifier; both get a "Device " prefix for display.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            deviceID = "Device " + GameStart.Instance().mDorteRiaIOSManager.IOS_GetUUID();
        }
        else
        {
            deviceID = "Device " + SystemInfo.deviceUniqueIdentifier;
        }
        return deviceID;
    }

    // 계정 타입 + UID (커스터머센터용)
    public static string GetUIDString()
    {
        string uid = string.Empty;

        // Three outcomes. With no login flag saved the result is "Single_New", with a flag other
        // than "1" it is "Single", and with "1" it is "FB " plus the stored Facebook id, or "FB
        // Unknown" when that id is missing.
        if (ES2.Exists("IS_FB_LOGIN_BY_GAME_INFO"))
        {
            if (ES2.Load<string>("IS_FB_LOGIN_BY_GAME_INFO") == "1")
            {
                if (ES2.Exists("FACEBOOK_ID"))
                {
                    uid = "FB " + ES2.Load<string>("FACEBOOK_ID");
                }
                else
                {
                    uid = "FB Unknown";
                }
            }
            else
            {
                uid = "Single";
            }
        }
        else
        {
            uid = "Single_New";
        }

        return uid;
    }

    public static bool AuthenticateBuggleFriendsData()
    {
        // Always returns true.
        bool result = true;
        return result;
    }

    public static int GetNowTime()
    {
        // Whole seconds between local now and the 1970 epoch converted to local time, truncated to
        // int; AfterOneWeek compares against this value.
        System.DateTime now = System.DateTime.Now.ToLocalTime();
        System.TimeSpan diff = now - new System.DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime();
        int result = (int)diff.TotalSeconds;
        return result;
    }

    public static int GetLeftDay(int freeEndTime)
    {
        // The exact value 604800 is nudged down by one, so it gives 604799 / 86400 = 6 rather than
        // 7; everything else is plain integer division, e.g. 90000 gives 1.
        if (freeEndTime == 604800)
        {
            freeEndTime = 604800 - 1;
        }

        return (freeEndTime / 86400);
    }

    /// <summary>
    /// Resets the selected pet to index 0 when the selected pet's local record has level "0". A
    /// missing pet record or an unknown index leaves the selection unchanged.
    /// </summary>
    public static void AuthenticatePetUseIndex()
    {
        LOCAL_PET lpet = LocalDataManager.Load_LOCAL_PET();
        if (lpet == null)
        {
            return;
        }

        int petIndex = LocalDataManager.Load_LOCAL_PET_USE_INDEX();
        // The index is compared as a string because the local pet dictionary is keyed by strings.
        if(lpet.LOCAL_PET_Dic.ContainsKey(petIndex.ToString()) && lpet.LOCAL_PET_Dic[petIndex.ToString()].p_lv == "0")
        {
            LocalDataManager.Save_LOCAL_PET_USE_INDEX(0);
        }
    }

    /// <summary>
    /// True only when four things hold: the spec marks the pet free, the index is in the user's
    /// free list, a local pet record exists, and its free_end_time parses to 0. Every other path
    /// returns false.
    /// </summary>
    public static bool IsFreeOver(int _index)
    {
        bool result = false;

        SPEC_PetContainer spc = LocalDataManager.Load_SPEC_PET();
        spec_pet_m spm = spc.ContainsValue(_index);
        if (spm != null)
        {
            if (spm.is_free == "1")
            {
                USER_PET_FREE upf = LocalDataManager.Load_USER_PET_FREE();
                if (upf.USER_PET_FREE_List.Contains(_index.ToString()))
                {
                    LOCAL_PET lpet = LocalDataManager.Load_LOCAL_PET();

                    if (lpet.LOCAL_PET_Dic.ContainsKey(_index.ToString()))
                    {
                        if (int.Parse(lpet.LOCAL_PET_Dic[_index.ToString()].free_end_time) == 0)
                        {
                            result = true;
                        }
                        else
                        {
                            result = false;
                        }
                        
                    }
                }
                else
                {
                    result = false;
                }
            }
            else
            {
                result = false;
            }
        }

        return result;
    }

    /// <summary>
    /// 처음에만 발동하는 조건
    /// </summary>
    public static bool IsTutorialCondition(int _index)
    {
        // True for a free-marked spec pet whose index is not yet in the user's free list, and only
        // while the network status is NetVerified.
        bool result = false;

        SPEC_PetContainer spc = LocalDataManager.Load_SPEC_PET();
        if (spc == null)
        {
            // A missing spec container gives false here, whereas IsFree and IsFreeOver would throw
            // on it.
            return false;
        }

        spec_pet_m spm = spc.ContainsValue(_index);
        if (spm != null)
        {
            if (spm.is_free == "1")
            {
                USER_PET_FREE upf = LocalDataManager.Load_USER_PET_FREE();
                if (upf.USER_PET_FREE_List.Contains(_index.ToString()))
                {
                    result = false;
                }
                else
                {
                    result = true;
                }
            }
            else
            {
                result = false;
            }
        }

        // Whatever the pet checks decided, an unverified connection forces false.
        if (GameStart.Instance().mIRVManager.CurrentNetStatus != InternetReachabilityVerifier.Status.NetVerified)
        {
            result = false;
        }

        return result;
    }

    /// <summary>
    /// True when a free-marked pet is already in the user's free list, or, if it is not, when its
    /// local record shows a free_end_time above 0. A pet that is not marked free, or that has no
    /// local record, gives false.
    /// </summary>
    public static bool IsFree(int _index)
    {
        bool result = false;

        SPEC_PetContainer spc = LocalDataManager.Load_SPEC_PET();
        spec_pet_m spm = spc.ContainsValue(_index);
        if (spm != null)
        {
            if (spm.is_free == "1")
            {
                USER_PET_FREE upf = LocalDataManager.Load_USER_PET_FREE();
                if (upf.USER_PET_FREE_List.Contains(_index.ToString()))
                {
                    result = true;
                }
                else
                {
                    LOCAL_PET lpet = LocalDataManager.Load_LOCAL_PET();

                    if (lpet.LOCAL_PET_Dic.ContainsKey(_index.ToString()))
                    {
                        if (int.Parse(lpet.LOCAL_PET_Dic[_index.ToString()].free_end_time) > 0)
                        {
                            result = true;
                        }
                        else
                        {
                            result = false;
                        }
                        
                    }  
                }
            }
            else
            {
                result = false;
            }
        }

        return result;
    }

    public static bool CheckIsOnGate()
    {
        // Uses the stage derived from the saved gid.
        return CheckIsOnGate(GetHeadmostStage());
    }

    /// <summary>
    /// True only when the user stands on a gate gid and neither headmostStage nor headmostStage - 1
    /// has stage_unlock "1" in the zone data, with the previous stage's entry present.
    /// </summary>
    public static bool CheckIsOnGate(int headmostStage)
    {
        if (StaticSet.IS_LOG_UPDATE)
        {
            Debug.Log("CheckIsOnGate / headmostStage // " + headmostStage);
        }

        bool isOnGate = false;

        USER_INFO uinfo = LocalDataManager.Load_USER_INFO();
        if (StaticSet.IS_LOG_UPDATE && uinfo != null)
        {
            Debug.Log("CheckIsOnGate / uinfo.gid // " + uinfo.gid);
        }

        if (uinfo == null)
        {
            return false;
        }

        // A gid ending in 1, such as 1, 11 or 21, is a gate stage; every other gid returns false.
        if (uinfo.gid % 10 == 1)                    // 관문스테이지
        {
            USER_GAME_ZONE ugz = LocalDataManager.Load_USER_GAME_ZONE();
            if (ugz == null)
            {
                return false;
            }

            // An unlocked current stage means no gate. Otherwise the previous stage decides:
            // locked means on the gate, and unlocked or missing means not.
            if (ugz.USER_GAME_ZONE_Dic.ContainsKey(headmostStage.ToString()))
            {
                if (ugz.USER_GAME_ZONE_Dic[headmostStage.ToString()].stage_unlock == "1")
                {
                    isOnGate = false;

                    if (StaticSet.IS_LOG_UPDATE)
                    {
                        Debug.Log("CheckIsOnGate / flag 1 // linfo.isOnGate = false");
                    }
                }
                else if (ugz.USER_GAME_ZONE_Dic.ContainsKey((headmostStage - 1).ToString()))
                {
                    if (ugz.USER_GAME_ZONE_Dic[(headmostStage - 1).ToString()].stage_unlock == "1")
                    {
                        isOnGate = false;

                        if (StaticSet.IS_LOG_UPDATE)
                        {
                            Debug.Log("CheckIsOnGate / flag 3 // linfo.isOnGate = false");
                        }
                    }
                    else
                    {
                        isOnGate = true;

                        if (StaticSet.IS_LOG_UPDATE)
                        {
                            Debug.Log("CheckIsOnGate / flag 4 // linfo.isOnGate = true");
                        }
                    }
                }
                else
                {
                    if (StaticSet.IS_LOG_UPDATE)
                    {
                        Debug.Log("CheckIsOnGate / flag 5 // linfo.isOnGate = false");
                    }
                    isOnGate = false;
                }
            }
            else if (ugz.USER_GAME_ZONE_Dic.ContainsKey((headmostStage - 1).ToString()))
            {
                if (ugz.USER_GAME_ZONE_Dic[(headmostStage - 1).ToString()].stage_unlock == "1")
                {
                    isOnGate = false;

                    if (StaticSet.IS_LOG_UPDATE)
                    {
                        Debug.Log("CheckIsOnGate / flag 3 // linfo.isOnGate = false");
                    }
                }
                else
                {
                    isOnGate = true;

                    if (StaticSet.IS_LOG_UPDATE)
                    {
                        Debug.Log("CheckIsOnGate / flag 4 // linfo.isOnGate = true");
                    }
                }
            }
            else
            {
                if (StaticSet.IS_LOG_UPDATE)
                {
                    Debug.Log("CheckIsOnGate / flag 5 // linfo.isOnGate = false");
                }
                isOnGate = false;
            }
        }
        else                                        // 일반 스테이지
        {
            isOnGate = false;

            if (StaticSet.IS_LOG_UPDATE)
            {
                Debug.Log("CheckIsOnGate / flag 6 // linfo.isOnGate = false");
            }
        }

        return isOnGate;
    }

    private void SetCalc_ForCameraPos()
    {
        // Looked up by the object name "MainCamera2d" only once and then cached in the static
        // field.
        if ( sTk2dCamera == null )
        {
            sTk2dCamera = GameObject.Find("MainCamera2d").GetComponent<tk2dCamera>();
        }

        // Target/native ratio per axis; the larger axis is then rescaled to match the smaller one.
        m_fDivX = sTk2dCamera.TargetResolution.x / sTk2dCamera.NativeResolution.x;
        m_fDivY = sTk2dCamera.TargetResolution.y / sTk2dCamera.NativeResolution.y;

        // With a target of 1024x768 and native 960x640, divX is 1.067 and divY is 1.2, so the else
        // branch runs: round(640 * 1.067) = 683, 683 / 768 = 0.889, and divY becomes 1.2 * 0.889 ≈
        // 1.067, matching divX.
        if ( m_fDivX > m_fDivY )
        {
            float fNativeX = Mathf.Round( sTk2dCamera.NativeResolution.x * m_fDivY );
            float fTempDiv = fNativeX / sTk2dCamera.TargetResolution.x;
            m_fDivX = m_fDivX * fTempDiv;
        }
        else
        {
            float fNativeY = Mathf.Round( sTk2dCamera.NativeResolution.y * m_fDivX );
            float fTempDiv = fNativeY / sTk2dCamera.TargetResolution.y;
            m_fDivY = m_fDivY * fTempDiv;
        }
    }

#region Mouse, Touch Pos function
    static  public Vector2 GetTk2DMousePos()
    {
        // Moves the origin to the screen centre, undoes the scale, then divides by
        // orthographicPixelsPerMeter to get camera units.
        float fPosX = ( Input.mousePosition.x - Screen.width / 2.0f ) / m_fDivX;
        float fPosY = ( Input.mousePosition.y - Screen.height / 2.0f ) / m_fDivY;

        fPosX /= sTk2dCamera.CameraSettings.orthographicPixelsPerMeter;
        fPosY /= sTk2dCamera.CameraSettings.orthographicPixelsPerMeter;    

        return new Vector2( fPosX, fPosY );
    }

    static  public Vector2 GetTk2DTouchPos( Touch touch )
    {
        // Same conversion as the mouse version, applied to one touch's position.
        float fPosX = ( touch.position.x - Screen.width / 2.0f ) / m_fDivX;
        float fPosY = ( touch.position.y - Screen.height / 2.0f ) / m_fDivY;

        fPosX /= sTk2dCamera.CameraSettings.orthographicPixelsPerMeter;
        fPosY /= sTk2dCamera.CameraSettings.orthographicPixelsPerMeter;

        return new Vector2( fPosX, fPosY );
    }
#endregion

    /// <summary>
    /// 현재 유저 진행 스테이지, NOT HEADMOST STAGE
    /// </summary>
    /// <returns>The headmost stage.</returns>
    /// <param name="gid">Gid.</param>
    public static int GetHeadmostStage(int gid)
    {
        // gid 0 or below gives stage 1; otherwise ten gids per stage, e.g. gid 1–10 gives 1 and
        // gid 11 gives 2.
        int userProgressStage = 1;
        if (gid > 0)
        {
            userProgressStage = ((gid - 1) / 10) + 1;
        }

        return userProgressStage;

    }

    public static int GetHeadmostStage()
    {
        int userProgressStage = 1;
        USER_INFO uinfo = LocalDataManager.Load_USER_INFO();
        // Throws if no USER_INFO is saved, since uinfo is not null-checked.
        userProgressStage = GetHeadmostStage(uinfo.gid);
        return userProgressStage;
    }

    public static int GetHeadmostStageForKey()
    {
        int userProgressStage = 1;
        USER_INFO uinfo = LocalDataManager.Load_USER_INFO();
        userProgressStage = GetHeadmostStage(uinfo.gid);
        int result = 1;
        // One below the progress stage, so a user in stage 1 gets 0.
        result = userProgressStage - 1;
        return result;    
    }
}
