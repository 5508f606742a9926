using System;

public static class GameDataManager
{
    public static readonly RetrySpinInfo RetrySpinManager = new RetrySpinInfo();
    public static readonly TokenShop TokenShopInfo = new TokenShop();

    public class RetrySpinInfo
    {
        public void SetFreeSpinInfo(int freeSpin, long coolTime) { throw new System.NotImplementedException("[3 server]"); }

        public bool IsAbleToUseFreeSpin() { throw new System.NotImplementedException("[3 server]"); }

        public bool IsAbleToUseADFreeSpin() { throw new System.NotImplementedException("[3 server]"); }

        public TimeSpan FreeSpinTimeLeft() { throw new System.NotImplementedException("[3 server]"); }

        public int GetRetrySpinPrice() { throw new System.NotImplementedException("[3 server]"); }

        public void UpdateSpinInfo(long coolTime) { throw new System.NotImplementedException("[3 server]"); }

        public int GetItemId(int slotIndex) { throw new System.NotImplementedException("[3 server]"); }
    }

    public class TokenShop
    {
        public void InitTokenShopInfo(JSON_GameInfo_Token_Shop tokenShop) { throw new System.NotImplementedException("[3 server]"); }

        public bool IsOpened() { throw new System.NotImplementedException("[3 server]"); }

        public void RegistEvent(Action onOpened) { throw new System.NotImplementedException("[3 server]"); }

        public JSON_TokenShop_ProductList[] GetShopInfo() { throw new System.NotImplementedException("[3 server]"); }

        public JSON_TokenShop_ProductList GetRewardInfo(int productId) { throw new System.NotImplementedException("[3 server]"); }

        public TimeSpan DailyPurchaseTimeLeft() { throw new System.NotImplementedException("[3 server]"); }

        public void SetDailyPurchaseTime(int seconds) { throw new System.NotImplementedException("[3 server]"); }

        public void SetEnableAD(bool enable) { throw new System.NotImplementedException("[3 server]"); }
    }
}
