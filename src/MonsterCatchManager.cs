/*
 * Runs a turn-based battle between the player and a monster, another player or a recorded replay
 * on an overlay screen. The static startHunt sets up both entity infos, pauses game time and
 * launches startCorroutine, which builds the scene and picks who moves first. Player input
 * (startAttack and endAttack, useSpell, pass, usePowerup), the monster AI coroutine and replay
 * playback all turn into BattleAction objects in the actions queue. Update applies them one at a
 * time through _doAction and records each one in recordReplay. A pass starts startInterval, which
 * flips the turn and runs endTurn. When a side dies, showEnd shows the result and finish stops the
 * tracked coroutines, hands out rewards or shares the record, and closes the screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MonsterCatchManager : MonoBehaviour {
    public GameObject screen;
    public WeaponView weaponView;
    public GameObject attackButtons;
    public BattleEntity player;
    public BattleEntity monster;
    public BattleSlicedBar bar;
    public GameObject attackView;
    public BattleLog log;
    public BattleRate rate;
    public BattleTimeout timeout;
    public BattleSkillView normalSkillView;
    public BattlePowerups powerups;
    public GameObject replayView;
    public AudioSource potionSound;
    public AudioSource stopBarSound;
    public Animator anim;
    public float intervalDuration;
    public float effectIntervalDuration;
    public float endIntervalDuration;
    public float endDuration;
    public float startDelay = 1f;
    public GameObject win;
    public GameObject loose;
    public GameObject record;
    public Text winText;
    public SoundFade lendMusic;
    public float replayTimeout = 5f;

    /// <summary>
    /// Single scene instance assigned in Awake; every static method reads and writes battle state
    /// through it, so Awake must have run before any of them is called.
    /// </summary>
    static MonsterCatchManager f;

    /// <summary>
    /// Pending actions, applied one per frame by Update in FIFO order; local input, the monster AI,
    /// replay playback and doAction all enqueue here.
    /// </summary>
    Queue<BattleAction> actions = new Queue<BattleAction>();
    int turns;
    /// <summary>
    /// Which side moved first (1 player, 2 monster); copied into the recorded replay and checked in
    /// finish to decide whether this side sends the shared record.
    /// </summary>
    int startTurn;
    /// <summary>
    /// Whose turn it is: 1 for the player side, 2 for the monster side; the player entry points
    /// refuse to act while it is 2.
    /// </summary>
    int turn;
    float fixedTime;
    string monsterName;
    bool end;
    bool started;
    bool isWin;
    /// <summary>
    /// Names of spells cast this turn; endTurn replaces the dictionary, so each spell can be cast
    /// once per turn.
    /// </summary>
    Dictionary<string, bool> spellUsed = new Dictionary<string, bool>();
    int loses;
    int powerBoost;
    bool hunting;
    /// <summary>
    /// Boss multipliers, 1 when no boss matches: monsterPower scales monster effect power and
    /// monsterDamage scales the monster's min and max numbers.
    /// </summary>
    float monsterPower;
    float monsterDamage;
    MissionBossInfo boss;
    bool showAttackButton;
    bool primary;
    /// <summary>
    /// Counters keyed by effect name, set when the monster uses a non-normal skill and counted down
    /// toward zero in endTurn.
    /// </summary>
    Dictionary<string, int> monsterSpellCooldown = new Dictionary<string, int>();
    /// <summary>
    /// Every coroutine this class starts is stored here so finish can stop all of them at once.
    /// </summary>
    List<IEnumerator> corroutines = new List<IEnumerator> ();

    /// <summary>
    /// Unscaled seconds since a finished replay ran out of actions; reset whenever a replay action
    /// arrives.
    /// </summary>
    float replayTimeoutT = 0f;

    /// <summary>
    /// Callback passed to startHunt; finish invokes it with the outcome for battles that are not
    /// replays.
    /// </summary>
    Action<bool> endAction;

    EffectType lastUsedEffect;

    BattleEntityInfo playerInfo;
    BattleEntityInfo monsterInfo;
    BattleReplay replay;
    /// <summary>
    /// Replay being recorded for the current battle; _doAction appends every applied action.
    /// </summary>
    BattleReplay recordReplay;

    static Action<bool> rh;

    private void Awake() {
        f = this;
    }

    /// <summary>
    /// Time.timeScale is 0 during battle, so replay timing uses unscaled delta time. Each frame
    /// pulls due replay actions, checks for a death, enforces the player's turn timeout and then
    /// applies at most one queued action.
    /// </summary>
    private void Update() {
        if (screen.activeSelf) {
            if (replay == null)
                Player.instance.mp = player.mpBar.value;
            if (!end) {
                if (replay != null) {
                    var r = replay.getActual();
                    if (r != null) {
                        actions.Enqueue(r.action);
                        replayTimeoutT = 0;
                    }
                    else {
                        // Once the replay has ended, the battle closes after replayTimeout
                        // unscaled seconds; with the default of 5, a replay whose last action left
                        // both sides alive exits 5 seconds later.
                        if (replay.isEnd()) {
                            replayTimeoutT += Time.unscaledDeltaTime;
                            if (replayTimeoutT > replayTimeout) {
                                forceExit();
                                return;
                            }
                        }
                    }
                }


                // The death check comes before queue processing, so no further action is applied
                // once a side is dead; the end flag makes repeat endHunt calls harmless.
                if (player.isDead() || monster.isDead()) {
                    endHunt();
                    return;
                }
                // When the player's turn times out, a running bar attack is resolved with the
                // current bar value and then a pass is queued.
                if (turn == 1 && timeout.timeout()) {
                    if (isAttacking) {
                        endAttack();
                    }
                    _pass();
                }
                // An action waits while either entity animates or startInterval is switching
                // turns, which keeps actions strictly one after another.
                if ((actions.Count > 0) && (!actionLocked()) && !waitAction) {
                    _doAction(actions.Dequeue());
                }
            }
        }
        else if (hunting) {
            hunting = false;
            Time.timeScale = 1;
            MapScreen.showButtons();
        }
    }

    /// <summary>
    /// Replays are accepted only when their format number is not newer than this build's; the
    /// recorded infos are reused and playback feeds actions through Update.
    /// </summary>
    public static void replayHunt(BattleReplay replay) {
        if (BattleReplay.version >= replay.v) {
            f.replay = replay;
            replay.StartReplay();
            startHunt(replay.player, replay.monster);
        }
        else {
            MsgManager.showError(TextLang.get("update_app"));
        }
    }

    /// <summary>
    /// Builds the monster info from its attribute table: mana is set very high so MP never limits
    /// monster skills, the damage and power multipliers are 1, and rnd is rolled here for the turn
    /// order.
    /// </summary>
    public static void startHunt(string monsterName, Action<bool> action = null) {
        var monsterValues = MonsterAttrs.instance.get(monsterName);
        var player = BattleEntityInfo.getDefault();
        player.e = Element.None;
        startHunt(player, new BattleEntityInfo() {
            e = monsterValues.element,
            maxHP = monsterValues.maxHP,
            maxMP = 999999,
            mp = 999999,
            isMonster = true,
            monsterName = monsterName,
            damage = 1f,
            defence = monsterValues.defence,
            power = 1f,
            magicDefence = monsterValues.magicDefence,
            agility = monsterValues.agility,
            speed = monsterValues.speed,
            rnd = UnityEngine.Random.value
        }, action);
        TutorialManager.instance.set("StartBattle");
    }

    /// <summary>
    /// Pauses game time, resolves boss factors and shows the screen; actual play begins after
    /// startCorroutine's delay. Boss HP scaling applies only to monster opponents, for example
    /// maxHP 200 with HPFactor 1.5 becomes 300.
    /// </summary>
    public static void startHunt(BattleEntityInfo playerInfo, BattleEntityInfo monsterInfo, Action<bool> action = null) {
        Time.timeScale = 0;
        f.hunting = true;
        f.monsterName = monsterInfo.monsterName;
        f.monsterPower = 1;
        f.monsterDamage = 1;
        f.boss = NPCS.instance.getBoss(monsterInfo.monsterName);
        if (f.boss != null) {
            f.monsterPower = f.boss.powerFactor;
            f.monsterDamage = f.boss.damageFactor;
        }
        print(playerInfo.playerName + "," + playerInfo.maxHP + "," + playerInfo.playerSkin);
        print(monsterInfo.playerName + "," + monsterInfo.maxHP + "," + monsterInfo.playerSkin);
        f.playerInfo = playerInfo;
        f.monsterInfo = monsterInfo;
        if (f.boss != null) {
            if (f.monsterInfo.isMonster) {
                f.monsterInfo.specialName = f.boss.showName;
                f.monsterInfo.maxHP = Mathf.RoundToInt(f.monsterInfo.maxHP * f.boss.HPFactor);
            }
        }

        f.start();
        f.screen.SetActive(true);
        f.win.SetActive(false);
        f.loose.SetActive(false);
        f.record.SetActive(false);
        f.endAction = action;

        MapScreen.hideButtons();
    }

    /// <summary>
    /// The coroutine is added to corroutines before it starts so finish can stop it.
    /// </summary>
    public void start() {
        corroutines.Add(startCorroutine());
        StartCoroutine(corroutines[corroutines.Count - 1]);
    }

    /// <summary>
    /// Resets every per-battle field and UI element, waits startDelay in real time (timeScale is
    /// 0), then decides who moves first or takes that from the replay.
    /// </summary>
    IEnumerator startCorroutine() {
        var monsterValues = MonsterAttrs.instance.get(monsterName);
        var weapon = Weapons.instance.get();
        if (isBattleMusic()) {
            ScreenState.setMusic(lendMusic, 2);
        }
        player.build(playerInfo, monster, true);
        monster.build(monsterInfo, player, replay != null);
        weaponView.Build(weapon);
        attackButtons.SetActive(false);
        powerups.gameObject.SetActive(false);
        log.gameObject.SetActive(false);
        attackView.SetActive(false);
        bar.gameObject.SetActive(false);
        replayView.SetActive(replay != null);
        rate.start();
        powerups.build();
        timeout.build();
        setBoost(0);
        isWin = false;
        end = false;
        lastUsedEffect = EffectType.None;
        turns = 0;
        // A fresh queue discards actions left over from a previous battle.
        actions = new Queue<BattleAction>();
        recordReplay = new BattleReplay();
        recordReplay.StartRecord(playerInfo, monsterInfo);

        spellUsed = new Dictionary<string, bool>();
        monsterSpellCooldown = new Dictionary<string, int>();
        if (monsterValues != null) {
            foreach (var item in monsterValues.skills) {
                monsterSpellCooldown[item.effect.ToString()] = 0;
            }
        }

        attackUsed = false;
        monsterAttackUsed = false;
        lockAction = false;
        waitAction = false;
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(startDelay));
        if (replay != null) {
            startTurn = replay.startTurn;
        }
        else {
            // Turn order: sum is both speeds plus one each, and rng is the average of both rnd
            // values, mirrored when the player's rnd is higher. The player starts if rng*sum is
            // below their share; for example, speeds 3 and 1 give sum 6, and rnd 0.2 and 0.6 give
            // rng 0.4, so 2.4 < 4 and the player starts. Before the tutorial is finished the
            // player always starts.
            float sum = playerInfo.speed + 1 + monsterInfo.speed + 1;
            float rng = (playerInfo.rnd + monsterInfo.rnd) * 0.5f;

            if (playerInfo.rnd > monsterInfo.rnd) {
                rng = 1f - rng;
            }

            if ((rng * sum) < playerInfo.speed + 1 || !TutorialManager.isFinish()) {
                startTurn = 1;
            }
            else {
                startTurn = 2;
            }

            print("Sum: " + sum + ", Player RNG" + playerInfo.rnd + ", Monster RNG" + monsterInfo.rnd + ", Start Turn: " + startTurn);
        }
        recordReplay.startTurn = startTurn;
        setTurn(startTurn);
    }

    /// <summary>
    /// Stores the flat bonus that subAttack adds to both ends of the weapon range and rebuilds the
    /// skill view to show it.
    /// </summary>
    public void setBoost(int b) {
        var weapon = Weapons.instance.get();
        powerBoost = b;
        normalSkillView.build(weapon, weapon.primary, powerBoost);
    }

    bool attackUsed;
    bool monsterAttackUsed;
    bool isAttacking;
    bool lockAction;

    /// <summary>
    /// True until the player starts an attack this turn; endTurn clears attackUsed.
    /// </summary>
    public static bool canUseAttack() {
        return (!f.attackUsed);
    }

    /// <summary>
    /// Opens the timing bar: it is refused on the monster's turn, after an attack this turn, while
    /// an action is pending or animating, or with under 2 MP. The bar speed follows the monster's
    /// agility, and endAttack resolves it.
    /// </summary>
    public void startAttack(bool primary = false) {
        if (end || turn == 2 || attackUsed || lockAction || actionLocked()) {
            return;
        }
        if (!player.canUseMP(2)) {
            MsgManager.showError(TextLang.get("no_mana"));
            return;
        }
        lockAction = true;
        attackUsed = true;
        this.primary = primary;
        attackButtons.SetActive(false);
        powerups.gameObject.SetActive(false);
        attackView.SetActive(true);
        player.showBars(false, monster.getAgility());
        monster.showBars(false, monster.getAgility());
        bar.gameObject.SetActive(true);
        bar.play(monster.getAgility(), 0.1f);
        isAttacking = true;
    }

    /// <summary>
    /// Resolves only while the bar view is open; subAttack hides it before its first wait, so a
    /// second call does nothing.
    /// </summary>
    public void endAttack() {
        if (attackView.activeSelf) {
            corroutines.Add(subAttack());
            StartCoroutine(corroutines[corroutines.Count - 1]);
        }
    }

    /// <summary>
    /// Maps the bar segment b (0 to 4) to an outcome. 0 gives type 2 with no number. 1 to 3
    /// interpolate between the weapon min and max plus boost by b/3 and roll the effect with
    /// accuracy scaled by b/3. 4 gives max plus boost, type 1 and full accuracy. For example, min
    /// 4, max 10, boost 2 and b 2 give Lerp(6, 12, 0.667) = 10.
    /// </summary>
    public IEnumerator subAttack() {
        var monsterValues = MonsterAttrs.instance.get(monsterName);
        var weapon = Weapons.instance.get();
        var skill = weapon.primary;
        int pd = 0;
        int t = 0;
        bool e = false;
        int b = bar.get();
        switch (b) {
            case 0:
                t = 2;
                break;
            case 1:
            case 2:
            case 3:
                pd = Mathf.RoundToInt(Mathf.Lerp(getWeaponMinNumber() + powerBoost, getWeaponMaxNumber() + powerBoost, b / 3f));
                t = 0;
                if (UnityEngine.Random.value < (skill.accuracy * (b / 3f))) {
                    e = true;
                }
                break;
            case 4:
                pd = getWeaponMaxNumber() + powerBoost;
                t = 1;
                if (UnityEngine.Random.value < skill.accuracy) {
                    e = true;
                }
                break;
        }
        stopBarSound.Play();
        rate.show(b);
        bar.stop();
        attackView.SetActive(false);
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.5f));
        action(primary, pd, t, e);
        bar.gameObject.SetActive(false);
        player.showBars(true);
        monster.showBars(true);
        // The player's buttons come back only after both entities finish animating the queued
        // action.
        while (monster.isAnim() || player.isAnim()) {
            yield return null;
        }
        isAttacking = false;
        showActions();
    }

    /// <summary>
    /// Mirrors the effect, once-per-turn and mana checks of _useSpell without its turn and lock
    /// checks, for enabling spell buttons.
    /// </summary>
    public static bool canUseSpell(string name) {
        var spell = Spells.instance.get(name);
        return (f.player.canUseEffect(spell.effect) && (!f.spellUsed.ContainsKey(name)) && f.player.canUseMP(spell.getMana()));
    }

    public static void useSpell(string name) {
        f._useSpell(name);
    }

    /// <summary>
    /// True while either entity plays an animation; queued actions and player input wait on it.
    /// </summary>
    bool actionLocked() {
        return player.isAnim() || monster.isAnim();
    }

    void _useSpell(string name) {
        var spell = Spells.instance.get(name);
        if (end || turn == 2 || (!player.canUseEffect(spell.effect)) ||
            (spellUsed.ContainsKey(name)) || lockAction || actionLocked()) {
            return;
        }
        SpellLevel level = spell.getLevel();
        if (spell.getMana() > 0 && (!player.canUseMP(spell.getMana()))) {
            MsgManager.show(TextLang.get("no_mana"));
            return;
        }
        // lockAction blocks further player input until _doAction applies this action and clears
        // it.
        lockAction = true;
        spellUsed[name] = true;
        actionMagic(player, monster, Player.instance.getName(), spell.power,
            spell.getAccuracy(), spell.effect, level.effectLevel, spell.getMana());
    }

    /// <summary>
    /// Turns the bar result into a queued player action. The weapon effect is attached only when
    /// the effect roll succeeded, using table attributes when effectLevel is non-negative and the
    /// skill's custom attributes otherwise; 2 MP is charged when the action is applied.
    /// </summary>
    public void action(bool primary, int pd, int type, bool effect) {
        var weapon = Weapons.instance.get();
        var skill = weapon.primary;
        var et = effect ? skill.effect : EffectType.None;
        EffectAttrs attrs = skill.effectLevel >= 0 ? EffectTypesAttrs.instance.get(et, skill.effectLevel, false) : skill.custom;
        action(player, monster, Player.instance.getName(),
            pd, type, Weapons.instance.get().strokeAnim, skill.power, EffectTypesAttrs.instance.getSnapshot(et, attrs, skill.power, (skill.effectLevel >= 0 ? skill.effectLevel : skill.anim)), skill.name, 2);
    }

    /// <summary>
    /// Monster AI for one turn: after a 2 second real-time wait it tries each skill in random
    /// order. It skips zero effects, unusable effects, skills whose HP-loss threshold isn't reached
    /// (activeHPLoss 0.5 at 70% HP skips, since only 0.3 is lost), skills whose disableHP is above
    /// the current HP fraction and skills that fail their chance roll. Each used skill is followed
    /// by 2 seconds, then a pass ends the turn.
    /// </summary>
    public IEnumerator monsterAttack() {
        var monsterValues = MonsterAttrs.instance.get(monsterName);
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(2));
        while (actionLocked()) {
            yield return null;
        }

        var skills = new List<MonsterSkill>();
        skills.AddRange(monsterValues.skills);

        // Random swaps reorder the copied list, leaving the attribute table's own list untouched.
        for (int i = 0; i < skills.Count; i++) {
            int randomIndex = UnityEngine.Random.Range(0, skills.Count);
            MonsterSkill temp = skills[i];
            skills[i] = skills[randomIndex];
            skills[randomIndex] = temp;
        }

        foreach (var s in skills) {
            if ((s.effect == 0) || (!monster.canUseEffect(s.effect)) ||
                ((1f - monster.hpBar.factor()) < s.activeHPLoss) ||
                (monster.hpBar.factor() < s.disableHP) || (UnityEngine.Random.value > s.chance)) {
                continue;
            }

            while (actionLocked()) {
                yield return null;
            }
            monsterSubAttack(s);
            yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(2));
        }

        // The pass is skipped if the battle ended during the waits.
        if (!end) {
            _pass();
        }
    }

    /// <summary>
    /// Normal skills roll a miss against player agility and then a critical. Other effects set a
    /// cooldown, roll accuracy and have their power scaled by monsterPower; drain effects also deal
    /// the rolled number with the stroke animation, while other effects deal no number.
    /// </summary>
    public void monsterSubAttack(MonsterSkill skill) {
        if (end) {
            return;
        }
        var monsterValues = MonsterAttrs.instance.get(monsterName);
        int type = 0;
        int pd = Mathf.RoundToInt(Mathf.Lerp(getMonsterMinNumber(), getMonsterMaxNumber(), UnityEngine.Random.value));
        bool normal = skill.effect == EffectType.Normal;
        if (normal) {
            // Player agility lowers the roll, so missChance 0.1 with agility 0.2 misses whenever
            // the raw roll is below 0.3.
            float r = UnityEngine.Random.value - player.getAgility();
            if (r < monsterValues.missChance) {
                type = 2;
            }
            else if (UnityEngine.Random.value < monsterValues.criticalChance) {
                type = 1;
            }
            monsterAttackUsed = true;
            lastUsedEffect = EffectType.None;
            action(monster, player, TextLang.get("Monsters", ',', monsterValues.showName), Mathf.RoundToInt(pd * skill.power), type, monsterValues.strokeAnim,
                0, EffectType.None, 0, string.Empty);
        }
        else {
            // The extra 1 covers the endTurn that runs right after this turn's pass and decrements
            // it once.
            monsterSpellCooldown[skill.effect.ToString()] = EffectTypesAttrs.instance.get(skill.effect).cooldown + 1;
            var attrs = skill.effectLevel >= 0 ? EffectTypesAttrs.instance.get(skill.effect, skill.effectLevel, true) : skill.custom;
            type = 0;
            if (UnityEngine.Random.value > attrs.accuracy) {
                type = 2;
            }
            lastUsedEffect = skill.effect;
            if (EffectTypesAttrs.instance.isDrain(skill.effect)) {
                action(monster, player, TextLang.get("Monsters", ',', monsterValues.showName), pd, type, monsterValues.strokeAnim,
                    Mathf.RoundToInt(monsterPower * skill.power), EffectTypesAttrs.instance.getSnapshot(skill.effect, attrs, skill.power, (skill.effectLevel >= 0 ? skill.effectLevel : skill.anim)), EffectTypesAttrs.instance.get(skill.effect).showName);
            }
            else {
                action(monster, player, TextLang.get("Monsters", ',', monsterValues.showName), 0, type, StrokeAnimType.None,
                    Mathf.RoundToInt(monsterPower * skill.power), EffectTypesAttrs.instance.getSnapshot(skill.effect, attrs, skill.power, (skill.effectLevel >= 0 ? skill.effectLevel : skill.anim)), EffectTypesAttrs.instance.get(skill.effect).showName);
            }
        }
    }

    /// <summary>
    /// Player spells: the accuracy roll alone decides a miss (type 2), and effect strength comes
    /// from the effect type and level, not from weapon numbers.
    /// </summary>
    void actionMagic(BattleEntity self, BattleEntity opponent, string selfName, int power,
        float accuracy, EffectType effect, int effectLevel, int mana = 0) {
        var type = 0;
        if (UnityEngine.Random.value > accuracy) {
            type = 2;
        }
        action(self, opponent, selfName, 0, type, StrokeAnimType.None,
            power, effect, effectLevel, EffectTypesAttrs.instance.get(effect).showName, mana);
    }

    /// <summary>
    /// Scales the number and power by the actor's damage and power multipliers, then applies
    /// element matchups to opponent effects. Super effective sets type 4 and multiplies damage,
    /// poison damage and power by 1.5; under effective sets type 5 and multiplies them by 0.75.
    /// When both match, type 5 wins and the factors combine to 1.125.
    /// </summary>
    void action(BattleEntity self, BattleEntity opponent, string selfName, int pd, int type, StrokeAnimType strokeAnim,
        int power, EffectSnapshot snapshot, string effectName, int mana = 0) {
        var action = new BattleAction();
        action.isSelf = self == player;
        action.selfName = selfName;
        // For example, pd 10 with a damage multiplier of 1.2 gives 12.
        action.pd = Mathf.RoundToInt(pd * self.info.damage);
        action.type = type;
        action.strokeAnim = strokeAnim;
        action.power = Mathf.RoundToInt(power * self.info.power);
        action.effect = snapshot;
        action.effectName = effectName;
        action.mp = mana;
        if (EffectTypesAttrs.instance.isOponentEffect(action.effect.e)) {
            if (opponent.superEffective(action.effect.e)) {
                action.type = 4;
                action.effect.damage *= 1.5f;
                action.effect.poisonDamage *= 1.5f;
                action.effect.power *= 1.5f;
            }

            if (opponent.underEffective(action.effect.e)) {
                action.type = 5;
                action.effect.damage *= 0.75f;
                action.effect.poisonDamage *= 0.75f;
                action.effect.power *= 0.75f;
            }
        }
        actions.Enqueue(action);
        // isSelf is inverted after enqueueing and before the action goes to the multiplayer
        // manager.
        action.isSelf = !action.isSelf;
        if (MultiplayerBattleManager.instance.active) {
            MultiplayerBattleManager.instance.sendActionData(action);
        }
    }

    /// <summary>
    /// Overload for effects given by type and level; the snapshot is built from the effect tables
    /// with power already scaled by the actor's power multiplier.
    /// </summary>
    void action(BattleEntity self, BattleEntity opponent, string selfName, int pd, int type, StrokeAnimType strokeAnim,
        int power, EffectType effect, int effectLevel, string effectName, int mana = 0) {
        action(self, opponent, selfName, pd, type, strokeAnim, power, EffectTypesAttrs.instance.getSnapshot(effect, effectLevel, power * self.info.power, self.info.isMonster, effectLevel), effectName, mana);
    }

    /// <summary>
    /// Applies and records one dequeued action. A pass hides the player's buttons on their turn and
    /// starts startInterval. Any other action spends its MP and resolves by type: 1 multiplies the
    /// number by 1.5 and plays the critical animation, 2 shows a miss for opponent effects, 3 calls
    /// fatal, and any other type applies the opponent and self effects.
    /// </summary>
    void _doAction(BattleAction action) {

        recordReplay.addAction(action);
        // Clearing lockAction here lets the player queue the next input once the current one has
        // been applied.
        lockAction = false;
        if (action.pass) {
            if (turn == 1) {
                hideActions();
                if (MultiplayerBattleManager.instance.active) {
                    timeout.stop();
                }
            }
            corroutines.Add(startInterval());
            StartCoroutine(corroutines[corroutines.Count - 1]);
        }
        else {
            var self = action.isSelf ? player : monster;
            var opponent = action.isSelf ? monster : player;
            self.useMP(action.mp);
            int pd = 0;
            if (action.type == 1) {
                // For example, 10 becomes 15.
                action.pd = Mathf.RoundToInt(action.pd * 1.5f);
                anim.Play("Critical");
            }
            if (action.type == 2) {
                if (EffectTypesAttrs.instance.isOponentEffect(action.effect.e)) {
                    opponent.miss();
                }
            }
            else if (action.type == 3) {
                opponent.fatal();
            }
            else {
                if (action.effect.e != EffectType.None && action.effect.e != EffectType.Normal) {
                    self.cast();
                }
                if (EffectTypesAttrs.instance.isOponentEffect(action.effect.e)) {
                    pd = opponent.opponentEffect(action.pd, action.type, action.effect, action.strokeAnim);
                    opponent.addEffect(action.effect);
                }
                if (EffectTypesAttrs.instance.isSelfEffect(action.effect.e)) {
                    // pd holds what opponentEffect returned, so a self effect without an opponent
                    // effect receives 0.
                    self.selfEffect(pd, action.effect);
                    self.addEffect(action.effect);
                }
            }
            if (action.effect.e != EffectType.None) {
                log.show(action.selfName, TextLang.get(action.effectName), action.type, pd);
            }
            else {
                log.show(action.selfName, string.Empty, action.type, pd);
            }
        }
    }

    /// <summary>
    /// Actions created outside this class join the same queue and are applied in order with local
    /// ones.
    /// </summary>
    public static void doAction(BattleAction action) {
        f.actions.Enqueue(action);
    }

    public void hideActions() {
        if (replay != null) {
            return;
        }
        attackButtons.SetActive(false);
        powerups.gameObject.SetActive(false);
    }

    /// <summary>
    /// Powerups stay hidden in multiplayer, where usePowerup also refuses.
    /// </summary>
    public void showActions() {
        if (replay != null) {
            return;
        }
        attackButtons.SetActive(true);
        powerups.gameObject.SetActive(!MultiplayerBattleManager.instance.active);
    }

    /// <summary>
    /// The lock check stops a double press from queueing two passes before the first is applied.
    /// </summary>
    public void pass() {
        if (lockAction || actionLocked()) {
            return;
        }

        lockAction = true;
        _pass();
        TutorialManager.instance.set("BattlePass");
    }

    /// <summary>
    /// send is false for passes created automatically in setTurn, so those are not sent to the
    /// multiplayer manager.
    /// </summary>
    void _pass(bool send = true) {
        var action = new BattleAction();
        action.pass = true;
        actions.Enqueue(action);
        if (MultiplayerBattleManager.instance.active && send) {
            MultiplayerBattleManager.instance.sendActionData(action);
        }
    }

    /// <summary>
    /// Sets the active side and adds its MP regeneration. It then opens player input, starts the
    /// monster AI (only for real monsters outside replays) or, outside replays, queues an automatic
    /// pass when the active entity's isEntityTurn is false.
    /// </summary>
    public void setTurn(int t) {
        turn = t;
        monster.setTurn(turn == 2);
        player.setTurn(turn == 1);
        if (turn == 1) {
            player.mpBar.value += playerInfo.mpRegen;
        }
        if (turn == 2) {
            monster.mpBar.value += monsterInfo.mpRegen;
        }
        if (turn == 1 && player.isEntityTurn()) {
            showActions();
            if (MultiplayerBattleManager.instance.active) {
                timeout.start();
            }
        }
        else if (turn == 2 && monster.isEntityTurn()) {
            hideActions();
            if (MultiplayerBattleManager.instance.active) {
                timeout.stop();
            }
            if (monsterInfo.isMonster && replay == null) {
                corroutines.Add(monsterAttack());
                StartCoroutine(corroutines[corroutines.Count - 1]);
            }
        }
        else if (replay == null) {
            _pass(false);
        }
    }
    /// <summary>
    /// True while startInterval is switching turns; Update holds the queue meanwhile.
    /// </summary>
    bool waitAction;

    /// <summary>
    /// Waits for animations plus half a second, then flips the turn and runs endTurn. setTurn runs
    /// first, so per-turn flags are cleared after the new turn opens, and queued actions wait until
    /// waitAction is cleared at the end.
    /// </summary>
    IEnumerator startInterval() {
        waitAction = true;
        while (player.isAnim() || monster.isAnim()) {
            yield return null;
        }
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.5f));

        if (turn == 1) {
            setTurn(2);
        }
        else {
            setTurn(1);
        }
        endTurn();
        waitAction = false;
    }

    /// <summary>
    /// Ticks damage over time and effects on both entities, counts monster cooldowns down to a
    /// floor of 0 and resets the player's once-per-turn attack and spell flags.
    /// </summary>
    public void endTurn() {
        player.damageTurn();
        monster.damageTurn();
        player.nextTurn();
        monster.nextTurn();
        monsterAttackUsed = false;
        var keys = new List<string>(monsterSpellCooldown.Keys);
        foreach (var key in keys) {
            monsterSpellCooldown[key] = Mathf.Max(0, monsterSpellCooldown[key] - 1);
        }
        attackUsed = false;
        spellUsed = new Dictionary<string, bool>();
    }

    /// <summary>
    /// The winner depends only on whether the player is alive, so if both sides died the monster
    /// side wins.
    /// </summary>
    public void endHunt() {
        _endHunt(!player.isDead());
    }

    /// <summary>
    /// end guards against the repeat calls Update makes on every frame while a side is dead.
    /// </summary>
    public void _endHunt(bool win) {
        if (end) {
            return;
        }
        isWin = win;
        end = true;
        corroutines.Add(showEnd());
        StartCoroutine(corroutines[corroutines.Count - 1]);
    }

    public static void endHunt(bool win) {
        f._endHunt(win);
    }

    /// <summary>
    /// Picks the result panel. Replays show the winner's name; a live win shows the record panel
    /// when the monster's size beats the stored record and the win panel otherwise; a loss shows
    /// the lose panel. finish follows one second later.
    /// </summary>
    public IEnumerator showEnd() {
        hideActions();
        player.setTurn(false);
        monster.setTurn(false);
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(endIntervalDuration));
        var monsterValues = MonsterAttrs.instance.get(monsterName);

        if (replay != null) {
            win.SetActive(true);
            if (isWin) {
                winText.text = playerInfo.playerName + " " + TextLang.get("win");
            }
            else {
                winText.text = monsterInfo.playerName + " " + TextLang.get("win");
            }
        }
        else if (isWin) {
            if (monsterValues != null && monster.battleMonsterSize.size > monsterValues.sizeRecord) {
                record.SetActive(true);
            }
            else {
                win.SetActive(true);
                winText.text = TextLang.get("won");
            }
        }
        else {
            loose.SetActive(true);
        }
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(1));
        finish(false);
    }

    /// <summary>
    /// Does nothing unless end is set. It stops all tracked coroutines and restores time. Finished
    /// multiplayer matches have their replay saved, and only the side that moved first sends it.
    /// Battles outside multiplayer that are neither forced nor replays get rewards and analytics.
    /// Then endAction runs and the screen closes.
    /// </summary>
    public void finish(bool forced) {
        if (!end) {
            return;
        }

        foreach (var co in corroutines) {
            StopCoroutine(co);
        }
        corroutines.Clear();

        var monsterValues = MonsterAttrs.instance.get(monsterName);
        var weapon = Weapons.instance.get();
        Time.timeScale = 1;

        // False when forceExit closed the battle before anyone died; saving the replay and
        // counting a loss both need a real outcome.
        bool isMatchEnd = player.isDead() || monster.isDead();

        if (replay == null && isMatchEnd && MultiplayerBattleManager.instance.active) {
            recordReplay.winner = (isWin) ? 1 : 2;
            BattleRecordsManager.instance.addRecord(recordReplay);
            if (startTurn == 1) {
                MultiplayerSocial.instance.sendRecordBattle(recordReplay);
                if (MultiplayerBattleManager.instance.battleMode != MultiplayerBattleMode.SINGLEPLAYER) {
                    if (isWin) {
                        MultiplayerSocial.instance.sendLastBattle(MultiplayerBattleManager.instance.battleMode == MultiplayerBattleMode.ONLINE, playerInfo.playerName, monsterInfo.playerName, recordReplay);
                    }
                    else {
                        MultiplayerSocial.instance.sendLastBattle(MultiplayerBattleManager.instance.battleMode == MultiplayerBattleMode.ONLINE, monsterInfo.playerName, playerInfo.playerName, recordReplay);
                    }
                }
            }
        }

        if (MultiplayerBattleManager.instance.active) {
            MultiplayerBattleManager.instance.finish();
        }
        else if (!forced && replay == null && monsterValues != null) {
            if (isWin) {
                if (boss == null && !monsterValues.boss) {
                    Analytics.LogEvent("Hunt", "Weapon", monsterValues.startValue);

                    Analytics.LogEvent("Hunt", (string.IsNullOrEmpty(weapon.analyticsName) ? weapon.name : weapon.analyticsName), monsterValues.startValue);

                    Analytics.LogEvent("Battle_Monster_Win", monsterValues.name, 1);
                    var wasUnknown = !monsterValues.know;
                    monsterValues.drops.process(false, true);
                    monsterValues.add(1, monster.battleMonsterSize.size);
                    if (wasUnknown && TutorialManager.isFinish()) {
                        MonsterFoundManager.instance.show(monsterName);
                    }
                    Stars.instance.addStars(monsterValues.stars, (string.IsNullOrEmpty(weapon.analyticsName) ? weapon.name : weapon.analyticsName));
                }
                else {
                    if (boss != null) {
                        Analytics.LogEvent("Battle_Boss_Win", boss.showName, 1);
                        SecurePrefs.instance.set("SpecialMonsterColected: " + boss.showName, 1);
                    }
                    if (monsterValues.boss) {
                        Analytics.LogEvent("Battle_Boss_Win", monsterValues.name, 1);
                    }
                    monsterValues.add(1, 0f);
                }
            }
            else {
                if (boss == null && !monsterValues.boss) {
                    // Consolation stars scale with damage dealt: 100 stars with the monster at 40%
                    // HP give round(100 * 0.6 * 0.3) = 18.
                    Stars.instance.addStars(Mathf.RoundToInt(monsterValues.stars * (1f - monster.hpBar.factor()) * 0.3f), (string.IsNullOrEmpty(weapon.analyticsName) ? weapon.name : weapon.analyticsName));
                    Analytics.LogEvent("Battle_Monster_Lose", monsterValues.name, 1);
                }
                else {
                    if (boss != null) {
                        Analytics.LogEvent("Battle_Boss_Lose", boss.showName, 1);
                    }
                    if (monsterValues.boss) {
                        Analytics.LogEvent("Battle_Boss_Lose", monsterValues.name, 1);
                    }
                }
            }
        }

        if (replay == null) {
            if (isWin) {
                if (endAction != null) {
                    endAction(true);
                }
            }
            else {
                if (endAction != null) {
                    endAction(false);
                }
                // Once five or more counted losses build up, with only one weapon available and
                // the tutorial finished, the shop prompt appears; the NeedWeapon flag keeps it
                // from showing again.
                if (isMatchEnd) {
                    loses++;
                    if (loses >= 5 && ItemsAttrs.instance.countAvailables(ItemType.Weapon) == 1 && TutorialManager.isFinish() &&
                        SecurePrefs.instance.getInt("NeedWeapon", 0, true) == 0) {
                        MsgManager.show(TextLang.get("need_weapon"), MsgMode.Ask,
                            null, (yes) => {
                                if (yes) {
                                    MenuManager.instance.goDirect((int)MenuType.SHOP + "," + (int)ShopComponentType.Weapon + "," + 0);
                                }
                            });
                        SecurePrefs.instance.set("NeedWeapon", 1, true);
                    }
                }
            }
        }
        replay = null;
        screen.SetActive(false);
        if (isBattleMusic()) {
            ScreenState.resetMusic(2);
        }
        MapScreen.showButtons();
        TutorialManager.instance.set("EndBattle");
    }

    /// <summary>
    /// Closes the battle as a loss; finish skips rewards and analytics because forced is true. It
    /// is ignored when the screen is already hidden.
    /// </summary>
    public void forceExit() {
        if (!screen.activeSelf) {
            return;
        }
        isWin = false;
        end = true;
        finish(true);
    }

    /// <summary>
    /// Returns false when the battle is over, on the monster's turn, in multiplayer or when the
    /// stat is already full. HP potions heal 30% of max HP (33 of 110) and MP potions restore by
    /// the full max.
    /// </summary>
    public static bool usePowerup(string name) {
        if (f.end || f.turn == 2 || MultiplayerBattleManager.instance.active) {
            return false;
        }
        var pv = ItemsAttrs.instance.get(name).o.GetComponent<PowerupValues>();
        switch (pv.type) {
            case PowerupType.HP:
                if (f.player.fullHP()) {
                    return false;
                }
                f.player.cure(Mathf.RoundToInt(f.player.hpBar.maxValue * 0.3f));
                f.potionSound.Play();
                Analytics.LogEvent("Use_Powerup", "HP", 1);
                break;
            case PowerupType.MP:
                if (f.player.fullMP()) {
                    return false;
                }
                f.player.restoreMP(f.player.mpBar.maxValue);
                f.potionSound.Play();
                Analytics.LogEvent("Use_Powerup", "MP", 1);
                break;
        }

        return true;
    }

    public static BattleReplay getRecord() {
        return f.recordReplay;
    }

    public static MonsterValues getActualMonster() {
        return MonsterAttrs.instance.get(f.monsterName);
    }

    /// <summary>
    /// Night and day use separate weapon ranges.
    /// </summary>
    public int getWeaponMaxNumber() {
        var weapon = Weapons.instance.get();
        return TimeSystem.isNight() ? weapon.nightMax : weapon.dayMax;
    }

    public int getWeaponMinNumber() {
        var weapon = Weapons.instance.get();
        return TimeSystem.isNight() ? weapon.nightMin : weapon.dayMin;
    }

    /// <summary>
    /// The boss damageFactor scales the monster's range and the cast truncates, so 7 with a factor
    /// of 1.5 gives 10.
    /// </summary>
    public int getMonsterMinNumber() {
        var monsterValues = MonsterAttrs.instance.get(monsterName);
        return (int)(monsterValues.minNumber * monsterDamage);
    }

    public int getMonsterMaxNumber() {
        var monsterValues = MonsterAttrs.instance.get(monsterName);
        return (int)(monsterValues.maxNumber * monsterDamage);
    }

    /// <summary>
    /// Special music plays against bosses, monsters flagged boss and monsters whose isLend is true.
    /// </summary>
    public bool isBattleMusic() {
        var monsterValues = MonsterAttrs.instance.get(monsterName);
        if (monsterValues != null) {
            if (monsterValues.isLend() || (boss != null) || monsterValues.boss) {
                return true;
            }
        }
        return false;
    }

    static float criticalDiff = 0.8f;
}
