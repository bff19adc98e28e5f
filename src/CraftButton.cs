/*
 * Lights a done marker when any craft table of the current spaceship has finished. Opening the
 * craft screen requires at least one table.
 */
using System.Collections.Generic;
using UnityEngine;

public class CraftButton : MonoBehaviour
{
    public GameObject doneView;

    private List<CraftTable> tables;

    private void OnEnable()
    {
        tables = null;
    }

    void Update()
    {
        // The list is fetched lazily and dropped on each enable, so it is refetched. While no ship
        // exists it stays null and is retried every frame.
        if (tables == null)
        {
            tables = (Spaceships.instance.get() == null) ? null : Spaceships.instance.get().getCraftTables();
        }

        doneView.SetActive(false);

        if (tables != null)
        {
            foreach (CraftTable t in tables)
            {
                if (t.isDone())
                {
                    doneView.SetActive(true);
                    break;
                }
            }
        }
    }

    public void press()
    {
        tables = (Spaceships.instance.get() == null) ? null : Spaceships.instance.get().getCraftTables();

        if (tables == null || tables.Count == 0)
        {
            MsgManager.showError(TextLang.get("need_craft_table"));
            return;
        }

        CraftScreen.instance.show();
    }
}
