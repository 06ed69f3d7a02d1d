/*
 * Ordered list of items that keeps each item's Inventory back-reference in step: Add points the
 * item at this inventory, while Remove and CollectAll clear it. Owner is a separate reference, set
 * by an ItemContainer, that items use for their world position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Random = UnityEngine.Random;

public class Inventory : IEnumerable<InventoryItem>
{
    private List<InventoryItem> items = new List<InventoryItem>();

    public Inventory(params InventoryItem[] startItems)
    {
        Add(startItems);
    }

    public IInventoryOwner Owner { get; set; }

    public bool HasItems
    {
        get
        {
            return items.Count > 0;
        }
    }

    public bool HasItem(InventoryItem item)
    {
        return items.Contains(item);
    }

    /// <summary>
    /// Type tests scan in insertion order, so Get&lt;T&gt; returns the first match, or null when
    /// none.
    /// </summary>
    public bool Has<T>() where T : class
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i] is T)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Compares each item's prefab property, which asks the asset library for the model on every
    /// call; items with an empty path give null.
    /// </summary>
    public bool Has(GameObject prefab)
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].prefab == prefab)
            {
                return true;
            }
        }

        return false;
    }

    public T Get<T>() where T : class
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i] is T)
            {
                return items[i] as T;
            }
        }

        return null;
    }


    /// <summary>
    /// Returns a copy of the list and empties this inventory, clearing each item's back-reference
    /// first; AddInventory relies on this to move items so the source ends empty.
    /// </summary>
    public List<InventoryItem> CollectAll()
    {
        List<InventoryItem> tmpItems = new List<InventoryItem>(items);

        foreach (InventoryItem item in items)
        {
            item.Inventory = null;
        }

        items.Clear();

        return tmpItems;
    }

    public void AddInventory(Inventory otherInventory)
    {
        Add(otherInventory.CollectAll());
    }

    public void Add(IEnumerable<InventoryItem> newItems)
    {
        foreach (InventoryItem item in newItems)
        {
            Add(item);
        }
    }

    /// <summary>
    /// The list accepts the same item more than once; no duplicate check is made.
    /// </summary>
    public void Add(InventoryItem item)
    {
        item.Inventory = this;
        items.Add(item);
    }

    public void Remove(InventoryItem item)
    {
        item.Inventory = null;
        items.Remove(item);
    }

    /// <summary>
    /// Only empties the list; unlike Remove, it leaves each item's Inventory pointing here.
    /// </summary>
    public void Clear()
    {
        items.Clear();
    }

    /// <summary>
    /// Hands out the list's own enumerator, so adding or removing items during a foreach over the
    /// inventory throws InvalidOperationException.
    /// </summary>
    public IEnumerator<InventoryItem> GetEnumerator()
    {
        return items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }
}
