/// <summary>
/// Marks an inventory item that a collector takes into its own inventory when it loots a
/// container (the key is one).
/// </summary>
public interface ILootable
{
}
