/*
 * Turns the player's attack, dash, cast and throw button input into a combo state machine that
 * picks attacks, aiming, animations and sounds. The input handlers bound in StartUnit only record
 * which button was pressed or released. The StateMachine, stepped each frame by UpdateUnit, reads
 * those flags through bridge conditions and runs triggers that aim at enemies, start the dash
 * cooldown or cast spells. It then calls onStateChangeHandler. The canChangeState flag is shared
 * by both sides: entering any non-idle state clears it, and attackTrigger or allowStateChange set
 * it again, so follow-up attacks wait until then. StartUnit must run before UpdateUnit because it
 * builds the state machine.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class PlayerAttackingObject : AttackingObject
{
	/// <summary>
	/// Parameterless callback type used by the two events and the On* hooks; the hooks this class
	/// raises are null-checked before each call.
	/// </summary>
	public delegate void AttackEvent ();

	// First level attack
	public event AttackEvent MadeSomeAttack;
	// Second level attack
	public event AttackEvent MadeSomeAction;

	// callbacks:
	// comboStep1 / comboStep1.5 (wave) / dash
	// heavyAttack (ground smash)
	// comboStep2 (circle hit)
	// comboUppercut / comboStep2.5 (uppercut)
	// comboStep3 (jump up)
	// comboGroundAttackHeavy (ground hit)
	public AttackEvent OnAttack;
	public AttackEvent OnHeavyAttack;
	public AttackEvent OnDash;
	public AttackEvent OnJumpAttack;
	public AttackEvent OnCircleAttack;
	public AttackEvent OnUppercut;
	public AttackEvent OnStrike;
	public AttackEvent OnCast;

	/// <summary>
	/// Looked up in StartUnit: most come from this object, aniHandler from the interactive object's
	/// model and the shaker from the main camera.
	/// </summary>
	protected PlayerAnimatedObject aniObj;
	protected AnimationHandler aniHandler;
	protected CollectingObject collectable;
	protected PlayerSpells playerSpells;
	protected PlayerEmblemEffects playerSkills;
	protected ComboCounter comboCounter;
	protected CameraShaker shaker;
	StateMachine stateMachine;

    /// <summary>
    /// cooldown that is started when a dash begins
    /// </summary>
    public float dashCooldown = 0.5f;

    /// <summary>
    /// the sector angle where target is searched around player direction
    /// </summary>
    public float dashAngleTolerance = 120f;

    /// <summary>
    /// determines the radius of the circle where target is searched around player
    /// </summary>
    public float dashAutoDistance = 2f;
    /// <summary>
    /// Seconds the attack button must stay down within the same press before the
    /// idle-to-ground-smash bridge accepts it, compared with the GUI button's PressTime.
    /// </summary>
    public float minHoldForHeavy = 0.1f;
    /// <summary>
    /// Hold threshold read by checkDashKeyHold, compared with the second button's PressTime.
    /// </summary>
    public float minHoldForDash = 0.2f;

    /// <summary>
    /// Width in degrees of the sector searchNewTarget scans around the look direction.
    /// </summary>
    const float hitInDegrees = 120f;
    /// <summary>
    /// Used by faceToEnemyByDashCombo: the jump attack out of a dash searches a 180 degree sector
    /// up to 6 units away, wider and farther than the plain dash search.
    /// </summary>
    private float dashComboAngleTolerance = 180f;
    private float dashComboAutoDistance = 6f;

    /// <summary>
    /// Used as the delay on the dash, cast and jump-attack bridges, as the ground-smash crossfade
    /// time, and, scaled by AttackSpeedMultiplier, as the threshold of the pause checks.
    /// </summary>
    const float pauseDelay = 0.1f;

    /// <summary>
    /// Time.time of the last attackTrigger; reset to 0 on every state change, so TimeSinceAttack
    /// equals Time.time until the next attack.
    /// </summary>
    float timeStampAtAttack;
    /// <summary>
    /// Buffered presses: each handler sets its own flag and clears the other two, so only the
    /// latest button counts. They survive while idle and are cleared on entering any other state.
    /// </summary>
    bool action1Pressed;
    bool action2Pressed;
    bool action3Pressed;
    bool throwPressed;
    /// <summary>
    /// Release flags, set only when the release belongs to the recorded press; cleared on every
    /// state change.
    /// </summary>
    bool action1Up;
    bool action2Up;
    bool action3Up;
    /// <summary>
    /// False after a combo state is entered until attackTrigger or allowStateChange runs;
    /// checkAttackKey, checkDashKey and checkThrowKey refuse to fire while it is false.
    /// </summary>
    bool canChangeState = true; 

    /// <summary>
    /// PressId the GUI button had when last pressed, used to match a later release or hold to that
    /// same press.
    /// </summary>
    float action1PressId;
    float action2PressId;
    float action3PressId;
    /// <summary>
    /// Seconds left before the dash button is accepted again; counts down in UpdateUnit.
    /// </summary>
    float curDashCooldown = 0f;

	/// <summary>
	/// Stretches maxRange by 10 percent for faceToEnemy, e.g. a maxRange of 2 searches 2.2 units
	/// ahead.
	/// </summary>
	float faceToEnemyDistanceFactor = 1.1f;

	

	/// <summary>
	/// Each state's name is the animation clip crossfaded on entering it, except cast, which plays
	/// the current spell's clip.
	/// </summary>
	protected State idle = new State("stand");
	protected State comboBasic1 = new State("attack1");
	protected State comboBasic2 = new State("combo_1A");
	protected State comboBasic3 = new State("combo_2A");
	protected State comboGroundSmash = new State("comboGroundSmash");
	protected State comboCircleAttack = new State("combo_2B");
	protected State comboUppercut = new State("combo_2C");
	protected State comboUppercut2 = new State("combo_2C2");
	protected State combo4Step2 = new State("cast1loop");
	protected State combo4Step3 = new State("cast1cast");
	protected State dash = new State("dash");
	protected State comboJumpAttack = new State("dashcombo1");
	protected State throwWeapon = new State("throwWeapon");

	protected State battleCry = new State("rageMode");

	protected State cast = new State("cast");


	/// <summary>
	/// Leaves cast only once CastingEnded reports that castTime has run out.
	/// </summary>
	protected StateBridge castToIdle;
	/// <summary>
	/// Seconds left of the current spell animation: set by CastSpell and decremented in UpdateUnit
	/// with unscaled time.
	/// </summary>
	float castTime = 0;

	/// <summary>
	/// Fetches components, then binds the four button callbacks by assignment, which replaces any
	/// handler Game.ControllManager already holds. The state machine is built last, since its
	/// bridge timings read clip lengths from aniObj.
	/// </summary>
	public override void StartUnit()
	{
		base.StartUnit();

		aniObj = this.GetComponent<PlayerAnimatedObject>();
		collectable = this.GetComponent<CollectingObject>();
		aniHandler = monoHolder.interactiveObject.Model.GetComponent<AnimationHandler>();
		playerSpells = GetComponent<PlayerSpells>();
		playerSkills = GetComponent<PlayerEmblemEffects>();
		comboCounter = GetComponent<ComboCounter>();
		shaker = Camera.main.GetComponent<CameraShaker>();

		Game.ControllManager.OnAction1Pressed = action1PressedHandler;
		Game.ControllManager.OnAction2Pressed = action2PressedHandler;
		Game.ControllManager.OnAction3Pressed = action3PressedHandler;
		Game.ControllManager.OnThrowButtonPressed = throwButtonPressed;

		initStateMachine();
	}

	void action1PressedHandler(bool pressed)
	{
		// Input is ignored during cut scenes, while pushed and while being hit. A press stores its
		// PressId and makes button 1 the only buffered press; a release counts only if the GUI
		// button still carries that PressId, so a release from an older press is dropped.
		if (Game.GameplayCam.IsInCutScene || monoHolder.movingObject.IsPushed)
			return;

		// if we are in dash state, we accept attack buttons, so that we can go from dash to comboBasic3
		
		if (monoHolder.interactiveObject.CurrentAction == ActionState.Hit) // player has up to dash state, where he can be hit
			return;

		if (pressed) {
			action1PressId = Game.IngameGui.actionButton1.PressId;
			action1Pressed = true;
			action2Pressed = false;
			action3Pressed = false;
		} else if (action1PressId == Game.IngameGui.actionButton1.PressId) {
			action1Up = true;
		}
	}

	void action2PressedHandler(bool pressed)
	{
		if (Game.GameplayCam.IsInCutScene || monoHolder.movingObject.IsPushed) {
			return;
		}

		// Accepted when not being hit and the dash cooldown is exactly 0, or at any time while the
		// current action is Dash, so a dash can chain into the jump attack during the cooldown.
		if (!((monoHolder.interactiveObject.CurrentAction != ActionState.Hit && curDashCooldown == 0f) ||
		      monoHolder.interactiveObject.CurrentAction == ActionState.Dash)) {
			return;
		}

		if (pressed) {
			action2PressId = Game.IngameGui.actionButton2.PressId;
			action2Pressed = true;
			action1Pressed = false;
			action3Pressed = false;
		} else if (action2PressId == Game.IngameGui.actionButton2.PressId) {
			action2Up = true;
		}
	}

	void action3PressedHandler(bool pressed)
	{
		// Same rules as the attack button, for the cast button that drives the idle-to-cast
		// bridge.
		if (Game.GameplayCam.IsInCutScene || monoHolder.movingObject.IsPushed) {
			return;
		}

		// if we are in dash state, we accept attack buttons, so that we can go from dash to comboUppercut
		if (monoHolder.interactiveObject.CurrentAction == ActionState.Hit) { // player has up to dash state, where he can be hit
			return;
		}

		if (pressed) {
			action3PressId = Game.IngameGui.actionButton3.PressId;
			action3Pressed = true;
			action1Pressed = false;
			action2Pressed = false;
		} else if (action3PressId == Game.IngameGui.actionButton3.PressId) {
			action3Up = true;
		}
	}

	void throwButtonPressed(bool pressed)
	{
		// Only records presses, and only while a throw weapon is held; the flag is cleared on each
		// state change.
		if (Game.GameplayCam.IsInCutScene || monoHolder.movingObject.IsPushed) {
			return;
		}

		if (monoHolder.interactiveObject.CurrentAction == ActionState.Hit) {
			return;
		}

		if (collectable.HasThrowWeapon == false) {
			return;
		}

		if (pressed) {
			throwPressed = true;
		}
	}

	void initStateMachine()
	{
		// Builds the combo graph: each bridge links two states, is gated by its Conditions and
		// runs its Triggers when taken. Bridges without conditions lead back to idle using fixed
		// timings or the length of the matching animation clip.
		stateMachine = new StateMachine (idle);
		stateMachine.StateChanged = onStateChangeHandler;

		StateBridge bridge;
		/*
		 *	idle: combo 0
		 */

		// Combo_0-1 / idle - combo basic 1
		bridge = new StateBridge (idle, comboBasic1, true, 0.2f);
		bridge.Conditions += checkAttackKey;
		bridge.Triggers += faceToEnemy;
		stateMachine.AddBridge (bridge);
		
		// idle - combo heavy
		bridge = new StateBridge (idle, comboGroundSmash, true, 0.2f);
		// Uses the hold check, which reads the GUI button directly rather than the buffered press
		// flag.
		bridge.Conditions += checkAttackKeyHold;
		bridge.Triggers += faceToEnemy;
		stateMachine.AddBridge (bridge);

		// idle - dash
		bridge = new StateBridge (idle, dash, true, pauseDelay);
		bridge.Conditions += checkDashKey;
		bridge.Triggers += initDashCooldown;
		bridge.Triggers += faceToEnemyByDash;
		stateMachine.AddBridge (bridge);
		bridge.Triggers += allowStateChange;

		/*
		 *  combo 1
		 */
		// combo basic 1 - combo basic 2
		bridge = new StateBridge (comboBasic1, comboBasic2, true, 0.4f);
		bridge.Conditions += checkAttackKey;
		bridge.Triggers += faceToEnemy;
		stateMachine.AddBridge (bridge);

		// combo basic 1 - uppercut
		bridge = new StateBridge(comboBasic1, comboUppercut , true, 0.4f);
		bridge.Conditions += checkDashKey;
		// The uppercut needs the dash button plus comboJumpAttackLearned.
		bridge.Conditions += checkUnlockedUppercut;
		bridge.Triggers += faceToEnemy;
		stateMachine.AddBridge(bridge);

		// combo basic 1 - end
		bridge = new StateBridge (comboBasic1, idle, true, 0.6f, 0.6f);
		stateMachine.AddBridge (bridge);


		/*
		 * combo 2
		 */
		// combo basic 2 - combo basic 3
		bridge = new StateBridge (comboBasic2, comboBasic3, true, 0.4f);
		bridge.Conditions += checkAttackKey;
		bridge.Triggers += faceToEnemy;
		stateMachine.AddBridge (bridge);

		bridge = new StateBridge (comboBasic2, comboCircleAttack, true, 0.4f);
		bridge.Conditions += checkDashKey;
		// The circle attack is gated by comboUppercutLearned.
		bridge.Conditions += checkUnlockedRoundHit;
		bridge.Triggers += faceToEnemy;
		stateMachine.AddBridge (bridge);

		// combo basic 2 - end
		bridge = new StateBridge (comboBasic2, idle, true, 0.6f, 0.6f);
		stateMachine.AddBridge (bridge);

		// combo basic  3 - end
		bridge = new StateBridge (comboBasic3, idle, true, 0.6f, 0.6f);
		stateMachine.AddBridge (bridge);


		/*
		 *  combo 3 UPPERCUT
		 */

		// combo uppercut - end
		bridge = new StateBridge (comboUppercut, idle, true, aniObj.Combo_2C.length - 0.2f, aniObj.Combo_2C.length - 0.2f);
		stateMachine.AddBridge (bridge);

		/*
		 * combo 3b COMBO_2B
		 */
		bridge = new StateBridge (comboCircleAttack, idle, true, aniObj.Combo_2B.length, aniObj.Combo_2B.length);
		stateMachine.AddBridge(bridge);

		/*
		 * combo 3c ATTACK COMBO_2A
		 */
		bridge = new StateBridge (comboGroundSmash, idle, true, aniObj.Combo_2A.length, aniObj.Combo_2A.length);
		stateMachine.AddBridge(bridge);

		/*
		 * Dash
		 */
		float totalDashTime = (aniObj.Dash.length - 0.2f) / aniObj.Dash.speed;
		Debug.Log("total dash time: "+ totalDashTime);
		// dash - idle
		bridge = new StateBridge (dash, idle, true, pauseDelay, totalDashTime);
		stateMachine.AddBridge (bridge);

		// dash - combo Jump attack
		bridge = new StateBridge (dash, comboJumpAttack, true, pauseDelay);
		bridge.Conditions += checkDashKey;
		// The jump attack is gated by comboHeavyAttackLearned.
		bridge.Conditions += checkUnlockedJumpAttack;
		bridge.Triggers += faceToEnemyByDashCombo;
		stateMachine.AddBridge (bridge);

		// comboJumpAttack - idle
		bridge = new StateBridge (comboJumpAttack, idle, true, aniObj.DashCombo1.length - 0.2f , aniObj.DashCombo1.length - 0.2f);
		stateMachine.AddBridge (bridge);

		/*
		 * Spell
		 */
		bridge = new StateBridge(idle, cast, true, pauseDelay);
		// A spell needs the cast button and a castable spell; the CastSpell trigger starts
		// castTime and performs the cast.
		bridge.Conditions += CheckCastKey;
		bridge.Conditions += CanCastSpell;
		bridge.Triggers += CastSpell;
		stateMachine.AddBridge(bridge);

		castToIdle = new StateBridge(cast, idle, true, 0.6f, 0.6f);
		castToIdle.Conditions += CastingEnded;
		stateMachine.AddBridge(castToIdle);

		/*
		 * BattleCry / Rampage
		 */

		bridge = new StateBridge(battleCry, idle, true, aniObj.Rampage.length, aniObj.Rampage.length);
		// onEnterBattleCry is attached to the bridge that leaves battleCry, so the rampage and
		// invincibility start when this bridge is taken.
		bridge.Triggers += onEnterBattleCry;
		stateMachine.AddBridge(bridge);
	}

	public override void UpdateUnit()
	{
		// Steps the state machine first. The dash cooldown drains faster with a higher
		// AttackSpeedMultiplier (0.5 seconds at a multiplier of 2 lasts 0.25), while the cast
		// timer uses plain seconds. Both are clamped at 0 so the == 0 and <= 0 checks can pass.
		stateMachine.Update ();

		if (curDashCooldown > 0f) {
            curDashCooldown -= Time.deltaTime * AttackSpeedMultiplier;
		}
		if (curDashCooldown < 0f) {
			curDashCooldown = 0f;
		}

		if (castTime > 0) {
			castTime -= Time.deltaTime;
		}
		if (castTime < 0) {
			castTime = 0;
		}
	}

	void onStateChangeHandler (State oldState)
	{

		// Runs after every state change. It locks follow-ups in combo states, clears throw and
		// release flags, and keeps buffered presses only in idle. It also reapplies attack speed,
		// crossfades the new clip and plays its sound. A missing clip stops here with a warning
		// and no sound; cast is exempt, since its clip comes from the spell.
		if (IsInCombo)
		{
			canChangeState = false;
		}
		else
		{
			canChangeState = true;
		}

		throwPressed = false;
		action1Up = false;
		action2Up = false;

		if (!stateMachine.CurrentState.Equals (idle)) {
			action1Pressed = false;
			action2Pressed = false;
			action3Pressed = false;
		}
		timeStampAtAttack = 0f;
		actAttackSpeedMulitplier ();

		aniHandler.blockHandler = false;

		if (!aniObj.AniExists(stateMachine.CurrentState.Name) && !IsCasting)
        {
			Debug.LogWarning ("No animation for '" + stateMachine.CurrentState.Name + "'");
			return;
		}

		if (stateMachine.CurrentState == comboGroundSmash) {
			aniObj.CrossFade(stateMachine.CurrentState.Name, pauseDelay);
		}
		else if (stateMachine.CurrentState == cast) {
			aniObj.CrossFade(playerSpells.SpellInfo.AnimationName, 0.15f);
		}
        else {
			aniObj.CrossFade (stateMachine.CurrentState.Name, 0.15f);
		}
        
        if (stateMachine.CurrentState.Equals (comboBasic1)) {
			monoHolder.audioHandler.Play (SoundType.Player_StandardAttack, true);
		} else if (stateMachine.CurrentState.Equals (comboBasic2)) {
			monoHolder.audioHandler.Play (SoundType.Player_StandardAttack, true);
		} else if (stateMachine.CurrentState.Equals (comboBasic3)) {
			monoHolder.audioHandler.Play (SoundType.Player_StandardAttackGroundSlam, true);
		} else if (stateMachine.CurrentState.Equals (comboGroundSmash)) {
			monoHolder.audioHandler.Play (SoundType.Player_HeavyAttack, true);
		} else if (stateMachine.CurrentState.Equals (comboCircleAttack)) {
			monoHolder.audioHandler.Play (SoundType.Player_CircleAttack, true);
		} 
		else if (stateMachine.CurrentState.Equals (comboUppercut) || stateMachine.CurrentState.Equals (comboUppercut2)) {
			monoHolder.audioHandler.Play (SoundType.Player_Uppercut, true); 
		} else if (stateMachine.CurrentState.Equals (comboJumpAttack)) {
			monoHolder.audioHandler.Play (SoundType.Player_JumpAttack, true);
		} else if (stateMachine.CurrentState.Equals (battleCry)) {
			SoundManager.Instance.PlayClip (SoundEffectClip.PLAYER_RAGE, 0.8f);
		} else if (stateMachine.CurrentState.Equals (dash)) {
			monoHolder.audioHandler.Play (SoundType.Dash, true);
		}
	}

	void actAttackSpeedMulitplier ()
	{
		// Copies the current AttackSpeedMultiplier onto every bridge, so a change to it takes
		// effect at the next state change.
		List<StateBridge> bridges = stateMachine.Bridges;
		

		foreach (StateBridge bridge in bridges) {
			bridge.TimeMultiplier = AttackSpeedMultiplier;
		}
	}

	/**
	 * Conditions
	 */
	bool checkAttackKey (StateBridge bridge)
	{
		// While locked, the buffered press stays set, so the follow-up fires as soon as the lock
		// lifts.
		if (!canChangeState)
		{
			return false;
		}
	
		return action1Pressed;
	}

	bool checkThrowKey (StateBridge bridge)
	{
		return canChangeState && throwPressed;
	}

	bool checkAttackKeyHold (StateBridge bridge)
	{
		// True only while not being hit and while the GUI button has held the press recorded by
		// the handler for at least minHoldForHeavy seconds.
		bool isHit = monoHolder.interactiveObject.CurrentAction == ActionState.Hit;
		bool isSamePress = Game.IngameGui.actionButton1.PressId == action1PressId;
		bool heldLongEnough = Game.IngameGui.actionButton1.PressTime >= minHoldForHeavy;

		return !isHit && isSamePress && heldLongEnough;
	}

	bool checkAttackKeyRelease (StateBridge bridge)
	{
		return action1Up;
	}

	bool checkDashKey (StateBridge bridge)
	{
		return canChangeState && action2Pressed;
	}

	bool checkDashKeyHold (StateBridge bridge)
	{
		bool isSamePress = Game.IngameGui.actionButton2.PressId == action2PressId;
		bool heldLongEnough = Game.IngameGui.actionButton2.PressTime >= minHoldForDash;

		return isSamePress && heldLongEnough;
	}

	bool checkDashKeyRelease (StateBridge bridge)
	{
		return action2Up;
	}

	bool checkPauseNotEnded (StateBridge bridge)
	{
		// Threshold is 0.1 seconds scaled by the multiplier; at exactly the threshold both pause
		// checks return false.
		return TimeSinceAttack < pauseDelay * AttackSpeedMultiplier;
	}

	bool checkPauseEnded (StateBridge bridge)
	{
		return TimeSinceAttack > pauseDelay * AttackSpeedMultiplier;
	}

	bool checkUnlockedJumpAttack (StateBridge bridge)
	{
		return Main.PlayerStats.comboHeavyAttackLearned;
	}

	bool checkUnlockedUppercut (StateBridge bridge)
	{
		return Main.PlayerStats.comboJumpAttackLearned;
	}

	bool checkUnlockedRoundHit (StateBridge bridge)
	{
		return Main.PlayerStats.comboUppercutLearned;
	}

	void initDashCooldown (StateBridge bridge)
	{
		// Started by the idle-to-dash bridge; new dash presses are refused until UpdateUnit drains
		// it.
		curDashCooldown = dashCooldown;
	}

	/// <summary>
	/// Searchs in the direction when something else nearer than the preeviously searched was found.
	/// </summary>
	protected void searchNewTarget ()
	{
		// The yaw runs from the moving object's position toward this transform offset by the look
		// direction. The target is replaced only when something is found, unlike the face-to-enemy
		// triggers, which always clear it.
		Vector3 curDir = monoHolder.movingObject.LookDirection;
		float yRotation = GeneralHelper.GetYRotationFromPosToPos (monoHolder.movingObject.transform.position, transform.position + curDir);
		Attackable newTarget = Game.UnitManager.GetAttackableInDirectionSection (gameObject, yRotation, maxRange, hitInDegrees);

		if (newTarget != null) {
			ClearTarget();
			InitNewTarget(newTarget);
		}
	}

	void faceToEnemy (StateBridge bridge)
	{
		// Walk input overrides the facing; standing still keeps the previous look direction.
		if (monoHolder.player.CurrentWalkDir != Vector3.zero)
        {
			monoHolder.movingObject.LookDirection = monoHolder.player.CurrentWalkDir;
		}

        float rotation = Quaternion.LookRotation(monoHolder.movingObject.LookDirection).eulerAngles.y;
        // The old target is cleared even when nothing is found; a hit turns the running direction
        // toward the new target.
        Attackable enemyInDirection = Game.UnitManager.GetAttackableInDirection(gameObject, rotation, maxRange * faceToEnemyDistanceFactor);
		ClearTarget();

        if (enemyInDirection != null) {
			InitNewTarget(enemyInDirection);

			monoHolder.movingObject.setRunningDirection ((target.trans.position - monoHolder.trans.position).normalized);
		}
	}

	void faceToEnemyByDash(StateBridge bridge)
	{
		// Uses look input rather than walk input, picks the nearest enemy in a 120 degree sector
		// within 2 units by default, then raises OnDash and MadeSomeAction whether or not an enemy
		// was found.
		if (monoHolder.player.CurrentLookDir != Vector3.zero)
		{
			monoHolder.movingObject.LookDirection = monoHolder.player.CurrentLookDir;
		}

        float rotation = Quaternion.LookRotation(monoHolder.movingObject.LookDirection).eulerAngles.y;
        Attackable enemyInDirection = Game.UnitManager.getNearestAttackableInSectionOfCircle(gameObject, rotation, dashAngleTolerance, dashAutoDistance);
        ClearTarget();

		if (enemyInDirection != null) {
			InitNewTarget(enemyInDirection);
            monoHolder.movingObject.setRunningDirection((target.trans.position - monoHolder.trans.position).normalized);
		}

		if (OnDash != null) {
			OnDash();
		}
		OnMadeSomeAction();
    }

	void faceToEnemyByDashCombo(StateBridge bridge)
	{
        // Aims from the model's current local yaw, not from input.
        Attackable enemyInDirection = Game.UnitManager.getNearestAttackableInSectionOfCircle(gameObject, monoHolder.interactiveObject.Model.localEulerAngles.y, dashComboAngleTolerance, dashComboAutoDistance);
        ClearTarget();

		if (enemyInDirection != null) {
			InitNewTarget(enemyInDirection);
            monoHolder.movingObject.setRunningDirection((target.trans.position - monoHolder.trans.position).normalized);
		}
    }

    bool checkBattlyCryNotAvailable(StateBridge bridge)
	{
		return !comboCounter.ShouldTriggerRampage;
	}

	bool checkBattlyCry(StateBridge bridge)
	{
		return comboCounter.ShouldTriggerRampage;
	}

	void onEnterBattleCry(StateBridge bridge)
	{
		// Starts the rampage and makes the player invincible until onLeaveBattleCry clears it.
		comboCounter.TriggerRampage();
		monoHolder.attackable.invincible = true;
	}

	void onLeaveBattleCry ()
	{
		monoHolder.attackable.invincible = false;
	}

	void CastSpell(StateBridge bridge)
	{
		// castTime is read from the spell before Cast runs, and it gates castToIdle.
		castTime = playerSpells.SpellInfo.AnimationTime;
		playerSpells.Cast();
		if (OnCast != null) {
			OnCast();
		}
	}


	bool CanCastSpell(StateBridge bridge)
	{
		return playerSpells.CanCastSpell;
	}

	bool CheckCastKey(StateBridge bridge)
	{
		return action3Pressed;
	}

	bool CastingEnded(StateBridge bridge)
	{
		return castTime <= 0;
	}

	/**
	 * Triggers
	 */
	void allowStateChange (StateBridge bridge)
	{
		canChangeState = true;
	}

	// for hack to animation offsets
	public void AllowStateChange ()
	{
		// Public counterpart of allowStateChange for callers outside the state machine.
		canChangeState = true;
	}
	
	/// <summary>
	/// Gives the name of the current attack combo state.
	/// </summary>
	/// <value>The current combo state.</value>
	public State CurComboState {
		get {
			return stateMachine.CurrentState;
		}
	}

	public bool IsInCombo {
		get {
			// Every state other than idle counts as a combo, including dash and cast.
			return CurComboState != idle;
		}
	}

	public bool IsInDashState {
		get {
			return CurComboState == dash;
		}
	}
	
	public float TimeSinceAttack {
		get {
			return Time.time - timeStampAtAttack; 
		}
	}
	
	public bool IsCasting {
		get {
			return CurComboState == cast;
        }
	}

	public bool CanBeHitted {
		get {
			// Only the first two basic attacks return true; every other state returns false.
			return CurComboState == comboBasic1 || CurComboState == comboBasic2;
		}
	}

	protected override void attackTrigger ()
	{
		// Lifts the combo lock and stamps the attack time before the subclass resolves the hit, so
		// a buffered follow-up can fire on a later state machine update.
		canChangeState = true;
		timeStampAtAttack = Time.time;
		processMeleeAttack ();
	}

	protected abstract void processMeleeAttack ();

	protected abstract void processThrowAttack ();

	protected void OnMadeSomeAction ()
	{
		if (MadeSomeAction != null) {
			MadeSomeAction();
		}
	}
	protected void OnMadeSomeAttack ()
	{
		if (MadeSomeAttack != null) {
			MadeSomeAttack();
		}
	}
}
