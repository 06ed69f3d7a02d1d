/// <summary>
/// Inventory item holding a gold amount fixed at construction.
/// </summary>
public class Gold : InventoryItem
{
    private int amount;

    public Gold(int amount, string prefabPath)
        : base(prefabPath)
    {
        this.amount = amount;
    }

    public int Amount
    {
        get
        {
            return amount;
        }
    }
}
