/*
 * Runs a timed trap on a placed tile. reset scans a rectangle of map cells around the tile, keeps
 * the monsters of the trap's rarity, picks one at random and restarts the timer. getBarFill turns
 * the elapsed time into a 0–1 fill rate based on that monster's startValue. When the bar is full,
 * unload either grants capacity monsters or pays coins, then starts a new hunt. Moving the tile
 * also restarts the hunt. The timer and the chosen monster are saved with SecurePrefs under the
 * tile's key prefix.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorkerObject : TileObjectSaveLoad {

    /// <summary>
    /// Number of monsters granted per unload; it also multiplies the coin payout when
    /// convertToMoney is set.
    /// </summary>
    public int capacity = 3;
    public MonsterRarity rarity = MonsterRarity.Alpha;
    public float priceFactor = 2f;
    public TileObject o;
    /// <summary>
    /// Offsets subtracted from the tile's grid position to get the first row and column of the
    /// scanned rectangle.
    /// </summary>
    public int i;
    public int j;
    /// <summary>
    /// Size of the scanned rectangle, so reset visits lines × cols map cells.
    /// </summary>
    public int lines;
    public int cols;
    public float huntSpeed;
    public bool convertToMoney;

    private Animator a;
    private List<string> monsters = new List<string>();
    /// <summary>
    /// Tile position seen on the last frame, set in Start so Update can tell when the tile has been
    /// moved.
    /// </summary>
    private int i0 = -1;
    private int j0 = -1;
    public System.DateTime t;
    private string monster;

    public void Start() {
        a = o.rotations[0].o.GetComponentInChildren<Animator>();

        i0 = o.i;
        j0 = o.j;

        // A timer still at its default value means load never set it, so a fresh hunt starts; a
        // loaded timer is kept running.
        if (t.ToBinary() == 0) {
            reset();
        }
    }

    public void clear() {
        monsters.Clear();
    }

    public void addMonster(string f) {
        if (MonsterAttrs.instance.get(f).rarity == rarity) {
            print(f);
            monsters.Add(f);
        }
    }

    public void addMonsters(List<string> fs) {
        foreach (string m in fs) {
            addMonster(m);
        }
    }

    public void Update() {
        float fill = getBarFill();

        // Moving the trap restarts the hunt with the monsters under its new position, so progress
        // made at the old spot is lost.
        if (i0 != o.i || j0 != o.j) {
            reset();
        } else if (a != null) {
            a.SetBool("Idle", fill >= 1);
        }

        i0 = o.i;
        j0 = o.j;
    }

    private void reset() {
        clear();
        // Example: tile at (5,5) with i=j=1 and lines=cols=3 scans rows 4..6 and columns 4..6.
        for (int nlines = o.i - i; nlines < o.i - i + lines; nlines++) {
            for (int ncols = o.j - j; ncols < o.j - j + cols; ncols++) {
                List<string> ms = MonsterMap.getMonsters(nlines, ncols);
                if (ms != null) {
                    addMonsters(ms);
                }
            }
        }
        monster = string.Empty;
        if (monsters.Count > 0) {
            // Only one monster is hunted per cycle, chosen at random from all matching entries, so
            // monsters that appear in several cells are more likely; it stays empty when nothing
            // matches.
            monster = monsters[UnityEngine.Random.Range(0, monsters.Count)];
        }
        t = System.DateTime.Now;
    }

    public bool hasMonsters() {
        return !string.IsNullOrEmpty(monster);
    }

    private float getSpeed() {
        MonsterValues v = MonsterAttrs.instance.get(monster);
        if (v != null) {
            // The bar fills in startValue/huntSpeed minutes. Example: startValue 30 and huntSpeed
            // 10 give a speed of 1/180 per second, so the trap is full after 3 minutes.
            return 1f / ((v.startValue / huntSpeed) * 60);
        }
        return 0;
    }

    public float getBarFill() {
        return Mathf.Clamp01((float)System.DateTime.Now.Subtract(t).TotalSeconds * getSpeed());
    }

    public bool complete() {
        return getBarFill() >= 1;
    }

    public void unload() {
        MonsterValues v = MonsterAttrs.instance.get(monster);
        if (!convertToMoney) {
            // If the monster store refuses the addition, the method returns before reset, so the
            // trap stays full with the same monster.
            if (!v.add(capacity, 0)) {
                return;
            }
            Analytics.LogEvent("Hunt", "Trap", v.startValue * capacity);
        } else {
            // The coin value is floored. Example: getValue 12.5, capacity 3 and priceFactor 2 give
            // 75 coins. If the balance cannot take them, the method returns before reset, so the
            // trap stays full with the same monster.
            int money = Mathf.FloorToInt(v.getValue() * capacity * priceFactor);

            if (!Money.instance.canAdd(money)) {
                return;
            }
            Money.instance.add(money, transform);
        }
        reset();
    }

    public override DataHash save(string preName) {
        DataHash h = new DataHash();
        base.save(preName);
        // The timer is stored as DateTime binary text under preName + ".t" and read back by load.
        SecurePrefs.instance.set(preName + ".t", t.ToBinary().ToString());
        SecurePrefs.instance.set(preName + ".m", monster);
        return h;
    }

    public override void load(string preName, DataHash d) {
        base.load(preName, d);
        // A missing key falls back to the current time, so a trap with no saved timer starts
        // hunting from now.
        t = System.DateTime.FromBinary(long.Parse(SecurePrefs.instance.getString(preName + ".t", System.DateTime.Now.ToBinary().ToString())));
        monster = SecurePrefs.instance.getString(preName + ".m", string.Empty);
    }
}
