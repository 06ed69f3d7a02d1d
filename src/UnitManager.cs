/*
 * Tracks the units of a level and spawns enemies from a list of monster templates as the player
 * comes near. UpdateUnit limits the spawn check to once every half second. Each check spawns
 * unspawned templates within range, destroys distant ordinary ones and writes the result back into
 * the template. Separate lists hold standing units, enemies, attackables and destructables, filled
 * by the Add and Remove calls. The targeting queries filter the attackables list by distance,
 * angle and state. Player and Templates must be set before UpdateUnit runs, because the checks
 * read the cached player transform.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitManager
{
    #region Members

    private Player player;
    private Transform playerTrans;
    private Transform enemyCon;

    /// <summary>
    /// Realtime of the last spawn check; it starts at 0, so the first check runs once more than
    /// half a second has passed since startup.
    /// </summary>
    private float lastUpdate;

    private List<MonsterTemplate> templates = new List<MonsterTemplate>();
    private List<StandingObject> units = new List<StandingObject>();
    /// <summary>
    /// Holds the Enemy of each unit in units that has one, kept in step by AddToUnits and
    /// RemoveFromUnits, so SetDifficulty can reach enemies without scanning every unit.
    /// </summary>
    private List<Enemy> enemies = new List<Enemy>();
    private List<Attackable> attackables = new List<Attackable>();
    private List<Destructable> destructables = new List<Destructable>();
    private List<MonsterTemplate> revivables = new List<MonsterTemplate>();

    /// <summary>
    /// Last boss placed by SpawnFromTemplate; a later boss replaces it.
    /// </summary>
    private Enemy boss;
    private int enemyId = 1;
    /// <summary>
    /// The spawn radius is smaller than the removal radius, so an enemy between 30 and 50 units
    /// away is neither spawned nor removed. This keeps a unit near one edge from being removed and
    /// respawned on every check.
    /// </summary>
    private float minDistanceToSpawnEnemies = 30;
    private float minDistanceToRemoveEnemies = 50;

    #endregion

    #region Public Methods

    public UnitManager()
    { }

    public void UpdateUnit()
    {
        // Runs at most every 0.5 seconds of real time rather than every frame.
        if (lastUpdate + 0.5f < CustomTime.RealtimeSinceStartup)
        {
            proofSpawnEnemies();
            lastUpdate = CustomTime.RealtimeSinceStartup;
        }
    }

    #endregion

    #region Spawn Templates

    /// <summary>
    /// Post-increment: the first read returns 1, the next 2, and so on; every read advances the
    /// counter.
    /// </summary>
    public int GetId { get { return enemyId++; } }

    private void proofSpawnEnemies()
    {
        foreach (MonsterTemplate template in templates)
        {
            if (!template.spawned)
            {
                float dist = (playerTrans.position - template.position).sqrMagnitude;
                // Bosses and mini-bosses spawn regardless of distance. Other enemies spawn when
                // the squared distance is under 30 squared, i.e. 900, which avoids a square root.
                if (dist < minDistanceToSpawnEnemies * minDistanceToSpawnEnemies
                    || template.isMiniBoss
                    || template.prefab.GetComponent<Enemy>().isBoss)
                {
                    SpawnFromTemplate(template);
                }
            }
            else
            {
                // A spawned enemy whose object has been destroyed compares equal to null in Unity,
                // so its template stays spawned and is neither removed nor respawned. Persistent
                // templates, bosses and mini-bosses are never despawned here.
                if (template.spawnedObject != null
                    && template.spawned
                    && !template.persistent
                    && !template.prefab.GetComponent<Enemy>().isBoss
                    && !template.isMiniBoss)
                {
                    float dist = (playerTrans.position - template.spawnedObject.transform.position).sqrMagnitude;
                    // For example, an enemy 51 units away gives 2601 > 2500 and is destroyed; the
                    // template can spawn again once the player is back within 30.
                    if (dist > minDistanceToRemoveEnemies * minDistanceToRemoveEnemies)
                    {
                        RemoveEnemy(template);
                    }
                }
            }
        }
    }

    public T SpawnUnit<T>(GameObject prefab, Vector3 position) where T : MonoBehaviour
    {
        // Every unit gets a 45 degree yaw and is parented under the "Enemies" object. If the
        // prefab lacks a T, the object is still created and null is returned.
        GameObject gObject = (GameObject)GameObject.Instantiate(prefab,
            position, Quaternion.Euler(0, 45, 0));
        gObject.transform.parent = EnemyLayer;

        return gObject.GetComponent<T>();
    }

    public Enemy SpawnEnemy(GameObject prefab, Vector3 position)
    {
        Enemy config = SpawnUnit<Enemy>(prefab, position);

        // Bosses and mini-bosses keep their prefab stats; only ordinary enemies are scaled to the
        // current difficulty.
        if (config != null)
            if (!config.isBoss && !config.IsMiniBoss)
                config.SetDifficultyScale(Game.Difficulty);

        return config;
    }

    private void SpawnFromTemplate(MonsterTemplate template)
    {
        Enemy config = SpawnEnemy(template.prefab, template.position);
        if (config == null)
            return;

        // A mini-boss template outside a boss level is promoted to boss and given a
        // MiniBossConfig, added with defaults when missing, then initialised. In every other case
        // a MiniBossConfig carried by the prefab is stripped.
        if (template.isMiniBoss && !Game.IsBossLevel)
        {
            config.isBoss = true;
            if (config.gameObject.GetComponent<MiniBossConfig>() == null)
            {
                Debug.LogWarning("Boss " + config.gameObject.name + " has no MiniBossConfig applied! - adding default.");
                config.gameObject.AddComponent<MiniBossConfig>();
            }
            config.gameObject.GetComponent<MiniBossConfig>().Init();
        }
        else if (config.gameObject.GetComponent<MiniBossConfig>() != null)
        {
            // DestroyImmediate removes the component now, so later GetComponent calls in this
            // frame no longer find it.
            GameObject.DestroyImmediate(config.gameObject.GetComponent<MiniBossConfig>());
        }

        if (config.isBoss)
        {
            // Bosses, including promoted mini-bosses, are moved to the scene's BossMarker and
            // recorded as the current boss.
            GameObject marker = GameObject.Find("BossMarker");
            if (marker != null)
            {
                Transform bossMarker = marker.transform;

                config.transform.position = bossMarker.position;
            }
            else
            {
                Debug.LogWarning("Cant find BossMarker for " + config.name);
            }

            this.boss = config;
        }

        if (!config.isBoss)
        {
            // Only the x scale is written, so a mirrored template flips the model horizontally;
            // any other x scale on the model is replaced by exactly 1 or -1.
            Vector3 scale = config.Components.interactiveObject.Model.localScale;
            scale.x = template.mirrored ? -1 : 1;
            config.Components.interactiveObject.Model.localScale = scale;
        }

        config.SectionId = template.sectionId;
        // A map block already set on the spawned object wins over the template's start block.
        if (config.Components.movingObject.MapBlock == null)
            config.Components.movingObject.MapBlock = template.startBlock;

        if (template.Inventory != null)
        {
            config.Components.interactiveObject.AddInventory(template.Inventory);
            // Reset dynamic inventory, so it wont carry up
            template.Inventory = null;
        }

        // proofSpawnEnemies and RemoveEnemy read these fields to decide on removal and respawn.
        template.spawned = true;
        template.spawnedObject = config.gameObject;
        template.spawnedEnemy = config;
    }

    public void RemoveEnemy(MonsterTemplate template)
    {
        // Unity's Destroy takes effect at the end of the frame, but the template is reset at once,
        // so a later check may spawn it again when the player returns.
        GameObject.Destroy(template.spawnedObject);

        template.spawned = false;
        template.spawnedObject = null;
        template.spawnedEnemy = null;
    }

    /// <summary>
    /// Drops the first template whose live object is monster and returns it, or returns null when
    /// none match. A removed template is no longer respawned or counted by GetEnemyCount or
    /// EnemyStartCount. Returning inside the loop keeps RemoveAt from shifting entries under the
    /// index.
    /// </summary>
    public MonsterTemplate removeFromSpawningObjects(GameObject monster)
    {
        for (int i = 0; i < templates.Count; i++)
        {
            MonsterTemplate template = templates[i];
            if (template.spawned && template.spawnedObject == monster)
            {
                templates.RemoveAt(i);
                return template;
            }
        }
        return null;
    }
    #endregion

    #region Standing Units List

    /// <summary>
    /// List.Add keeps duplicates and Remove drops only the first match, so each unit has to be
    /// added once to stay balanced.
    /// </summary>
    public void AddToUnits(StandingObject unit)
    {
        units.Add(unit);
        if (unit.Enemy != null)
            enemies.Add(unit.Enemy);
    }

    public void RemoveFromUnits(StandingObject unit)
    {
        units.Remove(unit);
        if (unit.Enemy != null)
            enemies.Remove(unit.Enemy);
    }

    /// <summary>
    /// Asks the grid manager to mark the tiles of every standing unit as blocked.
    /// </summary>
    public void BlockAllUnitPositions()
    {
		foreach (StandingObject obj in units)
		{
            Game.GridManager.BlockEachTile(obj);
		}
	}

    #endregion

    #region Attackable List

    public void addToAttackables(Attackable obj)
    {
        attackables.Add(obj);
    }

    public void removeFromAttackables(Attackable obj)
    {
        attackables.Remove(obj);
    }

    #endregion

    #region Destructables

    public List<Attackable> Attackables
    {
        get { return attackables; }
    }

    public List<Destructable> Destructables
    {
        get { return destructables; }
    }

    public void AddToDestructables(Destructable destructable)
    {
        destructables.Add(destructable);
    }

    public void RemoveFromDestructables(Destructable destructable)
    {
        destructables.Remove(destructable);
    }

    #endregion

    #region Targeting

    /// <summary>
    /// Null entries, including destroyed objects, are skipped. Followers aiming at the same
    /// GameObject as clearTarget lose their target and stop moving.
    /// </summary>
    public void clearAttackableFromAutoFollow(Attackable clearTarget)
    {
        foreach (Attackable obj in attackables)
        {
            if (obj != null)
            {
                FollowBehaviour follower = obj.GetComponent<FollowBehaviour>();
                if (follower != null && follower.Target != null
                        && follower.Target.gameObject == clearTarget.gameObject)
                {
                    follower.Target = null;
                    follower.stopAllMovement();
                }
            }
        }
    }

    /// <summary>
    /// Keeps every attackable other than origin that is not dead, has health and lies within range.
    /// Range is measured from origin to the target's collider edge via GetDistance. Each attackable
    /// needs an InteractiveObject, because its action state is read without a null check.
    /// </summary>
    public List<Attackable> getAllAttackablesInArea(GameObject origin, float range)
    {
        List<Attackable> attackableInRange = new List<Attackable>();
        for (int i = 0; i < attackables.Count; i++)
        {
            ActionState action = attackables[i].GetComponent<InteractiveObject>().CurrentAction;
            if (attackables[i].gameObject != origin && action != ActionState.Dead
                    && GetDistance(origin, attackables[i].gameObject) <= range && attackables[i].HasHealth)
            {
                attackableInRange.Add(attackables[i]);
            }
        }
        return attackableInRange;
    }

    /// <summary>
    /// Applies the same filter measured from center instead of origin, without the HasHealth test;
    /// origin is only excluded from the result.
    /// </summary>
    public List<Attackable> getAllAttackablesInArea(GameObject origin, float range, Vector3 center)
    {
        List<Attackable> attackableInRange = new List<Attackable>();
        for (int i = 0; i < attackables.Count; i++)
        {
            ActionState action = attackables[i].GetComponent<InteractiveObject>().CurrentAction;
            if (attackables[i].gameObject != origin && action != ActionState.Dead
                    && GetDistance(center, attackables[i].gameObject) <= range)
            {
                attackableInRange.Add(attackables[i]);
            }
        }
        return attackableInRange;
    }

    /// <summary>
    /// Runs the origin-based search and keeps only results that carry an Enemy.
    /// </summary>
    public List<Enemy> getAllEnemiesInArea(GameObject origin, float range)
    {
        List<Attackable> attackableList = getAllAttackablesInArea(origin, range);
        List<Enemy> enemyList = new List<Enemy>();

        foreach (Attackable attackable in attackableList)
        {
            Enemy enemy = attackable.GetComponent<Enemy>();
            if (enemy != null)
            {
                enemyList.Add(enemy);
            }
        }
        return enemyList;
    }

    public Attackable getNearestAttackableInArea(GameObject origin, float range)
    {
        List<Attackable> attackableInRange = getAllAttackablesInArea(origin, range);
        return GetNearestAttackable(origin, attackableInRange);
    }

    /// <summary>
    /// Picks the target whose bearing is closest to originRot, not the nearest one.
    /// </summary>
    public Attackable GetAttackableInDirection(GameObject origin, float originRot, float maxRange)
    {
        List<Attackable> attackableInRange = getAllAttackablesInArea(origin, maxRange);
        return GetClosestAttackableToDirection(attackableInRange, origin, originRot);
    }

    /// <summary>
    /// Narrows the candidates to a cone of rangeInDegrees centred on originRot before choosing by
    /// bearing.
    /// </summary>
    public Attackable GetAttackableInDirectionSection(GameObject origin, float originRot, float maxRange, float rangeInDegrees)
    {
        List<Attackable> attackableInRange = getAllAttackablesInArea(origin, maxRange);
        attackableInRange = FilterToSection(attackableInRange, origin, originRot, rangeInDegrees);
        return GetClosestAttackableToDirection(attackableInRange, origin, originRot);
    }

    public Attackable getNearestAttackableInSectionOfCircle(GameObject origin, float originRot, float rangeInDegrees, float maxRange)
    {
        List<Attackable> attackableInRange = getAllAttackablesInArea(origin, maxRange);
        List<Attackable> attackableInSection = FilterToSection(attackableInRange, origin, originRot, rangeInDegrees);
        return GetNearestAttackable(origin, attackableInSection);
    }

    /// <summary>
    /// Unlike FilterToSection, rangeInDegrees is compared whole here, so 30 admits targets up to 30
    /// degrees on either side. Distance uses world positions while the bearing uses local x and z,
    /// and both tests are strict.
    /// </summary>
    public bool IsInRangeAndDirection(GameObject origin, GameObject toProof, float originRot, float maxRange, float rangeInDegrees)
    {
        float distance = Vector3.Distance(origin.transform.position, toProof.transform.position);
        Vector2 targetPos = new Vector2(toProof.transform.localPosition.x, toProof.transform.localPosition.z);
        Vector2 originPos = new Vector2(origin.transform.localPosition.x, origin.transform.localPosition.z);
        Vector2 dir = (targetPos - originPos).normalized;
        // The bearing is in degrees clockwise from +z, matching a Y rotation. A target straight
        // along +z gives atan2(-1, 0) = -90, plus 90 = 0; one along +x gives 0 + 90 = 90.
        float direction = Mathf.Atan2(-dir.y, dir.x) * 180 / Mathf.PI + 90;
        float dirDif = Mathf.Abs(Mathf.DeltaAngle(originRot, direction));
        if (distance < maxRange && dirDif < rangeInDegrees)
        {
            return true;
        }
        return false;
    }
    #endregion

    #region GetAll

    /// <summary>
    /// Measures plain centre distance with no collider offset, and skips units that are dead or
    /// lack an InteractiveObject.
    /// </summary>
    public List<StandingObject> getAllUnitsInArea(GameObject origin, float range)
    {
        List<StandingObject> unitsInRange = new List<StandingObject>();
        for (int i = 0; i < units.Count; i++)
        {
            InteractiveObject interactiveObj = units[i].GetComponent<InteractiveObject>();
            if (interactiveObj && interactiveObj.CurrentAction != ActionState.Dead)
            {
                float distance = Vector3.Distance(origin.transform.position, units[i].transform.position);
                if (distance <= range)
                {
                    unitsInRange.Add(units[i]);
                }
            }
        }
        return unitsInRange;
    }

    #endregion

    #region Count

    /// <summary>
    /// Counts live attackables that carry an Enemy, plus templates that have not spawned yet.
    /// </summary>
    public int GetEnemyCount()
    {
        if (attackables == null)
            return 0;

        int count = 0;
        for (int i = 0; i < attackables.Count; i++)
        {
            if (attackables[i].GetComponent<Enemy>() != null)
                count++;
        }
        for (int i = 0; i < templates.Count; i++)
        {
            if (!templates[i].spawned)
                count++;
        }
        return count;
    }
    #endregion

    #region Difficulty

    public void SetDifficulty(float difficultyScale)
    {
        // Applies to every registered enemy, bosses included, unlike SpawnEnemy, which skips them.
        for (int i = 0; i < enemies.Count; i++)
        {
            enemies[i].SetDifficultyScale(difficultyScale);
        }
    }

    #endregion

    #region Helper Methods

    /// <summary>
    /// Subtracts the radius of a CharacterController or CapsuleCollider on target, so range is
    /// measured to its edge: centres 5 apart with radius 0.5 give 4.5. Other colliders get no
    /// offset, and the result can drop below zero when origin lies inside the radius.
    /// </summary>
    private float GetDistance(GameObject origin, GameObject target)
    {
        float offset = 0;

        if (target.GetComponent<Collider>() is CharacterController)
            offset = ((CharacterController)target.GetComponent<Collider>()).radius;

        if (target.GetComponent<Collider>() is CapsuleCollider)
            offset = ((CapsuleCollider)target.GetComponent<Collider>()).radius;

        float distance = Vector3.Distance(origin.transform.position, target.transform.position) - offset;

        return distance;
    }

    /// <summary>
    /// Same radius offset as the overload above, measured from a fixed point.
    /// </summary>
    private float GetDistance(Vector3 center, GameObject target)
    {
        float offset = 0;

        if (target.GetComponent<Collider>() is CharacterController)
            offset = ((CharacterController)target.GetComponent<Collider>()).radius;

        if (target.GetComponent<Collider>() is CapsuleCollider)
            offset = ((CapsuleCollider)target.GetComponent<Collider>()).radius;

        float distance = Vector3.Distance(center, target.transform.position) - offset;

        return distance;
    }

    /// <summary>
    /// Keeps attackables whose bearing from origin, in the same clockwise-from-+z degrees, lies
    /// within half of rangeInDegrees of originRot; a 90 degree cone admits up to 45 degrees on each
    /// side.
    /// </summary>
    private List<Attackable> FilterToSection(List<Attackable> toProof, GameObject origin, float originRot, float rangeInDegrees)
    {
        List<Attackable> section = new List<Attackable>();
        for (int i = 0; i < toProof.Count; i++)
        {
            Vector2 targetPos = new Vector2(toProof[i].transform.position.x, toProof[i].transform.position.z);
            Vector2 originPos = new Vector2(origin.transform.position.x, origin.transform.position.z);
            Vector2 dir = (targetPos - originPos).normalized;
            float direction = Mathf.Atan2(-dir.y, dir.x) * 180 / Mathf.PI + 90;
            float dirDif = Mathf.Abs(Mathf.DeltaAngle(originRot, direction));
            if (dirDif < (rangeInDegrees / 2))
            {
                section.Add(toProof[i]);
            }
        }
        return section;
    }

    /// <summary>
    /// A candidate replaces the current pick if it is closer, and a normal one also replaces a
    /// low-priority pick at any distance. With a low-priority target at 2 listed before a normal
    /// one at 6, the normal one wins; in the reverse order the low-priority one wins. An empty list
    /// yields null.
    /// </summary>
    private Attackable GetNearestAttackable(GameObject origin, List<Attackable> toProof)
    {
        Attackable attackable = null;
        float smallest = float.PositiveInfinity;
        for (int i = 0; i < toProof.Count; i++)
        {
            float distance = GetDistance(origin, toProof[i].gameObject);
            if (distance < smallest || attackable == null || (attackable.lowPriority && !toProof[i].lowPriority))
            {
                smallest = distance;
                attackable = toProof[i];
            }
        }
        return attackable;
    }

    /// <summary>
    /// Uses the same replacement rule as GetNearestAttackable, with the absolute angle difference
    /// in place of distance.
    /// </summary>
    private Attackable GetClosestAttackableToDirection(List<Attackable> toProof, GameObject origin, float originRot)
    {
        Attackable attackable = null;
        float smallest = float.PositiveInfinity;
        for (int i = 0; i < toProof.Count; i++)
        {
            float direction = GeneralHelper.GetYRotationFromPosToPos(origin.transform.position, toProof[i].transform.position);
            float dirDif = Mathf.Abs(Mathf.DeltaAngle(originRot, direction));
            if (dirDif < smallest || attackable == null || (attackable.lowPriority && !toProof[i].lowPriority))
            {
                smallest = dirDif;
                attackable = toProof[i];
            }
        }
        return attackable;
    }

    /// <summary>
    /// Returns 1 when a is nearer the player, so List.Sort with this comparer puts the farthest
    /// templates first.
    /// </summary>
    private int SortToDistance(MonsterTemplate a, MonsterTemplate b)
    {
        if (Vector3.Distance(a.position, playerTrans.position) <
            Vector3.Distance(b.position, playerTrans.position))
            return 1;

        return -1;
    }

    /// <summary>
    /// Setting replaces the whole list; spawn state lives on each template.
    /// </summary>
    public List<MonsterTemplate> Templates
    {
        set { templates = value; }
        get { return templates; }
    }

    public List<MonsterTemplate> Revivables
    {
        get { return revivables; }
    }

    /// <summary>
    /// The spawn checks read the transform cached here; setting null throws.
    /// </summary>
    public Player Player
    {
        set
        {
            player = value;
            playerTrans = player.transform;
        }

        get { return player; }
    }

    public Enemy Boss
    {
        get { return boss; }
    }

    /// <summary>
    /// Looks up the scene object named "Enemies" on first use and caches it; this throws if no such
    /// object exists.
    /// </summary>
    public Transform EnemyLayer
    {
        get
        {
            if (enemyCon == null)
            {
                enemyCon = GameObject.Find("Enemies").transform;
            }
            return enemyCon;
        }
    }

    /// <summary>
    /// Counts the templates still in the list, which shrinks as removeFromSpawningObjects takes
    /// entries out.
    /// </summary>
    public int EnemyStartCount
    {
        get { return templates.Count; }
    }
    #endregion
}
