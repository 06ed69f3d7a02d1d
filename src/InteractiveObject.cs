/*
 * Scene component that finds its tagged model child on Awake and hands it to the sibling
 * MonoHolder. It also lets callers attach an inventory or single items, adding an ItemContainer to
 * the GameObject the first time either is needed.
 */
using UnityEngine;

public class InteractiveObject : MonoBehaviour
{
    private Transform model;
    private MonoHolder monoHolder;
    private ActionState currentAction = ActionState.Idle;


    public ActionState CurrentAction
    {
        get
        {
            return currentAction;
        }
        set
        {
            currentAction = value;
        }
    }

    public Transform Model
    {
        get
        {
            return model;
        }
    }

    /// <summary>
    /// Needs a MonoHolder on the same GameObject, since monoHolder is used without a check.
    /// </summary>
    private void Awake()
    {
        monoHolder = GetComponent<MonoHolder>();

        currentAction = ActionState.Idle;
        model = findModel();
        monoHolder.modelTransform = model.transform;
    }

    public void AddInventory(Inventory inventory)
    {
        if (monoHolder.itemContainer == null)
        {
            monoHolder.itemContainer = gameObject.AddComponent<ItemContainer>();
        }

        monoHolder.itemContainer.SetInventory(inventory);
    }

    /// <summary>
    /// Goes through ItemContainer.Inventory, which creates an empty inventory on first use.
    /// </summary>
    public void AddItem(InventoryItem inventoryItem)
    {
        if (monoHolder.itemContainer == null)
        {
            monoHolder.itemContainer = gameObject.AddComponent<ItemContainer>();
        }

        monoHolder.itemContainer.Inventory.Add(inventoryItem);
    }

    /// <summary>
    /// Returns the first direct child tagged Model; deeper descendants are not searched. With none,
    /// it logs an error and returns null.
    /// </summary>
    private Transform findModel()
    {
        int childCount = transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            if (transform.GetChild(i).tag == "Model")
            {
                return transform.GetChild(i);
            }
        }

        Debug.LogError("Found no Model in " + this);
        return null;
    }
}
