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
    public static class GameScene
    {
        /// <summary>Forgets any earlier scene, builds the start scene and its prefabs, and starts it.</summary>
        public static void Load()
        {
            EngineHost.Reset();
            EngineHost.BuildingScene = true;
            Build();
            Prefabs.Register();
            EngineHost.BuildingScene = false;
            EngineHost.StartScene();
        }

        /// <summary>The object at path, made with its missing parents; components it lacks are added.</summary>
        static GameObject Make(string path, params Type[] components)
        {
            string[] parts = path.Split('/', 2);
            GameObject root = null;
            foreach (var go in EngineHost.AllObjects())
                if (go.transform.parent == null && go.name == parts[0]) { root = go; break; }
            if (root == null) root = new GameObject(parts[0]);
            var target = parts.Length > 1 ? root.transform.Find(parts[1]).gameObject : root;
            foreach (var type in components)
                if (target.GetComponents<Component>().All(c => !type.IsInstanceOfType(c))) target.AddComponent(type);
            return target;
        }

        static GameObject Inactive(GameObject go)
        {
            go.SetActive(false);
            return go;
        }

        static void Build()
        {
            var camera2d = Make("MainCamera2d", typeof(Camera), typeof(tk2dCamera), typeof(tk2dUICamera));
            camera2d.tag = "MainCamera";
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
            Inactive(Make("Popups/Img_Popup_Blind", typeof(tk2dSprite)));
            Inactive(Make("LoadingCircleClip", typeof(LoadingCircleClip), typeof(tk2dCameraAnchor)));

            Make("Title", typeof(Title));
            Make("Title/Title_Portrait/Object_01/Text_Ver_Portrait", typeof(tk2dTextMesh));
            Make("Title/Title_Portrait/Object_01/Text_Device_Id_Portrait", typeof(tk2dTextMesh));
            Make("Title/Title_Portrait/Object_01/Text_Uid_Portrait", typeof(tk2dTextMesh));
            Make("Title/Title_Portrait/Object_02/Img_Logo", typeof(tk2dSprite)).GetComponent<tk2dSprite>().SetSprite("title_logo");
            Make("Title/Title_Portrait/Object_03/Btn_Connect", typeof(Btn_Connect), typeof(tk2dSprite), typeof(tk2dUIItem), typeof(tk2dCameraAnchor));
            Make("Title/Title_Portrait/Object_03/Btn_Play", typeof(tk2dSprite), typeof(tk2dUIItem)).GetComponent<tk2dSprite>().SetSprite("title_btn_play");
            Make("Title/BottomLeft", typeof(tk2dCameraAnchor));
            Make("Title/BottomCenter", typeof(tk2dCameraAnchor));
            Make("Title/BottomRight", typeof(tk2dCameraAnchor));

            Inactive(Make("WorldMap", typeof(WorldMapManager)));
            Inactive(Make("GamePlay", typeof(GamePlay_Main)));
        }
    }
}
