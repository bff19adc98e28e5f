// Hunting a wild monster: a battle started by MonsterCatchManager.startHunt and fought through
// the attack button (startAttack), the bar stop (endAttack) and pass, with the monster's turns run
// by the game's coroutines, until it is won or lost.
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
    [Fact]
    public void AWonHuntCountsTheMonsterAddsItsStarsAndShowsTheDrops()
    {
        BattleScene.Start();
        MonsterCatchManager m = BattleScene.manager;
        MonsterValues slime = MonsterAttrs.instance.get(BattleScene.Weak);
        int stars = Stars.instance.stars;
        BattleScene.Hunt(BattleScene.Weak, 6);
        Assert.Equal(0, Time.timeScale);
        Assert.True(m.screen.activeSelf);

        // Two perfect stops: the night maximum (no map is shown, so the clock reads night), 8, plus
        // the Water shot's 4 × 1.5 on a Fire monster (super effective): 14 each.
        Assert.Equal(2, BattleScene.Fight());
        Assert.True(m.monster.isDead());
        Assert.Equal("player log_used aqua_shot, log_super: 14 log_damage", m.log.text.text);
        Assert.True(m.record.activeSelf);    // the first catch of a species is a size record
        Assert.True(Game.Until(() => !m.screen.activeSelf, 5));
        Assert.Equal(1, Time.timeScale);

        Assert.Equal(1, slime.quantity);
        Assert.True(slime.know);
        Assert.InRange(slime.sizeRecord, slime.minSize, slime.maxSize);
        Assert.Equal(1, MonsterValues.collected);
        Assert.Equal(stars + 15, Stars.instance.stars);
        Assert.True(BattleScene.found.screen.activeSelf);
        Assert.Equal("slime", BattleScene.found.monsterView.nameText.text);

        // The drops are shown one after the other, and each is added when its screen is closed.
        RewardScreen rewards = BattleScene.rewards;
        Assert.True(rewards.screen.activeSelf);
        Assert.Equal("2", rewards.reward.quantityText.text);
        Assert.Equal(0, ItemsAttrs.instance.get("Crystal").count);
        Host.Do(rewards.hide);
        Assert.Equal(2, ItemsAttrs.instance.get("Crystal").count);
        Assert.True(rewards.screen.activeSelf);
        Assert.Equal("1", rewards.reward.quantityText.text);
        Host.Do(rewards.hide);
        Assert.False(rewards.screen.activeSelf);
        Assert.Equal(1, ItemsAttrs.instance.get("Bone").count);
        // A toast for the monster and one for each item taken.
        Assert.Equal(new[] { "1", "2", "1" }, BattleScene.notices.GetComponentsInChildren<NoticeItem>().Select(n => n.quantity.text));
        Host.Seconds(2);

        Application.Quit();
        SecurePrefs prefs = SecurePrefs.instance;
        Assert.Equal(1, prefs.getInt("m" + BattleScene.Weak + ".q="));
        Assert.Equal(1, prefs.getInt("m" + BattleScene.Weak + ".k="));
        Assert.Equal(1, prefs.getInt("mc="));
        Assert.Equal(stars + 15, prefs.getInt("xp="));
        Assert.Equal(2, prefs.getInt("iCrystal.c="));
        Game.NoErrors();
    }

    [Fact]
    public void ALostHuntGivesAShareOfTheStarsForTheDamageDealtAndCleansUp()
    {
        BattleScene.Start();
        MonsterCatchManager m = BattleScene.manager;
        MonsterValues golem = MonsterAttrs.instance.get(BattleScene.Strong);
        int stars = Stars.instance.stars;
        BattleScene.Hunt(BattleScene.Strong, 3);

        // Each perfect stop deals 8 plus the Water shot's 4 × 0.75 on a Thunder monster (under
        // effective): 11.
        int attacks = BattleScene.Fight();
        Assert.InRange(attacks, 1, 5);
        Assert.Equal(200 - 11 * attacks, m.monster.hpBar.value);
        Assert.True(m.player.isDead());
        Assert.True(m.loose.activeSelf);
        Assert.Equal("0/" + Player.instance.maxHP, m.player.hpBar.text.text);
        float left = m.monster.hpBar.factor();
        Assert.True(left < 1);
        Assert.True(Game.Until(() => !m.screen.activeSelf, 5));
        Assert.Equal(1, Time.timeScale);

        // 30 % of the species' 100 stars, scaled by the share of its HP taken.
        Assert.Equal(stars + Mathf.RoundToInt(100 * (1 - left) * 0.3f), Stars.instance.stars);
        Assert.True(Stars.instance.stars > stars);
        Assert.Equal(0, golem.quantity);
        Assert.False(golem.know);
        Assert.False(BattleScene.found.screen.activeSelf);
        Assert.False(BattleScene.rewards.screen.activeSelf);
        Game.NoErrors();
    }
}
