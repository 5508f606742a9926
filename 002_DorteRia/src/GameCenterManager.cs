/*
 * Signs the local player in to the platform's social service. On the path started from a records
 * button, it then reports a value from saved user data to one leaderboard and opens that
 * leaderboard's UI. Authenticate only signs in and logs. AuthenticateAndReportPoint chains
 * sign-in, ReportPoint and ShowLeaderBoard through callbacks, and each step runs only if the one
 * before it succeeded. Logging is gated by StaticSet.IS_LOG_GAMESTART.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;			// For ILeaderboard
using UnityEngine.SocialPlatforms.GameCenter;	// For GameCenterPlatform
using DorteRia.LocalData;

//http://answers.unity3d.com/questions/855118/game-center-ios-showing-leaderboards.html
public class GameCenterManager : MonoBehaviour
{
    /// <summary>
    /// Leaderboard id used both for reporting and for showing; because it is public, an inspector
    /// value can replace this default.
    /// </summary>
    public string IOS_LeaderBoardId_1 = "high_level";

    public void Authenticate()
    {
        Social.localUser.Authenticate(OnAuthenticateCompleteAtIOS);
    }

    public void AuthenticateAndReportPoint()
    {
        Social.localUser.Authenticate(OnAuthenticateCompleteInRecordsButtonAtIOS);
    }

    void OnAuthenticateCompleteAtIOS(bool success)
    {
        if (success)
        {
            if (StaticSet.IS_LOG_GAMESTART)
            {
                Debug.Log("Authenticated, checking achievements");
            }
        }
        else
        {
            if (StaticSet.IS_LOG_GAMESTART) { Debug.Log("Failed to authenticate"); }
        }
    }

    //the record버튼을 눌러서 들어온 경우		
    public void OnAuthenticateCompleteInRecordsButtonAtIOS(bool success)
    {
        if (success)
        {
            if (StaticSet.IS_LOG_GAMESTART)
            {
                Debug.Log("Authenticated, checking achievements");
            }

            //report point및 leader board를 보여준다. 
            ReportPoint();
        }
        else
        {
            if (StaticSet.IS_LOG_GAMESTART)
            {
                Debug.Log("Failed to authenticate");
            }
        }
    }

    public void ShowLeaderBoard()
    {
        GameCenterPlatform.ShowLeaderboardUI(IOS_LeaderBoardId_1, TimeScope.AllTime); // this will show up leaderboard
    }

    /// <summary>
    /// Loads USER_INFO before checking sign-in; when the user is not authenticated it returns
    /// without reporting or calling back, so no leaderboard appears.
    /// </summary>
    public void ReportPoint()
    {
        USER_INFO t_info = LocalDataManager.Load_USER_INFO();

        if (Social.localUser.authenticated)
        {
            // The gid field is sent as the score, and the leaderboard opens only from the
            // completion callback.
            Social.ReportScore(t_info.gid, IOS_LeaderBoardId_1, OnReportPointCompleteAtIOS);//gid
        }
    }

    //ReportScore callback
    void OnReportPointCompleteAtIOS(bool success)
    {
        if (StaticSet.IS_LOG_GAMESTART) { Debug.Log("OnReportPointCompleteAtIOS : " + success); }

        if (success)
        {
            if (StaticSet.IS_LOG_GAMESTART)
            {
                Debug.Log("ReportPoint Successfully");
            }
            ShowLeaderBoard();
        }
        else
        {
            if (StaticSet.IS_LOG_GAMESTART)
            {
                Debug.Log("ReportPoint Failed");
            }

        }
    }
}
