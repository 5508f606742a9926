using System.Linq;
using DorteRia.LocalData;
using UnityEngine;
using Xunit;

namespace DorteRia.Tests
{
    /// <summary>The game's requests through NetworkManager, answered by the stand-in server.</summary>
    public class ServerTests : GameTest
    {
        /// <summary>Starts the game with the server up and signs in as the world map's first entry does.</summary>
        void SignIn()
        {
            if (Server == null) StartServer();
            StartGame();
            Host.Wait(1.5f);
            Protocol_m_json_mobile_auth.Request(false, false);
            Host.Wait(1);
        }

        [Fact]
        public void SigningInFillsTheLocalTablesAndASecondStartAsksOnlyForWhatChanged()
        {
            SignIn();

            Assert.Equal(20, LocalDataManager.Load_SPEC_GAME_MAP_M().SPEC_GAME_MAP_M_Dic.Count);
            Assert.Equal("3", LocalDataManager.Load_SPEC_GAME_ZONE().SPEC_GAME_ZONE_Dic[2].open_key_cnt);
            Assert.Equal("10", LocalDataManager.Load_SPEC_ITEM().SPEC_ITEM_Dic[1].normal_price);
            Assert.Equal(5, LocalDataManager.Load_SPEC_HONEY_PRICE().SPEC_HONEY_PRICE_Dic.Count);
            Assert.Equal(3, LocalDataManager.Load_SPEC_PET().SPEC_PET_ITEM_Dic.Length);
            Assert.Equal(9, LocalDataManager.Load_SPEC_PET_LEVEL().SPEC_PET_LEVEL_ITEM_Dic.Length);
            Assert.Equal(1, LocalDataManager.Load_DATA_VERSION_INFO().spec_item);
            var user = LocalDataManager.Load_USER_INFO();
            Assert.Equal(Server.Users.Keys.Single(), user.uid);
            Assert.Equal("100", user.fb_credit);
            Assert.Equal("1", LocalDataManager.Load_USER_GAME_ZONE().USER_GAME_ZONE_Dic["1"].stage_unlock);
            Assert.Equal("1", LocalDataManager.Load_USER_DAILY_REWARD().days);
            Assert.True(GameDataManager.TokenShopInfo.IsOpened());

            Server.Spec("spec_item_m")["version"] = 2;
            Server.Log.Clear();
            NewProcess();
            SignIn();
            Assert.Contains(Server.Log, l => l.StartsWith("POST /m_json_schema_data.php"));
            Assert.Equal(2, LocalDataManager.Load_DATA_VERSION_INFO().spec_item);
            Assert.Equal(1, LocalDataManager.Load_DATA_VERSION_INFO().spec_game_map_m);
        }
    }
}
