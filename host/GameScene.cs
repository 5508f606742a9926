// The start scene as Unity would load it: the named objects the game finds, with the game's
// components on them and parents as the code expects, and the pool prefabs. Everything made here
// is a blank placeholder for what the scene and prefabs held (see stubs/UnityEngine/Placeholders.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using Buggle2.GameStart;
using DorteRia.LocalData;
using UnityEngine;

namespace DorteRia.Host
{
    public static partial class GameScene
    {
        /// <summary>Forgets any earlier scene, builds the start scene and its prefabs, and starts it.</summary>
        public static void Load()
        {
            // Clears every object from an earlier load, so Make's root lookup cannot find stale
            // objects.
            EngineHost.Reset();
            EngineHost.BuildingScene = true;
            Build();
            // The prefabs are registered after the scene exists and before StartScene, while
            // BuildingScene is still set.
            Prefabs.Register();
            EngineHost.BuildingScene = false;
            EngineHost.StartScene();
        }

        /// <summary>The object at path, made with its missing parents; components it lacks are added.</summary>
        static GameObject Make(string path, params Type[] components)
        {
            // Splits only at the first slash: "GamePlay/Pot_1/Hole_1" gives "GamePlay" and
            // "Pot_1/Hole_1", and the remainder is looked up under the root in one call.
            string[] parts = path.Split('/', 2);
            GameObject root = null;
            // Only parentless objects are matched by name, so a child with a root's name is
            // ignored. If two roots share a name, the first one found wins.
            foreach (var go in EngineHost.AllObjects())
                if (go.transform.parent == null && go.name == parts[0]) { root = go; break; }
            if (root == null) root = new GameObject(parts[0]);
            var target = parts.Length > 1 ? root.transform.Find(parts[1]).gameObject : root;
            foreach (var type in components)
                if (target.GetComponents<Component>().All(c => !type.IsInstanceOfType(c))) target.AddComponent(type);
            return target;
        }

        /// <summary>
        /// Returns its argument so the call can wrap Make inline.
        /// </summary>
        static GameObject Inactive(GameObject go)
        {
            go.SetActive(false);
            return go;
        }

        /// <summary>What the prefab held in a private serialized field of one of the game's scripts.</summary>
        internal static void SetSerializedField(object script, string field, object value) =>
            script.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(script, value);

        /// <summary>A tk2dUIItem's messages: what the prefab named for down, click and release.</summary>
        internal static GameObject Wire(GameObject go, GameObject target, string down = "", string click = "OnClick", string release = "")
        {
            // Reuses a tk2dUIItem already on the object, so Button and a later Wire on the same
            // object configure one item.
            var item = go.GetComponent<tk2dUIItem>() ?? go.AddComponent<tk2dUIItem>();
            // A null target sends the messages to the object itself.
            item.sendMessageTarget = target ?? go;
            item.SendMessageOnDownMethodName = down;
            item.SendMessageOnClickMethodName = click;
            item.SendMessageOnReleaseMethodName = release;
            return go;
        }

        /// <summary>A HUD button on the 2D camera: its script, an anchor and a click.</summary>
        static GameObject Button(string path, Type script, string click = "OnClick")
        {
            var go = Make(path, script, typeof(tk2dSprite), typeof(tk2dCameraAnchor), typeof(BoxCollider));
            // Passing "" as click, as Cheat_Root does, clears the click message name.
            return Wire(go, go, click: click);
        }

        /// <summary>
        /// The world map: stages of level balls and a gate under WorldMapSetter, seen by the 3D camera
        /// (placed apart from the 2D HUD), the top bar, the HUD buttons and the managers beside them.
        /// </summary>
        static void BuildWorldMap()
        {
            var worldMap = Make("WorldMap", typeof(WorldMapManager));
            // Placing the map 1000 units along x keeps its camera and stages apart from the 2D HUD
            // near the origin.
            var far = new Vector3(1000, 0, 0);
            // This lookup needs 3DCamera_Root, which Build makes before it calls this method.
            GameObject.Find("3DCamera_Root").transform.position = far;
            var setter = Make("WorldMap/WorldMapSetter", typeof(WorldMapSetter));
            setter.transform.position = far;
            // Three stages match what WorldMapSetter.LoadStage works with, since it counts its
            // Stage_X children. With three, currentViewStage 1 gives first = 1 and stages 1 to 3,
            // and currentViewStage 5 gives stages 4 to 6 when MAX_STAGE allows.
            for (int s = 1; s <= 3; s++)
            {
                var stage = Make("WorldMap/WorldMapSetter/Stage_" + s, typeof(Stage_X)).GetComponent<Stage_X>();
                Make("WorldMap/WorldMapSetter/Stage_" + s + "/Img_Map", typeof(SpriteRenderer));
                // Each stage gets exactly ten ball slots, filled in order from LevelBall_1 to
                // LevelBall_10.
                stage.levelBalls = new LevelBall_X[10];
                for (int b = 0; b < 10; b++)
                {
                    var ball = Make("WorldMap/WorldMapSetter/Stage_" + s + "/LevelBall_" + (b + 1), typeof(LevelBall_X), typeof(BoxCollider));
                    stage.levelBalls[b] = ball.GetComponent<LevelBall_X>();
                    // A ball sends OnDown to itself, and its click keeps Wire's default, OnClick.
                    Wire(ball, ball, down: "OnDown");
                }
                // The gate's null target sends OnDown to the gate object itself.
                Wire(Make("WorldMap/WorldMapSetter/Stage_" + s + "/Gate", typeof(Gate_X), typeof(BoxCollider)), null, down: "OnDown");
            }
            Make("WorldMap/HeroPicture_Root", typeof(tk2dSprite)).GetComponent<tk2dSprite>().SetSprite("hero_picture");
            var scroller = Make("WorldMap/Camera3DScroller", typeof(Camera3DScroller)).GetComponent<Camera3DScroller>();
            Make("WorldMap/GameUtilsForWorldMap", typeof(GameUtilsForWorldMap));

            var topBar = Make("WorldMap/TopBar_Root", typeof(TopBar_Root), typeof(tk2dCameraAnchor));
            Make("WorldMap/TopBar_Root/TextPrinterForWorldMap", typeof(TextPrinterForWorldMap));
            Button("WorldMap/TopBar_Root/Btn_Heart_Add", typeof(Btn_Heart_Add));
            Button("WorldMap/TopBar_Root/Btn_Honey_Add", typeof(Btn_Honey_Add));
            Button("WorldMap/TopBar_Root/Btn_Token_Add", typeof(Btn_Token_Add));
            var message = Button("WorldMap/Btn_Message", typeof(Btn_Message));
            Make("WorldMap/Btn_Message/Badge", typeof(tk2dTextMesh));
            var invite = Button("WorldMap/Btn_Invite", typeof(Btn_Invite));
            var friends = Button("WorldMap/Btn_Friends", typeof(Btn_Friends));
            var starterPack = Button("WorldMap/Btn_StarterPack", typeof(Btn_StarterPack));
            var crossPromotion = Button("WorldMap/Btn_CrossPromotion", typeof(Btn_CrossPromotion));
            var defaultEvent = Button("WorldMap/Btn_DefaultEvent", typeof(Btn_DefaultEvent));
            // The event button's icon and time, and their in-a-hurry versions (hidden until the last day).
            foreach (var (field, path) in new[] { ("goIconObject", "Icon"), ("timeText", "Icon/Text_Time"), ("goInHurryObject", "Icon_InHurry"), ("inHurryTimeText", "Icon_InHurry/Text_Time") })
            {
                // Parts whose path ends in "Time" get a text mesh. The icons get no component, and
                // on the next line they are made inactive.
                var part = Make("WorldMap/Btn_DefaultEvent/" + path, path.EndsWith("Time") ? new[] { typeof(tk2dTextMesh) } : new Type[0]);
                // The text fields take the tk2dTextMesh component, while the icon fields take the
                // inactive GameObject.
                SetSerializedField(defaultEvent.GetComponent<Btn_DefaultEvent>(), field, path.EndsWith("Time") ? (object)part.GetComponent<tk2dTextMesh>() : Inactive(part));
            }
            var tokenExchange = Button("WorldMap/Btn_TokenExchange", typeof(Btn_TokenExchange));
            var optionRoot = Make("WorldMap/Option_Root", typeof(Option_Root), typeof(tk2dCameraAnchor));
            Button("WorldMap/Option_Root/Btn_Option", typeof(Btn_Option));
            // The world map's hide and show points start with a capital letter, unlike the
            // gameplay fan's.
            foreach (var name in new[] { "Bgm", "Sound", "Power", "Notice" })
            {
                Make("WorldMap/Option_Root/Option_On/HidePointForBtn_Option_" + name);
                Make("WorldMap/Option_Root/Option_On/ShowPointForBtn_Option_" + name);
            }
            Make("WorldMap/Option_Root/Option_On/Img_Option_On_Background", typeof(tk2dSprite));
            Button("WorldMap/Option_Root/Option_On/Btn_Option_Bgm", typeof(Btn_Option_Bgm));
            Button("WorldMap/Option_Root/Option_On/Btn_Option_Sound", typeof(Btn_Option_Sound));
            Button("WorldMap/Option_Root/Option_On/Btn_Option_Power", typeof(Btn_Option_Power));
            // Notice reuses the Btn_Option_Power script but sends OnClickNoticePopup instead of
            // OnClick.
            Button("WorldMap/Option_Root/Option_On/Btn_Option_Notice", typeof(Btn_Option_Power), "OnClickNoticePopup");
            var btnsSetter = Make("WorldMap/BtnsSetter", typeof(BtnsSetter)).GetComponent<BtnsSetter>();
            btnsSetter.friendsBtn = friends;
            btnsSetter.starterPackBtn = starterPack;
            btnsSetter.crossPromotionBtn = crossPromotion;
            Make("WorldMap/WorldMap_ItemManager", typeof(WorldMap_ItemManager));
            var effects = Make("WorldMap/WorldMapEffectManager", typeof(WorldMapEffectManager)).GetComponent<WorldMapEffectManager>();
            effects.heartTarget = Make("WorldMap/TopBar_Root/HeartCounter").transform;
            effects.honeyTarget = Make("WorldMap/TopBar_Root/HoneyCounter").transform;
            effects.tokenTarget = Make("WorldMap/TopBar_Root/TokenCounter").transform;
            var tutorial = Make("WorldMap/TutorialManagerForWorldMap", typeof(TutorialManagerForWorldMap)).GetComponent<TutorialManagerForWorldMap>();
            tutorial.tutorialPet_1 = Inactive(Make("WorldMap/TutorialManagerForWorldMap/TutorialPet_1", typeof(tk2dSprite)));
            tutorial.tutorialPet_2 = Inactive(Make("WorldMap/TutorialManagerForWorldMap/TutorialPet_2", typeof(tk2dSprite)));
            Button("WorldMap/Cheat_Root", typeof(Cheat_Root), "");

            // The manager and scroller are wired only after every button and bar they refer to
            // exists.
            var manager = worldMap.GetComponent<WorldMapManager>();
            manager.topBar = topBar;
            manager.heroPicture = GameObject.Find("WorldMap/HeroPicture_Root");
            manager.messageBadge = GameObject.Find("WorldMap/Btn_Message/Badge").GetComponent<tk2dTextMesh>();
            scroller.camera3DRoot = GameObject.Find("3DCamera_Root");
            scroller.camera3D = GameObject.Find("3DCamera");
            scroller.topbar = topBar;
            scroller.messageBtn = message;
            scroller.inviteBtn = invite;
            scroller.buggleFriendsBtn = friends;
            scroller.starterPackBtn = starterPack;
            scroller.crossPromotionBtn = crossPromotion;
            scroller.optionRoot = optionRoot;
            scroller.defaultEventButton = defaultEvent;
            scroller.tokenExchangeButton = tokenExchange;
            // The world map is left inactive until the game turns it on.
            Inactive(worldMap);
        }

        static void Build()
        {
            // The 2D camera is tagged MainCamera, and BuildGamePlay later finds it by name.
            var camera2d = Make("MainCamera2d", typeof(Camera), typeof(tk2dCamera), typeof(tk2dUICamera));
            camera2d.tag = "MainCamera";
            // Sits 10 units behind its root. The root is moved to x 1000 in BuildWorldMap, so the
            // camera ends at (1000, 0, -10).
            Make("3DCamera_Root/3DCamera", typeof(Camera), typeof(tk2dUICamera)).transform.localPosition = new Vector3(0, 0, -10);
            Make("EventSystem", typeof(UnityEngine.EventSystems.EventSystem));

            Make("GameStart", typeof(GameStart));
            Make("FacebookManager", typeof(FacebookManager));
            Make("NetworkManager", typeof(NetworkManager));
            Make("DorteRiaIOSManager", typeof(DorteRiaIOSManager));
            Make("LocalDataManager", typeof(LocalDataManager));
            Make("IRVManager", typeof(InternetReachabilityVerifier), typeof(IRVManager));
            Make("SceneManager", typeof(SceneManager));
            Inactive(Make("SceneManager/LoadingScene"));
            Make("GameStartDataSetter", typeof(GameStartDataSetter));
            Make("CrossPromotionManager", typeof(CrossPromotionManager));
            Make("AndroidNativeManager", typeof(AndroidNativeManager));
            Make("DontDestroy\u0010Set/NoticeManager", typeof(NoticeManager));
            var orientation = Make("OrientationManager", typeof(OrientationManager)).GetComponent<OrientationManager>();
            orientation.camera2D = camera2d.GetComponent<tk2dCamera>();
            Make("PopupManager", typeof(PopupManager));
            // Popups lie in front of the HUD; the blind behind them takes the taps on what lies under a popup.
            Make("Popups").transform.localPosition = new Vector3(0, 0, -10);
            var blind = Inactive(Make("Popups/Img_Popup_Blind", typeof(tk2dSprite), typeof(BoxCollider)));
            // The local z 1 puts the blind at world z -9, just behind popup contents at local z 0.
            // Its 20 by 20 box is wider and taller than the 11.36-unit-high view.
            blind.transform.localPosition = new Vector3(0, 0, 1);
            blind.GetComponent<BoxCollider>().size = new Vector3(20, 20, 1);
            Inactive(Make("LoadingCircleClip", typeof(LoadingCircleClip), typeof(tk2dCameraAnchor)));

            Make("Title", typeof(Title));
            Make("Title/Title_Portrait/Object_01/Text_Ver_Portrait", typeof(tk2dTextMesh));
            Make("Title/Title_Portrait/Object_01/Text_Device_Id_Portrait", typeof(tk2dTextMesh));
            Make("Title/Title_Portrait/Object_01/Text_Uid_Portrait", typeof(tk2dTextMesh));
            Make("Title/Title_Portrait/Object_02/Img_Logo", typeof(tk2dSprite)).GetComponent<tk2dSprite>().SetSprite("title_logo");
            Make("Title/Title_Portrait/Object_03/Btn_Connect", typeof(Btn_Connect), typeof(tk2dSprite), typeof(tk2dUIItem), typeof(tk2dCameraAnchor));
            var play = Make("Title/Title_Portrait/Object_03/Btn_Play", typeof(tk2dSprite), typeof(tk2dUIItem));
            play.GetComponent<tk2dSprite>().SetSprite("title_btn_play");
            // The Play button sends OnClickPlay to the Title object, not to the button itself.
            Wire(play, GameObject.Find("Title"), click: "OnClickPlay");
            Make("Title/BottomLeft", typeof(tk2dCameraAnchor));
            Make("Title/BottomCenter", typeof(tk2dCameraAnchor));
            Make("Title/BottomRight", typeof(tk2dCameraAnchor));

            // Runs after the cameras and managers above exist, because both builders look some of
            // them up by name.
            BuildWorldMap();
            BuildGamePlay();
        }
    }
}
