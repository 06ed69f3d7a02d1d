/*
 * Breakable prop with three child visuals for its intact, breaking and broken states. It registers
 * with the unit manager and forwards its lifecycle to the StandingObject in its MonoHolder. Only
 * while the player is within 15 units does it advance a one-way state machine. When its attackable
 * runs out of health, it switches to the breaking visual, plays its animation, kills its units,
 * drops its items and reports an achievement. When the animation stops, it shows the broken
 * visual. Its inventory comes from an item container, which is created on demand.
 */
using UnityEngine;

public class Destructable : MonoBehaviour, IInventoryOwner {
	const float distanceToPlayerForWakeUp = 15.0f;

	enum DestructedState {normal, destroy, destructed}
	public GameObject normal;
	public GameObject destroy;
	public GameObject destructed;
	
	DestructedState state;
	Transform playerTransform;
	Rigidbody myRigid;
	MonoHolder monoHolder;
	
	void Awake() {
		monoHolder = GetComponent<MonoHolder> ();
		myRigid = GetComponent<Rigidbody> ();
		state = DestructedState.normal;
		// Registration happens only if the unit manager exists at Awake.
		if (Game.UnitManager != null) {
			Game.UnitManager.AddToDestructables (this);
		}
		monoHolder.standingObject.AwakeUnit ();
	}
	
	void Start() {
		destroy.gameObject.SetActive(false);
		destructed.gameObject.SetActive(false);
		monoHolder.standingObject.StartUnit ();
		playerTransform = Game.UnitManager.Player.transform;
	}

	void OnDestroy() {
		if (Game.Instance != null) {// On Quitting game the whole gameInstance was deleted, so every object get a OnDestroy
			Game.UnitManager.RemoveFromDestructables(this);
		}
		monoHolder.standingObject.DestroyUnit ();
		monoHolder.attackable.DestroyUnit ();
	}

	void Update () {
		float distanceToPlayer = Vector3.Distance( playerTransform.position, monoHolder.trans.position );
		// Out of range nothing is checked, so a prop with no health stays intact until the player
		// comes close.
		if ( distanceToPlayer < distanceToPlayerForWakeUp) {
			switch( state ) {
			case DestructedState.normal:
				// While intact and in range, the rigidbody is woken every frame.
				myRigid.WakeUp();
				if ( !monoHolder.attackable.HasHealth ) {
					normal.SetActive(false);
					destroy.SetActive(true);
					state = DestructedState.destroy;
					GetComponent<Animation>().Play();
					monoHolder.attackable.die(true);
					monoHolder.standingObject.die();
					Drop();

					Main.AchievementManager.Destroyed_Destructable( gameObject.name );
				}
				break;
			case DestructedState.destroy:
				// This state waits for the break animation to finish, and destructed has no case,
				// so it is final.
				if ( !GetComponent<Animation>().isPlaying) {
					destroy.SetActive(false);
					destructed.SetActive(true);
					state = DestructedState.destructed;
				}
				break;
			}
		}
	}

	private void Drop() {
		Game.DropManager.DropAt( monoHolder.itemContainer );
	}
	
	public Vector3 WorldPosition { get{return transform.position;} }
	public Inventory Inventory {
		get {
			// The container is added lazily so there is always an inventory to return, and Drop
			// uses the same container.
			if (monoHolder.itemContainer == null) {
				monoHolder.itemContainer = gameObject.AddComponent<ItemContainer>();
			}
			return monoHolder.itemContainer.Inventory;
		}
	}
}
