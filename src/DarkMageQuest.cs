/*
 * Runs the act IV boss fight as a linear phase machine from None through MageIsDying. Events from
 * the mage, wired up in SetDarkMage, move it forward: the greeting enters the laser phase, enough
 * finished lasers start the spawn phases, and the mage's death while spawning triggers its
 * transformation. The death of the spawned wyrm then plays the dying sequence. SetDarkMage must
 * run before these events arrive, because EnterState and TransformMage use darkMage. Notification
 * texts and a progress value for the GUI are kept alongside the phases.
 */
using UnityEngine;
using System.Collections;
using RunicRampage;
using System.Collections.Generic;

public class DarkMageQuest : MonoBehaviour {

	public enum DarkMagePhase {
		None,
		OnlyLaser,
		SpawningHands,
		DragonMelee,
		MageIsDying
	}

	public int laserCountFirstPhase = 3;

	public bool ShowStateInEditor = false;

	public List<SpawnPhase> phases;

	private DarkMagePhase phase;
	private BossDarkMageBehaviour darkMage;
	public GameObject darkWyrmPrefab;
	private GameObject darkWyrm;
	public GameObject transformationEffectsPrefab;

	private int laserCount;
	
	private string messageNotifyNova;
	private string messageNotifyInvulnerable;
	private string[] messageNotifyVulnerable;
	private int messageVulnerableIndex;
	private float questProgress;

	private AudioHandler audioHandler;

	// Use this for initialization
	void Start () {
		Game.Instance.gameStarted += Init;
	}

	/// <summary>
	/// Runs on the game's gameStarted event rather than in Start. It then places the player at this
	/// object's PlayerMarker child.
	/// </summary>
	void Init () {
		InitStates();
		InitDescription();

		Game.UnitManager.Player.transform.position = transform.FindChild("PlayerMarker").position;
	}
	
	// Update is called once per frame
	void Update () {
	}

	void CheckCheats() {
		if (Input.GetKeyDown(KeyCode.F1)) {
			NextPhase();
		}
		if (Input.GetKeyDown(KeyCode.F2)) {
			PreviousPhase();
		}
	}

	/// <summary>
	/// Counts hits plus the death during the spawn phase, divided by 3. For example, two hits plus
	/// that death give 3 / 3 = 1.
	/// </summary>
	public float QuestProgress {
		get {
			return questProgress / 3f;
		}
	}

	void InitDescription() {
		Main.XPath.Reset();
		Main.XPath.GoToNext("ingameGui", "notifications", "bossfightActIV");
		
		messageNotifyNova = Main.XPath.GetLang("novaIsIncoming");
		messageNotifyInvulnerable = Main.XPath.GetLang("mageIsInvunerable");
		messageNotifyVulnerable = new string[3];
		// Looks up keys mageIsVulnerable1 to mageIsVulnerable3 and stores them at indexes 0 to 2.
		for (int i = 1; i <= messageNotifyVulnerable.Length; i++) {
			messageNotifyVulnerable[i-1] = Main.XPath.GetLang("mageIsVulnerable"+i);
		}
	}

	public void SetDarkMage(BossDarkMageBehaviour mage) {
		darkMage = mage;
		darkMage.laser.laserFinished += LaserFinished;
		darkMage.helloFinished += DarkMageHelloFinished;
		darkMage.gotHit += DarkMageWasHit;
		darkMage.died += DarkMageDied;
		darkMage.beginsSpawnPhase += SpawnPhaseBegins;
		darkMage.notifyNova += NotifyNova;
		darkMage.notifyInvulnerable += NotifyInvulnerable;
		darkMage.notifyVulnerable += NotifiyVulnerable;

		audioHandler = mage.GetComponent<AudioHandler>();
	}

	void NotifyInvulnerable () {
		Game.IngameGui.notificationManager.ShowMessage(messageNotifyInvulnerable, string.Empty);
		audioHandler.Play(SoundType.Notify2, true);
	}

	void NotifyNova () {
		Game.IngameGui.notificationManager.ShowMessage(messageNotifyNova, string.Empty);
		audioHandler.Play(SoundType.Notify1, true);
	}

	/// <summary>
	/// Example: the first call shows text 0 and moves the index to 1 (Notify3). The second shows
	/// text 1 and moves it to 2 (Notify4). Every later call shows text 2 and leaves the index at 2.
	/// </summary>
	void NotifiyVulnerable () {
		Game.IngameGui.notificationManager.ShowMessage(messageNotifyVulnerable[messageVulnerableIndex], string.Empty);
		messageVulnerableIndex = Mathf.Min(messageNotifyVulnerable.Length - 1, messageVulnerableIndex + 1);
		Main.SoundManager.TriggerEventDarkMageVulnerable();
		switch (messageVulnerableIndex) {
			case 1:
				audioHandler.Play(SoundType.Notify3, true);
				break;
			case 2:
				audioHandler.Play(SoundType.Notify4, true);
				break;
			case 3:
				audioHandler.Play(SoundType.Notify5, true);
				break;
		}
	}


	void InitStates() {
		phase = DarkMagePhase.None;
	}

	/// <summary>
	/// StopAllCoroutines cancels a running ShowDyingMage before switching. The phase only advances
	/// while below MageIsDying, calling LeaveState on the old phase and EnterState on the new one.
	/// </summary>
	void NextPhase () {
		StopAllCoroutines();
		if (phase < DarkMagePhase.MageIsDying) {
			LeaveState(phase);
			phase++;
			EnterState(phase);
		}
	}

	/// <summary>
	/// Steps back one phase without stopping coroutines. Does nothing in None.
	/// </summary>
	void PreviousPhase () {
		if (phase > DarkMagePhase.None) {
			LeaveState(phase);
			phase--;
			EnterState(phase);
		}
	}

	void LeaveState (DarkMagePhase oldPhase) {
		switch (oldPhase) {
			case DarkMagePhase.OnlyLaser:
				laserCount = 0;
				break;
		}
	}

	/// <summary>
	/// Only these phases have entry work. Entering SpawningHands hands the configured spawn phases
	/// to the mage.
	/// </summary>
	void EnterState (DarkMagePhase newPhase) {
		switch (newPhase) {
			case DarkMagePhase.OnlyLaser:
				laserCount = 0;
				break;
			case DarkMagePhase.SpawningHands:
				laserCount = 0;
				darkMage.BeginWithSpawnPhases(phases);
				break;
			case DarkMagePhase.DragonMelee:
				TransformMage();
				break;
			case DarkMagePhase.MageIsDying:
				StartCoroutine(ShowDyingMage());
				break;
		}
	}

	void DarkMageHelloFinished () {
		// The Mage is in front, laser is available
		NextPhase();
	}

	/// <summary>
	/// Every finished laser is counted, but only OnlyLaser acts on the count. With
	/// laserCountFirstPhase = 3, the third laser moves to SpawningHands, which resets the count.
	/// </summary>
	void LaserFinished () {
		laserCount++;
		if (phase == DarkMagePhase.OnlyLaser && laserCount >= laserCountFirstPhase) {
			// Start spawning hands.
			NextPhase();
		}
	}

	void DarkMageWasHit () {
		questProgress++;
		Main.SoundManager.TriggerEventDarkMageInVulnerable();
	}

	/// <summary>
	/// Deaths outside SpawningHands are ignored. A death in that phase adds a progress point and
	/// starts the dragon phase.
	/// </summary>
	void DarkMageDied () {
		if (phase == DarkMagePhase.SpawningHands) {
			questProgress++;
			NextPhase();
		}
	}

	void SpawnPhaseBegins () {
	}

	/// <summary>
	/// Removes the mage from auto-follow, attackables and units so nothing keeps targeting it. It
	/// then disables the mage's actions, plays its transformation and starts the wyrm cutscene.
	/// </summary>
	void TransformMage () {
		// auto attack komplett stoppen und Mage aus Unit und Attackable Liste rausnehmen
		Attackable darkMageAttackable = darkMage.GetComponent<Attackable>();
		Game.UnitManager.clearAttackableFromAutoFollow(darkMageAttackable);
		Game.UnitManager.removeFromAttackables(darkMageAttackable);
		Game.UnitManager.RemoveFromUnits(darkMageAttackable.GetComponent<StandingObject>());

		darkMage.DisableAllActions();
		darkMage.GetComponent<AnimatedObject>().Play("transformation");

		Game.GameplayCam.PlayCutscene(FindObjectOfType<CutsceneActIV_SpawnWyrm>());

		GetComponent<AudioHandler>().Play(SoundType.Custom, true);
	}

	/// <summary>
	/// Spawns the wyrm where the mage stands. If the player is alive and the wyrm has an
	/// AttackingObject, it targets the player. The wyrm's death is hooked to the final phase.
	/// </summary>
	public void SpawnDragon () {
		Vector3 spawnPosition = darkMage.transform.position;
		darkWyrm = Game.UnitManager.SpawnEnemy(darkWyrmPrefab, spawnPosition).gameObject;
		AttackingObject attackObj = darkWyrm.GetComponent<AttackingObject>();
		if (Game.PlayerIsAlive && (attackObj != null)) {
			attackObj.InitNewTarget(Game.UnitManager.Player.Attackable);
		}

		Attackable darkWyrmAttackable = darkWyrm.GetComponent<Attackable>();
		darkWyrmAttackable.OnDeath += DarkWyrmDeath;
	}

	void DarkWyrmDeath (Attackable darkWyrmAttackable) {
		NextPhase();
	}

	IEnumerator ShowDyingMage () {
		// Setting maxLifeTime to 0 on every GroundEffect in the scene ends lingering floor effects
		// before the death scene.
		foreach (GroundEffect effect in FindObjectsOfType<GroundEffect>()) {
			effect.maxLifeTime = 0;
		}

		// Reads darkWyrm's position, so the wyrm set by SpawnDragon must exist at this point.
		Vector3 position = darkWyrm.transform.position;
		darkMage.transform.position = position;
		darkMage.transform.localRotation = Quaternion.Euler(0, 45, 0);

		GameObject fx = (GameObject)GameObject.Instantiate(transformationEffectsPrefab, position, Quaternion.identity);

		// The 0.1 s white fade-out hides the swap. The wyrm is hidden and the mage shown only
		// after that wait, and the screen then fades back in over 0.5 s.
		Main.FadingSequence.FadeOut(0.1f, Color.white);

		yield return new WaitForSeconds(0.1f);

		if (darkWyrm != null) {
			darkWyrm.gameObject.SetActive(false);
		}


		// Transformieren
		darkMage.gameObject.SetActive(true);
		Main.FadingSequence.FadeIn(0.5f, Color.white);
		darkMage.GetComponent<AnimatedObject>().Play("transformation");

		// The transformation animation plays for two seconds before the defeat cutscene and death
		// animation.
		yield return new WaitForSeconds(2f);

		Game.GameplayCam.PlayCutsceneBossDefeat(null);

		darkMage.GetComponent<AnimatedObject>().Play("death");
		// FX abschalten
		ParticleEmitter[] emiters = fx.GetComponentsInChildren<ParticleEmitter>();
		foreach (ParticleEmitter emiter in emiters) {
			emiter.emit = false;
		}

		Game.LevelManager.DefeatActIVBoss();
		darkMage.DropRuneFragment();
	}
}
