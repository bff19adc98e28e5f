/*
 * Simulates a market by moving oscillation weight between pairs of non-fixed-price monsters of the
 * same rarity. Each value is then derived from startValue scaled by that weight. Random drift runs
 * every autoVarInterval seconds through updateValues. Every tenth Update, quantities are compared
 * with lastQuantity, and a drop moves weight from the sold monster to three random peers. When
 * anything changed, every oscillation is clamped and all values are recomputed. Nothing runs while
 * MultiplayerSocial is in view mode.
 */
using UnityEngine;

public class StockManager : MonoBehaviour
{
    public float sellVarFactor = 0.01f;
    public float autoVarInterval = 1f;
    public int autoVarSwaps = 10;
    public float autoVarFactor = 0.01f;

    static int delay = 10;
    int[] lastQuantity;
    int delayIteration;
    bool change;

    float t;

    void Start()
    {
        // Setting change on Start makes the first quantity check recompute every monster's value.
        change = true;
    }

    // Update is called once per frame
    public void Update()
    {
        if (MultiplayerSocial.instance.isView())
            return;

        t += Time.unscaledDeltaTime;
        if (t > autoVarInterval)
        {
            updateValues();
            t = 0f;
        }

        // Because of the post-increment, the check runs on the first call and then every tenth:
        // iterations 0, 10, 20 and so on.
        if (delayIteration++ % delay != 0)
            return;

        // The first check only takes a snapshot, so existing stock is not counted as sold.
        if (lastQuantity == null)
        {
            lastQuantity = new int[MonsterAttrs.instance.monstersAttrs.Length];
            for (int i = 0; i < MonsterAttrs.instance.monstersAttrs.Length; ++i)
                lastQuantity[i] = MonsterAttrs.instance.monstersAttrs[i].quantity;
        }

        for (int i = 0; i < MonsterAttrs.instance.monstersAttrs.Length; ++i)
        {
            var mai = MonsterAttrs.instance.monstersAttrs[i];

            if (!MonsterAttrs.instance.monstersAttrs[i].fixedPrice
             && MonsterAttrs.instance.monstersAttrs[i].quantity < lastQuantity[i])
            {
                for (int j = 0; j < 3; ++j)
                {
                    // The shift is recomputed for each of the three peers. For example, a drop of
                    // 4 with startValue 100 gives 4 × 100 × 0.33 = 132, and after sellVarFactor
                    // 0.01 that is 1.32, before getVar caps it.
                    float var = (lastQuantity[i] - MonsterAttrs.instance.monstersAttrs[i].quantity) * (mai.startValue) * 0.33f;
                    int id = UnityEngine.Random.Range(0, MonsterAttrs.instance.monstersAttrs.Length);
                    int counter = 0;
                    // Rerolls up to 25 times for a different, known, non-fixed monster of the same
                    // rarity. If no match is found, this peer's shift is skipped.
                    while ((id == i
                            || !MonsterAttrs.instance.monstersAttrs[id].know
                            || MonsterAttrs.instance.monstersAttrs[id].fixedPrice
                            || MonsterAttrs.instance.monstersAttrs[id].rarity != MonsterAttrs.instance.monstersAttrs[i].rarity ) && counter++ < 25)
                        id = UnityEngine.Random.Range(0, MonsterAttrs.instance.monstersAttrs.Length);

                    if (counter < 25)
                    {
                        var mid = MonsterAttrs.instance.monstersAttrs[id];
                        var = getVar(id, i, var * sellVarFactor);
                        mai.oscillation -= var;
                        mid.oscillation += var;

                        change = true;
                    }
                }
            }
            // The snapshot is refreshed for every monster on each check, so a drop is counted once
            // and rises in quantity cause no shift.
            lastQuantity[i] = MonsterAttrs.instance.monstersAttrs[i].quantity;
        }

        if (change)
        {
            var t = 0f;
            for (int i = 0; i < MonsterAttrs.instance.monstersAttrs.Length; ++i)
            {
                var mi = MonsterAttrs.instance.monstersAttrs[i];

                // Clamps to between 1/3 and 2. Writing the factor back pulls oscillation a quarter
                // of the way toward 1 on each recompute: 2 becomes 1.75, and startValue 100 then
                // gives a value of 175.
                mi.oscillation = Mathf.Clamp(mi.oscillation, 1f / 3f, 2f);
                t += mi.oscillation;
                MonsterAttrs.instance.monstersAttrs[i].value = Mathf.FloorToInt(mi.startValue * getFactor(i));
                MonsterAttrs.instance.monstersAttrs[i].oscillation = getFactor(i);
            }
            print("Monster value weight: " + (t / MonsterAttrs.instance.monstersAttrs.Length));
        }
        change = false;
    }

    void updateValues()
    {
        // Each of the autoVarSwaps rounds picks a random non-fixed monster and moves autoVarFactor
        // weight from it to a same-rarity peer. Unlike the sales path, the peer does not have to
        // be known.
        for (int j = 0; j < autoVarSwaps; ++j)
        {
            var var = autoVarFactor;

            int i = UnityEngine.Random.Range(0, MonsterAttrs.instance.monstersAttrs.Length);
            int counter = 0;

            while (MonsterAttrs.instance.monstersAttrs[i].fixedPrice && counter++ < 25)
                i = UnityEngine.Random.Range(0, MonsterAttrs.instance.monstersAttrs.Length);

            if (counter < 25)
            {
                int id = UnityEngine.Random.Range(0, MonsterAttrs.instance.monstersAttrs.Length);
                counter = 0;

                while ((id == i
                            || MonsterAttrs.instance.monstersAttrs[id].fixedPrice
                            || MonsterAttrs.instance.monstersAttrs[id].rarity != MonsterAttrs.instance.monstersAttrs[i].rarity) && counter++ < 25)
                    id = UnityEngine.Random.Range(0, MonsterAttrs.instance.monstersAttrs.Length);

                if (counter < 25)
                {
                    var mi = MonsterAttrs.instance.monstersAttrs[i];
                    var mid = MonsterAttrs.instance.monstersAttrs[id];

                    var = getVar(id, i, var);
                    mi.oscillation -= var;
                    mid.oscillation += var;

                    change = true;
                }
            }
        }
    }

    /// <summary>
    /// Caps the shift so the receiver i stays at or below 2 and the giver j stays at or above 0.5.
    /// For example, a shift of 1.32 with a receiver at 1.5 becomes 0.5, and a giver at 1.2 leaves
    /// it at 0.5.
    /// </summary>
    float getVar(int i, int j, float var)
    {
        var mi = MonsterAttrs.instance.monstersAttrs[i];
        var mj = MonsterAttrs.instance.monstersAttrs[j];

        if (mi.oscillation + var > 2f)
        {
            var = 2f - mi.oscillation;
        }
        if (mj.oscillation - var < (0.5f))
        {
            var = mj.oscillation - 0.5f;
        }

        return var;
    }

    /// <summary>
    /// Maps oscillation to a value factor with 0.75 damping, so 0.5 gives 0.625 and 2 gives 1.75. A
    /// static marketplace always gives 1.
    /// </summary>
    float getFactor(int i)
    {
        if (!Globals.get().marketplaceStatic)
            return ((MonsterAttrs.instance.monstersAttrs[i].oscillation - 1) * 0.75f) + 1;
        return 1;
    }
}
