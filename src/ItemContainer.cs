/*
 * MonoBehaviour that owns an inventory in the scene and supplies its transform position as the
 * world position of the items inside.
 */
using UnityEngine;

public class ItemContainer : MonoBehaviour, IInventoryOwner
{
    private Inventory inventory;

    /// <summary>
    /// With an existing inventory, incoming items are moved into it and the passed one is left
    /// empty; otherwise the passed one is adopted. Either way this container becomes owner.
    /// </summary>
    public void SetInventory(Inventory inventory)
    {
        if (this.inventory != null)
        {
            this.inventory.AddInventory(inventory);
        }
        else
        {
            this.inventory = inventory;
        }

        this.inventory.Owner = this;
    }

    public Vector3 WorldPosition
    {
        get
        {
            return transform.position;
        }
    }

    /// <summary>
    /// Creates an empty inventory on first access and claims ownership if none is set.
    /// </summary>
    public Inventory Inventory
    {
        get
        {
            if (inventory == null)
            {
                inventory = new Inventory();
            }

            if (inventory.Owner == null)
            {
                inventory.Owner = this;
            }

            return inventory;
        }
    }
}
