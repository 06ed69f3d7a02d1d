/*
 * Quest item whose Spawner property finds the MobSpawner on its own GameObject on first use and
 * caches it.
 */
using UnityEngine;

public class SpawnerItem : QuestItem
{
    private MobSpawner spawner;

    public SpawnerItem()
    {

    }

    public MobSpawner Spawner
    {
        get {
            if(spawner == null)
            {
                spawner = GetComponent<MobSpawner>();
            }

            return spawner;
        }
    }
}
