/*
 * Drives the game's world map end to end through the host's scene and checks the results on
 * screen, in local storage and on the test server. Each fact starts a session with PlayFromTitle
 * or EnterWorldMap and then acts through Host, either by tapping or dragging at screen points or
 * by sending named methods to scene objects found by path. After each server-backed action it
 * calls Settle. It then reads state through Core's managers, LocalDataManager, GameStartDatas, the
 * Me record and Server. Restart replays a quit and cold start on the same saved data, so facts can
 * check what persists across launches.
 */
using System.Linq;
using Buggle2.GameStart;
using DorteRia.LocalData;
using UnityEngine;
using Xunit;

namespace DorteRia.Tests
{
    /// <summary>The world map through the host's scene: from the title's Play button on.</summary>
    public class WorldMapTests : GameTest
    {

        /// <summary>The player quits, starts the game again on the same data and plays from the title.</summary>
        void Restart()
        {
            // A quit followed by a fresh start from the title keeps all stored data, so anything
            // saved before this call shapes the next launch's map and popup queue.
            QuitProcess();
            PlayFromTitle();
        }


        /// <summary>
        /// Checks the sign-in order of server calls, the start-up HUD values, the popup queue order
        /// and the back key's quit confirmation.
        /// </summary>
        [Fact]
        public void PlayOnTheTitleSignsInOnTheMapAndQueuesTheStartUpPopups()
        {
            PlayFromTitle();

            Assert.Equal(SceneManager.SceneType.WorldMap, Core.sceneManager.currentSceneType);
            // Each log line is split on spaces and its second token is kept as the request path,
            // so the IndexOf comparisons below order the first POST of each path.
            var posts = Server.Log.Where(l => l.StartsWith("POST")).Select(l => l.Split(' ')[1]).ToList();
            Assert.True(posts.IndexOf("/m_json_auth.php") < posts.IndexOf("/m_json_schema_data.php"));
            Assert.True(posts.IndexOf("/m_json_schema_data.php") < posts.IndexOf("/m_json_gameinfo.php"));
            Assert.False(Core.sceneManager.IsLoadingSceneActive());
            // A fresh account shows 100 honey, the base the daily bonus fact adds to.
            Assert.Contains("honeyCount_TextMesh \"100\"", Host.Show("WorldMap/TopBar_Root"));
            Assert.Contains("Text_Level \"1\"", Host.Show("WorldMap/WorldMapSetter/Stage_1/LevelBall_1"));

            // The queue: the daily bonus, then the notices, then nothing.
            Assert.Equal(PopupManager.PopupType.DailyBonus, Core.popupManager.currentPopupType);
            // The popup's blind takes a tap meant for the HUD under it (here the hearts' button).
            Host.Tap(320, 568);
            Assert.Equal(PopupManager.PopupType.DailyBonus, Core.popupManager.currentPopupType);
            // Each Escape closes the current popup and lets the queue advance: daily bonus, then
            // notices, then none.
            Host.Escape();
            Assert.Equal(PopupManager.PopupType.NoticeWindow, Core.popupManager.currentPopupType);
            Host.Escape();
            Assert.Equal(PopupManager.PopupType.None, Core.popupManager.currentPopupType);

            // The back key asks before going back to the title.
            Host.Escape();
            Assert.Equal(PopupManager.PopupType.Quit, Core.popupManager.currentPopupType);
            // The popup instance is found by its cloned name and its exit handler is invoked
            // directly. The one-second wait lets the scene switch to the title.
            Host.Send("Popups/Popup_quit(Clone)001", "OnClickExit");
            Host.Wait(1);
            Assert.Equal(SceneManager.SceneType.Title, Core.sceneManager.currentSceneType);
        }

        /// <summary>
        /// Opens and ends the daily bonus, checks that its reward reaches storage, the server and
        /// the top bar, and checks that a same-day restart skips it.
        /// </summary>
        [Fact]
        public void TheDailyBonusIsOpenedOnceADayAndItsRewardFliesToTheTopBar()
        {
            PlayFromTitle();
            Assert.Equal(PopupManager.PopupType.DailyBonus, Core.popupManager.currentPopupType);
            Host.Send("Popups/Popup_Daily_Bonus(Clone)001", "OnClickOpen");
            // The open reward goes to the server, so Settle comes before waiting out the
            // three-second reveal and fly animations.
            Settle();
            Host.Wait(3);
            Host.Send("Popups/Popup_Daily_Bonus(Clone)001", "OnClickEnd");
            Host.Wait(3);
            Assert.Contains("Check", Host.Show("Popups/Popup_Daily_Bonus(Clone)001/Slot_1"));
            // The bonus adds 5 to the start-up 100, so 105 must appear both in Honey and in the
            // top bar's text mesh.
            Assert.Equal(105, Honey);
            Assert.Contains("honeyCount_TextMesh \"105\"", Host.Show("WorldMap/TopBar_Root"));
            Assert.True(Me.DailyTaken);

            // The next start the same day queues no daily bonus.
            Restart();
            // The daily bonus is skipped on a same-day restart, so the first queued popup is now
            // the notice window.
            Assert.Equal(PopupManager.PopupType.NoticeWindow, Core.popupManager.currentPopupType);
        }

        /// <summary>
        /// A friend's stored score appears on the level start popup, zero hearts divert Play to the
        /// life store, and Play with hearts spends one.
        /// </summary>
        [Fact]
        public void ATappedLevelBallOpensItsStartPopupAndPlaySpendsAHeartOrOpensTheLifeStore()
        {
            StartServer();
            // The friend posts a win on gid 1 with score 4200 before sign-in, so the level 1
            // leaderboard has one entry to show.
            new Friend(Server.Url, "10000000000002").Post("m_json_game_data.php", ("game_data", "[{\"pt\":\"ge\",\"gid\":\"1\",\"result\":\"1\",\"score\":\"4200\"}]"));
            EnterWorldMap(facebook: true);
            // This screen point hits level ball 1 of the first stage.
            Host.Tap(160, 488);
            Settle();

            Assert.Equal(1, GameStartDatas.readyToPlayLevel);
            string popups = Host.Show("Popups");
            Assert.Contains("Popup_Title \"Level 1\"", popups);
            Assert.Contains("Text_ \"Drop Bubbles into the pot\"", popups);
            // The row's children are matched as indented lines of Host.Show, and the score is
            // shown with a thousands separator, 4200 as "4,200".
            Assert.Contains("Text_Name \"Anna\"\n        Text_Rank \"1\"\n        Text_Score \"4,200\"", popups);
            Assert.Contains("FB_Picture", popups);

            var local = LocalDataManager.Load_LOCAL_INFO();
            // The local hearts are set to 0 and saved, so the Play button below must divert to the
            // life store rather than start the level.
            local.SetHeart(0);
            LocalDataManager.Save_LOCAL_INFO(local, false);
            Host.Send("Popups/Popup_Levelstart(Clone)001/Btn_Play", "OnClick");
            Assert.Equal(PopupManager.PopupType.LifeStore, Core.popupManager.currentPopupType);

            // Five lives for honey: the hearts come back and the honey is spent on both sides.
            int honey = Honey;
            Host.Send("Popups/Popup_Life_Store(Clone)001/Btn_5Lives", "OnClick");
            Settle();
            // Buying five lives sets the stored hearts from 0 to 5.
            Assert.Equal(5, LocalDataManager.Load_LOCAL_INFO().heart);
            Assert.True(Honey < honey);
            // The honey read through Honey and through Me.Honey must agree after the purchase, as
            // well as having dropped.
            Assert.Equal(Honey, Me.Honey);
            Assert.Contains("heartCount_TextMesh \"5\"", Host.Show("WorldMap/TopBar_Root"));

            Host.Tap(160, 488);
            Settle();
            Host.Send("Popups/Popup_Levelstart(Clone)001/Btn_Play", "OnClick");
            // With 5 hearts, Play spends one, 5 to 4, and moves to the GamePlay scene.
            Assert.Equal(4, LocalDataManager.Load_LOCAL_INFO().heart);
            Assert.Equal(SceneManager.SceneType.GamePlay, Core.sceneManager.currentSceneType);
        }

        /// <summary>
        /// Drags the map upward through the stages and checks the visible stage's labels, then the
        /// option panel's music toggle and power button.
        /// </summary>
        [Fact]
        public void DraggingTheMapScrollsAcrossTheStagesAndTheOptionsToggleTheMusic()
        {
            EnterWorldMap();
            var setter = Core.sceneManager.worldMap.worldMapSetter;
            float bottom = GameObject.Find("3DCamera_Root").transform.localPosition.y;
            // Four fast drags from y 1000 to y 100 each move the camera up. The one-second wait
            // lets the scrolling settle.
            for (int i = 0; i < 4; i++)
                Host.Drag(320, 1000, 320, 100, 0.3f);
            Host.Wait(1);
            Assert.True(GameObject.Find("3DCamera_Root").transform.localPosition.y > bottom + 5.1f);
            // The view must reach at least stage 2, and the next stage must already be in
            // stageList, built ahead of the view.
            Assert.True(setter.currentViewStage >= 2);
            Assert.Contains(setter.currentViewStage + 1, setter.stageList.Keys);
            // A stage's first ball shows (stage - 1) * 10 + 1: for currentViewStage 3 it is (3 -
            // 1) * 10 + 1 = 21.
            Assert.Contains("Text_Level \"" + ((setter.currentViewStage - 1) * 10 + 1) + "\"", Host.Show("WorldMap/WorldMapSetter/" + setter.stageList[setter.currentViewStage].name + "/LevelBall_1"));

            bool music = StaticSet.IS_MUSIC_SOUND;
            Host.Send("WorldMap/Option_Root/Btn_Option", "OnClick");
            Host.Send("WorldMap/Option_Root/Option_On/Btn_Option_Sound", "OnClick");
            // The sound button flips the music flag whichever value it started with.
            Assert.Equal(!music, StaticSet.IS_MUSIC_SOUND);
            Host.Send("WorldMap/Option_Root/Option_On/Btn_Option_Power", "OnClick");
            Assert.Contains("contentsText \"Do you want to \\ngo to title?\"", Host.Show("Popups/Popup_quit(Clone)001"));
        }

        /// <summary>
        /// Levels up to the first gate, checks that it stays locked until a key is bought, checks
        /// the honey store fallback and the open gate, then checks that gate 2 blocks its ball
        /// after a restart.
        /// </summary>
        [Fact]
        public void TheGateAsksForAKeyAndOpensTheNextStageWhenOneIsBoughtWithHoney()
        {
            // Each cheat level-up is followed by Settle, so the server has taken one level before
            // the next is sent.
            void LevelUps(int count)
            {
                for (int i = 0; i < count; i++)
                {
                    Host.Send("WorldMap/Cheat_Root", "LevelUp");
                    Settle();
                }
            }
            EnterWorldMap();
            LevelUps(1);
            // The app in the background away from the gate saves the first zone as it is: still locked.
            Host.Focus(false);
            // After one level-up, zone "1" is saved with stage_unlock "0", locked.
            Assert.Equal("0", LocalDataManager.Load_USER_GAME_ZONE().USER_GAME_ZONE_Dic["1"].stage_unlock);
            Host.Focus(true);
            // Nine more level-ups take gid from 2 to 11, the first ball past the gate, so the
            // player stands on the gate.
            LevelUps(9);
            Host.Wait(1.5f);
            Assert.Equal(11, LocalDataManager.Load_USER_INFO().gid);
            Assert.True(GameUtilsForWorldMap.CheckIsOnGate());
            // Calling UnlockStage on the gate without a bought key leaves stage_unlock at "0".
            Core.sceneManager.worldMap.UnlockStage();
            Assert.Equal("0", GameStartDatas.stage_unlock);

            // The gate is tapped by sending OnDown and then OnClick, the same pair used for every
            // gate tap in these facts.
            Host.Send("WorldMap/WorldMapSetter/Stage_1/Gate", "OnDown");
            Host.Send("WorldMap/WorldMapSetter/Stage_1/Gate", "OnClick");
            Assert.Equal(PopupManager.PopupType.Unlock, Core.popupManager.currentPopupType);

            // Too little honey opens the honey store.
            int honey = Me.Honey;
            Me.Honey = 0;
            Host.Send("Popups/Popup_Unlock(Clone)001", "OnClickBuy");
            Settle();
            Assert.Equal(PopupManager.PopupType.HoneyStore, Core.popupManager.currentPopupType);
            Assert.Contains("get_honey_5 \"235\"", Host.Show("Popups/Popup_Honey_Store(Clone)001"));

            Me.Honey = honey;
            Host.Send("WorldMap/WorldMapSetter/Stage_1/Gate", "OnDown");
            Host.Send("WorldMap/WorldMapSetter/Stage_1/Gate", "OnClick");
            Host.Send("Popups/Popup_Unlock(Clone)001", "OnClickBuy");
            Settle();
            // With honey restored the buy succeeds: the congratulations popup opens, zone "1" is
            // stored as "1" and the player is off the gate.
            Assert.Equal(PopupManager.PopupType.Congratulations, Core.popupManager.currentPopupType);
            Assert.Equal("1", LocalDataManager.Load_USER_GAME_ZONE().USER_GAME_ZONE_Dic["1"].stage_unlock);
            Assert.True(Me.Zones[1].Unlocked);
            Assert.False(GameUtilsForWorldMap.CheckIsOnGate());

            Host.Send("Popups/Popup_Congratulations(Clone)001", "OnClickOK");
            // Two seconds let the gate animate to its open image and the level 11 start popup
            // open.
            Host.Wait(2);
            Assert.Contains("Img_Gate_Open", Host.Show("WorldMap/WorldMapSetter/Stage_1/Gate"));
            Assert.Contains("Popup_Title \"Level 11\"", Host.Show("Popups"));

            // Gate 2 holds the player at level 21 (the server keeps each gate's zone): its ball takes no tap.
            LevelUps(10);
            Restart();
            Assert.Equal(21, LocalDataManager.Load_USER_INFO().gid);
            Assert.True(GameUtilsForWorldMap.CheckIsOnGate());
            // stageList[3] holds levels 21 to 30, so levelBalls[0] is level 21, whose collider is
            // disabled while the gate holds it.
            Assert.False(Core.sceneManager.worldMap.worldMapSetter.stageList[3].levelBalls[0].GetComponent<BoxCollider>().enabled);
        }

        /// <summary>
        /// At gid 15 the pet tutorial runs. A free pet is taken, a second pet is bought and
        /// upgraded, pets are switched, and the free pet expires after three days.
        /// </summary>
        [Fact]
        public void AtLevel15TheTutorialOffersAFreePetAndPetsAreBoughtUpgradedAndSelected()
        {
            PlayFromTitle();
            // Me.Gid is set before Restart, so the next launch loads the map at level 15.
            Me.Gid = 15;
            Restart();
            // Escape closes the daily bonus and the close button closes the notice, leaving the
            // tutorial on screen.
            Host.Escape();
            Host.Send("Popups/Popup_Notice(Clone)001/Btn_Close", "OnClick");
            Assert.Contains("TutorialPet_1", Host.Show("WorldMap/TutorialManagerForWorldMap"));

            Host.Send("WorldMap/Btn_Friends", "OnClick");
            Assert.Contains("TutorialPet_2", Host.Show("WorldMap/TutorialManagerForWorldMap"));
            var pets = Core.popupManager.buggleFriendsPopup.GetComponent<PopupBuggleFriends>();
            // A tap on a button of the pet's box where the opened popup shows it.
            void Click(EnumPetType pet, string button)
            {
                Host.Wait(1);
                // The button's world position is converted and tapped as a screen tap, so the
                // popup's layout is exercised. Waits before and after let its animations finish.
                TapAt(pets.friendsItemDic[pet].Find(button).position);
                Settle();
                Host.Wait(2);
            }
            const string free = "Friend_info/Upgrade/Btn_Free", honey = "Friend_info/Upgrade/Btn_Honey", token = "Friend_info/Upgrade/Btn_Token", use = "Use";
            Click(EnumPetType.Kathy, free);
            Assert.DoesNotContain("TutorialPet", Host.Show("WorldMap/TutorialManagerForWorldMap"));
            // The free pet shows its three-day countdown and is stored at p_lv "1".
            Assert.Contains("Text_Free \"3 Days Left\"", Host.Show("Popups/Popup_Buggle_Friends(Clone)001/content"));
            Assert.Equal("1", LocalDataManager.Load_LOCAL_PET().LOCAL_PET_Dic["1"].p_lv);
            Assert.Contains("1", Me.FreePets);

            // Oscar costs 12 tokens of the 10 the player has: the popup to ask friends for tokens opens.
            Click(EnumPetType.Oscar, token);
            Assert.Equal(PopupManager.PopupType.AskForTokens_Scrollable, Core.popupManager.currentPopupType);
            Host.Send("WorldMap/Btn_Friends", "OnClick");
            // Reopening the friends popup, the honey button buys Oscar and its token button then
            // upgrades it.
            Click(EnumPetType.Oscar, honey);
            Click(EnumPetType.Oscar, token);
            Assert.Equal("2", LocalDataManager.Load_LOCAL_PET().LOCAL_PET_Dic["2"].p_lv);
            // Oscar is at level 2, with 60 honey and 5 tokens left.
            Assert.Equal((2, 60, 5), (Me.Pets[2].level, Me.Honey, Me.Ticket));
            // The newly bought pet becomes the one in use, index 2. Use on Kathy switches back to
            // 1.
            Assert.Equal(2, LocalDataManager.Load_LOCAL_PET_USE_INDEX());
            Click(EnumPetType.Kathy, use);
            Assert.Equal(1, LocalDataManager.Load_LOCAL_PET_USE_INDEX());

            // Three days later the free Kathy is back at level 0.
            ES2.Save(GameUtilsForWorldMap.GetNowTime() - 259201, "REFRESH_TIME_FOR_PET_FREE");
            Host.Focus(true);
            Assert.Equal("0", LocalDataManager.Load_LOCAL_PET().LOCAL_PET_Dic["1"].p_lv);
            Assert.True(GameUtilsForWorldMap.IsFreeOver(1));
        }
    
        /// <summary>
        /// Signs in from the message center, accepts grouped heart gifts, answers a heart request,
        /// checks the remaining rows and badge, and checks one row per gift when the server lists
        /// gifts separately.
        /// </summary>
        [Fact]
        public void TheMessageCenterSignsInThenAcceptsGiftsAndSendsLivesToWhoAskedForThem()
        {
            EnterWorldMap();
            Host.Send("WorldMap/Btn_Message", "OnClick");
            Assert.Contains("Invite_Img", Host.Show("Popups"));
            Host.Send("Popups/Popup_Messagecenter_Scrollable(Clone)001", "OnClickFacebookLoginForWorldMap");
            Settle();
            Assert.True(Facebook.Unity.FB.IsLoggedIn);
            Assert.Equal("10000000000001", Me.FacebookId);

            var anna = new Friend(Server.Url, "10000000000002");
            var bo = new Friend(Server.Url, "10000000000003");
            foreach (var friend in new[] { anna, bo })
                friend.Post("m_json_gift_send.php", ("action_type", "send"), ("send_type", "heart"), ("s_uid", Me.FacebookId));
            anna.Post("m_json_gift_send.php", ("action_type", "req"), ("send_type", "heart"), ("s_uid", Me.FacebookId));
            anna.Post("m_json_gift_send.php", ("action_type", "send"), ("send_type", "ticket"), ("s_uid", Me.FacebookId));
            var local = LocalDataManager.Load_LOCAL_INFO();
            // Hearts are set to 2 so the accepted gifts can be counted.
            local.SetHeart(2);
            LocalDataManager.Save_LOCAL_INFO(local, false);

            var rows = Core.popupManager.messageCenterPopup_Scrollable.transform.Find("ScrollableArea/content");
            void Open()
            {
                Host.Send("WorldMap/Btn_Message", "OnClick");
                Settle();
            }
            void Click(int row, string button, string method)
            {
                // The row's button is found by child index and name and its handler is called
                // directly. Settle and the two-second wait let the server call and the row rebuild
                // finish.
                rows.GetChild(row).Find(button).gameObject.SendMessage(method);
                Settle();
                Host.Wait(2);
            }
            Open();
            Assert.Contains("\"Thank your friends \\nfor the help!\"", Host.Show("Popups"));
            Click(0, "Btn_Accept", "OnClickAccept");
            // The first row holds both friends' hearts, so one Accept raises 2 to 4.
            Assert.Equal(4, LocalDataManager.Load_LOCAL_INFO().heart);
            Open();
            // After the accept, row 0 is the heart request, and Send puts a heart in the
            // requesting friend's server inbox.
            Click(0, "Btn_Send", "OnClickSend");
            Assert.Contains((Me.FacebookId, "send", "heart"), Server.Users.Values.Single(u => u.FacebookId == anna.FacebookId).Inbox);
            // Only the ticket gift remains for the player: the accepted hearts and the answered
            // request are gone.
            Assert.Equal(new[] { (anna.FacebookId, "send", "ticket") }, Me.Inbox);

            // The token row and the invite row are left, with one avatar in the first and five in the second.
            Open();
            Assert.Contains("Badge \"2\"", Host.Show("WorldMap/Btn_Message"));
            // Six picture slots in all: one on the token row and five on the invite row.
            Assert.Equal(6, Host.Show("Popups").Split("PictureSlot").Length - 1);

            // A server may list two heart gifts as two messages: each gets its row.
            JSON_Message_Msg Gift(string from) => new JSON_Message_Msg { action = "send", type = "heart", send_uid = new[] { from } };
            // SetPopup is fed two separate heart messages directly, bypassing the server, to check
            // that they are not merged.
            Core.popupManager.messageCenterPopup_Scrollable.GetComponent<Popup_MessageCenter_Scrollable>()
                .SetPopup(new JSON_Message { msg = new[] { Gift(anna.FacebookId), Gift(bo.FacebookId) } });
            Assert.Equal(2, Host.Show("Popups").Split("Thank your friends").Length - 1);
        }
    
        /// <summary>
        /// Buys items with tokens, checks the ask-for-tokens detour when tokens are short, and
        /// checks the ad button that re-offers the daily deal.
        /// </summary>
        [Fact]
        public void TheTokenShopSellsItemsForTokensAndItsDailyDealAgainAfterAnAd()
        {
            EnterWorldMap();
            Host.Send("WorldMap/Btn_TokenExchange", "OnClick");
            const string shop = "Popups/Popup_TokenExchangeStore(Clone)001";
            Host.Send(shop, "OnClickRainbow");
            Settle();
            Assert.Equal(1, LocalDataManager.Load_LOCAL_INFO().item_1);
            // The player's 10 tokens drop to 5 after the rainbow, both locally and on the server.
            Assert.Equal((5, 5), (LocalDataManager.Load_USER_INFO().ticket, Me.Ticket));
            Assert.Contains("tokenCount_TextMesh \"5\"", Host.Show("WorldMap/TopBar_Root"));

            // The daily deal costs 10 tokens: the player is asked to get tokens from friends, then sees the shop again.
            Host.Send(shop, "OnClickPackage");
            // Five tokens are short of the deal's 10, so the ask popup opens. Closing it returns
            // to the token shop.
            Assert.Equal(PopupManager.PopupType.AskForTokens_Scrollable, Core.popupManager.currentPopupType);
            Host.Send("Popups/Popup_Askfortokens_Scrollable(Clone)001/Btn_Close", "OnClick");
            Assert.Equal(PopupManager.PopupType.TokenExchangePopup, Core.popupManager.currentPopupType);

            var user = LocalDataManager.Load_USER_INFO();
            // Tokens are set to exactly 10 on both sides, so the deal spends them to 0.
            user.ticket = Me.Ticket = 10;
            LocalDataManager.Save_USER_INFO(user);
            Host.Send(shop, "OnClickPackage");
            Settle();
            Assert.Equal(1, LocalDataManager.Load_LOCAL_INFO().item_5);
            Assert.Equal(0, Me.Ticket);
            Assert.Contains("buttondailyDealAD", Host.Show(shop));

            // The ad, while the purchase still shows its effect, is not taken, nor does the loading screen stay.
            Host.Send(shop, "OnClickAD");
            Settle();
            Assert.False(Core.sceneManager.IsLoadingSceneActive());
            Host.Wait(2);
            // After two seconds the ad is taken: the ad button gives way to the purchase button
            // again.
            Host.Send(shop, "OnClickAD");
            Settle();
            Assert.DoesNotContain("buttondailyDealAD", Host.Show(shop));
            Assert.Contains("buttonDailyDealPurchase", Host.Show(shop));
            Assert.False(Me.DailyDealAd);
        }
    
        /// <summary>
        /// At gate 1 a key arrives from a friend, a second from the timer, and the last is bought
        /// with tokens, opening the gate with the first giver's picture.
        /// </summary>
        [Fact]
        public void AtTheGateKeysComeWithTimeAndFromFriendsAndTheLastIsBoughtWithTokens()
        {
            PlayFromTitle();
            var anna = new Friend(Server.Url, "10000000000002");
            // Me.Gid 11 with Restart places the player on the first gate. The two Escapes close
            // the daily bonus and the notice.
            Me.Gid = 11;
            Restart();
            Host.Escape();
            Host.Escape();
            Host.Send("WorldMap/Btn_Message", "OnClick");
            Host.Send("Popups/Popup_Messagecenter_Scrollable(Clone)001", "OnClickFacebookLoginForWorldMap");
            Settle();
            Assert.True(GameUtilsForWorldMap.CheckIsOnGate());
            // Reads key_cnt of zone "1", stored as a string.
            string Keys() => LocalDataManager.Load_USER_GAME_ZONE().USER_GAME_ZONE_Dic["1"].key_cnt;
            const string gate = "WorldMap/WorldMapSetter/Stage_1/Gate", unlock = "Popups/Popup_Unlock(Clone)001";

            // Asking friends for a key: Anna gets the request and sends one, which the message center takes.
            Host.Send(gate, "OnDown");
            Host.Send(gate, "OnClick");
            Host.Send(unlock, "OnClickAskFriends");
            Settle();
            Assert.Contains((Me.FacebookId, "req", "key"), Server.Users.Values.Single(u => u.FacebookId == anna.FacebookId).Inbox);
            anna.Post("m_json_gift_send.php", ("action_type", "send"), ("send_type", "key"), ("s_uid", Me.FacebookId));
            Host.Send("WorldMap/Btn_Message", "OnClick");
            Settle();
            // The friend's key is the first row of the message center, accepted directly.
            Core.popupManager.messageCenterPopup_Scrollable.transform.Find("ScrollableArea/content").GetChild(0).Find("Btn_Accept").gameObject.SendMessage("OnClickAccept");
            Settle();
            Assert.Equal("1", Keys());

            // The key timer runs out: the server gives a free key and the timer starts again.
            Me.Zones[1].NextFreeKey = System.DateTime.Now;
            GameStartDatas.key_process_time = 2;
            Host.Send(gate, "OnDown");
            Host.Send(gate, "OnClick");
            Host.Wait(2.5f);
            Settle();
            Assert.Equal("2", Keys());
            // The restarted timer reads just under an hour. Only its first seconds digit is
            // matched, leaving the last digit to timing.
            Assert.Contains("keyProcessTime_TextMesh \"00 : 59 : 5", Host.Show(unlock));

            // The last key for 3 tokens opens the gate.
            Host.Send(gate, "OnDown");
            Host.Send(gate, "OnClick");
            Host.Send(unlock, "OnClickBuyByToken");
            Settle();
            Assert.Equal(PopupManager.PopupType.Congratulations, Core.popupManager.currentPopupType);
            // The key costs 3 of the 10 tokens, leaving 7 locally and on the server.
            Assert.Equal((7, 7), (LocalDataManager.Load_USER_INFO().ticket, Me.Ticket));
            Assert.True(Me.Zones[1].Unlocked);

            // The open gate shows the picture of Anna, who gave its first key.
            Host.Send("Popups/Popup_Congratulations(Clone)001", "OnClickOK");
            Host.Wait(3);
            Assert.Contains("FB_Picture", Host.Show(gate + "/Friendbox/Img_Board"));
        }
    
        /// <summary>
        /// Hearts refill one per timer period in the foreground and per elapsed period after the
        /// background, and the 10- and 15-heart packs are bought.
        /// </summary>
        [Fact]
        public void HeartsRefillAsTheirTimerRunsOutAlsoInTheBackgroundAndTheLifeStoreSellsTenAndFifteen()
        {
            EnterWorldMap();
            var local = LocalDataManager.Load_LOCAL_INFO();
            local.SetHeart(2);
            LocalDataManager.Save_LOCAL_INFO(local, false);
            Host.Wait(3);
            // Three seconds into a 30-minute timer shows 29:57 or 29:56 depending on timing, so
            // both are accepted.
            Assert.Matches("heartProcessTime_TextMesh \"29 : 5[6-7]\"", Host.Show("WorldMap/TopBar_Root"));

            // Half an hour has passed when the timer runs out: one heart more.
            int clock = GameUtilsForWorldMap.GetNowTime();
            // The last added time is set back one full period and the remaining time is set to 1,
            // so within 1.5 seconds one heart is added, 2 to 3.
            ES2.Save(clock - StaticSet.MAX_HEART_PROCESS_TIME, "BeforeHeartAddedTime");
            local = LocalDataManager.Load_LOCAL_INFO();
            local.heart_process_time = 1;
            LocalDataManager.Save_LOCAL_INFO(local, false);
            Host.Wait(1.5f);
            Assert.Equal(3, LocalDataManager.Load_LOCAL_INFO().heart);

            // An hour in the background: two more, and the timer shows full.
            Host.Focus(false);
            // Moved back two periods while in the background, the return adds two hearts, 3 to 5,
            // the full count.
            ES2.Save(clock - 2 * StaticSet.MAX_HEART_PROCESS_TIME, "BeforeHeartAddedTime");
            Host.Focus(true);
            Host.Wait(1.5f);
            Assert.Equal(5, LocalDataManager.Load_LOCAL_INFO().heart);
            Assert.Contains("heartProcessTime_TextMesh \"FULL\"", Host.Show("WorldMap/TopBar_Root"));

            Host.Send("WorldMap/TopBar_Root/Btn_Heart_Add", "OnClick");
            Host.Send("Popups/Popup_Life_Store(Clone)001/Btn_10Lives", "OnClick");
            Settle();
            Host.Send("WorldMap/TopBar_Root/Btn_Heart_Add", "OnClick");
            Host.Send("Popups/Popup_Life_Store(Clone)001/Btn_15Lives", "OnClick");
            Settle();
            // 5 hearts plus 10 plus 15 make 30, above the full count.
            Assert.Equal(30, LocalDataManager.Load_LOCAL_INFO().heart);
            Assert.Equal((57, 57), (Honey, Me.Honey));
        }
    
        /// <summary>
        /// Tapping a notice row shows only that notice, its link button opens its address, and the
        /// day checkbox keeps notices from the next start.
        /// </summary>
        [Fact]
        public void NoticesOpenOneAtATimeFollowTheirLinkAndStayAwayForTheDay()
        {
            PlayFromTitle();
            Host.Escape();
            Assert.Equal(PopupManager.PopupType.NoticeWindow, Core.popupManager.currentPopupType);
            var rows = Core.popupManager.noticePopup.transform.Find("ItemContents");
            // A row tap is OnDown then OnRelease, with half a second for the content swap.
            void Tap(int row)
            {
                rows.GetChild(row).gameObject.SendMessage("OnDown");
                rows.GetChild(row).gameObject.SendMessage("OnRelease");
                Host.Wait(0.5f);
            }
            Tap(1);
            string shown = Host.Show("Popups/Popup_Notice(Clone)001");
            Assert.Contains("DescriptionText \"The bee festival", shown);
            Assert.DoesNotContain("Welcome to the honey meadow", shown);
            Assert.Contains("OutLinkButton", shown);
            // The link handler is called on the row, and the opened address is recorded by
            // Application.OpenedUrls.
            rows.GetChild(1).gameObject.SendMessage("OutLinkButtonClicked");
            Assert.Contains("https://example.org/festival", Application.OpenedUrls);
            Tap(0);
            shown = Host.Show("Popups/Popup_Notice(Clone)001");
            Assert.Contains("Welcome to the honey meadow", shown);
            Assert.DoesNotContain("The bee festival", shown);

            // Not again today.
            Host.Send("Popups/Popup_Notice(Clone)001", "OnCheckBoxClicked");
            Host.Wait(0.5f);
            Assert.Equal(PopupManager.PopupType.None, Core.popupManager.currentPopupType);
            Restart();
            Host.Escape();
            Assert.Equal(PopupManager.PopupType.None, Core.popupManager.currentPopupType);
        }
    }
}
