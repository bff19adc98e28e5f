// Selling materials (MaterialItem.sell in the craft screen, one or the whole stack) and the
// monster market (MonsterItem.remove, StockManager's prices, MonsterInfoScreen); both refused by a
// full wallet. Scene: ShopItemScene over a saved game.
using System.Linq;
using UnityEngine;
using Xunit;
using static ShopItemScene;

/// <summary>
/// Two market tests on ShopItemScene: materials sold from the craft screen, then monsters sold at
/// the market and shown in the info screen, each also checked against a wallet with almost no room.
/// </summary>
public class MarketTests
{
    // A wallet with 10 coins of room refuses a sale: no_money, nothing paid, the goods stay.
    static void FullWallet(GameObject sell, System.Func<int> goods)
    {
        // The balance and the goods count are kept first, so the refused sale can be compared
        // against them and the balance put back afterwards.
        int coins = Money.instance.money, had = goods();
        // Leaves 10 coins of room, so any sale worth more than 10 has to be refused; it runs
        // inside Host.Do so the change happens on the game's side.
        Host.Do(() => Money.instance.money = Money.instance.max - 10);
        Host.Click(sell);
        Assert.Equal("no_money", msg.text.text);
        Host.Click(msg.okButton);
        // Both values must be unchanged: the wallet still at max - 10 and the goods count still
        // what it was before the click.
        Assert.Equal((Money.instance.max - 10, had), (Money.instance.money, goods()));
        // Restores the real balance so the later sums in the caller start from the saved game's
        // money.
        Host.Do(() => Money.instance.money = coins);
    }

    [Fact]
    public void MaterialsSellOneOrTheWholeStackInTheCraftScreen()
    {
        // The saved game holds 4 Crystal and 1 Bone, each written under both of its keys.
        Start(p => { p.set("iCrystal.c=", 4); p.set("iCrystal.gc=", 4); p.set("iBone.c=", 1); p.set("iBone.gc=", 1); });
        Host.Click(Game.Child(menu.mainMenu, "MySpaceshipButton"));
        Host.Frames(2);
        Host.Click(craftButton);
        Host.Frames(1);
        MaterialItem crystal = Row<MaterialItem>(materials, "Crystal"), bone = Row<MaterialItem>(materials, "Bone");
        Assert.Equal("4", crystal.quantityText.text);
        // 30 is the price of a single Crystal while the screen is in one-at-a-time mode.
        Assert.Equal("30", Price(crystal.moneyView));
        FullWallet(crystal.gameObject, () => ItemsAttrs.instance.get("Crystal").count);

        Host.Click(crystal.gameObject);
        // Bone is clicked twice with only one in stock; the checks below show its count ends at 0
        // and its row is hidden.
        Host.Click(bone.gameObject);
        Host.Click(bone.gameObject);
        Host.Frames(1);
        // 2035 is the balance after one Crystal (30) and the one Bone have been sold.
        Assert.Equal(2035, Money.instance.get());
        Assert.Equal(0, ItemsAttrs.instance.get("Bone").count);
        Assert.False(bone.gameObject.activeSelf);

        Host.Click(modeButton);
        Host.Frames(1);
        // The mode button switches to whole-stack selling, so the price shown is the 3 Crystals
        // left times 30, which is 90.
        Assert.Equal("90", Price(crystal.moneyView));
        Host.Click(crystal.gameObject);
        Host.Frames(1);
        // 2035 + 90 = 2125, and Crystal's row is hidden once its stack is gone.
        Assert.Equal(2125, Money.instance.get());
        Assert.False(crystal.gameObject.activeSelf);
        // Quitting writes the save, so the stored Crystal count and balance can be read back from
        // SecurePrefs.
        Application.Quit();
        Assert.Equal(0, SecurePrefs.instance.getInt("iCrystal.c=", -1));
        Assert.Equal(2125, SecurePrefs.instance.getInt("m=", -1, true));
        Game.NoErrors();
    }

    // Slug (worth 200) and Blob (100) are the known Common species; luck 1.2 adds 10% to a sale.
    [Fact]
    public void MonstersSellAtTheMarketPriceWhichMovesUnlessStaticAndShowTheirInfo()
    {
        Start(p =>
        {
            // Sets the saved luck stat that gives the 10% on sales.
            p.set("psl=", 2);
            // Slug 3, Blob 2, Gorgon 0; Spike gets no keys, so it stays unknown.
            foreach (var (name, count) in new[] { ("Slug", 3), ("Blob", 2), ("Gorgon", 0) }) { p.set("m" + name + ".q=", count); p.set("m" + name + ".k=", 1); }
        });
        Host.Click(Game.Child(menu.mainMenu, "MonstersButton"));
        Host.Frames(2);
        MonsterItem blob = Row<MonsterItem>(monsters, "Blob"), spike = Row<MonsterItem>(monsters, "Spike"), slug = Row<MonsterItem>(monsters, "Slug"), gorgon = Row<MonsterItem>(monsters, "Gorgon");
        // The rows sit in the group in this order: Blob, Spike, Slug, Gorgon.
        Assert.Equal(new[] { blob, spike, slug, gorgon }, monsters.group.GetComponentsInChildren<MonsterItem>());
        // 3 Slugs × 200 × 1.1 = 660.
        Assert.Equal("660", Price(slug.sellMoneyView));
        Assert.Equal("dungeon_level: 2", slug.dungeonLevelText.text);
        Assert.Equal("dungeon_level: ???", spike.dungeonLevelText.text);
        Assert.True(spike.unknowValue.gameObject.activeSelf);
        Assert.True(gorgon.bossText.gameObject.activeSelf);
        Assert.False(slug.bossText.gameObject.activeSelf);
        // Gorgon has a quantity of 0, so it has no sell button.
        Assert.False(gorgon.sellButton.activeSelf);

        Host.Click(spike.gameObject);
        // An unknown species opens no info screen.
        Assert.False(monsterInfo.screen.activeSelf);
        Host.Click(slug.gameObject);
        Assert.True(monsterInfo.screen.activeSelf);
        Assert.Equal("slug", monsterInfo.monsterView.nameText.text);
        Assert.Equal(new[] { "HP: 30", "status_damage: 2-3", "status_defence: 25(20%)" },
            new[] { monsterInfo.statusView.HPtext.text, monsterInfo.statusView.damageText.text, monsterInfo.statusView.defenceText.text });
        Assert.Equal(new[] { "Dynamic/Fire", "Dynamic/Water" }, monsterInfo.skillsView.GetComponentsInChildren<MonsterSkillItem>().Select(s => s.image.sprite.name));
        Assert.Equal(2, monsterInfo.dropsView.GetComponentsInChildren<MapMaterialInfoItem>().Length);

        FullWallet(blob.sellButton, () => MonsterAttrs.instance.get("Blob").quantity);

        // A static marketplace (the debug switch) holds every price at its start value.
        Globals.instance.marketplaceStatic = true;
        // A fixed seed makes any random price movement repeat from run to run.
        Random.InitState(1);
        Host.Click(blob.sellButton);
        Host.Frames(12);
        // After FullWallet the balance is back at its start; 2 Blobs × 100 × 1.1 = 220 are added,
        // giving 2220.
        Assert.Equal(2220, Money.instance.get());
        Assert.All(MonsterAttrs.instance.monstersAttrs, m => Assert.Equal(1f, m.oscillation));
        Assert.Equal("660", Price(slug.sellMoneyView));

        // Otherwise the sale drops Slug to its floor (oscillation 0.5, 0.625 after the damping)
        // and lifts Blob, the only other known Common species; the prices follow, and are saved.
        Globals.instance.marketplaceStatic = false;
        Random.InitState(1);
        Host.Click(slug.sellButton);
        Host.Frames(12);
        // The sale is paid at the price before the move: 2220 + 660 = 2880.
        Assert.Equal(2880, Money.instance.get());
        Assert.Equal(0, MonsterAttrs.instance.get("Slug").quantity);
        Assert.Equal(1.375f, MonsterAttrs.instance.get("Blob").oscillation);
        // The oscillation of 0.625 is shown with one decimal.
        Assert.Equal("0.6", slug.oscillationView.text.text);
        // 200 × 0.625 × 1.1 = 137.5, shown as 138.
        Assert.Equal("138", Price(slug.moneyView));
        Assert.False(slug.sellButton.activeSelf);
        Application.Quit();
        Assert.Equal(0.625f, SecurePrefs.instance.getFloat("mSlug.o=", -1));
        Assert.Equal(1.375f, SecurePrefs.instance.getFloat("mBlob.o=", -1));
        Game.NoErrors();
    }
}
