// Credit and coin packs bought with real money (MoneyItem.buy → ShopController → the store →
// ProcessPurchase → RewardScreen → the wallets and their save keys).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using Xunit;

public class ShopTests
{
    // A store that takes payment, which only a test may set up: it hands itself to the game's
    // listener as the purchasing system does, and answers each purchase with ProcessPurchase on
    // the frame loop.
    class PayingStore : IStoreController, IExtensionProvider
    {
        readonly IStoreListener listener;
        public readonly List<PurchaseProcessingResult> results = new List<PurchaseProcessingResult>();

        public PayingStore(IStoreListener listener, params string[] ids)
        {
            this.listener = listener;
            products = new ProductCollection(ids.Select(id => new Product(new ProductDefinition(id, id), new ProductMetadata("$1.99"))));
            Host.Do(() => listener.OnInitialized(this, this));
        }

        public ProductCollection products { get; }
        public void InitiatePurchase(Product product) { Engine.Post(() => results.Add(listener.ProcessPurchase(new PurchaseEventArgs(product)))); }
        public T GetExtension<T>() { return default(T); }
    }

    static ShopOnlineScene OpenShop(params (int, int)[] packs)
    {
        ShopOnlineScene s = ShopOnlineScene.Start(null, packs);
        Host.Do(s.menu.goShopMenu);
        Host.Frames(2);
        return s;
    }

    [Fact]
    public void TheBillingStandInDeclinesBothPacksAndTheWalletsStay()
    {
        ShopOnlineScene s = OpenShop((250, 0), (0, 20000));
        Assert.Equal("$0.99", s.packs[1].valueText.text);
        Host.Click(s.buy[0]);
        Host.Click(s.buy[1]);
        Host.Frames(2);
        Assert.True(s.showing);
        Assert.Equal("purchase_failed, PaymentDeclined", s.message);
        Host.Click(s.okButton);
        Assert.True(s.showing);
        Assert.Equal("purchase_failed, PaymentDeclined", s.message);
        Host.Click(s.okButton);
        Assert.False(s.showing);
        Assert.False(s.reward.screen.activeSelf);
        Assert.Equal(2, PremiumMoney.instance.get());
        Assert.Equal(2000, Money.instance.get());
        Application.Quit();
        Assert.Equal(2, SecurePrefs.instance.getInt("cs=", -1, true));
        Assert.Equal(2000, SecurePrefs.instance.getInt("m=", -1, true));
        Game.NoErrors();
    }

    [Fact]
    public void APaidPackReachesTheWalletWhenItsRewardIsClosed()
    {
        ShopOnlineScene s = OpenShop((250, 0), (0, 20000));
        var store = new PayingStore(s.shop, "250_credits", "20000_coins");
        Host.Click(s.buy[0]);
        Host.Click(s.buy[1]);
        Host.Frames(2);
        Assert.Equal(new[] { PurchaseProcessingResult.Complete, PurchaseProcessingResult.Complete }, store.results);
        Assert.False(s.showing);
        Assert.True(s.reward.screen.activeSelf);
        Assert.Equal("250", s.reward.reward.valueText.text);
        Assert.Equal(2, PremiumMoney.instance.get());
        Host.Click(s.closeReward);
        Assert.Equal(252, PremiumMoney.instance.get());
        Assert.Equal(252, SecurePrefs.instance.getInt("cs=", -1, true));
        Assert.True(s.reward.screen.activeSelf);
        Assert.Equal("20,000", s.reward.reward.valueText.text);
        Host.Click(s.closeReward);
        Assert.False(s.reward.screen.activeSelf);
        Assert.Equal(22000, Money.instance.get());
        Application.Quit();
        Assert.Equal(22000, SecurePrefs.instance.getInt("m=", -1, true));
        Game.NoErrors();
    }

    // What the shop cannot sell: a pack the credits wallet has no room for goes nowhere (the
    // buy-failed sound), a pack the store does not offer is refused with a message; the restore
    // button hides itself when the shop opens.
    [Fact]
    public void PacksThatCannotBeBoughtAreRefused()
    {
        ShopOnlineScene s = OpenShop((1000, 0), (0, 300000));
        var store = new PayingStore(s.shop, "1000_credits");
        Assert.False(s.restore.button.activeSelf);
        Host.Click(s.buy[0]);
        Host.Frames(2);
        Assert.True(s.sounds.BuySellFailed.isPlaying);
        Assert.False(s.showing);
        Host.Click(s.buy[1]);
        Host.Frames(2);
        Assert.Equal("purchase_failed_not_available", s.message);
        Assert.Empty(store.results);
        Assert.Equal(2, PremiumMoney.instance.get());
        Assert.Equal(2000, Money.instance.get());
        Game.NoErrors();
    }
}
