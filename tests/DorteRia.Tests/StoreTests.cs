/*
 * Tests the world map's shops, ads and Facebook requests against the in-process game server, store
 * and ad agent. Most tests enter the map through GameTest, call UI handlers by object path with
 * Host.Send, let the replies settle, and compare the game's local data with the server's record of
 * the player (Me). Ad rules are driven directly on ADConditionManager after SignedInAtLevel has
 * changed the player's level, registration date or the server's ad settings and started the game
 * again. Store.Answer and FB.DataFile are static, so Dispose puts back the values taken when the
 * test object was built.
 */
using System.IO;
using System.Linq;
using Buggle2.GameStart;
using DorteRia.LocalData;
using Facebook.Unity;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace DorteRia.Tests
{
    /// <summary>Purchases, ads and Facebook requests from the world map, through the host's scene.</summary>
    public class StoreTests : GameTest
    {
        /// <summary>The stand-in store's own answer, put back after a test that answers paid.</summary>
        readonly System.Action<string, System.Action<PurchaseEventArgs>, System.Action<PurchaseFailureReason>> declined = Store.Answer;

        /// <summary>
        /// Kept so that Dispose can point the SDK back at the usual file after SixtyFriends has
        /// moved it.
        /// </summary>
        readonly string friendsFile = FB.DataFile;

        /// <summary>The Facebook account's data file with 57 more friends (60 in all), in the test's folder.</summary>
        void SixtyFriends()
        {
            var data = JObject.Parse(File.ReadAllText(FB.DataFile));
            // One picture entry, a file URI to blank.png in a pictures folder next to the account
            // file, is given to every friend.
            var picture = new JObject { ["data"] = new JObject { ["url"] = new System.Uri(Path.Combine(Path.GetDirectoryName(FB.DataFile), "pictures", "blank.png")).AbsoluteUri } };
            for (int i = 0; i < 57; i++)
                ((JArray)data["friends"]).Add(new JObject { ["id"] = (20000000000000L + i).ToString(), ["name"] = "F " + i, ["first_name"] = "F" + i });
            foreach (var friend in data["friends"])
                friend["picture"] = picture;
            // The new file goes into the test's own folder, which GameTest deletes at Dispose.
            FB.DataFile = Path.Combine(DataFolder, "friends.json");
            File.WriteAllText(FB.DataFile, data.ToString());
        }

        /// <summary>
        /// The statics are put back before base.Dispose resets the engine, stops the server and
        /// deletes the folder.
        /// </summary>
        public override void Dispose()
        {
            Store.Answer = declined;
            FB.DataFile = friendsFile;
            base.Dispose();
        }

        [Fact]
        public void TheStarterPackAndTheTimedEventPackageEndUnpaid()
        {
            // The starter pack is offered from level 21 on.
            EnterWorldMap();
            Me.Gid = 21;
            QuitProcess();
            // The level was changed on the server's record, so the game is started again to
            // receive it.
            EnterWorldMap();
            Host.Send("WorldMap/Btn_StarterPack", "OnClick");
            Assert.Equal(PopupManager.PopupType.StarterPack, Core.popupManager.currentPopupType);
            // With the store's usual answer the purchase does not complete: the popup closes and
            // the loading screen goes.
            Host.Send("Popups/Popup_StarterPack(Clone)001", "Buy_PakageItem_1");
            Settle();
            Assert.Equal(PopupManager.PopupType.None, Core.popupManager.currentPopupType);
            Assert.False(Core.sceneManager.IsLoadingSceneActive());

            // The event's button counts down its three days; its package is not paid either.
            Assert.Contains("Text_Time \"02 days\"", Host.Show("WorldMap/Btn_DefaultEvent"));
            Host.Send("WorldMap/Btn_DefaultEvent", "OnClick");
            Assert.Equal(PopupManager.PopupType.DefaultEvent, Core.popupManager.currentPopupType);
            Host.Send("Popups/Popup_Event_Sale(Clone)001", "Buy_EventProduct");
            Settle();
            Assert.False(Core.sceneManager.IsLoadingSceneActive());
            Assert.True(GameEventManager.Instance.IsEventAvailableAndNotPayed());
            // Honey reads the game's copy and Me.Honey the server's: neither was credited.
            Assert.Equal((100, 100), (Honey, Me.Honey));
            // Debug.Messages is locked while read, as GameTest locks it to clear it; no message
            // starting with Exception means the unpaid paths threw nothing.
            lock (UnityEngine.Debug.Messages) Assert.DoesNotContain(UnityEngine.Debug.Messages, m => m.StartsWith("Exception"));
        }

        [Fact]
        public void AtZeroHeartsTheLifeStoreOffersAnAdWhoseRewardIsALifeAndWithHeartsItDoesNot()
        {
            EnterWorldMap();
            Host.Send("WorldMap/TopBar_Root/Btn_Heart_Add", "OnClick");
            // With hearts left, the life store has no ad box.
            Assert.DoesNotContain("lifeBoxAds", Host.Show("Popups/Popup_Life_Store(Clone)001"));
            Host.Escape();

            var local = LocalDataManager.Load_LOCAL_INFO();
            local.heart = 0;
            // Only the local data is changed: the ad offer follows the local heart count.
            LocalDataManager.Save_LOCAL_INFO(local, false);
            Host.Send("WorldMap/TopBar_Root/Btn_Heart_Add", "OnClick");
            Assert.Contains("lifeBoxAds", Host.Show("Popups/Popup_Life_Store(Clone)001"));
            Host.Send("Popups/Popup_Life_Store(Clone)001/Btn_ShowAds", "OnClick");
            Assert.Equal(PopupManager.PopupType.LifeAds, Core.popupManager.currentPopupType);
            // Closing the result popup claims the reward: the server is asked and the hearts go
            // from 0 to 1.
            Host.Send("Popups/Popup_AD_Life_Result(Clone)001", "OnClick");
            Settle();
            Assert.Equal(1, LocalDataManager.Load_LOCAL_INFO().heart);
            Assert.Contains(Server.Log, l => l.Contains("m_json_ad_reward"));
        }

        [Fact]
        public void AfterDaysAwayTheWelcomeBackGiftDoublesWithAnAd()
        {
            EnterWorldMap();
            // Last seen ten days ago on the server; the next start shows the welcome-back popup
            // among its start-up popups.
            Me.LastSeen = System.DateTime.Now.AddDays(-10);
            QuitProcess();
            PlayFromTitle();
            while (Core.popupManager.currentPopupType != PopupManager.PopupType.AD_WelcomeBack)
                Host.Escape();
            var local = LocalDataManager.Load_LOCAL_INFO();
            // The rainbows (item_1) and the unlimited-heart time before the gift, to measure what
            // it adds.
            var (rainbows, unlimited) = (local.item_1, local.heart_unlimited_time);
            // Taken already (the server answers 0): the loading screen goes, nothing is given.
            Me.Welcome = false;
            Host.Send("Popups/Popup_AD_WelcomeBack(Clone)001", "OnGetRewardWithoutAD");
            Settle();
            Assert.False(Core.sceneManager.IsLoadingSceneActive());
            Assert.Equal(rainbows, LocalDataManager.Load_LOCAL_INFO().item_1);

            Me.Welcome = true;
            Host.Send("Popups/Popup_AD_WelcomeBack(Clone)001", "OnClickShowAD");
            Settle();
            local = LocalDataManager.Load_LOCAL_INFO();
            // Watching the ad adds two rainbows and 24 * 3600 = 86400 s of unlimited hearts, and
            // the server marks the gift as taken.
            Assert.Equal((rainbows + 2, 24 * 3600), (local.item_1, (int)(local.heart_unlimited_time - unlimited)));
            Assert.False(Server.Users[Me.Uid].Welcome);
        }

        [Fact]
        public void AHoneyPackEndsUnpaidAndAPaidAnswerIsRefusedByTheServerAsUnverified()
        {
            EnterWorldMap();
            Host.Send("WorldMap/TopBar_Root/Btn_Honey_Add", "OnClick");
            Assert.Equal(PopupManager.PopupType.HoneyStore, Core.popupManager.currentPopupType);
            // The handler name is used as spelled.
            Host.Send("Popups/Popup_Honey_Store(Clone)001", "Buy_Honehy_2");
            Settle();
            Assert.False(Core.sceneManager.IsLoadingSceneActive());
            Assert.Equal((100, 100), (Honey, Me.Honey));
            // The unpaid purchase never reaches the server's credit endpoint.
            Assert.DoesNotContain(Server.Log, l => l.Contains("m_json_buy_credit"));

            // The store answers paid (a Google Play receipt): the server is asked and refuses it.
            Store.Answer = (id, paid, failed) => paid(new PurchaseEventArgs(new Product(new ProductDefinition(id, ProductType.Consumable),
                "{\"Store\":\"GooglePlay\",\"TransactionID\":\"t1\",\"Payload\":\"{\\\"json\\\":\\\"{\\\\\\\"orderId\\\\\\\":\\\\\\\"1\\\\\\\"}\\\",\\\"signature\\\":\\\"s\\\"}\"}", "t1")));
            Host.Send("Popups/Popup_Honey_Store(Clone)001", "Buy_Honehy_2");
            Settle();
            Assert.Contains(Server.Log, l => l.Contains("m_json_buy_credit"));
            Assert.False(Core.sceneManager.IsLoadingSceneActive());
            // The server's refusal leaves both copies of the honey at 100.
            Assert.Equal((100, 100), (Honey, Me.Honey));
        }

        [Theory]
        [InlineData("WorldMap/TopBar_Root/Btn_Heart_Add", "heart")]
        [InlineData("WorldMap/TopBar_Root/Btn_Token_Add", "ticket")]
        public void FriendsAreAskedForLivesOrTokensFiftyARequestAndAnnaFindsItInHerMessages(string button, string gift)
        {
            // The larger friend list is written before the game starts.
            SixtyFriends();
            StartServer();
            // Anna authenticates and signs in with her own Facebook id, so the server has a
            // mailbox for her.
            var anna = new Friend(Server.Url, "10000000000002");
            EnterWorldMap(facebook: true);
            Host.Send(button, "OnClick");
            // Lives are asked for through the life store's ask button; the token button opens its
            // ask popup directly.
            if (gift == "heart")
                Host.Send("Popups/Popup_Life_Store(Clone)001/Btn_Ask", "OnClick");
            string popup = gift == "heart" ? "Popups/Popup_Askforlives_Scrollable(Clone)001" : "Popups/Popup_Askfortokens_Scrollable(Clone)001";
            // Each friend row shows one FB_Picture, and splitting on it gives one piece more than
            // it occurs: 51 pieces means 50 rows.
            Assert.Equal(50, Host.Show(popup).Split("FB_Picture").Length - 1);

            // A drag over the list moves the list, not the map under the popup.
            var map = GameObject.Find("3DCamera_Root").transform.position;
            // Screen pixels, the middle at 320,568 as TapAt uses it; the drag goes from y 560 to y
            // 120 in 0.3 s.
            Host.Drag(320, 560, 320, 120, 0.3f);
            Host.Wait(1);
            Assert.Equal(map, GameObject.Find("3DCamera_Root").transform.position);
            // Dragged up to its end, the list brings the last ten; all sixty are asked in two requests.
            for (int drag = 0; drag < 10; drag++)
                Host.Drag(320, 120, 320, 560, 0.3f);
            Assert.Equal(60, Host.Show(popup).Split("FB_Picture").Length - 1);
            // Emptied so that only this send is counted.
            FB.SentRequests.Clear();
            Host.Send(popup + "/Btn_Send", "OnClick");
            Settle();
            // Each request reads "... -> id,id,..."; the ids after the arrow count 50 in the first
            // and 10 in the second.
            Assert.Equal(new[] { 50, 10 }, FB.SentRequests.Select(r => r.Split("-> ")[1].Split(',').Length));
            Assert.Equal(2, Server.Log.Count(l => l.Contains("m_json_gift_send")));
            // Single requires exactly one message in Anna's mailbox: this player's request for
            // this gift.
            var message = anna.Post("m_json_message.php")["msg"].Single();
            Assert.Equal(("req", gift, Me.FacebookId), ((string)message["action"], (string)message["type"], (string)message["send_uid"][0]));
        }

        [Fact]
        public void InvitingSendsTheFriendsPickedInFacebooksDialogToTheServerAndAGuestIsAskedToSignIn()
        {
            EnterWorldMap();
            Host.Send("WorldMap/Btn_Invite", "OnClick");
            Assert.Equal(PopupManager.PopupType.Invite_Scrollable, Core.popupManager.currentPopupType);
            Assert.True(GameObject.Find("Popups/Popup_Invite_Scrollable(Clone)001/Invite_Img").activeSelf);
            // The guest's popup hides its invite button: there is nothing to click.
            Assert.False(Host.Send("Popups/Popup_Invite_Scrollable(Clone)001/Btn_Invite", "OnClick"));
            Host.Escape();

            QuitProcess();
            // Signed in, the invite goes through Facebook's dialog, and the ids picked there reach
            // the server as the player's invited list.
            EnterWorldMap(facebook: true);
            Host.Send("WorldMap/Btn_Invite", "OnClick");
            Settle();
            Assert.Equal(new[] { "AVlzYTkXshgBpxnW1", "AVlzYTkXshgBpxnW2" }, Me.Invited);
        }

        /// <summary>A player at the level, registered that many days ago, signed in on the map; the server's ad settings changed first.</summary>
        ADConditionManager SignedInAtLevel(int level, int days, System.Action<JObject> settings = null)
        {
            // Server is null only on the first call; later calls quit the running game first.
            if (Server != null)
                QuitProcess();
            EnterWorldMap();
            (Me.Gid, Me.Registered) = (level, System.DateTime.Now.AddDays(-days));
            // The settings are changed on the server before the restart, so the new start is given
            // them.
            settings?.Invoke(Server.Game);
            QuitProcess();
            EnterWorldMap();
            // The manager of the new start.
            return ADConditionManager.Instance;
        }

        [Fact]
        public void LevelFailAdsNeedThreeFailsOfTheHeadLevelInARowAndLastWhileTheServersCountDoes()
        {
            var ads = SignedInAtLevel(10, 0);
            ads.UpdateGameResult(false, 10);
            ads.UpdateGameResult(false, 9);
            // A fail at level 9, below the head level, is neither counted nor breaks the run:
            // fails at 10, 9, 10 make two, and the next fail at 10 makes three.
            ads.UpdateGameResult(false, 10);
            Assert.False(ads.CheckCondition(EnumADType.AD_LevelFaild));
            ads.UpdateGameResult(false, 10);
            Assert.True(ads.CheckCondition(EnumADType.AD_LevelFaild));
            for (int shown = 0; shown < 3; shown++)
                ads.lastPassedEvent.RequestReward(false, 0);
            // Three reward requests use up the offers allowed here, and the ad is no longer
            // offered.
            Assert.False(ads.CheckCondition(EnumADType.AD_LevelFaild));

            // A clear starts the count again; a week-old player's surprise gift is offered once.
            ads = SignedInAtLevel(10, 8);
            for (int fail = 0; fail < 3; fail++)
                ads.UpdateGameResult(false, 10);
            ads.UpdateGameResult(true, 10);
            ads.UpdateGameResult(false, 11);
            // The clear at 10 started the count again, so one fail at 11 is not enough.
            Assert.False(ads.CheckCondition(EnumADType.AD_LevelFaild));
            Assert.True(ads.CheckCondition(EnumADType.AD_SurpriseGift));
            // The gift is offered once: the second check is false.
            Assert.False(ads.CheckCondition(EnumADType.AD_SurpriseGift));
        }

        [Fact]
        public void TimedAdsWaitForTheirCoolTimeAndPayingOrWatchingPlayersGetNoOfferAds()
        {
            var ads = SignedInAtLevel(10, 30, game =>
            {
                foreach (var key in new[] { "2", "3", "4", "5" })
                    (game["ad_reward"][key]["condition"], game["ad_reward"][key]["coolTime"]) = ("time", 3600);
            });
            for (int fail = 0; fail < 3; fail++)
                ads.UpdateGameResult(false, 10);
            // Three fails at the head level do not offer the ad before its hour has passed.
            Assert.False(ads.CheckCondition(EnumADType.AD_LevelFaild));

            // The flags are set on the server's record before SignedInAtLevel starts the game
            // again; paying or having watched an ad takes the gift offer away.
            Me.Paying = true;
            ads = SignedInAtLevel(10, 30);
            ads.UpdateGameResult(false, 10);
            Assert.False(ads.CheckCondition(EnumADType.AD_SurpriseGift));
            Me.Paying = false;
            Me.AdWatched = true;
            ads = SignedInAtLevel(10, 30);
            ads.UpdateGameResult(false, 10);
            Assert.False(ads.CheckCondition(EnumADType.AD_SurpriseGift));
        }

        [Fact]
        public void TheWaitDontLeaveAdNeedsThreePlaysAndFewUnlimitedHeartsAndTheBonusItemThreeClearsFromLevel30()
        {
            var ads = SignedInAtLevel(10, 0);
            ads.UpdateGameResult(false, 10);
            ads.UpdateGameResult(false, 10);
            Assert.False(ads.CheckCondition(EnumADType.AD_Fugitive));
            ads.UpdateGameResult(false, 10);
            var local = LocalDataManager.Load_LOCAL_INFO();
            local.heart_unlimited_time = 601;
            Assert.False(ads.CheckCondition(EnumADType.AD_Fugitive));
            local.heart_unlimited_time = 600;
            // The limit is 600 s inclusive: 601 blocks the ad and 600 allows it, once.
            Assert.True(ads.CheckCondition(EnumADType.AD_Fugitive));
            Assert.False(ads.CheckCondition(EnumADType.AD_Fugitive));

            for (int level = 10; level < 13; level++)
                ads.UpdateGameResult(true, level);
            // Three clears below level 30 give no bonus item.
            Assert.False(ads.CheckCondition(EnumADType.AD_ForceShowUp));
            ads = SignedInAtLevel(30, 0);
            for (int level = 30; level < 32; level++)
                ads.UpdateGameResult(true, level);
            Assert.False(ads.CheckCondition(EnumADType.AD_ForceShowUp));
            ads.UpdateGameResult(true, 32);
            // From level 30, the third clear in a row (30, 31, 32) gives it, once.
            Assert.True(ads.CheckCondition(EnumADType.AD_ForceShowUp));
            Assert.False(ads.CheckCondition(EnumADType.AD_ForceShowUp));
        }

        [Fact]
        public void AnInterstitialComesEveryServersNumberOfPlaysOnlyForAnUnpayingPlayerOfAWeek()
        {
            // The agent's count before, to check that exactly one more interstitial is shown.
            int shown = IronSource.Agent.ShownCount;
            var ads = SignedInAtLevel(10, 6);
            for (int play = 0; play < 3; play++)
                ads.UpdateGameResult(false, 10);
            // Six days after registration there is no interstitial, even after three plays.
            Assert.False(ads.CheckAndShowInterstitialAD(null));

            ads = SignedInAtLevel(10, 7);
            bool? watched = null;
            for (int play = 1; play <= 3; play++)
            {
                ads.UpdateGameResult(false, 10);
                // Seven days after registration, only the third play shows one.
                Assert.Equal(play == 3, ads.CheckAndShowInterstitialAD(w => watched = w));
            }
            // The callback arrives during the next frames; it reports the ad as watched.
            Host.Wait(0.1f);
            Assert.Equal((true, shown + 1), (watched, IronSource.Agent.ShownCount));

            Me.Paying = true;
            ads = SignedInAtLevel(10, 7);
            for (int play = 0; play < 3; play++)
                ads.UpdateGameResult(false, 10);
            // A paying player gets none, whatever the count.
            Assert.False(ads.CheckAndShowInterstitialAD(null));
        }
    }
}
