/*
 * Keeps trophy unlocks in trophyActive. Every tenth frame after the tutorial, and outside
 * multiplayer view, it pulls in platform achievements already earned and tests thresholds for
 * money, known monsters, catches, spaceships and holding all other trophies. show opens the trophy
 * screen and marks a trophy active the first time it is reached. Active trophies are sent to the
 * platform on each check. Each index is saved as a tp key once load has run.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrophyManager : SaveLoad
{
    static int delay = 10;

    public GameObject trophyScreen;
    public Image image;
    public Text text;
    public TrophyAttrs[] trophys;

    int delayIteration;
    bool[] trophyActive;
    public static TrophyManager instance;
    bool loaded;

    // Use this for initialization
    void Awake()
    {
        instance = this;
        // Sized from the inspector array here so that load can fill it.
        trophyActive = new bool[trophys.Length];
    }

    public bool isActive(int i)
    {
        return TrophyManager.instance.trophyActive[i];
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();

        if (MultiplayerSocial.instance.isView())
            return;

        if (!TutorialManager.isFinish())
            return;

        // Because of the post-increment, checks run on the first call and then every tenth.
        if (delayIteration++ % delay != 0)
            return;

        //Check for trophys
        if (!trophyScreen.activeSelf)
        {
            // While a trophy screen is open, neither the platform pull nor the threshold checks
            // run. The push to the platform below still runs.
            for (int i = 0; i < trophys.Length; ++i)
            {
                if (SocialController.instance.getAchievement(i))
                {
                    trophyActive[i] = true;
                }

                if (trophyActive[i] && !ItemsAttrs.instance.get(trophys[i].itemName).isAvailable())
                    ItemsAttrs.instance.get(trophys[i].itemName).setAvailable(false);
            }

            // 0 - Millionaire
            if (Money.instance.get() > 1000000f)
                show(0);
            // 1 - Collector
            if (MonsterAttrs.instance.allKnows())
                show(1);
            // 2 - Hunter
            if (MonsterValues.collected > 1000)
                show(2);
            // 3 - Spaceship collector
            if (ItemsAttrs.instance.countAvailables(ItemType.Spaceship) >= 7)
                show(3);
            //Trophy collector
            if (allTrophys())
                show(4);
        }

        //Use Native Social trophys
        for (int i = 0; i < trophys.Length; ++i)
        {
            // Each active trophy is sent again on every check.
            if (trophyActive[i])
                SocialController.instance.UnlockAchievement(i);
        }
    }

    public override void save()
    {
        if (!loaded)
            return;
        //Save old trophys
        for (int i = 0; i < trophys.Length; ++i)
        {
            // Writes a key for active trophies or trophies that already have one, so a trophy that
            // was never earned gets no key.
            if (trophyActive[i] || SecurePrefs.instance.hasKey("tp" + i, false))
                SecurePrefs.instance.set("tp" + i, trophyActive[i] ? 1 : 0, false);
        }
    }

    public override void load()
    {
        //Load old trophys
        loaded = true;
        for (int i = 0; i < trophys.Length; ++i)
        {
            // A missing key reads as 0, meaning inactive.
            trophyActive[i] = SecurePrefs.instance.getInt("tp" + i, 0, false) == 1;
        }
    }

    public void unlock(int i)
    {
        instance.show(i);
    }

    void show(int i)
    {
        // Only the first unlock opens the screen. Reaching a threshold again later does nothing.
        if (!trophyActive[i])
        {
            trophyScreen.SetActive(true);
            image.sprite = trophys[i].sprite;
            text.text = TextLang.get(trophys[i].text);
            trophyActive[i] = true;
        }
    }

    bool allTrophys()
    {
        int total = 0;
        for (int i = 0; i < trophys.Length; ++i)
            if (trophyActive[i])
                total++;

		// True once all but one trophy are active, so the collector trophy need not count itself.
		// With 5 trophies, 4 active is enough.
		return total >= trophys.Length-1;
    }
}
