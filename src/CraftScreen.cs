/*
 * Craft screen singleton: show loads the current ship's tables and starts at the first in mode 0.
 * updateCraftTable redraws the table view and selects what that table is crafting. Next and
 * previous cycle through the tables, and mode toggles between the one and all panels.
 */
using System.Collections.Generic;
using UnityEngine;

public class CraftScreen : MonoBehaviour
{
    public static CraftScreen instance;

    public GameObject screen;

    public CraftItemView itemView;
    public CraftTableView tableView;

    public GameObject oneView;
    public GameObject allView;

    public UnityEngine.UI.Text tableText;

    [System.NonSerialized]
    public int mode = 0;

    private int table = 0;

    private List<CraftTable> tables;

    private void Awake()
    {
        instance = this;
    }

    public void nextTable()
    {
        table = (table + 1) % tables.Count;
        updateCraftTable();
    }

    public void prevTable()
    {
        // Adding Count before the modulo keeps the index non-negative; e.g. with 3 tables, 0 goes
        // to 2.
        table = (table + tables.Count - 1) % tables.Count;
        updateCraftTable();
    }

    public void updateCraftTable()
    {
        tableView.update(table, tables);

        string crafting = getTable().crafting;
        select(crafting);
    }

    public void select(string name)
    {
        // A table with nothing crafting hides the item view.
        if (string.IsNullOrEmpty(name))
        {
            itemView.gameObject.SetActive(false);
        }
        else
        {
            itemView.build(getTable(), name);
            itemView.gameObject.SetActive(true);
        }
    }

    public void setMode()
    {
        setMode((mode + 1) % 2);
    }

    public void setMode(int mode)
    {
        this.mode = mode;
        oneView.SetActive(mode == 0);
        allView.SetActive(mode == 1);
    }

    public CraftTable getTable()
    {
        return tables[table];
    }

    public void show()
    {
        // getTable indexes this list, so show needs a ship with at least one table.
        tables = Spaceships.instance.get().getCraftTables();

        table = 0;
        setMode(0);

        screen.SetActive(true);
        updateCraftTable();
    }

    public void hide()
    {
        screen.SetActive(false);
    }
}
