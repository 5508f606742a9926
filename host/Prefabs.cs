// The pool prefabs the game spawns, as blank placeholders: each has the name the game asks for and
// the components the game reads from it (its main component first, as PopupManager takes the first
// MonoBehaviour of a popup as the popup).
using System;
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using UnityEngine;

namespace DorteRia.Host
{
    /// <summary>
    /// Builds blank placeholder prefabs under one hidden holder and registers most of them into two
    /// spawn pools, keyed by object name. The steps in Register run in a fixed order: a prefab must
    /// be added before any later step looks it up through pool.prefabs, and every popup must exist
    /// before its buttons, fields and scroll areas are wired.
    /// </summary>
    public static class Prefabs
    {
        /// <summary>
        /// The key is the prefab name. The array lists the components added to its root, in order.
        /// An empty array gives a popup root with no game component, though it still gets a close
        /// button like every other entry.
        /// </summary>
        static readonly Dictionary<string, Type[]> popups = new Dictionary<string, Type[]>
        {
            { "Popup_Life_Store", new[] { typeof(Popup_Life_Store) } },
            { "Popup_Invite", new Type[0] },
            { "Popup_Invite_Scrollable", new[] { typeof(Popup_Invite_Scrollable) } },
            { "Popup_Honey_Store", new[] { typeof(Popup_Honey_Store) } },
            { "Popup_Levelstart", new Type[0] },
            { "Popup_Askforlives", new Type[0] },
            { "Popup_Askforlives_Scrollable", new[] { typeof(Popup_AskForLives_Scrollable) } },
            { "Popup_Unlock", new[] { typeof(Popup_Unlock) } },
            { "Popup_Messagecenter", new Type[0] },
            { "Popup_Messagecenter_Scrollable", new[] { typeof(Popup_MessageCenter_Scrollable) } },
            { "Popup_Congratulations", new[] { typeof(Popup_Congratulations) } },
            { "Popup_Completed", new[] { typeof(PopupCompleted) } },
            { "Popup_Failed", new[] { typeof(PopupFailed) } },
            { "Popup_Connectlost", new[] { typeof(Popup_Connectlost) } },
            { "Popup_quit", new[] { typeof(Popup_Quit) } },
            { "Popup_Update", new[] { typeof(Popup_Update) } },
            { "Popup_Askfortokens_Scrollable", new[] { typeof(Popup_AskForTokens_Scrollable) } },
            { "Popup_Rate_Me", new[] { typeof(Popup_RateMe) } },
            { "Popup_Daily_Bonus", new[] { typeof(Popup_DailyBonus) } },
            { "Popup_Buggle_Friends", new[] { typeof(PopupBuggleFriends) } },
            { "Popup_fail_LowPoint", new[] { typeof(Popup_fail_LowPoint) } },
            { "Popup_StarterPack", new[] { typeof(Popup_StarterPack) } },
            { "Popup_CrossPromotion", new[] { typeof(Popup_CrossPromotion) } },
            { "Popup_Stuck_HoneyDipper", new[] { typeof(PopupStuck) } },
            { "Popup_Stuck_LongGuideLine", new[] { typeof(PopupStuck) } },
            { "Popup_Stuck_Rainbow", new[] { typeof(PopupStuck) } },
            { "Popup_Stuck_Swatter", new[] { typeof(PopupStuck) } },
            { "Popup_Stuck_Fireball", new[] { typeof(PopupStuck) } },
            { "Popup_NewItem_Fireball", new Type[0] },
            { "Popup_AD_Life_Result", new[] { typeof(Popup_LifeAds) } },
            { "Popup_Notice", new[] { typeof(Popup_Notice) } },
            { "Popup_AD_BonusItem", new[] { typeof(Popup_AD_BonusItem) } },
            { "Popup_AD_BonusItem_Result", new[] { typeof(Popup_AD_RewardResult) } },
            { "Popup_AD_PrettyPlease", new[] { typeof(Popup_AD_DefaultPopup) } },
            { "Popup_AD_SurpriseFreeGift", new[] { typeof(Popup_AD_DefaultPopup) } },
            { "Popup_AD_SurpriseFreeGift_Result", new[] { typeof(Popup_AD_RewardResult) } },
            { "Popup_AD_WaitDontLeave", new[] { typeof(Popup_AD_DefaultPopup) } },
            { "Popup_AD_WaitDontLeave_Result", new[] { typeof(Popup_AD_RewardResult) } },
            { "Popup_AD_Dontworry_Line", new[] { typeof(Popup_AD_DefaultPopup) } },
            { "Popup_AD_Dontworry_Line_Result", new[] { typeof(Popup_AD_RewardResult) } },
            { "Popup_AD_Dontworry_Rainbow", new[] { typeof(Popup_AD_DefaultPopup) } },
            { "Popup_AD_Dontworry_Rainbow_Result", new[] { typeof(Popup_AD_RewardResult) } },
            { "Popup_AD_WelcomeBack", new[] { typeof(Popup_AD_WelcomeBackPopup) } },
            { "Popup_AD_RetrySpin", new[] { typeof(Popup_AD_RetrySpin) } },
            { "Popup_TokenExchangeStore", new[] { typeof(Popup_TokenExchangeStore) } },
            { "Popup_Rankbox_Scrollable", new[] { typeof(Popup_Rankbox_Scrollable), typeof(tk2dCameraAnchor) } },
            { "Popup_Rankbox_Scrollable_Vertical", new[] { typeof(Popup_Rankbox_Scrollable_Vertical), typeof(tk2dCameraAnchor) } },
            { "Popup_ComingSoon_Andrew", new[] { typeof(tk2dSprite) } },
            { "Popup_Partition", new Type[0] },
            { "Popup_Partition_Vertical", new Type[0] },
        };

        /// <summary>The buttons inside popups that carry a game component (every popup also has its close button).</summary>
        static readonly (string popup, string child, Type component)[] popupButtons =
        {
            ("Popup_Levelstart", "Btn_Play", typeof(Btn_Play)),
            ("Popup_Completed", "Btn_Ok", typeof(Btn_Completed_Ok)),
            ("Popup_Life_Store", "Btn_5Lives", typeof(Btn_5Lives)),
            ("Popup_Life_Store", "Btn_10Lives", typeof(Btn_10Lives)),
            ("Popup_Life_Store", "Btn_15Lives", typeof(Btn_15Lives)),
            ("Popup_Life_Store", "Btn_Ask", typeof(Btn_Ask)),
            ("Popup_Life_Store", "Btn_ShowAds", typeof(Btn_ShowAds)),
            ("Popup_Askforlives_Scrollable", "Btn_Send", typeof(Btn_AskForLives_Send)),
            ("Popup_Askforlives_Scrollable", "checkAll/Check_Box 1", typeof(Check_Box_All_Life)),
            ("Popup_Askfortokens_Scrollable", "Btn_Send", typeof(Btn_AskForTokens_Send)),
            ("Popup_Askfortokens_Scrollable", "checkAll/Check_Box 1", typeof(Check_Box_All_Token)),
            ("Popup_Invite_Scrollable", "Btn_Invite", typeof(Btn_Invite_Invite)),
            ("Popup_Invite_Scrollable", "checkAll/Check_Box 1", typeof(Check_Box_All)),
            ("Popup_Messagecenter_Scrollable", "ScrollableArea", typeof(tk2dUIScrollableArea)),
        };

        /// <summary>The world map's rows and map pieces: "Child/Path" names a child that carries a game component.</summary>
        static readonly Dictionary<string, (string child, Type[] components)[]> worldMap = new Dictionary<string, (string, Type[])[]>
        {
            { "Object_X", new[] { ("", new[] { typeof(Object_X) }) } },
            { "Img_Cloud_01", new[] { ("", new[] { typeof(tk2dSprite) }) } },
            { "Img_Cloud_02", new[] { ("", new[] { typeof(tk2dSprite) }) } },
            { "Img_Cloud_03", new[] { ("", new[] { typeof(tk2dSprite) }) } },
            { "CommingSoon_Cloud", new[] { ("", new[] { typeof(tk2dSprite) }) } },
            { "PictureSlot", new[] { ("", new Type[0]) } },
            { "Box_Rankbox", new[] { ("", new Type[0]) } },
            { "Box_Rankbox_Vertical", new[] { ("", new Type[0]) } },
            { "Box_Friendbox", new[] { ("Check_Box", new[] { typeof(Check_Box), typeof(BoxCollider) }) } },
            { "Box_Friendbox_Life", new[] { ("Check_Box", new[] { typeof(Check_Box), typeof(BoxCollider) }) } },
            { "Box_Friendbox_Token", new[] { ("Check_Box", new[] { typeof(Check_Box), typeof(BoxCollider) }) } },
            { "Box_Messagebox", new[] { ("Btn_Send", new[] { typeof(Btn_SendInMessageCenter) }), ("Btn_Accept", new[] { typeof(Btn_AcceptInMessageCenter) }) } },
        };

        /// <summary>Creates the pools and registers every prefab the game spawns.</summary>
        public static void Register()
        {
            // Dropping the pools from an earlier call first means the two pools created below hold
            // only what this call registers.
            PoolManager.Pools.Clear();
            // Prefab and Add parent everything to this holder, so it must be assigned before
            // either is called. As an inactive root it is not active in the hierarchy, so
            // HostCommands.Show skips it and its children.
            holder = new GameObject("Prefabs");
            holder.SetActive(false);
            EngineHost.MarkAsAsset(holder);
            // Most prefabs go into this pool. The timed event's popup and three effects go into
            // the event pool.
            var pool = PoolManager.Pools.Create("PoolManager");
            var eventPool = PoolManager.Pools.Create("PoolManagerForEvent");
            // Each popup's Btn_Close child gets the shared close component, which gives every
            // popup its close button.
            foreach (var popup in popups)
                Add(pool, popup.Key, popup.Value).transform.Find("Btn_Close").gameObject.AddComponent<Btn_Popups_Common_Close>();
            // The timed event's popup comes with the event's own pool.
            Add(eventPool, "Popup_Event_Sale", typeof(Popup_DefaultEvent)).transform.Find("Btn_Close").gameObject.AddComponent<Btn_Popups_Common_Close>();
            // This runs after the popups loop, because pool.prefabs[popup] only has entries for
            // names already added. A child such as "checkAll/Check_Box 1" is a slash path that
            // goes down two levels.
            foreach (var (popup, child, component) in popupButtons)
                pool.prefabs[popup].Find(child).gameObject.AddComponent(component);
            // Each world-map piece is added as a plain root.
            foreach (var prefab in worldMap)
            {
                // An empty child string puts the components on the root itself. For example,
                // Box_Messagebox gets Btn_SendInMessageCenter on its Btn_Send child and
                // Btn_AcceptInMessageCenter on its Btn_Accept child.
                var root = Add(pool, prefab.Key);
                foreach (var (child, components) in prefab.Value)
                    foreach (var type in components)
                        (child == "" ? root : root.transform.Find(child).gameObject).AddComponent(type);
            }
            // The friend-list popups: the button they hide for a guest, and the list a drag over it scrolls (five rows in view).
            foreach (var (name, button, field) in new[] { ("Popup_Askforlives_Scrollable", "Btn_Send", "sendBtn"), ("Popup_Askfortokens_Scrollable", "Btn_Send", "sendBtn"), ("Popup_Invite_Scrollable", "Btn_Invite", "inviteBtn") })
            {
                // The popup's own script is the first MonoBehaviour, because the popups table
                // lists the popup class first for these three.
                var popup = pool.prefabs[name];
                var script = popup.GetComponent<MonoBehaviour>();
                // GetField with no binding flags finds only public instance fields. If a field
                // name is wrong, it returns null and SetValue throws a NullReferenceException.
                script.GetType().GetField(field).SetValue(script, popup.Find(button).gameObject);
                // The scrollable area scrolls the popup's "content" child, and 4.7 units of that
                // content are in view at a time.
                var area = popup.Find("scrollableArea").gameObject.AddComponent<tk2dUIScrollableArea>();
                (area.contentContainer, area.VisibleAreaLength) = (popup.Find("content"), 4.7f);
                // The collider is 6 wide and 4.7 high, with its center at y -2.35. It therefore
                // spans y 0 to -4.7, which is exactly the visible length, starting at the area's
                // origin and running downward.
                var box = area.gameObject.AddComponent<BoxCollider>();
                (box.center, box.size) = (new Vector3(0, -2.35f, 0), new Vector3(6, 4.7f, 1));
                // These two assignments must come after the area and its content container are
                // set.
                script.GetType().GetField("scrollableArea").SetValue(script, area);
                script.GetType().GetField("content").SetValue(script, area.contentContainer);
            }
            // A message row's buttons reach their popup four parents up: row, content, scrollable area, popup.
            pool.prefabs["Popup_Messagecenter_Scrollable"].Find("ScrollableArea/content");
            // This goes into the event pool, like the timed event's popup.
            Add(eventPool, "Eff_World_Particle");
            // The gameplay prefabs come after the popups. RegisterGamePlay only looks up prefabs
            // that it adds itself.
            RegisterGamePlay(pool, eventPool);
            var pets = pool.prefabs["Popup_Buggle_Friends"].GetComponent<PopupBuggleFriends>();
            // The pet box is built with Prefab rather than Add. It stays out of every pool, and
            // the popup reaches it only through this field.
            var petBox = pets.box_BuggleFriend_Prefab = Prefab("box_BuggleFriend_Prefab", typeof(PetBuyButton));
            // Each pet's box: its buttons, in places of their own, tell the box's PetBuyButton.
            foreach (var (button, click, x, y) in new[] { ("Friend_info/Upgrade/Btn_Honey", "OnClickUseHoney", -0.45f, -2.3f), ("Friend_info/Upgrade/Btn_Token", "OnClickUseToken", 0.45f, -2.3f),
                ("Friend_info/Upgrade/Btn_Free", "OnClickFree", 0f, -2.3f), ("Use", "OnClickCheckBox", 0f, -1.6f) })
            {
                // Each button is wired to the box's PetBuyButton under the named click method.
                var go = GameScene.Wire(petBox.transform.Find(button).gameObject, petBox, click: click);
                // Honey and Token sit 0.45 to each side of center, and Free sits between them at
                // the same height, y -2.3. Use sits higher, at y -1.6.
                go.transform.localPosition = new Vector3(x, y, -1);
                // With a width of 0.8, the Honey and Token colliders span x -0.85 to -0.05 and
                // 0.05 to 0.85.
                go.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.5f, 1);
            }
            // The three pets are unpooled plain objects that carry only their names.
            pets.buggleFriends_Prefabs = new[] { Prefab("Kathy"), Prefab("Oscar"), Prefab("Sophia") };
            var daily = pool.prefabs["Popup_Daily_Bonus"].GetComponent<Popup_DailyBonus>();
            // Enumerable.Range(1, 6) yields 1 through 6, so each array has six entries. For
            // example, Slots("/Check")[2] is "Slot_3/Check". Index 0 is always Slot_1 in every
            // array, which keeps the arrays aligned by day.
            GameObject[] Slots(string part) => Enumerable.Range(1, 6).Select(i => daily.transform.Find("Slot_" + i + part).gameObject).ToArray();
            daily.slot = Slots("");
            daily.check = Slots("/Check");
            daily.bottle = Slots("/Bottle");
            daily.ready = Slots("/Ready");
            daily.textDay = Slots("/Text_Day");
            daily.rewardImgRoot = Slots("/RewardImgRoot");
            // The enum name becomes the prefab name by inserting an underscore after every
            // "Stuck": a value StuckX becomes "Popup_Stuck_X". Each value must therefore match one
            // of the Popup_Stuck_ entries in the popups table.
            foreach (PopupStuck.StuckPopupType type in Enum.GetValues(typeof(PopupStuck.StuckPopupType)))
                pool.prefabs["Popup_" + type.ToString().Replace("Stuck", "Stuck_")].GetComponent<PopupStuck>().type = type;
            // The retry wheel's reward pictures, one for each EnumSpinReward in its order.
            var spin = pool.prefabs["Popup_AD_RetrySpin"].GetComponent<Popup_AD_RetrySpin>();
            // Enum.GetNames returns names in order of their underlying values, so the picture
            // array follows EnumSpinReward's order. Each reward name needs a child under
            // goRewards.
            GameScene.SetSerializedField(spin, "goRewardList", Enum.GetNames(typeof(EnumSpinReward)).Select(reward => spin.transform.Find("goRewards/" + reward).gameObject).ToArray());
            // The notice item is a template kept out of the pools and handed to Popup_Notice at
            // the end of this method.
            var notice = Prefab("NoticeItem", typeof(WS_NoticeItem));
            notice.transform.Find("DescriptionContainer/DescriptionText");
            // The description's scroll area gets a scroll bar, and the bar's Thumb child is the
            // part that moves.
            var description = notice.transform.Find("DescriptionContainer/DescriptionScrollableArea").gameObject.AddComponent<tk2dUIScrollableArea>();
            description.transform.Find("DescriptionContents/OutLinkButton").gameObject.SetActive(false);
            description.scrollBar = description.transform.Find("ScrollBar").gameObject.AddComponent<tk2dUIScrollbar>();
            description.scrollBar.thumbTransform = description.scrollBar.transform.Find("Thumb");
            // The template itself has its description container deactivated, so copies made from
            // it start with that container inactive.
            notice.transform.Find("DescriptionContainer").gameObject.SetActive(false);
            // The notice item is handed to Popup_Notice here, after the template is fully built.
            pool.prefabs["Popup_Notice"].GetComponent<Popup_Notice>().NoticeItemObject = notice;
        }

        /// <summary>What a level spawns: bubbles, aim dots, effects, obstacles (each with the class of its
        /// name, if the game has one), the bees that fly to the goal, the queen and the tutorial.</summary>
        static void RegisterGamePlay(SpawnPool pool, SpawnPool eventPool)
        {
            // The names are split on single spaces with no option to drop empty entries, so a
            // doubled space here would produce a prefab with an empty name.
            const string effects = "Aim_B Aim_FireBall Aim_G Aim_None Aim_P Aim_R Aim_RainBow Aim_Y Bomb_Boom Eff_Boss_Gauge Eff_Bubble_G Eff_Bubble_P "
                + "Eff_Bubble_R Eff_Bubble_Y Eff_Cannon_P Eff_Collect_B Eff_Combo Eff_Congratulations Eff_Drop Eff_Fireball_gl Eff_Larva Eff_Larva_disappear "
                + "Eff_Lguideline_G Eff_Lguideline_P Eff_Lguideline_R Eff_Lguideline_Y Eff_Obstacle_Eliminato Eff_Owl_gl Eff_Plus15bubble Eff_Plus5bubble "
                + "Eff_Queen_Attack Eff_Rainbow_big Eff_Rainbow_gl Eff_Rainbow_one Eff_Rainbow_turn Eff_Spider_ball Eff_Stone_bomb Eff_Woodenball_bomb "
                + "Eff_itemuse_G Eff_itemuse_P Eff_itemuse_R Eff_itemuse_Y Eff_scorestar Eff_scorestar_get Eff_turtle_gl Fireball FireballPop HardStone "
                + "NewHoneyDipper Star_Obj Obstacle_General_bubble Obstacle_Honeybee_bubble Obstacle_Workbee_bubble Obstacle_Generalbee Obstacle_Honeybee Obstacle_Workbee";
            foreach (var name in effects.Split(' '))
                Add(pool, name);
            pool.prefabs["Fireball"].Find("Fire/Flame");
            foreach (var name in "Eff_Honeywave Eff_acorn_disappear".Split(' '))
                Add(eventPool, name);
            // For each colour, this adds a bubble, an attack bubble, a honey chip and a crystal
            // obstacle.
            foreach (var colour in new[] { "Green", "Purple", "Red", "Yellow" })
            {
                // The components are added in this order, so the GetComponent calls below find the
                // collider and rigidbody on the bubble root.
                var bubble = Add(pool, colour + "_Bubble", typeof(Bubble), typeof(CircleCollider2D), typeof(Rigidbody2D));
                bubble.GetComponent<CircleCollider2D>().radius = 0.4f;
                // As a trigger on a kinematic body, the bubble reports overlaps but physics never
                // pushes it or moves it.
                bubble.GetComponent<CircleCollider2D>().isTrigger = true;
                bubble.GetComponent<Rigidbody2D>().isKinematic = true;
                // Only the Img child of the attack bubble gets the sprite; the root stays bare.
                Add(pool, "Attack_Bubble_" + colour).transform.Find("Img").gameObject.AddComponent<tk2dSprite>();
                Add(pool, "HoneyChip_" + colour);
                // The crystal takes only the colour's first letter, giving Obstacle_Crystal_G, _P,
                // _R and _Y.
                Add(pool, "Obstacle_Crystal_" + colour[0], typeof(Obstacle_Crystal));
            }
            // Assembly.GetType looks for a type with exactly the name Obstacle_X, without a
            // namespace, in the assembly that defines Bubble. It returns null when there is no
            // such type.
            foreach (var obstacle in "Ant Beetle Butterfly Cicada DragonFly DungBeetle FireFly Fly Flybug Ice InsectBug Ladybug Mite Mosquito Moth Scorpion Smoke Spider StinkBug".Split(' '))
                Add(pool, "Obstacle_" + obstacle, typeof(Bubble).Assembly.GetType("Obstacle_" + obstacle));
            Add(pool, "Obstacle_Spike");
            Add(pool, "Obstacle_Tornado");
            // The three returning bees share the Bee_Bubble class, and their names end in "_re".
            foreach (var bee in new[] { "Honeybee", "Workbee", "Generalbee" })
                Add(pool, "Obstacle_" + bee + "_re", typeof(Bee_Bubble));
            // The queen's effects and the tutorial are pooled roots that carry their managers.
            Add(pool, "Queen_Effect_Set", typeof(QueenAnimation_Manager));
            Add(pool, "Tutorial_Set", typeof(Tutorial_Manager));
        }

        /// <summary>Keeps the prefabs out of the scene: they stay active themselves, as assets are, so their copies start active.</summary>
        static GameObject holder;

        /// <summary>
        /// The new object is parented under the holder with worldPositionStays false, so its local
        /// transform stays at the default. It is not registered in any pool.
        /// </summary>
        static GameObject Prefab(string name, params Type[] components)
        {
            var prefab = new GameObject(name);
            prefab.transform.SetParent(holder.transform, false);
            foreach (var type in components)
                prefab.AddComponent(type);
            return prefab;
        }

        /// <summary>
        /// This is the same as Prefab, but the transform is also registered in the given pool. That
        /// registration lets later steps find it through pool.prefabs by its name. The returned
        /// object is used to chain child setup.
        /// </summary>
        static GameObject Add(SpawnPool pool, string name, params Type[] components)
        {
            var prefab = Prefab(name, components);
            pool.AddPrefab(prefab.transform);
            return prefab;
        }
    }
}
