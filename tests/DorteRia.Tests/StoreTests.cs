using Buggle2.GameStart;
using DorteRia.LocalData;
using UnityEngine.Purchasing;
using Xunit;

namespace DorteRia.Tests
{
    /// <summary>Purchases, ads and Facebook requests from the world map, through the host's scene.</summary>
    public class StoreTests : GameTest
    {
        static int Honey => int.Parse(LocalDataManager.Load_USER_INFO().fb_credit);
        GameServerStandIn.StandInServer.User Me => Server.Users[LocalDataManager.Load_USER_INFO().uid];

        void EnterWorldMap(bool facebook = false)
        {
            PlayFromTitle(facebook);
            while (Core.popupManager.currentPopupType != PopupManager.PopupType.None)
                Host.Escape();
        }

        /// <summary>The stand-in store's own answer, put back after a test that answers paid.</summary>
        readonly System.Action<string, System.Action<PurchaseEventArgs>, System.Action<PurchaseFailureReason>> declined = Store.Answer;

        public override void Dispose()
        {
            Store.Answer = declined;
            base.Dispose();
        }

        [Fact]
        public void TheStarterPackAndTheTimedEventPackageEndUnpaid()
        {
            // The starter pack is offered from level 21 on.
            EnterWorldMap();
            Me.Gid = 21;
            QuitProcess();
            EnterWorldMap();
            Host.Send("WorldMap/Btn_StarterPack", "OnClick");
            Assert.Equal(PopupManager.PopupType.StarterPack, Core.popupManager.currentPopupType);
            Host.Send("Popups/Popup_StarterPack(Clone)001", "Buy_PakageItem_1");
            Settle();
            Assert.Equal(PopupManager.PopupType.None, Core.popupManager.currentPopupType);
            Assert.False(Core.sceneManager.IsLoadingSceneActive());

            // The event's button counts down its three days; its package is not paid either.
            Assert.Contains("Text_Time \"02 days\"", Host.Show("WorldMap/Btn_DefaultEvent"));
            Host.Send("WorldMap/Btn_DefaultEvent", "OnClick");
            Assert.Equal(PopupManager.PopupType.DefaultEvent, Core.popupManager.currentPopupType);
            Host.Send("Popups/Popup_Event_Sale(Clone)001", "Buy_EventProduct");
            Settle();
            Assert.False(Core.sceneManager.IsLoadingSceneActive());
            Assert.True(GameEventManager.Instance.IsEventAvailableAndNotPayed());
            Assert.Equal((100, 100), (Honey, Me.Honey));
            lock (UnityEngine.Debug.Messages) Assert.DoesNotContain(UnityEngine.Debug.Messages, m => m.StartsWith("Exception"));
        }

        [Fact]
        public void AtZeroHeartsTheLifeStoreOffersAnAdWhoseRewardIsALifeAndWithHeartsItDoesNot()
        {
            EnterWorldMap();
            Host.Send("WorldMap/TopBar_Root/Btn_Heart_Add", "OnClick");
            Assert.DoesNotContain("lifeBoxAds", Host.Show("Popups/Popup_Life_Store(Clone)001"));
            Host.Escape();

            var local = LocalDataManager.Load_LOCAL_INFO();
            local.heart = 0;
            LocalDataManager.Save_LOCAL_INFO(local, false);
            Host.Send("WorldMap/TopBar_Root/Btn_Heart_Add", "OnClick");
            Assert.Contains("lifeBoxAds", Host.Show("Popups/Popup_Life_Store(Clone)001"));
            Host.Send("Popups/Popup_Life_Store(Clone)001/Btn_ShowAds", "OnClick");
            Assert.Equal(PopupManager.PopupType.LifeAds, Core.popupManager.currentPopupType);
            Host.Send("Popups/Popup_AD_Life_Result(Clone)001", "OnClick");
            Settle();
            Assert.Equal(1, LocalDataManager.Load_LOCAL_INFO().heart);
            Assert.Contains(Server.Log, l => l.Contains("m_json_ad_reward"));
        }

        [Fact]
        public void AfterDaysAwayTheWelcomeBackGiftDoublesWithAnAd()
        {
            EnterWorldMap();
            Me.LastSeen = System.DateTime.Now.AddDays(-10);
            QuitProcess();
            PlayFromTitle();
            while (Core.popupManager.currentPopupType != PopupManager.PopupType.AD_WelcomeBack)
                Host.Escape();
            var local = LocalDataManager.Load_LOCAL_INFO();
            var (rainbows, unlimited) = (local.item_1, local.heart_unlimited_time);
            Host.Send("Popups/Popup_AD_WelcomeBack(Clone)001", "OnClickShowAD");
            Settle();
            local = LocalDataManager.Load_LOCAL_INFO();
            Assert.Equal((rainbows + 2, 24 * 3600), (local.item_1, (int)(local.heart_unlimited_time - unlimited)));
            Assert.False(Server.Users[Me.Uid].Welcome);
        }

        [Fact]
        public void AHoneyPackEndsUnpaidAndAPaidAnswerIsRefusedByTheServerAsUnverified()
        {
            EnterWorldMap();
            Host.Send("WorldMap/TopBar_Root/Btn_Honey_Add", "OnClick");
            Assert.Equal(PopupManager.PopupType.HoneyStore, Core.popupManager.currentPopupType);
            Host.Send("Popups/Popup_Honey_Store(Clone)001", "Buy_Honehy_2");
            Settle();
            Assert.False(Core.sceneManager.IsLoadingSceneActive());
            Assert.Equal((100, 100), (Honey, Me.Honey));
            Assert.DoesNotContain(Server.Log, l => l.Contains("m_json_buy_credit"));

            // The store answers paid (a Google Play receipt): the server is asked and refuses it.
            Store.Answer = (id, paid, failed) => paid(new PurchaseEventArgs(new Product(new ProductDefinition(id, ProductType.Consumable),
                "{\"Store\":\"GooglePlay\",\"TransactionID\":\"t1\",\"Payload\":\"{\\\"json\\\":\\\"{\\\\\\\"orderId\\\\\\\":\\\\\\\"1\\\\\\\"}\\\",\\\"signature\\\":\\\"s\\\"}\"}", "t1")));
            Host.Send("Popups/Popup_Honey_Store(Clone)001", "Buy_Honehy_2");
            Settle();
            Assert.Contains(Server.Log, l => l.Contains("m_json_buy_credit"));
            Assert.False(Core.sceneManager.IsLoadingSceneActive());
            Assert.Equal((100, 100), (Honey, Me.Honey));
        }
    }
}
