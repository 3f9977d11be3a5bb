/*
 * Holds a list of item IDs that keeps duplicates; ContainsItem reports whether an ID was added at
 * least once.
 */
using System.Collections.Generic;
using UnityEngine;

public class InventoryManager : MonoBehaviour
{
    [SerializeField]
    private List<int> items = new List<int>();

    public void AddItem(int itemID)
    {
        items.Add(itemID);
    }

    public bool ContainsItem(int id) 
    {
       if(items.Contains(id))
            return true;
       return false;
    }
}
