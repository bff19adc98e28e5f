/*
 * Holds the weighted item drop tables and the clickable mine tiles that use them. A MineObject
 * loses capacity with each click on an unlocked tile. When capacity reaches zero it rolls its
 * Drops, then refills after resetDelay seconds. Drops can pick one entry by weighted draw or roll
 * each entry on its own. Luck, and the boost of consumable 3 when one is active, change the odds
 * in both modes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

[Serializable]
public class Drops {

    public Drop[] drops;

    /// <summary>
    /// sub = luck times boost minus 1 is added to every chance, and an index is picked in
    /// proportion to the adjusted weights. With luck 1 and no consumable, sub is 0, so chances 2
    /// and 1 give a draw in [0,3): values below 2 pick index 0, otherwise index 1. Returns -1 if
    /// the draw is below none of the running chances.
    /// </summary>
    public int getDrop() {
        float boost = 1;
        if (ConsumableManager.inUse(3) != null) {
            boost = ConsumableManager.inUse(3).boost;
        }
        float sub = Player.instance.getLucky() * boost - 1;
        float total = 0;
        foreach (Drop d in drops) {
            total += (d.chance + sub);
        }
        float selected = Random.Range(0f, total);
        for(int i = 0; i < drops.Length; i++) {
            float chance = drops[i].chance + sub;
            if (selected < chance) {
                return i;
            }
            selected -= chance;
        }
        return -1;
    }

    /// <summary>
    /// With one set, a single weighted entry is awarded. Otherwise each entry is rolled on its own
    /// with probability chance times luck times boost, and rolling stops after 3 successes.
    /// </summary>
    public void process(bool one = false, bool showReward = false) {
        if (one) {
            int d = getDrop();
            if (d != -1) {
                drops[d].process(showReward);
            }
        } else {
            int count = 0;
            foreach (Drop d in drops) {
                float boost = 1;
                if (ConsumableManager.inUse(3) != null) {
                    boost = ConsumableManager.inUse(3).boost;
                }
                if (Random.value <= d.chance * Player.instance.getLucky() * boost) {
                    d.process(showReward);
                    count++;
                    if(count >= 3) {
                        break;
                    }
                }
            }
        }
    }

}

[Serializable]
public class Drop {

    public string itemName;
    [Space]
    public float chance = 1;
    public int min = 1;
    public int max = 1;

    public void process(bool showReward = false) {
        // The integer Random.Range excludes its upper bound, so max + 1 makes max itself possible.
        int qtd = Random.Range(min, max + 1);
        // The reward is passed as a "name = quantity" string.
        RewardAttr ra = new RewardAttr(itemName + " = " + qtd, 0.0f);
        if (showReward) {
            RewardScreen.show(ra, () => { NoticeList.instance.noticeItem(itemName); }, true);
        } else {
            ra.process();
            NoticeList.instance.noticeItem(itemName);
        }
    }

}

public class MineObject : TileObjectSaveLoad {

    public GameObject normal;
    public GameObject empty;
    public AudioSource sound;
    public Drops drops;

    /// <summary>
    /// Clicks left before the mine is emptied and its drops are rolled.
    /// </summary>
    private int capacity;
    public int maxCapacity = 3;
    private DateTime resetTime;
    public float resetDelay = 100; //seconds

	private void Start() {
	}

	private void Update() {
        // An emptied mine refills to maxCapacity once the current time passes resetTime.
        if(capacity == 0) {
            if(DateTime.Now.CompareTo(resetTime) > 0) {
                capacity = maxCapacity;
                Animator anim = GetComponent<Animator>();
                if(anim != null) {
                    anim.StopPlayback();
                    anim.Play("Create");
                }
            }
        }
        if(normal != null) {
            normal.SetActive(capacity > 0);
        }
        if(empty != null) {
            empty.SetActive(capacity == 0);
        }
	}

    public void OnClick() {
        if (TutorialManager.instance.hasTrigger("DisableMine")) {
            return;
        }
        Animator anim = GetComponent<Animator>();
        TileObject to = GetComponent<TileObject>();
        // The click sound plays even when the mine is empty; only a locked area is refused with a
        // message.
        if (Maps.instance.getMap().areaUnlocked(to.i, to.j)) {
            if (sound != null) {
                sound.Stop();
                sound.Play();
            }
            if (capacity == 0) {
                return;
            }
            // With a pickaxe available, one click empties the mine at once.
            if (ItemsAttrs.instance.get("Pickaxe").isAvailable()) {
                capacity = 0;
            } else {
                capacity--;
            }
            if (capacity == 0) {
                drops.process(false, false);
                resetTime = DateTime.Now.AddSeconds(resetDelay);
                TutorialManager.instance.set("CollectResource");
                if (anim != null) {
                    anim.StopPlayback();
                    anim.Play("Impact");
                }
            } else {
                if(anim != null) {
                    anim.StopPlayback();
                    anim.Play("Mine");
                }
            }
        } else {
            MsgManager.showError(TextLang.get("area_locked"));
        }
    }

    /// <summary>
    /// Values go straight into SecurePrefs under preName; the returned DataHash stays empty.
    /// </summary>
    public override DataHash save(string preName) {
        DataHash r = new DataHash();
        SecurePrefs.instance.set(preName + ".c=", capacity);
        SecurePrefs.instance.set(preName + ".t=", resetTime.ToBinary().ToString());
        return r;
    }

    public override void load(string preName, DataHash d) {
        capacity = SecurePrefs.instance.getInt(preName + ".c=");
        // If no reset time is stored, the mine refills resetDelay seconds after loading.
        resetTime = DateTime.FromBinary(long.Parse(SecurePrefs.instance.getString(preName + ".t=", DateTime.Now.AddSeconds(resetDelay).ToBinary().ToString())));
    }

}
