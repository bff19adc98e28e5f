/*
 * Builds floor selector buttons: one list per floor holding floors[i] buttons, each given a
 * running index across all lists that set and FloorButton.select both use. Lists are destroyed on
 * rebuild and when disabled. Start selects the first button, so build must already have run.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class FloorButtons : MonoBehaviour
{
    public GameObject buttonBase, ListBase;
    private List<GameObject> buttons = new List<GameObject>();
    private List<GameObject> floors = new List<GameObject>();

    void Start()
    {
        set(0);
    }
	
    public void build(bool hasUnderground, int[] floors)
    {
        for(int i=0;i<this.floors.Count;i++)
        {
            Destroy(this.floors[i]);
        }
        buttons.Clear();
        this.floors.Clear();
        int i2 = 0;
        for (int i = 0; i < floors.Length; i++)
        {
            GameObject lobj = Instantiate(ListBase);
            lobj.transform.SetParent(transform);
            lobj.transform.localScale = Vector3.one;
            lobj.SetActive(true);
            this.floors.Add(lobj);
            for (int j = 0; j < floors[i]; j++)
            {
                GameObject bobj = Instantiate(buttonBase);
                bobj.transform.SetParent(lobj.transform);
                bobj.transform.localScale = Vector3.one;
                if(hasUnderground)
                {
                    // With an underground floor, list 0 gets label index -1 and list 1 gets 0.
                    bobj.GetComponent<FloorButton>().build(i -1, j, floors[i] == 1);
                }
                else
                {
                    bobj.GetComponent<FloorButton>().build(i, j, floors[i] == 1);
                }
                bobj.GetComponent<FloorButton>().i = i2;
                bobj.SetActive(true);
                buttons.Add(bobj);
                i2++;
            }
        }
        // Moving each child to the end, from last to first, reverses the order, so A, B, C becomes
        // C, B, A.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            transform.GetChild(i).SetAsLastSibling();
        }
    }

    void OnDisable()
    {
        for(int i=0;i<floors.Count;i++)
        {
            Destroy(floors[i]);
        }
        buttons.Clear();
        floors.Clear();
    }
    
    public void set(int k)
    {
        buttons[k].GetComponent<SelectButton>().select();
    }
}
