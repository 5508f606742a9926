// Stand-in game server's endpoints: each reply is computed from the request and the user's state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class StandInServer
    {
        /// <summary>One player's state as the server keeps it.</summary>
        public class User
        {
            public string Uid, DeviceId, FacebookId, Name = "";
            public int Gid = 1, StarPoint, Ticket, MaxHeart = 5, Honey, LikeApp, Order;
            public long StartUnixTime;
            public DateTime Registered = DateTime.Now, LastSeen = DateTime.Now;
            public bool Welcome, Paying, AdWatched;
            public readonly Dictionary<int, (int best, int stars)> Games = new Dictionary<int, (int, int)>();
            public readonly Dictionary<int, Zone> Zones = new Dictionary<int, Zone>();
            public int DailyDay = 1;
            public bool DailyTaken;
            public DateTime DailyTakenOn;
            public readonly Dictionary<int, (int level, DateTime freeUntil)> Pets = new Dictionary<int, (int, DateTime)>();
            public readonly List<string> FreePets = new List<string>();
            public DateTime FreeSpinAt = DateTime.MinValue;
            public DateTime DailyDealAt = DateTime.MinValue;
            public bool DailyDealAd = true;
            /// <summary>Messages waiting: (from Facebook id, action req|send, type heart|key|ticket).</summary>
            public readonly List<(string from, string action, string type)> Inbox = new List<(string, string, string)>();
            public readonly List<string> Invited = new List<string>();
            public readonly List<string> Posts = new List<string>();
        }

        public class Zone
        {
            public int Zid, OpenKeys = 3, Keys;
            public bool Unlocked;
            public DateTime NextFreeKey;
            public string[] SendUid = new string[0];
        }

        readonly Dictionary<string, User> users = new Dictionary<string, User>();
        readonly Dictionary<string, string> sessions = new Dictionary<string, string>();
        readonly Random random = new Random();
        JObject game;
        readonly Dictionary<string, JObject> spec = new Dictionary<string, JObject>();
        int nextUid = 1001;

        /// <summary>The users the server knows, by uid.</summary>
        public IReadOnlyDictionary<string, User> Users => users;
        /// <summary>A spec table as served: {"version": n, "items": [...]}; a test may raise its version.</summary>
        public JObject Spec(string name) => spec[name];
        /// <summary>The game's settings as served (game.json); a test may change them.</summary>
        public JObject Game => game;

        static readonly string[] TableNames = { "spec_option", "spec_game_map_m", "spec_game_zone_m", "spec_honey_price", "spec_item_m",
            "spec_daily_reward_m", "spec_pet_m", "spec_pet_level_m", "spec_package_price_m", "spec_package_item_m", "spec_item_price_m" };

        partial void AddEndpoints()
        {
            game = Data("game.json");
            foreach (var name in TableNames) spec[name] = Data(Path.Combine("spec", name + ".json"));
            endpoints["m_json_auth.php"] = Auth;
            endpoints["m_json_fb_login.php"] = Signed(FacebookLogin);
            endpoints["m_json_schema_data.php"] = Signed(SchemaData);
            endpoints["m_json_gameinfo.php"] = Signed(GameInfo);
            endpoints["m_json_game_data.php"] = Signed(GameData);
            endpoints["m_json_game_rank.php"] = Signed(GameRank);
            endpoints["m_json_daily_reward.php"] = Signed(DailyReward);
            endpoints["m_json_exchange_honey.php"] = Signed((f, u) => Exchange(f, u, false));
            endpoints["m_json_exchange_ticket.php"] = Signed((f, u) => Exchange(f, u, true));
            endpoints["m_json_pet_free.php"] = Signed(PetFree);
            endpoints["m_json_gift_get.php"] = Signed(GiftGet);
            endpoints["m_json_gift_send.php"] = Signed(GiftSend);
            endpoints["m_json_invite.php"] = Signed(Invite);
            endpoints["m_json_message.php"] = Signed(Message);
            endpoints["m_json_buy_credit.php"] = Signed(BuyCredit);
            endpoints["m_json_ad_reward.php"] = Signed(AdReward);
            endpoints["m_json_welcome.php"] = Signed(WelcomeBack);
            endpoints["m_json_token_shop.php"] = Signed(TokenShop);
            endpoints["m_json_spin.php"] = Signed(Spin);
            endpoints["m_json_opengraph.php"] = Signed(OpenGraph);
            foreach (var notice in game["notices"])
                endpoints[(string)notice["image"]] = form => BlankPng;
        }

        // ---- sessions ----

        /// <summary>A notice banner: a blank 1x1 picture.</summary>
        static readonly byte[] BlankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR4nGNgYGBgAAAABQABpfZFQAAAAABJRU5ErkJggg==");

        static string Field(Dictionary<string, string> form, string key) => form.TryGetValue(key, out var v) ? v : "";

        /// <summary>An endpoint that answers for the player of the request's session; an unknown session is an error.</summary>
        Func<Dictionary<string, string>, object> Signed(Func<Dictionary<string, string>, User, object> handler) => form =>
            sessions.TryGetValue(Field(form, "signed_key"), out var uid) && users.TryGetValue(uid, out var user)
                ? handler(form, user) : Error("unknown session");

        JObject Reply(User user, JObject body)
        {
            body["network_result"] = (++user.Order).ToString();
            body["ca_command"] = "";
            return body;
        }

        static JObject Error(string command) => new JObject { ["network_result"] = "0", ["ca_command"] = command, ["result"] = "0" };

        object Auth(Dictionary<string, string> form)
        {
            string device = Field(form, "device_id");
            if (device == "") return Error("no device_id");
            var user = users.Values.Where(u => u.DeviceId == device).OrderByDescending(u => u.LastSeen).FirstOrDefault();
            bool first = user == null;
            if (first)
            {
                var start = (JObject)game["new_user"];
                user = new User
                {
                    Uid = (nextUid++).ToString(), DeviceId = device, Gid = (int)start["gid"], StarPoint = (int)start["star_point"],
                    Ticket = (int)start["ticket"], MaxHeart = (int)start["max_heart"], Honey = (int)start["fb_credit"], LikeApp = (int)start["like_app"],
                    StartUnixTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds()
                };
                users[user.Uid] = user;
            }
            user.Welcome |= (DateTime.Now - user.LastSeen).TotalDays >= (int)game["welcome"]["after_days_away"];
            user.LastSeen = DateTime.Now;
            string key = Guid.NewGuid().ToString("N");
            sessions[key] = user.Uid;
            return Reply(user, new JObject
            {
                ["ca_mobile_auth"] = new JObject { ["signed_key"] = key },
                ["is_first_login"] = first ? "1" : "0",
                ["data_version_info"] = new JArray(TableNames.Select(n => new JArray(n, ((int)spec[n]["version"]).ToString())))
            });
        }

        /// <summary>Links the session's player to a Facebook account: a known account becomes the session's
        /// player, and the device's from now on.</summary>
        object FacebookLogin(Dictionary<string, string> form, User user)
        {
            string fbId = Field(form, "fb_id");
            if (fbId == "") return Reply(user, new JObject { ["state"] = "fail" });
            var linked = users.Values.FirstOrDefault(u => u.FacebookId == fbId);
            if (linked == null)
            {
                linked = user;
                linked.FacebookId = fbId;
            }
            linked.DeviceId = user.DeviceId;
            linked.LastSeen = DateTime.Now.AddTicks(1);
            sessions[Field(form, "signed_key")] = linked.Uid;
            return Reply(linked, new JObject { ["state"] = "success" });
        }

        /// <summary>The spec tables the request names (those newer than the player's), and the spin wheel.</summary>
        object SchemaData(Dictionary<string, string> form, User user)
        {
            var wanted = JObject.Parse(Field(form, "version") is var v && v != "" ? v : "{}");
            var data = new JObject();
            var statics = new JObject { ["respin"] = new JObject { ["price"] = game["respin"]["price"], ["wheel"] = game["respin"]["wheel"] } };
            foreach (var table in wanted.Properties().Select(p => p.Name).Where(spec.ContainsKey))
            {
                var items = spec[table]["items"].DeepClone();
                switch (table)
                {
                    case "spec_honey_price": statics["spec_honey_price_m"] = items; break;
                    case "spec_pet_m": case "spec_pet_level_m": statics[table] = items; break;
                    default: data[table] = items; break;
                }
            }
            return Reply(user, new JObject { ["data"] = data, ["static"] = statics });
        }

        JObject SpecItem(string table, string keyField, string key) =>
            spec[table]["items"].OfType<JObject>().FirstOrDefault(i => (string)i[keyField] == key);

        Zone ZoneOf(User user, int zid)
        {
            if (!user.Zones.TryGetValue(zid, out var zone))
            {
                var spec = SpecItem("spec_game_zone_m", "zid", zid.ToString());
                int open = spec == null ? 3 : int.Parse((string)spec["open_key_cnt"]);
                zone = new Zone { Zid = zid, OpenKeys = open, Unlocked = false, SendUid = Enumerable.Repeat("0", open).ToArray(), NextFreeKey = DateTime.Now.AddSeconds(KeyWait(zid)) };
                user.Zones[zid] = zone;
            }
            return zone;
        }

        int KeyWait(int zid) => int.Parse((string)SpecItem("spec_game_zone_m", "zid", zid.ToString())?["key_waiting_time"] ?? "3600");

        /// <summary>A locked gate gives a free key each time its waiting time passes.</summary>
        void GiveFreeKeys(Zone zone)
        {
            while (!zone.Unlocked && zone.Keys < zone.OpenKeys && DateTime.Now >= zone.NextFreeKey)
            {
                AddKey(zone, "-1");
                zone.NextFreeKey = zone.NextFreeKey.AddSeconds(KeyWait(zone.Zid));
            }
        }

        static void AddKey(Zone zone, string from)
        {
            if (zone.Keys >= zone.OpenKeys) return;
            zone.SendUid[zone.Keys] = from;
            zone.Keys++;
        }

        static void FillKeys(Zone zone)
        {
            while (zone.Keys < zone.OpenKeys) AddKey(zone, "-1");
        }

        JObject ZoneJson(Zone zone) => new JObject
        {
            ["zid"] = zone.Zid.ToString(),
            ["stage_unlock"] = zone.Unlocked ? "1" : "0",
            ["open_key_cnt"] = zone.OpenKeys.ToString(),
            ["key_cnt"] = zone.Keys.ToString(),
            ["freekey_time"] = Math.Max(0, (int)(zone.NextFreeKey - DateTime.Now).TotalSeconds).ToString(),
            ["send_uid"] = new JArray(zone.SendUid)
        };

        JObject Info(User user, bool withMessage)
        {
            var info = new JObject
            {
                ["uid"] = user.Uid, ["gid"] = user.Gid.ToString(), ["star_point"] = user.StarPoint.ToString(), ["ticket"] = user.Ticket.ToString(),
                ["max_heart"] = user.MaxHeart.ToString(), ["fb_credit"] = user.Honey.ToString(), ["like_app"] = user.LikeApp.ToString(),
                ["start_unix_time"] = user.StartUnixTime.ToString()
            };
            if (withMessage)
            {
                info["message"] = user.Inbox.Count.ToString();
                info["wdate"] = user.Registered.ToString("yyyy-MM-dd HH:mm:ss");
            }
            return info;
        }

        /// <summary>The typed USER_INFO some replies carry (numbers as numbers).</summary>
        static JObject TypedInfo(User user) => new JObject
        {
            ["uid"] = user.Uid, ["gid"] = user.Gid, ["star_point"] = user.StarPoint, ["ticket"] = user.Ticket, ["max_heart"] = user.MaxHeart,
            ["fb_credit"] = user.Honey.ToString(), ["like_app"] = user.LikeApp, ["start_unix_time"] = user.StartUnixTime.ToString(),
            ["message"] = user.Inbox.Count.ToString()
        };

        /// <summary>A new day makes the next daily reward ready.</summary>
        void RollDaily(User user)
        {
            if (!user.DailyTaken || user.DailyTakenOn.Date >= DateTime.Now.Date) return;
            user.DailyTaken = false;
            int days = spec["spec_daily_reward_m"]["items"].Count();
            user.DailyDay = user.DailyDay % days + 1;
        }

        /// <summary>The timed event package: on sale for its days from the player's registration.</summary>
        JObject SaleInfo(User user)
        {
            var sale = game["sale_event"];
            long start = new DateTimeOffset(user.Registered).ToUnixTimeSeconds(), end = start + (int)sale["days"] * 86400;
            return new JObject
            {
                ["enabled"] = true, ["product_id"] = sale["product_id"], ["product_name"] = sale["product_name"], ["start_time"] = start, ["end_time"] = end,
                ["left_time"] = Math.Max(0, end - DateTimeOffset.Now.ToUnixTimeSeconds()), ["ev_paying_user"] = user.Paying, ["min_version"] = 0
            };
        }

        object GameInfo(Dictionary<string, string> form, User user)
        {
            RollDaily(user);
            var friendIds = Field(form, "app_users").Split(',', StringSplitOptions.RemoveEmptyEntries);
            var friends = users.Values.Where(u => u.FacebookId != null && friendIds.Contains(u.FacebookId));
            foreach (var zone in user.Zones.Values) GiveFreeKeys(zone);
            // Every gate the player has reached (the first from the start).
            for (int zid = 1; zid <= Math.Max(1, (user.Gid - 1) / 10); zid++) ZoneOf(user, zid);
            var shop = (JArray)game["token_shop"].DeepClone();
            var deal = (JObject)shop[0];
            deal["purchase_left_time"] = Math.Max(0, (long)(user.DailyDealAt - DateTime.Now).TotalSeconds);
            deal["enable_ad"] = user.DailyDealAd;
            bool welcome = user.Welcome;
            var interstitial = (JObject)game["interstitial"].DeepClone();
            interstitial["start_date"] = user.Registered.ToString("yyyy-MM-dd HH:mm:ss");
            return Reply(user, new JObject
            {
                ["user"] = new JObject
                {
                    ["info"] = Info(user, true),
                    ["game"] = new JArray(user.Games.Select(g => new JObject { ["gid"] = g.Key.ToString(), ["best_score"] = g.Value.best.ToString(), ["star_point"] = g.Value.stars.ToString() })),
                    ["game_zone"] = new JArray(user.Zones.Values.OrderBy(z => z.Zid).Select(ZoneJson)),
                    ["app_friends"] = new JArray(friends.Select(f => new JObject { ["uid"] = f.FacebookId, ["gid"] = f.Gid.ToString(), ["star_point"] = f.StarPoint.ToString(), ["fb_name"] = f.Name, ["fb_imgsrc"] = "" })),
                    ["daily_reward"] = new JObject { ["days"] = user.DailyDay.ToString(), ["r_get"] = user.DailyTaken ? "1" : "0" },
                    ["pet"] = new JArray(user.Pets.Select(p => PetJson(p.Key, p.Value)).Concat(OfferedTrials(user))),
                    ["pet_free"] = new JArray(user.FreePets),
                    ["pack_chk"] = "0",
                    ["is_paying_user"] = user.Paying ? "1" : "0"
                },
                ["ad_reward"] = new JObject { ["watched"] = user.AdWatched ? "1" : "0", ["user_reward"] = game["ad_reward"].DeepClone() },
                ["interstitial"] = interstitial,
                ["notice"] = new JObject
                {
                    ["enabled"] = game["notices"].Any(),
                    ["list"] = new JArray(game["notices"].Select(n => new JObject
                    {
                        ["seq"] = n["seq"], ["title_img"] = Url + (string)n["image"], ["description"] = n["description"],
                        ["notice_type"] = n["notice_type"], ["lines"] = n["lines"], ["link_url"] = n["link_url"]
                    }))
                },
                ["welcome"] = welcome ? 1 : 0,
                ["respin"] = new JObject { ["free_spin"] = DateTime.Now >= user.FreeSpinAt ? 1 : 0, ["cool_time"] = Math.Max(0, (long)(user.FreeSpinAt - DateTime.Now).TotalSeconds) },
                ["token_shop"] = new JObject { ["enabled"] = true, ["product_list"] = shop },
                ["is_fb_login"] = user.FacebookId != null ? "1" : "0",
                ["event"] = new JObject { ["sale_info"] = SaleInfo(user) }
            });
        }

        /// <summary>A free pet not tried yet is offered as a level-0 pet with its trial time still whole.</summary>
        IEnumerable<JObject> OfferedTrials(User user) => spec["spec_pet_m"]["items"].OfType<JObject>()
            .Where(p => (string)p["is_free"] == "1" && !user.FreePets.Contains((string)p["p_idx"]) && !user.Pets.ContainsKey(int.Parse((string)p["p_idx"])))
            .Select(p => new JObject { ["p_idx"] = p["p_idx"], ["p_lv"] = "0", ["free_end_time"] = ((int)game["free_pet_seconds"]).ToString() });

        /// <summary>A pet's record; a pet tried for free and not bought is back at level 0 when its time is up.</summary>
        static JObject PetJson(int idx, (int level, DateTime freeUntil) pet) => new JObject
        {
            ["p_idx"] = idx.ToString(), ["p_lv"] = (pet.freeUntil != DateTime.MinValue && pet.freeUntil < DateTime.Now ? 0 : pet.level).ToString(),
            ["free_end_time"] = Math.Max(0, (int)(pet.freeUntil - DateTime.Now).TotalSeconds).ToString()
        };

        /// <summary>Game events: start, end (a clear raises the player's level and pays its stars' tokens), item use, gate check, gate open.</summary>
        object GameData(Dictionary<string, string> form, User user)
        {
            var reply = new JObject { ["result"] = "1" };
            foreach (var e in JArray.Parse(Field(form, "game_data") is var d && d != "" ? d : "[]").OfType<JObject>())
            {
                string pt = (string)e["pt"];
                if (pt == "ge" && (string)e["result"] == "1")
                {
                    int gid = int.Parse((string)e["gid"]);
                    int score = int.Parse((string)e["score"] ?? "0");
                    var map = SpecItem("spec_game_map_m", "gid", gid.ToString());
                    int stars = map == null ? 1 : 1 + (score >= int.Parse((string)map["star_point_2"]) ? 1 : 0) + (score >= int.Parse((string)map["star_point_3"]) ? 1 : 0);
                    user.Games.TryGetValue(gid, out var old);
                    user.Games[gid] = (Math.Max(old.best, score), Math.Max(old.stars, stars));
                    user.StarPoint = user.Games.Values.Sum(g => g.stars);
                    if (map != null) user.Ticket += int.Parse((string)map["star_reward_" + stars]);
                    if (gid == user.Gid)
                    {
                        user.Gid++;
                        // Reaching a gate's level: the reply brings that gate's zone.
                        if (user.Gid % 10 == 1) reply["game_zone"] = new JArray(ZoneJson(ZoneOf(user, user.Gid / 10)));
                    }
                }
                else if (pt == "ck")
                {
                    var zone = ZoneOf(user, int.Parse((string)e["zid"]));
                    GiveFreeKeys(zone);
                    reply["game_zone"] = new JArray(ZoneJson(zone));
                }
                else if (pt == "ot")
                {
                    ZoneOf(user, int.Parse((string)e["zid"])).Unlocked = true;
                }
            }
            return Reply(user, reply);
        }

        /// <summary>The scores of the player and the friends named, best first; each uid is a Facebook id.</summary>
        object GameRank(Dictionary<string, string> form, User user)
        {
            int gid = int.Parse(Field(form, "gid"));
            var ids = Field(form, "app_users").Split(',', StringSplitOptions.RemoveEmptyEntries).Append(user.FacebookId).ToHashSet();
            var rank = users.Values.Where(u => u.FacebookId != null && ids.Contains(u.FacebookId) && u.Games.ContainsKey(gid))
                .OrderByDescending(u => u.Games[gid].best)
                .Select(u => new JObject { ["uid"] = u.FacebookId, ["score"] = u.Games[gid].best.ToString() });
            return Reply(user, new JObject { ["rank"] = new JArray(rank), ["gid"] = gid.ToString() });
        }

        object DailyReward(Dictionary<string, string> form, User user)
        {
            RollDaily(user);
            var reward = new JObject { ["days"] = user.DailyDay.ToString(), ["r_get"] = "1" };
            if (!user.DailyTaken)
            {
                var item = SpecItem("spec_daily_reward_m", "r_day", user.DailyDay.ToString());
                reward["r_type"] = item["r_type"]; reward["r_idx"] = item["r_idx"]; reward["r_cnt"] = item["r_cnt"];
                int count = int.Parse((string)item["r_cnt"]);
                if ((string)item["r_type"] == "honey") user.Honey += count;
                if ((string)item["r_type"] == "ticket") user.Ticket += count;
                user.DailyTaken = true;
                user.DailyTakenOn = DateTime.Now;
            }
            return Reply(user, new JObject { ["daily_reward"] = reward, ["myinfo"] = TypedInfo(user) });
        }

        /// <summary>Spends honey (or tokens) on an item, a gate's keys or a pet: "-1" when the balance is too small.</summary>
        object Exchange(Dictionary<string, string> form, User user, bool tokens)
        {
            string type = Field(form, "target_type"), target = Field(form, "target_id"), action = Field(form, "action");
            JObject Failed(string result) => Reply(user, new JObject { ["result"] = result, ["myinfo"] = Info(user, false) });
            int price, count = 0;
            JObject pet = null;
            switch (type)
            {
                case "item":
                    var item = SpecItem("spec_item_m", "iid", target);
                    var tier = Field(form, "p_idx") == "" ? null : SpecItem("spec_item_price_m", "p_idx", Field(form, "p_idx"));
                    if (item == null || tokens) return Failed("0");
                    bool sale = (string)item["onsale"] != "0";
                    var row = tier ?? item;
                    price = int.Parse((string)(tier != null ? row["sale_price"] : row["normal_price"]));
                    count = int.Parse((string)row[sale ? "sale_cnt" : "normal_cnt"]);
                    break;
                case "key":
                    var zoneSpec = SpecItem("spec_game_zone_m", "zid", target);
                    if (zoneSpec == null) return Failed("0");
                    price = int.Parse((string)zoneSpec[tokens ? "key_t_price" : "key_price"]);
                    break;
                case "pet":
                    int idx = int.Parse(target);
                    user.Pets.TryGetValue(idx, out var owned);
                    var petSpec = SpecItem("spec_pet_m", "p_idx", target);
                    var levelSpec = spec["spec_pet_level_m"]["items"].OfType<JObject>().FirstOrDefault(l => (string)l["p_idx"] == target && (string)l["p_lv"] == owned.level.ToString());
                    if (petSpec == null || action == "upg" && (levelSpec == null || owned.level >= 3))
                        return Failed("0");
                    price = action == "upg" ? int.Parse((string)levelSpec[tokens ? "pl_upg_ticket" : "pl_upg_honey"]) : int.Parse((string)petSpec[tokens ? "buy_ticket" : "buy_honey"]);
                    break;
                default:
                    return Failed("0");
            }
            if ((tokens ? user.Ticket : user.Honey) < price)
                return Failed("-1");
            if (tokens) user.Ticket -= price; else user.Honey -= price;

            var reply = new JObject { ["result"] = "1" };
            if (type == "item") reply["item"] = new JArray(new JObject { ["iid"] = target, ["cnt"] = count.ToString(), ["valid_time"] = "0" });
            if (type == "key")
            {
                var zone = ZoneOf(user, int.Parse(target));
                FillKeys(zone);
                reply["game_zone"] = ZoneJson(zone);
            }
            if (type == "pet")
            {
                int idx = int.Parse(target);
                user.Pets.TryGetValue(idx, out var owned);
                user.Pets[idx] = (action == "upg" ? owned.level + 1 : Math.Max(1, owned.level), DateTime.MinValue);
                reply["pet"] = PetJson(idx, user.Pets[idx]);
            }
            reply["myinfo"] = Info(user, false);
            return Reply(user, reply);
        }

        /// <summary>A pet that is free to try, once: it plays at level 1 for a while.</summary>
        object PetFree(Dictionary<string, string> form, User user)
        {
            string idx = Field(form, "p_idx");
            var petSpec = SpecItem("spec_pet_m", "p_idx", idx);
            if (petSpec == null || (string)petSpec["is_free"] != "1" || user.FreePets.Contains(idx))
                return Reply(user, new JObject { ["result"] = "0" });
            user.FreePets.Add(idx);
            user.Pets[int.Parse(idx)] = (1, DateTime.Now.AddSeconds((int)game["free_pet_seconds"]));
            return Reply(user, new JObject { ["result"] = "1", ["pet"] = PetJson(int.Parse(idx), user.Pets[int.Parse(idx)]) });
        }

        User ByFacebook(string fbId) => users.Values.FirstOrDefault(u => u.FacebookId == fbId);

        /// <summary>Takes the gifts the named friends sent: lives, a gate key each, or tokens.</summary>
        object GiftGet(Dictionary<string, string> form, User user)
        {
            string type = Field(form, "send_type");
            var from = Field(form, "s_uid").Split(',', StringSplitOptions.RemoveEmptyEntries);
            int taken = user.Inbox.RemoveAll(m => m.action == "send" && m.type == type && from.Contains(m.from));
            var reply = new JObject();
            if (type == "ticket") user.Ticket += taken * (int)game["gift_ticket"];
            if (type == "key")
            {
                var zone = user.Zones.Values.Where(z => !z.Unlocked).OrderBy(z => z.Zid).FirstOrDefault();
                if (zone != null)
                {
                    foreach (var f in from.Take(taken)) AddKey(zone, f);
                    reply["game_zone"] = ZoneJson(zone);
                }
            }
            if (type == "heart") reply["myinfo"] = TypedInfo(user);
            return Reply(user, reply);
        }

        /// <summary>Sends gifts, or asks for them, to friends by Facebook id; they find it in their messages.</summary>
        object GiftSend(Dictionary<string, string> form, User user)
        {
            if (user.FacebookId == null) return Error("not signed in to Facebook");
            string action = Field(form, "action_type"), type = Field(form, "send_type");
            var sent = new JArray();
            foreach (var id in Field(form, "s_uid").Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                var friend = ByFacebook(id);
                if (friend == null) continue;
                friend.Inbox.Add((user.FacebookId, action, type));
                if (action == "send") user.Inbox.RemoveAll(m => m.from == id && m.action == "req" && m.type == type);
                sent.Add(id);
            }
            return Reply(user, new JObject { ["send_uid"] = sent });
        }

        object Invite(Dictionary<string, string> form, User user)
        {
            user.Invited.AddRange(Field(form, "ids").Split(',', StringSplitOptions.RemoveEmptyEntries));
            return Reply(user, new JObject());
        }

        object Message(Dictionary<string, string> form, User user)
        {
            var msg = user.Inbox.GroupBy(m => (m.action, m.type))
                .Select(g => new JObject { ["action"] = g.Key.action, ["type"] = g.Key.type, ["send_uid"] = new JArray(g.Select(m => m.from)) });
            return Reply(user, new JObject { ["msg"] = new JArray(msg) });
        }

        /// <summary>Purchases are never verified here: the answer is always "not verified", the balance unchanged.</summary>
        object BuyCredit(Dictionary<string, string> form, User user)
        {
            return Reply(user, new JObject { ["verified"] = "0", ["myinfo"] = TypedInfo(user) });
        }

        /// <summary>A watched ad's reward: tokens go to the balance, the retry wheel gets a slot.</summary>
        object AdReward(Dictionary<string, string> form, User user)
        {
            var reward = game["ad_reward"][Field(form, "reward_id")] as JObject;
            if (reward == null) return Error("unknown reward");
            var reply = new JObject { ["ticket"] = 0, ["reward_spin_idx"] = 0 };
            if (Field(form, "ad_watched") == "1")
            {
                user.AdWatched = true;
                int tokens = (int?)reward["rewards"]["Token"] ?? 0;
                user.Ticket += tokens;
                reply["ticket"] = tokens;
                if (Field(form, "reward_id") == "10") reply["reward_spin_idx"] = random.Next(1, 9);
            }
            return Reply(user, reply);
        }

        /// <summary>The gift for a player who was away: more honey after watching an ad; once per return.</summary>
        object WelcomeBack(Dictionary<string, string> form, User user)
        {
            if (!user.Welcome) return Reply(user, new JObject { ["result"] = 0, ["fb_credit"] = user.Honey });
            user.Welcome = false;
            user.Honey += (int)game["welcome"][Field(form, "ad_show") == "1" ? "honey_with_ad" : "honey"];
            return Reply(user, new JObject { ["result"] = 1, ["fb_credit"] = user.Honey });
        }

        /// <summary>Token shop: "buy" spends tokens (the daily deal then waits a day), "reset" (after an ad) makes the deal ready again.</summary>
        object TokenShop(Dictionary<string, string> form, User user)
        {
            int productId = int.Parse(Field(form, "product_id"));
            var product = game["token_shop"].OfType<JObject>().FirstOrDefault(p => (int)p["product_id"] == productId);
            long left() => Math.Max(0, (long)(user.DailyDealAt - DateTime.Now).TotalSeconds);
            if (product == null) return Reply(user, new JObject { ["token"] = user.Ticket, ["purchase_left_time"] = left(), ["result"] = false });
            if (Field(form, "purchase_type") == "reset")
            {
                if (productId != 1 || !user.DailyDealAd) return Reply(user, new JObject { ["token"] = user.Ticket, ["purchase_left_time"] = left(), ["result"] = false });
                user.DailyDealAt = DateTime.MinValue;
                user.DailyDealAd = false;
                return Reply(user, new JObject { ["token"] = user.Ticket, ["purchase_left_time"] = 0, ["result"] = true });
            }
            int price = (int)product["token_price"];
            bool ok = user.Ticket >= price && (productId != 1 || left() == 0);
            if (ok)
            {
                user.Ticket -= price;
                if (productId == 1) user.DailyDealAt = DateTime.Now.AddSeconds((int)game["daily_deal_seconds"]);
            }
            return Reply(user, new JObject { ["token"] = user.Ticket, ["purchase_left_time"] = left(), ["result"] = ok });
        }

        /// <summary>The retry wheel: spin type "0" is the free spin (once per cool time), "1" costs honey.</summary>
        object Spin(Dictionary<string, string> form, User user)
        {
            bool free = Field(form, "spin_type") == "0";
            int price = (int)game["respin"]["price"];
            if (free ? DateTime.Now < user.FreeSpinAt : user.Honey < price)
                return Reply(user, new JObject { ["result"] = "0", ["credit"] = user.Honey, ["reward_idx"] = 0, ["cool_time"] = Math.Max(0, (long)(user.FreeSpinAt - DateTime.Now).TotalSeconds) });
            if (free) user.FreeSpinAt = DateTime.Now.AddSeconds((int)game["respin"]["cool_time"]);
            else user.Honey -= price;
            return Reply(user, new JObject
            {
                ["result"] = "1", ["credit"] = user.Honey, ["reward_idx"] = random.Next(1, 9),
                ["cool_time"] = Math.Max(0, (long)(user.FreeSpinAt - DateTime.Now).TotalSeconds)
            });
        }

        /// <summary>A story the player shares (a level cleared, a gate opened), kept with the player.</summary>
        object OpenGraph(Dictionary<string, string> form, User user)
        {
            user.Posts.Add(Field(form, "type") + ":" + Field(form, "level") + ":" + Field(form, "star"));
            return Reply(user, new JObject { ["result"] = "1" });
        }
    }
}
