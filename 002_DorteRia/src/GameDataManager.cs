using System;
using System.Collections.Generic;

/// <summary>Game data the server hands out that lives only for the session: the retry wheel's free
/// spin and price, and the token shop's products and daily deal.</summary>
public static class GameDataManager
{
    public static readonly RetrySpinInfo RetrySpinManager = new RetrySpinInfo();
    public static readonly TokenShop TokenShopInfo = new TokenShop();

    public class RetrySpinInfo
    {
        DateTime freeSpinAt = DateTime.MaxValue;
        spec_respin_m spinSpec;

        /// <summary>The wheel and the price of a honey spin (schema reply).</summary>
        public void SetSpinSpec(spec_respin_m spec)
        {
            spinSpec = spec;
        }

        /// <summary>freeSpin is 1 while a free spin is ready; otherwise one comes after coolTime seconds.</summary>
        public void SetFreeSpinInfo(int freeSpin, long coolTime)
        {
            freeSpinAt = freeSpin > 0 ? DateTime.Now : DateTime.Now.AddSeconds(coolTime);
        }

        public bool IsAbleToUseFreeSpin()
        {
            return DateTime.Now >= freeSpinAt;
        }

        public bool IsAbleToUseADFreeSpin()
        {
            return ADConditionManager.Instance.CheckCondition(EnumADType.AD_RetrySpin);
        }

        public TimeSpan FreeSpinTimeLeft()
        {
            return freeSpinAt == DateTime.MaxValue ? TimeSpan.MaxValue : freeSpinAt - DateTime.Now;
        }

        public int GetRetrySpinPrice()
        {
            return spinSpec != null ? spinSpec.price : 0;
        }

        /// <summary>After a spin: the next free spin comes after coolTime seconds.</summary>
        public void UpdateSpinInfo(long coolTime)
        {
            freeSpinAt = DateTime.Now.AddSeconds(coolTime);
        }

        /// <summary>The reward (an EnumSpinReward value) on the wheel's slot, counted from 0.</summary>
        public int GetItemId(int slotIndex)
        {
            return spinSpec.wheel[slotIndex];
        }
    }

    public class TokenShop
    {
        bool isOpened;
        JSON_TokenShop_ProductList[] products = new JSON_TokenShop_ProductList[0];
        DateTime dailyPurchaseAt = DateTime.MinValue;
        Action onOpened;

        public void InitTokenShopInfo(JSON_GameInfo_Token_Shop tokenShop)
        {
            products = tokenShop.product_list ?? new JSON_TokenShop_ProductList[0];
            isOpened = tokenShop.enabled && products.Length > 0;
            if (products.Length > 0)
                SetDailyPurchaseTime((int)products[0].purchase_left_time);
            if (isOpened && onOpened != null)
            {
                Action opened = onOpened;
                onOpened = null;
                opened();
            }
        }

        public bool IsOpened()
        {
            return isOpened;
        }

        /// <summary>Runs once the shop opens.</summary>
        public void RegistEvent(Action opened)
        {
            onOpened += opened;
        }

        public JSON_TokenShop_ProductList[] GetShopInfo()
        {
            return products;
        }

        public JSON_TokenShop_ProductList GetRewardInfo(int productId)
        {
            return Array.Find(products, p => p.product_id == productId);
        }

        public TimeSpan DailyPurchaseTimeLeft()
        {
            return dailyPurchaseAt - DateTime.Now;
        }

        /// <summary>The daily deal can be bought again after seconds.</summary>
        public void SetDailyPurchaseTime(int seconds)
        {
            dailyPurchaseAt = DateTime.Now.AddSeconds(seconds);
            if (products.Length > 0)
                products[0].purchase_left_time = seconds;
        }

        public void SetEnableAD(bool enable)
        {
            if (products.Length > 0)
                products[0].enable_ad = enable;
        }
    }
}
