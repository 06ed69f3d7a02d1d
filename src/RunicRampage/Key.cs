/*
 * Lootable inventory item, built with or without a model path.
 */
namespace RunicRampage
{
    public class Key: InventoryItem, ILootable
    {
        public Key(string prefabPath) : base(prefabPath)
        {
        }

        public Key()
        {
        }
    }
}
