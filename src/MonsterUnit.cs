  /*
   * Defines a monster kind by prefab path, with a min/max count, optional inventory and boss flag.
   * Its spawn count is rolled once at construction. MonsterMob groups units, passes items to the
   * first unit and estimates its size as the sum of the units' average counts.
   */
  using UnityEngine;
  public class MonsterUnit
  {
    private string prefabPath;
    public int min;
    public int max;
    public Inventory inventory;
    public bool isBoss;

    private int spawnCount;

    public MonsterUnit(string prefabPath, int min = 1, int max = 0, bool isBoss = false)
    {
      this.prefabPath = prefabPath;
      this.min = min;
      // A max of 0 means a fixed count: MonsterUnit("x", 3) spawns exactly 3.
      this.max = max == 0 ? min : max;
      this.isBoss = isBoss;
      this.spawnCount = 0;
      this.inventory = null;

      // Rolled once here, so SpawnCount stays the same on every read.
      this.spawnCount = this.CalculateSpawnSize();
    }

    public GameObject Prefab
    {
      get
      {
        // Looked up through the asset library, under "Models/", on every read.
        return Game.AssetLibrary.Get(this.prefabPath, "Models/");
      }
    }

    public int SpawnCount
    {
      get
      {
        return this.spawnCount;
      }
    }

    private int CalculateSpawnSize()
    {
      // The int overload excludes its upper bound, so adding 1 makes max reachable.
      return Random.Range(this.min, this.max + 1);
    }
  }

  public class MonsterMob
  {
    public MonsterUnit[] units;
    public int estimatedSize;

    public MonsterMob(params MonsterUnit[] units)
    {
      this.units = units;
      this.estimatedSize = this.EstimateMobSize();
    }

    /// <summary>
    /// Items go to the first unit, which gets an inventory on demand; a mob with no units drops the
    /// item.
    /// </summary>
    public void PlaceItem(InventoryItem item)
    {
      if (this.units.Length > 0) {
        MonsterUnit unit = this.units.First();
        if (unit.inventory == null)
        {
          // give this unit an inventory
          unit.inventory = new Inventory();
        }

        unit.inventory.Add(item);
      }
    }

    public bool ContainsBoss()
    {
      foreach (MonsterUnit unit in this.units)
      {
        if (unit.isBoss)
        {
          return true;
        }
      }
      return false;
    }

    private int EstimateMobSize()
    {
      int size = 0;

      for (int i = 0; i < this.units.Length; i++)
      {
        // Integer division: min 1 and max 4 add 2.
        size += (this.units[i].min + this.units[i].max) / 2;
      }

      return size;

    }

  }
