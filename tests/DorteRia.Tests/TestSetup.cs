using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using DorteRia.Host;
using GameServerStandIn;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DorteRia.Tests
{
    /// <summary>Gives each test its own empty data folder and a fresh engine, as a new install would have.</summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataFolder;
        protected StandInServer Server;
        protected readonly HostCommands Host = new HostCommands();

        static GameTest()
        {
            // The tests run the game loop on a pool thread and wait on it; the game's requests and the
            // in-process server need pool threads of their own at once, as on a device.
            System.Threading.ThreadPool.SetMinThreads(32, 32);
        }

        protected GameTest()
        {
            DataFolder = Path.Combine(Path.GetTempPath(), "dorteria-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataFolder);
            EngineHost.Reset();
            lock (Debug.Messages) Debug.Messages.Clear();
            Application.persistentDataPath = DataFolder;
            NewProcess();
        }

        /// <summary>The game's static state as a new process has it.</summary>
        protected static void NewProcess()
        {
            StaticSet.isFirstStart = true;
            GameStartDatas.isStartingCompleted = false;
            GameStartDatas.JSONVersionData = null;
            GameStartDatas.isFirstLoading = GameStartDatas.isReservedFirstLoadingEnd = GameStartDatas.needEventPopup = GameStartDatas.isPetTutorialDisconnected = false;
            GameStartDatas.isPopupDelayed = GameStartDatas.isPlayerPictureMoving = GameStartDatas.needLifePopupAfterFail = GameStartDatas.isEffecting = false;
            GameStartDatas.currentWorldMapState = WorldMapState.IDLE;
            GamePlayDatas.currentPlayLevel = 0;
            NetworkManager.Signed_Key = null;
            // The Facebook SDK starts from the session it kept in the data folder.
            Facebook.Unity.FB.Init();
            new GameObject("LocalDataManager").AddComponent<DorteRia.LocalData.LocalDataManager>().SetLocalUserID();
        }

        /// <summary>A tap at a point of the world, seen by the 2D camera (100 pixels a unit, the middle of the screen at 0,0).</summary>
        protected void TapAt(Vector2 world) => Host.Tap(world.x * 100 + 320, world.y * 100 + 568);

        /// <summary>Runs frames until the network has been quiet for a while: every request sent is
        /// answered and its reply handled (at most 20 s of real time).</summary>
        protected void Settle()
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            int quiet = 0;
            while (quiet < 5 && clock.Elapsed < TimeSpan.FromSeconds(20))
            {
                Host.Wait(HostCommands.FrameTime);
                System.Threading.Thread.Sleep(10);
                quiet = NetworkClock.Busy ? 0 : quiet + 1;
            }
        }

        /// <summary>Starts the stand-in game server on a free port and points the game at it.</summary>
        protected StandInServer StartServer()
        {
            Server = new StandInServer(Path.Combine(AppContext.BaseDirectory, "data"));
            Server.Start();
            BuildSet.ServerURL = Server.Url;
            return Server;
        }

        /// <summary>Starts the game as the host does, with no server answering unless one was started.</summary>
        protected void StartGame()
        {
            if (Server == null)
                BuildSet.ServerURL = "http://127.0.0.1:9/";
            DorteRia.Host.Program.Start(DataFolder);
        }

        /// <summary>Starts the game (and the server, the first time) and plays from the title, signed in to Facebook there if asked.</summary>
        protected void PlayFromTitle(bool facebook = false)
        {
            if (Server == null) StartServer();
            StartGame();
            Host.Wait(2);
            Settle();
            if (facebook)
            {
                Host.Send("Title/Title_Portrait/Object_03/Btn_Connect", "OnClick");
                Settle();
            }
            Host.Send("Title", "OnClickPlay");
            Settle();
        }

        /// <summary>This player's honey as the game holds it.</summary>
        protected static int Honey => int.Parse(DorteRia.LocalData.LocalDataManager.Load_USER_INFO().fb_credit);
        /// <summary>This player as the server keeps it.</summary>
        protected StandInServer.User Me => Server.Users[DorteRia.LocalData.LocalDataManager.Load_USER_INFO().uid];

        /// <summary>Plays from the title and closes the start-up popups.</summary>
        protected void EnterWorldMap(bool facebook = false)
        {
            PlayFromTitle(facebook);
            while (Core.popupManager.currentPopupType != PopupManager.PopupType.None)
                Host.Escape();
        }

        /// <summary>The player quits; the next start runs as a new process on the same data folder.</summary>
        protected void QuitProcess()
        {
            Host.Quit();
            EngineHost.Reset();
            NewProcess();
        }

        /// <summary>Another player, on another device, talking to the same server.</summary>
        protected class Friend
        {
            readonly HttpClient http = new HttpClient();
            readonly string url, key;
            public readonly string FacebookId;

            public Friend(string serverUrl, string facebookId)
            {
                url = serverUrl;
                FacebookId = facebookId;
                key = (string)Post("m_json_auth.php", ("device_id", "device-" + facebookId))["ca_mobile_auth"]["signed_key"];
                Post("m_json_fb_login.php", ("fb_id", facebookId));
            }

            public JObject Post(string endpoint, params (string key, string value)[] fields)
            {
                var form = fields.ToDictionary(f => f.key, f => f.value);
                if (key != null) form["signed_key"] = key;
                var reply = http.PostAsync(url + endpoint, new FormUrlEncodedContent(form)).Result;
                return JObject.Parse(reply.Content.ReadAsStringAsync().Result);
            }
        }

        public virtual void Dispose()
        {
            EngineHost.Reset();
            Server?.Dispose();
            try { Directory.Delete(DataFolder, true); } catch (IOException) { }
        }
    }
}
