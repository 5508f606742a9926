/*
 * These tests drive the game's protocol classes against the HTTP server in Server and check two
 * sides: the client's LocalDataManager tables, and the server's record of the signed-in player in
 * Me. SignIn is the shared entry point: it starts the game, optionally logs in to Facebook, then
 * sends the mobile auth request. Every request in a test is followed by Settle before any
 * assertion. Friend objects post straight to the server as other players, so they must be created
 * after StartServer and, where their data must exist at sign-in, before SignIn. Calling NewProcess
 * and then SignIn again starts the game a second time with the stored local data still in place.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using DorteRia.LocalData;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace DorteRia.Tests
{
    /// <summary>The game's requests through NetworkManager, answered by the stand-in server.</summary>
    public class ServerTests : GameTest
    {
        /// <summary>Starts the game with the server up and signs in as the world map's first entry does.</summary>
        void SignIn(bool withFacebook = false)
        {
            // The server is started only when none is running, so a test that already started one
            // to set up Friend data keeps it.
            if (Server == null) StartServer();
            StartGame();
            Host.Wait(1.5f);
            Settle();
            if (withFacebook)
            {
                Buggle2.GameStart.GameStart.Instance().mFacebookManager.CallFBLogin();
                Settle();
            }
            // The auth request is told whether Facebook is logged in, so a Facebook sign-in is
            // reported as such.
            Protocol_m_json_mobile_auth.Request(false, Facebook.Unity.FB.IsLoggedIn);
            Settle();
        }

        /// <summary>
        /// This is the client's copy of the ticket count; tests compare it with Me.Ticket, which is
        /// the server's copy.
        /// </summary>
        static int Tokens => LocalDataManager.Load_USER_INFO().ticket;

        [Fact]
        public void SigningInFillsTheLocalTablesAndASecondStartAsksOnlyForWhatChanged()
        {
            SignIn();

            // After the first sign-in the spec tables, user, zone 1 and daily reward days are
            // filled in from the server, and the new player starts with 100 honey.
            Assert.Equal("40", LocalDataManager.Load_SPEC_OPTION().SPEC_OPTION_Dic.Values.Single(o => o.key == "MAX_LEVEL").value);
            Assert.Equal(40, LocalDataManager.Load_SPEC_GAME_MAP_M().SPEC_GAME_MAP_M_Dic.Count);
            Assert.Equal("honey", LocalDataManager.Load_SPEC_DAILY_REWARD().SPEC_DAILY_REWARD_ITEM_Dic[1].r_type);
            Assert.Equal("2.99", LocalDataManager.Load_SPEC_PACKAGE_PRICE().SPEC_PACKAGE_PRICE_Dic[1].price);
            Assert.Equal(3, LocalDataManager.Load_SPEC_PACKAGE_ITEM_M().SSPEC_PACKAGE_ITEM_M_Dic.Count);
            Assert.Equal("7", LocalDataManager.Load_SPEC_ITEM_PRICE_M().SPEC_ITEM_PRICE_M_Dic[71].p_grp);
            Assert.Equal("3", LocalDataManager.Load_SPEC_GAME_ZONE().SPEC_GAME_ZONE_Dic[2].open_key_cnt);
            Assert.Equal("10", LocalDataManager.Load_SPEC_ITEM().SPEC_ITEM_Dic[1].normal_price);
            Assert.Equal(5, LocalDataManager.Load_SPEC_HONEY_PRICE().SPEC_HONEY_PRICE_Dic.Count);
            Assert.Equal(3, LocalDataManager.Load_SPEC_PET().SPEC_PET_ITEM_Dic.Length);
            Assert.Equal(9, LocalDataManager.Load_SPEC_PET_LEVEL().SPEC_PET_LEVEL_ITEM_Dic.Length);
            Assert.Equal(1, LocalDataManager.Load_DATA_VERSION_INFO().spec_item);
            var user = LocalDataManager.Load_USER_INFO();
            Assert.Equal(Server.Users.Keys.Single(), user.uid);
            Assert.Equal(100, Honey);
            var zone = LocalDataManager.Load_USER_GAME_ZONE().USER_GAME_ZONE_Dic["1"];
            Assert.Equal("0", zone.stage_unlock);
            Assert.Equal("0", zone.key_cnt);
            Assert.Equal("1", LocalDataManager.Load_USER_DAILY_REWARD().days);
            Assert.True(GameDataManager.TokenShopInfo.IsOpened());

            // Raising the spec_item_m version on the server before a restart means the schema
            // request should list only spec_item_m with the locally held 1. After that the local
            // version becomes 2, while others such as spec_game_map_m stay at 1 and the uid is
            // kept.
            Server.Spec("spec_item_m")["version"] = 2;
            Server.Requests.Clear();
            NewProcess();
            SignIn();
            var schema = Server.Requests.Single(r => r.path == "m_json_schema_data.php").form;
            Assert.Equal("{\"spec_item_m\":1}", schema["version"]);
            Assert.Equal(2, LocalDataManager.Load_DATA_VERSION_INFO().spec_item);
            Assert.Equal(1, LocalDataManager.Load_DATA_VERSION_INFO().spec_game_map_m);
            Assert.Equal(user.uid, LocalDataManager.Load_USER_INFO().uid);
        }

        [Fact]
        public void FriendsRanksComeBestFirstForAFacebookPlayerOnly()
        {
            StartServer();
            var anna = new Friend(Server.Url, "10000000000002");
            var bo = new Friend(Server.Url, "10000000000003");
            // Both friends record a game-end score on gid 1 before the player signs in, so the
            // rank request has data to return.
            anna.Post("m_json_game_data.php", ("game_data", "[{\"pt\":\"ge\",\"gid\":\"1\",\"result\":\"1\",\"score\":\"900\"}]"));
            bo.Post("m_json_game_data.php", ("game_data", "[{\"pt\":\"ge\",\"gid\":\"1\",\"result\":\"1\",\"score\":\"1500\"}]"));

            SignIn();
            Protocol_m_json_game_rank.Request("1");
            Settle();
            // Without Facebook the rank request stores no rank table at all, so the load gives
            // null.
            Assert.Null(LocalDataManager.Load_GAME_RANK(1));

            Facebook.Unity.FB.LogOut();
            NewProcess();
            SignIn(withFacebook: true);
            Assert.Equal(3, LocalDataManager.Load_FB_FRIENDS().FB_FRIENDS_Dic.Count);
            Protocol_m_json_game_rank.Request("1");
            Settle();
            // With Facebook, three friends are loaded and ranks come best first: 1500 comes before
            // 900.
            var rank = LocalDataManager.Load_GAME_RANK(1).GAME_RANK_Dic.Values.ToList();
            Assert.Equal(new[] { "10000000000003", "10000000000002" }, rank.Select(r => r.uid));
            Assert.Equal("1500", rank[0].score);
        }

        [Fact]
        public void TheFriendListCallsItsCallerBackWithoutAskingForGameInfo()
        {
            SignIn(withFacebook: true);
            // The log is cleared after sign-in, so the check below sees only requests made by the
            // friend-list call; get_friendList is replaced to record that the callback ran.
            Server.Log.Clear();
            bool calledBack = false;
            var facebook = Buggle2.GameStart.GameStart.Instance().mFacebookManager;
            facebook.get_friendList = () => calledBack = true;
            facebook.CallAPI_friends_List();
            Settle();
            Assert.True(calledBack);
            Assert.DoesNotContain(Server.Log, l => l.Contains("m_json_gameinfo.php"));
        }

        [Fact]
        public void GiftsFromFriendsArriveAsMessagesAndAreTaken()
        {
            StartServer();
            var anna = new Friend(Server.Url, "10000000000002");
            SignIn(withFacebook: true);
            // The gift is addressed to the signed-in player's uid and lands in the server inbox at
            // once, before the client asks for messages.
            anna.Post("m_json_gift_send.php", ("action_type", "send"), ("send_type", "ticket"), ("s_uid", "10000000000001"));
            Assert.Single(Me.Inbox);

            // The message center popup is open and the loading flag is set, so the test can see
            // the message response clear the flag.
            Core.popupManager.TurnOn(PopupManager.PopupType.MessageCenter_Scrollable);
            StaticSet.IS_MESSAGE_LOADING = true;
            Protocol_m_json_message.Request();
            Settle();
            Assert.False(StaticSet.IS_MESSAGE_LOADING);

            int tokens = Tokens;
            // Taking the ticket gift adds 5 tokens on both the client and the server and empties
            // the inbox.
            Protocol_m_json_gift_get.Request("10000000000002", "rev", "ticket");
            Settle();
            Assert.Equal(tokens + 5, Tokens);
            Assert.Equal(tokens + 5, Me.Ticket);
            Assert.Empty(Me.Inbox);
        }

        [Fact]
        public void AFailedRequestOpensTheConnectionLostPopupAndIsSentAgainOnRetry()
        {
            SignIn();
            // The port is kept so the restarted server listens where the client already points;
            // disposing the server makes the game-end request fail and opens ConnectLost.
            int port = Server.Port;
            Server.Dispose();
            Protocol_m_json_game_data.RequestWhenGameEnd("1", "1", "1", "1200", "3");
            Settle();
            Assert.Equal(PopupManager.PopupType.ConnectLost, Core.popupManager.currentPopupType);

            var restarted = new GameServerStandIn.StandInServer(System.IO.Path.Combine(System.AppContext.BaseDirectory, "data"));
            restarted.Start(port);
            Server = restarted;
            // Flushing the protocols resends the request that failed, which the new server's log
            // then shows as a POST.
            Buggle2.GameStart.GameStart.Instance().mNetworkManager.FlushProtocols();
            Settle();
            Assert.Contains(Server.Log, l => l.StartsWith("POST /m_json_game_data.php"));
        }

        [Fact]
        public void HoneyAndTokensBuyLivesAndKeysUntilTheBalanceIsTooSmall()
        {
            SignIn();
            // Spending 10 honey on item 1 takes the balance from 100 to 90.
            Protocol_m_json_exchange_honey.Request(10, "item", "1");
            Settle();
            Assert.Equal(90, Honey);

            // A key for zone 2 takes the tokens down to 7. The gate key check then unlocks the
            // zone, with stage_unlock "1" and key_cnt "3".
            Protocol_m_json_exchange_ticket.Request("key", "2");
            Settle();
            Assert.Equal(7, Tokens);
            Protocol_m_json_game_data.RequestWhenGateKeyCheck("2");
            Settle();
            var zone = LocalDataManager.Load_USER_GAME_ZONE().USER_GAME_ZONE_Dic["2"];
            Assert.Equal("1", zone.stage_unlock);
            Assert.Equal("3", zone.key_cnt);

            // With 7 tokens the pet purchase is refused: the balance is unchanged, the
            // AskForTokens popup opens, and pet 3 is not added.
            Protocol_m_json_exchange_ticket.Request("pet", "3", "buy");
            Settle();
            Assert.Equal(7, Tokens);
            Assert.Equal(PopupManager.PopupType.AskForTokens_Scrollable, Core.popupManager.currentPopupType);
            Assert.False(LocalDataManager.Load_LOCAL_PET().LOCAL_PET_Dic.ContainsKey("3"));
        }

        [Fact]
        public void TheDailyRewardIsGivenOncePerDay()
        {
            SignIn();
            // The first daily reward adds 5 honey (100 to 105) and sets r_get to "1".
            Protocol_m_json_daily_reward.Request();
            Settle();
            Assert.Equal(105, Honey);
            Assert.Equal("1", LocalDataManager.Load_USER_DAILY_REWARD().r_get);

            // A second request on the same day gives nothing, and both the client and the server
            // stay at 105.
            Protocol_m_json_daily_reward.Request();
            Settle();
            Assert.Equal(105, Honey);
            Assert.Equal(105, Me.Honey);
        }

        [Fact]
        public void AFreePetIsGivenOnceAndAPetIsBoughtAndUpgradedWithHoney()
        {
            SignIn();
            // The free pet arrives at level 1 with a positive free_end_time and is recorded in
            // USER_PET_FREE.
            Protocol_m_json_pet_free.Request("1");
            Settle();
            var pet = LocalDataManager.Load_LOCAL_PET().LOCAL_PET_Dic["1"];
            Assert.Equal("1", pet.p_lv);
            Assert.True(int.Parse(pet.free_end_time) > 0);
            Assert.Contains("1", LocalDataManager.Load_USER_PET_FREE().USER_PET_FREE_List);

            // Asking for the same free pet again is refused, which opens ConnectLost and sets
            // isPetTutorialDisconnected.
            Protocol_m_json_pet_free.Request("1");
            Settle();
            Assert.Equal(PopupManager.PopupType.ConnectLost, Core.popupManager.currentPopupType);
            Assert.True(GameStartDatas.isPetTutorialDisconnected);

            // Both requests pass 50, but the test expects 40 for the purchase and 20 for the
            // upgrade, leaving 100 - 40 - 20 = 40 honey and pet 2 at level 2 on the server.
            Protocol_m_json_exchange_honey.Request(50, "pet", "2", "buy");
            Settle();
            Protocol_m_json_exchange_honey.Request(50, "pet", "2", "upg");
            Settle();
            Assert.Equal(100 - 40 - 20, Honey);
            Assert.Equal(2, Me.Pets[2].level);
        }

        [Fact]
        public void AWatchedAdIsRewardedAndAnUnknownRewardIsNot()
        {
            SignIn();
            var results = new List<NET_ADResultInfo>();
            // Reward "6" calls back once with 2 tickets, taking the server count from 10 to 12;
            // the unknown reward "99" gives no callback.
            Protocol_m_json_ad_reward.Request("6", "1", results.Add);
            Settle();
            Assert.Equal(2, results.Single().ticket);
            Assert.Equal(12, Me.Ticket);

            Protocol_m_json_ad_reward.Request("99", "1", results.Add);
            Settle();
            Assert.Single(results);
        }

        [Fact]
        public void APurchaseIsAnsweredUnpaid()
        {
            SignIn();
            JSON_Buy_Credit answer = null;
            // The purchase answer comes back with verified "0", and the honey stays at 100 on both
            // the client and the server.
            Protocol_m_json_buy_credit.Request("honey_50", reply => answer = reply, "2", "signature", "{\"orderId\":\"1\"}");
            Settle();
            Assert.Equal("0", answer.verified);
            Assert.Equal("100", answer.myinfo.fb_credit);
            Assert.Equal(100, Me.Honey);
        }

        [Fact]
        public void TheTokenShopSellsWhileTokensLast()
        {
            SignIn();
            var results = new List<(int token, int left, bool ok)>();
            // Both buys report 5 tokens and 0 left, but only the first succeeds, and the server
            // ends with 5 tickets.
            Protocol_m_json_token_shop.Request(2, "buy", (t, l, ok) => results.Add((t, l, ok)));
            Settle();
            Protocol_m_json_token_shop.Request(1, "buy", (t, l, ok) => results.Add((t, l, ok)));
            Settle();
            Assert.Equal((5, 0, true), results[0]);
            Assert.Equal((5, 0, false), results[1]);
            Assert.Equal(5, Me.Ticket);
        }

        [Fact]
        public void TheFreeSpinWaitsForItsCoolTimeAndAHoneySpinCostsHoney()
        {
            SignIn();
            // A new player can use the free spin at once; it lands on a slot from 1 to 8 and
            // returns a cool time over an hour.
            Assert.True(GameDataManager.RetrySpinManager.IsAbleToUseFreeSpin());
            var spins = new List<(int credit, int slot, long cool)>();
            Protocol_m_json_spin.Request("1", "0", (c, s, t) => spins.Add((c, s, t)));
            Settle();
            Assert.InRange(spins[0].slot, 1, 8);
            Assert.True(spins[0].cool > 3600);

            // A second free spin inside the cool time is refused: there is no callback and
            // ConnectLost opens.
            Protocol_m_json_spin.Request("1", "0", (c, s, t) => spins.Add((c, s, t)));
            Settle();
            Assert.Single(spins);
            Assert.Equal(PopupManager.PopupType.ConnectLost, Core.popupManager.currentPopupType);

            // A honey spin still works during the cool time, and its credit is 100 minus the retry
            // spin price.
            Protocol_m_json_spin.Request("1", "1", (c, s, t) => spins.Add((c, s, t)));
            Settle();
            Assert.Equal(100 - GameDataManager.RetrySpinManager.GetRetrySpinPrice(), spins[1].credit);
        }
    }
}
