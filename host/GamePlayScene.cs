// The gameplay part of the start scene: the managers the level's code finds by name, the board,
// the cannon, and the walls and pots the falling bubbles meet (2D colliders), laid out in world
// units for the 2D camera (640x1136 pixels, 5.68 units from the middle to the top).
using System.Linq;
using UnityEngine;

namespace DorteRia.Host
{
    public static partial class GameScene
    {
        /// <summary>
        /// Adds a 2D box collider at local x, y and z 0, with its size in world units. For example,
        /// Left_Wall's 2 by 14 box centred at x -4.05 has its inner face at x -3.05.
        /// </summary>
        static GameObject Solid(string path, float x, float y, float width, float height)
        {
            var go = Make(path, typeof(BoxCollider2D));
            go.transform.localPosition = new Vector3(x, y, 0);
            go.GetComponent<BoxCollider2D>().size = new Vector2(width, height);
            return go;
        }

        /// <summary>
        /// Builds the whole gameplay tree under GamePlay. The lookups by name further down run
        /// while GamePlay is still active, and it is made inactive only as the very last step.
        /// </summary>
        static void BuildGamePlay()
        {
            // main is kept so that it can be handed the dropping-bubble parent and the option
            // button later on.
            var main = Make("GamePlay", typeof(GamePlay_Main)).GetComponent<GamePlay_Main>();
            // Each manager gets a child of GamePlay named after its type, and that is the name the
            // GameObject.Find calls below search for.
            foreach (var manager in new[] { typeof(GamePlay_BubbleSetter), typeof(GamePlay_ShootManager), typeof(GamePlay_GameClearManager),
                typeof(GamePlay_DestroyBubble), typeof(GamePlay_UIManager), typeof(GamePlay_ItemManager), typeof(GamePlay_ScoreManager),
                typeof(GamePlay_ComboManager), typeof(GamePlay_EffectManager), typeof(GamePlay_SameBubbleFinder), typeof(SpringPhysicsManager) })
                Make("GamePlay/" + manager.Name, manager);
            Make("GamePlay/GameScale", typeof(GameScale));
            // The level's intro: one panel a mode, with its text, shown only when the code turns it on.
            var intro = Make("GamePlay/Popup_GameMode", typeof(InGame_PopupManager)).GetComponent<InGame_PopupManager>();
            // The InGame_PopupManager fields are reached by building names from each mode. A mode
            // added here needs Popup_<mode>, <mode>_Text and <mode>_Anim fields: GetField returns
            // null for a missing name, and SetValue on that null then throws.
            foreach (var mode in new[] { "PlugMode", "CollectMode", "EndlessMode", "BossMode", "HoneyChipMode" })
            {
                typeof(InGame_PopupManager).GetField("Popup_" + mode).SetValue(intro, Inactive(Make("GamePlay/Popup_GameMode/Popup_" + mode)));
                typeof(InGame_PopupManager).GetField(mode + "_Text").SetValue(intro, Make("GamePlay/Popup_GameMode/Popup_" + mode + "/" + mode + "_Text", typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>());
                typeof(InGame_PopupManager).GetField(mode + "_Anim").SetValue(intro, Make("GamePlay/Popup_GameMode/Popup_" + mode + "/" + mode + "_Anim"));
            }
            intro.Popup_BG = Inactive(Make("GamePlay/Popup_GameMode/Popup_BG")).transform;
            intro.Black_BG = Inactive(Make("GamePlay/Popup_GameMode/Black_BG"));
            Make("GamePlay/GamePlay_UIEffectManager", typeof(WorldMapEffectManager));
            // Makes one sprite child for each Andrew_AnimType name, before their parent receives
            // AndrewAnimation_Manager.
            foreach (var anim in System.Enum.GetNames(typeof(Andrew.Andrew_AnimType)))
                Make("GamePlay/Andrew_Set/" + anim, typeof(tk2dSprite));
            // The path already exists, so Make only adds the manager to Andrew_Set and then places
            // the set at the bottom left.
            Make("GamePlay/Andrew_Set", typeof(AndrewAnimation_Manager)).transform.localPosition = new Vector3(-1.55f, -4.6f, 0);

            var board = Make("GamePlay/Bubble_Set/Bubble_Board");
            // Moves Bubble_Set, the board's parent, 4.8 units up, just under the top edge at 5.68.
            board.transform.parent.localPosition = new Vector3(0, 4.8f, 0);
            var setter = GameObject.Find("GamePlay_BubbleSetter").GetComponent<GamePlay_BubbleSetter>();
            setter.Bubble_Set_Transform = board.transform.parent;
            setter.DropingBubble_Set_Transform = Make("GamePlay/DropingBubble_Set").transform;
            // The bubble setter and main share one Transform as the parent of falling bubbles.
            main.DropingBubbles_Transform = setter.DropingBubble_Set_Transform;

            var canon = Make("GamePlay/Canon_Top", typeof(GamePlay_AimLine), typeof(GamePlay_Canon_Top));
            canon.transform.localPosition = new Vector3(0, -3.6f, 0);
            var start = Make("GamePlay/Shoot_StartPos");
            // The start point sits at the cannon's x and y, but with z -2, nearer the camera than
            // the cannon at z 0.
            start.transform.localPosition = new Vector3(0, -3.6f, -2);
            Make("GamePlay/Shoot_Pos").transform.localPosition = new Vector3(0, -3.6f, 0);
            var ready = Make("GamePlay/Shoot_ReadyPos");
            // Uses the same x and y as the Translate_Bubble swap button placed below, so that
            // button's collider lies over the waiting bubble.
            ready.transform.localPosition = new Vector3(-1.0f, -4.5f, -2);
            var shoot = GameObject.Find("GamePlay_ShootManager").GetComponent<GamePlay_ShootManager>();
            shoot.ShootStartPos_Transform = start.transform;
            shoot.ShootReadyPos_Transform = ready.transform;
            shoot.Rotation_Pos = Make("GamePlay/Rotation_Pos").transform;
            shoot.Ball_Count_Text = Make("GamePlay/Canon_Top/Ball_Count_Text", typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>();
            shoot.Ball_Count_Kathy_Text = Make("GamePlay/Canon_Top/Ball_Count_Kathy_Text", typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>();
            // The swap button under the next bubble (the flybug sits on it).
            Wire(Make("GamePlay/Translate_Bubble", typeof(BoxCollider)), shoot.gameObject, down: "Changing_Bubble_Down", click: "", release: "Changing_Bubble_Up")
                .transform.localPosition = new Vector3(-1.0f, -4.5f, 0);
            var canonTop = canon.GetComponent<GamePlay_Canon_Top>();
            canonTop.mTransform = canon.transform;
            canonTop.ShootStartPos_Transform = start.transform;
            // Depends on MainCamera2d, which Build makes before it calls this method.
            canonTop.tk2d_Camera = GameObject.Find("MainCamera2d").GetComponent<Camera>();
            canon.GetComponent<GamePlay_AimLine>().mTransform = canon.transform;

            Make("GamePlay/Canon_Top/Canon_Gun");
            var option = Button("GamePlay/Top_UI/Btn_Option", typeof(Btn_Option)).GetComponent<Btn_Option>();
            // In the top right corner, right of the board's bubbles.
            var corner = new Vector3(3.05f, 5.5f, 0);
            // At x 3.05 the button stays inside the side walls, whose inner faces are at x ±3.05.
            option.transform.localPosition = corner;
            option.GetComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 1);
            main.Option_Port = option;
            // In play the option fan keeps the references its prefab held (the world map's finds its own).
            foreach (var field in typeof(Btn_Option).GetFields())
                if (field.FieldType == typeof(GameObject))
                    field.SetValue(option, Make("GamePlay/Top_UI/Option_On/" + field.Name));
            // Closed, the buttons sit behind the option button; open, they fan out below it.
            string[] fan = { "Bgm", "Sound", "Power", "Notice" };
            // Button i shows at corner minus (0.45 + 0.4i) units. Bgm lands at y 5.05, Sound at
            // 4.65, Power at 4.25 and Notice at 3.85.
            for (int i = 0; i < fan.Length; i++)
            {
                // corner plus Vector3.forward keeps the option button's x and y and sets z to 1,
                // behind it.
                var hide = corner + Vector3.forward;
                Make("GamePlay/Top_UI/Option_On/hidePointForBtn_Option_" + fan[i]).transform.localPosition = hide;
                Make("GamePlay/Top_UI/Option_On/showPointForBtn_Option_" + fan[i]).transform.localPosition = corner + Vector3.down * (0.45f + 0.4f * i);
                var button = Make("GamePlay/Top_UI/Option_On/btn_Option_" + fan[i], typeof(BoxCollider));
                button.transform.localPosition = hide;
                button.GetComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 1);
            }
            // Make finds the button made in the loop and adds Btn_Option_Bgm to it. Its off-state
            // object comes from the Btn_Option field filled by reflection above, and the null
            // target makes Wire send OnClick to the button itself.
            Wire(Make("GamePlay/Top_UI/Option_On/btn_Option_Bgm", typeof(Btn_Option_Bgm)), null).GetComponent<Btn_Option_Bgm>().btn_Option_Bgm_Off = option.btn_Option_Bgm_Off;
            Wire(Make("GamePlay/Top_UI/Option_On/btn_Option_Sound", typeof(Btn_Option_Sound)), null).GetComponent<Btn_Option_Sound>().btn_Option_Sound_Off = option.btn_Option_Sound_Off;
            // In play the power button asks to quit the level.
            Wire(Make("GamePlay/Top_UI/Option_On/btn_Option_Power"), option.gameObject, click: "GameOff");
            GameObject.Find("GamePlay_GameClearManager").GetComponent<GamePlay_GameClearManager>().btn_Option_Port = option;
            var itemPopup = Make("GamePlay/Popup_Ingame_item", typeof(InGame_PopupItem)).GetComponent<InGame_PopupItem>();
            // Each pair holds an InGame_PopupItem field and the panel it points to. The
            // extra-bubbles item reuses the fail panel.
            foreach (var (field, name) in new[] { ("item_Rainbow", "Popup_Ingame_item_01"), ("item_LongGuide", "Popup_Ingame_item_02"), ("item_Hammer", "Popup_Ingame_item_03"),
                ("item_Swatter", "Popup_Ingame_item_04"), ("item_Fireball", "Popup_Ingame_item_05"), ("item_5Bubbles", "Popup_fail") })
            {
                var panel = Inactive(Make("GamePlay/Popup_Ingame_item/" + name));
                typeof(InGame_PopupItem).GetField(field).SetValue(itemPopup, panel);
                // The panel's three price tiers: a count, a price and a sale label each.
                string item = field.Substring(5);
                // Price tiers are made only for items that have an _itemcount field. For any other
                // item GetField returns null and this step is skipped.
                if (typeof(InGame_PopupItem).GetField(item + "_itemcount") is var counts && counts != null)
                {
                    // For example, Tier(0, "Text_Count") on the hammer gives
                    // GamePlay/Popup_Ingame_item/Popup_Ingame_item_03/Box_1/Text_Count.
                    string Tier(int i, string part) => "GamePlay/Popup_Ingame_item/" + name + "/Box_" + (i + 1) + "/" + part;
                    counts.SetValue(itemPopup, Enumerable.Range(0, 3).Select(i => Make(Tier(i, "Text_Count"), typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>()).ToArray());
                    typeof(InGame_PopupItem).GetField(item + "_Honeycount").SetValue(itemPopup, Enumerable.Range(0, 3).Select(i => Make(Tier(i, "Text_Honey"), typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>()).ToArray());
                    typeof(InGame_PopupItem).GetField(item + "_Honeycount_SaleRoot").SetValue(itemPopup, Enumerable.Range(0, 3).Select(i => Make(Tier(i, "SaleRoot")).transform).ToArray());
                }
                Wire(Make("GamePlay/Popup_Ingame_item/" + name + "/Btn_Close", typeof(InGame_PopupClose), typeof(BoxCollider)), null, click: "ClosePopup");
            }
            // Out of moves, the panel also offers the retry wheel: a free, an ad or a honey spin.
            var failed = Make("GamePlay/Popup_Ingame_item/Popup_fail", typeof(InGame_PopupFailed));
            // The spin buttons go into private serialized fields, and their clicks go to the
            // InGame_PopupFailed object, not to the buttons.
            foreach (var (field, click) in new[] { ("goFreeSpinButton", "OnFreeSpinButton"), ("goADFreeSpinButton", "OnADFreeSpinButton"), ("goHoneySpinButton", "OnHoneySpinButton") })
                SetSerializedField(failed.GetComponent<InGame_PopupFailed>(), field, Wire(Make("GamePlay/Popup_Ingame_item/Popup_fail/" + field, typeof(BoxCollider)), failed, click: click));
            var items = GameObject.Find("GamePlay_ItemManager").GetComponent<GamePlay_ItemManager>();
            // The bugs let out of their bubbles, where the swatter finds them.
            items.Obstacle_Set = GameObject.Find("GamePlay_DestroyBubble").GetComponent<GamePlay_DestroyBubble>().Obstacle_Set = Make("GamePlay/Obstacle_Set");
            items.Item_Port_Set = Make("GamePlay/Bottom_UI/Item_Port_Set").transform;
            // z -5 places the item bar nearer the camera than the board and the cannon.
            items.Item_Port_Set.localPosition = new Vector3(0, -5.45f, -5);
            var itemNames = new[] { "Rainbow", "LongGuide", "Hammer", "Swatter", "Fireball" };
            // Lays out five buttons 1.2 units apart around 0, at x -2.4, -1.2, 0, 1.2 and 2.4.
            for (int i = 0; i < itemNames.Length; i++)
            {
                var button = Wire(Make("GamePlay/Bottom_UI/Item_Port_Set/Item_" + itemNames[i], typeof(Item_Setting), typeof(BoxCollider)), null);
                button.transform.localPosition = new Vector3(-2.4f + 1.2f * i, 0, 0);
                button.GetComponent<BoxCollider>().size = new Vector3(0.8f, 0.4f, 1);
            }

            // The walls the flying bubble bounces between and the pots that catch the falling ones.
            Solid("GamePlay/Left_Wall", -4.05f, 0, 2, 14);
            // The two walls mirror each other: 14 units tall against a view 11.36 units high.
            Solid("GamePlay/Right_Wall", 4.05f, 0, 2, 14);
            // Pots sit at x -2.6, -1.3, 0, 1.3 and 2.6. Each hole is made at local 0, 0 under its
            // pot, so it moves with the pot placed on the next line. Each hole is 1.3 wide, the
            // same as the spacing, so the holes meet edge to edge.
            for (int pot = 1; pot <= 5; pot++)
            {
                float x = -2.6f + 1.3f * (pot - 1);
                Solid("GamePlay/Pot_" + pot + "/Hole_" + pot, 0, 0, 1.3f, 0.4f);
                Make("GamePlay/Pot_" + pot, typeof(tk2dSprite)).transform.localPosition = new Vector3(x, -5.3f, 0);
            }
            // The scorpion patrols between the outer pots.
            Make("GamePlay/Scorpion_Pos_L").transform.localPosition = new Vector3(-2.6f, -5.3f, 0);
            // Both scorpion points match the outer pots' x and height.
            Make("GamePlay/Scorpion_Pos_R").transform.localPosition = new Vector3(2.6f, -5.3f, 0);
            // Centred at -6.8 and 2 units tall, its top face is at -5.8, under the pots at -5.3
            // and the screen's bottom edge at -5.68.
            Solid("GamePlay/Bottom_Wall", 0, -6.8f, 40, 2f);
            Make("GamePlay/Endless_Wall");
            Inactive(main.gameObject);
        }
    }
}
