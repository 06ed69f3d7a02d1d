/*
 * Base inventory item: a model path resolved through the asset library on demand, plus a
 * back-reference to the inventory that holds it.
 */
using UnityEngine;
using System.Collections.Generic;

public class InventoryItem
{
    private string prefabPath = string.Empty;

    public InventoryItem(string prefabPath)
    {
        this.prefabPath = prefabPath;
    }

    public InventoryItem()
    {
        //nothing
    }

    /// <summary>
    /// Looked up on every access; the parameterless constructor leaves the path empty, so such
    /// items have no prefab.
    /// </summary>
    public GameObject prefab
    {
        get
        {
            //quick-fix because prefab is null
            if (string.IsNullOrEmpty(prefabPath))
            {
                return null;
            }

            return Game.AssetLibrary.Get(prefabPath, "Models/");
        }
    }

    public Inventory Inventory { get; set; }

    /// <summary>
    /// Requires the item to be in an inventory that has an owner; both are dereferenced.
    /// </summary>
    public Vector3 WorldPosition
    {
        get
        {
            return Inventory.Owner.WorldPosition;
        }
    }

    /// <summary>
    /// True only when the inventory's owner is a CollectingObject.
    /// </summary>
    public bool IsCarriedByPlayer
    {
        get
        {
            return Inventory != null
                   && Inventory.Owner != null
                   && Inventory.Owner is CollectingObject;
        }
    }

    public void RemoveFromInventory()
    {
        if (Inventory != null)
        {
            Inventory.Remove(this);
        }
    }

    public override string ToString()
    {
        return base.ToString() + ": " + prefabPath;
    }
}
