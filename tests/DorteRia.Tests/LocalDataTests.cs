/*
 * These tests check LocalDataManager's saved tables by saving through its static methods, then
 * starting a new manager with StartedManager and loading again, so that only what reached storage
 * is seen. They also check three other things: tables are kept apart per user when ChangeUserID
 * switches to a Facebook id, a first start gets default values, and Save_LOCAL_INFO with false
 * stays in the cache until Save_CacheData_LOCAL_INFO. The last test covers LOCAL_INFO's heart
 * rules on a plain object without any manager.
 */
using System.Collections.Generic;
using System.IO;
using DorteRia.LocalData;
using UnityEngine;
using Xunit;

namespace DorteRia.Tests
{
    public class LocalDataTests : GameTest
    {
        /// <summary>
        /// Calling this again inside a test acts as a restart, so later loads come from storage
        /// rather than from the first instance.
        /// </summary>
        static LocalDataManager StartedManager()
        {
            var manager = new GameObject("LocalDataManager").AddComponent<LocalDataManager>();
            manager.Managed_Start();
            return manager;
        }

        [Fact]
        public void TablesSurviveAFreshLoadAndStayApartPerUser()
        {
            var manager = StartedManager();
            var zone = new USER_GAME_ZONE();
            zone.USER_GAME_ZONE_Dic["2"] = new USER_GAME_ZONE_ITEM { zid = "2", stage_unlock = "0", open_key_cnt = "3", key_cnt = "1", send_uid = new[] { "7", null, null } };
            LocalDataManager.Save_USER_GAME_ZONE(zone);
            LocalDataManager.Save_USER_INFO(new USER_INFO { uid = "u1", gid = 12, max_heart = 5, fb_credit = "40", message = "2", start_unix_time = "0" });
            LocalDataManager.Save_LOCAL_PET_USE_INDEX(2);
            var rank = new GAME_RANK();
            rank.GAME_RANK_Dic["b"] = new GAME_RANK_ITEM { uid = "b", score = "900" };
            rank.GAME_RANK_Dic["a"] = new GAME_RANK_ITEM { uid = "a", score = "500" };
            LocalDataManager.Save_GAME_RANK(rank, 12);

            StartedManager();
            var loadedZone = LocalDataManager.Load_USER_GAME_ZONE().USER_GAME_ZONE_Dic["2"];
            Assert.Equal(new[] { "7", "0", "0" }, loadedZone.send_uid);
            Assert.Equal("1", loadedZone.key_cnt);
            Assert.Equal(12, LocalDataManager.Load_USER_INFO().gid);
            Assert.Equal("40", LocalDataManager.Load_USER_INFO().fb_credit);
            Assert.Equal(2, LocalDataManager.Load_LOCAL_PET_USE_INDEX());
            Assert.Equal(new[] { "b", "a" }, new List<string>(LocalDataManager.Load_GAME_RANK(12).GAME_RANK_Dic.Keys));
            Assert.Null(LocalDataManager.Load_GAME_RANK(13));

            // After a Facebook login, ChangeUserID moves to an id built from the Facebook user id,
            // and that user sees an empty zone table and the default gid 1 instead of u1's data.
            Facebook.Unity.FB.LogInWithReadPermissions(null, null);
            manager.ChangeUserID(Facebook.Unity.AccessToken.CurrentAccessToken.UserId.GetHashCode());
            Assert.NotEqual(LocalDataManager.LocalUserID, manager.UserID);
            Assert.Empty(LocalDataManager.Load_USER_GAME_ZONE().USER_GAME_ZONE_Dic);
            Assert.Equal(1, LocalDataManager.Load_USER_INFO().gid);
            int facebookUser = manager.UserID;

            // Going back to the local user brings gid 12 back, so switching users did not
            // overwrite the local tables.
            manager.SetLocalUserID();
            Facebook.Unity.FB.LogOut();
            Assert.Equal(12, LocalDataManager.Load_USER_INFO().gid);
            Facebook.Unity.FB.LogInWithReadPermissions(null, null);
            // While logged in, the test expects the id to return to the earlier Facebook value
            // rather than to 12345.
            manager.ChangeUserID(12345);
            Assert.Equal(facebookUser, manager.UserID);
            Facebook.Unity.FB.LogOut();
        }

        [Fact]
        public void AFreshInstallHasANewPlayersDataAndEmptyTables()
        {
            // On a first start the defaults are gid 1, 5 max hearts, "0" credit and messages, 5
            // hearts, a full heart_process_time, no unlimited time, empty spec and pet tables, and
            // spec_item version 0.
            StartedManager();
            var user = LocalDataManager.Load_USER_INFO();
            Assert.Equal(1, user.gid);
            Assert.Equal(5, user.max_heart);
            Assert.Equal("0", user.fb_credit);
            Assert.Equal("0", user.message);
            var local = LocalDataManager.Load_LOCAL_INFO();
            Assert.Equal(5, local.heart);
            Assert.Equal(StaticSet.MAX_HEART_PROCESS_TIME, local.heart_process_time);
            Assert.Equal(0, local.heart_unlimited_time);
            Assert.Empty(LocalDataManager.Load_SPEC_ITEM().SPEC_ITEM_Dic);
            Assert.Empty(LocalDataManager.Load_SPEC_PET().SPEC_PET_ITEM_Dic);
            Assert.Empty(LocalDataManager.Load_LOCAL_PET().LOCAL_PET_Dic);
            Assert.Equal(0, LocalDataManager.Load_DATA_VERSION_INFO().spec_item);
        }

        [Fact]
        public void LocalInfoSavedWithFalseReachesTheFileOnlyThroughTheCacheSave()
        {
            StartedManager();
            var info = LocalDataManager.Load_LOCAL_INFO();
            info.heart = 2;
            // With false the change lives only in the cached object: the load returns that same
            // instance, but the restart below shows the stored heart count is still 5.
            LocalDataManager.Save_LOCAL_INFO(info, false);
            Assert.Same(info, LocalDataManager.Load_LOCAL_INFO());

            StartedManager();
            Assert.Equal(5, LocalDataManager.Load_LOCAL_INFO().heart);

            info = LocalDataManager.Load_LOCAL_INFO();
            info.heart = 3;
            LocalDataManager.Save_LOCAL_INFO(info, false);
            // Writing the cache out is what lets heart 3 survive the restart.
            LocalDataManager.Save_CacheData_LOCAL_INFO();
            StartedManager();
            Assert.Equal(3, LocalDataManager.Load_LOCAL_INFO().heart);
        }

        [Fact]
        public void HeartsAreTakenOnlyWithoutUnlimitedTime()
        {
            // One heart allows one start; a second UseHeart at 0 leaves it at 0 rather than going
            // negative.
            var info = new LOCAL_INFO { heart = 1 };
            Assert.True(info.IsAbleToStart());
            info.UseHeart();
            Assert.Equal(0, info.heart);
            Assert.False(info.IsAbleToStart());
            info.UseHeart();
            Assert.Equal(0, info.heart);

            // With 2 * 3600 = 7200 seconds of unlimited time, a start is allowed with no hearts,
            // UseHeart leaves the 7 added hearts alone, and the 7200 seconds are not used up.
            info.AddFreeHeartTime(2 * 3600);
            Assert.True(info.IsAbleToStart());
            info.AddHeart(7);
            info.UseHeart();
            Assert.Equal(7, info.heart);
            Assert.Equal(7200, info.heart_unlimited_time);
        }
    }
}
