/*
 * Runs the spaceship editing screen. Each frame it checks for two changes: a different current
 * spaceship rebuilds the floor buttons and returns to floor 0, and a change of tab or of whether
 * the items list has any item re-toggles the tab buttons and views. showItems and showSpaceships
 * only store the tab, and the next Update applies it. Enabling the screen forces a refresh, and
 * disabling it sets the sun back to mode 0.
 */
using UnityEngine;

public class MySpaceshipManager : MonoBehaviour
{
	public Manager manager;
	public FloorButtons floorButtons;
	public SelectButton itemsButton;
	public SelectButton spaceshipsButton;
	public GameObject itemsView;
	public GameObject spaceshipsView;
	public DynamicList itemsList;
	Spaceship lastShip;

	int downMode;
	int mode;
	bool lastAnyItem;
	/// <summary>
	/// Starts at -1, which neither tab uses, so the first Update always applies the views.
	/// </summary>
	int lastMode = -1;

	void Update()
	{
		Spaceship s = Spaceships.instance.get();
		// A ship change also sets the sun to mode 1, which OnDisable undoes.
		if (lastShip != s)
		{
			floorButtons.build(s.hasUnderground, s.floorsLayout);
			setFloor(0);
			Sun.setMode(1);
			lastShip = s;
		}

		bool anyItem = ItemsAttrs.instance.anyItem(itemsList.names);

		if (mode != lastMode || anyItem != lastAnyItem)
		{
			// Both tab buttons are hidden while MultiplayerSocial is in view mode.
			itemsButton.gameObject.SetActive(!MultiplayerSocial.instance.isView());
			spaceshipsButton.gameObject.SetActive(!MultiplayerSocial.instance.isView());

			if (mode == 0)
			{
				itemsButton.select();
				itemsView.SetActive(true);
				spaceshipsView.SetActive(false);
				// This overrides the line above, so the items view stays visible only when the
				// list has at least one item.
				itemsView.SetActive(anyItem);
			}
			else
			{
				spaceshipsButton.select();
				itemsView.SetActive(false);
				spaceshipsView.SetActive(true);
			}			
			lastMode = mode;
			lastAnyItem = anyItem;
		}
	}

	public void setFloor(int f)
	{
		Spaceship s = Spaceships.instance.get();
		if (s != null)
		{
			s.toEditMenu();
			s.setFloor(f);
			floorButtons.set(f);
		}
	}

	public void craft()
	{	
		// The craft screen opens only when the selected object carries a CraftTable component.
		if (Manager.get().getSelect() != null) 
		{
			CraftTable ct = Manager.get().getSelect().GetComponent<CraftTable>();
			if (ct != null)
			{
				CraftScreen.instance.show();
			}
		}
	}

	void OnEnable()
	{
		Spaceship s = Spaceships.instance.get();
		lastAnyItem = false;
		// Clearing the last-seen state makes the Update call below re-apply buttons and views even
		// if the tab is unchanged.
		lastMode = -1;
		if (!MultiplayerSocial.instance.isView())
		{
			showItems();
		}
		else
		{
			showSpaceships();
		}
		Update();
		floorButtons.build(s.hasUnderground, s.floorsLayout);
		setFloor(0);
	}

	void OnDisable()
	{
		Sun.setMode(0);
	}

	public void showItems()
	{
		mode = 0;
	}

	public void showSpaceships()
	{
		mode = 1;
	}
}
