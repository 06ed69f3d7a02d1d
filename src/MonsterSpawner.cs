/*
 * Turns each section's mob definitions into MonsterTemplate entries in level.monsterTemplates,
 * placed on positions sampled from the doodad map inside each block's ground rectangle. SpawnMobs
 * runs spawnAllMobsReimplemented. That method sorts a section's units into item carriers, a
 * count-weighted pool and a boss. For each block it places all carriers, then pool units up to an
 * area-based estimate; the boss goes in the section's last block. CreateTemplate moves inventories
 * and the boss flag off a unit, so each is handed out once.
 */
using UnityEngine;
using System.Collections.Generic;

  public class MonsterSpawner
  {
      public static void SpawnMobs(LevelAbstract level)
      {
          MonsterSpawner spawner = new MonsterSpawner();
          spawner.spawnAllMobsReimplemented(level);
      }   

      /// <summary>
      /// Sorts mobs biggest first and collects the occupied blocks, largest first when autosortMobs
      /// is set. Mobs are then assigned to blocks round-robin, each mob spawning its units' rolled
      /// counts from that block's positions.
      /// </summary>
      void spawnAllMobs(LevelAbstract level)
      {
          GameObject monstersTemplateParent = new GameObject("Enemies");
          GameObject deadMonstersTemplateParent = new GameObject("DeadEnemies");

          for (int s = 0; s < level.sections.Length; s++)
          {
              //reorder mobs of the section as the biggest first
              level.sections [s].mobs.Sort ((MonsterMob m1, MonsterMob m2) => {
                  return m2.estimatedSize.CompareTo (m1.estimatedSize);
              });

              List<MapBlock> preparedMobBlocks = new List<MapBlock> (level.sections [s].blocks);
              List<MapBlock> blocksRelevantForMob = preparedMobBlocks.FindAll (delegate(MapBlock x) {
                  return x.template.isOccupied;
              });
              if (level.sections [s].autosortMobs) {
                  blocksRelevantForMob.Sort ((MapBlock m1, MapBlock m2) => {
                      return m2.size.CompareTo (m1.size);
                  });
              }
              int idx = 0;
              foreach (MonsterMob mob in level.sections [s].mobs) {
                  // Wraps the block index. With 3 blocks, the fourth mob gets idx 3, which becomes
                  // 0.
                  idx = idx >= blocksRelevantForMob.Count ? idx - blocksRelevantForMob.Count : idx;
                  MapBlock b = blocksRelevantForMob [idx++];
                  List<Vector2> validPositions = getRandomValidMobPosition (b.groundRect);

                  for (int i = 0; i < mob.units.Length; i++) {
                      int count = mob.units [i].SpawnCount;
                      MonsterUnit unit = mob.units [i];
                      
                      for (int j = 0; j < count; j++) {
                          if (validPositions.Count == 0) {
                              // if we are here at this point, we have to many monsters that have to be spawned
                              Debug.LogWarning ("no valid Positions found. Skip some mobs");
                              // Only ends the current unit's loop; later units of the mob still
                              // try and hit the same empty list.
                              break;
                          }
                          int index = 0; // all valid locations are randomly sorted at this point so we can use the first one
                          Vector2 pos = validPositions [index];
                          validPositions.RemoveAt (index);
                          
                          MonsterTemplate template = new MonsterTemplate ();                        
                          template.prefab = unit.Prefab;
                          template.position = new Vector3 (pos.x + 0.5f, 0, pos.y + 0.5f);                        
                          template.sectionId = level.sections [s].id;
                          template.startBlock = b;

                          // give the first monster with an inventory the item of this mob
                          if (unit.inventory != null && unit.inventory.HasItems) {
                              // The unit's inventory is cleared, so only the first spawned
                              // instance carries its items.
                              template.Inventory = unit.inventory;
                              unit.inventory = null;
                          }
                          
                          // mark the template as boss if the unit is a boss
                          template.isMiniBoss = mob.units [i].isBoss;
                          
                          level.monsterTemplates.Add (template);

                          // A boss ends its unit's remaining count after one spawn.
                          if (template.isMiniBoss)
                          {
                              // no more spawning after boss has spawned
                              break;
                          }
                      }
                  }
              }          
          }
      }

      void spawnAllMobsReimplemented(LevelAbstract level)
      {
        GameObject monstersTemplateParent = new GameObject("Enemies");
        GameObject deadMonstersTemplateParent = new GameObject("DeadEnemies");

        // Block area per monster: a larger value means fewer monsters per block.
        float monsterSpreadCoefficient = level.monsterSpread;
        float monsterSpreadThreshold = level.monsterSpreadThreshold; 
        int totalSpawnCount = 0;
        int totalSpawnEstimate = 0;
        
        List<MonsterUnit> allMonsters = new List<MonsterUnit>();

        for (int s = 0; s < level.sections.Length; s++)
        {
          // A section without mobs is still populated when earlier sections left units in
          // allMonsters.
          if (level.sections[s].mobs.Count == 0 && allMonsters.Count == 0) {
            // we don't have any units left from last section
            continue;
          }

          List<MonsterUnit> limitedUnitList = new List<MonsterUnit>();
          List<MonsterUnit> itemUnitList = new List<MonsterUnit>();
          MonsterUnit boss = null;
          
          foreach (MonsterMob mob in level.sections[s].mobs) 
          {
            foreach (MonsterUnit monster in mob.units) 
            {
              if (!monster.isBoss) {
                if (monster.inventory != null && monster.inventory.HasItems) {
                  itemUnitList.Add(monster);
                }
                else {
                  // Random.Range with ints excludes its maximum, so max+1 makes max reachable.
                  // With min 2 and max 4, 2, 3 or 4 copies are added, and more copies mean more
                  // weight in the pool.
                  for (int n = UnityEngine.Random.Range(monster.min, monster.max+1); n > 0; n-- ) {
                    limitedUnitList.Add(monster);
                  }
                  
                  // Collects one unit per distinct prefab across sections, except on end-boss
                  // levels. It is the fallback pool for sections that add no units.
                  if (!level.isEndBossLevel && allMonsters.Find(x => x.Prefab == monster.Prefab) == null) {
                    allMonsters.Add(monster);
                  }
                }
              }
              else {
                // Only one boss per section is kept; a later boss unit replaces an earlier one.
                boss = monster;
              }
            }
          }
          
          if (limitedUnitList.Count == 0) {
            // no max count provided for current level so just fill it with the last one
            limitedUnitList = allMonsters;
          }

          foreach (MapBlock b in level.sections [s].blocks)
          {
            float blockSize = b.baseRect.width * b.groundRect.height;
            // Example: area 40 with spread 10 gives 4+1=5. Multiplier 1.0 and density 0.8 give
            // 4.0, and the cast truncates it to 4.
            int estimatedSpawnCount = Mathf.RoundToInt(blockSize / monsterSpreadCoefficient) + 1;
            estimatedSpawnCount = (int)(estimatedSpawnCount * level.sections[s].mobMultiplier * Game.LevelParameters.mobDensity);
            // Added here and reduced at the end by what was left unplaced, so totalSpawnCount ends
            // as the pool units actually placed.
            totalSpawnCount += estimatedSpawnCount;
            totalSpawnEstimate += estimatedSpawnCount;

            
            // get possible spawn locations
            List<Vector2> possibleSpawnLocations = getRandomValidMobPosition(b.groundRect);
            possibleSpawnLocations.Shuffle();
            
            // Item carriers ignore the estimate; they fill an occupied block's positions until
            // either list runs out.
            while (itemUnitList.Count > 0 && possibleSpawnLocations.Count > 0 && b.template.isOccupied == true)
            { 
              MonsterTemplate template = CreateTemplate(itemUnitList.PopRandom(), possibleSpawnLocations.PopRandom());
              template.sectionId = level.sections[s].id;
              template.startBlock = b;
              level.monsterTemplates.Add(template);
            }

            while (limitedUnitList.Count > 0 && estimatedSpawnCount > 0 && possibleSpawnLocations.Count > 0 && b.template.isOccupied == true)
            {
              MonsterUnit randomUnit = limitedUnitList.PickRandom();
              Vector2 validPos = possibleSpawnLocations.PopRandom();
              MonsterTemplate template = CreateTemplate(randomUnit, validPos);
              template.sectionId = level.sections[s].id;
              template.startBlock = b;
              level.monsterTemplates.Add(template);
              estimatedSpawnCount--;
            }

            // The boss waits for the section's last block.
            if (boss != null && b.Equals(level.sections[s].blocks.Last())) {
              // spawn the boss in the last block
              Vector2 validPos = possibleSpawnLocations.PopRandom();
              MonsterTemplate template = CreateTemplate(boss, validPos);
              template.sectionId = level.sections[s].id;
              template.startBlock = b;
              level.monsterTemplates.Add(template);
              boss = null;
            }

            totalSpawnCount -= estimatedSpawnCount;
          }
        }

        Debug.Log("SPAWNED UNITS: " + totalSpawnCount + " / " + totalSpawnEstimate);
      }

      /// <summary>
      /// Adds 0.5 to centre the position on its cell, with height 0. The unit's inventory and boss
      /// flag move onto this template and are cleared on the unit. Later templates from the same
      /// unit get neither.
      /// </summary>
      MonsterTemplate CreateTemplate(MonsterUnit unit, Vector2 validPos)
      {
          MonsterTemplate template = new MonsterTemplate();
          
          template.prefab = unit.Prefab;
          template.position = new Vector3(validPos.x + 0.5f, 0, validPos.y + 0.5f);

          // give the first monster with an inventory the item of this mob
          if (unit.inventory != null && unit.inventory.HasItems) {
            template.Inventory = unit.inventory;
            unit.inventory = null;
          }
          
          // mark the template as boss if the unit is a boss
          if (unit.isBoss) {
              template.isMiniBoss = true;
              unit.isBoss = false;
          }
          
          return template;
      }
      
      /// <summary>
      /// Scales the rectangle by 4 into doodad-map cells with a one-cell margin and samples every
      /// second cell. A sample is kept when its protection level is at most 1 and all four cells of
      /// its 2x2 group are reachable.
      /// </summary>
      List<Vector2> getRandomValidMobPosition(Rect rect)
      {
          int dirtInCentre = 1;
          DoodadTile[,] doodadMap = DoodadManager.Instance.DoodadMap;
          
          List<Vector2> tempGrid = new List<Vector2>();
          // Rect 2..5 gives x from 7 up to 20.
          int minX = (int)rect.xMin * 4 - 1;
          int minZ = (int)rect.yMin * 4 - 1;
          int maxX = (int)rect.xMax * 4 + 1;
          int maxZ = (int)rect.yMax * 4 + 1;

          for (int x = minX; x < maxX; x += 2)
          {
              for (int z = minZ; z < maxZ; z += 2)
              {
                  if (doodadMap[x, z].ProtectionLevel <= dirtInCentre  && doodadMap[x, z].reachable && doodadMap[x + 1, z].reachable && doodadMap[x + 1, z + 1].reachable && doodadMap[x, z + 1].reachable)
                  {
                      tempGrid.Add(new Vector2(x, z));
                  }
              }
          } 
          
          GeneralHelper.Shuffle(tempGrid);
          GeneralHelper.Shuffle(tempGrid);

          List<Vector2> mobPoints = new List<Vector2>();
          foreach (Vector2 coord in tempGrid)
          {
              // Protected cells, plus about a fifth of the others at random, go to the front.
              // spawnAllMobs takes index 0, so it uses these first.
              if (doodadMap[(int)coord.x, (int)coord.y].ProtectionLevel != 0 || Random.value < 0.2f)
              {
                  mobPoints.Insert(0, doodadMap[(int)coord.x, (int)coord.y].position);
              }
              else
              {
                  mobPoints.Add(doodadMap[(int)coord.x, (int)coord.y].position);
              }
          }

          // Holds the doodads' stored positions, not the grid indices that were sampled.
          return mobPoints;
      }
  }
