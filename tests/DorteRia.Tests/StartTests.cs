/*
 * Starts the game from an empty data folder and checks what happens at start-up: the version check
 * against the test server, the update popup, a title with no server, data kept through a
 * background kill, hearts refilled on return, and a Facebook session kept between starts. Each
 * test starts the game, lets game time pass with Host.Wait and then Settle until every request is
 * answered, and reads the game's static managers and Host.Show's text dump of a scene object. A
 * restart is a reset of the engine and of the static state on the same data folder, through
 * NewProcess or QuitProcess.
 */
using System.Linq;
using Buggle2.GameStart;
using UnityEngine;
using Xunit;

namespace DorteRia.Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void TheGameReachesTheTitleAndChecksItsVersionWithTheServer()
        {
            // The server must start first: StartGame keeps BuildSet.ServerURL pointed at it only
            // when Server is set.
            StartServer();
            StartGame();
            Host.Wait(3);
            // Settle runs more frames until the version request has been answered and its reply
            // handled.
            Settle();

            Assert.Equal(SceneManager.SceneType.Title, Core.sceneManager.currentSceneType);
            Assert.Equal(SceneState.STATE_TITLE, GameStartDatas.currentSceneState);
            string title = Host.Show("Title");
            // Host.Show lists each object as its name followed by its quoted text, so the version
            // and device id are matched in that form.
            Assert.Contains("Text_Ver_Portrait \"ver. " + StaticSet.AppVer + "\"", title);
            Assert.Contains("Text_Device_Id_Portrait \"Device " + SystemInfo.deviceUniqueIdentifier + "\"", title);
            Assert.Contains("Btn_Connect [title_btn_connect]", title);
            Assert.Equal(InternetReachabilityVerifier.Status.NetVerified, GameStart.Instance().mIRVManager.CurrentNetStatus);
            Assert.Contains(Server.Log, l => l.StartsWith("POST /m_json_version.php"));
            // Receiving the server's minimum version proves the reply was parsed; with a minimum
            // of 1.0.0 no update popup follows.
            Assert.Equal("1.0.0", GameStartDatas.JSONVersionData.min_version);
            Assert.Equal(PopupManager.PopupType.None, Core.popupManager.currentPopupType);
        }

        [Fact]
        public void AnAppOlderThanTheServersMinimumMustUpdate()
        {
            // The returned server's Version object is what the version endpoint answers, so
            // raising min_version before the start makes the app count as older.
            StartServer().Version["min_version"] = "9.0.0";
            StartGame();
            Host.Wait(3);
            Settle();

            Assert.Equal(PopupManager.PopupType.Update, Core.popupManager.currentPopupType);
            var popup = Core.popupManager.updatePopup.GetComponent<Popup_Update>();
            Assert.True(popup.isForceUpdate);
            // The popup shows the server's notice text, read from the same Version object.
            Assert.Equal((string)Server.Version["notice"], popup.noti_text.text);

            // The back key does not close a forced update: the popup stays up.
            Host.Escape();
            Assert.Equal(PopupManager.PopupType.Update, Core.popupManager.currentPopupType);
        }

        [Fact]
        public void WithTheServerDownTheTitleStillShowsAndTheNetworkIsNotVerified()
        {
            // No server was started, so StartGame points the game at a local port where nothing
            // answers.
            StartGame();
            Host.Wait(3);

            Assert.Equal(SceneManager.SceneType.Title, Core.sceneManager.currentSceneType);
            Assert.NotEqual(InternetReachabilityVerifier.Status.NetVerified, GameStart.Instance().mIRVManager.CurrentNetStatus);
            Assert.Contains("Btn_Connect [title_btn_connect]", Host.Show("Title"));
            // NewProcess cleared the version data and no reply arrived to fill it.
            Assert.Null(GameStartDatas.JSONVersionData);
            // The failed request must not leave the loading screen in front of the title.
            Assert.False(Core.sceneManager.IsLoadingSceneActive());
        }

        [Fact]
        public void LeavingTheAppSavesItsData()
        {
            StartGame();
            Host.Wait(2);
            var info = DorteRia.LocalData.LocalDataManager.Load_LOCAL_INFO();
            // A value the next start must read back.
            info.item_2 = 4;
            DorteRia.LocalData.LocalDataManager.Save_LOCAL_INFO(info, false);

            // Losing focus is the app going to the background; the data must be written here,
            // since no quit follows.
            Host.Focus(false);
            // The system ends the app in the background: no quit.
            EngineHost.Reset();
            // The engine and the static state are reset, but the data folder stays, so the next
            // start reads what was saved.
            NewProcess();
            StartGame();
            Host.Wait(1);
            Assert.Equal(4, DorteRia.LocalData.LocalDataManager.Load_LOCAL_INFO().item_2);
        }

        [Fact]
        public void HeartsEarnedWhileAwayAreAddedWhenTheAppComesBack()
        {
            StartGame();
            Host.Wait(1);
            var info = DorteRia.LocalData.LocalDataManager.Load_LOCAL_INFO();
            info.heart = 2;
            DorteRia.LocalData.LocalDataManager.Save_LOCAL_INFO(info, false);
            // Seconds since 1970. BeforeHeartAddedTime is set one and a half heart periods back:
            // with a period of 1800 s it is 2700 s ago, which gives one heart (2 to 3) and leaves
            // 900 s, half a period, to the next one.
            int now = (int)(System.DateTime.Now.ToLocalTime() - new System.DateTime(1970, 1, 1).ToLocalTime()).TotalSeconds;
            ES2.Save(now - StaticSet.MAX_HEART_PROCESS_TIME * 3 / 2, "BeforeHeartAddedTime");

            Host.Focus(true);
            info = DorteRia.LocalData.LocalDataManager.Load_LOCAL_INFO();
            Assert.Equal(3, info.heart);
            // The range leaves up to 5 s for the time the test itself takes.
            Assert.InRange(info.heart_process_time, StaticSet.MAX_HEART_PROCESS_TIME / 2 - 5, StaticSet.MAX_HEART_PROCESS_TIME / 2);

            // A second return counts nothing twice: the hearts and the time left stay the same.
            Host.Focus(true);
            Assert.Equal(3, DorteRia.LocalData.LocalDataManager.Load_LOCAL_INFO().heart);
            Assert.InRange(DorteRia.LocalData.LocalDataManager.Load_LOCAL_INFO().heart_process_time, StaticSet.MAX_HEART_PROCESS_TIME / 2 - 5, StaticSet.MAX_HEART_PROCESS_TIME / 2);
        }

        [Fact]
        public void AFacebookSignInLastsAcrossStartsUntilSignedOut()
        {
            // The title's connect button: it is clicked, and its label shows whether a session
            // exists.
            const string connect = "Title/Title_Portrait/Object_03/Btn_Connect";
            // A guest back on the title from the map (the options' power button) signs in there: the next map
            // entry signs in with the server again.
            EnterWorldMap();
            Host.Send("WorldMap/Option_Root/Option_On/Btn_Option_Power", "OnClick");
            Host.Send("Popups/Popup_quit(Clone)001", "OnClickExit");
            Host.Wait(1);
            // The loading screen must be gone before the title's buttons are used.
            Assert.False(Core.sceneManager.IsLoadingSceneActive());
            Host.Send(connect, "OnClick");
            Settle();
            Host.Send("Title", "OnClickPlay");
            Settle();
            Assert.Equal("10000000000001", Me.FacebookId);
            // The player's own tables: two hearts (the guest keeps five).
            var local = DorteRia.LocalData.LocalDataManager.Load_LOCAL_INFO();
            local.heart = 2;
            DorteRia.LocalData.LocalDataManager.Save_LOCAL_INFO(local);

            // The next start finds the session: the title offers to log out and the player's tables are read.
            void StartsAgainWith(string button, int hearts)
            {
                // QuitProcess quits through the host and resets engine and static state, keeping
                // the data folder and the server.
                QuitProcess();
                StartGame();
                Host.Wait(2);
                Settle();
                Assert.Contains(button, Host.Show(connect));
                Assert.Equal(hearts, DorteRia.LocalData.LocalDataManager.Load_LOCAL_INFO().heart);
            }
            StartsAgainWith("title_btn_logout", 2);

            // Signed out, the next start is the guest's.
            Host.Send(connect, "OnClick");
            // The guest's tables were never changed, so the guest's five hearts come back.
            StartsAgainWith("title_btn_connect", 5);
        }
    }
}
