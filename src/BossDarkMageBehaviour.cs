/*
 * Runs a boss that wakes when the player comes near, waits for an intro cutscene to finish, and
 * then picks attacks from an idle state until the current phase's summoned claws are gone and it
 * kneels, open to hits. BuildMageStateMachine sets up every transition. EnterIdle picks nextAction
 * on each visit to idle, and the ConditionFor* bridge tests compare against it, so only the
 * matching attack bridge can fire. A hit while kneeling either starts the next SpawnPhase from the
 * list given to BeginWithSpawnPhases or, when none remain, marks the mage dead. The summon, nova
 * and delayed-shield coroutines share one runner, and entering or leaving the vulnerable state
 * cancels all of them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BossDarkMageBehaviour : EnemyBehaviour {

	public float startDistance = 16f;
	public float fightDuration = 20f;
	public float meleeDuration = 10f;
	public float summonDuration = 8f;
	public float waitDuration = 4f;
    public Camera cutSceneCam;
    public ParticleSystem shieldFX;
    public BuffableObject shieldBuff;
    public GameObject droppingObject;
    Transform playerTransform;
    bool startSequenceComplete = false;

    State helloState = new State("Hello");
    State laserState = new State("Laser");
    State summonState = new State("Summon");
    State novaState = new State("Nova");
    State vulnerableState = new State("Vulnerable");
	State inActiveState = new State ("Inactive");
	State waitState = new State ("Wait");

	public event Action helloFinished;
	public event Action gotHit;
	public event Action died;
	public event Action beginsSpawnPhase;
	public event Action notifyInvulnerable;
	public event Action notifyNova;
	public event Action notifyVulnerable;

	/// <summary>
	/// True only while a phase is active and its AllDead reports true. Until BeginWithSpawnPhases
	/// runs, currentPhase is null, so the mage is never vulnerable and hits only raise
	/// notifyInvulnerable.
	/// </summary>
	public bool isVulnerable { 
		get { 
			return currentPhase != null && currentPhase.AllDead == true;
		}
	}

	[HideInInspector]
	public Laser laser;
	public GameObject clawPrefab;
	
	private List<SpawnPhase> spawnPhases;
	private SpawnPhase currentPhase;
	private bool isDead = false;
	/// <summary>
	/// Lets notifyInvulnerable fire on the first shielded hit only; nothing here resets it.
	/// </summary>
	private bool wasOnceHitWhenNotVulnerable = false;
	/// <summary>
	/// Set by OnDarkMageWasHit and cleared by MageEnterHit when the hit state is entered, so the
	/// vulnerable-to-hit bridge fires once per landed hit.
	/// </summary>
	private bool wasJustHit = false;

	private enum ActionType {
		None,
		SummonHands,
		Laser,
		Nova,
		Wait
	}
	/// <summary>
	/// Attack order for the current phase. BuildActionList refills it when it runs empty and also
	/// when a new phase begins.
	/// </summary>
	private Queue<ActionType> actionList = new Queue<ActionType>();
	/// <summary>
	/// Attack chosen for the current idle visit, with None meaning not chosen yet. EnterIdle fills
	/// it, ExitIdle clears it, and the attack bridges read it.
	/// </summary>
	private ActionType nextAction = ActionType.None;
	
	//-----
	public override void AwakeUnit () {
		base.AwakeUnit();
		// Rotation stays blocked, facing back, until CutSceneFinished releases it.
		monoHolder.movingObject.BlockRotation = true;
		monoHolder.movingObject.LookDirection = Vector3.back;

		laser = GetComponent<Laser>();

		// If DarkMageQuest in the scene then connect me
		DarkMageQuest darkMageQuest = FindObjectOfType<DarkMageQuest>();
		if(darkMageQuest != null) {
			darkMageQuest.SetDarkMage(this);
		}

		// Every hit is routed here whatever the state; OnDarkMageWasHit decides between phase
		// progress and the invulnerable notice.
		monoHolder.attackable.OnHit += OnDarkMageWasHit;

		BuildMageStateMachine ();

		// The shield starts fully off with no delay: emission is stopped and the buff object is
		// disabled at once. CutSceneFinished turns both on.
		ActivateShield(false, 0f);
	}
	
	public override void StartUnit () {

		// Looping wrap modes keep these poses cycling for as long as their states last.
		monoHolder.animatedObject.GetAni ("stand").wrapMode = WrapMode.Loop;
		monoHolder.animatedObject.GetAni ("laserloop").wrapMode = WrapMode.Loop;
		monoHolder.animatedObject.GetAni ("onknees").wrapMode = WrapMode.Loop;
		monoHolder.animatedObject.Play ("stand");

		// ConditionForHello reads this cached transform to measure the player's distance.
		playerTransform = Game.UnitManager.Player.transform;

		LookAtPlayer();
	}

	void BuildMageStateMachine()
	{
		// Clears the inherited bridges so only the transitions below exist. The base states sleep,
		// idle and hit are reused alongside this class's own states.
		stateMachine.RemoveAllBridges ();

		// Time to be in attack before changing to the other (laser / summon / nova) (Random would make actually no sense, because phases could be done in a loop)
		const float TIME_WAIT___BEFORE_NEW_ATTACK = 0.4f;

		// START ( => Hello )
		helloState.OnEnter += EnterHello;

		StateBridge newBridge = new StateBridge (sleep, helloState); // player sits there
		newBridge.Conditions += ConditionForHello;

		stateMachine.AddBridge(newBridge);

		// Going from Hello to idle after hello animation
		newBridge = new StateBridge (helloState, idle);
		newBridge.Conditions += ConditionForIdleFromHello;
		stateMachine.AddBridge (newBridge);

		// IDLE
		idle.OnEnter += EnterIdle;
		idle.OnLeave += ExitIdle;

		// IDLE => VULNERABLE
		newBridge = new StateBridge (idle, vulnerableState);
		newBridge.Conditions += ConditionForVulnerable;
		stateMachine.AddBridge (newBridge);

		// IDLE => LASER
		laserState.OnEnter += OnEnterLaser;
		laserState.OnLeave += OnExitLaser;

		// Each attack bridge out of idle waits TIME_WAIT___BEFORE_NEW_ATTACK and checks
		// nextAction, so only the bridge for the chosen action can be taken.
		newBridge = new StateBridge(idle, laserState, true, TIME_WAIT___BEFORE_NEW_ATTACK);
		newBridge.Conditions += ConditionForLaser;
		stateMachine.AddBridge(newBridge);

		// LASER => VULNERABLE
		newBridge = new StateBridge (laserState, vulnerableState);
		newBridge.Conditions += ConditionForVulnerable;
		stateMachine.AddBridge (newBridge);

		// LASER => IDLE
		newBridge = new StateBridge (laserState, idle);
		newBridge.Conditions += ConditionLaserEnded;
		stateMachine.AddBridge (newBridge);


		// IDLE => SUMMON
		summonState.OnEnter += enterSummoning;
		summonState.OnLeave += leaveSummoning;

		// SUMMON => VULNERABLE
		newBridge = new StateBridge (summonState, vulnerableState);
		newBridge.Conditions += ConditionForVulnerable;
		stateMachine.AddBridge (newBridge);
		
		// SUMMON => IDLE (after summoning is finished)
		newBridge = new StateBridge (summonState, idle, false, summonDuration); // at the moment: no reaction in idle
		newBridge.Conditions += AlwaysTrue; // just after duration
		stateMachine.AddBridge (newBridge);

		newBridge = new StateBridge (idle, summonState, false, TIME_WAIT___BEFORE_NEW_ATTACK);
		newBridge.Conditions += ConditionForSummon;
		stateMachine.AddBridge (newBridge);


		// IDLE => NOVA
		novaState.OnEnter += TriggerNova;
		
		// NOVA => VULNERABLE
		newBridge = new StateBridge (novaState, vulnerableState);
		newBridge.Conditions += ConditionForVulnerable;
		stateMachine.AddBridge (newBridge);
		
		// NOVA => IDLE (after nova is finished)
		newBridge = new StateBridge (novaState, idle, false, 2f); // at the moment: no reaction in idle
		newBridge.Conditions += AlwaysTrue; // just after duration
		stateMachine.AddBridge (newBridge);
		
		newBridge = new StateBridge (idle, novaState, false, TIME_WAIT___BEFORE_NEW_ATTACK);
		newBridge.Conditions += ConditionForNova;
		stateMachine.AddBridge (newBridge);

		// WaitState => VULNERABLE
		newBridge = new StateBridge (waitState, vulnerableState);
		newBridge.Conditions += ConditionForVulnerable;
		stateMachine.AddBridge (newBridge);

		// IDLE => WAIT
		newBridge = new StateBridge (idle, waitState, false, TIME_WAIT___BEFORE_NEW_ATTACK);
		newBridge.Conditions += ConditionForWait;
		stateMachine.AddBridge (newBridge);

		// WaitState => IDLE
		newBridge = new StateBridge (waitState, idle, false, waitDuration); // at the moment: no reaction in idle
		newBridge.Conditions += AlwaysTrue; // just after duration
		stateMachine.AddBridge (newBridge);


		// VULNERABLE
		vulnerableState.OnEnter += EnterVulnerable;
		vulnerableState.OnLeave += LeaveVulnerable;

		// VULNERABLE => HIT
		newBridge = new StateBridge (vulnerableState, hit);
		newBridge.Conditions += MageWasHit;
		stateMachine.AddBridge (newBridge);

		// VULNERABLE => IDLE
		newBridge = new StateBridge (vulnerableState, idle);
		// Taken if isVulnerable turns false while kneeling without a hit being registered.
		newBridge.Conditions += ConditionNotMoreVulnerable;
		stateMachine.AddBridge (newBridge);


		// HIT
		hit.OnEnter += MageEnterHit;

		// HIT => INACTIVE
		newBridge = new StateBridge (hit, inActiveState);
		// After a hit, a mage with no phases left (isDead) goes inactive. Otherwise the
		// hit-to-idle bridge returns it to idle, where the fresh phase makes CalculateNextAction
		// pick summoning first.
		newBridge.Conditions += ConditionForInActive;
		stateMachine.AddBridge (newBridge);

		// HIT => IDLE
		newBridge = new StateBridge (hit, idle, false);
		newBridge.Conditions += ConditionForIdleFromHit;
		stateMachine.AddBridge (newBridge);


		stateMachine.SetStartState(sleep);
	}

	void EnterIdle()
	{
		//start action cycle
		if (nextAction == ActionType.None) 
		{
			nextAction = CalculateNextAction();
		}
	}

	void ExitIdle()
	{
		//reset action
		nextAction = ActionType.None;
	}

	void EnterVulnerable()
	{
		// Cancels any pending Spawn, CastNova or ActivateShieldBuff coroutine, so a nova or a
		// delayed shield cannot land while the mage kneels.
		StopAllCoroutines();
		if (monoHolder.audioHandler != null)
			monoHolder.audioHandler.Stop ();
		monoHolder.animatedObject.CrossFade ("onknees", 0.5f);
		ActivateShield (false);
		if(notifyVulnerable != null) {
			notifyVulnerable ();
		}
	}

	void LeaveVulnerable()
	{
		// Shield emission returns at once, but the buff object comes back only after 1 second. The
		// StopAllCoroutines before it cancels any older delayed toggle that could otherwise
		// overwrite this one.
		StopAllCoroutines();
		ActivateShield (true, 1f);
	}

	/// <summary>
	/// Without spawn phases the mage only uses the laser. If the current phase has not spawned its
	/// claws yet, it summons first, and after that it takes actions from the queue. Example for a
	/// fresh phase: SummonHands, then Nova, Wait, Laser, Wait, Laser, Wait, after which the list is
	/// rebuilt and the cycle repeats.
	/// </summary>
	ActionType CalculateNextAction()
	{
		if(spawnPhases == null) {
			return ActionType.Laser;
		}
		else if(CanSpawn) {
			return ActionType.SummonHands;
		}
		else {
			if(actionList.Count == 0) {
				BuildActionList();
			}

			return actionList.Dequeue();
		}
	}

	void BuildActionList()
	{
		// Clearing matters when a new phase calls this, so the cycle restarts at Nova instead of
		// resuming mid-list.
		actionList.Clear();

		actionList.Enqueue(ActionType.Nova);
		actionList.Enqueue(ActionType.Wait);
		actionList.Enqueue(ActionType.Laser);
		actionList.Enqueue(ActionType.Wait);
		actionList.Enqueue(ActionType.Laser);
		actionList.Enqueue(ActionType.Wait);
	}

	ActionType GetRandomAction(params ActionType [] types)
	{
		// Null or empty input gives None. The int overload of Random.Range excludes its maximum,
		// so the index stays between 0 and Length - 1.
		if(types==null || types.Length==0) {
			return ActionType.None;
		}

		return types[UnityEngine.Random.Range(0, types.Length)];
	}

	
	// STATE BRIDGES -----

	bool ConditionForVulnerable(StateBridge bridge)
	{
		return isVulnerable;
	}

	bool ConditionNotMoreVulnerable(StateBridge bridge)
	{
		return !isVulnerable;
	}

	bool ConditionLaserEnded(StateBridge bridge)
	{
		// The laser state ends only once the Laser component reports itself inactive.
		return ! laser.IsActive;
	}

	bool ConditionForSummon(StateBridge bridge)
	{
		// While the player is dead, no attack bridge can fire, so the mage stays in idle.
		if(!Game.PlayerIsAlive) {
			return false;	// no death state
		}

		if(nextAction==ActionType.SummonHands) {
			return true;
		}

		return false;
	}

	bool ConditionForNova(StateBridge bridge)
	{
		if(!Game.PlayerIsAlive) {
			return false;	// no death state
		}
		
		if(nextAction==ActionType.Nova) {
			return true;
		}
		
		return false;
	}

	bool ConditionForLaser(StateBridge bridge)
	{
		if(!Game.PlayerIsAlive) {
			return false;	// no death state
		}
		
		if(nextAction==ActionType.Laser) {
			return true;
		}
		
		return false;
	}

	bool ConditionForWait(StateBridge bridge)
	{
		if(!Game.PlayerIsAlive) {
			return false;	// no death state
		}
		
		if(nextAction==ActionType.Wait) {
			return true;
		}
		
		return false;
	}

	bool ConditionForHello(StateBridge bridge)
	{
		bool playerIsNearby	= Vector3.Distance(transform.position, playerTransform.position) < startDistance;
		return playerIsNearby;
	}

	bool ConditionForIdleFromHello(StateBridge bridge)
	{
		bool enabled = true;
		// Needs both the finished cutscene and an enabled component. The local named enabled is
		// just true, compared against this.enabled.
		return (startSequenceComplete && this.enabled == enabled);
	}
		
	bool MageWasHit(StateBridge bridge)
	{
		return wasJustHit;
	}

	void MageEnterHit()
	{
		wasJustHit = false;
	}

	bool ConditionForInActive(StateBridge bridge)
	{
		return isDead;
	}
		
	/// <summary>
	/// A hit while vulnerable plays the hit animation, raises gotHit and flags the hit for the
	/// state machine. It then either starts the next phase or, with none left, sets isDead and
	/// raises died.
	/// </summary>
	void OnDarkMageWasHit()
	{
		if(isVulnerable) {
			monoHolder.animatedObject.Play("hit");

			if(gotHit != null) {
				gotHit();
			}

			wasJustHit = true;
			// This check comes first because BeginNextSpawnPhase reads index 0, which throws on an
			// empty list.
			if(spawnPhases.Count > 0) {
				BeginNextSpawnPhase();
			}
			else {
				isDead = true;
				if(died != null) {
					died();
				}
			}
		}
		else if(! wasOnceHitWhenNotVulnerable) {
			if(notifyInvulnerable != null) {
				notifyInvulnerable();
			}
			wasOnceHitWhenNotVulnerable = true;
		}
	}

	/// <summary>
	/// Maps the current state to an interaction action. Hello shows as Sleep and this class's own
	/// states as Idle. Any other state maps by its Name, which must match an ActionState member or
	/// Enum.Parse throws ArgumentException.
	/// </summary>
	protected override void onStateChangeHandler (State oldState)
	{
		if(stateMachine.CurrentState == helloState) {
			monoHolder.interactiveObject.CurrentAction = ActionState.Sleep;
		}
		else if(stateMachine.CurrentState == summonState || stateMachine.CurrentState == laserState || stateMachine.CurrentState == vulnerableState || stateMachine.CurrentState == novaState || stateMachine.CurrentState == inActiveState || stateMachine.CurrentState == waitState) {
			monoHolder.interactiveObject.CurrentAction = ActionState.Idle;
		}
		else {
			monoHolder.interactiveObject.CurrentAction = (ActionState) Enum.Parse (typeof(ActionState), stateMachine.CurrentState.Name);
		}
	}

	protected override void enterDeath ()
	{
		base.enterDeath ();

		ActivateShield (false);
	}

	void LookAtPlayer()
	{
		monoHolder.modelTransform.LookAt(Game.UnitManager.Player.transform.position);
		Vector3 targetRotation = monoHolder.modelTransform.rotation.eulerAngles;
		// Keeps only the yaw from LookAt, so the model turns toward the player without tilting
		// when their heights differ.
		monoHolder.modelTransform.eulerAngles = new Vector3(0f, targetRotation.y);
	}

	void EnterHello()
	{
		// Halts the player for the intro. This method does not start the cutscene; it only waits
		// for the camera's finish event.
		Game.UnitManager.Player.GetComponent<MovingObject>().stopWalking();

		Game.GameplayCam.FinishedCutscene += CutSceneFinished;
	}

	void CutSceneFinished()
	{
		monoHolder.movingObject.BlockRotation = false;
		// Unsubscribes right away so that a later cutscene on the same camera does not run this
		// again.
		Game.GameplayCam.FinishedCutscene -= CutSceneFinished;
		startSequenceComplete = true;
		if(helloFinished != null) {
			helloFinished();
		}

		ActivateShield (true);
	}
	
	void OnEnterLaser()
	{
		// laser is null if no Laser component sits on this object, because GetComponent returns
		// null in that case.
		if (laser != null) 			
			laser.ActivateLaser();
	}
	
	void OnExitLaser()
	{
		if (laser != null) 	
			laser.DeactiveLaser(); 
	}
		


#region HANDLE SPAWNPHASES
// ---- HANDLE SPAWNPHASES
	
	public void BeginWithSpawnPhases(List<SpawnPhase> phases)
	{
		// The list is consumed in place: each phase start removes element 0.
		spawnPhases = phases;
		BeginNextSpawnPhase();
	}

	public void BeginNextSpawnPhase()
	{
		// Phases are taken in list order, and the list must not be empty at this point.
		currentPhase = spawnPhases[0];
		spawnPhases.RemoveAt(0);

		if(beginsSpawnPhase != null) {
			beginsSpawnPhase();
		}

		// build new list of attacks
		BuildActionList();
	}

	public bool CanSpawn
	{
		get {
			// True from the start of a phase until its Spawn coroutine has placed the claws.
			return currentPhase!=null && ! currentPhase.hasSpawned;
		}	
	}

	void enterSummoning()
	{
		if (monoHolder.audioHandler != null) 
			monoHolder.audioHandler.Play(SoundType.Spell, true);

		monoHolder.animatedObject.CrossFade ("summoning", 0.5f);

		// Claws appear 0.4 seconds after the summoning crossfade starts.
		StartCoroutine(Spawn(0.4f));
	}

	IEnumerator Spawn(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);

		// Spawns one claw per spawn point, using that point's position and rotation, and tracks
		// each claw in minions and through OnDeath. hasSpawned is set only after the loop, so a
		// coroutine stopped during the wait leaves CanSpawn true.
		List<Transform> positions = currentPhase.spawnPoints;
		for(int i=0; i<positions.Count; i++) {
			Vector3 pos = positions[i].position;
			Attackable clawAttackable = Game.UnitManager.SpawnUnit<Attackable>(clawPrefab, pos);
			clawAttackable.transform.rotation = positions[i].rotation;

			clawAttackable.OnDeath += HandleClawDeath;
			currentPhase.minions.Add(clawAttackable.gameObject);
		}

		currentPhase.hasSpawned = true;
	}

	void leaveSummoning()
	{
	}

	/// <summary>
	/// Each dead claw drops a health globe with an offset of 2 and leaves currentPhase.minions. If
	/// its action is not already Dead, it is finished with die(true). Unsubscribing first keeps a
	/// second OnDeath from the same claw from reaching this handler.
	/// </summary>
	void HandleClawDeath(Attackable clawAttackable)
	{
		if(clawAttackable == null) {
			return;
		}

		clawAttackable.OnDeath -= HandleClawDeath;

		Game.DropManager.DropOjectAtWithOffset(Game.AssetLibrary.Get("Gameitems/HealthItems/HealthGlobe", "Models/"), clawAttackable.gameObject, 2f); 


		if(currentPhase != null) {
			currentPhase.minions.Remove(clawAttackable.gameObject);
		}

		if(clawAttackable.GetComponent<InteractiveObject>().CurrentAction != ActionState.Dead) {
			clawAttackable.die(true);
		}

	}

	void TriggerNova()
	{
		StartCoroutine(CastNova());
	}
	
	/// <summary>
	/// Timeline after entering the nova state: notifyNova fires at once, the slam animation starts
	/// at 2 s, the cast sound plays at 2.3 s and the projectile appears at 3.3 s. Leaving novaState
	/// does not stop this coroutine; only the StopAllCoroutines calls in the vulnerable state do.
	/// </summary>
	IEnumerator CastNova()
	{
		if(notifyNova != null) {
			notifyNova();
		}

		yield return new WaitForSeconds(2f);

		monoHolder.animatedObject.Play("circleslam");
		
		yield return new WaitForSeconds(0.3f);
		if (monoHolder.audioHandler != null) 
			monoHolder.audioHandler.Play(SoundType.AttackRange, true);
		
		yield return new WaitForSeconds(1f);
		
		Vector3 dir = monoHolder.movingObject.LookDirection;
		// With a unit direction d, the target lies 10 units along d and the spawn point 0.5 units
		// along d from the mage.
		Vector3 targetPos = monoHolder.transform.position + dir * 10f;
		Vector3 spawnPos = monoHolder.trans.position + (dir / 2f);

		Projectile novaEffect = Game.AssetLibrary.GetPrefabFromPool("Models/Units/Enemys/BossDarkMage/DarkMage_Circle_Projectile", spawnPos) as Projectile;
		DamageEntity damage = new DamageEntity(0f, 0f, 0f, 0f);
		novaEffect.hitOnlyPlayer = true;
		(novaEffect as CircleSpawnProjectile).setupObjects(BuffType.CurHealth, 100, -1f);
		novaEffect.initTarget(monoHolder.attackingObject, Game.UnitManager.Player.Attackable, targetPos, damage, 0.0f, 12f);
	}

	/// <summary>
	/// Emission switches immediately. A positive delay defers only the buff object, through a
	/// coroutine that StopAllCoroutines can cancel.
	/// </summary>
	void ActivateShield(bool val, float shieldBuffDelay = 0)
	{
		shieldFX.enableEmission = val;

		if (shieldBuffDelay > 0f) {
			StartCoroutine(ActivateShieldBuff(val, shieldBuffDelay));
		} else
			shieldBuff.gameObject.SetActive(val);
	}

	IEnumerator ActivateShieldBuff(bool val, float delay)
	{
		yield return new WaitForSeconds(delay);
		shieldBuff.gameObject.SetActive(val);

	}


	/// <summary>
	/// Removes the mage from the unit manager's follow, attackable and unit lists and destroys its
	/// collider, enemy component and laser, but leaves the GameObject itself in place.
	/// </summary>
	public void DisableAllActions()
	{		
		Game.UnitManager.clearAttackableFromAutoFollow (monoHolder.attackable);
		Game.UnitManager.removeFromAttackables (monoHolder.attackable);
		Game.UnitManager.RemoveFromUnits (monoHolder.standingObject);
		Destroy (GetComponent<Collider> ());
		Destroy (monoHolder.enemy);
		laser.DeactiveLaser();
		Destroy (laser.laserTransform.gameObject);
		Destroy (laser);
		ActivateShield (false);
	}

	public void DropRuneFragment()
	{
		GameObject go = Instantiate(droppingObject, transform.position, Quaternion.identity) as GameObject;
		ThrowTowardsPlayer thrower = go.AddComponent<ThrowTowardsPlayer>();
		DroppingObject dropAnimation = go.GetComponentInChildren<DroppingObject>();
		
		thrower.minDist = 4;
		// The chained assignment gives the thrower and the drop animation the same 0.4 s duration.
		thrower.throwTime = dropAnimation.throwDuration = 0.4f;
	}

	public override string ToString ()
	{
		return name + " " + stateMachine.CurrentState.ToString();
	}
	
	bool AlwaysTrue(StateBridge bridged)
	{
		return true;
	}

	/// <summary>
	/// GUI.Label works only during an OnGUI call. The label is 400 wide, centred horizontally at y
	/// 130, and shows the name plus the current state.
	/// </summary>
	public void DrawState()
	{
		float windowWidth = 400;
		GUIStyle textStyle = new GUIStyle();
		textStyle.fontSize = 32;
		textStyle.normal.textColor = Color.white;
		textStyle.alignment = TextAnchor.MiddleCenter;
		
		GUI.Label (new Rect(Screen.width * 0.5f - windowWidth * 0.5f, 130f, windowWidth, 50), this.ToString(), textStyle);
	}
#endregion
}
