/*
 * Ties together the player's components. It collects them in Awake, drives their per-frame updates
 * in a fixed order, and turns control-stick input into walking and looking directions. At start,
 * CreateStatSummary totals character stats, shop boosts, upgrades and player stats, and
 * initPlayerStats writes the totals into the components. A level-up handler plays an effect, shows
 * a message and refills health and mana; it is removed in OnDestroy.
 */
using System;
using UnityEngine;

public class Player : MonoBehaviour
{
	private InteractiveObject interactiveObj;
	private PlayerMovingObject movingObj;
	private PlayerAnimatedObject animatedObj;
	private PlayerAttackingObject attackingObj;
	private Attackable attackable;
	private CollectingObject collectingObj;
	private BuffableObject buffableObj;
	private PlayerBehaviour playerBehaviour;
	private PlayerSpells playerSpells;
	
	/// <summary>
	/// Only updateControlDir sets these. The walk direction drops to zero when the stick is
	/// released, while the look direction keeps the last non-zero input.
	/// </summary>
	private Vector3 currentWalkDir;
	private Vector3 currentLookDir;

	private bool controlEnabled = true;

	public bool ControlEnabled
	{
		get
		{
			return this.controlEnabled;
		}
		set
		{
			this.controlEnabled = value;
		}
	}

	public ActionState CurrentState
	{
		get
		{
			return this.interactiveObj.CurrentAction;
		}
	}

	public Vector3 CurrentWalkDir
	{
		get
		{
			return this.currentWalkDir;
		}
	}

	public Vector3 CurrentLookDir
	{
		get
		{
			return this.currentLookDir;
		}
	}

	public MapBlock MapBlock
	{
		get
		{
			return this.movingObj.MapBlock;
		}
	}
	
	public PlayerSpells PlayerSpells {
		get {
			return this.playerSpells;
		}
	}

	public Attackable Attackable {
		get {
			return attackable;
		}
	}

	private void Awake()
	{
		// This must run before the AwakeUnit calls and before any property here is read, because
		// every reference is null until then.
		this.collectComponents();
		this.movingObj.AwakeUnit();
		this.animatedObj.AwakeUnit();
		this.playerBehaviour.AwakeUnit();
		Main.CharacterStatsManager.Level.levelUp += LevelUp;
	}

	private void Start()
	{
		// Plain assignment replaces any earlier control-direction handler with this player's.
		Game.ControllManager.OnControldDirChanged = new ControlManager.OnControlDirChangedDelegate(this.updateControlDir);
		this.animatedObj.StartUnit();
		this.movingObj.StartUnit();
		this.attackingObj.StartUnit();
		this.playerBehaviour.StartUnit();
		// Stats are applied after the components' StartUnit calls, so CreateStatSummary folds in
		// whatever values the components hold by then.
		this.initPlayerStats();
		//init Player Properties
		this.movingObj.actDashSpeed();
		this.animatedObj.GetAni("stand").wrapMode = WrapMode.Loop;
		this.animatedObj.GetAni("run").wrapMode = WrapMode.Loop;
		base.gameObject.AddComponent<CameraActionEffects>();
		this.SetStartDirection();
	}

	private void OnDestroy()
	{
		this.attackable.DestroyUnit();
		this.movingObj.DestroyUnit();
		Main.CharacterStatsManager.Level.levelUp -= LevelUp;
	}

	private void Update()
	{
		// The behaviour updates even for a dead player; everything below stops once the action
		// state is Dead.
		this.playerBehaviour.UpdateUnit();
		if (this.interactiveObj.CurrentAction == ActionState.Dead)
		{
			return;
		}

		// With control, the stick steers running. Without it, a cast in progress still lets a
		// non-zero stick turn the player in place.
		if(this.userHasControl())
		{
			this.movingObj.setRunningDirection(this.currentWalkDir);
		}
		else if(this.attackingObj.IsCasting && this.currentWalkDir != Vector3.zero) {
			this.movingObj.LookDirection = this.currentWalkDir;
		}

		// This is false whenever the stick is centred or control is lost.
		this.movingObj.Accelerate = this.userHasControl() && this.currentWalkDir != Vector3.zero;
		this.buffableObj.UpdateUnit();
		this.attackingObj.UpdateUnit();
		this.movingObj.UpdateUnit();
		this.animatedObj.UpdateUnit();
	}

	public void collectComponents()
	{
		this.interactiveObj = base.GetComponent<InteractiveObject>();
		this.movingObj = base.GetComponent<PlayerMovingObject>();
		this.animatedObj = base.GetComponent<PlayerAnimatedObject>();
		this.attackingObj = base.GetComponent<PlayerAttackingObject>();
		this.attackable = base.GetComponent<Attackable>();
		this.collectingObj = base.GetComponent<CollectingObject>();
		this.buffableObj = base.GetComponent<BuffableObject>();
		this.playerBehaviour = base.GetComponent<PlayerBehaviour>();
		this.playerSpells = base.GetComponent<PlayerSpells>();
	}

	private void SetStartDirection()
	{
		// Faces the player toward the level's start goal on the horizontal plane. A goal straight
		// above or below gives a zero direction.
		Vector3 startGoalPosition = Game.LevelProgress.GetStartGoalPosition();
		Vector3 vector = startGoalPosition - base.transform.position;
		vector.y = 0f;
		this.movingObj.setRunningDirection(vector.normalized);
	}

	private void updateControlDir(Vector2 newDir)
	{
		// The stick's x maps to world x and its y maps to world z.
		this.currentWalkDir = new Vector3(newDir.x, 0f, newDir.y);
		if (newDir != Vector2.zero)
		{
			this.currentLookDir = new Vector3(newDir.x, 0f, newDir.y);
		}
	}

	public void initPlayerStats()
	{
		// Passing true resets the shop boosts while the summary is built.
		StatSummary statSummary = this.CreateStatSummary(true);
		this.attackable.damageReduction = statSummary.DamageReduction;
		this.attackingObj.attackDamage = statSummary.Damage;
		this.attackingObj.critChance = statSummary.CritChance;
		this.attackable.damageReflect = statSummary.DamageReflectFactor;
		this.attackable.chanceToDodge = statSummary.DodgeChance;
		this.attackable.MaxLife = statSummary.Health;
		this.collectingObj.orbHealthFactor = statSummary.OrbHealthFactor;
		this.movingObj.BaseSpeedMultiplier = statSummary.SpeedFactor;
		this.buffableObj.shrineDurationFactor = statSummary.ShrineDurationFactor;
		this.collectingObj.goldDropMultiplier = statSummary.GoldDropFactor;
	}

	/// <summary>
	/// Every total starts from the base stats and adds the upgrade summary. Damage and Health also
	/// add shop boosts and Main.PlayerStats. Armor and ItemChance add only the upgrades. The rest
	/// also add the value the component currently holds.
	/// </summary>
	public StatSummary CreateStatSummary(bool resetBoosts = false)
	{
		//Get Base StatSummary
		StatSummary statSummary = Main.CharacterStatsManager.CreateStatsSummary();
		//Get Boost Summary -> resetBoost for calculating the price in the shop, after retruning from another scene a new check has to be made
		BoostSummary boostSummary = Main.ShopManager.CreateBoostSummary(resetBoosts);
		//Get Upgrade Summary
		StatSummary upgradeSummary = Main.UpgradeManager.CreateUpgradeSummary();

		//Sum up totals
		statSummary.CritChance += upgradeSummary.CritChance + this.attackingObj.critChance;
		statSummary.Armor += upgradeSummary.Armor;
		statSummary.Damage += upgradeSummary.Damage + boostSummary.Damage + Main.PlayerStats.Damage;
		statSummary.DamageReflectFactor += upgradeSummary.DamageReflectFactor + this.attackable.damageReflect;
		statSummary.DodgeChance += upgradeSummary.DodgeChance + this.attackable.chanceToDodge;
		statSummary.Health += upgradeSummary.Health + boostSummary.Health + Main.PlayerStats.Health;
		statSummary.OrbHealthFactor += upgradeSummary.OrbHealthFactor + this.collectingObj.orbHealthFactor;
		statSummary.SpeedFactor += upgradeSummary.SpeedFactor + this.movingObj.BaseSpeedMultiplier;
		statSummary.ShrineDurationFactor += upgradeSummary.ShrineDurationFactor + this.buffableObj.shrineDurationFactor;
		statSummary.GoldDropFactor += upgradeSummary.GoldDropFactor + this.collectingObj.goldDropMultiplier;
		statSummary.ItemChance += upgradeSummary.ItemChance;
		return statSummary;
	}

	public void ToggleInvincibility()
	{
		// A matching on or off notification follows every toggle.
		this.attackable.invincible = !this.attackable.invincible;
		if (this.attackable.invincible)
		{
			Game.IngameGui.notificationManager.ShowMessage("Invincibilty: On", string.Empty);
		}
		else
		{
			Game.IngameGui.notificationManager.ShowMessage("Invincibilty: Off", string.Empty);
		}
	}

	private void LevelUp(int levels)
	{
		UnityEngine.Object levelUpEffect = Game.AssetLibrary.Get("FX/LevelUp","Effects/");
		// The effect is parented to the player so that it follows the player's movement.
		GameObject fx = (GameObject)Instantiate(levelUpEffect ,base.transform.position, Quaternion.identity);
		fx.transform.parent = base.transform;

		Main.XPath.Reset();
		string statsIncreaseText = Main.XPath.GetLang("ingameGui/notifications/levelUp");
		Game.IngameGui.notificationManager.ShowMessage(statsIncreaseText, string.Empty);
		SoundManager.Instance.PlayClip(SoundEffectClip.PLAYER_LEVELUP, 0.8f);

		// Health and mana are refilled to full once per event, whatever the levels count is.
		this.attackable.HealFully();
		playerSpells.Mana.SetToFull ();
	}

	private bool userHasControl()
	{
		// Control is lost during a cutscene, when ControlEnabled is off, while dashing, attacking,
		// being hit or pushed. Death is checked separately in Update.
		return !Game.GameplayCam.IsInCutScene && this.ControlEnabled && this.interactiveObj.CurrentAction != ActionState.Dash && this.interactiveObj.CurrentAction != ActionState.Attack && this.interactiveObj.CurrentAction != ActionState.Hit && !this.movingObj.IsPushed;
	}

}
