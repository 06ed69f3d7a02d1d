/*
 * Drives a boss enemy by adding a greeting cutscene and a timed fight and summon cycle to the
 * inherited enemy state machine. The boss leaves sleep only when the player comes within
 * startDistance. It then plays an intro cutscene and goes idle once that cutscene has finished.
 * Its first attack starts curTimer. Melee settings apply for meleeDuration seconds and ranged ones
 * after that. Once fightDuration passes, a bridge moves it into summoning, where the mob spawner
 * runs until summonDuration passes. On death it kills its minions and deactivates boss
 * projectiles, and when the death animation completes it throws a drop toward the player.
 */
using UnityEngine;

public class BossBehaviour : EnemyBehaviour
{
	private enum FightState
	{
		None,
		Start,
		Fight,
		Summon
	}

	/// <summary>
	/// Distance to the player below which the sleep-to-hello bridge fires; the comparison is
	/// strict, so exactly 16 units does not trigger it.
	/// </summary>
	public float startDistance = 16f;

	public Camera cutSceneCam;

	/// <summary>
	/// Seconds of Fight phase, counted from the first attack or from the end of a summon, after
	/// which run or cooldown may bridge into summon.
	/// </summary>
	public float fightDuration = 20f;

	/// <summary>
	/// For this many seconds at the start of each Fight phase, UpdateUnit applies the melee
	/// settings; after that it applies the stored ranged values.
	/// </summary>
	public float meleeDuration = 10f;

	/// <summary>
	/// Seconds the summon state must last before it may bridge back to idle.
	/// </summary>
	public float summonDuration = 8f;

	public GameObject droppingObject;

	public GameObject summonFXContainer;

	/// <summary>
	/// Ranged attack settings, read from the attacking object in AwakeUnit before they are
	/// overwritten with melee values, so that UpdateUnit can restore them.
	/// </summary>
	private float minRange;

	private float maxRange;

	private float cooldownRange;

	/// <summary>
	/// Guards the drop so that checkDeathSequenceComplete spawns it only once.
	/// </summary>
	private bool deathSequenceComplete;

	/// <summary>
	/// None until enterAttack sets Fight; enterSummoning and leaveSummoning then switch it between
	/// Summon and Fight.
	/// </summary>
	private FightState curFightState;

	private MobSpawner mobSpawner;

	private Transform playerTransform;

	private Attackable playerAttackable;

	private bool startSequenceComplete;

	/// <summary>
	/// Seconds spent in the current phase; set to zero when summoning begins and again when it
	/// ends.
	/// </summary>
	private float curTimer;

	private SoundFader summoningSound;

	/// <summary>
	/// Extra states that extendStateMachine wires into the inherited machine.
	/// </summary>
	private State hello = new State("Hello");

	private State summon = new State("Summon");

	public override void AwakeUnit()
	{
		base.AwakeUnit();
        Debug.Log("Condition for Hello in Boss is disabled!!");
		mobSpawner = GetComponent<MobSpawner>();
		playerTransform = Game.UnitManager.Player.transform;
		playerAttackable = Game.UnitManager.Player.GetComponent<Attackable>();
		// The ranged values must be captured before the following statements replace them with
		// melee values; the casts assume attackingObject is an AttackingObjectMeleeRange and throw
		// InvalidCastException otherwise.
		minRange = monoHolder.attackingObject.minRange;
		maxRange = monoHolder.attackingObject.maxRange;
		cooldownRange = monoHolder.attackingObject.attackCooldown;
		// A melee cooldown of zero falls back to the ranged cooldown, e.g. ranged 1.5 and melee 0
		// gives 1.5 for both.
		if (((AttackingObjectMeleeRange)monoHolder.attackingObject).cooldownMelee == 0f)
		{
            Debug.Log("No cooldownMelee defined for: " + base.name + " using Range cooldown.");
			((AttackingObjectMeleeRange)monoHolder.attackingObject).cooldownMelee = cooldownRange;
		}
		// The boss starts on melee settings, matching the first meleeDuration seconds of the
		// fight.
		monoHolder.attackingObject.minRange = ((AttackingObjectMeleeRange)monoHolder.attackingObject).minRangeMelee;
		monoHolder.attackingObject.maxRange = ((AttackingObjectMeleeRange)monoHolder.attackingObject).maxRangeMelee;
		monoHolder.attackingObject.attackCooldown = ((AttackingObjectMeleeRange)monoHolder.attackingObject).cooldownMelee;
        extendStateMachine();
        // Summon particles start switched off and are switched on only while summoning.
        ActivateSummonFx(false);
        
	}

	public override void StartUnit()
	{
		base.StartUnit();
		// Plain assignment replaces any earlier spawn callback, so spawned mobs go only to
		// MobSpawnedHandler.
		mobSpawner.OnMobSpawned = MobSpawnedHandler;
        // Looping keeps the summoning animation playing for the whole summon phase after a single
        // CrossFade.
        monoHolder.animatedObject.GetAni("summoning").wrapMode = WrapMode.Loop;
	}

	public override void UpdateUnit()
	{
		base.UpdateUnit();
        // Checked every frame regardless of state, so the drop appears as soon as the death
        // animation ends.
        this.checkDeathSequenceComplete();
		if (curFightState != FightState.None)
		{
			curTimer += Time.deltaTime;
		}
		// Only the Fight phase switches attack settings; during Summon the timer keeps counting
		// but the ranges are left as they are.
		if (curFightState != FightState.Fight)
		{
			return;
		}
		// With the defaults, a curTimer of 0 to 10 uses melee settings, above 10 uses ranged ones,
		// and past 20 ConditionForSummon can fire.
		if (curTimer <= meleeDuration)
		{
			monoHolder.attackingObject.minRange = ((AttackingObjectMeleeRange)monoHolder.attackingObject).minRangeMelee;
			monoHolder.attackingObject.maxRange = ((AttackingObjectMeleeRange)monoHolder.attackingObject).maxRangeMelee;
			monoHolder.attackingObject.attackCooldown = ((AttackingObjectMeleeRange)monoHolder.attackingObject).cooldownMelee;
		}
		else
		{
			monoHolder.attackingObject.minRange = minRange;
			monoHolder.attackingObject.maxRange = maxRange;
			monoHolder.attackingObject.attackCooldown = cooldownRange;
		}
	}

	private void extendStateMachine()
	{
        summon.OnEnter += enterSummoning;
		summon.OnLeave += leaveSummoning;
        hello.OnEnter += enterHello;
		// Removing these bridges stops the boss from waking straight to idle or falling back to
		// sleep, so it can leave sleep only through hello.
		StateBridge bridge = stateMachine.FindBridge(sleep, idle);
		stateMachine.RemoveBridge(bridge);
		bridge = stateMachine.FindBridge(idle, sleep);
		stateMachine.RemoveBridge(bridge);
		bridge = stateMachine.FindBridge(run, sleep);
		stateMachine.RemoveBridge(bridge);
		// Hello is entered by proximity and left once leaveHello has set startSequenceComplete.
		bridge = new StateBridge(sleep, hello);
		bridge.Conditions += ConditionForHello;
		stateMachine.AddBridge(bridge);
		bridge = new StateBridge(hello, idle);
		bridge.Conditions += ConditionForIdleFromHello;
		stateMachine.AddBridge(bridge);
		// Summon is entered from run or cooldown and left for idle or dead; cooldown also gains
		// its own bridge to dead.
		bridge = new StateBridge(summon, dead);
		bridge.Conditions += ConditionForDeath;
		stateMachine.AddBridge(bridge);
		bridge = new StateBridge(cooldown, dead);
		bridge.Conditions += ConditionForDeath;
		stateMachine.AddBridge(bridge);
		bridge = new StateBridge(cooldown, summon);
		bridge.Conditions += ConditionForSummon;
		stateMachine.AddBridge(bridge);
		bridge = new StateBridge(run, summon);
		bridge.Conditions += ConditionForSummon;
		stateMachine.AddBridge(bridge);
		bridge = new StateBridge(summon, idle);
		bridge.Conditions += ConditionForIdleFromSummon;
		stateMachine.AddBridge(bridge);
	}

	protected override void onStateChangeHandler(State oldState)
	{
		// Hello and summon have no ActionState of their own, so they map to Sleep and Idle. Every
		// other state name must match an ActionState member exactly, or Enum.Parse throws
		// ArgumentException.
		if (stateMachine.CurrentState == hello)
		{
			monoHolder.interactiveObject.CurrentAction = ActionState.Sleep;
		}
		else if (stateMachine.CurrentState == summon)
		{
			monoHolder.interactiveObject.CurrentAction = ActionState.Idle;
		}
		else
		{
			monoHolder.interactiveObject.CurrentAction = (ActionState)System.Enum.Parse(typeof(ActionState), stateMachine.CurrentState.Name);
		}
	}

	private bool ConditionForIdleFromSummon(StateBridge bridge)
	{
		// A dead player also lets summoning end, but still only after summonDuration, e.g. at 8.1
		// seconds into summon with the default 8.
		if (curFightState == FightState.Summon || playerAttackable.IsDead)
		{
			return curTimer > summonDuration;
		}
		return false;
	}

	private bool ConditionForSummon(StateBridge bridge)
	{
		// No new summon starts while the player is dead.
		if (curFightState == FightState.Fight && !playerAttackable.IsDead)
		{
			return curTimer > fightDuration;
		}
		return false;
	}

	private bool ConditionForHello(StateBridge bridge)
	{
		return Vector3.Distance(base.transform.position, playerTransform.position) < startDistance;
	}

	private bool ConditionForIdleFromHello(StateBridge bridge)
	{
		return startSequenceComplete;
	}

	protected override void enterDeath()
	{
		base.enterDeath();
		// Minions from this boss's spawner and every ShamanBossProjectile in the scene are cleared
		// when it dies.
		killAllMinions();
		foreach (ShamanBossProjectile shamanBossProjectile in FindObjectsOfType<ShamanBossProjectile>())
		{
			shamanBossProjectile.Deactivate();
		}
	}

	protected override void enterAttack()
	{
		base.enterAttack();
		// Only the first attack starts the cycle; later attacks leave the phase and the timer
		// unchanged.
		if (curFightState == FightState.None)
		{
			curFightState = FightState.Fight;
		}
	}

	private void enterSummoning()
    {
		if (monoHolder.audioHandler != null)
		{
			monoHolder.audioHandler.Play(SoundType.Spell, true);
		}

		monoHolder.animatedObject.CrossFade("summoning", 0.5f);

		curFightState = FightState.Summon;
		// Resetting the timer makes summonDuration count from entry into summon.
		curTimer = 0f;
		mobSpawner.StartSpawning();
        ActivateSummonFx(true);
	}

	private void leaveSummoning()
	{
		// Returning to Fight with a zeroed timer restarts the melee window and the fightDuration
		// count.
		curFightState = FightState.Fight;
		curTimer = 0f;
		mobSpawner.StopSpawning();
        ActivateSummonFx(false);
	}

	private void enterHello()
	{
		monoHolder.modelTransform.LookAt(Game.UnitManager.Player.transform.position);
		// Keeping only the yaw turns the model toward the player without tilting it when their
		// heights differ.
		Vector3 eulerAngles = monoHolder.modelTransform.rotation.eulerAngles;
		monoHolder.modelTransform.eulerAngles = new Vector3(0f, eulerAngles.y, 0f);
		Game.UnitManager.Player.GetComponent<MovingObject>().stopWalking();
		// When the cutscene finishes, leaveHello sets the flag that the hello-to-idle bridge waits
		// for.
		Game.GameplayCam.FinishedCutscene += leaveHello;
		Game.GameplayCam.PlayCutscene(FindObjectOfType<CutsceneActI_Intro>());
		if (monoHolder.audioHandler != null)
		{
			monoHolder.audioHandler.Play(SoundType.Hello);
		}
	}

	private void leaveHello()
	{
		// Unsubscribing keeps later cutscenes from calling back into this boss.
		Game.GameplayCam.FinishedCutscene -= leaveHello;
		startSequenceComplete = true;
	}

	private void checkDeathSequenceComplete()
	{
		if (!deathSequenceComplete && monoHolder.animatedObject.IsAnimationComplete("death"))
		{
			deathSequenceComplete = true;
			// The drop spawns at the boss and is thrown at the player. The chained assignment
			// gives both throwTime and the child DroppingObject's throwDuration 0.4 seconds, so
			// the prefab must contain a DroppingObject.
			GameObject drop = (GameObject)Instantiate(droppingObject, base.transform.position, Quaternion.identity);
			ThrowTowardsPlayer throwTowardsPlayer = drop.AddComponent<ThrowTowardsPlayer>();
			DroppingObject componentInChildren = drop.GetComponentInChildren<DroppingObject>();
			throwTowardsPlayer.minDist = 3f;
			throwTowardsPlayer.throwTime = (componentInChildren.throwDuration = 0.4f);
		}
	}

	private void MobSpawnedHandler(GameObject mob)
	{
		MovingObject component = mob.GetComponent<MovingObject>();
		if (component != null)
		{
			// Each new mob starts running straight toward where the player stands at spawn time.
			component.setRunningDirection((Game.UnitManager.Player.transform.position - mob.transform.position).normalized);
		}
        // Random.value lies in [0,1], so roughly 60% of spawned enemies flagged isDroppingObjects
        // get a health globe; those mobs must also carry an ItemContainer.
        if(mob.GetComponent<Enemy>() != null && mob.GetComponent<Enemy>().isDroppingObjects && Random.value <= 0.6f)
        {
            InventoryItem item = new InventoryItem("Gameitems/HealthItems/HealthGlobe");
            mob.GetComponent<ItemContainer>().Inventory.Add(item);
        }  
	}

	private void killAllMinions()
	{
		foreach (GameObject spawnedMob in mobSpawner.SpawnedMobs)
		{
			// Mobs that are already dead are skipped; every spawned mob must have
			// InteractiveObject and Attackable components.
			if (spawnedMob.GetComponent<InteractiveObject>().CurrentAction != ActionState.Dead)
			{
				Attackable component = spawnedMob.GetComponent<Attackable>();
				component.killInstantly();
			}
		}
	}

	private void ActivateSummonFx(bool val)
	{
		// Toggles emission on every legacy ParticleEmitter under the container, including nested
		// ones.
		ParticleEmitter[] componentsInChildren = summonFXContainer.transform.GetComponentsInChildren<ParticleEmitter>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			componentsInChildren[i].emit = val;
		}
	}
}
