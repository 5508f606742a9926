/*
 * Drives whole levels through the host's scene and checks what the player sees, what is saved
 * locally and what the server user ends up with. StartLevel must run first: it seeds the random
 * state, sets up the server user, enters the map and presses the level's ball. PlayOut then shoots
 * automatically until the level ends. Target and Group choose each shot: Group flood-fills
 * same-colour groups on the hex grid, and Target picks the biggest group with an unobstructed
 * straight line from the cannon. The tests then press popup buttons by path and message name. The
 * fields intro, mostPetShots and readyKinds carry what StartLevel and PlayOut saw over to the
 * assertions.
 */
using System.Linq;
using System.Collections.Generic;
using Buggle2.GameStart;
using DorteRia.LocalData;
using UnityEngine;
using Xunit;

namespace DorteRia.Tests
{
    /// <summary>Levels played through the host's scene: from the world map's level ball to the end popups.</summary>
    public class GamePlayTests : GameTest
    {
        /// <summary>
        /// Looked up by object name on every read, so it follows whichever scene is loaded after a
        /// retry or restart. When no such object exists, GameObject.Find returns null and the
        /// GetComponent call throws.
        /// </summary>
        static GamePlay_ShootManager Shooter => GameObject.Find("GamePlay_ShootManager").GetComponent<GamePlay_ShootManager>();
        /// <summary>
        /// Also looked up anew on each read; tests copy it into a local right after StartLevel and
        /// read Collect_Count from it as play goes on.
        /// </summary>
        static GamePlay_GameClearManager Goal => GameObject.Find("GamePlay_GameClearManager").GetComponent<GamePlay_GameClearManager>();

        /// <summary>A player who has reached the level (and the server's state prepare sets) plays it from its ball on the map.</summary>
        void StartLevel(int level, System.Action<GameServerStandIn.StandInServer.User> prepare = null, EnumPetType pet = EnumPetType.None)
        {
            // Seeding with the level number makes anything drawn from UnityEngine.Random start
            // from the same state each run for a given level; a test that wants a different
            // sequence reseeds after StartLevel returns.
            Random.InitState(level);
            PlayFromTitle();
            // The reached level is set on the server user before prepare runs, so prepare can
            // still change it; both happen inside the title session, before QuitProcess and
            // EnterWorldMap.
            Me.Gid = level;
            prepare?.Invoke(Me);
            QuitProcess();
            EnterWorldMap();
            // The chosen pet is written to local data after the map is entered and before the ball
            // is pressed.
            if (pet != EnumPetType.None)
                LocalDataManager.Save_LOCAL_PET_USE_INDEX((int)pet);
            // Ten balls per stage entry, starting at stageList[1]: level 17 gives
            // stageList[(16)/10+1] = stageList[2] and levelBalls[16%10] = levelBalls[6]; level 1
            // gives stageList[1], ball 0.
            var ball = Core.sceneManager.worldMap.worldMapSetter.stageList[(level - 1) / 10 + 1].levelBalls[(level - 1) % 10].gameObject;
            // OnDown is sent before OnClick, the same order a press delivers them.
            ball.SendMessage("OnDown");
            ball.SendMessage("OnClick");
            Settle();
            // Presses Play on the level-start popup that the ball opened.
            Host.Send("Popups/Popup_Levelstart(Clone)001/Btn_Play", "OnClick");
            // Reset here so an earlier level's intro can't leak in; it stays null if the mode
            // popup never shows text with "Mode_Text".
            intro = null;
            // Polls 16 times at 0.25 s, about four seconds, and keeps the last dump that held the
            // mode text, so a popup that closes before the loop ends is still recorded.
            for (int frame = 0; frame < 16; frame++)
            {
                Host.Wait(0.25f);
                // The pattern match fails on a null dump, so a missing popup simply doesn't count.
                if (Host.Show("GamePlay/Popup_GameMode") is string shown && shown.Contains("Mode_Text"))
                    intro = shown;
            }
            // Settle after the intro, so the first shot is taken from a ready board.
            Settle();
        }

        /// <summary>What the level's intro showed.</summary>
        string intro;

        /// <summary>What PlayOut saw: the most extra shots Kathy held, and the kinds of ready bubble.</summary>
        int mostPetShots;
        readonly HashSet<Define_GamePlay.BubbleType> readyKinds = new HashSet<Define_GamePlay.BubbleType>();

        /// <summary>Shoots until the level ends: each shot at the bubble of the ready colour (any bubble
        /// for an item's shot) with the largest group that a straight shot reaches.</summary>
        void PlayOut(System.Action afterTurn = null, System.Func<Vector2?> aim = null)
        {
            // The loop stops at 60 shots, or when the state leaves READY (cleared, failed or an
            // item mode), or when no balls are left.
            for (int shot = 0; shot < 60 && GamePlayDatas.CURRENT_STATE == GamePlayDatas.STATE_READY && Shooter.Ball_Count > 0; shot++)
            {
                // A custom aim is tried first; if it is absent or finds nothing (null), the
                // default Aim is used instead.
                Vector2 target = aim?.Invoke() ?? Aim();
                // Both records are taken before the tap, so they describe the bubble that is about
                // to be shot.
                mostPetShots = Mathf.Max(mostPetShots, Shooter.Ball_Count_Kathy);
                readyKinds.Add(Shooter.mReadyBubble.CurrentBubbleType);
                TapAt(target);
                // The turn ends when the next bubble is ready and nothing is falling.
                for (int wait = 0; wait < 20; wait++)
                {
                    // At most 20 half-second waits, ten seconds per turn; the turn goes on even if
                    // none of the end conditions was met.
                    Host.Wait(0.5f);
                    int state = GamePlayDatas.CURRENT_STATE;
                    // && binds tighter than ||, so this reads: success, or failure, or (ready and
                    // a ready bubble exists and DropingBubble_Set has no children).
                    if (state == GamePlayDatas.STATE_SUCCESS || state == GamePlayDatas.STATE_FAILED
                        || state == GamePlayDatas.STATE_READY && Shooter.mReadyBubble != null && GameObject.Find("DropingBubble_Set").transform.childCount == 0)
                        break;
                }
                // Runs once per shot after the wait, whether or not the wait timed out.
                afterTurn?.Invoke();
            }
            // Ten seconds after the last shot let the end-of-level popups appear before the tests
            // read them.
            Host.Wait(10);
            Settle();
        }


        /// <summary>
        /// With no qualifying bubble, the shot goes at the world point (0, 4).
        /// </summary>
        static Vector2 Aim() => Target() ?? new Vector2(0, 4);

        /// <summary>Aims at a bug's bubble that bursts with the shot, if one is in reach.</summary>
        static Vector2? AtABug() => Target(b => b.CurrentObstacleType >= Define_GamePlay.ObstacleType.O1 && b.CurrentObstacleType <= Define_GamePlay.ObstacleType.O18 && Group(b) >= 2);

        /// <summary>
        /// Returns the centre of the best target bubble, or null when none passes the filter. Ties
        /// keep the first bubble found, since only a strictly larger group replaces it. foreach
        /// visits a 2D array with the last index fastest, so x is outer and y inner.
        /// </summary>
        static Vector2? Target(System.Func<Bubble, bool> only = null)
        {
            // Shots are traced from Canon_Top's world position; the later filter checks only the
            // straight segment from here to the bubble's centre.
            Vector2 from = GameObject.Find("Canon_Top").transform.position;
            var colour = Shooter.mReadyBubble.CurrentBubbleType;
            var board = new List<Bubble>();
            // Copied into a list so TrueForAll can test every other bubble against the shot line.
            foreach (var b in GamePlayDatas.Bubble_Tile)
                if (b != null) board.Add(b);
            Vector2? best = null;
            int bestSize = 0;
            foreach (var b in board)
            {
                Vector2 to = b.transform.position;
                // A candidate is skipped in four cases: a ready type of 4 or below whose colour
                // differs; a centre below y = -3; a rejection by the only filter; or any other
                // bubble whose centre lies within 0.45 units of the segment. Ready types above 4
                // accept every colour, as item shots do.
                if ((int)colour <= 4 && b.CurrentBubbleType != colour || to.y < -3 || only != null && !only(b) || !board.TrueForAll(o => o == b || Clearance(o.transform.position, from, to) > 0.45f))
                    continue;
                // Group compares against b's own type, not the ready colour, so for an item shot
                // the size is that of the target's own colour group.
                int size = Group(b);
                if (size > bestSize)
                {
                    best = to;
                    bestSize = size;
                }
            }
            return best;
        }

        /// <summary>
        /// Gives the distance from p to the closest point of segment ab. The projection t is
        /// clamped to 0..1, so points beyond either end measure to that end. Example: a=(0,0),
        /// b=(0,4), p=(1,2) gives t = 8/16 = 0.5, a closest point of (0,2) and a distance of 1.
        /// </summary>
        static float Clearance(Vector2 p, Vector2 a, Vector2 b)
        {
            var ab = b - a;
            float t = Mathf.Clamp01(Vector2.Dot(p - a, ab) / ab.sqrMagnitude);
            return (p - (a + ab * t)).magnitude;
        }

        /// <summary>The bubbles of one colour joined to b on the grid (odd rows sit half a cell right).</summary>
        static int Group(Bubble b)
        {
            // b is seen from the start, so the result is at least 1, and a lone bubble counts as a
            // group of one.
            var seen = new HashSet<Bubble> { b };
            var todo = new Stack<Bubble>();
            todo.Push(b);
            while (todo.Count > 0)
            {
                var c = todo.Pop();
                // Even rows shift the above and below neighbours one column left. (4,2) joins
                // (3,1), (4,1), (3,3) and (4,3); odd (4,1) joins (4,0), (5,0), (4,2) and (5,2).
                int shift = c.PosY % 2 == 0 ? -1 : 0;
                foreach (var (x, y) in new[] { (c.PosX - 1, c.PosY), (c.PosX + 1, c.PosY), (c.PosX + shift, c.PosY - 1), (c.PosX + shift + 1, c.PosY - 1), (c.PosX + shift, c.PosY + 1), (c.PosX + shift + 1, c.PosY + 1) })
                {
                    // Cells outside the MaxWidth by MaxHeight grid are skipped, which handles the
                    // edges and corners.
                    if (x < 0 || y < 0 || x >= GamePlayDatas.MaxWidth || y >= GamePlayDatas.MaxHeight) continue;
                    var n = GamePlayDatas.Bubble_Tile[x, y];
                    // HashSet.Add returns false for a bubble already seen, so each one is pushed
                    // once and the fill ends. Colour is matched against the starting bubble b.
                    if (n != null && n.CurrentBubbleType == b.CurrentBubbleType && seen.Add(n)) todo.Push(n);
                }
            }
            return seen.Count;
        }

        [Fact]
        public void ALevelPlayedToAClearShowsItsStarsAndOpensTheNextLevelOnTheMap()
        {
            // Level 2 with the default random seed of 2 and no server changes.
            StartLevel(2);
            Assert.Equal(GamePlayDatas.STATE_READY, GamePlayDatas.CURRENT_STATE);
            Assert.Contains("Bubble_Board", Host.Show("GamePlay/Bubble_Set"));

            PlayOut();
            Assert.Equal(PopupManager.PopupType.Completed, Core.popupManager.currentPopupType);
            string completed = Host.Show("Popups/Popup_Completed(Clone)001");
            // Popup text is checked against Host.Show's dump, which prints an object name followed
            // by its quoted text.
            Assert.Contains("Popup_Title \"Level 2\"", completed);
            int best = int.Parse(LocalDataManager.Load_USER_GAME().USER_GAME_Dic["2"].best_score);
            // "#,0" groups thousands, so a best score of 12345 must show as "12,345" under a
            // culture that uses commas.
            Assert.Contains("Text_Score \"" + best.ToString("#,0") + "\"", completed);
            Assert.Equal(best, Me.Games[2].best);
            // The clear moved the server user's reached level from 2 to 3.
            Assert.Equal(3, Me.Gid);
            int stars = Me.Games[2].stars;
            Assert.Contains("Text_RewardTokens \"" + stars + "\"", completed);
            // The assertion expects the player's tickets to be 10 plus one per star earned, both
            // on the server and in local user info.
            Assert.Equal(10 + stars, Me.Ticket);
            Assert.Equal(Me.Ticket, LocalDataManager.Load_USER_INFO().ticket);

            Host.Send("Popups/Popup_Completed(Clone)001/Btn_Ok", "OnClick");
            Host.Wait(3);
            Settle();
            Assert.Equal(SceneManager.SceneType.WorldMap, Core.sceneManager.currentSceneType);
            Assert.Equal(3, LocalDataManager.Load_USER_INFO().gid);
            // Back on the map after the first clear, the Rate Me popup is expected among the open
            // popups.
            Assert.Contains("Popup_Rate_Me", Host.Show("Popups"));
        }
    
        [Fact]
        public void MovesRunningOutOfferFiveMoreOrTheFailedPopupWhoseRetrySpendsAHeart()
        {
            StartLevel(1);
            PlayOut();
            Assert.Equal(GamePlayDatas.STATE_FAILED, GamePlayDatas.CURRENT_STATE);
            // When the moves run out, the +5 offer (Popup_fail) appears inside the in-game item
            // popup before any Failed popup.
            Assert.Contains("Popup_fail", Host.Show("GamePlay/Popup_Ingame_item"));
            // Closing the offer declines it; the Failed popup then shows after a settle and a
            // wait.
            Host.Send("GamePlay/Popup_Ingame_item/Popup_fail/Btn_Close", "ClosePopup");
            Settle();
            Host.Wait(2);
            Assert.Equal(PopupManager.PopupType.Failed, Core.popupManager.currentPopupType);

            // Read just before Retry so the single heart spent can be measured.
            int hearts = LocalDataManager.Load_LOCAL_INFO().heart;
            Host.Send("Popups/Popup_Failed(Clone)001", "Click_Retry");
            Host.Wait(4);
            Settle();
            Assert.Equal(hearts - 1, LocalDataManager.Load_LOCAL_INFO().heart);
            Assert.Equal(GamePlayDatas.STATE_READY, GamePlayDatas.CURRENT_STATE);
            // The retried level restarts with 30 balls.
            Assert.Equal(30, Shooter.Ball_Count);

            // Out of moves again: five more for honey.
            PlayOut();
            // Read after the second run-out, just before buying the five extra moves.
            int honey = Me.Honey;
            Host.Send("GamePlay/Popup_Ingame_item", "Buy_Item_Type1");
            Settle();
            Host.Wait(2);
            Assert.Equal(5, Shooter.Ball_Count);
            Assert.True(Me.Honey < honey);
            // The honey total is also kept as a string in the saved user info's fb_credit.
            Assert.Equal(Me.Honey, int.Parse(LocalDataManager.Load_USER_INFO().fb_credit));
        }
    
        /// <summary>From the end of a lost level: its popup's Retry (the +5 offer declined first).</summary>
        void Retry()
        {
            // A failure on points opens FailedLowPoint directly with no +5 offer, so only the
            // other branch has to decline the offer first.
            if (Core.popupManager.currentPopupType == PopupManager.PopupType.FailedLowPoint)
                Host.Send("Popups/Popup_fail_LowPoint(Clone)001", "Click_Retry");
            else
            {
                Host.Send("GamePlay/Popup_Ingame_item/Popup_fail/Btn_Close", "ClosePopup");
                Settle();
                Host.Wait(2);
                Host.Send("Popups/Popup_Failed(Clone)001", "Click_Retry");
            }
            // The retry reloads the level, and the four-second wait plus Settle returns the board
            // to READY before the caller shoots.
            Host.Wait(4);
            Settle();
        }

        [Fact]
        public void AGoalMetBelowOneStarFailsOnPointsAndAThirdFailInARowOffersTheStuckItem()
        {
            // The prepare step rewrites level 7's three star thresholds in spec_game_map_m to
            // values PlayOut can't reach, and sets the spec version to 2 along with them.
            StartLevel(7, me =>
            {
                var spec = Server.Spec("spec_game_map_m");
                var level = spec["items"].First(l => (int)l["gid"] == 7);
                (level["star_point_1"], level["star_point_2"], level["star_point_3"]) = ("90000", "95000", "99000");
                spec["version"] = 2;
            });
            // Reseeded after StartLevel so the shots follow seed 1 rather than 7.
            Random.InitState(1);
            PlayOut();
            Assert.Equal(PopupManager.PopupType.FailedLowPoint, Core.popupManager.currentPopupType);
            // The low-point popup shows the first star threshold set above, formatted with a
            // comma.
            Assert.Contains("textScoreStar \"90,000\"", Host.Show("Popups/Popup_fail_LowPoint(Clone)001"));
            Assert.Equal(7, Me.Gid);

            // Two more lost plays after the first; the third Retry is the one that brings up the
            // stuck offer.
            for (int fail = 1; fail < 3; fail++)
            {
                Retry();
                Assert.Equal(GamePlayDatas.STATE_READY, GamePlayDatas.CURRENT_STATE);
                PlayOut();
            }
            Retry();
            Assert.Equal(PopupManager.PopupType.StuckRainbow, Core.popupManager.currentPopupType);

            // Buying the offered rainbow bubble with honey retries the level with it in stock.
            var (honey, rainbows) = (Me.Honey, LocalDataManager.Load_LOCAL_INFO().item_1);
            // OnClickBuy on the stuck popup is followed by Buy_Item_Type1 on the in-game item
            // popup, and the level is retried.
            Host.Send("Popups/Popup_Stuck_Rainbow(Clone)001", "OnClickBuy");
            Host.Send("GamePlay/Popup_Ingame_item", "Buy_Item_Type1");
            Settle();
            Host.Wait(6);
            Assert.True(Me.Honey < honey);
            Assert.True(LocalDataManager.Load_LOCAL_INFO().item_1 > rainbows);
            Assert.Equal(GamePlayDatas.STATE_READY, GamePlayDatas.CURRENT_STATE);

            // Each later row of three fails offers it again, and the offer closes each time.
            for (int row = 0; row < 2; row++)
            {
                // Hearts are set to 5 before each row of three plays.
                var local = LocalDataManager.Load_LOCAL_INFO();
                local.heart = 5;
                LocalDataManager.Save_LOCAL_INFO(local, false);
                // Two retries from the options count as the first two lost plays of the row;
                // PlayOut and Retry make the third.
                RetryFromTheOptions();
                RetryFromTheOptions();
                PlayOut();
                Retry();
                Host.Send("Popups/Popup_Stuck_Rainbow(Clone)001", "OnClickClose");
                Host.Wait(6);
                Assert.False(Core.popupManager.stuckRainbowPopup.activeSelf);
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void OutOfMovesTheRetryWheelSpinsOnceFreeOrAfterAnAdForMovesOrAnItem(bool freeSpinUsed)
        {
            // A FreeSpinAt an hour ahead marks the day's free spin as used, which swaps the
            // free-spin button for the ad one.
            StartLevel(1, me => { if (freeSpinUsed) me.FreeSpinAt = System.DateTime.Now.AddHours(1); });
            PlayOut();
            string button = freeSpinUsed ? "goADFreeSpinButton" : "goFreeSpinButton";
            Assert.Contains(button, Host.Show("GamePlay/Popup_Ingame_item/Popup_fail"));
            var items = LocalDataManager.Load_LOCAL_INFO();
            // The sum of four item stocks, compared after the spin, since the wheel may give moves
            // or an item.
            int stock = items.item_1 + items.item_2 + items.item_3 + items.item_5;
            Host.Send("GamePlay/Popup_Ingame_item/Popup_fail", freeSpinUsed ? "OnADFreeSpinButton" : "OnFreeSpinButton");
            Host.Send("Popups/Popup_AD_RetrySpin(Clone)001", freeSpinUsed ? "OnClickShowAD" : "OnClickFreeSpin");
            Host.Wait(10);
            Settle();
            items = LocalDataManager.Load_LOCAL_INFO();
            // The wheel paid out either moves (balls left) or a larger item stock.
            Assert.True(Shooter.Ball_Count > 0 || items.item_1 + items.item_2 + items.item_3 + items.item_5 > stock);
            // Either way the next free spin is pushed into the future.
            Assert.True(Me.FreeSpinAt > System.DateTime.Now);
            Assert.DoesNotContain("goFreeSpinButton", Host.Show("GamePlay/Popup_Ingame_item/Popup_fail"));
            // An ad reward request reaches the server log only when the ad path was taken.
            Assert.Equal(freeSpinUsed, Server.Log.Exists(l => l.Contains("m_json_ad_reward")));
        }

        [Fact]
        public void WithNoAdSpinLeftTheWheelStillSpinsForHoney()
        {
            StartLevel(1, me =>
            {
                me.FreeSpinAt = System.DateTime.Now.AddHours(1);
                // Disabling ad_reward "10" on the server leaves only the honey spin.
                Server.Game["ad_reward"]["10"]["enabled"] = 0;
            });
            PlayOut();
            Host.Send("GamePlay/Popup_Ingame_item/Popup_fail", "OnHoneySpinButton");
            Host.Send("Popups/Popup_AD_RetrySpin(Clone)001", "OnClickShowAD");
            int honey = Me.Honey;
            Host.Send("Popups/Popup_AD_RetrySpin(Clone)001", "OnClickHoneySpin");
            Host.Wait(10);
            Settle();
            // The honey spin costs 9 honey, taken from the server user's total.
            Assert.Equal(honey - 9, Me.Honey);
            Assert.DoesNotContain(Server.Log, l => l.Contains("m_json_ad_reward"));
        }

        /// <summary>A player past every gate, up to the level.</summary>
        static void PastTheGates(GameServerStandIn.StandInServer.User me)
        {
            // Zones 1 to 3 are unlocked with three "0" SendUid entries each, so level balls past
            // those gates can be played.
            for (int zid = 1; zid <= 3; zid++)
                me.Zones[zid] = new GameServerStandIn.StandInServer.Zone { Zid = zid, Unlocked = true, SendUid = new[] { "0", "0", "0" } };
        }

        [Theory]
        [InlineData(11, "Beetle Scorpion Ant StinkBug")]
        [InlineData(13, "Larva Flybug Ladybug")]
        [InlineData(14, "DragonFly")]
        [InlineData(16, "Cicada Butterfly Mosquito")]
        [InlineData(18, "FireFly Moth")]
        [InlineData(24, "DungBeetle Mite InsectBug")]
        [InlineData(40, "Spider")]
        public void EachBugComesOutOfItsBubbleAndTheLevelPlaysToItsEnd(int level, string bugs)
        {
            // Every case passes the zone gates first, because these levels sit beyond them.
            StartLevel(level, PastTheGates);
            // Cleared under the same lock that guards the later read, so only this level's
            // messages are checked.
            lock (Debug.Messages) Debug.Messages.Clear();
            bool cocoon = false;
            // Shots favour a bug's bubble whose group would burst (AtABug); if none is reachable,
            // the default aim is used.
            PlayOut(aim: AtABug, afterTurn: () =>
            {
                foreach (var b in GamePlayDatas.Bubble_Tile)
                    cocoon |= b != null && b.CurrentBubbleType == Define_GamePlay.BubbleType.Larva;
            });
            foreach (var bug in bugs.Split(' '))
                Assert.True(bug == "Larva" ? cocoon : EngineHost.AllObjects().Any(go => go.name.StartsWith("Obstacle_" + bug + "(Clone)")), bug);
            // The level must reach an end state, whether it was cleared or failed.
            Assert.Contains(GamePlayDatas.CURRENT_STATE, new[] { GamePlayDatas.STATE_SUCCESS, GamePlayDatas.STATE_FAILED });
            // A message starting with "Exception" from any point in the level fails the test.
            lock (Debug.Messages) Assert.DoesNotContain(Debug.Messages, m => m.StartsWith("Exception"));
            // A clear takes every bug off the board, so none is left for the next level.
            if (GamePlayDatas.CURRENT_STATE == GamePlayDatas.STATE_SUCCESS)
                Assert.DoesNotContain("(Clone)", Host.Show("GamePlay/Obstacle_Set"));
        }

        [Fact]
        public void Level8sFirstFlyBringsTheSwatterTutorialThatTheSwatterCloses()
        {
            StartLevel(8);
            var tutorial = "PoolManager/Tutorial_Set(Clone)001";
            Assert.DoesNotContain("Tutorial_8", Host.Show(tutorial));
            // Up to 30 shots three seconds apart, stopping as soon as Tutorial_8 is shown.
            for (int shot = 0; shot < 30 && !Host.Show(tutorial).Contains("Tutorial_8"); shot++)
            {
                TapAt(AtABug() ?? Aim());
                Host.Wait(3);
            }
            Assert.Contains("Tutorial_8", Host.Show(tutorial));
            Assert.Contains(EngineHost.AllObjects(), go => go.name.StartsWith("Obstacle_Fly(Clone)") && go.activeInHierarchy);

            var local = LocalDataManager.Load_LOCAL_INFO();
            // One swatter in stock, so the click uses it instead of opening the purchase panel.
            local.item_4 = 1;
            LocalDataManager.Save_LOCAL_INFO(local, false);
            Host.Send("GamePlay/Bottom_UI/Item_Port_Set/Item_Swatter", "OnClick");
            Host.Wait(4);
            Assert.DoesNotContain("Tutorial_8", Host.Show(tutorial));
            // The swatter click both closes the tutorial and records it as seen.
            Assert.True(Preference_Manager.GetTutorialView(8));
            Assert.Equal(GamePlayDatas.STATE_READY, GamePlayDatas.CURRENT_STATE);
            Assert.DoesNotContain(EngineHost.AllObjects(), go => go.name.StartsWith("Obstacle_Fly(Clone)") && go.activeInHierarchy);
        }

        [Fact]
        public void ABubbleBesideASpikeIsEatenAndOneBesideAStoneBreaksIt()
        {
            StartLevel(25, PastTheGates);
            // Returns the first bubble of the given type in grid order, or null.
            Bubble Blocker(Define_GamePlay.BubbleType type) { foreach (var b in GamePlayDatas.Bubble_Tile) if (b != null && b.CurrentBubbleType == type) return b; return null; }
            int board = BoardCount(), balls = Shooter.Ball_Count;
            // A shot straight at the O45 blocker must cost a ball while leaving the board count
            // unchanged, so the shot bubble does not stay on the board.
            TapAt(Blocker(Define_GamePlay.BubbleType.O45).transform.position);
            Host.Wait(3);
            Assert.Equal((board, balls - 1), (BoardCount(), Shooter.Ball_Count));

            // The hard stone cracks into a stone.
            var stone = Blocker(Define_GamePlay.BubbleType.O44);
            // The cell is captured before the shot, so it can be read again after the bubble there
            // has changed.
            var cell = (stone.PosX, stone.PosY);
            TapAt(stone.transform.position);
            Host.Wait(3);
            Assert.Null(Blocker(Define_GamePlay.BubbleType.O44));
            // The same cell now holds an O43 bubble.
            Assert.Equal(Define_GamePlay.BubbleType.O43, GamePlayDatas.Bubble_Tile[cell.PosX, cell.PosY].CurrentBubbleType);
            Assert.Equal(GamePlayDatas.STATE_READY, GamePlayDatas.CURRENT_STATE);
        }

        [Fact]
        public void AnEndlessLevelIsClearedWhenItsCountOfBubblesFallsIntoTheMarkedPot()
        {
            StartLevel(6);
            var goal = Goal;
            // Level 6 has one marked pot, "3", which needs 3 bubbles.
            Assert.Equal(("3", 3), (goal.Collect_Hole.Single(), goal.Collect_Count));
            PlayOut();
            // PlayOut runs until the state leaves READY, so reaching a count of 0 here means the
            // collection itself ended the level.
            Assert.Equal(0, goal.Collect_Count);
            Assert.Equal(PopupManager.PopupType.Completed, Core.popupManager.currentPopupType);
        }

        [Fact]
        public void TheReadyBubblesSwapAndTheBackKeyOrTheOptionsLeaveTheLevelForTheMap()
        {
            StartLevel(1);
            // The intro is read from StartLevel's captured dump of the mode popup.
            Assert.Contains("EndlessMode_Text \"Drop Bubbles into the pot\"", intro);
            // Both bubbles are captured as objects, and the swap must exchange these same two
            // objects.
            var (ready, next) = (Shooter.mReadyBubble, Shooter.mChangeBubble);
            // Down then Up makes one swap gesture; the one-second wait lets the swap finish.
            Shooter.Changing_Bubble_Down();
            Shooter.Changing_Bubble_Up();
            Host.Wait(1);
            Assert.Equal((next, ready), (Shooter.mReadyBubble, Shooter.mChangeBubble));
            // A tap in the middle of the screen shoots (the closed option fan lies behind its button).
            int balls = Shooter.Ball_Count;
            Host.Tap(320, 568);
            Host.Wait(2);
            Assert.Equal(balls - 1, Shooter.Ball_Count);

            Host.Escape();
            // The back key during play opens the quit popup, and Cancel closes it again.
            Assert.Equal(PopupManager.PopupType.Quit, Core.popupManager.currentPopupType);
            Host.Send("Popups/Popup_quit(Clone)001", "OnClickCancel");
            Assert.Equal(PopupManager.PopupType.None, Core.popupManager.currentPopupType);

            // The quit popup reached through the options shows the level's own title.
            QuitPopupFromTheOptions();
            Assert.Contains("titleText \"Quit Level?\"", Host.Show("Popups/Popup_quit(Clone)001"));
            Host.Send("Popups/Popup_quit(Clone)001", "OnClickExit");
            Host.Wait(3);
            Settle();
            Assert.Equal(SceneManager.SceneType.WorldMap, Core.sceneManager.currentSceneType);
        }
    
        /// <summary>
        /// Counts occupied grid cells; the tests compare it before and after a shot or item.
        /// </summary>
        static int BoardCount()
        {
            int count = 0;
            foreach (var b in GamePlayDatas.Bubble_Tile)
                if (b != null) count++;
            return count;
        }

        [Fact]
        public void ItemsChangeTheShotOrBreakBubblesAndOneMissingIsBoughtWithHoney()
        {
            StartLevel(8);
            var local = LocalDataManager.Load_LOCAL_INFO();
            // One each of items 1 to 4, so every item button uses stock instead of offering a
            // purchase.
            local.item_1 = local.item_2 = local.item_3 = local.item_4 = 1;
            LocalDataManager.Save_LOCAL_INFO(local, false);
            const string items = "GamePlay/Bottom_UI/Item_Port_Set/";
            int board = BoardCount();
            // Local function that records the board count just before its own shot, so the
            // following assertion compares against that moment.
            void ShootItem()
            {
                board = BoardCount();
                Vector2 target = Aim();
                TapAt(target);
                Host.Wait(3);
            }

            Host.Send(items + "Item_Rainbow", "OnClick");
            Assert.Equal(Define_GamePlay.BubbleType.RainBowBall, Shooter.mReadyBubble.CurrentBubbleType);
            ShootItem();
            // The rainbow shot must remove more than two bubbles.
            Assert.True(BoardCount() < board - 2);

            Host.Send(items + "Item_LongGuide", "OnClick");
            // The long guide only sets a flag on the item manager; nothing is shot.
            Assert.True(GameObject.Find("GamePlay_ItemManager").GetComponent<GamePlay_ItemManager>().isUsingLongGuide);

            // The honey dipper breaks the tapped bubble and those around it.
            Host.Send(items + "Item_Hammer", "OnClick");
            Assert.Equal(GamePlayDatas.STATE_HAMMER, GamePlayDatas.CURRENT_STATE);
            board = BoardCount();
            // Cell (5, 0) in the top row is used as the hammer target, and it must hold a bubble.
            Vector2 tapped = GamePlayDatas.Bubble_Tile[5, 0].transform.position;
            TapAt(tapped);
            Host.Wait(3);
            // The tap must break more than two bubbles and return play to READY.
            Assert.True(BoardCount() < board - 2);
            Assert.Equal(GamePlayDatas.STATE_READY, GamePlayDatas.CURRENT_STATE);
            // The swatter swats whatever bugs there are (none on this board) and play goes on.
            Host.Send(items + "Item_Swatter", "OnClick");
            Host.Wait(3);
            Assert.Equal(GamePlayDatas.STATE_READY, GamePlayDatas.CURRENT_STATE);
            local = LocalDataManager.Load_LOCAL_INFO();
            // Each of the four items used once leaves every stock at zero.
            Assert.Equal((0, 0, 0, 0), (local.item_1, local.item_2, local.item_3, local.item_4));

            // No rainbow left: its panel sells one for honey and it is used at once.
            Host.Send(items + "Item_Rainbow", "OnClick");
            // With no rainbow in stock, the panel offers one for sale.
            Assert.Contains("Text_Count \"x 1\"", Host.Show("GamePlay/Popup_Ingame_item/Popup_Ingame_item_01"));
            int honey = Me.Honey;
            Host.Send("GamePlay/Popup_Ingame_item", "Buy_Item_Type1");
            Settle();
            Host.Wait(1);
            Assert.Equal(Define_GamePlay.BubbleType.RainBowBall, Shooter.mReadyBubble.CurrentBubbleType);
            // The bought rainbow is loaded straight away, and honey went down.
            Assert.True(Me.Honey < honey);

            // Too little honey for another: the honey store opens.
            Me.Honey = 0;
            Host.Send(items + "Item_Swatter", "OnClick");
            Host.Send("GamePlay/Popup_Ingame_item", "Buy_Item_Type1");
            Settle();
            Assert.Equal(PopupManager.PopupType.HoneyStore, Core.popupManager.currentPopupType);
        }
    
        [Fact]
        public void TheFireballBurnsThroughTheBubblesInItsWay()
        {
            StartLevel(8);
            var local = LocalDataManager.Load_LOCAL_INFO();
            // One fireball in stock, so the button loads it straight away.
            local.item_5 = 1;
            LocalDataManager.Save_LOCAL_INFO(local, false);
            Host.Send("GamePlay/Bottom_UI/Item_Port_Set/Item_Fireball", "OnClick");
            Assert.Equal(Define_GamePlay.BubbleType.FireBall, Shooter.mReadyBubble.CurrentBubbleType);
            int board = BoardCount();
            Vector2 target = Aim();
            TapAt(target);
            Host.Wait(3);
            // The fireball must burn more than two bubbles, and the stock must drop to zero.
            Assert.True(BoardCount() < board - 2);
            Assert.Equal(0, LocalDataManager.Load_LOCAL_INFO().item_5);
            // The next bubble comes to the cannon, and the next tap shoots it.
            Assert.Equal("Shoot_StartPos", Shooter.mReadyBubble.transform.parent.name);
            int balls = Shooter.Ball_Count;
            TapAt(Aim());
            Host.Wait(3);
            Assert.Equal(balls - 1, Shooter.Ball_Count);
        }
    
        [Fact]
        public void Level3TeachesTheSwapOnceAndIsClearedByCollectingItsBeehives()
        {
            StartLevel(3);
            // Level 3 opens with the swap tutorial; one swap closes it and records it as seen.
            Assert.Contains("Tutorial_3", Host.Show("PoolManager/Tutorial_Set(Clone)001"));
            Shooter.Changing_Bubble_Down();
            Shooter.Changing_Bubble_Up();
            Host.Wait(1);
            Assert.DoesNotContain("Tutorial_3", Host.Show("PoolManager/Tutorial_Set(Clone)001"));
            Assert.True(Preference_Manager.GetTutorialView(3));

            var goal = Goal;
            // Three beehives are to be collected, and PlayOut must bring the count to 0 with a
            // Completed popup.
            Assert.Equal(3, goal.Collect_Count);
            PlayOut();
            Assert.Equal(0, goal.Collect_Count);
            Assert.Contains("ClearCondition_current_txt_Port \"3\"", Host.Show("GamePlay/GamePlay_GameClearManager"));
            Assert.Equal(PopupManager.PopupType.Completed, Core.popupManager.currentPopupType);
        }
    
        [Theory]
        [InlineData(EnumPetType.Kathy)]
        [InlineData(EnumPetType.Oscar)]
        [InlineData(EnumPetType.Sophia)]
        public void APetsSkillComesWithCombos(EnumPetType pet)
        {
            StartLevel(17, me =>
            {
                // Gives the server user the pet with a value of 1 and a DateTime.MinValue time,
                // unlocks every zone, and passes the pet to StartLevel so it is saved as the pet
                // in use.
                me.Pets[(int)pet] = (1, System.DateTime.MinValue);
                foreach (var zone in me.Zones.Values) zone.Unlocked = true;
            }, pet);
            // The shooter must report the pet as active before any shot is taken.
            Assert.True(Shooter.isBuggleFriend);
            // xUnit builds a new class instance for each theory row, so mostPetShots and
            // readyKinds start empty for each pet.
            PlayOut();
            // Kathy: two extra shots; Oscar: a bomb bubble to shoot; Sophia: a feather bubble.
            if (pet == EnumPetType.Kathy) Assert.Equal(2, mostPetShots);
            if (pet == EnumPetType.Oscar) Assert.Contains(Define_GamePlay.BubbleType.M1, readyKinds);
            if (pet == EnumPetType.Sophia) Assert.Contains(Define_GamePlay.BubbleType.FeatherBall, readyKinds);
            Assert.Equal(PopupManager.PopupType.Completed, Core.popupManager.currentPopupType);
        }
    
        /// <summary>A shot beside a honeycomb whose two bubbles above have the ready colour: the three burst and it drops.</summary>
        static Vector2? UnderAHoneycomb()
        {
            // Scans for any honeycomb bubble and returns the first that fits, or null so that
            // PlayOut falls back to Aim.
            foreach (var b in GamePlayDatas.Bubble_Tile)
            {
                if (b == null || b.CurrentHoneyChipType == Define_GamePlay.HoneyChipType.None) continue;
                // Reads the cells at (x, y-1) and (x+1, y-1) for every honeycomb, whatever its
                // row's parity.
                var (left, right) = (GamePlayDatas.Bubble_Tile[b.PosX, b.PosY - 1], GamePlayDatas.Bubble_Tile[b.PosX + 1, b.PosY - 1]);
                // Both cells must hold the ready colour.
                if (left != null && right != null && left.CurrentBubbleType == Shooter.mReadyBubble.CurrentBubbleType && right.CurrentBubbleType == left.CurrentBubbleType)
                    return (Vector2)(b.transform.position + (right.transform.position - left.transform.position) * 1.2f);
            }
            return null;
        }

        [Fact]
        public void TheQueensLevelFailsWhenTheMovesRunOutBeforeItsHoneycombsDropAndClearsWhenTheyDo()
        {
            // Shots elsewhere leave the honeycombs up when the moves run out: the +5 offer.
            StartLevel(4);
            // Level 4's intro shows the boss text and nothing of the endless mode.
            Assert.Contains("BossMode_Text \"Drop the honeycombs\"", intro);
            Assert.DoesNotContain("EndlessMode", intro);
            var goal = Goal;
            Assert.Equal(2, goal.Collect_Count);
            PlayOut();
            // After default shots at least one honeycomb is still up when the moves run out.
            Assert.True(goal.Collect_Count > 0);
            Assert.Equal(GamePlayDatas.STATE_FAILED, GamePlayDatas.CURRENT_STATE);
            Assert.Contains("Popup_fail", Host.Show("GamePlay/Popup_Ingame_item"));

            // These shots drop both honeycombs with 1,300 points, under the first star (1,400); the bubbles
            // falling with them bring 1,900: the verdict waits for them.
            QuitProcess();
            StartLevel(4);
            // Reseeded to 1 so the honeycomb-aimed play repeats the sequence the comment above
            // describes.
            Random.InitState(1);
            PlayOut(aim: UnderAHoneycomb);
            Assert.Equal(0, Goal.Collect_Count);
            Assert.Equal(PopupManager.PopupType.Completed, Core.popupManager.currentPopupType);
        }
    
        [Fact]
        public void AHoneyChipHitWithItsColourIsCollectedAndClearsLevel5AfterItsFirstTapTutorial()
        {
            StartLevel(5);
            Assert.Contains("Tutorial_5", Host.Show("PoolManager/Tutorial_Set(Clone)001"));
            var goal = Goal;
            // One honey chip is to be collected.
            Assert.Equal(1, goal.Collect_Count);
            Assert.Contains("HoneyChipMode_Text \"Hit the honeychips\"", intro);
            PlayOut();
            Assert.Equal(0, goal.Collect_Count);
            Assert.Equal(PopupManager.PopupType.Completed, Core.popupManager.currentPopupType);
            // Its first-tap tutorial closed with the first shot.
            Assert.True(Preference_Manager.GetTutorialView(5));
            Assert.DoesNotContain("Tutorial_5", Host.Show("PoolManager/Tutorial_Set(Clone)001"));
        }
    
        [Fact]
        public void Level6TeachesTheRainbowBubbleUntilOneIsUsed()
        {
            StartLevel(6);
            const string tutorial = "PoolManager/Tutorial_Set(Clone)001";
            Assert.Contains("Tutorial_6", Host.Show(tutorial));
            var local = LocalDataManager.Load_LOCAL_INFO();
            // One rainbow in stock, so the click loads it and the tutorial closes.
            local.item_1 = 1;
            LocalDataManager.Save_LOCAL_INFO(local, false);
            Host.Send("GamePlay/Bottom_UI/Item_Port_Set/Item_Rainbow", "OnClick");
            Assert.DoesNotContain("Tutorial_6", Host.Show(tutorial));
            Assert.True(Preference_Manager.GetTutorialView(6));
            Assert.Equal(GamePlayDatas.STATE_READY, GamePlayDatas.CURRENT_STATE);
        }
    
        [Fact]
        public void CrystalBubblesChangeColourEveryTurn()
        {
            StartLevel(22, me =>
            {
                foreach (var zone in me.Zones.Values) zone.Unlocked = true;
            });
            var crystals = new List<Bubble>();
            foreach (var b in GamePlayDatas.Bubble_Tile)
                if (b != null && b.isCrystal) crystals.Add(b);
            // Level 22 starts with exactly two crystal bubbles.
            Assert.Equal(2, crystals.Count);
            // Each crystal's two types are saved as a pair before the shot.
            var before = crystals.ConvertAll(b => (b.CurrentBubbleType, b.CrystalBubbleType));
            Vector2 target = Aim();
            TapAt(target);
            Host.Wait(3);
            // A crystal whose PosX went below 0 is treated as off the board and skipped; each
            // remaining one must show its two types swapped.
            for (int i = 0; i < crystals.Count; i++)
                if (crystals[i].PosX >= 0)
                    Assert.Equal((before[i].CrystalBubbleType, before[i].CurrentBubbleType), (crystals[i].CurrentBubbleType, crystals[i].CrystalBubbleType));
        }
    
        [Fact]
        public void BubblesHeldOnlyThroughAGapFloatAndOddAndEvenRowsJoinTheirOwnNeighbours()
        {
            StartLevel(1);
            var finder = GameObject.Find("GamePlay_SameBubbleFinder").GetComponent<GamePlay_SameBubbleFinder>();
            var floating = GameObject.Find("GamePlay_DestroyBubble").GetComponent<GamePlay_DestroyBubble>().floatingBubbleList;
            // Array.Clone is shallow: it copies the Bubble references, which is all the restore
            // below needs.
            var board = (Bubble[,])GamePlayDatas.Bubble_Tile.Clone();
            int Floating()
            {
                // The list is emptied before each search, so the count reflects this search only.
                floating.Clear();
                finder.FindFloatingBubble();
                return floating.Count;
            }
            // Row 1 (odd, half a cell right) keeps only its last cell, which joins (10,0)/(11,0) above and (10,2)/(11,2) below.
            for (int x = 0; x < 10; x++)
                GamePlayDatas.Bubble_Tile[x, 1] = null;
            Assert.Equal(0, Floating());
            GamePlayDatas.Bubble_Tile[10, 1] = null;
            // With all of row 1 gone, the expected count is written as rows of 12 and 11 cells
            // alternating, 46 in all.
            Assert.Equal(12 + 11 + 12 + 11, Floating());

            // Row 2 (even) keeps only its first cell under a whole row 1: it holds the rows below.
            System.Array.Copy(board, GamePlayDatas.Bubble_Tile, board.Length);
            // Row 2 keeps only (0,2); the search must again find nothing floating.
            for (int x = 1; x < 12; x++)
                GamePlayDatas.Bubble_Tile[x, 2] = null;
            Assert.Equal(0, Floating());
        }
    
        [Fact]
        public void StarsFollowTheLevelsThreeScoreThresholds()
        {
            StartLevel(1);
            var score = GameObject.Find("GamePlay_ScoreManager").GetComponent<GamePlay_ScoreManager>();
            var stars = new List<int>();
            // The points add up cumulatively: 1099, 1100, 2149, 2150, 3199, 3200, which sit just
            // below and at each of level 1's thresholds.
            foreach (int points in new[] { 1099, 1, 1049, 1, 1049, 1 })
            {
                score.AddScore(points);
                stars.Add(score.GetStarCount());
            }
            // Level 1: 1100, 2150 and 3200 points.
            Assert.Equal(new[] { 0, 1, 1, 2, 2, 3 }, stars);
        }
    
        [Fact]
        public void Level22TeachesTheHoneyDipperInTwoStepsUntilABubbleIsHit()
        {
            StartLevel(22, me =>
            {
                foreach (var zone in me.Zones.Values) zone.Unlocked = true;
            });
            const string tutorial = "PoolManager/Tutorial_Set(Clone)001";
            // The first step is shown at once and gives way to the second when the hammer is
            // chosen.
            Assert.Contains("Tutorial_Touch_22_1st", Host.Show(tutorial));
            var local = LocalDataManager.Load_LOCAL_INFO();
            // One honey dipper in stock, so the button uses it.
            local.item_3 = 1;
            LocalDataManager.Save_LOCAL_INFO(local, false);

            Host.Send("GamePlay/Bottom_UI/Item_Port_Set/Item_Hammer", "OnClick");
            string shown = Host.Show(tutorial);
            Assert.Contains("Tutorial_Touch_22_2st", shown);
            Assert.DoesNotContain("Tutorial_Touch_22_1st", shown);
            // Hitting a bubble at cell (5,0) finishes the tutorial and records level 22's tutorial
            // as seen.
            Vector2 tapped = GamePlayDatas.Bubble_Tile[5, 0].transform.position;
            TapAt(tapped);
            Host.Wait(3);
            Assert.DoesNotContain("Tutorial_22", Host.Show(tutorial));
            Assert.True(Preference_Manager.GetTutorialView(22));
        }
    
        [Theory]
        [InlineData(12, "Item_LongGuide")]
        [InlineData(26, "Item_Fireball")]
        public void TheLongGuideAndFireballTutorialsCloseWhenTheirItemIsUsed(int level, string item)
        {
            StartLevel(level, me =>
            {
                foreach (var zone in me.Zones.Values) zone.Unlocked = true;
            });
            const string tutorial = "PoolManager/Tutorial_Set(Clone)001";
            Assert.Contains("Tutorial_" + level, Host.Show(tutorial));
            var local = LocalDataManager.Load_LOCAL_INFO();
            // Stock of both items 2 and 5, so either button uses its item.
            local.item_2 = local.item_5 = 1;
            LocalDataManager.Save_LOCAL_INFO(local, false);
            Host.Send("GamePlay/Bottom_UI/Item_Port_Set/" + item, "OnClick");
            Host.Wait(1);
            Assert.DoesNotContain("Tutorial_" + level, Host.Show(tutorial));
            Assert.True(Preference_Manager.GetTutorialView(level));
        }
    
        /// <summary>Ice (level 21) thaws when a bubble beside it pops; smoke (level 23) clears when a bubble lands beside it.</summary>
        [Theory]
        [InlineData(21, Define_GamePlay.ObstacleType.O47)]
        [InlineData(23, Define_GamePlay.ObstacleType.O49)]
        public void IceAndSmokeLeaveABubbleWhenItsNeighbourIsHit(int level, Define_GamePlay.ObstacleType cover)
        {
            StartLevel(level, me =>
            {
                foreach (var zone in me.Zones.Values) zone.Unlocked = true;
            });
            var covered = new List<Bubble>();
            foreach (var b in GamePlayDatas.Bubble_Tile)
                if (b != null && b.CurrentObstacleType == cover) covered.Add(b);
            // Each of the two levels starts with exactly three covered bubbles.
            Assert.Equal(3, covered.Count);
            // Only bubbles that never left the board count (a popped one's object may come back as another bubble).
            bool uncovered = false;
            PlayOut(() =>
            {
                // Bubbles that left the board (PosX below 0, or their cell now holds another
                // object) are dropped before the check, so a reused object is not mistaken for an
                // uncovered one.
                covered.RemoveAll(b => b.PosX < 0 || GamePlayDatas.Bubble_Tile[b.PosX, b.PosY] != b);
                // It is enough for one covered bubble still on the board to have lost its cover
                // after any turn.
                uncovered |= covered.Exists(b => b.CurrentObstacleType != cover);
            });
            Assert.True(uncovered);
        }

        /// <summary>The options' power button, tapped where the open fan shows it: the quit popup.</summary>
        void QuitPopupFromTheOptions()
        {
            // The option button opens the fan, and one second later the power button is tapped
            // where the fan shows it.
            TapAt(GameObject.Find("GamePlay/Top_UI/Btn_Option").transform.position);
            Host.Wait(1);
            TapAt(GameObject.Find("GamePlay/Top_UI/Option_On/btn_Option_Power").transform.position);
        }

        /// <summary>Retries the level from the options' quit popup: the play counts as lost.</summary>
        void RetryFromTheOptions()
        {
            QuitPopupFromTheOptions();
            // Cancel-retry restarts the level, and the loop below waits up to ten seconds for
            // READY.
            Host.Send("Popups/Popup_quit(Clone)001", "OnClickCancelRetry");
            Host.Wait(2);
            for (int wait = 0; wait < 20 && GamePlayDatas.CURRENT_STATE != GamePlayDatas.STATE_READY; wait++)
                Host.Wait(0.5f);
            Settle();
        }

        [Fact]
        public void ThreeFailsInARowFromLevel10OfferTheDontWorryAdAndItsTimedLivesAfterTheStuckOffer()
        {
            // A player of a month: the fourth level-fail row (timed lives) has replaced the others.
            StartLevel(10, me => me.Registered = System.DateTime.Now.AddDays(-30));
            RetryFromTheOptions();
            RetryFromTheOptions();
            // With a single ball left, PlayOut ends after one shot; if that shot doesn't clear the
            // level, it is the third lost play.
            Shooter.Ball_Count = 1;
            PlayOut();
            Retry();
            // Single throws unless exactly one PopupStuck is active; closing it leads to the ad
            // offer.
            Object.FindObjectsOfType<PopupStuck>().Single(p => p.gameObject.activeInHierarchy).SendMessage("OnClickClose");
            Host.Wait(1);
            Assert.Equal(PopupManager.PopupType.AD_DontWorryRainbowPopup, Core.popupManager.currentPopupType);
            var unlimited = LocalDataManager.Load_LOCAL_INFO().heart_unlimited_time;
            Host.Send("Popups/Popup_AD_Dontworry_Rainbow(Clone)001", "OnClickShowAD");
            Settle();
            Assert.Equal(PopupManager.PopupType.AD_DontWorryRainbowResultPopup, Core.popupManager.currentPopupType);
            // An hour of unlimited hearts (their timer may tick once meanwhile).
            Assert.InRange(LocalDataManager.Load_LOCAL_INFO().heart_unlimited_time - unlimited, 3599, 3600);
            Assert.True(Me.AdWatched);
            Host.Escape();
            Host.Wait(6);
            Assert.Equal(GamePlayDatas.STATE_READY, GamePlayDatas.CURRENT_STATE);
        }

        [Fact]
        public void AfterAWeekAFirstLostLevelOffersASurpriseGiftOnce()
        {
            // Registered ten days ago, so the first lost level offers the surprise gift.
            StartLevel(1, me => me.Registered = System.DateTime.Now.AddDays(-10));
            PlayOut();
            Retry();
            Assert.Equal(PopupManager.PopupType.AD_SurpriseFreeGift, Core.popupManager.currentPopupType);
            int dippers = LocalDataManager.Load_LOCAL_INFO().item_3;
            Host.Send("Popups/Popup_AD_SurpriseFreeGift(Clone)001", "OnClickShowAD");
            Host.Wait(4);
            Settle();
            // Watching the ad adds one honey dipper (item_3) to the stock.
            Assert.Equal(dippers + 1, LocalDataManager.Load_LOCAL_INFO().item_3);
            Assert.Equal(PopupManager.PopupType.AD_SurpriseFreeGiftResult, Core.popupManager.currentPopupType);
            Host.Escape();

            // Lost again: a plain retry.
            Shooter.Ball_Count = 1;
            PlayOut();
            Retry();
            Assert.Equal(GamePlayDatas.STATE_READY, GamePlayDatas.CURRENT_STATE);
        }

        [Fact]
        public void LeavingTheMapForTheTitleAfterThreePlaysFromLevel10AsksToWaitWithAnAdForAToken()
        {
            StartLevel(10);
            // Three lost plays from the options, then the level is left for the map.
            for (int play = 0; play < 3; play++)
                RetryFromTheOptions();
            QuitPopupFromTheOptions();
            Host.Send("Popups/Popup_quit(Clone)001", "OnClickExit");
            Host.Wait(3);
            Settle();
            // Every popup on the map is closed with Escape, and one more Escape opens the quit
            // popup.
            while (Core.popupManager.currentPopupType != PopupManager.PopupType.None)
                Host.Escape();
            Host.Escape();
            Host.Send("Popups/Popup_quit(Clone)001", "OnClickExit");
            // Exiting after these plays brings the wait-don't-leave ad instead of quitting.
            Assert.Equal(PopupManager.PopupType.AD_WaitDontLeave, Core.popupManager.currentPopupType);
            WatchTheAd("Popups/Popup_AD_WaitDontLeave(Clone)001", PopupManager.PopupType.AD_WaitDontLeaveResult, 1);
        }

        /// <summary>Watches the open popup's ad: its result popup follows, with the tokens it gives on both sides.</summary>
        void WatchTheAd(string popup, PopupManager.PopupType result, int tokens)
        {
            // Read before the ad, so the tokens it gives are checked as an exact difference on the
            // server and locally.
            int before = Me.Ticket;
            Host.Send(popup, "OnClickShowAD");
            Settle();
            Assert.Equal(result, Core.popupManager.currentPopupType);
            Assert.Equal((before + tokens, before + tokens), (Me.Ticket, LocalDataManager.Load_USER_INFO().ticket));
        }

        [Fact]
        public void AThirdClearInARowFromLevel30BringsTheBonusItemAdBeforeTheNextStartPopup()
        {
            StartLevel(33, PastTheGates);
            // The two clears before this one in the session.
            ADConditionManager.Instance.nLevelStraitClearCounter = 2;
            PlayOut();
            Host.Send("Popups/Popup_Completed(Clone)001/Btn_Ok", "OnClick");
            Host.Wait(5);
            Settle();
            Assert.Equal(PopupManager.PopupType.AD_BonusItem, Core.popupManager.currentPopupType);
            // The bonus ad gives 2 tokens, and closing its result opens the next level's start
            // popup.
            WatchTheAd("Popups/Popup_AD_BonusItem(Clone)001", PopupManager.PopupType.AD_BonusItemResult, 2);
            Host.Send("Popups/Popup_AD_BonusItem_Result(Clone)001/Btn_Close", "OnClick");
            Assert.Contains("Popup_Title \"Level 34\"", Host.Show("Popups/Popup_Levelstart(Clone)001"));
        }

        [Fact]
        public void AfterTheServersNumberOfPlaysAnInterstitialIsWatchedOnceBeforeTheMap()
        {
            StartLevel(2, me =>
            {
                me.Registered = System.DateTime.Now.AddDays(-10);
                // The server's interstitial view_count is set to 1, so this play reaches it.
                Server.Game["interstitial"]["view_count"] = 1;
            });
            // Clearing the logged events and noting the shown count lets the test attribute
            // exactly one interstitial to this clear.
            Facebook.Unity.FB.LoggedEvents.Clear();
            int shown = IronSource.Agent.ShownCount;
            PlayOut();
            Host.Send("Popups/Popup_Completed(Clone)001/Btn_Ok", "OnClick");
            Host.Wait(3);
            Settle();
            Assert.Equal(shown + 1, IronSource.Agent.ShownCount);
            // Watched through: reported finished, not closed as well.
            var states = Facebook.Unity.FB.LoggedEvents.Where(e => e.name == "AD_INTERSTITIAL").Select(e => (string)e.parameters["ad_state"]).ToList();
            Assert.Contains("WATCH_AD_FINISH", states);
            Assert.DoesNotContain("WATCH_AD_CLOSE", states);
            Assert.Equal(SceneManager.SceneType.WorldMap, Core.sceneManager.currentSceneType);
        }
    }
}
