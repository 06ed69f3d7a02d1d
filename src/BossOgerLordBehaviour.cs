/*
 * Runs an ogre boss on top of the EnemyBehaviour state machine. It wakes when the player comes
 * within startDistance, plays an intro cutscene, and then fights while switching its attack range
 * and cooldown between melee and ranged values on a timer. AwakeUnit saves the ranged values and
 * starts in melee, and UpdateUnit alternates the two sets once the first attack has begun. When
 * the death animation completes, a key carrying the quest's cage key is thrown toward the player.
 */
using UnityEngine;

public class BossOgerLordBehaviour : EnemyBehaviour {
	
	public float startDistance = 16f;
	public Camera cutSceneCam;
	public GameObject cutsceneLight;
	public GameObject keyPrefab;
	public float fightDuration = 20f;
	public float meleeDuration = 10f;
	public float summonDuration = 8f;
	public bool attackWithRange;
	/// <summary>
	/// Ranged settings as configured on attackingObject, saved before AwakeUnit overwrites them
	/// with melee values.
	/// </summary>
	private float minRange, maxRange, cooldownRange;
	bool deathSequenceComplete;
	
	State hello = new State("Hello");
	State summon = new State("Summon");
	FightState curFightState = FightState.None;
	
	Transform playerTransform;
	bool startSequenceComplete = false;
	/// <summary>
	/// Seconds into the current fight cycle. It runs once curFightState leaves None and wraps after
	/// fightDuration.
	/// </summary>
	float curTimer = 0;
	
	enum FightState {
		None,
		Start,
		Fight,
		Summon
	}
	
	private OgerLordQuest ogerLordQuest;
	//-----
	public override void AwakeUnit ()
	{
		base.AwakeUnit();
		
		ogerLordQuest = FindObjectOfType<OgerLordQuest>();
		playerTransform = Game.UnitManager.Player.transform;

		minRange = monoHolder.attackingObject.minRange;
		maxRange = monoHolder.attackingObject.maxRange;
		cooldownRange = monoHolder.attackingObject.attackCooldown;
		
		// These casts require attackingObject to be an AttackingObjectMeleeRange; otherwise they
		// throw InvalidCastException. A melee cooldown of zero falls back to the ranged cooldown.
		if(((AttackingObjectMeleeRange)monoHolder.attackingObject).cooldownMelee == 0)
		{
			Debug.Log("No cooldownMelee defined for: " + name + " using Range cooldown.");
			((AttackingObjectMeleeRange)monoHolder.attackingObject).cooldownMelee = cooldownRange;
		}
		
		monoHolder.attackingObject.minRange = ((AttackingObjectMeleeRange)monoHolder.attackingObject).minRangeMelee;
		monoHolder.attackingObject.maxRange = ((AttackingObjectMeleeRange)monoHolder.attackingObject).maxRangeMelee;
		monoHolder.attackingObject.attackCooldown = ((AttackingObjectMeleeRange)monoHolder.attackingObject).cooldownMelee;
		
		extendStateMachine ();
	}
	
	public override void StartUnit ()
	{
		base.StartUnit();
		monoHolder.modelTransform.LookAt(Game.UnitManager.Player.transform.position);
		Vector3 targetRotation = monoHolder.modelTransform.rotation.eulerAngles;
		monoHolder.modelTransform.eulerAngles = new Vector3(0f, targetRotation.y);
		
		cutsceneLight.SetActive(false);
	}
	
	public override void UpdateUnit ()
	{
		base.UpdateUnit();
		checkDeathSequenceComplete();
		
		// The timer starts only after enterAttack first sets Fight; until then it stays at 0.
		if(curFightState != FightState.None)
			curTimer += Time.deltaTime;
		
		if (curFightState == FightState.Fight) 
		{
			// Example with meleeDuration 10 and fightDuration 20: seconds 0 to 10 use melee
			// settings and 10 to 20 use ranged ones. Once past 20 the timer resets and melee
			// resumes. The settings are written again on every frame in Fight.
			if (curTimer <= meleeDuration) 
			{
				attackWithRange = false;
				
				monoHolder.attackingObject.minRange = ((AttackingObjectMeleeRange)monoHolder.attackingObject).minRangeMelee;
				monoHolder.attackingObject.maxRange = ((AttackingObjectMeleeRange)monoHolder.attackingObject).maxRangeMelee;
				monoHolder.attackingObject.attackCooldown = ((AttackingObjectMeleeRange)monoHolder.attackingObject).cooldownMelee;				
			} 
			else
			{
				attackWithRange = true;
				
				monoHolder.attackingObject.minRange = minRange;
				monoHolder.attackingObject.maxRange = maxRange;
				monoHolder.attackingObject.attackCooldown = cooldownRange;
			}
		}
		
		if (curTimer > fightDuration) {
			curTimer = 0;
		}
	}
	
	void extendStateMachine()
	{
		hello.OnEnter += enterHello;
		
		// With these inherited bridges removed, sleep no longer leads straight to idle, and idle
		// and run no longer lead back to sleep.
		StateBridge bridge = stateMachine.FindBridge (sleep, idle);
		stateMachine.RemoveBridge (bridge);
		bridge = stateMachine.FindBridge (idle, sleep);
		stateMachine.RemoveBridge (bridge);
		bridge = stateMachine.FindBridge (run, sleep);
		stateMachine.RemoveBridge (bridge);
		
		bridge = new StateBridge (sleep, hello, false);
		bridge.Conditions += ConditionForHello;
		stateMachine.AddBridge(bridge);
		
		bridge = new StateBridge (hello, idle, false);
		bridge.Conditions += ConditionForIdleFromHello;
		stateMachine.AddBridge(bridge);
		
		// Adds a direct path from cooldown to dead whenever ConditionForDeath holds.
		bridge = new StateBridge (cooldown, dead, false);
		bridge.Conditions += ConditionForDeath;
		stateMachine.AddBridge (bridge);
	}
	
	protected override void onStateChangeHandler(State oldState)
	{
		if (stateMachine.CurrentState == hello) {
			monoHolder.interactiveObject.CurrentAction = ActionState.Sleep;
		} else if (stateMachine.CurrentState == summon) {
			monoHolder.interactiveObject.CurrentAction = ActionState.Idle;
		} else {
			// Any other state maps by its Name; a name that is not an ActionState member makes
			// Enum.Parse throw.
			monoHolder.interactiveObject.CurrentAction = (ActionState)System.Enum.Parse (typeof(ActionState), stateMachine.CurrentState.Name);
		}
	}
	
	bool ConditionForHello(StateBridge bridge)
	{
		bool playerIsNearby	= Vector3.Distance(transform.position, playerTransform.position) < startDistance;
		
		return playerIsNearby;
	}
	
	bool ConditionForIdleFromHello(StateBridge bridge)
	{
		return startSequenceComplete;
	}
	
	protected override void enterDeath ()
	{
		base.enterDeath ();
		
	}
	
	protected override void enterAttack ()
	{
		base.enterAttack ();
		
		
		// Only the first attack starts the fight cycle; later attacks leave the state and timer
		// unchanged.
		if(curFightState == FightState.None) {
			curFightState = FightState.Fight;
		}
	}
	
	void enterHello()
	{
		monoHolder.modelTransform.LookAt(Game.UnitManager.Player.transform.position);
		Vector3 targetRotation = monoHolder.modelTransform.rotation.eulerAngles;
		monoHolder.modelTransform.eulerAngles = new Vector3(0f, targetRotation.y);
		
		Game.UnitManager.Player.GetComponent<MovingObject>().stopWalking();
		
		if(ogerLordQuest != null) {
			ogerLordQuest.CloseFirstGate();
		}
		
		// The handler is subscribed before PlayCutscene, so it is already registered whenever the
		// cutscene finishes.
		Game.GameplayCam.FinishedCutscene += leaveHello;
		Game.GameplayCam.PlayCutscene(FindObjectOfType<CutsceneActIII_Intro>());
		
		// SWITCH TO BOSS MUSIC
		if (monoHolder.audioHandler != null)
			monoHolder.audioHandler.Play(SoundType.Hello, true);
	}
	
	void leaveHello()
	{
		Game.GameplayCam.FinishedCutscene -= leaveHello;
		startSequenceComplete = true;
		
		// STOP SCREAM
		if (monoHolder.audioHandler != null)
			monoHolder.audioHandler.Stop();
	}
	
	void checkDeathSequenceComplete()
	{
		// deathSequenceComplete makes the key drop only once, when IsAnimationComplete first
		// reports the death animation finished.
		if(!deathSequenceComplete && monoHolder.animatedObject.IsAnimationComplete("death", 0.15f)) {
			deathSequenceComplete = true;
			GameObject key = Instantiate(keyPrefab, transform.position, Quaternion.identity) as GameObject;
			
			ThrowTowardsPlayer throwPlayer = key.AddComponent<ThrowTowardsPlayer>();
			DroppingObject dropAnimation = key.GetComponentInChildren<DroppingObject>();
			// The chained assignment gives the thrower and the drop animation the same 0.4 s
			// duration.
			throwPlayer.throwTime = dropAnimation.throwDuration = 0.4f;
			
			// The key's Collectable holds the quest's cageKey in its inventory.
			key.GetComponentInChildren<Collectable>().Inventory.Add(ogerLordQuest.cageKey);
		}
	}
}
