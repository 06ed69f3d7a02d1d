/*
 * Base for units that occupy a footprint of grid tiles. AwakeUnit caches the transform and
 * MonoHolder. StartUnit relies on that cached transform; it assigns an ID, registers with the unit
 * manager, records the grid cell, optionally snaps to terrain height and resolves the map block.
 * UpdateGridPos moves the blocked footprint when the cell changes, and die releases the footprint
 * and unregisters the unit.
 */
using UnityEngine;


public class StandingObject : MonoBehaviour {
    public float gridRadius = 0.5f;
    public Vector2 gridRect = Vector2.zero;
    public bool actHeight = true;
    private Vector2 gridPos;
    private bool isDead;
    public static int idCounter = 0;

    private int id;
    private GridManager gridManager;
    private Grid grid;
    protected MonoHolder monoHolder;
    protected Transform trans;
    private MapBlock currentMapBlock;
    private MapBlock lastKnownMapBlock;

    public MapBlock MapBlock {
        get {
            return lastKnownMapBlock;
        }
        set {
            lastKnownMapBlock = value;
        }
    }

    public virtual void AwakeUnit() {
        trans = transform;
        monoHolder = GetComponent<MonoHolder>();
    }

    public virtual void StartUnit () {
		// The static counter is shared by every StandingObject, so IDs follow start order.
		id = idCounter++;
		Game.UnitManager.AddToUnits(this);
		gridManager = Game.GridManager;
		grid = gridManager.Grid;
		gridPos = gridManager.WorldToGridInt(transform.position);

	    if (actHeight)
	    {
	        float height = TerrainManager.Instance.HeightAt(transform.position);
	        transform.position = new Vector3(transform.position.x, height, transform.position.z); 
	    }
		// The map block is resolved only after the final position, including terrain height, is
		// set.
		OnTileChangedHandler();
	}

	public virtual void DestroyUnit() {
		die();
	}
	
	public virtual void UpdateUnit () {
	}

	protected void UpdateGridPos() {
		var newPos = gridManager.WorldToGridInt(transform.position);
		// The old footprint is unblocked before the new one is blocked, so tiles that lie in both
		// stay blocked.
		if (gridPos != newPos) {
			gridManager.ForEachTileInRadius(gridPos, gridRadius, gridRect, grid.UnblockTile, this);
			gridManager.ForEachTileInRadius(newPos, gridRadius, gridRect, grid.BlockTile, this);
			gridPos = newPos;

			OnTileChangedHandler();
		}
	}

	protected virtual void OnTileChangedHandler() {
		currentMapBlock = Game.SectionManager.FindMapBlockByPosition(trans.position);

		// A position outside every map block keeps the previous value, so MapBlock reports the
		// last block the unit was in.
		if (currentMapBlock != null) {
			lastKnownMapBlock = currentMapBlock;
		}
	}

	public void FreePosition() {
		gridManager.ForEachTileInRadius(gridPos, gridRadius, gridRect, grid.UnblockTile, this);
	}
	
    public void die()
    {
        // The flag makes die idempotent: DestroyUnit after an earlier die frees tiles and
        // unregisters only once.
        if (!isDead)
        {
            isDead = true;
            FreePosition();
            if (Game.Instance != null)
            {
                Game.UnitManager.RemoveFromUnits(this);
            }
        }
    }

    public virtual bool tileIsFreeCondition(Tile tile) {
		return true;
	}

	public Vector2 GridPos {
		get { return gridPos; }
		set { gridPos = value; }
	}

    public virtual ActionState GetCurAction()
    {
        return ActionState.Idle;
    }

    public int ID {
		get { return id; }
	}

    public Enemy Enemy
    {
        get {
            if (monoHolder == null) {
                return null;
            }
            return monoHolder.enemy; 
        }
    }
}
