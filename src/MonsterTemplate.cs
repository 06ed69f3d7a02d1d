/*
 * Describes one monster waiting to spawn: prefab, position, owning section and block, spawn state
 * and an optional inventory. Mirroring is rolled at construction, and the inventory is created on
 * first read.
 */
using UnityEngine;

public class MonsterTemplate : IInventoryOwner
{
    public GameObject prefab;
    public Vector3 position;
    public int sectionId;
    public MapBlock startBlock;
    public bool spawned;
    public GameObject spawnedObject;
    public Enemy spawnedEnemy;   
    public bool mirrored;
    public bool persistent;
    public bool isMiniBoss;

    private Inventory inventory;

    public MonsterTemplate()
    {
        // Each template has an even chance of being mirrored.
        this.mirrored = (Random.value < 0.5f);
    }

    public Vector3 WorldPosition
    {
        get
        {
            return this.position;
        }
    }

    /// <summary>
    /// The getter creates an empty inventory when none is set and makes the template its owner when
    /// it has none. The setter stores the value as given; ownership is filled in on the next read.
    /// </summary>
    public Inventory Inventory
    {
        get
        {
            if (this.inventory == null)
            {
                this.inventory = new Inventory();
            }
            // The template owns it until its monster spawns, so a carried item has a position.
            if (this.inventory.Owner == null)
            {
                this.inventory.Owner = this;
            }
            return this.inventory;
        }
        set
        {
            this.inventory = value;
        }
    }
}
