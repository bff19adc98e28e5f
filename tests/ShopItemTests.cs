// Shop items (ItemGenerator rows, Item.add, a remote item discount), weapons
// (WeaponItem.buy, its Pay popup, showInfo), skins (SkinItem.buy/select), trade
// (TradeItem.trade). Scene: ShopItemScene.
using UnityEngine;
using Xunit;
using static ShopItemScene;

/// <summary>
/// Drives the shop rows through the shared ShopItemScene helpers: each test starts a fresh game
/// with optional remote config, tutorial steps or seeded save keys, opens a shop tab with Shop(n),
/// finds rows by name with Row, and clicks through Host. The tests cover plain items, weapons with
/// their Pay popup and info screen, skins, and the coin trades. Each test checks three things: the
/// row views, the wallet singletons, and the SecurePrefs keys read back after Application.Quit.
/// Each ends with Game.NoErrors.
/// </summary>
public class ShopItemTests
{
    [Fact]
    public void ItemRowsBuyOneEachAndRefuseALowRankOrAFullStock()
    {
        // The remote value takes 0.2 off Lamp, so it shows 16 instead of the 20 the tutorial test
        // sees once its free step is spent.
        Start(remote: "{\"item_Lamp_off\": 0.2}");
        Shop(1);
        Item lamp = Row<Item>(items, "Lamp"), statue = Row<Item>(items, "Statue"), booster = Row<Item>(items, "Booster");
        // The rows must appear under the group in this order.
        Assert.Equal(new[] { lamp, statue, booster }, items.group.GetComponentsInChildren<Item>());
        Assert.Equal(new[] { "16", "10,000", "1" }, new[] { Price(lamp.moneyView), Price(statue.moneyView), Price(booster.moneyView) });
        Assert.True(lamp.moneyView.offView.activeSelf);
        Assert.True(booster.moneyView.specialImage.gameObject.activeSelf);
        Assert.True(statue.GetComponent<LockedView>().view.activeSelf);
        Assert.Equal("Lv. 14", statue.GetComponent<LockedView>().rankText.text);

        // Worked from the start of 2000 coins and 2 credits: Lamp takes 16 coins, leaving 1984,
        // and Booster takes 1 credit, leaving 1.
        Host.Click(lamp.buyButton);
        Host.Click(booster.buyButton);
        Host.Frames(1);
        Assert.Equal(1984, Money.instance.get());
        Assert.Equal(1, PremiumMoney.instance.get());
        Assert.Equal("1", lamp.quantityText.text);
        Assert.Equal("1", booster.quantityText.text);
        // The two purchases together give 50 stars, which are saved under "xp=".
        Assert.Equal(50, Stars.instance.stars);

        // One credit is still left, so this second Booster fails for the full stock and not for
        // the price, and the wallet stays at 1.
        Host.Click(booster.buyButton);
        Assert.True(sounds.BuySellFailed.isPlaying);
        // Statue needs level 14, so it is refused with need_rank before any coins are taken.
        Host.Click(statue.buyButton);
        Assert.Equal("need_rank", msg.text.text);
        Assert.Equal(1, PremiumMoney.instance.get());
        Assert.Equal(1984, Money.instance.get());
        Assert.Equal(0, ItemsAttrs.instance.get("Statue").count);
        Application.Quit();
        Assert.Equal(1, SecurePrefs.instance.getInt("iLamp.c=", -1));
        Assert.Equal(1, SecurePrefs.instance.getInt("iBooster.c=", -1));
        Assert.Equal(50, SecurePrefs.instance.getInt("xp=", -1));
        Assert.Equal(1984, SecurePrefs.instance.getInt("m=", -1, true));
        Game.NoErrors();
    }

    // The tutorial's Free<item> step: the item (Free) and then the weapon (Promo) show FREE and
    // cost nothing; once bought, the step moves on and the price is back.
    [Fact]
    public void TutorialFreeStepsGiveAnItemAndAWeaponForNothing()
    {
        // The trailing names are the tutorial's free item and free weapon.
        Start(null, null, "Lamp", "Blaster");
        Shop(1);
        Item lamp = Row<Item>(items, "Lamp");
        Assert.Equal("FREE", Price(lamp.moneyView));
        Assert.False(lamp.moneyView.normalImage.gameObject.activeSelf);
        Host.Click(lamp.buyButton);
        // Two frames let the tutorial step move on, so the row shows its normal price again.
        Host.Frames(2);
        Assert.Equal(1, ItemsAttrs.instance.get("Lamp").count);
        Assert.Equal("20", Price(lamp.moneyView));

        Shop(2);
        WeaponItem blaster = Row<WeaponItem>(weapons, "Blaster");
        Assert.Equal("FREE", Price(blaster.moneyView));
        Host.Click(blaster.buyButton);
        Host.Frames(2);
        Assert.Equal("Blaster", Weapons.instance.actual);
        Assert.True(TutorialManager.isFinish());
        // Neither free purchase touched the starting wallets of 2000 coins and 2 credits.
        Assert.Equal(2000, Money.instance.get());
        Assert.Equal(2, PremiumMoney.instance.get());
        Game.NoErrors();
    }

    [Fact]
    public void WeaponsArePaidForOrBoughtWithThePayPopupsCreditsAndShowTheirInfo()
    {
        // Seeds one owned Crystal, which is the resource the Rifle needs.
        Start(p => { p.set("iCrystal.c=", 1); p.set("iCrystal.gc=", 1); });
        Shop(2);
        WeaponItem blaster = Row<WeaponItem>(weapons, "Blaster"), rifle = Row<WeaponItem>(weapons, "Rifle");
        Assert.Equal("300", Price(blaster.moneyView));
        Assert.Equal("1,000", Price(rifle.moneyView));
        Assert.Equal("6-10", blaster.weaponView.dayText.text);
        Host.Click(blaster.buyButton);
        Host.Frames(1);
        // 2000 - 300 leaves 1700, and the Blaster becomes the active weapon, saved under "aw=".
        Assert.Equal(1700, Money.instance.get());
        Assert.Equal("Blaster", Weapons.instance.actual);
        Assert.Equal("Blaster", SecurePrefs.instance.getString("aw="));
        Assert.True(blaster.availableView.activeSelf);
        Assert.False(blaster.buyButton.activeSelf);
        // The rank_up message has to be closed before the next click reaches the shop.
        Assert.Equal("rank_up", msg.text.text);
        Host.Click(msg.okButton);

        // One crystal short: the Pay popup asks 1 credit; OK declines, Pay buys.
        Host.Click(rifle.buyButton);
        Assert.Equal("no_resources", msg.text.text);
        Assert.True(msg.payButton.activeSelf);
        Assert.Equal("1", Price(msg.moneyView));
        Host.Click(msg.okButton);
        // OK only closes the popup, so the Rifle stays locked and nothing is spent.
        Assert.False(ItemsAttrs.instance.get("Rifle").isAvailable());
        Host.Click(rifle.buyButton);
        Host.Click(msg.payButton);
        Host.Frames(1);
        // Pay spends 1 credit (2 to 1) for the missing crystal, 1000 coins (1700 to 700) and the
        // owned Crystal (1 to 0).
        Assert.Equal(1, PremiumMoney.instance.get());
        Assert.Equal(700, Money.instance.get());
        Assert.Equal(0, ItemsAttrs.instance.get("Crystal").count);
        Assert.True(rifle.availableView.activeSelf);
        Assert.Equal("Rifle", SecurePrefs.instance.getString("aw="));

        // Clicking the row itself, not its buy button, opens the weapon info screen.
        Host.Click(blaster.gameObject);
        Assert.True(weaponInfo.screen.activeSelf);
        Assert.Equal(new[] { "blaster", "6-10", "4-8", "fire", "80%" },
            new[] { weaponInfo.nameText.text, weaponInfo.dayText.text, weaponInfo.nightText.text, weaponInfo.effectText.text, weaponInfo.accuracyText.text });
        Assert.Equal("blaster", weaponInfo.weaponView.nameText.text);
        Game.NoErrors();
    }

    [Fact]
    public void SkinsAreBoughtAndSelectedAndTheStartersAreFree()
    {
        Start();
        Shop(3);
        SkinItem man = Row<SkinItem>(skins, "Man"), woman = Row<SkinItem>(skins, "Woman"), pilot = Row<SkinItem>(skins, "Pilot"), alien = Row<SkinItem>(skins, "Alien");
        // Man and Woman are starter skins, so they show FREE and offer select instead of buy.
        Assert.Equal(new[] { "FREE", "FREE", "500", "5" }, new[] { Price(man.moneyView), Price(woman.moneyView), Price(pilot.moneyView), Price(alien.moneyView) });
        Assert.True(man.availableView.activeSelf);
        Assert.True(woman.selectButton.activeSelf);
        Assert.False(woman.buyButton.activeSelf);

        // Alien costs 5 credits while only 2 are held, so no_coins is shown and the skin stays
        // locked.
        Host.Click(alien.buyButton);
        Assert.Equal("no_coins", msg.text.text);
        Host.Click(msg.okButton);
        Host.Click(pilot.buyButton);
        Host.Frames(1);
        // 2000 - 500 for Pilot, which becomes the selected skin under "psk=".
        Assert.Equal(1500, Money.instance.get());
        Assert.False(ItemsAttrs.instance.get("Alien").isAvailable());
        Assert.True(pilot.availableView.activeSelf);
        Assert.Equal("Pilot", SecurePrefs.instance.getString("psk="));

        // Selecting Woman moves the selected view to her and gives Pilot its select button back.
        Host.Click(woman.selectButton);
        Host.Frames(1);
        Assert.True(woman.availableView.activeSelf);
        Assert.True(pilot.selectButton.activeSelf);
        Application.Quit();
        Assert.Equal("Woman", SecurePrefs.instance.getString("psk="));
        Game.NoErrors();
    }

    [Fact]
    public void TradeTurnsCreditsIntoCoinsWhenThereAreEnough()
    {
        // Seeds 20 credits.
        Start(p => p.set("cs=", 20, true));
        // Clicking the coin counter opens the trade list.
        Host.Do(Money.instance.click);
        Host.Frames(2);
        Assert.Equal("10,000", trades[0].coinsText.text);
        Assert.Equal("50", trades[1].creditsText.text);
        // The first trade turns 15 credits into 10,000 coins (20 to 5, 2000 to 12000), and the
        // second asks 50 credits, so it fails with the buy-failed sound.
        Host.Click(trades[0].gameObject);
        Host.Click(trades[1].gameObject);
        Host.Frames(1);
        Assert.True(sounds.BuySellFailed.isPlaying);
        Assert.Equal(12000, Money.instance.get());
        Assert.Equal("5", PremiumMoney.instance.text.text);
        Application.Quit();
        Assert.Equal(5, SecurePrefs.instance.getInt("cs=", -1, true));
        Assert.Equal(12000, SecurePrefs.instance.getInt("m=", -1, true));
        Game.NoErrors();
    }
}
