/*
 * Extends the base enemy state machine with a greeting state and a summoning state. When a
 * sleeping boss gets within startDistance of the player, the greeting state turns the model toward
 * the player, stops the player walking and plays an intro cutscene; the boss only moves on to idle
 * once that cutscene reports it has finished. In combat, curFightState and curTimer switch the
 * boss between fighting and summoning minions through the MobSpawner. AwakeUnit must call
 * base.AwakeUnit before extendStateMachine, because that method looks up and removes bridges the
 * base class builds.
 */
using UnityEngine;


public class BossSatyrBehaviour : EnemyBehaviour {

	public ParticleEmitter summonFX;

	private enum FightState {
		None,
		Start,
		Fight,
		Summon
	}

	/// <summary>
	/// Stays None until the first attack, so curTimer does not run and no summon can start before
	/// the boss has attacked once.
	/// </summary>
	private FightState curFightState;

	public float startDistance = 16;
	public float fightDuration = 20;
	public float meleeDuration = 10;
	public float summonDuration = 8;

	private MobSpawner mobSpawner;

	private Transform playerTransform;
	private Attackable playerAttackable;


	/// <summary>
	/// These two states are created by field initializers, while the base states are built in
	/// base.AwakeUnit, so both sets exist when extendStateMachine wires them together.
	/// </summary>
	private State hello = new State("Hello");
	private State summon = new State("Summon");

	private bool startSequenceComplete;
	
	private float curTimer;

	
	public override void AwakeUnit ()
	{
		base.AwakeUnit ();

		mobSpawner = GetComponent<MobSpawner>();
		playerTransform = Game.UnitManager.Player.transform;
		playerAttackable = Game.UnitManager.Player.GetComponent<Attackable>();

		extendStateMachine();

		ActivateSummonFX(false);
	}
	
	
	public override void StartUnit ()
	{
		base.StartUnit ();

		// Plain assignment replaces any delegate already stored on the spawner.
		mobSpawner.OnMobSpawned = OnMobSpawnedHandler;

		// PingPong keeps the summoning clip playing back and forth for as long as the summon state
		// lasts, instead of stopping at its last frame.
		monoHolder.animatedObject.GetAni( "summoning" ).wrapMode = WrapMode.PingPong;
	}
	
	public override void UpdateUnit ()
	{
		base.UpdateUnit ();

		if (curFightState != FightState.None) {
			curTimer += Time.deltaTime;				
		}
	}

	
	private void extendStateMachine ()
	{
		summon.OnEnter += enterSummoning;
		summon.OnLeave += leaveSummoning;

		hello.OnEnter += enterHello;

		// remove state bridges, snything goes
		StateBridge remove = stateMachine.FindBridge( sleep, idle );
		// Dropping sleep to idle leaves the greeting as the only way out of sleep apart from
		// death. Dropping idle to sleep and run to sleep keeps the boss awake once it has woken,
		// even if the player leaves detect range.
		stateMachine.RemoveBridge( remove );

		remove = stateMachine.FindBridge( idle, sleep );
		stateMachine.RemoveBridge( remove );

		remove = stateMachine.FindBridge( run, sleep );
		stateMachine.RemoveBridge( remove );


		// Sleep now leads only to hello, and hello leads to idle only after the cutscene has
		// finished.
		StateBridge bridge = new StateBridge( sleep, hello );
		bridge.Conditions += ConditionForHello;

		stateMachine.AddBridge( bridge );


		bridge = new StateBridge( hello, idle );
		bridge.Conditions += ConditionForIdleFromHello;

		stateMachine.AddBridge( bridge );


		// bridges to death
		bridge = new StateBridge( summon, dead );
		bridge.Conditions += ConditionForDeath;
		stateMachine.AddBridge( bridge );

		bridge = new StateBridge( cooldown, dead );
		bridge.Conditions += ConditionForDeath;
		stateMachine.AddBridge( bridge );



		// bridges to summon
		bridge = new StateBridge( cooldown, summon );
		// Cooldown, run and idle all enter summon through ConditionForSummon, so the boss can
		// start summoning from any of its ordinary fighting states.
		bridge.Conditions += ConditionForSummon;
		stateMachine.AddBridge( bridge );

		bridge = new StateBridge( run, summon );
		bridge.Conditions += ConditionForSummon;
		stateMachine.AddBridge( bridge );


		// bridges to idle
		bridge = new StateBridge( summon, idle );
		bridge.Conditions += ConditionForIdleFromSummon;
		stateMachine.AddBridge( bridge );


		// reactivate since we removed some bridges earlier
		bridge = new StateBridge( idle, summon );
		bridge.Conditions += ConditionForSummon;
		stateMachine.AddBridge( bridge );
	}
	
	protected override void onStateChangeHandler (State oldState)
	{
		// The two added states are mapped by hand. Every other state is parsed from its name, as
		// in the base class.
		if (stateMachine.CurrentState == hello) {
			monoHolder.interactiveObject.CurrentAction = ActionState.Sleep;
		}
		else if (stateMachine.CurrentState == summon) {
			// hack, could be anything
			monoHolder.interactiveObject.CurrentAction = ActionState.Idle;
		}
		else {
			monoHolder.interactiveObject.CurrentAction = (ActionState)System.Enum.Parse( typeof(ActionState), stateMachine.CurrentState.Name );
		}
	}

	
	private bool ConditionForIdleFromSummon (StateBridge bridge)
	{
		if (curFightState == FightState.Summon || playerAttackable.IsDead) {
			// enterSummoning resets the timer to 0, so with summonDuration 8 this becomes true
			// about 8 s after summoning began.
			return curTimer > summonDuration;
		}

		return false;
	}



	private bool ConditionForSummon (StateBridge bridge)
	{
		if (!playerAttackable.IsDead) {
			// The timer restarts at the first attack or when a summon ends. With fightDuration 20,
			// a summon follows about 20 s later. No summon starts while the player is dead.
			return curTimer > fightDuration;
		}
		
		return false;
	}



	private bool ConditionForHello (StateBridge bridge)
	{
		return Vector3.Distance( transform.position, playerTransform.position ) < startDistance;
	}

	
	private bool ConditionForIdleFromHello (StateBridge bridge)
	{
		// Only leaveHello sets this flag, when the intro cutscene finishes.
		return startSequenceComplete;
	}


	protected override void enterDeath ()
	{
		base.enterDeath ();

		// Minions are removed as part of the boss's own death.
		killAllMinions();

		ActivateSummonFX(false);
	}
	

	protected override void enterAttack ()
	{
		base.enterAttack ();

		// Only the first attack moves the fight out of None. Later attacks leave the state and the
		// timer as they are.
		if( curFightState == FightState.None ) {
			curFightState = FightState.Fight;
		}
	}


	private void enterSummoning ()
	{
		monoHolder.animatedObject.CrossFade( "summoning", 0.5f );

		curFightState = FightState.Summon;

		curTimer = 0;

		mobSpawner.StartSpawning();


		if (monoHolder.audioHandler != null) {
			monoHolder.audioHandler.Play(SoundType.Spell, true);
		}

		ActivateSummonFX(true);
	}


	
	private void leaveSummoning ()
	{
		// The timer is reset here, so the next summon needs another full fightDuration.
		curFightState = FightState.Fight;

		curTimer = 0;

		mobSpawner.StopSpawning();
		ActivateSummonFX(false);
	}

	

	private void enterHello ()
	{

		monoHolder.modelTransform.LookAt(Game.UnitManager.Player.transform.position);
		Vector3 rot = monoHolder.modelTransform.rotation.eulerAngles;
		// Zeroing pitch and roll after LookAt leaves only a turn around the vertical axis, so the
		// model faces the player without tilting.
		rot.z = rot.x = 0;
		monoHolder.modelTransform.eulerAngles = rot;


		Game.UnitManager.Player.GetComponent<MovingObject>().stopWalking();


		// The handler is subscribed before the cutscene starts so the finish event is caught.
		// leaveHello unsubscribes it, so it runs once.
		Game.GameplayCam.FinishedCutscene += leaveHello;
		Game.GameplayCam.PlayCutscene( GameObject.FindObjectOfType<CutsceneActII_Intro>() );
	}

	
	private void leaveHello ()
	{
		Game.GameplayCam.FinishedCutscene -= leaveHello;

		startSequenceComplete = true;
	}


	private void OnMobSpawnedHandler (GameObject mob)
	{
		Debug.Log( "Mob successfully spawned" );		
	}

	
	private void killAllMinions ()
	{
		foreach (GameObject minion in mobSpawner.SpawnedMobs) {
			// Minions already in the Dead action are skipped. Those with an Attackable are killed
			// instantly. For the others, the loop below changes every SpawnedObjectBehaviour in
			// the scene, not only this minion.
			if (minion.GetComponent<InteractiveObject>().CurrentAction != ActionState.Dead) {
				Attackable attackable = minion.GetComponent<Attackable>();

				if (attackable != null) {
					attackable.killInstantly();
				}
				else {
					// if there is no attackable, it means that the 
					// the spawned mob is not an actual enemy, in
					// which case we need to destroy it (or else
					// it will stay there forever...)
					
					// this is hack to trigger proper 
					// destructions in all areas for: sporespreader...

					SpawnedObjectBehaviour[] sos = FindObjectsOfType<SpawnedObjectBehaviour>();

					foreach (SpawnedObjectBehaviour so in sos) {
						so.maxLifeTime = -1;
					}
				}
			}
		}
	}

	private void ActivateSummonFX(bool val)
	{
		summonFX.emit = val;
	}
}
